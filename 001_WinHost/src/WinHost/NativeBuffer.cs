/*
 * Owns one native PageInfo block, freed with a 96-byte delete, and exposes it as a raw pointer
 * through accessors and an implicit conversion. attach and op_Assign swap in a new block and free
 * the old one, while reset and Dispose free it and clear the field.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;

namespace WinHost
{
	internal sealed class NativeBuffer : IDisposable
	{
		[SpecialName]
		public unsafe NativeBuffer op_Assign(PageInfo* t)
		{
			attach(t);
			return this;
		}

		[SpecialName]
		public unsafe static PageInfo* op_MemberSelection(NativeBuffer an)
		{
			return an.mNativePtr;
		}

		public unsafe static implicit operator PageInfo*(NativeBuffer an)
		{
			return an.mNativePtr;
		}

		public unsafe PageInfo* GetPointer()
		{
			return mNativePtr;
		}

		public unsafe void attach(PageInfo* t)
		{
			// A null argument is ignored and the current block is kept, so clearing goes through
			// reset.
			if (t != null)
			{
				PageInfo* ptr = mNativePtr;
				// Attaching the pointer already held is skipped, so that block is not deleted
				// while still in use.
				if ((long)ptr != (long)t)
				{
					Module1.delete(ptr, 96uL);
					mNativePtr = t;
				}
			}
		}

		public unsafe void reset()
		{
			Module1.delete(mNativePtr, 96uL);
			mNativePtr = null;
		}

		private unsafe PageInfo* mNativePtr;

		private unsafe void ReleaseNative()
		{
			Module1.delete(mNativePtr, 96uL);

			GC.KeepAlive(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Module1.delete(mNativePtr, 96uL);
				mNativePtr = null;

				// Keeps this object reachable until the delete above has finished.
				GC.KeepAlive(this);
			}
			else
			{
				ReleaseNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		public unsafe NativeBuffer()
		{
			mNativePtr = null;
		}
	}
}
