// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// opaque native layouts that managed code only points to or hands back to the engine.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace msclr
{
    /// <summary>
    /// Each of these structs reserves exactly 8 bytes, held in one private long that no shown
    /// member reads. The value can therefore be stored and passed to or from the engine whole,
    /// without managed code touching its contents. The Size value and the single long field must
    /// stay at the same width, or the layout would no longer match the 8-byte block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AutoBorderHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AutoGridHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AutoRootViewModelHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AutoTreeViewHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AutoTreeViewModelHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ContextMenuHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ElroriaSubMenuHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PdfDocumentSlot { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushAutomationHandleHolder { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SearchTextBoxHandle { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SpeechSlot { private long storage; }
    /// <summary>
    /// These have the same opaque 8-byte layout as the structs above. Nothing here reads or writes
    /// their field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct oh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct oi { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct oj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct sm { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct sn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct wl { private long storage; }
}

namespace msclr.interop.details
{
    /// <summary>
    /// This has the same 8-byte opaque layout. Because it is declared in the nested namespace, its
    /// full name is separate from the msclr structs above.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aid { private long storage; }
}

