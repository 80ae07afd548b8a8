/*
 * Gives a RadDocking an automation peer whose name is always the empty string, so UI automation
 * clients see the docking control without a name.
 */
using System.Windows.Automation.Peers;
using Telerik.Windows.Automation.Peers;
using Telerik.Windows.Controls;

namespace WinHost
{
    public sealed class ELRORIARadDockingAutomationPeer : RadDockingAutomationPeer
    {
        public ELRORIARadDockingAutomationPeer(RadDocking owner)
            : base(owner)
        {
        }

        protected sealed override string GetNameCore()
        {
            return "";
        }
    }

    public sealed class ELRORIARadDocking : RadDocking
    {
        protected sealed override AutomationPeer OnCreateAutomationPeer()
        {
            return new ELRORIARadDockingAutomationPeer(this);
        }
    }
}
