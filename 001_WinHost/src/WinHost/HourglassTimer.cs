/*
 * Wraps a 500 ms dispatcher timer on the WpfApp dispatcher, created on first use; each tick sets
 * Module1.hfz and calls Module1.jbm. isStarted, start and stop each create the timer first, so
 * they work in any order.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace WinHost;

internal sealed class HourglassTimer : IDisposable
{
	private DispatcherTimer m_Timer;

	private static int DURATION = 500;

	[return: MarshalAs(UnmanagedType.U1)]
	public bool isStarted()
	{
		createTimer();
		bool enabled = m_Timer.IsEnabled;
		GC.KeepAlive(this);
		return enabled;
	}

	public void start()
	{
		createTimer();
		m_Timer.Start();
		GC.KeepAlive(this);
	}

	public void stop()
	{
		createTimer();
		m_Timer.Stop();
		GC.KeepAlive(this);
	}

	private void createTimer()
	{
		if (m_Timer == null)
		{
			// Send priority runs ticks ahead of other queued dispatcher work.
			DispatcherTimer dispatcherTimer = m_Timer = new DispatcherTimer(DispatcherPriority.Send, WpfApp.Instance.Dispatcher);
			DispatcherTimer obj = dispatcherTimer;
			// DURATION is read only here, so later changes do not reach an existing timer.
			obj.Interval = new TimeSpan(0, 0, 0, 0, DURATION);
			obj.Tick += onHourglassTimerPopped;
		}
		GC.KeepAlive(this);
	}

	private void onHourglassTimerPopped(object sender, EventArgs args)
	{
		Module1.hfz = true;
		Module1.jbm();
		GC.KeepAlive(this);
	}

	protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
	{
	}

	public void Dispose()
	{
		Dispose(bDisposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}

	public HourglassTimer()
		=> m_Timer = null;
}
