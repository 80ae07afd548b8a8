using System.Reflection;
using System.Windows.Automation.Peers;
using Telerik.Windows.Automation.Peers;
using Telerik.Windows.Controls;

namespace WinHost
{
    public sealed class ELRORIARadPaneGroupAutomationPeer : RadPaneGroupAutomationPeer
    {
        public ELRORIARadPaneGroupAutomationPeer(RadPaneGroup owner)
            : base(owner)
        {
        }

        /// <summary>
        /// The pane group's Name is used so that automation names stay stable and can be told
        /// apart.
        /// </summary>
        protected sealed override string GetNameCore()
        {
            // RadPaneGroup's internal AutomationPeer uses Owner.HeaderText to generate a name. 
            // That's buggy (never unique) and useless (can be null).
            return (Owner as RadPaneGroup).Name;
        }
    }

    [DefaultMember("Item")]
    public sealed class ELRORIARadPaneGroup : RadPaneGroup
    {
        protected sealed override AutomationPeer OnCreateAutomationPeer()
        {
            return new ELRORIARadPaneGroupAutomationPeer(this);
        }
    }
}
