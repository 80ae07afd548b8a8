/*
 * JString is an opaque 32-byte native string value. Managed code never reads its storage and only
 * hands copying to Module1.kgo and destruction to Module1.kgp.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
[UnsafeValueType]
internal struct JString
{
    private long _storage;

    [SpecialName]
    public unsafe static void Assign(JString* target, JString* source)
    {
        // A null target skips the copy entirely, while source is passed on unchecked.
        if (target != null)
        {
            Module1.kgo(target, source);
        }
    }

    [SpecialName]
    public unsafe static void Release(JString* str)
    {
        Module1.kgp(str);
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [CLSCompliant(false)]
    [NativeCppClass]
    public struct Position
    {
        private long _position;
    }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct SubstringProxy
    {
        private long _proxy;
    }
}
