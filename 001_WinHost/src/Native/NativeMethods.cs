// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt) and
// the Win32 structure the WinHost layer exchanges with other running copies.
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace WinHost
{
    /// <summary>Engine entries the WinHost layer calls directly.</summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>Frees a block the engine allocated (its C++ operator delete).</summary>
        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] public static extern void operator_delete(void* p, uint size);

        [DllImport(Module1.Engine, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity] [return: MarshalAs(UnmanagedType.U1)] public static extern bool modalDialogIsStillOnStack();
    }

    internal static class NativeExternal
    {
        /// <summary>The WM_COPYDATA payload.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
    }
}
