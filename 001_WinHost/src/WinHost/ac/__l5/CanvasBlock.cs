/*
 * Declares one opaque 32-byte native block; only its first eight bytes map to the private long.
 */
namespace WinHost.ac.__l5
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct CanvasBlock
    {
        private long storage;
    }
}
