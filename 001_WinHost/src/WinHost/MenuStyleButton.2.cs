using System.Windows.Controls;

namespace WinHost
{
    // A button with menu style
    internal sealed class MenuStyleButton : Button
    {
        public MenuStyleButton()
        {
            // Takes the menu look from an application-wide style.
            Style = WpfApp.Instance.findStyle("ELRORIAMenuButtonStyle");
        }
    }
}
