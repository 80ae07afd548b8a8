// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// opaque native layouts that managed code only points to or hands back to the engine.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Declares, in the global namespace and so outside WinHost, a long run of structs that give native
/// types a fixed managed shape. Each has sequential layout, an explicit Size of 8 and one private
/// long, so sizeof reports 8 for every one, and none exposes a field or method that managed code
/// could read. The NativeCppClass attribute marks each one as a native C++ class for the runtime.
/// Four of them, DelegateHost, DelegateHostB, ToolTipTimer and WPFPopupMenu, nest a
/// delegate_proxy_type class that keeps a raw pointer to its outer struct until detach clears it.
/// RbList and aih each nest a _Clear_guard of the same 8-byte shape.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AnalysisViewHandle { private long storage; }
/// <summary>
/// Because its only field is a long, the struct is an unmanaged type, so C# allows sizeof on it and
/// pointers to it, such as AttributeDictionary*, with no extra rules.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AttributeDictionary { private long storage; }
/// <summary>
/// Size = 8 in StructLayout sets the minimum byte size of the type; the single 8-byte long already
/// fills it, so the declared size and the real size agree at 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BitmapEncoderHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct BorderBoxPtr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Busy { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ButtonDisplay { private long storage; }
/// <summary>
/// The struct declares no members beyond the private field, so managed code can copy a whole
/// CArchive value or take its address, but cannot reach its bytes through any member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CArchive { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CDumpContext { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CGdiObject { private long storage; }
/// <summary>
/// Pointer arithmetic steps by sizeof: for a CObject* p, p + 1 lies 8 bytes past p and p + 3 lies
/// 24 bytes past, so walking a run of these through a pointer advances in 8-byte steps.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CObject { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CRgn { private long storage; }
/// <summary>
/// Assigning one CWnd variable to another copies its 8 bytes, as with any struct; from then on the
/// two values live apart, and replacing one through a pointer leaves the other as it was.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CWnd { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CanvasHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CheckBoxDisplay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ClickThruViewerHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Clipping { private long storage; }
/// <summary>
/// internal keeps the type visible only inside this assembly; code in other assemblies cannot name
/// CloseEvent, even though it sits in the global namespace.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CloseEvent { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ComboBoxMenuStream { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CompositionControlHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ContextMenuHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ControlDisplay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct CursorHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DataTable { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DataTableChainHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DataTableHolderHandle { private long storage; }
/// <summary>
/// Unlike most of its neighbours it carries a nested class; the outer struct keeps its 8-byte
/// shape, because a nested type adds nothing to the size of the type that contains it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DelegateHost
{
    private long storage;
    /// <summary>
    /// A class, so each proxy is a heap object with its own identity, while the struct it points at
    /// stays outside the garbage collector's view; several proxies may hold the same target
    /// pointer, and detaching one leaves the others attached.
    /// </summary>
    public class delegate_proxy_type
    {
        /// <summary>
        /// An unmanaged pointer is not tracked by the garbage collector: the DelegateHost it names
        /// has to stay at the same address and stay alive for as long as this field holds it, or
        /// the pointer dangles.
        /// </summary>
        private unsafe DelegateHost* m_p_native_target;
        /// <summary>
        /// The constructor only stores the pointer; it neither tests it for null nor copies the
        /// target, so a proxy built from null starts in the same state that detach leaves behind.
        /// </summary>
        public unsafe delegate_proxy_type(DelegateHost* pNativeTarget) => m_p_native_target = pNativeTarget;
        /// <summary>
        /// detach sets the pointer to null without touching the target itself, so the DelegateHost
        /// memory stays with whoever owns it; calling detach a second time leaves the field null
        /// again.
        /// </summary>
        public unsafe void detach() => m_p_native_target = null;
    }
}
/// <summary>
/// Its delegate_proxy_type is a separate class from the one in DelegateHost: the constructor takes
/// a DelegateHostB*, so a pointer to the other struct cannot be passed in without an explicit cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct DelegateHostB
{
    /// <summary>
    /// storage fills all 8 bytes of DelegateHostB, so its size equals that of DelegateHost; the two
    /// are still unrelated types with no conversion between them.
    /// </summary>
    private long storage;
    /// <summary>
    /// As in DelegateHost, the proxy holds only the raw pointer and has no finalizer or Dispose, so
    /// dropping a proxy without calling detach does nothing to the target.
    /// </summary>
    public class delegate_proxy_type
    {
        /// <summary>
        /// A pointer field needs an unsafe context; marking the field and the members that use it
        /// unsafe keeps the rest of the class in ordinary safe code.
        /// </summary>
        private unsafe DelegateHostB* m_p_native_target;
        /// <summary>
        /// Like its counterpart in DelegateHost, the constructor accepts any DelegateHostB*, null
        /// included, and keeps it exactly as given.
        /// </summary>
        public unsafe delegate_proxy_type(DelegateHostB* pNativeTarget) => m_p_native_target = pNativeTarget;
        /// <summary>
        /// After detach the field is null; a member added later that dereferences it has to test
        /// for null first, because the class gives no other sign that the proxy has been detached.
        /// </summary>
        public unsafe void detach() => m_p_native_target = null;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DirSpec { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayBox { private long storage; }
/// <summary>
/// Taking the address of a local DisplayContext needs no pinning, because locals of unmanaged type
/// do not move; one held in a field of a class needs a fixed statement before its address can be
/// taken.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayContext { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayObj { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayPartition { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayWindowBuffer { private long storage; }
/// <summary>
/// An array of these, such as stackalloc DocumentHandle[4], takes 4 × 8 = 32 bytes, since each
/// element is exactly sizeof(DocumentHandle), which is 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DocumentHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ElroriaSubMenuHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct EnvironmentOptionsHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FgBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FileSpec { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FmBuffer { private long storage; }
/// <summary>
/// new GCanvas() and default(GCanvas) both zero the private long; the struct declares no
/// constructor, so managed code has no way to put any other value there through a member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GCanvas { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GFont { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GMenuBitmapWPF { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GPath { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GPicture { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GWindowInfo { private long storage; }
/// <summary>
/// A ref local or ref return of this type refers to the original 8 bytes, so replacing the whole
/// value through it changes the value in place rather than a copy.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GeneralTransformHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct GuBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HBITMAP__ { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HBRUSH__ { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HWND__ { private long storage; }
/// <summary>
/// Like HandleBlock8C through HandleBlock8G it has the same 8-byte layout, yet they are distinct
/// types, so a HandleBlock8* will not convert to a HandleBlock8C* without a cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlock8 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlock8C { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlock8D { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlock8F { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HandleBlock8G { private long storage; }
/// <summary>
/// A nullable HostCanvasHandle? wraps the 8 bytes together with a has-value flag and is larger than
/// 8 bytes, so only the bare struct has the exact size given here.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HostCanvasHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HostControlOwner { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HostIME { private long storage; }
/// <summary>
/// Being a struct rather than a class, a HourglassTimerHandle value can sit on the stack or inside
/// another struct and needs no garbage collection of its own.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct HourglassTimerHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IShellLock { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ISuppressWaitCursor { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IWaitCursor { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct IconId { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct InputBuffer { private long storage; }
/// <summary>
/// The NativeCppClass attribute adds no members; the size still comes from StructLayout, which sets
/// it to 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JDocument { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JStringBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JStringDataLess { private long storage; }
/// <summary>
/// Boxing a JWindow to object copies its 8 bytes into a new heap object; a pointer taken to the
/// original afterwards says nothing about the boxed copy.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JWindow { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JWindowClass { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JWindowOwner { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct JWindowRef { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct LabelDisplay { private long storage; }
/// <summary>
/// A struct with no methods can still be passed by ref or in, which hands the callee its address
/// instead of copying the 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct LayoutBlock96 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct LbBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListBoxPtr { private long storage; }
/// <summary>
/// Unsafe code can read the raw 8 bytes of a MenuProvider through *(long*)&amp;value, since storage
/// is its only content; the struct itself offers no such accessor.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MenuProvider { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeAnchor { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeArrayBlock { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBasin { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBirch { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16_95 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16_97 { private long storage; }
/// <summary>
/// The declarations in this run differ only in name; C# tells types apart by name, not by layout,
/// so a value of one cannot be assigned to a variable of another even though both hold one long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_65 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_67 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_71 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_72 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_74 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_75 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_80 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_83 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_84 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_88 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_89 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_91 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24_94 { private long storage; }
/// <summary>
/// None of these structs declares a conversion, so moving between two of them takes a pointer cast
/// such as (NativeBlock8_35*)p, which reinterprets the same 8 bytes without any check.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_34 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_35 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_38 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_42 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_44 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_45 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_50 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_51 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_53 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_54 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_56 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_58 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock8_60 { private long storage; }
/// <summary>
/// Marshal.SizeOf and sizeof both report 8 here, since the struct holds only a blittable long and
/// the explicit Size matches it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeCedar { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeCinder { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeContext { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeDelta { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeElm { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeFern { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeGlacier { private long storage; }
/// <summary>
/// Two NativeGraphicsHandle values compare equal under the default ValueType.Equals when their
/// longs match, since that field is the whole content of the struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeGraphicsHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeGrove { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeHarbor { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeHazel { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeIris { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeIsland { private long storage; }
/// <summary>
/// A generic method constrained with where T : unmanaged accepts NativeIteratorHandle as T, because
/// the single long field makes the struct unmanaged.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeIteratorHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeJuniper { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeKelp { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeKettle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeLagoon { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeLantern { private long storage; }
/// <summary>
/// A span of these can be reinterpreted as a span of long one to one, for example with
/// MemoryMarshal.Cast, since each struct is exactly one 8-byte long with no padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListAllocator { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListBase { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListHeader { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeListNode { private long storage; }
/// <summary>
/// A fixed-size buffer accepts only primitive element types, so another struct can embed a fixed
/// long array but not a fixed array of NativeMapHandle.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeMapHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeMeadow { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeMesa { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeNarrows { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeNodePointer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeOwnedRecord { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativePointerAllocator { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativePrairie { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeQuarry { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeRidge { private long storage; }
/// <summary>
/// Structs cannot inherit in C#, so these declarations record no relation between NativeSetBase and
/// the other NativeSet types; each stands on its own.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeSetBase { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeSetHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeSetHeader { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeSetNode { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeStruct { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeSummit { private long storage; }
/// <summary>
/// With sequential layout and a single field, storage sits at offset 0, so the address of a
/// NativeTreeHandle and the address of its long are the same.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeTreeHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeTreeNode { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeUpland { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeValley { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeYonder { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeZephyr { private long storage; }
/// <summary>
/// Inside namespace WinHost, a type named Note declared in WinHost would be found before this
/// global one; global::Note always reaches this struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Note { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NwBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OdPair { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OeQueue { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OmBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OoPair { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OpBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OpaqueRecord168 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OpaqueRecord40 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OpaqueRecord96 { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OqQueue { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OsArray { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OsBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OyPair { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct OzPair { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PanelDisplay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ParseState { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PeBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PickFileFilter { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PjBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PkBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PmBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PopupMenuList { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PopupProxyHandle { private long storage; }
/// <summary>
/// A byte count for copying these, for example with Buffer.MemoryCopy, is the element count times
/// sizeof(PortableTreeModel): 5 elements take 5 × 8 = 40 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PortableTreeModel { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PpBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PqBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PrBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PrintDlgCallback { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProgressBarHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProgressWindow { private long storage; }
/// <summary>
/// Promise shares no code with Task or any other library type; it is only the same one-long struct
/// under its own name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Promise { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProxyAak { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProxyAas { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProxyAay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProxyAbq { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ProxyAca { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PuBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushAutomationFlagsHandle { private long storage; }
/// <summary>
/// None of these structs implements IDisposable, so a using statement cannot wrap one; nothing in
/// these declarations runs at the end of a scope.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushCachingGuiCloseSaveActions { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushPrinterDPI { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushShellLockCLR { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushUsePrintingColors { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PushWindowMaybeClosing { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PvBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PwBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PxBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PyBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct QwArray { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct QwBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RadioBoxDisplay { private long storage; }
/// <summary>
/// RbList keeps the 8-byte shape; its nested _Clear_guard is a separate type, named
/// RbList._Clear_guard, and does not enlarge RbList.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct RbList
{
    private long storage;
    /// <summary>
    /// Nested types do not inherit the attributes of the type that contains them, so _Clear_guard
    /// repeats StructLayout and NativeCppClass to get the same 8-byte layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Clear_guard { private long storage; }
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ReBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RenderTargetBitmapHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RgBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RiBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RoutedEventArgsHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RrArray { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RrBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RsBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RtBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct RuBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Scriptable { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ScrollInfoPanelHandle { private long storage; }
/// <summary>
/// Scrollable, ScrollableUpdaterHandle and the WinHost.WPFScrollableUpdater class share part of a
/// name but no type relation; none converts to another.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Scrollable { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ScrollableProxyHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ScrollableUpdaterHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SearchTextBoxHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SharedHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SpinDisplay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StatusLogClearedHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StatusLogNoteHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StatusTextChangedHandle { private long storage; }
/// <summary>
/// StreamHandle has no relation to System.IO.Stream; it cannot be read, written or disposed through
/// that API, only stored, copied or pointed to.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StreamHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct StringListHandle { private long storage; }
/// <summary>
/// SubMessage and Subscription are the two structs declared public; a public member of this
/// assembly may use them in its signature, while a public member that used any other struct here
/// would not build, as that struct is less accessible.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] public struct SubMessage { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Subscriber { private long storage; }
/// <summary>
/// Being public, Subscription and its 8-byte size are visible to other assemblies too, so changing
/// its Size would change sizeof for them as well.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] public struct Subscription { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SynthesizerSlot { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TextBoxPtr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TextEditBoxPtr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TextFocusable { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TimerCallbackBase { private long storage; }
/// <summary>
/// Same pattern as DelegateHost: the struct stays 8 bytes, and its nested proxy keeps a
/// ToolTipTimer* until detach sets it to null.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ToolTipTimer
{
    private long storage;
    public class delegate_proxy_type
    {
        /// <summary>
        /// The proxy stores a pointer, not a copy, so it sees whatever the ToolTipTimer memory
        /// holds when it is used, and the pointer becomes invalid once that memory is released.
        /// </summary>
        private unsafe ToolTipTimer* m_p_native_target;
        public unsafe delegate_proxy_type(ToolTipTimer* pNativeTarget) => m_p_native_target = pNativeTarget;
        /// <summary>
        /// detach is the only member that changes the pointer after construction, so once it runs
        /// the proxy stays detached; the class offers no way to attach it again.
        /// </summary>
        public unsafe void detach() => m_p_native_target = null;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Top { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeDisplay { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct TreeModelInterface { private long storage; }
/// <summary>
/// Unlike the four structs that carry a nested delegate_proxy_type, this one has none and holds
/// only the single long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct UiDelegateProxyHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct UjDelegateProxyHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct UshortBuffer { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ViewHandle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WContext { private long storage; }
/// <summary>
/// The four WPFDisplayWindow structs share their shape but not their type; code holding a
/// WPFDisplayWindowImpl* needs an explicit cast to treat it as a WPFDisplayWindowModal*.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFDisplayWindowImpl { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFDisplayWindowModal { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFDisplayWindowReport { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFDisplayWindowText { private long storage; }
/// <summary>
/// The fourth struct with a nested delegate_proxy_type; each such nested class is distinct, so
/// WPFPopupMenu.delegate_proxy_type and ToolTipTimer.delegate_proxy_type cannot stand in for each
/// other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct WPFPopupMenu
{
    private long storage;
    public class delegate_proxy_type
    {
        /// <summary>
        /// The garbage collector never updates this address; a WPFPopupMenu kept inside a managed
        /// array or object would have to stay pinned for as long as the proxy holds the pointer.
        /// </summary>
        private unsafe WPFPopupMenu* m_p_native_target;
        public unsafe delegate_proxy_type(WPFPopupMenu* pNativeTarget) => m_p_native_target = pNativeTarget;
        /// <summary>
        /// Because detach only nulls the field, the WPFPopupMenu is neither released nor changed;
        /// its lifetime stays with its owner.
        /// </summary>
        public unsafe void detach() => m_p_native_target = null;
    }
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFSuppressWaitCursor { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WPFWContext { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WebView2Handle { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WinDisplayFactory { private long storage; }
/// <summary>
/// Passing a WindowClassIterator by value copies its 8 bytes into the parameter; passing a
/// WindowClassIterator* passes only the address instead.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WindowClassIterator { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WindowMenuSnapshot { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WindowMgrPrefSubscriber { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WordStream { private long storage; }
/// <summary>
/// Like every struct here, Workspace is implicitly sealed, so no type can derive from it to add
/// members or change its size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct Workspace { private long storage; }
/// <summary>
/// From here the names are short lowercase ones, used as they stand; lowercase type names are legal
/// in C#, and each of these again holds one private long of 8 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aan { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aau { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abc { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abd { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abt { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abu { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abv { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acd { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acu { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acv { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acw { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aeg { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aeh { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aei { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aem { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aen { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aet { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afe { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afj { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afk { private long storage; }
/// <summary>
/// The declaration repeats unchanged on each line of this run; only the name differs, and sizeof
/// still gives 8 for each one.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afl { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afm { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afn { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afp { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afs { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afu { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afv { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afw { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agn { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agt { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agu { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agw { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agx { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agy { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct agz { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aha { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahc { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahd { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahh { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahi { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahj { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahm { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aho { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahp { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahq { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aif { private long storage; }
/// <summary>
/// aih, like RbList, nests a _Clear_guard; the two guards share a simple name but are different
/// types, aih._Clear_guard and RbList._Clear_guard, and neither converts to the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct aih
{
    private long storage;
    /// <summary>
    /// The nested guard is internal inside an internal struct, so it cannot be reached from outside
    /// this assembly; its own 8-byte size is separate from the 8 bytes of aih.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Clear_guard { private long storage; }
}
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aij { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ail { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aim { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aip { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct air { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ais { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiv { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiz { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aja { private long storage; }
/// <summary>
/// The struct is not readonly, so code holding a pointer can overwrite a whole ajr value, for
/// example with *p = default; the private field only blocks access to the long by name.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajr { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajt { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aju { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct amj { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct amk { private long storage; }
/// <summary>
/// Two-letter names take the same declaration; C# gives name length no meaning, and sizeof still
/// reports 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct fw { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct fy { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gg { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gt { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hm { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct io { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jk { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lk { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct md { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct me { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct oo { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ql { private long storage; }
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct rk { private long storage; }
/// <summary>
/// The file ends on the same 8-byte shape; a new native type of this kind is one more line of this
/// form, with a name not yet used in the global namespace, or the build fails on the duplicate.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct zz { private long storage; }
