/*
 * Base of the program's menu items; derived items release what they hold in Dispose.
 */
using System;
using System.Windows.Controls;

namespace WinHost.CSharp
{
	public class ELRORIAMenuItemBase : MenuItem, IDisposable
	{
		public virtual void Dispose()
		{
			// Drops the command binding, so the command's CanExecuteChanged no longer keeps the item alive.
			Command = null;
			GC.SuppressFinalize(this);
		}
	}
}
