namespace WinHost
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    internal sealed partial class TipView
    {
        /// <summary>
        /// The tip pages, one local HTML file each, in name order; loaded once per process.
        /// </summary>
        private static string[] TipPages = new string[0];

        /// <summary>
        /// Builds the panel: the tip page (a WebView2 in a group box) above a line with the
        /// show-at-start-up check box and the Previous, Next and Close buttons, then shows the
        /// current tip. This is the one tip view until it is disposed.
        /// </summary>
        public TipView() : base(false)
        {
            theTipOfTheDay = this;
            Title = "Tip of the Day";
            Width = 640;
            Height = 480;

            m_webBrowser = new Microsoft.Web.WebView2.Wpf.WebView2();
            m_browserGroupBox = new GroupBox();
            m_browserGroupBox.Header = "Did you know...";
            m_browserGroupBox.Margin = new Thickness(5);
            m_browserGroupBox.Content = m_webBrowser;

            m_showTipsAtStartupCheckBox = new CheckBox();
            m_showTipsAtStartupCheckBox.Content = "Show tips at startup";
            m_showTipsAtStartupCheckBox.Margin = new Thickness(5);
            m_showTipsAtStartupCheckBox.VerticalAlignment = VerticalAlignment.Center;
            m_showTipsAtStartupCheckBox.IsChecked = Module1.pref((int)METAPREF.PREF_SHOW_TIPS_AT_STARTUP, 0) != 0;

            m_prevTipButton = newButton("Previous");
            m_nextTipButton = newButton("Next");
            m_closeButton = newButton("Close");
            m_closeButton.IsCancel = true;
            m_buttonStackPanel = new StackPanel();
            m_buttonStackPanel.Orientation = Orientation.Horizontal;
            m_buttonStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
            m_buttonStackPanel.Margin = new Thickness(5);
            m_buttonStackPanel.Children.Add(m_prevTipButton);
            m_buttonStackPanel.Children.Add(m_nextTipButton);
            m_buttonStackPanel.Children.Add(m_closeButton);

            DockPanel buttonLine = new DockPanel();
            DockPanel.SetDock(m_showTipsAtStartupCheckBox, Dock.Left);
            buttonLine.Children.Add(m_showTipsAtStartupCheckBox);
            buttonLine.Children.Add(m_buttonStackPanel);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttonLine, Dock.Bottom);
            panel.Children.Add(buttonLine);
            panel.Children.Add(m_browserGroupBox);
            Content = panel;

            hookWPFEvents();
            hookWebViewEvents();
            loadTips();
            showCurrentTip();
            initComplete();
        }

        private static Button newButton(string caption)
        {
            Button button = new Button();
            button.Content = caption;
            button.MinWidth = 75;
            button.Margin = new Thickness(5, 0, 0, 0);
            return button;
        }

        /// <summary>
        /// The tips are the .htm and .html pages in the Tips folder beside the program's own
        /// files. With no such folder or no pages there are no tips.
        /// </summary>
        private static void loadTips()
        {
            if (TipsLoaded)
                return;
            TipsLoaded = true;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tips");
            if (Directory.Exists(folder))
            {
                TipPages = Directory.GetFiles(folder, "*.htm*");
                Array.Sort(TipPages, StringComparer.OrdinalIgnoreCase);
            }
            NumberOfTips = TipPages.Length;
        }

        protected void showCurrentTip()
        {
            if (NumberOfTips > 0)
                navigate(new Uri(TipPages[CurrentTipIndex]).AbsoluteUri);
        }

        /// <summary>
        /// Writes the preference that decides whether a tip shows at start-up.
        /// </summary>
        protected void onShowTipsAtStartup(object sender, RoutedEventArgs e)
        {
            Module1.setPref((int)METAPREF.PREF_SHOW_TIPS_AT_STARTUP, m_showTipsAtStartupCheckBox.IsChecked == true ? 1 : 0);
        }

        protected void onCloseButton(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Brings the one tip view forward, creating it first when there is none.
        /// </summary>
        public static void showTipOfTheDay()
        {
            if (theTipOfTheDay == null)
                new TipView().Show();
            else
                theTipOfTheDay.ActivateSafely();
        }
    }
}
