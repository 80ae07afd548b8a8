/*
 * Declares three opaque 8-byte native values. In each, the long fills the struct exactly, so there
 * is no padding. Being distinct types, they cannot be passed in place of one another.
 */
namespace gsl
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ValueHandleHw
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ValueHandleNp
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ValueHandleOf
    {
        private long storage;
    }
}
