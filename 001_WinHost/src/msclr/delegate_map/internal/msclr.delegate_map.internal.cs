/*
 * Declares opaque 16-byte native slots. Each holds one private long, so the first eight bytes map
 * to a managed field and the second eight exist only because the Size value reserves them. Copies
 * move all 16 bytes, but managed code can name only the first half.
 */
namespace msclr.delegate_map.@internal
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// The Size value must stay equal to the native size. At 8, arrays of these slots would step at
    /// half the native stride.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAfr
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAct
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotHf
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotYq
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotZh
    {
        private long storage;
    }

    /// <summary>
    /// new DelegateSlotZw() zeroes all 16 bytes, including the half that no field names.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotZw
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAaz
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAbp
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAbo
    {
        private long storage;
    }

    /// <summary>
    /// As with every slot here, the Size value reserves eight bytes beyond the long, and they carry
    /// whatever native code writes there.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotAdy
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotVe
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotVb
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotPm
    {
        private long storage;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct DelegateSlotLv
    {
        /// <summary>
        /// A DelegateSlotLv* addresses 16 bytes, so pointer arithmetic steps by 16 even though the
        /// long covers only offsets 0 to 7.
        /// </summary>
        private long storage;
    }
}
