/*
 * Creates a checkbox that takes the application's ELRORIAMenuCheckBoxStyle style when constructed.
 */
using System.Windows.Controls;

namespace WinHost
{
    // A checkbox with menu style
    internal sealed class MenuStyleCheckBox : CheckBox
    {
        public MenuStyleCheckBox()
        {
            Style = WpfApp.Instance.findStyle("ELRORIAMenuCheckBoxStyle");
        }
    }
}
