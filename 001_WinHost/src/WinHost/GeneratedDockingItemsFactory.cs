/*
 * Wraps a Telerik docking item factory. Pane groups and split containers come from the local
 * subclasses, and each pane group gets a minimum height from MinPaneGroupHeight, which is 30 by
 * default. Tool windows are still created by the wrapped factory.
 */
using Telerik.Windows.Controls.Docking;

namespace WinHost
{
    internal sealed class GeneratedDockingItemsFactory : IGeneratedItemsFactory
    {
        private IGeneratedItemsFactory originalFactory;

        /// <summary>
        /// Read each time CreatePaneGroup runs, so a change affects only groups created afterwards.
        /// </summary>
        public double MinPaneGroupHeight { get; set; }

        public GeneratedDockingItemsFactory(IGeneratedItemsFactory oldFactory)
        {
            originalFactory = oldFactory;
            // original value is 250px.  We found that setting a much smaller value still has no ill effects.
            MinPaneGroupHeight = 30.0;
        }

        public Telerik.Windows.Controls.RadPaneGroup CreatePaneGroup()
        {
            var pane = new WinHost.ELRORIARadPaneGroup();
            pane.MinHeight = MinPaneGroupHeight;
            return pane;
        }

        public Telerik.Windows.Controls.RadSplitContainer CreateSplitContainer()
        {
            return new WinHost.ELRORIARadSplitContainer();
        }

        public Telerik.Windows.Controls.Docking.ToolWindow CreateToolWindow()
        {
            return originalFactory.CreateToolWindow();
        }
    }
}
