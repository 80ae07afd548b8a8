/*
 * Declares a row of opaque 8-byte native values, all alike: one private long fills each struct
 * exactly, so the Size value and the field agree and no byte lies outside the field. As separate
 * types, they cannot be passed where another is expected, even though their layouts are the same.
 * Managed code can copy them, embed them or take their address, but has no member with which to
 * read or change their contents.
 */
namespace msclr
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// Assigning this struct copies its 8 bytes and nothing else. Any native resource those bytes
    /// point at is neither duplicated nor released by the copy.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyVf
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyWe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyWd
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAfq
    {
        private long storage;
    }

    /// <summary>
    /// default(ProxyAfo) and new ProxyAfo() both give eight zero bytes, since the struct has no
    /// constructor or initializer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAfo
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyZr
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyLj
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAmf
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAgh
    {
        private long storage;
    }

    /// <summary>
    /// Unlike the 16-byte slots in msclr.delegate_map.internal, nothing here is reserved by Size
    /// alone: the field and the layout are both 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyHd
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAca
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyPp
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyZf
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyTr
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAbq
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAas
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYl
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYm
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYk
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYn
    {
        private long storage;
    }

    /// <summary>
    /// With LayoutKind.Sequential and a single field, managed and native layouts match byte for
    /// byte, so a ProxyLw* addresses the same 8 bytes on both sides.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyLw
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAdu
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYp
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyYo
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAdv
    {
        private long storage;
    }

    /// <summary>
    /// A pointer to one of these blocks stays valid only while the block is pinned or lives outside
    /// the managed heap, because a boxed copy or a class field can move during garbage collection.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyPn
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyTs
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAay
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyPo
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAhg
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyUa
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAdz
    {
        private long storage;
    }

    /// <summary>
    /// sizeof(ProxyHg) is 8 in unsafe code, matching the Size value. If that size changed while the
    /// native size did not, code that steps through arrays of them would go out of step.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyHg
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAak
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAmg
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAdw
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAhe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAhf
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyAhh
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyUb
    {
        private long storage;
    }

    /// <summary>
    /// No == operator is defined for these structs, so comparing two values needs Equals, which
    /// compares the stored long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ProxyPb
    {
        private long storage;
    }
}

namespace msclr
{
    /// <summary>
    /// The two values of msclr's safe-bool idiom, here as the labels callers report.
    /// </summary>
    internal static class _detail_class
    {
        internal static readonly string _safe_true = "true";
        internal static readonly string _safe_false = "false";
    }
}
