/*
 * TipView shows tips of the day in a WebView2 browser, with previous, next and close buttons and a
 * show-at-startup checkbox. hookWPFEvents wires the buttons, checkbox and Loaded handler, and
 * hookWebViewEvents waits for the browser: when its core initializes, the new-window and
 * context-menu events are hooked, and the first completed navigation moves focus into the page and
 * turns off browser features. The tip index wraps around the static NumberOfTips shared by every
 * instance. Closing or disposing detaches the handlers, disposes the browser and clears the static
 * theTipOfTheDay.
 */
namespace WinHost
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Web.WebView2.Core;

    internal sealed partial class TipView : View
    {
        // initial value should not be required but to be explicit
        public static TipView theTipOfTheDay = null;

        /// <summary>
        /// Calls loadTips first, then reports whether the shared NumberOfTips is positive.
        /// </summary>
        public static bool hasTipsOfTheDay()
        { loadTips(); return ( NumberOfTips > 0 ); }

        /// <summary>
        /// When reached from OnClosed, m_webBrowser is already null, so the browser unhook steps
        /// and its Dispose call are skipped here.
        /// </summary>
        private void releaseResources()
        {
            unhookWPFEvents();
            unhookCoreWebViewEvents();
            unhookWebViewEvents();
            if ( m_webBrowser != null ) { m_webBrowser.Dispose(); }
            theTipOfTheDay = null;
        }

        /// <summary>
        /// Out-of-range indexes are ignored: with 5 tips, setCurrentTip(5) leaves the index
        /// unchanged. The displayed tip is not refreshed.
        /// </summary>
        public void setCurrentTip( int index )
        { if ( ( index >= 0 ) && ( index < NumberOfTips ) ) { CurrentTipIndex = index; } }

        public int getCurrentTip()
        { return ( CurrentTipIndex ); }

        /// <summary>
        /// Assumes every control is non-null, unlike unhookWPFEvents, which checks each one before
        /// detaching.
        /// </summary>
        protected void hookWPFEvents()
        {
            this.Loaded += this.OnLoaded;
            m_showTipsAtStartupCheckBox.Click += this.onShowTipsAtStartup;
            m_prevTipButton.Click += this.onPrevTip;
            m_nextTipButton.Click += this.onNextTip;
            m_closeButton.Click += this.onCloseButton;
        }

        protected void unhookWPFEvents()
        {
            this.Loaded -= this.OnLoaded;
            if ( m_showTipsAtStartupCheckBox != null ) { m_showTipsAtStartupCheckBox.Click -= this.onShowTipsAtStartup; }
            if ( m_nextTipButton != null ) { m_nextTipButton.Click -= this.onNextTip; }
            if ( m_prevTipButton != null ) { m_prevTipButton.Click -= this.onPrevTip; }
            if ( m_closeButton != null ) { m_closeButton.Click -= this.onCloseButton; }
        }

        /// <summary>
        /// NavigationCompleted is detached by OnLoadCompleted itself, not by unhookWebViewEvents.
        /// </summary>
        protected void hookWebViewEvents()
        {
            if ( m_webBrowser != null )
            {
                m_webBrowser.CoreWebView2InitializationCompleted += this.OnCoreWebView2InitializationCompleted;
                m_webBrowser.NavigationCompleted += this.OnLoadCompleted;
            }
        }

        protected void unhookWebViewEvents()
        {
            if ( m_webBrowser != null )
            {
                m_webBrowser.CoreWebView2InitializationCompleted -= this.OnCoreWebView2InitializationCompleted;
            }
        }

        /// <summary>
        /// CoreWebView2 stays null until initialization finishes, so this is called from
        /// OnCoreWebView2InitializationCompleted.
        /// </summary>
        protected void hookCoreWebViewEvents()
        {
            if ( ( m_webBrowser != null ) && ( m_webBrowser.CoreWebView2 != null ) )
            {
                m_webBrowser.CoreWebView2.NewWindowRequested += this.OnNewWindowRequested;
                m_webBrowser.CoreWebView2.ContextMenuRequested += this.OnCoreWebView2ContextMenuRequested;
            }
        }

        protected void unhookCoreWebViewEvents()
        {
            if ( ( m_webBrowser != null ) && ( m_webBrowser.CoreWebView2 != null ) )
            {
                m_webBrowser.CoreWebView2.NewWindowRequested -= this.OnNewWindowRequested;
                m_webBrowser.CoreWebView2.ContextMenuRequested -= this.OnCoreWebView2ContextMenuRequested;
            }
        }


        /// <summary>
        /// The guard avoids a modulo by zero. With 3 tips and index 2, the index becomes 3, and 3 %
        /// 3 wraps it to 0.
        /// </summary>
        protected void onNextTip( object sender , RoutedEventArgs e )
        { if ( NumberOfTips > 0 ) { CurrentTipIndex = ++CurrentTipIndex % NumberOfTips; showCurrentTip(); } }

        /// <summary>
        /// With index 0, the decrement gives -1, which wraps to the last tip, NumberOfTips - 1.
        /// </summary>
        protected void onPrevTip( object sender , RoutedEventArgs e )
        { if ( NumberOfTips > 0 ) { CurrentTipIndex = --CurrentTipIndex; if ( CurrentTipIndex < 0 ) { CurrentTipIndex = NumberOfTips - 1; } showCurrentTip(); } }

        /// <summary>
        /// A null or malformed URL, or a null browser, throws here, and the exception is swallowed,
        /// so the call does nothing.
        /// </summary>
        protected void navigate( string url )
        {
            try { m_webBrowser.Source = new Uri( url ); }
            catch ( Exception ) { }
        }

        protected override sealed void OnClosed( EventArgs e )
        {
            base.OnClosed( e );
            if ( m_webBrowser != null ) { m_webBrowser.Dispose(); }
            m_webBrowser = null;
            this.Dispose();
        }

        /// <summary>
        /// Unsubscribing first makes this run only for the first navigation, not again for later
        /// tip pages. TabInto moves keyboard focus to the first focusable element in the page.
        /// </summary>
        protected void OnLoadCompleted( object sender , CoreWebView2NavigationCompletedEventArgs e )
        {
            m_webBrowser.NavigationCompleted -= this.OnLoadCompleted;
            ( (System.Windows.Interop.IKeyboardInputSink)m_webBrowser ).TabInto( new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.First) );
            m_webBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            m_webBrowser.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
            m_webBrowser.CoreWebView2.Settings.AreDevToolsEnabled = false;
            m_webBrowser.CoreWebView2.Settings.AreHostObjectsAllowed = false;
            m_webBrowser.CoreWebView2.Settings.IsStatusBarEnabled = false;
            m_webBrowser.CoreWebView2.Settings.IsWebMessageEnabled = false;
            m_webBrowser.CoreWebView2.Settings.IsZoomControlEnabled = false;
        }

        protected void OnCoreWebView2InitializationCompleted( object sender , CoreWebView2InitializationCompletedEventArgs e )
        { this.hookCoreWebViewEvents(); }

        /// <summary>
        /// Marking the request handled keeps any context menu from showing.
        /// </summary>
        protected void OnCoreWebView2ContextMenuRequested( Object sender , CoreWebView2ContextMenuRequestedEventArgs e )
        { e.Handled = true; }

        /// <summary>
        /// Only absolute http or https links are passed to Process.Start. Any other scheme, such as
        /// mailto, is dropped. Handled is always set, so WebView2 never opens a window of its own.
        /// </summary>
        protected void OnNewWindowRequested( object sender , CoreWebView2NewWindowRequestedEventArgs e )
        {
            Uri target;
            if ( Uri.TryCreate( e.Uri , UriKind.Absolute , out target ) &&
                 ( ( target.Scheme == Uri.UriSchemeHttp ) || ( target.Scheme == Uri.UriSchemeHttps ) ) )
            {
                System.Diagnostics.Process.Start( target.AbsoluteUri );
            }
            e.Handled = true;
        }

        /// <summary>
        /// ActualWidth is valid only after layout, which is why this runs on Loaded. Example: a
        /// checkbox 150 wide with margins 5 and 5 gives 160. A button stack 300 wide with margins
        /// 10 and 10 brings the total to 480, plus 15 is 495, and Math.Max raises it to 640.
        /// </summary>
        protected void OnLoaded( object sender , RoutedEventArgs e )
        {
            Thickness showTipMargin = m_showTipsAtStartupCheckBox.Margin;
            Thickness showTipMarginRight = m_showTipsAtStartupCheckBox.Margin;
            Thickness buttonStackMargin = m_buttonStackPanel.Margin;
            Thickness buttonStackMarginRight = m_buttonStackPanel.Margin;

            double showTipLength = m_showTipsAtStartupCheckBox.ActualWidth + showTipMargin.Left;
            double showTipLengthRight = showTipMarginRight.Right + showTipLength;
            double buttonStackLength = m_buttonStackPanel.ActualWidth + buttonStackMargin.Left + showTipLengthRight;
            double buttonStackLengthRight = buttonStackMarginRight.Right + buttonStackLength;

            double prevMinWidth = buttonStackLengthRight + 15.0;
            this.MinWidth = Math.Max( prevMinWidth , 640.0);
        }

        protected override AutoHideOverrideModes AutoHideOverride
        { get { return ( AutoHideOverrideModes.NeverAutoHide ); } }

        /// <summary>
        /// The finally block makes sure base.Dispose(true) still runs if releaseResources throws.
        /// The finalizer path skips releaseResources entirely.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override sealed void Dispose( bool disposing )
        {
            if (disposing)
            {
                try
                { releaseResources(); }
                finally
                { base.Dispose( true ); }
            }
            else 
            { base.Dispose( false ); }
        }
        /// <summary>
        /// Zero-based, and kept within 0 to NumberOfTips - 1 by the setter and the next and
        /// previous handlers.
        /// </summary>
        protected int CurrentTipIndex;
        protected System.Windows.Controls.GroupBox m_browserGroupBox;
        protected System.Windows.Controls.Button m_nextTipButton;
        protected System.Windows.Controls.Button m_prevTipButton;
        protected System.Windows.Controls.Button m_closeButton;
        protected System.Windows.Controls.CheckBox m_showTipsAtStartupCheckBox;
        protected System.Windows.Controls.StackPanel m_buttonStackPanel;
        protected Microsoft.Web.WebView2.Wpf.WebView2 m_webBrowser;
        /// <summary>
        /// Static, so they are shared by all TipView instances.
        /// </summary>
        protected static bool TipsLoaded = false;
        protected static int NumberOfTips = 0;
    }
}
