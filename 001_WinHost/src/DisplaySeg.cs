/*
 * Reserves an opaque 2152-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 2152), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
internal unsafe struct DisplaySeg
{
	private long alignment;
}
