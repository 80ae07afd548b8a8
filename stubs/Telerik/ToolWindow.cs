// Stand-in of Telerik UI for WPF's Docking.ToolWindow (the real library is not served): the floating
// window that holds undocked panes.
using System.Windows;

namespace Telerik.Windows.Controls.Docking
{
	public partial class ToolWindow : Window
	{
	}
}
