/*
 * Shows a prompt whose texts, labels and icon come from public properties, with the window itself
 * set as rootGrid's DataContext. Once the native window exists, OnSourceInitialized switches its
 * extended style to a modal dialog frame, clears both window icons, and greys out maximize,
 * minimize, size and restore in the system menu. Loaded gives Cancel the focus. A button click
 * records the choice in DismissButton and closes the window. The static AlertCreated event fires
 * from each constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Interop;

namespace WinHost.CSharp
{
    /// <summary>
    /// Interaction logic for ZoneAlert.xaml
    /// </summary>
    public partial class ZoneAlert : Window
    {
        // define a static event (member exposed by a class)
        public static event EventHandler AlertCreated;

        public WPFZoneAlertAction DismissButton { get; set; }

        public string MessageText { get; set; }
        public string DetailsText { get; set; }
        public string CustomButtonText { get; set; }
        public string OpenButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public string AlwaysAskText { get; set; }

        public string NameLabel { get; set; }
        public string NameText { get; set; }
        public string TypeLabel { get; set; }
        public string TypeText { get; set; }
        public string FromLabel { get; set; }
        public string FromText { get; set; }
        /// <summary>
        /// A default file icon is loaded for each new instance; a caller can replace it before the
        /// window is shown.
        /// </summary>
        public ImageSource AssociatedIcon { get; set; } = ImageLoader.LoadAssociatedIcon("load_default_file_icon", ImageSize.Large);
        public bool AllowUnblock { get; set; } = true;
        public bool AlwaysAsk { get; set; } = true;

        public ZoneAlert()
        {
            InitializeComponent();
            Loaded += ZoneAlert_Loaded;
            AlertCreated?.Invoke(this, new EventArgs());    // raising the event
        }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Once the HWND for the Window has been created, a few Win32 Styles and messages are needed to
            // display the window with the correct appearance.
            rootGrid.DataContext = this;

            // Get this window's handle
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            // A read-modify-write of the extended style: it adds the modal dialog frame and
            // removes the window edge, and widens to 64 bits so the value fits through IntPtr.
            Int64 style = (Int64)NativeMethods.GetWindowLong(hwnd, (int)GetWindowLongIdx.GWL_EXSTYLE);
            style |= (int)ExtendedWindowStyles.WS_EX_DLGMODALFRAME;
            style &= ~(Int64)ExtendedWindowStyles.WS_EX_WINDOWEDGE;
            NativeMethods.SetWindowLongPtr(new HandleRef(this, hwnd), (int)GetWindowLongIdx.GWL_EXSTYLE, (IntPtr)style);

            // Send the WM_SETICON message to clear the small and large window icons
            NativeMethods.SendMessage(hwnd, (int)WM.WM_SETICON, (IntPtr)(int)ICON.ICON_SMALL, (IntPtr)IntPtr.Zero);
            NativeMethods.SendMessage(hwnd, (int)WM.WM_SETICON, (IntPtr)(int)ICON.ICON_BIG, (IntPtr)0);
            // SWP_FRAMECHANGED makes the changed style and icons take effect, while the other
            // flags keep the position, size and z-order.
            NativeMethods.SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, (int)(flags.SWP_NOSIZE | flags.SWP_NOMOVE | flags.SWP_NOZORDER | flags.SWP_FRAMECHANGED));

            // Disable the system menu items
            IntPtr hSysMenu = NativeMethods.GetSystemMenu(hwnd, false);
            // Maximize, minimize, size and restore are each disabled and greyed, leaving only the
            // other system menu commands usable.
            NativeMethods.EnableMenuItem(hSysMenu, (int)OldSystemMenuItems.SC_MAXIMIZE, (int)MenuStatus.MF_DISABLED | (int)NativeMethods.MF_GRAYED);
            NativeMethods.EnableMenuItem(hSysMenu, (int)OldSystemMenuItems.SC_MINIMIZE, (int)MenuStatus.MF_DISABLED | (int)NativeMethods.MF_GRAYED);
            NativeMethods.EnableMenuItem(hSysMenu, (int)OldSystemMenuItems.SC_SIZE, (int)MenuStatus.MF_DISABLED | (int)NativeMethods.MF_GRAYED);
            NativeMethods.EnableMenuItem(hSysMenu, (int)OldSystemMenuItems.SC_RESTORE, (int)MenuStatus.MF_DISABLED | (int)NativeMethods.MF_GRAYED);

            // Force a redraw of the menu bar
            NativeMethods.DrawMenuBar(hwnd);
        }

        private void ZoneAlert_Loaded(object sender, RoutedEventArgs e)
        {
            cancelButton.Focus();
            Utilities.CheckSnapToDefaultButton(this, cancelButton);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender is compared with the custom and open buttons. Any other sender counts as
            // Cancel.
            DismissButton = sender.Equals(customButton) ? WPFZoneAlertAction.Custom : sender.Equals(openButton) ? WPFZoneAlertAction.Open : WPFZoneAlertAction.Cancel;
            try
            {
                // Setting DialogResult throws InvalidOperationException when the window was opened
                // with Show rather than ShowDialog, so the catch closes it directly instead.
                this.DialogResult = true;
            }
            catch (InvalidOperationException)
            {
                this.Close();
            }
        }
    }
}
