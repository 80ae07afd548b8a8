// Stand-in declarations of the native ELRORIA engine (ELRORIA.dll, a host that is not rebuilt):
// opaque native layouts that managed code only points to or hands back to the engine.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeStd
{
    /// <summary>
    /// Each declaration in this namespace has the same shape: sequential layout, an explicit Size
    /// of 8 and one private long. The field therefore sits at offset 0 and sizeof reports 8 bytes.
    /// Because the field is private and no members are declared, managed code can hold, copy or
    /// point to an instance but cannot read or set its bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AhrHandle { private long storage; }
    /// <summary>
    /// There are no reference fields, so this is an unmanaged type and AhsPointer* is legal in
    /// unsafe code. Pointer arithmetic steps 8 bytes per element, so p + 3 lands 24 bytes past p.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AhsPointer { private long storage; }
    /// <summary>
    /// Passing an AhwHandle by value copies all 8 bytes into a separate instance. Passing it by ref
    /// or through a pointer is the only way for two holders to see the same storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct AhwHandle { private long storage; }
    /// <summary>
    /// Only the single 8-byte field is declared, with no methods. Nothing is allocated or released
    /// through this type from managed code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct DisplayWindowPtrAllocator { private long storage; }
    /// <summary>
    /// EmptyNativeBlock and EmptyNativeBlockB have identical layouts but are separate types. C#
    /// gives no conversion between them, so a pointer to one needs an explicit cast before it can
    /// be used as a pointer to the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct EmptyNativeBlock { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct EmptyNativeBlockB { private long storage; }
    /// <summary>
    /// The only field is a long, and no float member or conversion is declared. Nothing in this
    /// type reads its storage as a float.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct FloatHolder { private long storage; }
    /// <summary>
    /// ListNodeA, ListNodeB and ListNodeC each occupy exactly 8 bytes and declare no link fields.
    /// No list built from them can be walked through these structs from C#.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListNodeA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListNodeB { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ListNodeC { private long storage; }
    /// <summary>
    /// MenuBitmapDeleter, MenuBitmapOwnerPtr and MenuBitmapPtr declare neither Dispose nor any
    /// method. Structs cannot have finalizers, so letting a copy go out of scope releases nothing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MenuBitmapDeleter { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MenuBitmapOwnerPtr { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct MenuBitmapPtr { private long storage; }
    /// <summary>
    /// Layout comes only from the StructLayout attribute and the long field, giving 8 bytes per
    /// instance. An array of four therefore spans 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16A { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16C { private long storage; }
    /// <summary>
    /// NativeBlock16CValue is a type of its own. It is neither nested in nor contained by
    /// NativeBlock16C, and the shared name prefix creates no relation the compiler knows about.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16CValue { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock16D { private long storage; }
    /// <summary>
    /// Changing Size on any of these changes the stride of pointers and stackalloc buffers of that
    /// type. For example, Size = 16 would move p + 1 from 8 to 16 bytes past p, so the value has to
    /// match the layout the native side uses.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24A { private long storage; }
    /// <summary>
    /// NativeBlock24AA stands alone and does not extend NativeBlock24A, since structs cannot
    /// inherit. The same holds for NativeBlock24AC.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24AA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24AC { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24B { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24C { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24D { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24E { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24F { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24G { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24H { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24I { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24J { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24K { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24L { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24M { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24O { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24R { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24S { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24T { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24U { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24V { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24W { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24X { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24Y { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24Z { private long storage; }
    /// <summary>
    /// NativeBlock24ZOwnerPtr declares no NativeBlock24Z field. Its 8 bytes are its own long, not
    /// an embedded NativeBlock24Z value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock24ZOwnerPtr { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBlock40A { private long storage; }
    /// <summary>
    /// NativeBufferAllocator and NativeBufferHolder declare no methods. Buffer sizing, growth and
    /// freeing cannot be reached through them in managed code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBufferAllocator { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeBufferHolder { private long storage; }
    /// <summary>
    /// NativeHashBlock and NativeHashValue define no hashing members. Calling GetHashCode or Equals
    /// on them falls back to the defaults inherited from ValueType.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeHashBlock { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeHashValue { private long storage; }
    /// <summary>
    /// NativeListC nests a type inside itself. A nested type is only a scoped name, not a field, so
    /// NativeListC stays at 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct NativeListC
    {
        private long storage;
        /// <summary>
        /// This type is referenced as NativeListC._Clear_guard and has its own 8-byte layout. It is
        /// unrelated to the equally named type nested in aku, and the two can only be swapped
        /// through a pointer cast.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Clear_guard { private long storage; }
    }
    /// <summary>
    /// NativeMapBlock and NativeMapValue expose no key or value fields. No lookup can be made
    /// through them from C#.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeMapBlock { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeMapValue { private long storage; }
    /// <summary>
    /// Unlike a managed array, NativeVectorA and NativeVectorB expose no length or indexer. Their
    /// element count cannot be read from managed code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeVectorA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NativeVectorB { private long storage; }
    /// <summary>
    /// NodeAllocatorA, NodeAllocatorB and NodeAllocatorC are three distinct types with identical
    /// 8-byte layouts. Mixing them up is a compile error unless done through pointer casts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeAllocatorA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeAllocatorB { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeAllocatorC { private long storage; }
    /// <summary>
    /// NodeListA and NodeListAValue are paired by name only. Neither holds a field of the other
    /// type, and the same is true of NodeListB and NodeListBValue.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListA { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListAValue { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListB { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct NodeListBValue { private long storage; }
    /// <summary>
    /// PopupMenuOwnerPtr does not implement IDisposable. A using statement cannot be applied to it,
    /// and no release happens when an instance is dropped.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct PopupMenuOwnerPtr { private long storage; }
    /// <summary>
    /// No count field is declared. Copying a SharedPointer is a plain 8-byte copy that runs no user
    /// code, so it changes nothing but the copy itself.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct SharedPointer { private long storage; }
    /// <summary>
    /// The only field is a long of 8 bytes, not a ushort. The struct declares no way to hand out
    /// ushort storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct UshortAllocator { private long storage; }
    /// <summary>
    /// WindowClassIteratorOwnerPtr has neither GetEnumerator nor MoveNext/Current. foreach cannot
    /// be applied to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct WindowClassIteratorOwnerPtr { private long storage; }
    /// <summary>
    /// The leading-underscore names are used as they stand. The layout is the same single private
    /// long as every other type here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Container_base0 { private long storage; }
    /// <summary>
    /// As with every struct here, copying a _Ref_count_base duplicates 8 bytes bitwise. C# struct
    /// copies never call a constructor or any other code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Ref_count_base { private long storage; }
    /// <summary>
    /// From here the names are short letter groups. Each is still a distinct type, so passing an
    /// aba where an abn is expected fails to compile.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aba { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abw { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct abz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acb { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct acs { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ada { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adl { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adq { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ads { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct adx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aea { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aeb { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aed { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aee { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aej { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aek { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ael { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aff { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afs { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afy { private long storage; }
    /// <summary>
    /// No parameterless constructor is declared. new afz() and default(afz) therefore both produce
    /// zero-filled 8 bytes, as they do for every type in this namespace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct afz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahi { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aht { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ahu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiv { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiw { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aix { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiy { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aiz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aja { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajd { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aje { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajm { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajo { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajq { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajt { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ajx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct akr { private long storage; }
    /// <summary>
    /// aku nests a type the same way NativeListC does. The nested struct adds nothing to aku's 8
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct aku
    {
        private long storage;
        /// <summary>
        /// This type is aku._Clear_guard, which is distinct from NativeListC._Clear_guard despite
        /// the shared simple name. Inside namespace NativeStd the outer type must be named to say
        /// which one is meant.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Clear_guard { private long storage; }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aky { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ala { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alb { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ale { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alf { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alm { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct alr { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ami { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct amm { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct amp { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct amy { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ang { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ani { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anp { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ans { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anw { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct any { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct anz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aoa { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aob { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aoc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aod { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aoe { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aof { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct aoh { private long storage; }
    /// <summary>
    /// cs has the same opaque 8-byte layout. Two-letter type names run from here to the end of this
    /// namespace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct cs { private long storage; }
    /// <summary>
    /// cy carries a nested type, and like the other outer structs it remains 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct cy
    {
        private long storage;
        /// <summary>
        /// cy._Bxty is a separate 8-byte struct, reached only through the cy qualifier. Being
        /// nested does not place it inside a cy instance.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct _Bxty { private long storage; }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct cz { private long storage; }
    /// <summary>
    /// exception_ptr is a struct, not a class derived from System.Exception. It cannot be thrown or
    /// caught in C#, and it carries no message or stack trace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct exception_ptr { private long storage; }
    /// <summary>
    /// ge and the types after it differ only by name. Layout, size and lack of members match every
    /// earlier declaration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ge { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gi { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gk { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct gx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hi { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hj { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hl { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ho { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hp { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct hz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ig { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ih { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ii { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ij { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ir { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct it { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iv { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jd { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jf { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ji { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jm { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct jn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct kg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct kh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lr { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lu { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct lz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct mc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nv { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nw { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct ny { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct nz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct oa { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct qn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct sa { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct sc { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct sq { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct tn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct uz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vg { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vh { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vn { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vo { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vw { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vx { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vy { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct vz { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct wa { private long storage; }
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct wb { private long storage; }
    /// <summary>
    /// wt closes this namespace with the same layout. Any additional type added here must keep Size
    /// = 8 and the single long for its pointer stride to stay at 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct wt { private long storage; }
}

namespace NativeStd.ai.__l3
{
    /// <summary>
    /// iw lives in the nested namespace NativeStd.ai.__l3. Code in NativeStd must write ai.__l3.iw
    /// to reach it, and it does not clash with any name in the parent namespace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass] internal struct iw { private long storage; }
}

