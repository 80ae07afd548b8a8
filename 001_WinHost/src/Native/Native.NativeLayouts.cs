// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// opaque native layouts that managed code only points to or hands back to the engine.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeLayouts
{
    /// <summary>
    /// Declares value types that each occupy exactly eight bytes in sequential layout and carry the
    /// NativeCppClass marker, which tells the runtime that each one stands for a native C++ class
    /// layout. None of them exposes a member or a method, so they do not interact with one another
    /// and hold no shared state. The only private long in each fixes its contents, makes the type
    /// unmanaged, and lets managed code form pointers such as AcxPointerArray* or take sizeof.
    /// Because every type has its own name, a pointer to one cannot be passed where a pointer to
    /// another is expected without an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AcxPointerArray { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AcxPointerPointerArray { private long storage; }
    /// <summary>
    /// Size = 8 in StructLayout is only a minimum, so adding a field to any of these structs would
    /// grow it past eight bytes and change the layout that native code sees through the same
    /// pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AllocatorHint { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CharBufferAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ContainerBase { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ContainerHolder { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ContainerProxyAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlockA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlockB { private long storage; }
    /// <summary>
    /// The private long is never read or written in the code shown, so its only effect is to give
    /// the struct eight bytes of storage that the runtime lays out but managed code cannot look
    /// into.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16_98 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_66 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_70 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_73 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_76 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_85 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_86 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_87 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_90 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_92 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_93 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock32_77 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock40_20 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_36 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_48 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_56 { private long storage; }
    /// <summary>
    /// Assigning or passing one of these structs by value copies just its eight bytes, so code that
    /// must act on the engine's own object needs a pointer or ref to it, not a copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlockBase { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBuffer { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListB { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListBase { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeBuffer { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeList { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListNode { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListValue { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PathArrayAllocator { private long storage; }
    /// <summary>
    /// Every declaration is internal, so these layouts can be named only inside this assembly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ScalarBlock16 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SizeLimitProvider { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StatusHandleBlockA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StatusHandleBlockB { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelEntry { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelEntryAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelEntryBase { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelEntryIterator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelList { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelNodes { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelPointerAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelPointerIterator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeList { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeListHolder { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeListIterator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeListNode { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeNodeListValue { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct UlongHandleBlock { private long storage; }
    /// <summary>
    /// These names keep their leading underscore exactly as written, and any code that refers to
    /// them must spell them the same way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Container_base0 { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Container_proxy { private long storage; }
    /// <summary>
    /// The two-letter types from here to the end of the namespace are declared exactly like the
    /// named ones above, with the same eight-byte sequential layout, one private long and the
    /// NativeCppClass marker, and nothing beyond that is defined for them here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct mr { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct tv { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ue { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uf { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uk { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uo { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uq { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uv { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ux { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uy { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct va { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vb { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vd { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vk { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vl { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vt { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vv { private long storage; }
    /// <summary>
    /// Because there are no fields to set, a default instance of any of these structs, whether from
    /// default or from zeroed memory, holds a zero long and nothing else.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vw { private long storage; }
}

