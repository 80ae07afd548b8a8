/*
 * Reserves an opaque 108-byte native value, aligned to 4 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 108), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
internal unsafe struct tagENHMETAHEADER
{
	private int alignment;
}
