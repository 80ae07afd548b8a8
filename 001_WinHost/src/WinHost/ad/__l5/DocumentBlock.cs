/*
 * Declares one opaque 32-byte native block, whose private long covers only its first eight bytes.
 */
namespace WinHost.ad.__l5
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct DocumentBlock
    {
        private long storage;
    }
}
