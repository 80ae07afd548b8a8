/*
 * Reserves an opaque 72-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 72), System.Runtime.CompilerServices.UnsafeValueType,
	System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct ExprObjTop
{
	private long alignment;
}
