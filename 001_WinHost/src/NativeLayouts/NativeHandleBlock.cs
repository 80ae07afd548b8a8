/*
 * A 16-byte sequential native layout whose static DestroyHandleBlock casts its pointer to ajr* and
 * passes it to Module1.jvr.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NativeLayouts 
{
    [StructLayout(LayoutKind.Sequential, Size=16), NativeCppClass]
    unsafe struct NativeHandleBlock
    {
        private long _storage;
        [ System.Runtime.CompilerServices.SpecialName ]

        public static void DestroyHandleBlock( NativeHandleBlock* block)
        { Module1.jvr((ajr*)block); }
    }
}
