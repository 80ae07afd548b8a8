/*
 * A modal close-all prompt that shows a title, a message and four button captions supplied by the
 * caller, and records which button was pressed. All four buttons share Button_Click, which maps
 * the sender to a CloseAllSaveResult and always sets DialogResult to true, so callers read
 * CloseAllResult to tell Cancel from the other choices. Once the native window exists,
 * OnSourceInitialized restyles it as a modal dialog frame with no icon and disables maximize,
 * minimize, size and restore in its system menu.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace WinHost.CSharp
{
	/// <summary>
	/// Interaction logic for CloseAllPrompt.xaml
	/// </summary>
	public partial class CloseAllPrompt : Window
	{
		//------------------------------------------------------------
		private const int GWL_EXSTYLE = -20;
		private const uint WS_EX_DLGMODALFRAME = 0x0001;
		private const uint WS_EX_WINDOWEDGE = 0x0100;
		private const uint WM_SETICON = 0x0080;
		private const uint SC_SIZE = 0xF000;
		private const uint SC_MINIMIZE = 0xF020;
		private const uint SC_MAXIMIZE = 0xF030;
		private const uint SC_RESTORE = 0xF120;
		private const uint MF_BYCOMMAND = 0x0000;
		private const uint MF_DISABLED = 0x0002;

		//------------------------------------------------------------
		private CloseAllSaveResult m_SaveResult;

		//------------------------------------------------------------
		public CloseAllPrompt(string titleText, string messageText, 
			string saveAllText, string saveNoneText, string saveIndividualText, string cancelText)
		{
			InitializeComponent();

			Title = titleText;
			CloseAllTextBlock.Text = messageText;
			SaveAllButton.Content = saveAllText;
			SaveNoneButton.Content = saveNoneText;
			SaveIndivButton.Content = saveIndividualText;
			CloseAllCancelButton.Content = cancelText;
		 
			SaveAllButton.IsDefault = true; //set Save All as the default

			SaveAllButton.Click += new RoutedEventHandler(Button_Click);
            SaveNoneButton.Click += new RoutedEventHandler(Button_Click);
            SaveIndivButton.Click += new RoutedEventHandler(Button_Click);
            CloseAllCancelButton.Click += new RoutedEventHandler(Button_Click);

            Utilities.CheckSnapToDefaultButton(this, SaveAllButton);
        }

        //------------------------------------------------------------
        protected override void OnSourceInitialized(EventArgs e)
		{
			// offset the method in the base class implementation
			base.OnSourceInitialized(e);

			IntPtr windowHandle = new WindowInteropHelper(this).Handle;

			// Adds the modal frame flag and clears the window edge flag in the extended style,
			// leaving all other bits unchanged.
			uint windowStyle = (uint)NativeMethods.GetWindowLong(windowHandle, GWL_EXSTYLE);
			windowStyle |= WS_EX_DLGMODALFRAME;
			windowStyle &= ~WS_EX_WINDOWEDGE;
			NativeMethods.SetWindowLongPtr(new HandleRef(this, windowHandle), GWL_EXSTYLE, new IntPtr(windowStyle));

			// Sends null for both the small (0) and the big (1) icon, so the title bar shows none.
			NativeMethods.SendMessage(windowHandle, WM_SETICON, new IntPtr(0), IntPtr.Zero);
			NativeMethods.SendMessage(windowHandle, WM_SETICON, new IntPtr(1), IntPtr.Zero);
			// The new frame style takes effect only after SetWindowPos with SWP_FRAMECHANGED; the
			// other flags keep the position, size and z-order unchanged.
			NativeMethods.SetWindowPos(windowHandle, IntPtr.Zero, 0, 0, 0, 0, NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_FRAMECHANGED);

			IntPtr systemMenu = NativeMethods.GetSystemMenu(windowHandle, false);
			NativeMethods.EnableMenuItem(systemMenu, SC_MAXIMIZE, MF_DISABLED | MF_BYCOMMAND);
			NativeMethods.EnableMenuItem(systemMenu, SC_MINIMIZE, MF_DISABLED | MF_BYCOMMAND);
			NativeMethods.EnableMenuItem(systemMenu, SC_SIZE, MF_DISABLED | MF_BYCOMMAND); // prevent resize
			NativeMethods.EnableMenuItem(systemMenu, SC_RESTORE, MF_DISABLED | MF_BYCOMMAND);
			NativeMethods.DrawMenuBar(windowHandle);
		}

		//------------------------------------------------------------
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			//Determine and set our result
			if(sender.Equals(SaveAllButton) == true)
			{
				m_SaveResult = CloseAllSaveResult.CloseSaveAll;
			}
			else if(sender.Equals(SaveNoneButton) == true)
			{
				m_SaveResult = CloseAllSaveResult.CloseSaveNone;
			}
			else if(sender.Equals(SaveIndivButton) == true)
			{
				m_SaveResult = CloseAllSaveResult.CloseSavePrompt;
			}
			else
			{
				m_SaveResult = CloseAllSaveResult.CloseCancel;
			}

			// Set to true even for Cancel. Closing from the title bar leaves DialogResult false
			// and m_SaveResult at its default enum value.
			DialogResult = true;
		}

		//------------------------------------------------------------
		public CloseAllSaveResult CloseAllResult 
		{
			get 
			{
				return m_SaveResult;
			}
		}
	}
}
