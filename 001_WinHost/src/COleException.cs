/*
 * Reserves an opaque 24-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 24), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct COleException
{
	private long alignment;
}
