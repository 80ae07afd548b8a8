/*
 * Opaque 40-byte native layout whose assignment is forwarded to Module1.flr; a null target turns
 * the assignment into a no-op.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct NativeRecord40
{
	private long storage;

	[SpecialName]
	public static unsafe void AssignFrom(NativeRecord40* target, NativeRecord40* source)
	{
		if (target != null)
		{
			Module1.flr(target, source);
		}
	}
}
