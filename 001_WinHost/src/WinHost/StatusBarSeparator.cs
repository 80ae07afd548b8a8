/*
 * A status bar separator that uses the toolbar separator style from the theme, has a 3,2,3,1
 * margin and docks to the right edge of its DockPanel.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed class StatusBarSeparator : Separator
    {
        public StatusBarSeparator() :
            base()
        {
            Style = WpfApp.Instance.findStyle(ThemeResKeys.ELRORIAToolBarSeparatorStyle);
            OverridesDefaultStyle = false;

            Thickness t = new Thickness(3, 2, 3, 1);
            Margin = t;

            // The attached Dock value only takes effect when the parent is a DockPanel.
            DockPanel.SetDock(this, Dock.Right);
        }
    }
}
// END WinHost/StatusBarSeparator.cs
