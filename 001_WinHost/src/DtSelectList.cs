/*
 * Reserves an opaque 1912-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1912), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
internal unsafe struct DtSelectList
{
	private long alignment;
}
