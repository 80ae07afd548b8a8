/*
 * Copies a managed string into a global-heap UTF-16 buffer and writes its address through the
 * caller's pointer, keeping the buffer alive until Dispose frees it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace msclr.interop
{
    class UnmanagedStringMarshaler : context_node_base, IDisposable
    {
        IntPtr _ip;

        /// <summary>
        /// The written pointer is valid only until Dispose; a null string yields a null pointer.
        /// </summary>
        public unsafe UnmanagedStringMarshaler(char * * _to_object, string _from_object) {
            IntPtr hGlobal = Marshal.StringToHGlobalUni(_from_object);
            _ip = hGlobal;
            *_to_object = (char*)_ip.ToPointer();
            GC.KeepAlive(this);
        }

        private void FreeString() {
            unsafe {
                // A zero handle is skipped and the handle is zeroed after freeing, so a second
                // Dispose frees nothing.
                if (_ip != IntPtr.Zero)
                    Marshal.FreeHGlobal(_ip);
                _ip = IntPtr.Zero;
            }
            GC.KeepAlive(this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing) { FreeString(); } else { FreeString(); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

}
