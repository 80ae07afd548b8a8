/*
 * Wraps a native handle that is closed with CloseHandle on release; zero and -1 count as invalid.
 */
using Microsoft.Win32.SafeHandles;

namespace WinHost.CSharp
{
    public class SafeSharedMemoryHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeSharedMemoryHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }
}
