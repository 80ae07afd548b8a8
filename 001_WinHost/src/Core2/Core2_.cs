/*
 * Declares two opaque 8-byte native values, each filled exactly by its single long with no
 * padding.
 */
namespace Core2
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct HandleHe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct HandleNd
    {
        private long storage;
    }
}
