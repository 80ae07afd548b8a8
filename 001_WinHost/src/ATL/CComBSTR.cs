/*
 * Reserves an opaque 8-byte native value whose contents managed code cannot see.
 */
using System.Runtime.InteropServices;
namespace ATL
{
	[StructLayout(LayoutKind.Sequential, Size = 8), System.Runtime.CompilerServices.NativeCppClass]
	internal unsafe struct CComBSTR
	{
		private long alignment;
	}
}
