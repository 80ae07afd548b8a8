/*
 * Holds a native sbyte pointer and hands it to Module1.kfy when disposed; the disposing branch and
 * the other branch, through FreePointer, make that same call.
 */
using System;

namespace msclr.interop
{
    class ScopedNativePointer : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void FreePointer() {
            Module1.kfy(_ptr);
            GC.KeepAlive(this); }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                Module1.kfy(_ptr);
                GC.KeepAlive(this);
            }
            else { FreePointer(); }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
