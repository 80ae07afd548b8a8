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
    unsafe sealed class ManagedNavigator
    {
        string mUrl = null;
        string mHtmlSource = null;
        /// <summary>
        /// This raw pointer is why the class needs the unsafe modifier; the garbage collector does
        /// not track what it points to.
        /// </summary>
        HostWebPageDisplay* mBrowserBox;
    }
}
