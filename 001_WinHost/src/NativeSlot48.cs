/*
 * Opaque 48-byte native layout whose assignment is forwarded to Module1.jly; a null target turns
 * the assignment into a no-op.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
internal struct NativeSlot48
{
	private long storage;

	[SpecialName]
	public static unsafe void AssignFrom(NativeSlot48* target, NativeSlot48* source)
	{
		if (target != null)
		{
			Module1.jly(target, source);
		}
	}
}
