/*
 * Reserves an opaque 168-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 168), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
internal unsafe struct NumDataFormat
{
	private long alignment;
}
