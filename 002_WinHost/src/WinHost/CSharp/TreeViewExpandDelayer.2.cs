/*
 * Expands one tree item after a delay. A new request replaces any pending one, and the timer tick
 * expands the pending item once and then stops the timer.
 */
using System;
using Telerik.Windows.Controls;
using System.Windows.Threading;

namespace WinHost.CSharp
{
    public class TreeViewExpandDelayer
    {
        private readonly DispatcherTimer expandDelayTimer = new DispatcherTimer();
        /// <summary>
        /// The upper bound is int.MaxValue ticks, about 214.7 seconds. Longer delays are clamped to
        /// it and negative delays to zero.
        /// </summary>
        private readonly TimeSpan maxValue = TimeSpan.FromTicks(int.MaxValue);
        private readonly TimeSpan minValue = TimeSpan.Zero;
        private RadTreeViewItem itemToExpand;

        internal TreeViewExpandDelayer()
        {
            expandDelayTimer.Tick += DelayedExpandAction;
        }

        internal void BeginExpand(RadTreeViewItem treeViewItem, TimeSpan delay)
        {
            TimeSpan interval = delay < maxValue ? delay : maxValue;
            interval = interval < minValue ? minValue : interval;
            // Null items, items already expanded, and the item already pending are all ignored, so
            // repeating a request does not restart its timer.
            if (treeViewItem != null && this.itemToExpand != treeViewItem && treeViewItem.IsExpanded == false)
            {
                CancelExpand();
                this.itemToExpand = treeViewItem;
                expandDelayTimer.Interval = interval;
                expandDelayTimer.Start();
            }
        }

        internal void CancelExpand()
        {
            expandDelayTimer.Stop();
            this.itemToExpand = null;
        }

        private void DelayedExpandAction(object sender, EventArgs e)
        {
            expandDelayTimer.Stop();
            if (itemToExpand != null)
            {
                itemToExpand.IsExpanded = true;
                itemToExpand = null;
            }
        }
    }
}
