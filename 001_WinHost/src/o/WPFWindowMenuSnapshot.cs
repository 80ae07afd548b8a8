/*
 * Reserves an opaque 80-byte block for a window menu snapshot.
 */
using System;
using System.Runtime.InteropServices;

namespace o
{
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    struct WPFWindowMenuSnapshot
    {
        private Int64 opaqueData;
    }
}
