/*
 * Wraps a native handle so the runtime closes it with CloseHandle when it is disposed or
 * finalized. Zero and minus one count as invalid and are never closed.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32.SafeHandles;

namespace WinHost.CSharp
{
	/// <summary>
	/// This implements a SafeHandle for interop with WinHost's IPCvp GetSharedMemory method.
	/// </summary>
	public class SafeSharedMemoryHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		private SafeSharedMemoryHandle() : base(true)
		{
		}

		/// <summary>
		/// Called by Dispose or finalizer.  Returns true if the IntPtr was closed.
		/// </summary>
		/// <returns></returns>
		protected override bool ReleaseHandle()
		{
			return NativeMethods.CloseHandle(handle);
		}
	}
}
