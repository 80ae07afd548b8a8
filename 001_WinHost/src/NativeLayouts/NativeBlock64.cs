/*
 * Opaque 64-byte native layout whose only behaviour is destruction, which passes the block to
 * Module1.fme reinterpreted as a NativeBuffer pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeLayouts
{
	[StructLayout(LayoutKind.Sequential, Size = 64)]
   	[NativeCppClass]
    [UnsafeValueType]
    internal struct NativeBlock64
	{
		private long storage;

    	[SpecialName]
		public static unsafe void Destroy(NativeBlock64* target)
		{
			Module1.fme((NativeBuffer*)target);
		}
	}
}
