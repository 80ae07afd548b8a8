/*
 * Owns the WPF WebBrowser of an HTML view and reaches its document through COM late binding:
 * whether a document and a body are loaded, the document's command queries and commands (Copy,
 * SelectAll, SaveAs...), and the document title, raised as TitleChanged after each load.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace WinHost.CSharp
{
	public class TitleChangedEventArgs : EventArgs
	{
		public TitleChangedEventArgs(string newTitle)
		{
			NewTitle = newTitle;
		}

		public string NewTitle { get; }
	}

	public class WebBrowserWrapper : IDisposable
	{
		private string lastTitle;

		public WebBrowserWrapper()
		{
			BrowserControl = new WebBrowser();
			BrowserControl.LoadCompleted += OnLoadCompleted;
		}

		public event EventHandler<TitleChangedEventArgs> TitleChanged;

		public WebBrowser BrowserControl { get; private set; }

		private object Document => BrowserControl?.Document;

		public bool HasDOM => Document != null;

		public bool HasBody => HasDOM && Invoke(Document, "body", BindingFlags.GetProperty) != null;

		public bool DOM_queryCommandEnabled(string command)
		{
			return HasDOM && Invoke(Document, "queryCommandEnabled", BindingFlags.InvokeMethod, command) is bool enabled && enabled;
		}

		public bool DOM_execCommand(string command, bool showUI, object value)
		{
			return HasDOM && Invoke(Document, "execCommand", BindingFlags.InvokeMethod, command, showUI, value) is bool done && done;
		}

		/// <summary>Opens the browser's own Save As dialog for the loaded document.</summary>
		public void DOM_doSaveAs()
		{
			DOM_execCommand("SaveAs", true, null);
		}

		private static object Invoke(object target, string name, BindingFlags flags, params object[] args)
		{
			return target.GetType().InvokeMember(name, flags, null, target, args);
		}

		private void OnLoadCompleted(object sender, NavigationEventArgs e)
		{
			var title = HasDOM ? Invoke(Document, "title", BindingFlags.GetProperty) as string : null;
			if (!string.IsNullOrEmpty(title) && title != lastTitle)
			{
				lastTitle = title;
				TitleChanged?.Invoke(this, new TitleChangedEventArgs(title));
			}
		}

		public void Dispose()
		{
			if (BrowserControl != null)
			{
				BrowserControl.LoadCompleted -= OnLoadCompleted;
				BrowserControl.Dispose();
				BrowserControl = null;
			}
			GC.SuppressFinalize(this);
		}
	}
}
