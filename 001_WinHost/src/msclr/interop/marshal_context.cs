using System;
using System.Collections.Generic;

namespace msclr.interop
{
    class marshal_context : IDisposable
    {
        internal readonly LinkedList<Object> _clean_up_list =
            new LinkedList<Object>();

        private void DisposeCleanUpList() {
            // Disposes entries in insertion order and skips any that are not IDisposable, then
            // empties the list so a second dispose frees nothing twice.
            foreach (Object o in _clean_up_list)
                if (o is IDisposable)
                    ((IDisposable)o).Dispose();
            _clean_up_list.Clear();
            GC.KeepAlive(this); }

        protected virtual void Dispose(Boolean disposing) {
            if (disposing) {
                DisposeCleanUpList();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
