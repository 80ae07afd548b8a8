/*
 * Makes a managed object own one native PageInfo pointer. The pointer starts null and can be
 * handed in through attach or op_Assign. GetPointer, op_MemberSelection and the implicit
 * conversion read it, and reset or Dispose deletes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace WinHost
{
    internal sealed class NativePageHandle : IDisposable
    {
        private unsafe PageInfo* mNativePtr;

        private unsafe void __dispose()
        {
            Module1.delete(mNativePtr, 96uL);
            // Keeps this object reachable until the delete returns.
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches delete the held pointer; disposing only chooses whether that happens
            // inline or through __dispose.
            if (disposing)
            {
                Module1.delete(mNativePtr, 96uL);
                mNativePtr = null;
                GC.KeepAlive(this);
                return;
            }
            __dispose();
        }

        public unsafe NativePageHandle()
        {
            mNativePtr = null;
        }

        [SpecialName]
        public unsafe NativePageHandle op_Assign(PageInfo* t)
        {
            attach(t);
            return this;
        }

        [SpecialName]
        public unsafe static PageInfo* op_MemberSelection(NativePageHandle an)
        {
            return an.mNativePtr;
        }

        public unsafe static implicit operator PageInfo*(NativePageHandle an)
        {
            return an.mNativePtr;
        }

        public unsafe PageInfo* GetPointer()
        {
            return this.mNativePtr;
        }

        /// <summary>
        /// Null is ignored, and passing the pointer already held changes nothing. With p held,
        /// attach(q) deletes p and then stores q, so the handle never holds two pointers.
        /// </summary>
        public unsafe void attach(PageInfo* t)
        {
            if (t != null)
            {
                PageInfo* ptr = mNativePtr;
                if (ptr != t)
                {
                    Module1.delete(ptr, 96uL);
                    mNativePtr = t;
                }
            }
        }

        public unsafe void reset()
        {
            // Unlike attach, this always deletes and then leaves the handle empty.
            Module1.delete(mNativePtr, 96uL);
            mNativePtr = null;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
