/*
 * Base of the view model of one node in the menu editor's tree.
 */
namespace WinHost.CSharp
{
	public abstract class MenuItemViewModelBase : ViewModelBase
	{
	}
}
