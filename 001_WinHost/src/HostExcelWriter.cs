/*
 * Exposes publicly an opaque 2224-byte native value, aligned to 8 bytes, flagged unsafe and marked
 * not CLS-compliant.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 2224), System.Runtime.CompilerServices.NativeCppClass,
	System.Runtime.CompilerServices.UnsafeValueType]
[global::System.CLSCompliant(false)]
public unsafe struct HostExcelWriter
{
	private long alignment;
}
