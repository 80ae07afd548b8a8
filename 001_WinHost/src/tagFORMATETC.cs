/*
 * Reserves an opaque 32-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 32), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct tagFORMATETC
{
	private long alignment;
}
