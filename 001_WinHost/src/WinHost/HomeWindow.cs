/*
 * Builds and runs the single home window, which shows a recent-files pane and a window-list pane
 * inside a Telerik RadDocking layout. finishUI calls configure, which creates the two plugin
 * hosts, builds a fresh docking root, and then restores the layout saved at LayoutFilePath or
 * builds the default one. While a layout loads, each restored pane gets its plugin back through
 * its serialization tag, and every later layout change writes the file again. Closing normally
 * becomes a minimize or a hide, and the window's minimize and restore are passed on to all windows
 * through WindowMgr unless m_bInSysCommand marks the change as programmatic. Keyboard focus
 * arriving at the window itself is redirected into one of the two plugin controls.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace WinHost
{
/// <summary>
/// Home window
/// </summary>
internal sealed partial class HomeWindow : View
{
    /// <summary>
    /// Docking root, replaced by createDockingRoot and cleared by deleteDockingRoot; its event
    /// handlers are attached and detached in matching pairs.
    /// </summary>
    private RadDocking m_radDocking;
    /// <summary>
    /// Factory installed on the docking root; loadDefaultLayout and radDocking_CustomElementLoading
    /// both create their pane groups and split containers through it.
    /// </summary>
    private GeneratedDockingItemsFactory m_radFactory;
    /// <summary>
    /// Set when a state change is programmatic, so OnStateChanged skips the minimize/restore
    /// broadcast; OnStateChanged clears it after every state change.
    /// </summary>
    private bool m_bInSysCommand;
    /// <summary>
    /// Re-entrancy guard, because calling Focus() inside onPreviewGotKeyboardFocus raises the same
    /// preview event again.
    /// </summary>
    private bool m_bInPreviewGotFocus;
    /// <summary>
    /// Plugin controls are created once in createPlugins and disposed in OnClosed.
    /// </summary>
    private Control m_RecentFilesControl;
    private Control m_WindowListControl;
    /// <summary>
    /// A host can sit in only one pane at a time; attachPluginToPane checks its Parent before
    /// placing it.
    /// </summary>
    private HomeWindowPluginHost m_RecentFilesHost;
    private HomeWindowPluginHost m_WindowListHost;

    /// <summary>
    /// configure builds the panes and layout before the toolbars are set up, and PendingFinishUI is
    /// cleared just before initComplete runs.
    /// </summary>
    protected sealed override void finishUI()
    {
        configure();
        initToolBars();
        createTaskbarThumbnailToolbar();
        base.PendingFinishUI = false;
        initComplete();
    }
    #region Public Methods/Properties...


    /// <summary>
    /// Creates the window lazily on first access; OnClosed resets s_Instance, so the next access
    /// builds a new window.
    /// </summary>
    public static HomeWindow Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new HomeWindow();
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// With delayed, Show is queued at Background priority so it runs after pending higher-priority
    /// dispatcher work; otherwise the window is made visible and activated at once. Either way
    /// Instance creates the window if needed.
    /// </summary>
    public static HomeWindow createInstance([MarshalAs(UnmanagedType.U1)] bool delayed)
    {
        if (delayed)
        {

            Instance.Dispatcher.BeginInvoke(DispatcherPriority.Background,
            (Action)Instance.Show);
        }
        else
        {
            Instance.Visibility = Visibility.Visible;
            Instance.BringIntoView();
            Instance.Activate();
        }

        return Instance;
    }

    public static HomeWindow createInstance()
    {
        return createInstance(false);
    }

    public sealed override Grid createContentGrid()
    {
        // Drop-enabled content grid; its DataContext is the window, so bindings inside it resolve
        // against HomeWindow.
        DropTargetGrid contentGrid = new DropTargetGrid(true);
        {
            contentGrid.Name = "m_ContentGrid";
            contentGrid.DataContext = this;

            contentGrid.AllowDrop = true;
        }

        // GC.KeepAlive keeps this instance reachable until this point.
        GC.KeepAlive(this);
        return contentGrid;
    }


    /// <summary>
    /// True from the first Instance access until OnClosed; reading it never creates the window.
    /// </summary>
    public static bool Exists
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return s_Instance != null; }
    }


    public override bool SupportsToolBars
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return true; }
    }


    public override bool HasMainMenu
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return true; }
    }


    /// <summary>
    /// Write-only; lets a caller mark the next state change as system-driven, so OnStateChanged
    /// does not broadcast it.
    /// </summary>
    public bool InSysCommand { [param: MarshalAs(UnmanagedType.U1)] set { m_bInSysCommand = value; } }


    protected override AutoHideOverrideModes AutoHideOverride
    {
        get { return AutoHideOverrideModes.NeverAutoHide; }
    }
    #endregion


    #region View Plugin COmmand handling

    /// <summary>
    /// Host file and edit commands are reported as unavailable in this view, while tools commands
    /// are available.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public sealed override bool canExecuteHostFileCommand(int nCmdID)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public sealed override bool canExecuteHostEditCommand(int nCmdID)
    {
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public sealed override bool canExecuteHostToolsCommand(
        int nCmdID)
    {
        return true;
    }
    #endregion


    #region View Cursor behavior

    /// <summary>
    /// Graphics and window cursors are exclusive: choosing one broadcasts it to all windows and
    /// clears the other with CURSOR_NONE.
    /// </summary>
    public sealed override void setGraphicsCursor(CursorEnum c)
    {
        //set the cursor for all windows
        WindowMgr.Instance.broadcastSetGraphTool(c);
        //unset window tools
        WindowMgr.Instance.broadcastSetWindowTool(CursorEnum.CURSOR_NONE);

        GC.KeepAlive(this);
    }

    public sealed override void setWindowCursor(CursorEnum c)
    {
        //set the cursor for all windows
        WindowMgr.Instance.broadcastSetWindowTool(c);
        //unset graphics tools
        WindowMgr.Instance.broadcastSetGraphTool(CursorEnum.CURSOR_NONE);

        GC.KeepAlive(this);
    }
    #endregion


    #region Superclass interface overriding
    public sealed override void setVisibility(Visibility newVis)
    {
        base.setVisibility(newVis);
    }
    #endregion


    #region WPF overrides

    /// <summary>
    /// If this view keeps the application alive, an automated non-batch session quits and shuts
    /// down. Otherwise, unless the application is already closing, the close is cancelled and the
    /// window is minimized (when it is the main window) or hidden. Example: in an interactive,
    /// non-automated session, clicking X only minimizes the main window.
    /// </summary>
    protected sealed override void OnClosing(CancelEventArgs e)
    {
        // A cancel already set by an earlier handler is respected and nothing else is done.
        if (!e.Cancel)
        {
            if (WindowMgr.Instance.isViewKeepingELRORIAAlive(this, WindowMgr.KeepAliveContext.Hide))
            {
                if (WpfApp.Instance.isAutomated() && !Module1.isBatch())
                {
                    WpfApp.Instance.setAutomationFlag(OleFlags.OA_QUIT);
                    WpfApp.Instance.setIsClosing(true);
                    WpfApp.Instance.Shutdown();
                }
            }
            else if ((!WpfApp.Instance.isAutomated() && !WpfApp.Instance.isAutoQuit()) || !Module1.isBatch())
            {
                if (!WpfApp.Instance.isClosing())
                {
                    e.Cancel = true;
                    if (IsMainWindow)
                    {
                        HomeWindow.s_Instance.changeWindowState(WindowState.Minimized);
                    }
                    else
                    {
                        WindowMgr.Instance.hideView(HomeWindow.s_Instance);
                    }
                }
            }
        }

        base.OnClosing(e);
    }

    protected sealed override void OnClosed(EventArgs e)
    {
        // Cleared first, so Exists turns false and a later Instance access builds a new window.
        s_Instance = null;
        // The window list pane unsubscribes from the window manager, the status manager and Idle.
        (m_RecentFilesControl as IDisposable)?.Dispose();
        (m_WindowListControl as IDisposable)?.Dispose();
        base.OnClosed(e);
        // Releases the View's own resources after the base close has finished.
        Dispose();
    }


    /// <summary>
    /// Only Minimized and Normal are passed on to other windows. Maximized triggers no broadcast
    /// but still resets the flag. Example: setStateFromReveal(Minimized) sets the flag, so
    /// minimizeAllWindows is skipped and the flag is then cleared.
    /// </summary>
    protected sealed override void OnStateChanged(EventArgs e)
    {
        if (WindowState == WindowState.Minimized)
        {
            if (!m_bInSysCommand)
            {
                WindowMgr.Instance.minimizeAllWindows();
            }
        }
        else if (WindowState == WindowState.Normal)
        {
            if (!m_bInSysCommand)
            {
                WindowMgr.Instance.restoreAllWindows();
            }
        }
        m_bInSysCommand = false;


        base.OnStateChanged(e);
    }
    #endregion


    #region UI Event Handling

    protected void onLoaded(object sender, RoutedEventArgs e)
    {
        // The recent-files pane takes focus first when the window loads.
        Control focusControl = m_RecentFilesControl;
        if (focusControl != null)
        {
            focusControl.Focus();
        }
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Acts only when the window element itself receives focus, not one of its children. If nothing
    /// was focused in the window's focus scope, focus goes to recent files. If the previously
    /// focused element lies inside recent files, focus goes back there; any other element sends
    /// focus to the window list, and a non-DependencyObject sends it to recent files.
    /// </summary>
    protected void onPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (!m_bInPreviewGotFocus)
        {
            try
            {
                m_bInPreviewGotFocus = true;
                if (e.OriginalSource == sender)
                {
                    IInputElement previous = FocusManager.GetFocusedElement(this);
                    IInputElement focusElement;
                    if (previous == null)
                    {
                        focusElement = m_RecentFilesControl;
                    }
                    else
                    {
                        DependencyObject dep = previous as DependencyObject;
                        if (dep != null)
                        {
                            if (Module1.IsDescendantOf(dep, m_RecentFilesControl))
                            {
                                focusElement = m_RecentFilesControl;
                            }
                            else
                            {
                                focusElement = m_WindowListControl;
                            }
                        }
                        else
                        {
                            focusElement = m_RecentFilesControl;
                        }
                    }
                    if (focusElement != null)
                    {
                        // If Focus fails now, it is retried at Background priority through
                        // delayedSetFocus.
                        if (focusElement.Focus() == false)
                        {
                            Instance.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action<FrameworkElement>)Instance.delayedSetFocus, focusElement);
                        }
                    }
                    // Marking the event handled stops the window itself from keeping focus.
                    e.Handled = true;
                }
            }
            finally
            {
                m_bInPreviewGotFocus = false;
            }
        }
    }

    protected void onViewPluginMenuClick(object sender, RoutedEventArgs args)
    {
        // The menu item's Tag holds the RadPane it controls; each click toggles that pane's
        // IsHidden.
        var menuItem = sender as WinHost.CSharp.ELRORIAMenuItemBase;
        if (menuItem != null)
        {
            RadPane pane = menuItem.Tag as RadPane;
            bool bIsHidden = pane.IsHidden;
            pane.IsHidden = !bIsHidden;
        }
        GC.KeepAlive(this);
    }


    protected void onRevertToFactoryLayout(object sender, RoutedEventArgs args)
    {
        revertToDefaultLayout();
    }


    protected void delayedSetFocus(FrameworkElement focusElement)
    {
        if (focusElement != null)
        {
            focusElement.Focus();

            GC.KeepAlive(this);
        }
    }
    #endregion


    #region DockingConfiguration


    /// <summary>
    /// Plugins are created before the docking root because LoadLayout raises ElementLoaded, which
    /// attaches them. A missing file makes loadSavedLayout return false, and the default layout is
    /// used. A load failure, for which loadSavedLayout has already deleted the file, tears down the
    /// partly loaded root and rebuilds the default layout.
    /// </summary>
    protected void configure()
    {
        createPlugins();
        createDockingRoot();
        try
        {
            if (loadSavedLayout(LayoutFilePath) == false)
            {
                loadDefaultLayout();
            }
        }
        catch (System.Exception /*ex*/)
        {
            // Detaching first frees the hosts from the old panes; otherwise attachPluginToPane
            // would see a Parent and leave the new panes empty.
            detachAllPlugins();
            deleteDockingRoot();
            createDockingRoot();
            loadDefaultLayout();
        }
    }

    protected void createDockingRoot()
    {
        ELRORIARadDocking root = new ELRORIARadDocking();
        m_radDocking = root;
        // Built around the docking's existing GeneratedItemsFactory and installed in its place.
        GeneratedDockingItemsFactory factory = new GeneratedDockingItemsFactory(m_radDocking.GeneratedItemsFactory);
        m_radFactory = factory;
        m_radDocking.GeneratedItemsFactory = factory;
        // Docking drags use Deferred mode, and the root has no document host.
        m_radDocking.DragDropMode = DockingDragDropMode.Deferred;

        m_radDocking.HasDocumentHost = false;

        m_radDocking.CustomElementLoading += new EventHandler<LayoutSerializationCustomLoadingEventArgs>(radDocking_CustomElementLoading);
        m_radDocking.ElementLoaded += new EventHandler<LayoutSerializationEventArgs>(radDocking_ElementLoaded);
        m_radDocking.LayoutChangeEnded += new EventHandler(radDocking_LayoutChangeEnded);
        m_radDocking.PreviewClose += new EventHandler<StateChangeEventArgs>(radDocking_PreviewClose);
        m_radDocking.PaneStateChange += new EventHandler<RadRoutedEventArgs>(radDocking_PaneStateChange);
        m_radDocking.Close += new EventHandler<StateChangeEventArgs>(radDocking_Close);
        // An empty context menu is attached so that onDockingContextMenuOpening has a menu to work
        // with when it opens.
        m_radDocking.ContextMenu = new ContextMenu();
        m_radDocking.ContextMenuOpening += onDockingContextMenuOpening;

        Content = m_radDocking;
    }

    /// <summary>
    /// Removing a new delegate instance works because delegates compare equal by target and method,
    /// so these lines undo the subscriptions made in createDockingRoot.
    /// </summary>
    protected void deleteDockingRoot()
    {
        m_radDocking.CustomElementLoading -= new EventHandler<LayoutSerializationCustomLoadingEventArgs>(radDocking_CustomElementLoading);
        m_radDocking.ElementLoaded -= new EventHandler<LayoutSerializationEventArgs>(radDocking_ElementLoaded);
        m_radDocking.LayoutChangeEnded -= new EventHandler(radDocking_LayoutChangeEnded);
        m_radDocking.PreviewClose -= new EventHandler<StateChangeEventArgs>(radDocking_PreviewClose);
        m_radDocking.PaneStateChange -= new EventHandler<RadRoutedEventArgs>(radDocking_PaneStateChange);
        m_radDocking.Close -= new EventHandler<StateChangeEventArgs>(radDocking_Close);
        m_radDocking.ContextMenuOpening -= onDockingContextMenuOpening;
        m_radDocking = null;
        Content = null;
    }

    /// <summary>
    /// Each plugin control is wrapped once in a host tagged with the serialization tag of the pane
    /// that will show it.
    /// </summary>
    protected void createPlugins()
    {
        RecentFilesControl rfc = new RecentFilesControl();
        m_RecentFilesControl = rfc;
        HomeWindowPluginHost rfh = new HomeWindowPluginHost(rfc, RecentFilesPaneTag);
        m_RecentFilesHost = rfh;

        WindowListControl wlc = new WindowListControl(null, false);
        m_WindowListControl = wlc;
        HomeWindowPluginHost wlh = new HomeWindowPluginHost(wlc, WindowListPaneTag);
        m_WindowListHost = wlh;
    }

    /// <summary>
    /// Returns the visibility of the first pane whose tag matches, or false when there is no
    /// docking root or no matching pane.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool isPluginVisible(string serializationTagToFind)
    {
        if (m_radDocking != null)
        {
            foreach (RadPane pane in m_radDocking.Panes)
            {
                string tag = RadDocking.GetSerializationTag(pane);
                if (tag != null)
                {
                    if (tag == serializationTagToFind)
                    {
                        bool visible = !pane.IsHidden;
                        GC.KeepAlive(this);

                        return visible;
                    }
                }
            }
        }
        GC.KeepAlive(this);

        return false;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    protected sealed override bool canShowHelp()
    {
        return true;
    }



    #region Layout Serialization Methods
    #region Layout configuration methods...

    /// <summary>
    /// File.Create overwrites any earlier file, and write errors are swallowed so a layout change
    /// never throws.
    /// </summary>
    protected void saveLayout(string fileName)
    {
        try
        {
            using (System.IO.FileStream fs = System.IO.File.Create(fileName))
            {
                m_radDocking.SaveLayout(fs);
            }
        }
        catch (System.Exception)
        {
        }
        GC.KeepAlive(this);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool loadSavedLayout(string fileName)
    {
        bool result = false;
        try
        {
            if (System.IO.File.Exists(fileName) == true)
            {
                using (var fs = System.IO.File.Open(fileName, System.IO.FileMode.Open))
                {
                    m_radDocking.LoadLayout(fs);
                }
                result = true;
            }
        }
        catch (System.Exception)
        {
            try
            {
                if (System.IO.File.Exists(fileName) == true)
                {
                    System.IO.File.Delete(fileName);
                }
            }
            catch (System.Exception)
            {
            }
            throw;
        }
        GC.KeepAlive(this);

        return result;
    }

    protected void loadDefaultLayout()
    {
        // The width starts at half of DefaultWidth (260), is replaced by half of Width when that
        // is positive, and finally by half of ActualWidth, which wins. Example: with ActualWidth
        // 800 the left splitter starts at 400.
        double width = DefaultWidth * 0.5;
        if ((Width > 0) && (!double.IsNaN(Width)))
        {
            width = Width * 0.5;
        }
        if ((ActualWidth > 0) && !double.IsNaN(ActualWidth))
        {
            width = ActualWidth * 0.5;
        }
        // Main Vertical Splitter
        RadSplitContainer mainSplitter = new ELRORIARadSplitContainer();
        // Serialization tags name elements in the saved layout; ElementLoaded uses the pane tags
        // to reattach plugins.
        RadDocking.SetSerializationTag(mainSplitter, MainSplitterTag);
        mainSplitter.Orientation = System.Windows.Controls.Orientation.Horizontal;

        // Splitter for left pane group
        // Left side of main vertical splitter
        RadSplitContainer leftSplitter = new ELRORIARadSplitContainer();
        RadDocking.SetSerializationTag(leftSplitter, LeftSplitterTag);
        Size ls = new Size(width, 0);
        DockingPanel.SetInitialSize(leftSplitter, ls);
        Size lrs = new Size(50, 50);
        ProportionalStackPanel.SetRelativeSize(leftSplitter, lrs);
        leftSplitter.Orientation = System.Windows.Controls.Orientation.Vertical;

        // Pane Group for Inner Splitter
        // A pane group has a header and contains one or more panes
        RadPaneGroup fpg = m_radFactory.CreatePaneGroup();

        RadPane rfp = new RadPane();
        // Panes cannot float, so plugins always stay inside this window.
        rfp.CanFloat = false;
        RadDocking.SetSerializationTag(fpg, FilePaneGroupTag);
        RadDocking.SetSerializationTag(rfp, RecentFilesPaneTag);
        attachPluginToPane(rfp, RecentFilesPaneTag);
        Size rfs = new Size(50, 70);
        ProportionalStackPanel.SetRelativeSize(fpg, rfs);
        fpg.Items.Add(rfp);

        RadPaneGroup wpg = m_radFactory.CreatePaneGroup();
        RadPane wlp = new RadPane();
        wlp.CanFloat = false;
        RadDocking.SetSerializationTag(wpg, WindowPaneGroupTag);
        RadDocking.SetSerializationTag(wlp, WindowListPaneTag);
        attachPluginToPane(wlp, WindowListPaneTag);
        Size wls = new Size(50, 50);
        ProportionalStackPanel.SetRelativeSize(wpg, wls);
        wpg.Items.Add(wlp);

        // Populate splitters
        leftSplitter.Items.Add(fpg);
        mainSplitter.Items.Add(leftSplitter);
        mainSplitter.Items.Add(wpg);

        // Install main splitters as our visual content.
        m_radDocking.Items.Clear();
        m_radDocking.Items.Add(mainSplitter);

        GC.KeepAlive(this);
    }
    #endregion


    #region Layout change handlers

    /// <summary>
    /// During LoadLayout each restored pane gets its plugin reattached through the tag it was saved
    /// with.
    /// </summary>
    protected void radDocking_ElementLoaded(object sender, LayoutSerializationEventArgs e)
    {
        RadPane pane = e.AffectedElement as RadPane;
        if (pane != null)
        {
            attachPluginToPane(pane, e.AffectedElementSerializationTag);
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Layout changes, pane state changes and pane closes each rewrite the layout file at once.
    /// </summary>
    protected void radDocking_LayoutChangeEnded(object sender, EventArgs e)
    {
        saveLayout(LayoutFilePath);
    }

    protected void radDocking_PaneStateChange(object sender, RadRoutedEventArgs e)
    {
        saveLayout(LayoutFilePath);
    }

    protected void radDocking_Close(object sender, StateChangeEventArgs e)
    {
        saveLayout(LayoutFilePath);
    }

    #endregion
    #endregion
    #endregion


    #region PlugIn management
    /// <summary>
    /// Panes with other tags get no content but still get the title template. If the matching host
    /// already has a parent, for example a tag that appears twice in a saved layout, the method
    /// returns early and leaves that pane empty, without the title template.
    /// </summary>
    protected void attachPluginToPane(RadPane pane, string serializationTag)
    {
        pane.ContextMenuTemplate = null;
        pane.CanUserPin = false;
        pane.MakeDockable();
        if (serializationTag == RecentFilesPaneTag)
        {
            if (m_RecentFilesHost.Parent != null)
            {
                GC.KeepAlive(this);

                return;
            }
            pane.Content = m_RecentFilesHost;
            pane.DataContext = m_RecentFilesHost;
            pane.Title = m_RecentFilesHost.Caption;
        }
        else if (serializationTag == WindowListPaneTag)
        {
            if (m_WindowListHost.Parent != null)
            {
                GC.KeepAlive(this);

                return;
            }
            pane.Content = m_WindowListHost;
            pane.DataContext = m_WindowListHost;
            pane.Title = m_WindowListHost.Caption;
        }

        pane.TitleTemplate =
            WpfApp.Instance.findResource("PaneTitleTemplate") as DataTemplate;

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Clearing the content releases each host from its pane so it can be attached again under a
    /// new root.
    /// </summary>
    protected void detachAllPlugins()
    {
        foreach (RadPane pane in m_radDocking.Panes)
        {
            pane.Content = null;
        }
        GC.KeepAlive(this);
    }

    #endregion

    #region Layout configuration methods...

    /// <summary>
    /// Rebuilds the docking from scratch and overwrites the layout file, so the next start also
    /// gets the default layout.
    /// </summary>
    public void revertToDefaultLayout()
    {
        detachAllPlugins();
        deleteDockingRoot();
        createDockingRoot();
        loadDefaultLayout();
        saveLayout(LayoutFilePath);
    }

    #endregion


    #region View show/hide animation support routines

    public void setStateFromReveal(WindowState state)
    {
        // The flag is set only when the state really changes, because OnStateChanged, which clears
        // it, runs only on a change; setting it otherwise would suppress the next user-driven
        // broadcast.
        if (WindowState != state)
        {
            m_bInSysCommand = true;
            WindowState = state;
        }
    }
    #endregion


    #region Drag/Drop entry points

    public sealed override void handleDragEnter(DragEventArgs e)
    {
        // Forwards to the host only when the event source is a HomeWindowPluginHost that asks for
        // custom drag calls; HomeWindowPluginHost.wantCustomDragCalls returns false, so the base
        // View handles these events.
        HomeWindowPluginHost host = e.Source as HomeWindowPluginHost;
        if (host != null && host.wantCustomDragCalls())
        {
            host.handleDragEnter(e);
        }
        else
        {
            base.handleDragEnter(e);
        }
    }

    public sealed override void handleDragOver(DragEventArgs e)
    {
        HomeWindowPluginHost host = e.Source as HomeWindowPluginHost;
        if (host != null && host.wantCustomDragCalls())
        {
            host.handleDragOver(e);
        }
        else
        {
            base.handleDragOver(e);
        }
    }

    public sealed override void handleDrop(DragEventArgs e)
    {
        HomeWindowPluginHost host = e.Source as HomeWindowPluginHost;
        if (host != null && host.wantCustomDragCalls())
        {
            host.handleDrop(e);
        }
        else
        {
            base.handleDrop(e);
        }
    }

    public sealed override void handleDragLeave(DragEventArgs e)
    {
        HomeWindowPluginHost host = e.Source as HomeWindowPluginHost;
        if (host != null && host.wantCustomDragCalls())
        {
            host.handleDragLeave(e);
        }
        else
        {
            base.handleDragLeave(e);
        }
    }
    #endregion


    /// <summary>
    /// Turns custom type names stored in a saved layout back into instances from m_radFactory.
    /// Other names are left to the docking, and nothing is done while the factory is null.
    /// </summary>
    public void radDocking_CustomElementLoading(object sender, LayoutSerializationCustomLoadingEventArgs e)
    {
        if (m_radFactory != null)
        {
            String paneGroupTypeName = "ELRORIARadPaneGroup";
            if (e.CustomElementTypeName == paneGroupTypeName)
            {
                e.SetAffectedElement(m_radFactory.CreatePaneGroup());
            }
            else
            {
                String splitterTypeName = "ELRORIARadSplitContainer";
                if (e.CustomElementTypeName == splitterTypeName)
                {
                    e.SetAffectedElement(m_radFactory.CreateSplitContainer());
                }
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// DefaultWidth is used by loadDefaultLayout when neither Width nor ActualWidth is positive.
    /// </summary>
    private static double DefaultWidth = 520d;
    private static double DefaultHeight = 540d;
    private static HomeWindow s_Instance = null;

    #region Layout Serialization Layout Description Enums
    /// <summary>
    /// Serialization identifiers for the outermost splitter and its parts.
    /// </summary>
    public static String MainSplitterTag = "MainSplitter";
    public static String LeftSplitterTag = "LeftSplitter";
    public static String RightSplitterTag = "RightSplitter";

    /// <summary>
    /// Serialization identifiers for the two pane groups in the layout.
    /// </summary>
    public static String FilePaneGroupTag = "FilePaneGroup";
    public static String WindowPaneGroupTag = "WindowPaneGroup";

    /// <summary>
    /// The node serialization tags (names) for our plugins.
    /// </summary>
    public static String RecentFilesPaneTag = "RecentFilesPane";
    public static String WindowListPaneTag = "WindowListPane";

    /// <summary>
    /// Serialization labels for further plugins.
    /// </summary>
    public static String ProjectsPaneTag = "ProjectsPane";
    public static String ProjectPaneGroupTag = "ProjectPaneGroup";
    public static String RecentHelpPaneTag = "RecentHelpPane";
    #endregion
}

} // End of namespace WinHost
