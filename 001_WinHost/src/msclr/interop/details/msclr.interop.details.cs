/*
 * Declares one opaque 8-byte native value, filled exactly by its single long with no padding.
 */
namespace msclr.interop.details
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct DetailsBlockAkp
    {
        private long storage;
    }
}
