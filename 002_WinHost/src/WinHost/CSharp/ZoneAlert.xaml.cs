/*
 * Shows a download security prompt whose texts come from its own properties through a binding on
 * rootGrid. It records which button closed the window in DismissButton. Construction raises the
 * static AlertCreated event for every instance. Once the native window exists, the frame becomes a
 * modal dialog frame with no icons and no sizing commands. On load, the Cancel button gets focus.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Controls;

// This parameter just needs to be readable for now.  With no immediate motive to
// clean this up, simply acknowledge, rather than dealing with this warning.
#pragma warning disable CA1707 // Identifiers should not contain underscores

namespace WinHost.CSharp
{
	public enum WPFZoneAlertAction
	{
		/// <summary>
		/// Cancel is the enum's zero value, so DismissButton reads Cancel when the window closes
		/// without a button click.
		/// </summary>
		Cancel = 0,
		Open = 1,
		Custom = 2
	}

	public partial class ZoneAlert
	{
		private const uint WS_EX_DLGMODALFRAME = 0x0001;
		private const uint WS_EX_WINDOWEDGE = 0x0100;
		private const uint WM_SETICON = 0x0080;

		#region Constructor

		/// <summary>
		/// The event is static, so its handlers stay attached across all alerts until they are
		/// removed.
		/// </summary>
		public static event EventHandler AlertCreated;

		public bool AllowUnblock { get; set; } = true;

		public bool AlwaysAsk { get; set; } = true;

		public WPFZoneAlertAction DismissButton { get; set; }
		public string MessageText { get; set; }
		public string DetailsText { get; set; }

		public string CustomButtonText { get; set; }
		public string OpenButtonText { get; set; }
		public string CancelButtonText { get; set; }
		public string AlwaysAskText { get; set; }
		public string AlwaysAskExtra { get; set; }
		public ImageSource AssociatedIcon { get; set; } = ImageLoader.LoadAssociatedIcon("load_default_file_icon", ImageSize.Large);
		public string NameLabel { get; set; }
		public string NameText { get; set; }
		public string TypeLabel { get; set; }
		public string TypeText { get; set; }
		public string FromLabel { get; set; }
		public string FromText { get; set; }

		public ZoneAlert()
		{
			InitializeComponent();
			Loaded += ZoneAlert_Loaded;
			AlertCreated?.Invoke(this, new EventArgs());
		}
		#endregion

		// Note: to do this in XAML, we need to bind the WindowStyle and ExtendedStyle properties. But since Microsoft has not made ExtendedStyle public, we must do so in code
		#region WindowChrome

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			// Binding starts only here, and the properties raise no change notification, so the
			// texts must be set before the window is shown.
			rootGrid.DataContext = this;

			// Also do our window trick now
			var wih = new WindowInteropHelper(this);
			var hWnd = wih.Handle;
			// Adds the modal dialog frame and removes the raised edge in the extended window
			// style.
			var n = (uint)NativeMethods.GetWindowLong(hWnd, NativeMethods.GWL_EXSTYLE);
			n = n | WS_EX_DLGMODALFRAME;
			n &= ~WS_EX_WINDOWEDGE;
			NativeMethods.SetWindowLongPtr(new System.Runtime.InteropServices.HandleRef(this, hWnd), NativeMethods.GWL_EXSTYLE, (IntPtr)n);

			// Clears the small icon (wParam 0) and the big icon (wParam 1). SWP_FRAMECHANGED then
			// applies the new frame style without moving, sizing or reordering the window.
			NativeMethods.SendMessage(hWnd, WM_SETICON, IntPtr.Zero, IntPtr.Zero);
			NativeMethods.SendMessage(hWnd, WM_SETICON, (IntPtr)1, IntPtr.Zero);
			NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0,
				NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_FRAMECHANGED
			);

			var hMenu = NativeMethods.GetSystemMenu(hWnd, false);
			// Greys maximize, minimize, size and restore in the system menu, and DrawMenuBar
			// redraws it.
			NativeMethods.EnableMenuItem(hMenu, NativeMethods.SC_MAXIMIZE, NativeMethods.MF_GRAYED);
			NativeMethods.EnableMenuItem(hMenu, NativeMethods.SC_MINIMIZE, NativeMethods.MF_GRAYED);
			NativeMethods.EnableMenuItem(hMenu, NativeMethods.SC_SIZE, NativeMethods.MF_GRAYED);
			NativeMethods.EnableMenuItem(hMenu, NativeMethods.SC_RESTORE, NativeMethods.MF_GRAYED);
			NativeMethods.DrawMenuBar(hWnd);
		}
		#endregion

		#region Event Handlers

		private void ZoneAlert_Loaded(object sender, RoutedEventArgs e)
		{
			cancelButton.Focus();
			Utilities.CheckSnapToDefaultButton(this, cancelButton);
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			// Any sender other than the custom or open button counts as Cancel, including the
			// IsCancel button when Escape triggers it.
			DismissButton =
				sender == customButton ? WPFZoneAlertAction.Custom :
				sender == openButton ? WPFZoneAlertAction.Open :
				WPFZoneAlertAction.Cancel;
			// The window wasn't shown as a modal dialog;
			// so it can't be set with DialogResult and we'll need to close it ourselves
			try
			{
				// DialogResult is true for every button, so callers must read DismissButton to
				// learn the choice.
				DialogResult = true;
			}
			catch (InvalidOperationException)
			{
				Close();
			}
		}
		#endregion
	}
}
