using System;
using System.Windows;
using System.Windows.Media;
using System.Security;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.ComponentModel;

namespace WinHost.CSharp
{
    public class Alert : Window, System.Windows.Markup.IComponentConnector
    {
        public struct AlertIconInfo
        {
            public String GeometryResourceKey;
            public String FillResourceKey;
            public Double Width;
            public Double Height;
        }

        public static event EventHandler AlertCreated;

        private WPFAlertButton m_DismissButton;

        internal System.Windows.Shapes.Path m_IconPath;
        internal System.Windows.Controls.StackPanel m_MessagePanel;
        internal System.Windows.Controls.TextBlock m_txtMessage;
        internal System.Windows.Controls.TextBlock m_txtExplanation;
        internal System.Windows.Controls.StackPanel m_ButtonPanel;
        internal System.Windows.Controls.Button m_LeftButton;
        internal System.Windows.Controls.Button m_MiddleButton;
        internal System.Windows.Controls.Button m_RightButton;

        public Alert(string message, string explanation, AlertIconInfo iconInfo, WPFAlertButton defaultButton,
            string okText, string cancelText, string otherText)
        {
            if (explanation == null)
            {
                throw new ArgumentNullException("explanation");
            }
            if (otherText == null)
            {
                throw new ArgumentNullException("otherText");
            }
            if (cancelText == null)
            {
                throw new ArgumentNullException("cancelText");
            }

            InitializeComponent();

            Loaded += Alert_Loaded;

            m_txtMessage.Text = message ?? throw new ArgumentNullException("message");

            if (explanation.Length == 0)
            {
                m_MessagePanel.Children.Remove(m_txtExplanation);
            }
            else
            {
                m_txtExplanation.Text = explanation;
            }
            m_MessagePanel.MaxWidth = 300;
            int inputSize = message.Length + explanation.Length;
            if (inputSize > 500)
            {
                m_MessagePanel.MaxWidth = 400;
            }
            if (inputSize > 800)
            {
                m_MessagePanel.MaxWidth = 500;
            }
            if (inputSize > 1100)
            {
                m_MessagePanel.MaxWidth = 600;
            }
            if (inputSize > 1400)
            {
                m_MessagePanel.MaxWidth = 700;
            }

            m_LeftButton.Content   = okText ?? throw new ArgumentNullException("okText");
            if (okText.Length == 0)
            {
                m_ButtonPanel.Children.Remove(m_LeftButton);
            }
            if (otherText.Length == 0)
            {
                m_ButtonPanel.Children.Remove(m_MiddleButton);
            }
            else
            {
                m_MiddleButton.Content = otherText;
            }
            if (cancelText.Length == 0)
            {
                m_ButtonPanel.Children.Remove(m_RightButton);
            }
            else
            {
                m_RightButton.Content = cancelText;
                m_RightButton.IsCancel = true;
            }
            if (okText.Length != 0 && otherText.Length == 0 && cancelText.Length == 0)
            {
                var margin = m_LeftButton.Margin;
                margin.Left = 0;
                margin.Right = 0;
                m_LeftButton.Margin = margin;
            }

            if (defaultButton == WPFAlertButton.Left)
            {
                m_LeftButton.IsDefault = true;
            }
            else if (defaultButton == WPFAlertButton.Middle)
            {
                m_MiddleButton.IsDefault = true;
            }
            else if (defaultButton == WPFAlertButton.Right)
            {
                m_RightButton.IsDefault = true;
            }

            m_IconPath.Data = (Geometry)(FindResource(iconInfo.GeometryResourceKey));
            m_IconPath.Width = iconInfo.Width;
            m_IconPath.Height = iconInfo.Height;
            m_IconPath.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, iconInfo.FillResourceKey);

            m_LeftButton.Click += Button_Click;
            m_MiddleButton.Click += Button_Click;
            m_RightButton.Click += Button_Click;

            AlertCreated?.Invoke(this, new EventArgs());
        }

        private void Alert_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_LeftButton.IsDefault)
            {
                m_LeftButton.Focus();
                Utilities.CheckSnapToDefaultButton(this, m_LeftButton);
            }
            else if (m_MiddleButton.IsDefault)
            {
                m_MiddleButton.Focus();
                Utilities.CheckSnapToDefaultButton(this, m_MiddleButton);
            }
            else if (m_RightButton.IsDefault)
            {
                m_RightButton.Focus();
                Utilities.CheckSnapToDefaultButton(this, m_RightButton);
            }
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var hWnd = new WindowInteropHelper(this).Handle;

            var extendededWindowStyle = (uint)NativeMethods.GetWindowLong(hWnd, NativeConst.GWL_EXSTYLE);
            extendededWindowStyle |= NativeConst.WS_EX_DLGMODALFRAME;
            extendededWindowStyle &= ~NativeConst.WS_EX_WINDOWEDGE;
            NativeMethods.SetWindowLongPtr(new HandleRef(this, hWnd), NativeConst.GWL_EXSTYLE, (IntPtr)extendededWindowStyle);
            NativeMethods.SendMessage(hWnd, NativeConst.WM_SETICON, (IntPtr)NativeConst.ICON_SMALL, IntPtr.Zero);
            NativeMethods.SendMessage(hWnd, NativeConst.WM_SETICON, (IntPtr)NativeConst.ICON_BIG, IntPtr.Zero);
            NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, NativeConst.SWP_NOZORDER | NativeConst.SWP_NOMOVE | NativeConst.SWP_NOSIZE | NativeConst.SWP_FRAMECHANGED);
            IntPtr systemMenu = NativeMethods.GetSystemMenu(hWnd, false);
            NativeMethods.EnableMenuItem(systemMenu, NativeConst.SC_MAXIMIZE, NativeConst.MF_BYCOMMAND | NativeConst.MF_DISABLED);
            NativeMethods.EnableMenuItem(systemMenu, NativeConst.SC_MINIMIZE, NativeConst.MF_BYCOMMAND | NativeConst.MF_DISABLED);
            NativeMethods.EnableMenuItem(systemMenu, NativeConst.SC_SIZE, NativeConst.MF_BYCOMMAND | NativeConst.MF_DISABLED);
            NativeMethods.EnableMenuItem(systemMenu, NativeConst.SC_RESTORE, NativeConst.MF_BYCOMMAND | NativeConst.MF_DISABLED);
            NativeMethods.DrawMenuBar(hWnd);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            m_DismissButton = ((sender == m_LeftButton) ?
                WPFAlertButton.Left : ((sender == m_MiddleButton) ? WPFAlertButton.Middle : WPFAlertButton.Right));
            try
            {
                DialogResult = true;
            }
            catch (InvalidOperationException)
            {
                Close();
            }
        }

        public WPFAlertButton DismissButton
        {
            get
            {
                return m_DismissButton;
            }
        }

        public String AlertCaption
        {
            get
            {
                return Title;
            }
            set
            {
                Title = value;
            }
        }

        private void DoCopy(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            var messageToCopy = "";
            if (m_txtMessage != null)
            {
                messageToCopy = m_txtMessage.Text;
            }
            if (m_MessagePanel.Children.Contains(m_txtExplanation))
            {
                messageToCopy = messageToCopy + Environment.NewLine + Environment.NewLine + m_txtExplanation.Text;
            }
            messageToCopy = messageToCopy + Environment.NewLine + Environment.NewLine;
            if (m_ButtonPanel.Children.Contains(m_LeftButton))
            {
                var content = m_LeftButton.Content as String;
                messageToCopy = messageToCopy + "[" + content.Replace("_", "") + "]";
            }
            if (m_ButtonPanel.Children.Contains(m_MiddleButton))
            {
                var content = m_MiddleButton.Content as String;
                messageToCopy = messageToCopy + "[" + content.Replace("_", "") + "]";
            }
            if (m_ButtonPanel.Children.Contains(m_RightButton))
            {
                var content = m_RightButton.Content as String;
                messageToCopy = messageToCopy + "[" + content.Replace("_", "") + "]";
            }
            // ArgumentNullException or COMException may happen if we're inside a modal dialog, and we try to set the clipboard.
            // So just catch and gracefully ignore.
            try
            {
                Clipboard.SetText(messageToCopy);
            }
            catch (System.ArgumentNullException)
            {
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
        }
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            var resourceLocater = new Uri("/calrera;component/alert.xaml", UriKind.Relative);

            Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.DoCopy);
                    return;
                case 2:
                    this.m_IconPath = ((System.Windows.Shapes.Path)(target));
                    return;
                case 3:
                    this.m_MessagePanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 4:
                    this.m_txtMessage = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 5:
                    this.m_txtExplanation = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 6:
                    this.m_ButtonPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 7:
                    this.m_LeftButton = ((System.Windows.Controls.Button)(target));
                    return;
                case 8:
                    this.m_MiddleButton = ((System.Windows.Controls.Button)(target));
                    return;
                case 9:
                    this.m_RightButton = ((System.Windows.Controls.Button)(target));
                    return;
            }
            _contentLoaded = true;
        }
    }
}
