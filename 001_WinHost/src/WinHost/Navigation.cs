/*
 * Holds a hosted web view's navigation target, either a web address or HTML source, and an
 * unmanaged pointer to that view.
 */
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;
using Timer = System.Windows.Forms.Timer;

delegate void DelayedNavigateDelegate();

namespace WinHost
{
    /// <summary>
    /// Opens a web address, or HTML source when there is no address, in an HTML view. The view is
    /// created and navigated once the dispatcher is idle, after the engine's call has returned.
    /// </summary>
    unsafe sealed class ManagedNavigator
    {
        string mUrl = null;
        string mHtmlSource = null;
        /// <summary>
        /// This raw pointer is why the class needs the unsafe modifier; the garbage collector does
        /// not track what it points to.
        /// </summary>
        HostWebPageDisplay* mBrowserBox;

        public ManagedNavigator(HostWebPageDisplay* browserBox, string url, string htmlSource)
        {
            mBrowserBox = browserBox;
            mUrl = url;
            mHtmlSource = htmlSource;
        }

        public void navigate()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new DelayedNavigateDelegate(delayedNavigate));
        }

        void delayedNavigate()
        {
            HtmlView view = new HtmlView();
            view.Show();
            if (mUrl != null)
                view.Navigate(mUrl);
            else
                view.NavigateToString(mHtmlSource);
        }
    }
}
