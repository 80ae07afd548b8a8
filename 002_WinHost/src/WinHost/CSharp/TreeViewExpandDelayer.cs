/*
 * Expands one Telerik tree item after a delay, using a DispatcherTimer on the UI thread. Only one
 * item waits at a time. A new request cancels the pending one, and repeating the pending item
 * doesn't restart the timer.
 */
using System;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace WinHost.CSharp
{
	public class TreeViewExpandDelayer
	{
		private RadTreeViewItem itemToExpand;
		private readonly DispatcherTimer expandDelayTimer = new DispatcherTimer();

		private readonly TimeSpan maxValue = TimeSpan.FromTicks(int.MaxValue); // max Tick length of Int32.MaxValue
		private readonly TimeSpan minValue = TimeSpan.Zero;

		internal TreeViewExpandDelayer()
		{
			expandDelayTimer.Tick += DelayedExpandAction;
		}

		internal void BeginExpand(RadTreeViewItem treeViewItem, TimeSpan delay)
		{
			// int.MaxValue ticks is about 214.7 seconds, the longest delay allowed; negative
			// delays become zero.
			var timeDelay = delay < maxValue ? delay : maxValue; // guard against to big delay value
			timeDelay = timeDelay < minValue ? minValue : timeDelay; // do not set negative delay value

			if (treeViewItem == null || treeViewItem.IsExpanded || itemToExpand == treeViewItem)
			{
				return;
			}
			CancelExpand();
			itemToExpand = treeViewItem;
			expandDelayTimer.Interval = timeDelay;
			expandDelayTimer.Start();
		}

		internal void CancelExpand()
		{
			expandDelayTimer.Stop();
			itemToExpand = null;
		}

		private void DelayedExpandAction(object sender, EventArgs e)
		{
			// The timer is stopped first so each request expands its item at most once.
			expandDelayTimer.Stop();
			if (itemToExpand == null)
			{
				return;
			}
			itemToExpand.IsExpanded = true;
			itemToExpand = null;
		}
	}
}
