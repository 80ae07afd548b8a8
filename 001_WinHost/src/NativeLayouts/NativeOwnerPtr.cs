/*
 * Eight-byte holder of one Top pointer: MoveFrom hands the pointer from source to target and
 * leaves source null, and Destroy passes the holder to Module1.fsd.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeLayouts
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
   	[NativeCppClass]
    internal struct NativeOwnerPtr
	{
		private long storage;

		[SpecialName]
		public static unsafe void MoveFrom(NativeOwnerPtr* target, NativeOwnerPtr* source)
		{
			if (target != null)
			{
				// The pointer is read, then source is cleared, then target is written, so
				// afterwards only target refers to it; a null target moves nothing.
				Top* top_ptr = *(Top**)source;
				*(Top**)source = null;
				*(Top**)target = top_ptr;
			}
		}

		[SpecialName]
		public static unsafe void Destroy(NativeOwnerPtr* target)
		{
			Module1.fsd(target);
		}
	}
}
