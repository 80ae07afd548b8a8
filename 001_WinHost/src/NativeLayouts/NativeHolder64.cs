/*
 * Opaque 64-byte native layout whose only behaviour is destruction, which passes the block to
 * Module1.fqh reinterpreted as a NativeContext pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeLayouts
{
	[StructLayout(LayoutKind.Sequential, Size = 64)]
   	[NativeCppClass]
    [UnsafeValueType]
    internal struct NativeHolder64
	{
		private long storage;

    	[SpecialName]
		public static unsafe void Destroy(NativeHolder64* target)
		{
			Module1.fqh((NativeContext*)target);
		}
	}
}
