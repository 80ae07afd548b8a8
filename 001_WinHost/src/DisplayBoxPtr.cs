/*
 * Opaque 16-byte value that mirrors a native object's layout, with static helpers that forward
 * assignment and destruction to Module1 routines.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct DisplayBoxPtr
{
	private long storage;

	[SpecialName]
	public static unsafe void AssignFrom(DisplayBoxPtr* target, DisplayBoxPtr* source)
	{
		// A null target makes assignment a no-op, and the source pointer is not checked here.
		if (target != null)
		{
			Module1.kjk(target, source);
		}
	}

	[SpecialName]
	public static unsafe void Destroy(DisplayBoxPtr* target)
	{
		Module1.kmh(target);
	}
}
