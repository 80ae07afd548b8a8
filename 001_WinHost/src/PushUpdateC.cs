/*
 * Reserves fixed-size, opaque native layouts; each Size attribute sets the struct's byte count,
 * while its lone private field mainly sets alignment.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 160)]
struct PushUpdate
{
    private Int64 opaqueData;
}


[StructLayout(LayoutKind.Sequential, Size = 4)]
struct PushUpdateOptions
{
    private int opaqueData;
}


[StructLayout(LayoutKind.Sequential, Size = 24)]
struct DtUpdateState
{
    private Int64 opaqueData;
}
