/*
 * Reserves an opaque 2192-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 2192), System.Runtime.CompilerServices.UnsafeValueType,
	System.Runtime.CompilerServices.NativeCppClass]
internal unsafe struct ExcelToFormatPatternConverter
{
	private long alignment;
}
