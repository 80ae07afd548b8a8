/*
 * Reserves an opaque 12-byte native value, aligned to 4 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct YearMonthDay
{
	private int alignment;
}
