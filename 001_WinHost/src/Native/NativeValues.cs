/*
 * Fixed-size value types give managed code the sizes of the engine's types, so they can be passed
 * by value or named while their contents stay private. The global aliases let every file use other
 * names for two of them. DisplayWindow is the only type that calls into the engine.
 */
global using WindowHandle = HWND__;
global using ClickPoint = NativeIndexBlock;
// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// engine types the managed code passes by value or whose nested types it names; layouts stay opaque.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct fv { private long storage; }
/// <summary>
/// The Size attribute pads the struct to 16 bytes, although its one field fills only 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass] internal struct JStringView { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass] internal struct ELRORIAColor { private int storage; }
[StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct agc { private byte storage; }

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal unsafe struct DisplayWindow
{
    private long storage;

    internal enum SimulateMouseButton : int { Left, Right }

    /// <summary>
    /// Fixed pins the struct so its address stays valid while the engine reads it through the
    /// pointer.
    /// </summary>
    public bool isBusy() { fixed (DisplayWindow* p = &this) return DisplayWindow_isBusy(p); }

    /// <summary>
    /// U1 marshals the result as a one-byte bool, not the default four-byte Win32 BOOL.
    /// </summary>
    [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] private static extern bool DisplayWindow_isBusy(DisplayWindow* self);
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct TopAbortException
{
    private long storage;

    internal enum ETopAbortException : int { }
}

namespace NativeStd
{
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct ail { private byte storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct nb { private byte storage; }
    [StructLayout(LayoutKind.Sequential, Size = 1), NativeCppClass] internal struct _Exact_args_t { private byte storage; }
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass] internal struct _EXCEPTION_POINTERS { private long storage; }
