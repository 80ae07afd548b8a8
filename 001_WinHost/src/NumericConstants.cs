/*
 * Reserves an opaque 176-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 176), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct NumericConstants
{
	private long alignment;
}
