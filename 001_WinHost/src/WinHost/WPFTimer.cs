/*
 * 120-byte native timer layout with a nested managed proxy. The proxy's onTimerPopped matches an
 * event-handler signature and forwards each call, with the stored native timer pointer, to
 * Module1.OnTimerPopped. After detach clears the pointer, any further call throws
 * ArgumentNullException instead of reaching native code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WinHost
{
	[StructLayout(LayoutKind.Sequential, Size = 120)]
   	[NativeCppClass]
    [UnsafeValueType]
    internal struct WPFTimer
	{
		private long storage;

    	public class delegate_proxy_type
		{
			private unsafe WPFTimer* m_p_native_target;

			public unsafe delegate_proxy_type(WPFTimer* pNativeTarget)
			{
				this.m_p_native_target = pNativeTarget;
			}

			public unsafe void detach()
			{
				m_p_native_target = null;
			}

			public unsafe void onTimerPopped(object arg0, EventArgs arg1)
			{
				WPFTimer* pThis = m_p_native_target;
				// A null pointer means the proxy was never attached or has been detached from its
				// native timer.
				if (pThis == null)
				{
					throw new ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
				}

				Module1.OnTimerPopped(pThis, arg0, arg1);
				// Keeps the proxy reachable until the native call has returned.
				System.GC.KeepAlive(this);
			}
		}
	}
}
