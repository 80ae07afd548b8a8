/*
 * A WPF view that shows a WebBrowser control, taken from a WebBrowserWrapper, inside m_MainGrid,
 * which itself sits in the inherited m_ZoomModeGrid. The constructor builds that tree, copies page
 * titles into the view's Title, and after every navigation turns on script-error suppression by
 * reflection. Routed commands and the host's numeric file and edit command ids are mapped onto
 * can-execute and execute pairs. Most of those pairs pass DOM command strings through the wrapper,
 * which does nothing while no DOM is loaded. Disposal unhooks both events and disposes the browser
 * before the wrapper, and closing the view disposes it.
 */
using System;
using System.Runtime.InteropServices;

namespace WinHost
{
	internal sealed unsafe class HtmlView : View
	{
		/// <summary>
		/// Reads the non-public instance field _axIWebBrowser2 by reflection and sets the Silent
		/// property on the object it holds through a late-bound InvokeMember call. Returns true
		/// only when the field exists and holds an object; otherwise it changes nothing and returns
		/// false. An exception thrown by InvokeMember is not caught here.
		/// </summary>
		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public bool TrySetSuppressScriptErrors(global::System.Windows.Controls.WebBrowser webBrowser,
			[global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
		{
			// GetField returns null when the WebBrowser type has no such field, and the method
			// then reports false.
			var fiComWebBrowser = webBrowser.GetType().GetField("_axIWebBrowser2",
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			if (fiComWebBrowser != null)
			{
				var objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
				// The field can hold null, and in that case there is nothing to set.
				if (objComWebBrowser != null)
				{
					objComWebBrowser.GetType().InvokeMember("Silent", 
						System.Reflection.BindingFlags.SetProperty, null, 
						objComWebBrowser, 
						new object[] { value });
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Builds the browser into the zoom-mode grid, follows its page title and navigation, and
		/// binds back, forward, refresh, clear selection and import table to their handlers.
		/// </summary>
		public HtmlView() : base(false)
		{
			// buildContents creates m_webBrowserWrapper and m_webBrowser, so it must run before
			// the two event subscriptions below; in the other order they would throw
			// NullReferenceException.
			buildContents();
			m_webBrowserWrapper.TitleChanged += OnTitleChanged;
			m_webBrowser.Navigated += OnNavigated;
			// Each binding links a routed command to an execute handler and a can-execute handler;
			// the last two commands are static instances shared by every HtmlView.
			CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.NavigationCommands.BrowseBack, ExecuteBrowseBackCmd, CanBrowseBackCmdExecute));
			CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.NavigationCommands.BrowseForward, ExecuteBrowseForwardCmd, CanBrowseForwardCmdExecute));
			CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.NavigationCommands.Refresh, ExecuteBrowseRefreshCmd, CanBrowseRefreshCmdExecute));
			CommandBindings.Add(new System.Windows.Input.CommandBinding(ClearSelectionCommand, ExecuteClearSelectionCmd, CanClearSelectionCmdExecute));
			CommandBindings.Add(new System.Windows.Input.CommandBinding(ImportTableCommand, ExecuteImportTableCmd, CanImportTableCmdExecute));
		}

		/// <summary>
		/// Null event args leave the previous Title in place.
		/// </summary>
		protected void OnTitleChanged(object sender, WinHost.CSharp.TitleChangedEventArgs e)
		{
			if (e != null)
				Title = e.NewTitle;
		}

		/// <summary>
		/// Suppression is applied again on every navigation, and the true or false result is not
		/// used.
		/// </summary>
		protected void OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
		{
			TrySetSuppressScriptErrors(m_webBrowser, true);
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool CanDOMExecCommand(string command)
		{
			if (m_webBrowserWrapper.HasDOM)
				return m_webBrowserWrapper.DOM_queryCommandEnabled(command);
			return false;
		}

		/// <summary>
		/// This is a silent no-op while no DOM is loaded, so callers need no separate check.
		/// </summary>
		protected void DoDOMCommand(string command)
		{
			if (m_webBrowserWrapper.HasDOM)
				m_webBrowserWrapper.DOM_execCommand(command, false, null);
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool CanCopy()
		{
			return CanDOMExecCommand("Copy");
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool CanSelectAll()
		{
			return CanDOMExecCommand("SelectAll");
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool CanUnselect()
		{
			return CanDOMExecCommand("Unselect");
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		protected bool CanSaveAs()
		{
			return CanDOMExecCommand("SaveAs");
		}

		protected void DoCopy()
		{
			DoDOMCommand("Copy");
		}

		/// <summary>
		/// Sends Refresh to the document; the routed Refresh command uses m_webBrowser.Refresh
		/// instead.
		/// </summary>
		protected void DoRefresh()
		{
			DoDOMCommand("Refresh");
		}

		protected void DoSelectAll()
		{
			DoDOMCommand("SelectAll");
		}

		protected void DoUnselect()
		{
			DoDOMCommand("Unselect");
		}

		protected void DoSaveAs()
		{
			m_webBrowserWrapper.DOM_doSaveAs();
		}

		/// <summary>
		/// m_ZoomModeGrid is not created here, so it must already exist when the constructor calls
		/// this method. The browser goes into m_MainGrid, and m_MainGrid goes into the zoom grid,
		/// which becomes the view's Content.
		/// </summary>
		protected void buildContents()
		{
			m_webBrowserWrapper = new CSharp.WebBrowserWrapper();
			m_webBrowser = m_webBrowserWrapper.BrowserControl;

			m_MainGrid = new global::System.Windows.Controls.Grid();
			m_MainGrid.Name = "m_MainGrid";

			m_MainGrid.Children.Add(m_webBrowser);
			m_ZoomModeGrid.Children.Add(m_MainGrid);
			Content = m_ZoomModeGrid;
		}

		/// <summary>
		/// PendingFinishUI is cleared before initComplete runs.
		/// </summary>
		protected sealed override void finishUI()
		{
			PendingFinishUI = false;
			initComplete();
		}

		/// <summary>
		/// On the disposing path the events are unhooked, the browser is disposed and then the
		/// wrapper is disposed, and base.Dispose(true) runs in the finally block whether or not any
		/// of those steps throw. The attribute lets corrupted-state exceptions reach that
		/// try/finally.
		/// </summary>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected sealed override void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					var v = m_webBrowserWrapper;
					m_webBrowserWrapper.TitleChanged -= OnTitleChanged;
					m_webBrowser.Navigated -= OnNavigated;
					var v1 = m_webBrowser;
					if (v1 != null)
						v1.Dispose();
					v = m_webBrowserWrapper;
					if (v != null)
						((System.IDisposable)(v)).Dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(disposing);
		}
		/// <summary>
		/// Dispose runs after the base handler, whatever value e.Cancel holds.
		/// </summary>
		protected sealed override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			Dispose();
		}

		/// <summary>
		/// Views of this type are never auto-hidden.
		/// </summary>
		protected override WinHost.View.AutoHideOverrideModes AutoHideOverride
		{
			get {return WinHost.View.AutoHideOverrideModes.NeverAutoHide; }
		}

		/// <summary>
		/// A string that is not a valid absolute URI makes the Uri constructor throw before any
		/// navigation starts.
		/// </summary>
		public void Navigate(string url)
		{
			m_webBrowser.Navigate(new System.Uri(url));
		}

		public void NavigateToString(string htmlSource)
		{
			m_webBrowser.NavigateToString(htmlSource);
		}

		/// <summary>
		/// Requires m_webBrowser.Source to be set and returns its absolute form; import-table uses
		/// this value.
		/// </summary>
		public string GetURL()
		{
			return m_webBrowser.Source.AbsoluteUri;
		}

		public void ExecuteClearSelectionCmd(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			DoUnselect();
		}

		public void ExecuteBrowseBackCmd(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			m_webBrowser.GoBack();
		}

		public void ExecuteBrowseForwardCmd(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			m_webBrowser.GoForward();
		}

		public void ExecuteBrowseRefreshCmd(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			m_webBrowser.Refresh();
		}

		/// <summary>
		/// This command is enabled only while the wrapper reports a body, as set in
		/// CanImportTableCmdExecute.
		/// </summary>
		public void ExecuteImportTableCmd(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The engine opens the page's address and brings its tables in as data tables.
			WpfApp.Instance.openDocumentFile(GetURL(), false, TextImportType.Default);
		}

		public void CanClearSelectionCmdExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CanUnselect();
		}

		/// <summary>
		/// The Back and Forward commands follow the browser's own history state.
		/// </summary>
		public void CanBrowseBackCmdExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = m_webBrowser.CanGoBack;
		}

		public void CanBrowseForwardCmdExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = m_webBrowser.CanGoForward;
		}

		public void CanImportTableCmdExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = m_webBrowserWrapper.HasBody;
		}

		/// <summary>
		/// Refresh is enabled as soon as the browser holds any document.
		/// </summary>
		public void CanBrowseRefreshCmdExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (m_webBrowser.Document != null);
		}
		public override global::System.Windows.Controls.Grid getClientPanel()
		{
			return m_MainGrid;
		}

		/// <summary>
		/// bActiveJWindow does not affect the result; the save runs only when the document enables
		/// SaveAs.
		/// </summary>
		public sealed override void saveAs([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool bActiveJWindow)
		{
			if (CanSaveAs())
				DoSaveAs();
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public sealed override bool canExecuteHostFileCommand(int nCmdID)
		{
			// 30035 is enabled in every case, 30037 and 30039 follow CanSaveAs, and every other id
			// is disabled. For example, 30037 with no DOM loaded gives CanSaveAs false, so the
			// command is disabled.
			switch (nCmdID)
			{
				case 30035: return true;
				case 30037: return CanSaveAs();
				case 30039: return CanSaveAs();
				default: return false;
			}
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public sealed override bool canExecuteHostEditCommand(int nCmdID)
		{
			switch (nCmdID)
			{
				// The ids WpfApp maps Copy and Select All to (EDIT:COPY, EDIT:SELECT ALL).
				case 30158: return CanCopy();
				case 30166: return CanSelectAll();
				default: return false;
			}
		}

		/// <summary>
		/// 30035 is handed to the base view, 30037 and 30039 call DoSaveAs directly, and other ids
		/// do nothing.
		/// </summary>
		public sealed override void executeHostFileCommand(int nCmdID)
		{
			switch (nCmdID)
			{
				case 30035: base.executeHostFileCommand(30035); break;
				case 30037: DoSaveAs(); break;
				case 30039: DoSaveAs(); break;
				default: break;
			}
		}

		/// <summary>
		/// Only the two ids enabled in canExecuteHostEditCommand are acted on; other ids do
		/// nothing.
		/// </summary>
		public sealed override void executeHostEditCommand(int nCmdID, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool bModFlag)
		{
			switch (nCmdID)
			{
				case 30158: DoCopy(); break;
				case 30166: DoSelectAll(); break;
				default: break;
			}
		}

		[return: global::System.Runtime.InteropServices.MarshalAs(
			global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public sealed override bool allowSubmenuOpen(int nSubmenuID)
		{
			return true;
		}
		/// <summary>
		/// The view takes part in zoom mode, and maximizing it triggers zoom mode.
		/// </summary>
		public override bool ViewParticipatesInZoomMode
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(
				global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {return true;}
		}

		public override bool MaxTriggersZoomMode
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(
				global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {return true;}
		}
		/// <summary>
		/// These static commands are shared by all instances, so a binding in any HtmlView responds
		/// to the same command object.
		/// </summary>
		protected static System.Windows.Input.RoutedUICommand ClearSelectionCommand = new System.Windows.Input.RoutedUICommand();
		protected static System.Windows.Input.RoutedUICommand ImportTableCommand = new System.Windows.Input.RoutedUICommand();
		/// <summary>
		/// m_MainGrid is the panel returned by getClientPanel, and m_webBrowser is the wrapper's
		/// BrowserControl; buildContents sets both.
		/// </summary>
		protected System.Windows.Controls.Grid m_MainGrid;
		protected System.Windows.Controls.WebBrowser m_webBrowser;
		protected WinHost.CSharp.WebBrowserWrapper m_webBrowserWrapper;
	}
}
