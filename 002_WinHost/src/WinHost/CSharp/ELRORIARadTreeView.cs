/*
 * The program's tree control (menu editor, host tree displays), a RadTreeView the application
 * registers its own key bindings on.
 */
using Telerik.Windows.Controls;

namespace WinHost.CSharp
{
	public class ELRORIARadTreeView : RadTreeView
	{
	}
}
