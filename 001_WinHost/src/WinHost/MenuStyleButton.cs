/*
 * Creates a button that takes the menu button style from application resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinHost
{
    internal sealed class MenuStyleButton : Button
    {
        public MenuStyleButton()
        {
            this.Style = WpfApp.Instance.findStyle("ELRORIAMenuButtonStyle");
        }
    }
}
