/*
 * Gives a RadSplitContainer an automation peer that always reports an empty name instead of the
 * base peer's name. OnCreateAutomationPeer returns this peer whenever WPF asks the control for
 * one.
 */
using System.Windows.Automation.Peers;
using Telerik.Windows.Automation.Peers;
using Telerik.Windows.Controls;

namespace WinHost
{
    public sealed class ELRORIARadSplitContainerAutomationPeer : RadSplitContainerAutomationPeer
    {
        public ELRORIARadSplitContainerAutomationPeer(RadSplitContainer owner)
            : base(owner)
        {
        }

        protected sealed override string GetNameCore()
        {
            return "";
        }
    }


    public sealed class ELRORIARadSplitContainer : RadSplitContainer
    {
        protected sealed override AutomationPeer OnCreateAutomationPeer()
        {
            return new ELRORIARadSplitContainerAutomationPeer(this);
        }
    }
}
