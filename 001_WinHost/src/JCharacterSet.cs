/*
 * Reserves an opaque 304-byte native value, aligned to 8 bytes, flagged as an unsafe value type.
 */
using global::System;
using global::System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 304), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
internal unsafe struct JCharacterSet
{
	private long alignment;
}
