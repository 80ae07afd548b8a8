/*
 * Reserves an opaque 136-byte native value, aligned to 8 bytes, with no visible members.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 136), System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct excelWorkbookImportSettings
{
	private long alignment;
}
