using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace WinHost.CSharp
{
	/// <summary>
	/// Menu editor dialog
	/// </summary>
	public partial class MenuEditor : Window
    {
		private MenuEditorViewModelBase m_ViewModel = null;

		/// <summary>
		/// This is raised from every constructor, before any view model is set, so handlers see an
		/// editor whose ViewModel is still null.
		/// </summary>
		public static event EventHandler MenuEditorCreated;

		public event EventHandler ActionFileLostFocus;

		public event EventHandler IconFileLostFocus;

		/// <summary>
		/// Constructor
		/// </summary>
		public MenuEditor ()
		{
			// InitializeComponent must come first because it creates the named controls the hooks
			// attach to.
			InitializeComponent();

			HookWPFEvents();

			//tell anyone who may care that we've been created:
			MenuEditorCreated?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Hook certain WPF events; this is called in the constructor
		/// after initializecomponent so the WPF stuff won't call the
		/// event handlers until it's fully constructed
		/// </summary>
		private void HookWPFEvents()
		{
			// These handlers dereference m_ViewModel without a null check, so the view model must
			// be set before the user can interact with the dialog.
			m_MenuEditorTreeControl.ContextMenuOpening += MenuEditorTreeControl_ContextMenuOpening;
			m_MenuEditorTreeControl.SelectionChanged += MenuEditorTreeControl_SelectionChanged;

			m_rbBuiltinCommand.Checked += RbBuiltinCommand_Checked;
			m_rbJSLFile.Checked += RbJSLFile_Checked;
			m_rbEmbeddedJSL.Checked += RbEmbeddedJSL_Checked;

			m_rbNoIcon.Checked += RbNoIcon_Checked;
			m_rbBuiltinIcon.Checked += RbBuiltinIcon_Checked;
			m_rbImageFromFile.Checked += RbImageFromFile_Checked;
			m_editJSLFile.LostFocus += EditJSLFile_LostFocus;
			m_editImageFromFile.LostFocus += EditImageFromFile_LostFocus;

			//Listen to whether the user has changed to high contrast accessibility settings:
			SystemParameters.StaticPropertyChanged += MenuEditor_OnSystemParametersChanged;
		}

		/// <summary>
		/// Unhook certain WPF events; this is called in OnClosed
		/// </summary>
		private void UnhookWPFEvents()
		{
			m_MenuEditorTreeControl.ContextMenuOpening -= MenuEditorTreeControl_ContextMenuOpening;
			m_MenuEditorTreeControl.SelectionChanged -= MenuEditorTreeControl_SelectionChanged;

			m_rbBuiltinCommand.Checked -= RbBuiltinCommand_Checked;
			m_rbJSLFile.Checked -= RbJSLFile_Checked;
			m_rbEmbeddedJSL.Checked -= RbEmbeddedJSL_Checked;

			m_rbNoIcon.Checked -= RbNoIcon_Checked;
			m_rbBuiltinIcon.Checked -= RbBuiltinIcon_Checked;
			m_rbImageFromFile.Checked -= RbImageFromFile_Checked;
			m_editJSLFile.LostFocus -= EditJSLFile_LostFocus;
			m_editImageFromFile.LostFocus -= EditImageFromFile_LostFocus;

			//Don't be notified anymore:
			SystemParameters.StaticPropertyChanged -= MenuEditor_OnSystemParametersChanged;
		}

		/// <summary>
		/// High contrast through accessibility settings has changed
		/// </summary>
		private void MenuEditor_OnSystemParametersChanged(object sender, PropertyChangedEventArgs args) 
		{
			// Only the high-contrast setting is forwarded; other system parameter changes are
			// ignored.
			if (args.PropertyName == "HighContrast") 
			{
				if (ViewModel!=null)
				{
					ViewModel.OnHighContrastChanged();
				}
			}
		}

		/// <summary>
		/// Tree selection has changed
		/// </summary>
		private void MenuEditorTreeControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			m_ViewModel.OnTreeSelectedItemsChanged(m_MenuEditorTreeControl.SelectedItems);
		}

		private void EditImageFromFile_LostFocus(object sender, RoutedEventArgs e)
		{
			IconFileLostFocus?.Invoke(m_editImageFromFile, new EventArgs());
		}

		private void EditJSLFile_LostFocus(object sender, RoutedEventArgs e)
		{
			ActionFileLostFocus?.Invoke(m_editJSLFile, new EventArgs());
		}

		private void RbNoIcon_Checked(object sender, RoutedEventArgs e)
		{
			// Checked fires only when a radio button becomes checked, so each handler reports the
			// newly chosen type.
			m_ViewModel.ItemSetViewModel.OnIconButtonChecked(MenuItemIconTypes.Null);
		}
		private void RbBuiltinIcon_Checked(object sender, RoutedEventArgs e)
		{
			m_ViewModel.ItemSetViewModel.OnIconButtonChecked(MenuItemIconTypes.Builtin);
		}
		private void RbImageFromFile_Checked(object sender, RoutedEventArgs e)
		{
			m_ViewModel.ItemSetViewModel.OnIconButtonChecked(MenuItemIconTypes.File);
		}

		private void RbBuiltinCommand_Checked(object sender, RoutedEventArgs e)
		{
			m_ViewModel.ItemSetViewModel.OnActionButtonChecked(ElroriaScriptTypes.Builtin);
		}
		private void RbJSLFile_Checked(object sender, RoutedEventArgs e)
		{
			m_ViewModel.ItemSetViewModel.OnActionButtonChecked(ElroriaScriptTypes.File);
		}
		private void RbEmbeddedJSL_Checked(object sender, RoutedEventArgs e)
		{
			m_ViewModel.ItemSetViewModel.OnActionButtonChecked(ElroriaScriptTypes.Embedded);
		}

		/// <summary>
		/// Context Menu for scripts tree control is opening
		/// Allows view model to decide whether it should instead open.
		/// </summary>
		private void MenuEditorTreeControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			m_ViewModel.OnTreeContextMenuOpening(sender, e);
		}

		/// <summary>
		/// Constructor ( need it explicitly for XML stuff )
		/// </summary>
		/// <param name="viewModel">Interesting</param>
		public MenuEditor( MenuEditorViewModelBase viewModel ) : this()
		{
			// This runs after this(), so MenuEditorCreated has already fired by the time the view
			// model is assigned.
			ViewModel = viewModel;
		}

		public MenuEditorViewModelBase ViewModel 
		{ 
			get { return m_ViewModel; }
			set 
			{
				// Once a view model has been set, any later assignment throws.
				if (m_ViewModel!=null)
				{
					throw new InvalidOperationException("Can't set view model twice!");
				}
				m_ViewModel = value;
				// The window is bound to the whole view model, while the details grid and the hint
				// border are bound to its item set.
				this.DataContext = m_ViewModel;

				if (m_ViewModel!=null)
				{
					//for binding convenience 
					//we set the ItemSetViewModel as the DataContext
					//of the grid containing the UI elements that change with the selection
					//AND of the TextBlock bound to shortcut info
					m_DetailsGrid.DataContext = m_ViewModel.ItemSetViewModel;
					m_SelectHintOuterBorder.DataContext = m_ViewModel.ItemSetViewModel;
				}

				OnViewModelSet();
			}
		}

		/// <summary>
		/// Called when the caller has set the ViewModel property.
		/// We are not depending it's being set in the constructor.
		/// </summary>
		public void OnViewModelSet()
		{
			//Dialog position:
			WindowStartupLocation = m_ViewModel.WindowStartupLocation;
			// A saved position is applied only in manual startup mode.
			if(WindowStartupLocation == System.Windows.WindowStartupLocation.Manual)
			{
				//represents top-left - we're not saving width + height
				Point pt = m_ViewModel.DialogPosition;

				System.Drawing.Rectangle vs = System.Windows.Forms.SystemInformation.VirtualScreen;
				//We test only whether the Left/Top corner of the saved location is reachable - 
				//otherwise it's impossible to move the window and we need to center it again:
				System.Drawing.Rectangle rctSaved = new System.Drawing.Rectangle((int)pt.X, (int)pt.Y, 120, 120 );

				if( vs.Contains(rctSaved) )
				{
					Left = pt.X;
					Top = pt.Y;
				}
				else
				{
					WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
				}
			}
			Size sz = m_ViewModel.DialogSize;
			// A zero or negative saved size keeps the size given in XAML.
			if(sz.Width > 0 && sz.Height > 0)
			{
				this.Width = sz.Width;
				this.Height = sz.Height;

			}
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			// Every move is written back, so the view model always holds the latest top-left.
			m_ViewModel.DialogPosition = new Point(Left, Top);
			base.OnLocationChanged(e);
		}

		protected override void OnRenderSizeChanged (SizeChangedInfo sizeInfo)
		{
			//track the dialog size ( this will not be called for odd window states like minimized etc)
			m_ViewModel.DialogSize = new Size(ActualWidth, ActualHeight);
			base.OnRenderSizeChanged(sizeInfo);
		}

		protected override void OnClosed(EventArgs e)
		{
			// Unhooking the static SystemParameters event drops the reference it holds to this
			// window; without it the closed dialog stays reachable.
			UnhookWPFEvents();
			// The view model is told only after the events are unhooked, so no handler runs while
			// it handles the close.
			m_ViewModel.OnDialogClosed();
			base.OnClosed(e);
		}

		#region WPF pass-through properties for Native Code
		/// <summary>
		/// Native code sets these labels through write-only setters.
		/// </summary>
		public Telerik.Windows.Controls.RadTreeView TreeView { get { return m_MenuEditorTreeControl; } }
		
		public string SelectHintText { set { m_txtSelectHint.Text = value; } }
		public string CurrentlyEditingLabel { set { m_txtCurrentlyEditingLabel.Text = value; } }

		public string ChangeButtonLabel { set { m_btnChange.Content = value; } }
		public string SaveButtonLabel { set { m_btnSave.Content = value; } }
		public string SaveAsButtonLabel { set { m_btnSaveAs.Content = value; } }
		public string RevertAllButtonLabel { set { m_btnRevertAll.Content = value; } }
		public string DetailsForText { set { m_DetailsTitleLabel.Text = value; } }

		public string GeneralGroupText { set { m_DetailsGeneralGroup.Header = value; } }
		public string TypeText { set { m_lblType.Content = value; } }
		public string SourceText { set { m_lblSource.Content = value; } }
		public string ResetButtonLabel { set { m_btnReset.Content = value; } }
		public string RevertButtonLabel { set { m_btnRevert.Content = value; } }
		public string InternalNameLabel { set { m_lblInternalName.Content = value; } }
		public string CaptionLabel { set { m_lblCaption.Content = value; } }
		public string CaptionLanguageButtonLabel { set { m_btnCaptionLanguage.Content = value; } }
		public string TipLabel { set { m_lblTip.Content = value; } }
		public string TipLanguageButtonLabel { set { m_btnTipLanguage.Content = value; } }
		public string HiddenLabel { set { m_chkHidden.Content = value; } }

		public string ActionGroupText { set { m_DetailsActionGroup.Header = value; } }
		public string BuiltinCommandLabel { set { m_rbBuiltinCommand.Content = value; } }
		public string JSLFileLabel { set { m_rbJSLFile.Content = value; } }
		public string JSLFileBrowseButtonLabel { set { m_btnJSLFileBrowse.Content = value; } }
		public string ActionUseAddinHomeLabel { set { m_chkActionUseAddinHome.Content = value; } }
		public string ActionUsesLocalNames { set { m_chkActionUsesLocalNames.Content = value; } }			public string EmbeddedJSLLabel { set { m_rbEmbeddedJSL.Content = value; } }

		public string IconGroupText { set { m_DetailsIconGroup.Header = value; } }
		public string IconNoneLabel { set { m_rbNoIcon.Content = value; } }
		public string IconBuiltinLabel { set { m_rbBuiltinIcon.Content = value; } }
		public string ImageFileLabel { set { m_rbImageFromFile.Content = value; } }
		public string ImageBrowseButtonLabel { set { m_btnImageFileBrowse.Content = value; } }
		public string IconUseAddinHomeLabel { set { m_chkIconUseAddinHome.Content = value; } }

		public string ShortcutGroupText { set { m_DetailsShortcutGroup.Header = value; } }

		public string CurrentShortcutsLabel { set { m_lblCurrentShortcuts.Content = value; } }
		public string ShortcutRemoveButtonLabel { set { m_btnCurrentShortcutRemove.Content = value; } }
		public string NewShortcutLabel { set { m_lblNewShortcut.Content = value; } }
		public string ReservedText { set { m_txtReserved.Text = value; } }			public string ShortcutAssignButtonLabel { set { m_btnShortcutAssign.Content = value; } }
		public string CurrentlyAssignedToLabel { set { m_lblCurrentlyAssignedTo.Content = value; } }

		public string OKButtonText { set { m_btnOK.Content = value; } }
		public string CancelButtonText { set { m_btnCancel.Content = value; } }
		public string HelpButtonText { set { m_btnHelp.Content = value; } }
		
		public string ClearSelectionsButtonLabel { set { m_btnClearSelections.Content = value; } }
		public string ResetButtonToolTip { set { m_btnReset.ToolTip = value; } }
		public string RevertButtonToolTip { set { m_btnRevert.ToolTip = value; } }

		public string MenuEditorCaption { set { Title = value; } }
		#endregion WPF pass-through
	}
}
