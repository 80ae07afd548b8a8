/*
 * Reserves an opaque 48-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct GBitmapProvider
{
	private long alignment;
}
