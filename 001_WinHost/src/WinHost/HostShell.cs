/*
 * Application-wide managers the views and the native engine reach through Instance: the window
 * manager, the status manager and the theme manager; the shell request router that passes
 * requests between running copies; and the main menu, menu item, drag window and menu hint toast
 * of a view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WinHost.CSharp;

namespace WinHost
{
    /// <summary>A data table joined or left the engine's chain of tables (opcode says which).</summary>
    internal sealed unsafe class DataTableChainEventArgs : EventArgs
    {
        public DataTableChainEventArgs(int opcode, DataTable* table)
        {
            Opcode = opcode;
            Table = table;
        }

        public int Opcode { get; }
        public DataTable* Table { get; }
    }

    internal sealed class StatusTextChangedEventArgs : EventArgs
    {
        public StatusTextChangedEventArgs(string text, bool bImmediate, AnalysisView view)
        {
            Text = text;
            Immediate = bImmediate;
            View = view;
        }

        public string Text { get; }
        public bool Immediate { get; }
        /// <summary>The view whose status bar shows the text, or null for every view.</summary>
        public AnalysisView View { get; }
    }

    internal sealed unsafe class StatusLogNoteEventArgs : EventArgs
    {
        public StatusLogNoteEventArgs(Workspace* workspace, Note* note)
        {
            Workspace = workspace;
            Note = note;
        }

        public Workspace* Workspace { get; }
        public Note* Note { get; }
    }

    internal sealed unsafe class StatusLogClearedEventArgs : EventArgs
    {
        public StatusLogClearedEventArgs(Workspace* workspace)
        {
            Workspace = workspace;
        }

        public Workspace* Workspace { get; }
    }

    /// <summary>
    /// Passes the engine's status messages to the views: status text, log notes and changes of
    /// the data table chain, each as an event.
    /// </summary>
    internal sealed unsafe partial class StatusMgr
    {
        public static StatusMgr Instance { get; } = new StatusMgr();

        public event EventHandler<StatusTextChangedEventArgs> StatusTextChanged;
        public event EventHandler<StatusLogNoteEventArgs> LogStatusNote;
        public event EventHandler<StatusLogClearedEventArgs> LogStatusCleared;
        public event EventHandler<DataTableChainEventArgs> DataTableChainChanged;

        public void setStatusText(JString* msg, bool bImmediate)
        {
            setStatusText(msg, bImmediate, null);
        }

        public void setStatusText(JString* msg, bool bImmediate, AnalysisView view)
        {
            string text = msg == null ? "" : new string(Module1.JStringChars(msg));
            StatusTextChanged?.Invoke(this, new StatusTextChangedEventArgs(text, bImmediate, view));
        }

        public void notifyDataTableChainChanged(int opcode, DataTable* dt)
        {
            DataTableChainChanged?.Invoke(this, new DataTableChainEventArgs(opcode, dt));
        }

        public void notifyLogStatusNote(Workspace* ws, Note* note)
        {
            LogStatusNote?.Invoke(this, new StatusLogNoteEventArgs(ws, note));
        }

        public void clearLogStatusNote(Workspace* ws)
        {
            LogStatusCleared?.Invoke(this, new StatusLogClearedEventArgs(ws));
        }
    }

    /// <summary>
    /// The active colour theme and what follows from it for native windows: the window frame's
    /// dark mode, theme colours by resource name, and the background brush.
    /// </summary>
    internal static unsafe partial class ThemeMgr
    {
        public static Theme ActiveTheme { get; set; } = Theme.System;

        /// <summary>
        /// At start-up the engine's theme preference becomes the active theme, and its dictionary
        /// (Module1.GetThemeUri) is merged into the application resources.
        /// </summary>
        public static void loadActiveTheme(Application app)
        {
            ActiveTheme = Module1.getThemePreference();
            app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = Module1.GetThemeUri(ActiveTheme) });
        }

        private static bool IsDark
        {
            get { return ActiveTheme == Theme.DefaultDark || ActiveTheme == Theme.HighContrastDark; }
        }

        /// <summary>Dark themes give the window a dark title bar and frame.</summary>
        public static void setWindowFrameTheme(HWND__* hwnd)
        {
            int dark = IsDark ? 1 : 0;
            DwmSetWindowAttribute((IntPtr)hwnd, DWMWA_USE_IMMERSIVE_DARK_MODE, ref dark, sizeof(int));
        }

        /// <summary>Writes the ARGB of the theme colour named by the resource key into rslt.</summary>
        public static void getThemeResourceColor(Gdiplus.Color* rslt, JString* resourceName)
        {
            string key = new string(Module1.JStringChars(resourceName));
            object value = WpfApp.Instance.TryFindResource(key);
            System.Windows.Media.Color color = value is System.Windows.Media.SolidColorBrush brush ? brush.Color
                : value is System.Windows.Media.Color c ? c : System.Windows.Media.Colors.Transparent;
            *(uint*)rslt = (uint)(color.A << 24 | color.R << 16 | color.G << 8 | color.B);
        }

        /// <summary>
        /// Dark themes paint native backgrounds with the theme's base layer colour (one brush,
        /// made once); light themes keep the brush the window asked for.
        /// </summary>
        public static HBRUSH__* setThemeBackgroundBrush(HBRUSH__* hbrBackground)
        {
            if (!IsDark)
                return hbrBackground;
            if (s_DarkBackground == IntPtr.Zero)
            {
                var brush = WpfApp.Instance.TryFindResource("BaseLayerBrush") as System.Windows.Media.SolidColorBrush;
                System.Windows.Media.Color color = brush != null ? brush.Color : System.Windows.Media.Color.FromRgb(0x20, 0x20, 0x20);
                s_DarkBackground = CreateSolidBrush((uint)(color.B << 16 | color.G << 8 | color.R));
            }
            return (HBRUSH__*)s_DarkBackground;
        }

        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        private static IntPtr s_DarkBackground;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateSolidBrush(uint colorRef);
    }

    /// <summary>
    /// Keeps every view in creation order and acts on them as a set: finding, activating, showing,
    /// hiding, minimizing and closing views, broadcasting preference and font changes, disabling
    /// them while the engine runs a native modal dialog, and holding the shared zoom-mode window
    /// list. Created with the application (WpfApp); views join when they raise View.ViewCreated
    /// and leave when they close.
    /// </summary>
    internal sealed unsafe partial class WindowMgr
    {
        public enum KeepAliveContext
        {
            Close,
            Hide
        }

        public static WindowMgr Instance { get; private set; }

        public static readonly double DPI_X;
        public static readonly double DPI_Y;
        public static readonly double DPI_X_Scale;
        public static readonly double DPI_Y_Scale;
        public static readonly double DPI_X_Unscale;
        public static readonly double DPI_Y_Unscale;

        static WindowMgr()
        {
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                DPI_X = g.DpiX;
                DPI_Y = g.DpiY;
            }
            DPI_X_Scale = DPI_X / 96.0;
            DPI_Y_Scale = DPI_Y / 96.0;
            DPI_X_Unscale = 96.0 / DPI_X;
            DPI_Y_Unscale = 96.0 / DPI_Y;
        }

        public WindowMgr()
        {
            Instance = this;
            Dispatcher = Dispatcher.CurrentDispatcher;
            ViewListCreationOrder = new ObservableCollection<View>();
            ZoomModeWindowListProportion = 0.25;
            View.ViewCreated += onViewCreated;
        }

        public Dispatcher Dispatcher { get; }
        public bool InitComplete { get; private set; }
        public ObservableCollection<View> ViewListCreationOrder { get; }
        public double ZoomModeWindowListProportion { get; set; }

        /// <summary>The one window list shown beside the zoomed view; created on first use.</summary>
        public FrameworkElement ZoomModeWindowList
        {
            get { return m_ZoomModeWindowList ?? (m_ZoomModeWindowList = new WindowListControl(null, true)); }
        }

        /// <summary>True while a popup or context menu holds the mouse.</summary>
        public bool IsTrackingPopupMenu
        {
            get { return Mouse.Captured is System.Windows.Controls.Primitives.MenuBase || Mouse.Captured is ContextMenu; }
        }

        public bool ViewsHavePendingEvents
        {
            get
            {
                foreach (View view in ViewListCreationOrder)
                {
                    AnalysisView av = view as AnalysisView;
                    if (av != null && av.HasPendingEvents)
                        return true;
                }
                return false;
            }
        }

        private void onViewCreated(object sender, EventArgs e)
        {
            View view = (View)sender;
            if (ViewListCreationOrder.Contains(view))
                return;
            ViewListCreationOrder.Add(view);
            view.queueCreateMainMenu();
            view.Activated += onViewActivated;
            view.Closed += onViewClosed;
            queueAssignViewToParent(view);
        }

        private void onViewActivated(object sender, EventArgs e)
        {
            m_ActiveView = (View)sender;
        }

        private void onViewClosed(object sender, EventArgs e)
        {
            View view = (View)sender;
            view.Activated -= onViewActivated;
            view.Closed -= onViewClosed;
            ViewListCreationOrder.Remove(view);
            if (m_ActiveView == view)
                m_ActiveView = null;
            if (view.IsMainWindow)
                View.clearMainWindow(view);
        }

        /// <summary>Runs once the application is first active: from then on DoEvents pumps.</summary>
        public void initSwitcher()
        {
            InitComplete = true;
        }

        /// <summary>
        /// WpfApp keeps whether the application is active (isActive); nothing the window manager
        /// does depends on it.
        /// </summary>
        public void onAppActivated()
        {
        }

        public void onAppDeactivated()
        {
        }

        public View getActiveWindow()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.IsActive)
                    return view;
            }
            return m_ActiveView;
        }

        public bool isActiveWindow(View view)
        {
            return view != null && getActiveWindow() == view;
        }

        public View getMainWindow()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.IsMainWindow)
                    return view;
            }
            return null;
        }

        public View viewFromHwnd(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                return null;
            foreach (View view in ViewListCreationOrder)
            {
                if ((IntPtr)view.getHWND() == hwnd)
                    return view;
            }
            return null;
        }

        /// <summary>
        /// A new view with no saved position takes the next cascade position of the primary
        /// monitor's work area (the positioner counts in device pixels, as the system metrics do).
        /// </summary>
        public void cascadeNewView(View view)
        {
            if (m_Positioner == null)
            {
                System.Drawing.Rectangle area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                m_Positioner = new WindowPositioner(new Rect(area.X, area.Y, area.Width, area.Height), true);
            }
            m_Positioner.moveNext();
            view.WindowStartupLocation = WindowStartupLocation.Manual;
            view.Left = m_Positioner.Current.X * DPI_X_Unscale;
            view.Top = m_Positioner.Current.Y * DPI_Y_Unscale;
        }

        public int getGWindowInfoCount()
        {
            return ViewListCreationOrder.Count;
        }

        /// <summary>
        /// Another view of the same document (its first one), for owning floating tool children.
        /// </summary>
        public View getFirstAssociatedView(View view)
        {
            Document doc = view.getDocument();
            if (doc == null)
                return null;
            View first = doc.getFirstView();
            return first != view ? first : null;
        }

        /// <summary>
        /// Later at background priority, a view without a parent is given the first view of its
        /// document as parent (when that is another view that is still open); a parented tool
        /// window becomes its tool child.
        /// </summary>
        public void queueAssignViewToParent(View view)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
            {
                if (view.IsClosed || view.ParentView != null)
                    return;
                View parent = getFirstAssociatedView(view);
                if (parent == null || parent.IsClosed || parent.ParentView == view)
                    return;
                if (view.isParentedToolWindow())
                    parent.addToolChildView(view);
                else
                    parent.addChildView(view);
            });
        }

        public void activateSafely(Window window)
        {
            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            if (!window.IsVisible)
                window.Show();
            window.Activate();
        }

        public void makeVisible_AllowMaximized(View view)
        {
            if (view.WindowState == WindowState.Minimized)
                view.WindowState = WindowState.Normal;
            view.Show();
        }

        public void hideView(View view)
        {
            view.Hide();
        }

        public void minimizeAllWindows()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.IsVisible)
                    view.WindowState = WindowState.Minimized;
            }
        }

        public void restoreAllWindows()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.IsVisible && view.WindowState == WindowState.Minimized)
                    view.WindowState = WindowState.Normal;
            }
        }

        public void showAllViews(bool bShow)
        {
            foreach (View view in ViewListCreationOrder)
                view.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
        }

        public void invalidateAllViews()
        {
            foreach (View view in ViewListCreationOrder)
                view.invalidate();
        }

        /// <summary>
        /// Whether hiding or closing the view would leave no other visible view, so that the
        /// application would have nothing on screen.
        /// </summary>
        public bool isViewKeepingELRORIAAlive(View view, KeepAliveContext context)
        {
            foreach (View other in ViewListCreationOrder)
            {
                if (other != view && other.IsVisible && !other.IsClosed)
                    return false;
            }
            return true;
        }

        public void clearAllArrangeSelections()
        {
            foreach (View view in ViewListCreationOrder)
                view.selectForArrange(false);
        }

        /// <summary>
        /// Closes the given views, the last created first, saving as the mode says: all modified
        /// documents first (SaveWithoutPrompt), none and without asking (NoSave, the engine's batch
        /// mode while closing), or each view asking for itself. When several documents are unsaved
        /// and the mode leaves it to the user, calrera's close-all prompt picks the mode first.
        /// Returns the mode used, or CloseAllCancelled (nothing closed) when the user cancels.
        /// </summary>
        public SavePromptingMode closeAllWindows(List<View> views, SavePromptingMode mode, bool bExiting)
        {
            if ((mode == SavePromptingMode.Undefined || mode == SavePromptingMode.SaveWithPrompt) && Module1.HasMultipleDirtyDocuments(views))
            {
                var prompt = new WinHost.CSharp.CloseAllPrompt(bExiting ? "Exit" : "Close Windows",
                    "Several documents have unsaved changes. Save them before closing?",
                    "Save All", "Save None", "Save Individually", "Cancel");
                prompt.Owner = getActiveWindow();
                if (prompt.ShowDialog() != true || prompt.CloseAllResult == WinHost.CSharp.CloseAllSaveResult.CloseCancel)
                    return SavePromptingMode.CloseAllCancelled;
                mode = prompt.CloseAllResult == WinHost.CSharp.CloseAllSaveResult.CloseSaveAll ? SavePromptingMode.SaveWithoutPrompt
                    : prompt.CloseAllResult == WinHost.CSharp.CloseAllSaveResult.CloseSaveNone ? SavePromptingMode.NoSave
                    : SavePromptingMode.SaveWithPrompt;
            }
            bool bWasBatch = Module1.isBatch();
            if (mode == SavePromptingMode.SaveWithoutPrompt)
                Module1.SaveAllModifiedDocs();
            else if (mode == SavePromptingMode.NoSave)
                Module1.setBatch(true);
            for (int i = views.Count - 1; i >= 0; i--)
            {
                if (!views[i].IsClosed)
                    views[i].Close();
            }
            Module1.setBatch(bWasBatch);
            return mode;
        }

        public void closeAllWindowsOfType(JWindowClass* windowClass)
        {
            var views = new List<View>();
            foreach (View view in ViewListCreationOrder)
            {
                if (view.getWindowClass() == windowClass)
                    views.Add(view);
            }
            closeAllWindows(views, SavePromptingMode.Undefined, false);
        }

        /// <summary>Passes an engine preference message to every view.</summary>
        public void onPrefChange(SubMessage* msg)
        {
            foreach (View view in new List<View>(ViewListCreationOrder))
                view.onPrefChange(msg);
        }

        public void onFontPreferenceChange()
        {
            WpfApp.Instance.refreshDynamicWpfResources();
        }

        /// <summary>Menus and toolbars carry translated captions: every view builds them again.</summary>
        public void onDisplayLanguageChange()
        {
            onReloadMenusAndToolbars();
        }

        /// <summary>Every view drops its main menu and toolbars and builds them again from the engine's.</summary>
        public void onReloadMenusAndToolbars()
        {
            foreach (View view in new List<View>(ViewListCreationOrder))
                view.recreateMenuAndToolbars();
        }

        /// <summary>The engine's menu items are gone: the host commands let go of them before the views build their menus anew.</summary>
        public void onPortableMenuDestroyed()
        {
            WpfApp.Instance.discardPortableMenuItems();
            onDisplayLanguageChange();
        }

        /// <summary>
        /// Disables every view (nestable) while the engine is busy or shows a native modal dialog.
        /// </summary>
        public void beginDisableELRORIA()
        {
            if (m_DisableCount++ == 0)
            {
                foreach (View view in ViewListCreationOrder)
                    view.IsEnabled = false;
            }
        }

        public void endDisableELRORIA()
        {
            if (m_DisableCount > 0 && --m_DisableCount == 0)
            {
                foreach (View view in ViewListCreationOrder)
                    view.IsEnabled = true;
            }
        }

        public void setActiveNativeModalDialog(CWnd* dialog)
        {
            setActiveNativeModalDialog((HWND__*)null);
            m_ActiveNativeModalDialog = dialog;
        }

        public void setActiveNativeModalDialog(HWND__* hDlg)
        {
            if (m_ActiveNativeModalDialog == null && m_ActiveNativeModalHwnd == null)
                beginDisableELRORIA();
            m_ActiveNativeModalHwnd = hDlg;
        }

        public void clearActiveNativeModalDialog()
        {
            if (m_ActiveNativeModalDialog != null || m_ActiveNativeModalHwnd != null)
                endDisableELRORIA();
            m_ActiveNativeModalDialog = null;
            m_ActiveNativeModalHwnd = null;
        }

        /// <summary>
        /// Lets a pending click on a progress dialog's Cancel button run during a long engine task.
        /// </summary>
        public void cancelButtonCheck(bool bCheckInput)
        {
            WpfApp.DoEvents(bCheckInput ? DispatcherPriority.Input : DispatcherPriority.Background);
        }

        /// <summary>
        /// Hands a message the engine posted to itself back to the engine later, when the
        /// dispatcher gets to it, as the window it was posted to would.
        /// </summary>
        public void queuePostMessage(uint msg, ulong wParam, long lParam)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, () => Module1.handlePostedMessage(msg, wParam, lParam));
        }

        public void setCaptionWindow(Window window)
        {
            m_CaptionWindow = window;
        }

        public Window getCaptionWindow()
        {
            return m_CaptionWindow;
        }

        /// <summary>A view about to close hands activation on to the previous view.</summary>
        public void onViewClosePending(AnalysisView view)
        {
            if (getActiveWindow() != view)
                return;
            int index = ViewListCreationOrder.IndexOf(view);
            for (int i = index - 1; i >= 0; i--)
            {
                if (ViewListCreationOrder[i].IsVisible)
                {
                    activateSafely(ViewListCreationOrder[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// With no view on screen the home window is shown: made at start-up (shown once the work
        /// queued before it has run), or shown again after a close hid it.
        /// </summary>
        public void autoShowStartupWindow()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.IsVisible)
                    return;
            }
            HomeWindow.createInstance(!HomeWindow.Exists);
        }

        public static void autoSaveSession(bool bPrompt)
        {
            Module1.hostSaveSession();
        }

        private FrameworkElement m_ZoomModeWindowList;
        private View m_ActiveView;
        private WindowPositioner m_Positioner;
        private int m_DisableCount;
        private CWnd* m_ActiveNativeModalDialog;
        private HWND__* m_ActiveNativeModalHwnd;
        private Window m_CaptionWindow;
    }

    /// <summary>A view's main menu bar.</summary>
    internal class ELRORIAMenu : Menu
    {
    }

    /// <summary>An item of a main, context or popup menu built from an engine menu item.</summary>
    internal unsafe class ELRORIAMenuItem : WinHost.CSharp.ELRORIAMenuItemBase
    {
        /// <summary>
        /// The icon of an engine menu item, small or large: a built-in icon (an "IDB_" resource id or
        /// an icon name) or an icon file. An item with none has no icon in a menu and the missing
        /// icon on a toolbar, so its button still shows.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource createMenuItemBitmapSource(GMenuItem* item, bool bToolbarItem, bool bLarge)
        {
            string bitmap = item->getText(GMenuItemText.Bitmap);
            IconName name;
            if (item->getBitmapType() == BitmapStrType.BST_None || bitmap.Length == 0)
                name = bToolbarItem ? IconName.Missing : null;
            else
                name = MapIDBToResource.LookupIDB(bitmap) ?? new IconName(bitmap);
            return name == null ? null : ImageLoader.LoadByName(name, bLarge ? ImageSize.Large : ImageSize.Small);
        }
    }

    /// <summary>
    /// The small borderless window that follows the mouse while the engine drags something out of
    /// a view; one per drag source, registered on the first move.
    /// </summary>
    internal sealed unsafe class WPFDragWindow : Window
    {
        private static readonly Dictionary<IntPtr, WPFDragWindow> s_Windows = new Dictionary<IntPtr, WPFDragWindow>();

        public WPFDragWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            IsHitTestVisible = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            Opacity = 0.7;
        }

        /// <summary>Moves the source's window to the point (screen pixels), showing it.</summary>
        public static void moveDragWindow(JDropSource* dropSource, tagPOINT pt)
        {
            WPFDragWindow window;
            if (!s_Windows.TryGetValue((IntPtr)dropSource, out window))
            {
                window = new WPFDragWindow();
                s_Windows.Add((IntPtr)dropSource, window);
            }
            int* xy = (int*)&pt;
            window.Left = xy[0] * WindowMgr.DPI_X_Unscale;
            window.Top = xy[1] * WindowMgr.DPI_Y_Unscale;
            if (!window.IsVisible)
                window.Show();
        }

        public static void hideDragWindow(JDropSource* dropSource)
        {
            WPFDragWindow window;
            if (s_Windows.TryGetValue((IntPtr)dropSource, out window))
                window.Hide();
        }

        public static void closeDragWindow(JDropSource* dropSource)
        {
            WPFDragWindow window;
            if (s_Windows.TryGetValue((IntPtr)dropSource, out window))
                window.Close();
        }

        public static void unregisterDragWindow(JDropSource* dropSource)
        {
            s_Windows.Remove((IntPtr)dropSource);
        }
    }

    /// <summary>
    /// The hint shown at the top of a view whose menu is hidden: a line of text, a link to the
    /// preferences and a close button. Closing raises Closing, then Closed.
    /// </summary>
    internal class MenuHintToast : ContentControl
    {
        public static readonly RoutedEvent ClosingEvent = EventManager.RegisterRoutedEvent("Closing", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuHintToast));
        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuHintToast));
        public static readonly RoutedEvent ShowPreferencesEvent = EventManager.RegisterRoutedEvent("ShowPreferences", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MenuHintToast));

        public event RoutedEventHandler Closing
        {
            add { AddHandler(ClosingEvent, value); }
            remove { RemoveHandler(ClosingEvent, value); }
        }

        public event RoutedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }

        public event RoutedEventHandler ShowPreferences
        {
            add { AddHandler(ShowPreferencesEvent, value); }
            remove { RemoveHandler(ShowPreferencesEvent, value); }
        }

        public MenuHintToast(string hint)
        {
            var preferences = new Button { Content = "Preferences...", Margin = new Thickness(8, 0, 0, 0) };
            preferences.Click += (s, e) => RaiseEvent(new RoutedEventArgs(ShowPreferencesEvent, this));
            var close = new Button { Content = "\u2715", Margin = new Thickness(8, 0, 0, 0) };
            close.Click += (s, e) => close_();
            var panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(6, 3, 6, 3) };
            panel.Children.Add(new TextBlock { Text = hint, VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(preferences);
            panel.Children.Add(close);
            Content = panel;
        }

        private void close_()
        {
            RaiseEvent(new RoutedEventArgs(ClosingEvent, this));
            Visibility = Visibility.Collapsed;
            RaiseEvent(new RoutedEventArgs(ClosedEvent, this));
        }
    }
}
