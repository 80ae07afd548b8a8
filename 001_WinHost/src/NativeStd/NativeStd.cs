/*
 * Declares opaque native blocks of 8, 12, 16, 24, 32 and 40 bytes. In each, a single private field
 * seeds the storage and the StructLayout Size sets the real size, so anything past that field is
 * padding that managed code cannot name. Blocks marked UnsafeValueType are treated by the JIT as
 * buffers that can overrun. None has members, so these types only give native data a managed home
 * of the right size to embed, copy or point at.
 */
namespace NativeStd
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Twenty-four bytes: the long covers offsets 0 to 7 and the Size value reserves sixteen more.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct StdBlockAib
    {
        private long storage;
    }

    /// <summary>
    /// Thirty-two bytes with one 8-byte field, so three quarters of it is reserved only by Size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct StdBlockQw
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct StdBlockAkb
    {
        private long storage;
    }

    /// <summary>
    /// Forty bytes and marked UnsafeValueType, like StdBlockWv below; a copy moves all 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct StdBlockWu
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct StdBlockWv
    {
        private long storage;
    }

    /// <summary>
    /// The 16-byte blocks from here to StdBlockJu share one shape: an 8-byte long at offset 0 and
    /// eight reserved bytes after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAfa
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockTh
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAju
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAlo
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAlu
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAlx
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAol
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAka
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockXu
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAet
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockQu
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockMj
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockQs
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAci
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockAon
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct StdBlockJu
    {
        private long storage;
    }

    /// <summary>
    /// Thirty-two bytes with UnsafeValueType, like StdBlockWu and StdBlockWv, so the JIT adds
    /// overrun checks for its locals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [UnsafeValueType]
    [NativeCppClass]
    internal struct StdBlockCx
    {
        private long storage;
    }

    /// <summary>
    /// Exactly 8 bytes; the long fills it with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Container_base12
    {
        private long storage;
    }

    /// <summary>
    /// Sixteen bytes, twice the size of _Container_base12 above, with only the first eight named.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct _Container_proxy
    {
        private long storage;
    }

    /// <summary>
    /// The only block here seeded with an int: four named bytes at offset 0 plus eight reserved by
    /// Size, twelve in all. Its alignment follows the int rather than a long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct StdBlockAfi
    {
        private int storage;
    }

    /// <summary>
    /// Forty bytes like StdBlockWu but without UnsafeValueType, so the JIT adds no overrun checks
    /// for its locals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct StdBlockAmz
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct StdBlockAfx
    {
        private long storage;
    }

    /// <summary>
    /// The blocks from here to the end are 8 bytes each, filled exactly by their long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockXm
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockWl
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockJh
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockAeo
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockAbe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockJe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockXk
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockXl
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockWi
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockAaa
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockNk
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockTc
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockMf
    {
        private long storage;
    }

    /// <summary>
    /// default(StdBlockJb) is all zero bytes, as it is for every block in this namespace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StdBlockJb
    {
        private long storage;
    }
}
