/*
 * Reserves an opaque 16-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct COleDispatchDriver
{
	private long alignment;
}
