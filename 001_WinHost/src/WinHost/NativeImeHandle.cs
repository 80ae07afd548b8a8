/*
 * Holds one native HostIME pointer, which starts null, hands it out through op_MemberSelection or
 * the implicit conversion, and releases it when disposed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace WinHost
{
    internal sealed partial class NativeImeHandle : IDisposable
    {
        private unsafe HostIME* mNativePtr;

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both the disposing and the finalizing path release through __dispose, so explicit
            // cleanup and collector cleanup behave alike.
            if (disposing)
            {
                __dispose();
            }
            else
            {
                __dispose();
            }
        }

        public unsafe NativeImeHandle()
        {
            mNativePtr = null;
        }

        [SpecialName]
        public unsafe static HostIME* op_MemberSelection(NativeImeHandle an)
        {
            // Returns the stored pointer as is, which is null until something sets it.
            return an.mNativePtr;
        }

        public unsafe static implicit operator HostIME*(NativeImeHandle an)
        {
            return an.mNativePtr;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // Cleanup has already run, so the object is taken off the finalization queue.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
