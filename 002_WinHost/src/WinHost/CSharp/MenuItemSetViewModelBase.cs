/*
 * Base of the view model behind the menu editor's details pane: the editor window forwards the
 * action and icon radio buttons to it (MenuItemIconTypes, ElroriaScriptTypes).
 */
namespace WinHost.CSharp
{
	public abstract class MenuItemSetViewModelBase : ViewModelBase
	{
		/// <summary>An action radio button was checked; buttonID is an ElroriaScriptTypes value.</summary>
		public abstract void OnActionButtonChecked(int buttonID);

		/// <summary>An icon radio button was checked; buttonID is a MenuItemIconTypes value.</summary>
		public abstract void OnIconButtonChecked(int buttonID);
	}
}
