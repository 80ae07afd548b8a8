/*
 * Reserves an opaque 4-byte native value, aligned to 4 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct HDROP__
{
	private int alignment;
}
