/*
 * Builds and runs the shared frame of a WPF top-level window. The constructor lays out a root grid
 * holding a DockPanel. Its top, bottom, left and right containers receive the main menu and
 * toolbar trays, which are created on demand, and a content grid fills the rest. Setup that
 * depends on derived overrides waits for a Background dispatcher operation,
 * processQueuedInitEvents, which consumes the Pending flags in a fixed order: toolbars, then the
 * main menu, then a visibility change. Child and tool views are tracked in two observable
 * collections, wired through Closed events in both directions so that closing either side detaches
 * it. Preference messages and size changes feed applyAutoHidePref, which collapses dock areas and
 * switches the menu into auto-hide mode, while one shared zoom-mode window list moves between the
 * views' three-column grids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Timers;
using WinHost.CSharp;

namespace WinHost
{
  /// <include file="Window_Doc.xml" path='DocText/NoInherit/*' />
  /// <include file="Window_Doc.xml" path='DocText/Class/*' />
  /// <include file="Window_Doc.xml" path='DocText/Abstract/*' />
  [DebuggerDisplay("{m_ShortTitle}")]
  internal partial class View : Window, IDisposable
  {
    /// <include file="Window_Doc.xml" path='DocText/EvShown_View/*' />
    public static event EventHandler ViewCreated;
    /// <include file="Window_Doc.xml" path='DocText/JoinRaise/*' />
    protected static void raise_ViewCreated(object value0, EventArgs value1)
    {
      // Copying the delegate to a local before the null test means a handler removed on another
      // thread between the test and the call cannot cause a null invocation; the other raise_
      // methods below follow the same pattern.
      EventHandler handler = ViewCreated;
      if (null != handler)
        handler(value0, value1);
    }

    /// <include file="View_Doc.xml" path='DocText/EvShown_View_SelectForArrangeChanged/*' />
    public event EventHandler SelectForArrangeChanged;
    /// <include file="View_Doc.xml" path='DocText/JoinRaise/*' />
    protected void raise_SelectForArrangeChanged(object value0, EventArgs value1)
    {
      EventHandler handler = SelectForArrangeChanged;
      if (null != handler)
        handler(value0, value1);
    }

    /// <include file="Window_Doc.xml" path='DocText/EvShown_View_ParentViewChanged/*' />
    public event EventHandler ParentViewChanged;
    /// <include file="Window_Doc.xml" path='DocText/JoinRaise/*' />
    protected void raise_ParentViewChanged(object value0, EventArgs value1)
    {
      EventHandler handler = ParentViewChanged;
      if (null != handler)
        handler(value0, value1);
    }

    /// <include file="Window_Doc.xml" path='DocText/EvShown_View_ShortTitleChanged/*' />
    public event EventHandler ShortTitleChanged;
    /// <include file="Window_Doc.xml" path='DocText/JoinRaise/*' />
    protected void raise_ShortTitleChanged(object value0, EventArgs value1)
    {
      EventHandler handler = ShortTitleChanged;
      if (null != handler)
        handler(value0, value1);
    }

    /// <include file="Window_Doc.xml" path='DocText/EvShown_View_IconChanged/*' />
    public event EventHandler IconChanged;
    /// <include file="Window_Doc.xml" path='DocText/JoinRaise/*' />
    protected void raise_IconChanged(object value0, EventArgs value1)
    {
      EventHandler handler = IconChanged;
      if (null != handler)
        handler(value0, value1);
    }

    /// <include file="Window_Doc.xml" path='DocText/Constructor/*' />
    /// <param name='isBorderless'>If True, the window will not have a non-client area.</param>
    public unsafe View(bool isBorderless)
    {
      // Every field is set explicitly here, and both the window tool and the graph tool start as
      // kScriptProcessing until setWindowTool or setGraphTool changes them.
      m_bInOnClosing = false;
      m_TBTrayLeft = null;
      m_TBTrayTop = null;
      m_TBTrayRight = null;
      m_TBTrayBottom = null;
      m_HandleEraseBackground = true;
      m_WindowTool = CursorEnum.kScriptProcessing;
      m_GraphTool = CursorEnum.kScriptProcessing;
      m_pDropHighlightWindow = null;
      m_bExtendedDrag = false;
      m_InitDispatcherOperation = null;
      m_bAssureOnScreenRecursionGuard = false;
      m_hWnd = IntPtr.Zero;
      m_bInitCompleteCalled = false;
      m_bInstanceCommandBindingsInitialized = false;
      m_ParentView = null;
      m_NeedsThumbnailUpdate = false;
      m_ChildNeedsThumbnailUpdate = false;
      m_bShowInWindowList = true;
      m_bToolBarsInitialized = false;
      m_bInAutoHideMode = false;
      m_bIsFloating = false;
      // Theme: Set up window background (shows through layer gaps)
      this.SetResourceReference(Control.BackgroundProperty, "BaseLayerBrush");

      // IsBorderless must be set before the layout below is built, because it chooses between the
      // docked-panel layout and the shadowed borderless layout. Later methods such as
      // initToolBars, applyAutoHidePref and deleteMainMenu use dock containers that only the
      // bordered layout creates.
      this.IsBorderless = isBorderless;

      // Gives the window its own name scope, so names registered on elements inside it resolve
      // within this window.
      NameScope.SetNameScope(this, new NameScope());
      AutoMaximized = false;

      // TimeStamp starts at the construction time in UTC; callers may overwrite it through the
      // property.
      DateTime now = DateTime.UtcNow;
      TimeStamp = now;
      m_ChildViews = new ObservableCollection<View>();
      SavePositionOnly = false;

      // m_VisibleChildViewSource wraps m_ChildViews with onVisibleChildViewFilter and exposes only
      // children whose Visibility is Visible. The filter reads a property the collection view does
      // not watch, so onIsVisibleChanged refreshes the parent's view whenever a child's visibility
      // changes.
      m_VisibleChildViewSource = new CollectionViewSource();
      m_VisibleChildViewSource.Source = m_ChildViews;
      m_VisibleChildViewSource.Filter += new System.Windows.Data.FilterEventHandler(onVisibleChildViewFilter);
      // Changes to the filtered view, not to the raw collection, are forwarded to the virtual
      // onVisChildViewCollChanged through onVisChildViewCollChangedIntl.
      m_VisibleChildViewSource.View.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(onVisChildViewCollChangedIntl);

      m_ToolChildViews = new ObservableCollection<View>();
      m_RootGrid = new Grid();
      m_RootGrid.Name = "m_RootGrid";
      // Theme: Remove direct background - now set via style on window chrome
      base.Content = m_RootGrid;

      // Display text formatting together with layout rounding snaps text and element edges to
      // whole device pixels.
      this.SetValue(TextOptions.TextFormattingModeProperty,
        TextFormattingMode.Display);
      this.UseLayoutRounding = true;

      m_MainDock = new DockPanel();
      m_MainDock.LastChildFill = true;
      m_MainDock.Name = "m_MainDock";
      m_RootGrid.Children.Add(m_MainDock);
      // Bordered layout: DockPanel docks children in the order they are added, so the top and
      // bottom stack panels span the full width and the left and right grids fit between them.
      // m_ContentGrid is added last and fills the remaining area because LastChildFill is true.
      if (false == this.IsBorderless)
      {
        m_RootGrid.SetResourceReference(Panel.BackgroundProperty, "BaseLayerBrush");

        m_DockTopStackPanel = new StackPanel();
        m_DockTopStackPanel.Orientation = Orientation.Vertical;
        m_DockTopStackPanel.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        DockPanel.SetDock(m_DockTopStackPanel, Dock.Top);
        m_MainDock.Children.Add(m_DockTopStackPanel);
        m_DockTopStackPanel.Name = "m_DockTopStackPanel";

        m_DockBottomStackPanel = new StackPanel();
        m_DockBottomStackPanel.Orientation = Orientation.Vertical;
        DockPanel.SetDock(m_DockBottomStackPanel, Dock.Bottom);
        m_MainDock.Children.Add(m_DockBottomStackPanel);
        m_DockBottomStackPanel.Name = "m_DockBottomStackPanel";

        m_DockLeftGrid = new Grid();
        DockPanel.SetDock(m_DockLeftGrid, Dock.Left);
        m_MainDock.Children.Add(m_DockLeftGrid);
        m_DockLeftGrid.Name = "m_DockLeftGrid";

        m_DockRightGrid = new Grid();
        DockPanel.SetDock(m_DockRightGrid, Dock.Right);
        m_MainDock.Children.Add(m_DockRightGrid);
        m_DockRightGrid.Name = "m_DockRightGrid";
      }
      else
      {
        // Borderless layout: instead of dock containers, two empty rectangles reserve strips at
        // the right and bottom edges, the side where a DropShadowEffect with its default direction
        // casts its shadow. The strips are 4 units wide, or 1 when the window is opaque and
        // IsElroriaLanguageBlockSpecial holds for the result of qzg().
        int nRightWidth = 4;
        if (false == this.AllowsTransparency)
        {
          Module1.elroriaApp();
          if (Module1.IsElroriaLanguageBlockSpecial(Module1.qzg()))
            nRightWidth = 1;
        }
        Rectangle rightRect = new Rectangle();
        // One value sizes both strips, so the right strip's width and the bottom strip's height
        // always match.
        double rectSizeSetter = nRightWidth; rightRect.Width = rectSizeSetter;
        DockPanel.SetDock(rightRect, Dock.Right);
        m_MainDock.Children.Add(rightRect);
        Rectangle bottomRect = new Rectangle();
        bottomRect.Height = rectSizeSetter;
        DockPanel.SetDock(bottomRect, Dock.Bottom);
        m_MainDock.Children.Add(bottomRect);

        DropShadowEffect shadowEffect = new DropShadowEffect();
        shadowEffect.Opacity = 0.4;
        m_MainDock.Effect = shadowEffect;
      }
      // createContentGrid is virtual and is called from this constructor, so an override runs
      // before the derived class's own constructor body and must not depend on state that
      // constructor sets.
      m_ContentGrid = createContentGrid();
      m_MainDock.Children.Add(m_ContentGrid);

      if (false == this.IsBorderless)
      {
        // Height of the auto-hide menu strip is 10 by default, or the AutoHideMenuHeight setting
        // parsed as an invariant integer and clamped to 0..20. For example, "35" gives 20, "-3"
        // gives 0, and a non-numeric value such as "abc" leaves 10.
        double height = 10;
        string sHeight = Global.get_AppSettings("AutoHideMenuHeight");
        if (false == String.IsNullOrEmpty(sHeight))
        {
          int nHeight = 0;
          if (Int32.TryParse(sHeight, NumberStyles.Integer, CultureInfo.InvariantCulture, out nHeight))
          {
            height = nHeight;
            if (height < 0)
              height = 0;
            else if (height > 20)
              height = 20;
          }
        }

        // The strip and the animator hold references to each other. The animator starts collapsed,
        // shows at once (zero duration) and hides over 15 ms with an opacity animation.
        DropShadowEffect autohideEffect = new DropShadowEffect();
        autohideEffect.Opacity = 0.2; autohideEffect.ShadowDepth = 1;
        m_MenuAutoHideStrip = new MenuAutoHideStrip();
        m_MenuAutoHideStrip.Height = height;
        m_MenuAutoHideStrip.Name = "m_MenuAutoHideStrip";
        DockPanel.SetDock(m_MenuAutoHideStrip, Dock.Top);
        m_MenuAutoHideStrip.Margin = new System.Windows.Thickness(0, 0, 0, 1);
        m_MenuAutoHideStrip.Effect = autohideEffect;

        m_MenuAnimator = new MenuAnimator();
        m_MenuAnimator.ShowDuration = new Duration(new TimeSpan(0L));
        m_MenuAnimator.HideDuration = new Duration(new TimeSpan(0, 0, 0, 0, 15));
        m_MenuAnimator.IsExpanded = false;
        m_MenuAnimator.OpacityAnimation = true;
        m_MenuAnimator.SnapsToDevicePixels = true;
        m_MenuAnimator.VerticalAlignment = System.Windows.VerticalAlignment.Top;
        m_MenuAnimator.Name = "m_MenuAnimator";
        m_MenuAnimator.SetResourceReference(MenuAnimator.BackgroundProperty, "BaseLayerBrush");
        Grid.SetRow(m_MenuAnimator, 0);
        Grid.SetRowSpan(m_MenuAnimator, 2); // 2 rows. One for the thin vertical strip. Another for the expanded panel.
        Panel.SetZIndex(m_MenuAnimator, 9999); // Make sure this MenuAnimator panel is above the other content.

        m_MenuAnimator.AutoHideStrip = m_MenuAutoHideStrip;
        m_MenuAutoHideStrip.MenuAnimator = m_MenuAnimator;
        // The strip tops the dock and shows only in auto-hide mode; the animator lies over the
        // top of the window and takes the menu and top toolbars in that mode
        // (updateAutoHideMenuVisuals).
        m_MenuAutoHideStrip.Visibility = Visibility.Collapsed;
        m_MainDock.Children.Insert(0, m_MenuAutoHideStrip);
        m_RootGrid.Children.Add(m_MenuAnimator);
      }
      else
      {
        // Borderless views clear the content grid's background, so whatever lies beneath the grid
        // shows through.
        m_ContentGrid.Background = null;
      }

      // m_ZoomModeGrid has no columns until createZoomModeSplitter adds them.
      m_ZoomModeGrid = new Grid();
      this.Loaded += new RoutedEventHandler(OnLoaded);
      this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(onIsVisibleChanged);

      // First time customizations.
      PendingVisibility = Visibility.Visible;
      // Deferred setup: PendingFinishUI makes the queued Background operation call finishUI.
      // finishUI builds toolbars through virtual members such as SupportsToolBars, which a derived
      // view can only answer correctly once its constructor has finished. PendingVisibility is
      // primed to Visible but takes effect only if PendingVisChange is later set, as
      // bringViewToTop does.
      PendingFinishUI = true;
      queueInitEvent();
      AllowDrop = false;
    }

    /// <include file="Window_Doc.xml" path='DocText/createContentGrid/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual public Grid createContentGrid()
    {
      // DataContext is the view itself, so bindings inside the content resolve against View
      // properties. AllowDrop lets the grid receive drag events, while the window itself ends the
      // constructor with AllowDrop false.
      DropTargetGrid contentGrid = new DropTargetGrid(false);
      contentGrid.Name = "m_ContentGrid";
      contentGrid.DataContext = this;
      contentGrid.AllowDrop = true;
      // GC.KeepAlive(this), here and throughout, keeps the view reachable up to that point and
      // does nothing else.
      GC.KeepAlive(this);
      return contentGrid;
    }

    /// <include file="Window_Doc.xml" path='DocText/CleanupMember/*' />
    private void cleanup()
    {
      // Unhooks every handler this view attached to its own parts and to its parent, then disposes
      // the helpers it owns. Removing with a newly created delegate works because delegates
      // compare equal when their target and method match.
      this.removeCommandBindings();
      if (m_MenuHintToast != null)
      {
        m_MenuHintToast.Closing -= onMenuHintToastClosing;
        m_MenuHintToast.Closed -= onMenuHintToastClosed;
        m_MenuHintToast.ShowPreferences -= onMenuHintShowPreferences;
      }
      if (m_DockTopStackPanel != null)
        m_DockTopStackPanel.MouseRightButtonUp -= onDockAreaContextMenu;
      if (m_DockLeftGrid != null)
        m_DockLeftGrid.MouseRightButtonUp -= onDockAreaContextMenu;
      if (m_DockRightGrid != null)
        m_DockRightGrid.MouseRightButtonUp -= onDockAreaContextMenu;
      if (null != m_ZoomModeSplitter)
      {
        m_ZoomModeSplitter.DragCompleted -= new System.Windows.Controls.Primitives.DragCompletedEventHandler(onZoomModeSplitterDragCompleted);
      }

      m_VisibleChildViewSource.View.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(onVisChildViewCollChangedIntl);
      this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(onIsVisibleChanged);
      this.Loaded -= new RoutedEventHandler(OnLoaded);
      this.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(onIsVisibleChanged);

      // Closes any drag highlight window still open; the call does nothing when none exists.
      closeDragFeedbackWindow();

      // Only the Closed subscription on the parent is dropped here; the ParentView field keeps its
      // value.
      if (m_ParentView != null)
        m_ParentView.Closed -= new EventHandler(onParentViewClosed);
      if (m_LoseFocusTimer != null)
        m_LoseFocusTimer.Dispose();

      if (null != m_MenuAnimator)
        m_MenuAnimator.Dispose();
      if (null != m_MenuAutoHideStrip)
        m_MenuAutoHideStrip.Dispose();
      // The content grid is disposed only if it implements IDisposable; otherwise the as-cast
      // yields null and the step is skipped.
      IDisposable contentGridDisposable = m_ContentGrid as IDisposable;
      if (null != contentGridDisposable)
        contentGridDisposable.Dispose();
      if (null != m_ToolBarMgr)
        m_ToolBarMgr.Dispose();
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/TimeStamp/*' />
    /// <include file="Window_Doc.xml" path='DocText/Property/*' />
    public DateTime TimeStamp
    {
      get { return m_TimeStamp; }
      set { m_TimeStamp = value; }
    }

    /// <include file="Window_Doc.xml" path='DocText/IsClosed/*' />
    /// <include file="Window_Doc.xml" path='DocText/Property/*' />
    public bool IsClosed
    {
      get { return m_bIsClosed; }
      set { m_bIsClosed = value; }
    }

    /// <include file="View_Doc.xml" path='DocText/InOnClosing/*' />
    public virtual bool InOnClosing
    {
      get
      {
        return m_bInOnClosing;
      }
    }

    /// <include file="View_Doc.xml" path='DocText/IsClosePending/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isClosePending()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/CloseCleanup/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void closeCleanup()
    {
      // Base close cleanup only persists window state, so an override that skips the base call
      // also skips saving the position.
      saveWindowState();
    }

    /// <include file="Window_Doc.xml" path='DocText/IsViewClosing/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isViewClosing()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/GetCloseAllOfSameTypeText/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe bool getCloseAllOfSameTypeText(JString* pCloseAllOfSameTypeText)
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/KeepsELRORIAAlive_View/*' />
    public virtual bool KeepsELRORIAAlive
    {
      get { return m_bKeepsELRORIAAlive; }
      set { m_bKeepsELRORIAAlive = value; }
    }

    /// <include file="View_Doc.xml" path='DocText/IsMainWindow/*' />
    public bool IsMainWindow
    {
      get { return m_bIsMainWindow; }
      set { m_bIsMainWindow = value; }
    }

    /// <include file="Window_Doc.xml" path='DocText/ClearMainWindow/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static void clearMainWindow(View currMain)
    {
      // The static s_MainWindowSet flag is cleared even when currMain is null; a non-null view
      // also loses IsMainWindow and has its taskbar preference applied again.
      if (null != currMain)
      {
        currMain.IsMainWindow = false;
        currMain.applyShowInTaskbarPref();
      }
      s_MainWindowSet = false;
    }

    /// <include file="Window_Doc.xml" path='DocText/GetHWND/*' />
    public unsafe HWND__* getHWND()
    {
      // Making sure the window HWND isn't created from a non-UI thread.
      if (IntPtr.Zero == m_hWnd && Module1.isMainThread())
        m_hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
      // WindowInteropHelper.Handle is IntPtr.Zero until the window's native source exists, so the
      // lookup repeats on later main-thread calls until a handle is cached. Callers before then,
      // or on other threads before caching, get a null pointer. The KeepAlive holds the window
      // reachable until the raw handle is returned.
      GC.KeepAlive(this);
      return (HWND__*)m_hWnd;
    }

    /// <include file="Window_Doc.xml" path='DocText/GetActiveView/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static View getActiveView()
    {
      View v = null;
      // Returns null when WindowMgr reports no active window or when the active window is not a
      // View.
      Window window = WindowMgr.Instance.getActiveWindow();
      if (window is View)
        v = window as View;
      return v;
    }

    /// <include file="Window_Doc.xml" path='DocText/FromUIElement/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static View fromUIElement(DependencyObject childElem)
    {
      // Window.GetWindow walks up to the window hosting childElem; the result is null when the
      // element is not in a window or that window is not a View.
      return GetWindow(childElem) as View;
    }

    /// <include file="Window_Doc.xml" path='DocText/GetWindowClass/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe JWindowClass* getWindowClass()
    {
      return null;
    }

    /// <include file="Window_Doc.xml" path='DocText/IsBorderless/*' />
    public bool IsBorderless { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/IsEditorView/*' />
    public unsafe bool IsEditorView
    {
      get
      {
        // A view counts as an editor when Module1.isScriptWindowClass accepts its window class;
        // the base getWindowClass returns null.
        bool isEditorView = Module1.isScriptWindowClass(getWindowClass());
        GC.KeepAlive(this);
        return isEditorView;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/IsCurrentDataTableView/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool IsCurrentDataTableView
    {
      get { return false; }
    }

    /// <include file="Window_Doc.xml" path='DocText/IsModal/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isModal()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/IsModalDialog/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isModalDialog()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/IsStarter/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isStarter()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/IsToolWindow/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isToolWindow()
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/IsStandaloneToolWindow/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isStandaloneToolWindow()
    {
      return false;
    }

    /// <include file="View_Doc.xml" path='DocText/IsParentedToolWindow/*' />
    public virtual bool isParentedToolWindow()
    {
      return false;
    }

    /// <include file="View_Doc.xml" path='DocText/GetDocument/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual Document getDocument()
    {
      return null;
    }

    /// <include file="View_Doc.xml" path='DocText/DoSetFocus/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void doSetFocus()
    {
      this.Focus();
    }
    /// <include file="Window_Doc.xml" path='DocText/DoActivate/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void doActivate(bool bCharsEdited)
    {
    }

    /// <include file="View_Doc.xml" path='DocText/SuspendTopmost/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe void suspendTopmost(HWND__* hWndToAvoid)
    {
    }
    /// <include file="View_Doc.xml" path='DocText/RestoreTopmost/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void restoreTopmost()
    {
    }

    /// <include file="View_Doc.xml" path='DocText/ChangeVisibility/*' />
    public virtual void changeVisibility(Visibility newVis)
    {
      // Only Visible and Hidden act here, so Collapsed neither shows nor hides the window, yet
      // PendingVisChange is cleared for any value and the request is consumed.
      if (Visibility.Visible == newVis)
        this.Show();
      else if (Visibility.Hidden == newVis)
        Hide();
      PendingVisChange = false;
    }

    /// <include file="View_Doc.xml" path='DocText/ShowInWindowList/*' />
    public bool ShowInWindowList
    {
      get
      {
        return m_bShowInWindowList;
      }
      set
      {
        m_bShowInWindowList = value;
      }
    }

    /// <include file="View_Doc.xml" path='DocText/ContentOfView/*' />
    /// <include file="View_Doc.xml" path='DocText/ThemeLayerEvaluated/*' />
    public new object Content
    {
      // Because this hides Window.Content with new, code that holds the view as a Window still
      // reaches the root grid rather than this property.
      get
      {
        UIElement viewContent = null;
        // The view's content is the first child of m_ContentGrid, or null when the grid is empty.
        // Setting clears every child first, so other elements added to the grid are dropped too,
        // and null leaves the grid empty.
        if (m_ContentGrid.Children.Count > 0)
          viewContent = m_ContentGrid.Children[0];
        GC.KeepAlive(this);
        return viewContent;
      }
      set
      {
        m_ContentGrid.Children.Clear();
        if (null != value)
          m_ContentGrid.Children.Add((UIElement)value);
        GC.KeepAlive(this);
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/GetClientPanel/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual Grid getClientPanel()
    {
      return null;
    }

    /// <include file="Window_Doc.xml" path='DocText/PendingFinishUI/*' />
    /// <include file="Window_Doc.xml" path='DocText/Bitfield/*' />
    public bool PendingFinishUI { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/PendingCreateMainMenu/*' />
    /// <include file="Window_Doc.xml" path='DocText/Bitfield/*' />
    public bool PendingCreateMainMenu { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/PendingInitEvent/*' />
    /// <include file="Window_Doc.xml" path='DocText/Bitfield/*' />
    public bool PendingInitEvent { get; set; }

    /// <include file="View_Doc.xml" path='DocText/PendingMeasure/*' />
    /// <include file="View_Doc.xml" path='DocText/Bitfield/*' />
    public bool PendingMeasure { get; set; }

    /// <include file="View_Doc.xml" path='DocText/PendingBringToTop/*' />
    public int PendingBringToTop { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/PendingVisChange/*' />
    /// <include file="Window_Doc.xml" path='DocText/Bitfield/*' />
    public bool PendingVisChange { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/PendingVisibility/*' />
    public Visibility PendingVisibility { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/HasPendingEvents/*' />
    public bool HasPendingEvents
    {
      get
      {
        // A closing view reports no pending work. PendingBringToTop counts queued bringViewToTop
        // calls, so any value above zero counts; PendingCreateMainMenu and PendingInitEvent are
        // not part of this test.
        if (isViewClosing())
          return false;
        return PendingVisChange || PendingFinishUI || PendingMeasure || PendingBringToTop > 0;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/QueueCreateMainMenu/*' />
    public void queueCreateMainMenu()
    {
      // The flag is set before queueing. If an init operation is already queued, queueInitEvent
      // does nothing, and the existing operation picks up the flag when it runs.
      PendingCreateMainMenu = true;
      queueInitEvent();
    }

    /// <include file="View_Doc.xml" path='DocText/IsUIFinished/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isUIFinished()
    {
      return true;
    }

    /// <include file="Window_Doc.xml" path='DocText/ChildViews_View/*' />
    public ObservableCollection<View> ChildViews
    {
      get { return m_ChildViews; }
    }

    /// <include file="Window_Doc.xml" path='DocText/VisibleChildViews/*' />
    public System.Windows.Data.CollectionViewSource VisibleChildViewSource
    {
      get { return m_VisibleChildViewSource; }
    }

    /// <include file="Window_Doc.xml" path='DocText/ToolChildViews/*' />
    public ObservableCollection<View> ToolChildViews
    {
      get { return m_ToolChildViews; }
    }

    /// <include file="Window_Doc.xml" path='DocText/AddChildView/*' />
    public void addChildView(View childView)
    {
      // The child's Closed event is hooked so that onChildViewClosed removes the child again.
      // Setting ParentView in turn hooks this view's Closed event, so the child is reparented when
      // this view closes.
      childView.Closed += new EventHandler(onChildViewClosed);
      childView.ParentView = this;
      m_ChildViews.Add(childView);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/AddToolChildView/*' />
    public unsafe void addToolChildView(View childView)
    {
      childView.Closed += new EventHandler(onChildViewClosed);
      childView.ParentView = this;
      // Borderless tool children get the Closed and ParentView wiring but are not added to
      // m_ToolChildViews. When one closes, onChildViewClosed finds it in neither collection and
      // only unhooks the handler.
      if (childView.IsBorderless)
      {
        GC.KeepAlive(this);
      }
      else
      {
        childView.Topmost = false;
        // Preference 137 (0x89, the value that onPrefChange sends to applyShowInTaskbarPref) at 0
        // gives the tool window a taskbar button; any other value takes it away.
        childView.ShowInTaskbar = 0 == Module1.pref(137, 0);
        childView.WindowStyle = WindowStyle.SingleBorderWindow;
        // SetWindowPos is applied only when the child already has a native handle; before that,
        // getHWND yields null and the call is skipped.
        IntPtr hwnd = (IntPtr)childView.getHWND();
        if (IntPtr.Zero != hwnd)
          Module1.SetWindowPos((HWND__*)hwnd, (HWND__*)IntPtr.Zero, 0, 0, 0, 0, 0x3F);
        childView.InvalidateMeasure();
        m_ToolChildViews.Add(childView);
        GC.KeepAlive(this);
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/ReparentAllChildViews/*' />
    public void reparentAllChildViews()
    {
      // Each collection is detached in two passes: children are first collected while enumerating
      // and then removed, because removing from an ObservableCollection during enumeration
      // invalidates the enumerator. Clearing ParentView drops each child's hook on this view's
      // Closed event before WindowMgr is asked to find the child a new parent.
      List<View> removedChildViews = new List<View>();
      IEnumerator<View> childViewIter = m_ChildViews.GetEnumerator();
      while (childViewIter.MoveNext())
      {
        View grandchildView = childViewIter.Current;
        grandchildView.ParentView = null;
        WindowMgr.Instance.queueAssignViewToParent(grandchildView);
        removedChildViews.Add(grandchildView);
      }
      foreach (View grandchildView in removedChildViews)
        m_ChildViews.Remove(grandchildView);
      // Handle the tool windows now.
      removedChildViews.Clear();
      // The same two-pass detach is repeated for tool children, reusing the cleared list.
      childViewIter = m_ToolChildViews.GetEnumerator();
      while (childViewIter.MoveNext())
      {
        View grandchildView = childViewIter.Current;
        grandchildView.ParentView = null;
        WindowMgr.Instance.queueAssignViewToParent(grandchildView);
        removedChildViews.Add(grandchildView);
      }
      foreach (View grandchildView in removedChildViews)
        m_ToolChildViews.Remove(grandchildView);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/IsFloating/*' />
    public bool IsFloating
    {
      get { return m_bIsFloating; }
      set
      {
        // Only parented tool windows honour the setter, and only on an actual change. The parent
        // then recomputes the owner through setToolChildOwner, which needs ParentView to be set.
        if (isParentedToolWindow() && m_bIsFloating != value)
        {
          m_bIsFloating = value;
          ParentView.setToolChildOwner(this);
        }
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/SetParentView/*' />
    /// <include file="Window_Doc.xml" path='DocText/GetParentView/*' />
    public View ParentView
    {
      set
      {
        // Switching parents moves the Closed subscription from the old parent to the new one, so
        // only the current parent's closing triggers onParentViewClosed. onParentViewChanged runs
        // even when the same parent is assigned again.
        if (m_ParentView != null)
          m_ParentView.Closed -= new EventHandler(onParentViewClosed);
        m_ParentView = value;
        if (null != value)
          value.Closed += new EventHandler(onParentViewClosed);
        onParentViewChanged(m_ParentView);
      }
      get { return m_ParentView; }
    }

    /// <include file="Window_Doc.xml" path='DocText/SetNeedsThumbnailUpdate/*' />
    /// <include file="Window_Doc.xml" path='DocText/GetNeedsThumbnailUpdate/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public bool NeedsThumbnailUpdate
    {
      get
      {
        return m_NeedsThumbnailUpdate;
      }
      set
      {
        // A view with no parent is never flagged; setting true on it stores false. Idle processing
        // is queued only when WindowMgr reports no dirty thumbnails yet, so a burst of updates
        // requests one idle pass. The parent is flagged as well, and its flag is never cleared
        // here.
        if (value && (null != ParentView))
        {
          if (!WindowMgr.Instance.areViewThumbnailsDirty())
            WpfApp.Instance.queueIdleTimeProcessing();
          m_NeedsThumbnailUpdate = true;
          ParentView.ChildNeedsThumbnailUpdate = true;
        }
        else
          m_NeedsThumbnailUpdate = false;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/SetChildNeedsThumbnailUpdate/*' />
    /// <include file="Window_Doc.xml" path='DocText/GetChildNeedsThumbnailUpdate/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public bool ChildNeedsThumbnailUpdate
    {
      get
      {
        return m_ChildNeedsThumbnailUpdate;
      }
      set
      {
        m_ChildNeedsThumbnailUpdate = value;
      }
    }

    /// <include file="View_Doc.xml" path='DocText/ShortTitle/*' />
    public string ShortTitle
    {
      get { return m_ShortTitle; }
      set
      {
        // ShortTitleChanged fires on every assignment, including one that leaves the value
        // unchanged.
        m_ShortTitle = value;
        raise_ShortTitleChanged(this, EventArgs.Empty);
      }
    }

    /// <include file="View_Doc.xml" path='DocText/Title/*' />
    public new string Title
    {
      // Title hides Window.Title with new; setting it sets both the native caption and the short
      // title that the window list and menus show.
      get { return ShortTitle; }
      set { base.Title = value; ShortTitle = value; }
    }

    /// <include file="View_Doc.xml" path='DocText/SupportsToolBars/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool SupportsToolBars
    {
      get { return false; }
    }

    /// <include file="View_Doc.xml" path='DocText/SupportsStatusBar/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool SupportsStatusBar
    {
      get { return false; }
    }

    /// <include file="View_Doc.xml" path='DocText/HasMainMenu/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool HasMainMenu
    {
      get { return false; }
    }

    /// <include file="View_Doc.xml" path='DocText/GetSuppressMenu/*' />
    /// <include file="View_Doc.xml" path='DocText/SetSuppressMenu/*' />
    public bool SuppressMenu { get; set; }

    /// <include file="View_Doc.xml" path='DocText/GetSuppressToolbars/*' />
    /// <include file="View_Doc.xml" path='DocText/SetSuppressToolbars/*' />
    public bool SuppressToolbars { get; set; }

    /// <include file="View_Doc.xml" path='DocText/GetSuppressAutoHide/*' />
    /// <include file="View_Doc.xml" path='DocText/SetSuppressAutoHide/*' />
    public bool SuppressAutoHide { get; set; }

    /// <include file="View_Doc.xml" path='DocText/GetShowThumbnailPanel/*' />
    /// <include file="View_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool ShowThumbnailPanel
    {
      get
      {
        return false;
      }
      set
      {
      }
    }

    /// <include file="View_Doc.xml" path='DocText/UpdateChildThumbnails/*' />
    /// <include file="View_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual int updateChildThumbnails()
    {
      return 0;
    }

    /// <include file="View_Doc.xml" path='DocText/RecreateMenuAndToolbars/*' />
    public void recreateMenuAndToolbars()
    {
      // Views that support a main menu but have not built one yet are skipped, which leaves first
      // creation to the queued path; views without main-menu support always pass.
      if (!HasMainMenu || null != m_MainMenu)
      {
        recreateMainMenu();
        recreateToolbars();
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/RecreateToolbars/*' />
    public void recreateToolbars()
    {
      if (SupportsToolBars)
      {
        // Toolbars are destroyed through the manager and rebuilt; initToolBars does not attach the
        // dock context-menu handlers a second time.
        getToolBarMgr().destroyAllToolBars();
        initToolBars();
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/RecreateMainMenu/*' />
    public void recreateMainMenu()
    {
      if (!HasMainMenu || null != m_MainMenu)
      {
        // Deleting first means WindowMgr.updateMainMenu starts with m_MainMenu and m_MainMenuRoot
        // both null.
        deleteMainMenu();
        WindowMgr.Instance.updateMainMenu(this);
      }
    }

    /// <include file="View_Doc.xml" path='DocText/DeleteMainMenu/*' />
    public void deleteMainMenu()
    {
      if (null != m_MainMenu)
      {
        // Handlers are removed before the menu leaves the top panel and is disposed, so the
        // disposed menu raises nothing into this view.
        m_MainMenu.PreviewGotKeyboardFocus -= onMainMenu_PreviewGotKeyboardFocus;
        m_MainMenu.PreviewLostKeyboardFocus -= onMainMenu_PreviewLostKeyboardFocus;
        ((Panel)m_MainMenu.Parent).Children.Remove(m_MainMenu);
        IDisposable mainMenuDisposable = m_MainMenu as IDisposable;
        if (null != mainMenuDisposable)
          mainMenuDisposable.Dispose();
        m_MainMenu = null;
      }
      if (null != m_MainMenuRoot)
      {
        IDisposable rootDisposable = m_MainMenuRoot;
        if (null != rootDisposable)
          rootDisposable.Dispose();
        m_MainMenuRoot = null;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/ShowToolBars/*' />
    /// <param name='bShow'>Whether or not to show the toolbars.</param>
    public void showToolBars(bool bShow)
    {
      // Only holders that exist are touched. Collapsed removes the trays from layout rather than
      // only hiding them.
      if (bShow)
      {
        if (null != m_TBTrayHolderLeft)
          m_TBTrayHolderLeft.Visibility = Visibility.Visible;
        if (null != m_TBTrayHolderTop)
          m_TBTrayHolderTop.Visibility = Visibility.Visible;
        if (null != m_TBTrayHolderRight)
          m_TBTrayHolderRight.Visibility = Visibility.Visible;
        if (null != m_TBTrayHolderBottom)
          m_TBTrayHolderBottom.Visibility = Visibility.Visible;
      }
      else
      {
        if (null != m_TBTrayHolderLeft)
          m_TBTrayHolderLeft.Visibility = Visibility.Collapsed;
        if (null != m_TBTrayHolderTop)
          m_TBTrayHolderTop.Visibility = Visibility.Collapsed;
        if (null != m_TBTrayHolderRight)
          m_TBTrayHolderRight.Visibility = Visibility.Collapsed;
        if (null != m_TBTrayHolderBottom)
          m_TBTrayHolderBottom.Visibility = Visibility.Collapsed;
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/AddViewToolBarMenuItems/*' />
    public void addViewToolBarMenuItems(ItemCollection items)
    {
      // getToolBarMgr creates the manager on first use, so this works before any toolbar exists.
      getToolBarMgr().addToolBarListToMenuItems(items);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/WindowTool/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void setWindowTool(CursorEnum newTool)
    {
      m_WindowTool = newTool;
    }
    /// <include file="View_Doc.xml" path='DocText/GetWindowTool/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual CursorEnum getWindowTool()
    {
      return m_WindowTool;
    }
    /// <include file="Window_Doc.xml" path='DocText/GraphTool/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void setGraphTool(CursorEnum newTool)
    {
      m_GraphTool = newTool;
    }
    /// <include file="View_Doc.xml" path='DocText/GetGraphTool/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual CursorEnum getGraphTool()
    {
      return m_GraphTool;
    }
    /// <include file="Window_Doc.xml" path='DocText/OnToolChanged/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void onToolChanged(CursorEnum prevTool)
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/SetGraphicsCursor/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void setGraphicsCursor(CursorEnum newCursor)
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/SetWindowCursor/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void setWindowCursor(CursorEnum newCursor)
    {
    }

    /// <include file="View_Doc.xml" path='DocText/CollapseAutoHideMenu/*' />
    public void collapseAutoHideMenu()
    {
      // Outside auto-hide mode the menu stays as it is.
      if (m_bInAutoHideMode && null != m_MenuAnimator)
        m_MenuAnimator.IsExpanded = false;
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/GetToolBarTray/*' />
    /// <param name='trayID'>Where the tray can be located.</param>
    /// <param name='bCreateIfNeeded'>Whether to create the tray, if it doesn't exist.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual ELRORIAToolBarTray getToolBarTray(ToolBarTrayID trayID, bool bCreateIfNeeded)
    {
      // Trays are created on demand per side. With bCreateIfNeeded false the call returns the
      // existing tray or null, and an ID outside the four sides also yields null.
      if (!this.SupportsToolBars)
        return null;
      ELRORIAToolBarTray tray = null;
      switch (trayID)
      {
      case ToolBarTrayID.Left:
        if (null == m_TBTrayLeft && bCreateIfNeeded)
          m_TBTrayLeft = createToolBarTray(ToolBarTrayID.Left);
        tray = m_TBTrayLeft;
        break;
      case ToolBarTrayID.Top:
        if (null == m_TBTrayTop && bCreateIfNeeded)
          m_TBTrayTop = createToolBarTray(ToolBarTrayID.Top);
        tray = m_TBTrayTop;
        break;
      case ToolBarTrayID.Right:
        if (null == m_TBTrayRight && bCreateIfNeeded)
          m_TBTrayRight = createToolBarTray(ToolBarTrayID.Right);
        tray = m_TBTrayRight;
        break;
      case ToolBarTrayID.Bottom:
        if (null == m_TBTrayBottom && bCreateIfNeeded)
          m_TBTrayBottom = createToolBarTray(ToolBarTrayID.Bottom);
        tray = m_TBTrayBottom;
        break;
      }
      return tray;
    }

    /// <include file="Window_Doc.xml" path='DocText/OnToolBarTrayEmpty/*' />
    /// <param name='tray'>The toolbartray that's now empty.</param>
    public void onToolBarTrayEmpty(ELRORIAToolBarTray tray)
    {
      try
      {
        // The top tray is never torn down, so its holder stays in the top stack panel. For the
        // other sides, the holder is the tray's visual parent: it is removed from its dock
        // container and disposed, and the tray field is cleared so the next getToolBarTray call
        // with bCreateIfNeeded builds a new one.
        if (ToolBarTrayID.Top != tray.TrayID)
        {
          Panel holder = (Panel)VisualTreeHelper.GetParent(tray);
          if (tray == m_TBTrayLeft)
          {
            m_DockLeftGrid.Children.Remove(holder);
            m_TBTrayLeft = null;
          }
          else if (tray == m_TBTrayRight)
          {
            m_DockRightGrid.Children.Remove(holder);
            m_TBTrayRight = null;
          }
          else if (tray == m_TBTrayBottom)
          {
            m_DockBottomStackPanel.Children.Remove(holder);
            m_TBTrayBottom = null;
          }
          IDisposable holderDisposable = holder as IDisposable;
          if (null != holderDisposable)
            holderDisposable.Dispose();
        }
      }
      catch (Exception exception)
      {
        // Any failure is only traced; the method never throws to its caller.
        String sMsg = exception.ToString();
        Trace.WriteLine("Exception removing ToolBarTray and holder: " + sMsg);
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnMainMenuStart/*' />
    /// <param name='mainMenuRoot'>Will have become menu children by the time onMainMenuComplete occurs.</param>
    public void onMainMenuStart(ELRORIAMenuItem mainMenuRoot)
    {
      // The root is only stored here; onMainMenuComplete later moves its items into the real menu,
      // so this call must come first.
      m_MainMenuRoot = mainMenuRoot;
    }

    /// <include file="Window_Doc.xml" path='DocText/OnMainMenuComplete/*' />
    /// <param name='menuProvider'>The script provided interface used to create menus and items, or NULL if the script provides no menus.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe void onMainMenuComplete(MenuProvider* menuProvider)
    {
      // With SuppressMenu set no menu is built, but the command bindings and the auto-hide state
      // below are still set up.
      if (false == SuppressMenu)
      {
        m_MainMenu = new ELRORIAMenu();
        m_MainMenu.DataContext = getRootElement();
        // With no Source, the binding reads ActualWidth from the DataContext (the main dock)
        // through MaxSizeLimiter, which bounds the menu by the window's width.
        Binding maxWidthBinding = new Binding("ActualWidth");
        maxWidthBinding.Converter = new MaxSizeLimiter();
        m_MainMenu.SetBinding(ELRORIAMenu.MaxWidthProperty, maxWidthBinding);
        applyWrapMainMenuPref();
        // Items move one at a time from index 0, because a WPF element can have only one logical
        // parent and each child must leave the root before joining the menu. The count is read
        // once, so exactly the original number of items moves in their original order; an empty
        // root moves nothing.
        for (int nCount = m_MainMenuRoot.Items.Count; 0 < nCount; --nCount)
        {
          UIElement child = (m_MainMenuRoot.Items[0] as UIElement);
          m_MainMenuRoot.Items.RemoveAt(0);
          m_MainMenu.Items.Add(child);
        }
        // Inserting at index 0 keeps the menu above any top toolbar tray holder already in the
        // stack panel.
        m_DockTopStackPanel.Children.Insert(0, m_MainMenu);
        m_MainMenu.PreviewGotKeyboardFocus += onMainMenu_PreviewGotKeyboardFocus;
        m_MainMenu.PreviewLostKeyboardFocus += onMainMenu_PreviewLostKeyboardFocus;
        // IsEnabled is what changes the color when switching between an active top-level and an inactive top-level
        Binding isActiveBinding = new Binding("IsActive");
        isActiveBinding.Source = this;
        m_MainMenu.SetBinding(ELRORIAMenu.IsEnabledProperty, isActiveBinding);
        // With Once, Tab enters the menu a single time and then leaves it, instead of cycling
        // through every menu item.
        KeyboardNavigation.SetTabNavigation(m_MainMenu, KeyboardNavigationMode.Once);
      }
      initInstanceCommandBindings(menuProvider); /* The menu items should bind to these, so we can update it all on demand. */
      // onAutoHideModeChanged runs now because wrapping can only be applied once m_MainMenu
      // exists.
      onAutoHideModeChanged();
      PopupMenuList* popupMenuList = Module1.getPopupMenuList();
      if (null != popupMenuList)
        Module1.rku(popupMenuList);
      GC.KeepAlive(this);
    }

    /// <summary>Class-binding handler: the window manager executes the command.</summary>
    protected static void executeCommand(object sender, ExecutedRoutedEventArgs args)
    {
      WindowMgr.Instance.executeCommand(sender, args);
    }

    /// <summary>Instance-binding handler: the window manager executes the command.</summary>
    public virtual void onViewExecuteCommand(object sender, ExecutedRoutedEventArgs args)
    {
      WindowMgr.Instance.executeCommand(sender, args);
      args.Handled = true;
      GC.KeepAlive(this);
    }

    /// <include file="View_Doc.xml" path='DocText/RegisterClassCommandBinding/*' />
    /// <param name='cmd'>The routed command to bind.</param>
    /// <include file="View_Doc.xml" path='DocText/Static/*' />
    public static void registerClassCommandBinding(RoutedCommand cmd)
    {
      // A class binding applies to every View instance and routes the command to the static
      // executeCommand and canExecuteCommand handlers.
      CommandBinding binding = new CommandBinding(cmd, new ExecutedRoutedEventHandler(executeCommand),
        new CanExecuteRoutedEventHandler(canExecuteCommand));
      CommandManager.RegisterClassCommandBinding(typeof(View), binding);
    }

    /// <include file="Window_Doc.xml" path='DocText/RegisterSubMenuClassCommandBinding/*' />
    /// <param name='cmd'>The routed command to bind.</param>
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static void registerSubMenuClassCommandBinding(RoutedCommand cmd)
    {
      // With no execute handler, the binding only answers CanExecute, which WindowMgr uses to
      // decide whether a submenu may open.
      CommandBinding binding = new CommandBinding(cmd, null,
        new CanExecuteRoutedEventHandler(allowSubmenuOpen));
      CommandManager.RegisterClassCommandBinding(typeof(View), binding);
    }

    /// <include file="Window_Doc.xml" path='DocText/AllowSubmenuOpen/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    protected static void allowSubmenuOpen(object sender, CanExecuteRoutedEventArgs args)
    {
      WindowMgr.Instance.allowSubmenuOpen(sender, args);
    }
    /// <include file="Window_Doc.xml" path='DocText/AllowSubmenuOpen/*' />
    /// <param name='nSubmenuID'>The ID of the submenu.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool allowSubmenuOpen(int nSubmenuID)
    {
      return true;
    }

    /// <include file="Window_Doc.xml" path='DocText/CanExecuteHostFileCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool canExecuteHostFileCommand(int nCmdID)
    {
      return false;
    }
    /// <include file="Window_Doc.xml" path='DocText/CanExecuteHostEditCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool canExecuteHostEditCommand(int nCmdID)
    {
      return false;
    }
    /// <include file="Window_Doc.xml" path='DocText/CanExecuteHostToolsCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool canExecuteHostToolsCommand(int nCmdID)
    {
      return false;
    }
    /// <include file="Window_Doc.xml" path='DocText/CanExecuteExtensionCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe bool canExecuteExtensionCommand(GMenuItem* pmInfo)
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/ExecuteHostFileCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void executeHostFileCommand(int nCmdID)
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/ExecuteHostEditCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void executeHostEditCommand(int nCmdID, bool bModFlag)
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/ExecuteExtensionCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe void executeExtensionCommand(GMenuItem* pmInfo)
    {
    }

    /// <include file="Window_Doc.xml" path='DocText/OnViewCanExecuteCommand/*' />
    public virtual void onViewCanExecuteCommand(object sender, CanExecuteRoutedEventArgs args)
    {
      // Marking the event handled stops the query from routing past this view.
      WindowMgr.Instance.canExecuteCommand(sender, args, this);
      args.Handled = true;
      GC.KeepAlive(this);
    }

    /// <include file="View_Doc.xml" path='DocText/ContinueRoutingCommands/*' />
    public bool ContinueRoutingCommands { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/F1HelpCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static RoutedCommand F1HelpCommand { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/CanExecuteF1HelpCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static void canExecuteF1HelpCommand(object sender, CanExecuteRoutedEventArgs args)
    {
      // The cast assumes the sender is a View, which holds when the command is bound on a View.
      args.CanExecute = ((View)sender).canShowHelp();
    }

    /// <include file="Window_Doc.xml" path='DocText/ExecuteF1HelpCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    public static void executeF1HelpCommand(object sender, ExecutedRoutedEventArgs args)
    {
      ((View)sender).showHelp();
    }

    /// <include file="Window_Doc.xml" path='DocText/Save/*' />
    /// <param name='bPathPresent'>Indicates if a path is not required for the operation.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void save(bool bPathPresent)
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/SaveAs/*' />
    /// <param name='bPathPresent'>Indicates if the request arrived without a pathname.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void saveAs(bool bPathPresent)
    {
    }

    /// <include file="Window_Doc.xml" path='DocText/CanExport/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe bool canExport(FileSpec* pFileSpec)
    {
      return false;
    }

    /// <include file="Window_Doc.xml" path='DocText/DoExport/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void doExport()
    {
    }

    /// <include file="View_Doc.xml" path='DocText/Property/*' />
    /// <include file="View_Doc.xml" path='DocText/IsSelectedForArrange/*' />
    /// <include file="View_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool isSelectedForArrange
    {
      get
      {
        return false;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/CanSelectForArrange/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool canSelectForArrange
    {
      get
      {
        return false;
      }
    }
    /// <include file="View_Doc.xml" path='DocText/SelectForArrange/*' />
    /// <param name='bSelect'>Whether or not to select for arrange.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void selectForArrange(bool bSelect)
    {
    }

    /// <include file="View_Doc.xml" path='DocText/OnPrefChange/*' />
    public unsafe void onPrefChange(SubMessage* pmMsg)
    {
      // Only five preference IDs are acted on and all others are ignored. 0x86, 0x87 and 0x89
      // equal 134, 135 and 137, the IDs read in applyAutoHidePref, applyWrapMainMenuPref and
      // addToolChildView.
      switch (Module1.qdc(pmMsg))
      {
        case 0x6:
          {
            applyMainWindowPref();
            break;
          }
        case 0x86:
          {
            // Re-evaluates auto-hide with the current rendered size, the same path
            // OnRenderSizeChanged takes on resize.
            double nHeight = ActualHeight;
            double nWidth = ActualWidth;
            applyAutoHidePref(nWidth, nHeight);
            break;
          }
        case 0x87:
          {
            // In auto-hide mode the menu is forced to wrap, so the wrap preference takes effect
            // only once auto-hide ends.
            if (false == InAutoHideMode)
              applyWrapMainMenuPref();
            break;
          }
        case 0x89:
          {
            applyShowInTaskbarPref();
            break;
          }
        case 0x90:
          {
            applyShowLogActivityPref();
            break;
          }
        default:
          {
            break;
          }
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/Invalidate/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void invalidate()
    {
      InvalidateVisual();
    }

    /// <include file="Window_Doc.xml" path='DocText/FindResource/*' />
    /// <param name='key'>The key to the resource wanted.</param>
    public Object findResource(Object key)
    {
      // FindResource throws when the key is missing; the typed variants below also throw when the
      // resource has another type.
      return FindResource(key);
    }
    /// <include file="Window_Doc.xml" path='DocText/FindStyle/*' />
    /// <param name='key'>The key to the resource wanted.</param>
    public Style findStyle(Object key)
    {
      return (Style)FindResource(key);
    }
    /// <include file="Window_Doc.xml" path='DocText/FindBrush/*' />
    /// <param name='key'>The key to the resource wanted.</param>
    public Brush findBrush(Object key)
    {
      return (Brush)FindResource(key);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnThemeChanged/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual unsafe void onThemeChanged()
    {
      // Before the native window exists getHWND yields null and the frame theme is skipped, while
      // owned windows are still themed.
      HWND__* hwnd = getHWND();
      if (hwnd != null)
        ThemeMgr.setWindowFrameTheme(hwnd);
      Module1.ApplyFrameThemeToOwnedWindows(this);
    }

    /// <summary>
    /// Handle changes to the width/height for purposes of automatic menu hiding.
    /// </summary>
    /// <include file="Window_Doc.xml" path='DocText/Wrapper/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    protected override unsafe void OnRenderSizeChanged(SizeChangedInfo info)
    {
      // When preference 0x86 is 1, resizing leaves the docks and menu untouched; any other value
      // recomputes them from the new size before the base handler runs. For example, a view with a
      // main menu resized to 250 wide by 400 high collapses its side docks (250 < 280) but keeps
      // the bottom panel (400 >= 280).
      if (1 != Module1.pref(0x86, 0))
      {
        Size newSize = info.NewSize;
        double height = newSize.Height;
        newSize = info.NewSize;
        double width = newSize.Width;
        applyAutoHidePref(width, height);
      }
      base.OnRenderSizeChanged(info);
    }

    /// <include file="Window_Doc.xml" path='DocText/GetSetSavePositionOnly/*' />
    public bool SavePositionOnly { get; set; }
    /// <include file="Window_Doc.xml" path='DocText/GetSetSavePositionKey/*' />
    public string SavePositionKey { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/OnSizeRestored/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void onSizeRestored()
    {
    }

    /// <include file="Window_Doc.xml" path='DocText/GetSetWasPositionRestored/*' />
    public bool WasPositionRestored { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/BringViewToTop/*' />
    public void bringViewToTop()
    {
      // Each run consumes one request queued by queueBringViewToTop; a direct call at zero leaves
      // the count at zero.
      if (PendingBringToTop > 0)
        --PendingBringToTop;
      // While the UI is unfinished and the init operation is still pending, the view is not shown
      // directly. The request becomes a pending visibility change, and the queued operation is
      // aborted and queued again; PendingInitEvent must be cleared first because queueInitEvent
      // does nothing while it is set. The method returns either way, and the window appears when
      // processQueuedInitEvents runs.
      if (!isUIFinished() && PendingInitEvent)
      {
        DispatcherOperation initDispatcherOperation = m_InitDispatcherOperation;
        if (initDispatcherOperation != null && DispatcherOperationStatus.Pending == initDispatcherOperation.Status)
        {
          PendingVisChange = true;
          PendingVisibility = Visibility.Visible;
          if (m_InitDispatcherOperation.Abort())
          {
            PendingInitEvent = false;
            queueInitEvent();
          }
          return;
        }
      }
      // Otherwise the window is restored from minimized, shown if needed, and then activated
      // through WindowMgr.
      if (WindowState.Minimized == WindowState)
        WindowState = WindowState.Normal;
      if (Visibility.Visible != this.Visibility)
        changeVisibility(Visibility.Visible);
      this.BringIntoView();
      ActivateSafely();
    }

    /// <include file="Window_Doc.xml" path='DocText/QueueBringViewToTop/*' />
    public void queueBringViewToTop()
    {
      // The counter is raised before queueing, so HasPendingEvents reports the request until the
      // ContextIdle callback runs, after all work at higher dispatcher priorities.
      ++PendingBringToTop;
      this.Dispatcher.BeginInvoke(
          DispatcherPriority.ContextIdle,
          this.bringViewToTop
      );
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/PlaceOnTopOf/*' />
    public unsafe void placeOnTopOf(View view)
    {
      // SetWindowPos inserts the handle of view directly after this window's handle in z-order,
      // which places view just beneath this window.
      HWND__* hWnd = getHWND();
      Module1.SetWindowPos(view.getHWND(), hWnd, 0, 0, 0, 0, 0x53);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/SendToBack/*' />
    public unsafe View sendToBack()
    {
      // Finds the next open View below this window by stepping with GetWindow(…, 2) and skipping
      // handles that WindowMgr does not map to a View; that View is returned. Null is returned,
      // and z-order is left unchanged, when none is found or when the one found is an AnalysisView
      // that is closing.
      HWND__* hWndImmediateBottom = getHWND();
      HWND__* hWndPrev = hWndImmediateBottom;
      View viewPrev = null;
      while (true)
      {// Because it's possible that zombie windows still exist, filter them.
        hWndPrev = Module1.GetWindow(hWndPrev, 2);
        viewPrev = WindowMgr.Instance.viewFromHwnd((IntPtr)hWndPrev);
        // Keep searching until we find an open non-zombie window.
        if (null == hWndPrev)
          break;
        else if (null != viewPrev)
          break;
      }
      if (null == viewPrev)
      {
        GC.KeepAlive(this);
        return null;
      }
      if (viewPrev is AnalysisView)
      {
        AnalysisView avMultiPlot = viewPrev as AnalysisView;
        if (avMultiPlot.isViewClosing())
        {
          GC.KeepAlive(this);
          return null;
        }
      }
      if (null != hWndImmediateBottom)
      { // Order by the bottom most visible window in the group.
        // The walk runs to the end of the chain and keeps the last visible View it meets, which is
        // the lowest one. This window is then inserted after it; when no visible View exists, it
        // is inserted after the handle that GetWindow(…, 1) gives for this window.
        HWND__* hWndFirstVisible = hWndImmediateBottom;
        View viewFirstVisible = null;
        do
        {
          hWndFirstVisible = Module1.GetWindow(hWndFirstVisible, 2);
          View viewTmp = WindowMgr.Instance.viewFromHwnd((IntPtr)hWndFirstVisible);
          if (null != viewTmp && Visibility.Visible == viewTmp.Visibility)
            viewFirstVisible = viewTmp;
        } while (null != hWndFirstVisible);
        HWND__* hWndInsertAfter;
        if (null != viewFirstVisible)
          hWndInsertAfter = viewFirstVisible.getHWND();
        else
          hWndInsertAfter = Module1.GetWindow(hWndImmediateBottom, 1);
        Module1.SetWindowPos(hWndImmediateBottom, hWndInsertAfter, 0, 0, 0, 0, 0x13);
        // NoSize and NoMove flags mean we only change Z-order.
      }
      GC.KeepAlive(this);
      return viewPrev;
    }

    /// <include file="Window_Doc.xml" path='DocText/PopOwnedWindows/*' />
    public void popOwnedWindows()
    {
      // Each owned View calls placeOnTopOf with this owner, which puts the owner just beneath it,
      // so owned views end up above their owner. Owned windows that are not Views are skipped.
      foreach (var window in OwnedWindows)
      {
        View viewPop = window as View;
        if (null != viewPop)
          viewPop.placeOnTopOf(this);
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/SetVisibility/*' />
    /// <param name='newVis'>How to set the visibility.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void setVisibility(Visibility newVis)
    {
      Visibility = newVis;
    }

    /// <include file="Window_Doc.xml" path='DocText/ActivateSafely/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public void ActivateSafely()
    {
      WindowMgr.Instance.activateSafely(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/MakeVisible_AllowMaximized/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public void MakeVisible_AllowMaximized()
    {
      WindowMgr.Instance.makeVisible_AllowMaximized(this);
    }

    /// <include file="View_Doc.xml" path='DocText/RequestChangeWindowState/*' />
    /// <param name='state'>The new state of the window, such as maximized, minimized, etc.</param>
    public unsafe void requestChangeWindowState(WindowState state)
    { 
      // The change is deferred to a Background dispatcher operation only while the UI is
      // unfinished, preference 0x87 is 0 and preference 0x86 is 1; in every other case pending
      // events are processed and the state changes at once.
      if (!isUIFinished() && (0 == Module1.pref(0x87, 0) && 1 == Module1.pref(0x86, 0)))
        queueChangeWindowState(state);
      else
      {
        processPendingEvents(true);
        changeWindowState(state);
      }
    }
    /// <include file="Window_Doc.xml" path='DocText/ChangeWindowState/*' />
    /// <param name='newState'>The state to change the window to.</param>
    public void changeWindowState(WindowState newState)
    {
      // Minimizing a window that has no taskbar button first turns ShowInTaskbar on, so the
      // minimized window appears in the taskbar; OnStateChanged then runs applyShowInTaskbarPref.
      if (WindowState.Minimized == newState && false == ShowInTaskbar)
        ShowInTaskbar = true;
      WindowState = newState;
    }
    /// <include file="Window_Doc.xml" path='DocText/QueueChangeWindowState/*' />
    /// <param name='state'>The new state of the window, such as maximized, minimized, etc.</param>
    public void queueChangeWindowState(WindowState state)
    {
      // The state travels as the delegate argument, so each queued call applies the state it was
      // given.
      this.Dispatcher.BeginInvoke(DispatcherPriority.Background, this.changeWindowState, state);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/HandleDragEnter/*' />
    /// <param name='e'>The OLE drag event arguments provided by the caller.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void handleDragEnter(DragEventArgs e)
    {
      // A drag started with the right mouse button is flagged as extended; the onExtendedDrag
      // handlers later record the effect the user picks. The enter event is then handled as a
      // drag-over.
      if (0 != (e.KeyStates & DragDropKeyStates.RightMouseButton))
        m_bExtendedDrag = true;
      else
        m_bExtendedDrag = false;
      handleDragOver(e);
    }
    /// <include file="Window_Doc.xml" path='DocText/HandleDrop/*' />
    /// <param name='e'>The OLE drag event arguments provided by the caller.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void handleDrop(DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        // Each dropped path is handled separately. Image file names are skipped here, so a drop of
        // only images does nothing in this base handler. Drops that carry FileGroupDescriptor or
        // its wide form instead of a file list go to handleAttachmentDrop.
        foreach (string filePath in (Array)e.Data.GetData(DataFormats.FileDrop))
        {
          if (false == Module1.IsImageFileName(filePath))
            doFileDrop(filePath, e);
        }
      }
      else if (e.Data.GetDataPresent("FileGroupDescriptor") || e.Data.GetDataPresent("FileGroupDescriptorW"))
        handleAttachmentDrop(e);
    }
    /// <include file="Window_Doc.xml" path='DocText/HandleDragLeave/*' />
    /// <param name='e'>The OLE drag event arguments provided by the caller.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void handleDragLeave(DragEventArgs e)
    {
    }

    /// <include file="Window_Doc.xml" path='DocText/OnExtendedDragCopy/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    public void onExtendedDragCopy(object sender, RoutedEventArgs e)
    {
      m_extendedDragAction = DragDropEffects.Copy;
    }
    /// <include file="Window_Doc.xml" path='DocText/OnExtendedDragMove/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    public void onExtendedDragMove(object sender, RoutedEventArgs e)
    {
      m_extendedDragAction = DragDropEffects.Move;
    }
    /// <include file="Window_Doc.xml" path='DocText/OnExtendedDragCancel/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    public void onExtendedDragCancel(object sender, RoutedEventArgs e)
    {
      m_extendedDragAction = DragDropEffects.None;
    }

    /// <include file="Window_Doc.xml" path='DocText/AddZoomModeWindowList/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void addZoomModeWindowList()
    {
      // The zoom-mode window list is one shared element owned by WindowMgr. Its DataContext marks
      // which view holds it (see HasZoomModeWindowList), and it is added to this grid only when it
      // has no parent, since an element can have only one.
      if (ViewParticipatesInZoomMode)
      {
        createZoomModeSplitter();
        m_ZoomModeSplitter.Visibility = Visibility.Visible;
        WindowMgr.Instance.ZoomModeWindowList.DataContext = this;
        updateZoomModeGridDefinitions();
        if (null == WindowMgr.Instance.ZoomModeWindowList.Parent)
          m_ZoomModeGrid.Children.Add(WindowMgr.Instance.ZoomModeWindowList);
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/CreateZoomModeSplitter/*' />
    public void createZoomModeSplitter()
    {
      // Builds the three zoom-mode columns once: column 0 holds the window list, column 1 the
      // 6-wide splitter and column 2 the client panel. They start at Auto, Auto and 1*, the same
      // values clearZoomModeGridDefinitions restores.
      if (null == m_ZoomModeSplitter)
      {
        m_ZoomModeSplitter = new GridSplitter();
        m_ZoomModeSplitter.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(onZoomModeSplitterDragCompleted);

        m_ZoomModeSplitter.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        m_ZoomModeSplitter.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        Grid.SetRowSpan(m_ZoomModeSplitter, 1);
        Grid.SetColumn(m_ZoomModeSplitter, 1);
        m_ZoomModeSplitter.Width = 6;
        m_ZoomModeSplitter.Height = double.NaN;
        m_ZoomModeSplitter.Focusable = false;

        m_ZoomModeGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });
        m_ZoomModeGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });
        m_ZoomModeGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

        // Views that take part in zoom mode must return a real panel from getClientPanel; the base
        // returns null, which Grid.SetColumn rejects.
        Grid.SetColumn(getClientPanel(), 2);

        m_ZoomModeGrid.Children.Add(m_ZoomModeSplitter);
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/RemoveZoomModeWindowList/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual void removeZoomModeWindowList()
    {
      if (ViewParticipatesInZoomMode)
      {
        // Clearing DataContext first makes HasZoomModeWindowList false for this view; the list is
        // detached only if it has a parent.
        WindowMgr.Instance.ZoomModeWindowList.DataContext = null;
        if (null != WindowMgr.Instance.ZoomModeWindowList.Parent)
          m_ZoomModeGrid.Children.Remove(WindowMgr.Instance.ZoomModeWindowList);
      }
      GC.KeepAlive(this);
    }

    /// <include file="View_Doc.xml" path='DocText/OnEnteringZoomMode/*' />
    public virtual void onEnteringZoomMode()
    {
      // AutoMaximized is reset on entry, so onLeavingZoomMode restores a maximized window to
      // Normal only if something sets the flag to true in between.
      AutoMaximized = false;
      updateZoomModeGridDefinitions();
    }

    /// <include file="View_Doc.xml" path='DocText/OnLeavingZoomMode/*' />
    public virtual void onLeavingZoomMode()
    {
      clearZoomModeGridDefinitions();
      if (null != m_ZoomModeSplitter)
        m_ZoomModeSplitter.Visibility = Visibility.Collapsed;
      if (AutoMaximized)
      {
        if (WindowState == WindowState.Maximized)
          WindowState = WindowState.Normal;
      }
    }

    /// <include file="View_Doc.xml" path='DocText/UpdateZoomModeGridDefinitions/*' />
    public virtual void updateZoomModeGridDefinitions()
    {
      if (null != m_ZoomModeSplitter)
      {
        // The stored proportion p splits the width left over after the splitter's Auto column:
        // column 0 gets p* and column 2 gets (1 - p)*. For p = 0.25, the list takes a quarter and
        // the view three quarters. With no splitter the columns do not exist, and nothing changes.
        double proportion = WindowMgr.Instance.ZoomModeWindowListProportion;
        m_ZoomModeGrid.ColumnDefinitions[0].Width = new GridLength(proportion, GridUnitType.Star);
        m_ZoomModeGrid.ColumnDefinitions[2].Width = new GridLength(1 - proportion, GridUnitType.Star);
      }
      GC.KeepAlive(this);
    }

    /// <include file="View_Doc.xml" path='DocText/ClearZoomModeGridDefinitions/*' />
    public virtual void clearZoomModeGridDefinitions()
    {
      if (null != m_ZoomModeSplitter)
      {
        m_ZoomModeGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
        m_ZoomModeGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Auto);
        m_ZoomModeGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
      }
      GC.KeepAlive(this);
    }

    /// <include file="View_Doc.xml" path='DocText/OnZoomModeSplitterDragCompleted/*' />
    public virtual void onZoomModeSplitterDragCompleted(object sender, DragCompletedEventArgs e)
    {
      // Stores the new split back into WindowMgr so every view shares it: widths of 200 and 600
      // give 200 / 800 = 0.25. NaN or infinite widths leave the stored proportion unchanged.
      double dWindowListColumnWidth = m_ZoomModeGrid.ColumnDefinitions[0].ActualWidth;
      double dViewColumnWidth = m_ZoomModeGrid.ColumnDefinitions[2].ActualWidth;
      if (!(Double.IsNaN(dWindowListColumnWidth) || Double.IsInfinity(dWindowListColumnWidth) ||
        Double.IsNaN(dViewColumnWidth) || Double.IsInfinity(dViewColumnWidth)))
        WindowMgr.Instance.ZoomModeWindowListProportion = dWindowListColumnWidth / (dViewColumnWidth + dWindowListColumnWidth);
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/ViewParticipatesInZoomMode/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool ViewParticipatesInZoomMode
    {
      get
      {
        return false;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/MaxTriggersZoomMode/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool MaxTriggersZoomMode
    {
      get
      {
        return false;
      }
    }

    /// <include file="View_Doc.xml" path='DocText/GetSetAutoMaximized/*' />
    public bool AutoMaximized { get; set; }

    /// <include file="Window_Doc.xml" path='DocText/HasZoomModeWindowList/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    public virtual bool HasZoomModeWindowList
    {
      // True only for the view that currently holds the shared list, as set by
      // addZoomModeWindowList.
      get { return WindowMgr.Instance.ZoomModeWindowList.DataContext == this; }
    }

    /// <include file="Window_Doc.xml" path='DocText/CloseDragFeedbackWindow/*' />
    protected void closeDragFeedbackWindow()
    {
      if (m_pDropHighlightWindow != null)
      {
        // Hide comes before Close, and the field is cleared so a second call does nothing.
        m_pDropHighlightWindow.Hide();
        m_pDropHighlightWindow.Close();
        m_pDropHighlightWindow = null;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/CanShowHelp/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected bool canShowHelp()
    {
      return true;
    }

    /// <include file="Window_Doc.xml" path='DocText/ShowHelp/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected unsafe void showHelp()
    {
      Module1.help(Module1.qgk());
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/InitComplete/*' />
    protected void initComplete()
    {
      // The guard makes sure ViewCreated is raised and window state loaded at most once per view.
      if (!m_bInitCompleteCalled)
      {
        m_bInitCompleteCalled = true;
        // The first framed view to register is the main window, until clearMainWindow.
        if (!s_MainWindowSet && !IsBorderless)
        {
          s_MainWindowSet = true;
          IsMainWindow = true;
          applyShowInTaskbarPref();
        }
        View.raise_ViewCreated(this, new EventArgs());
        loadWindowState();
        if (!WasPositionRestored && !IsBorderless)
          WindowMgr.Instance.cascadeNewView(this);
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/OnLoaded/*' />
    protected void OnLoaded(object sender, RoutedEventArgs e)
    {
    }

    /// <include file="Window_Doc.xml" path='DocText/OnClosed/*' />
    /// <param name='e'>Provides context for the method.</param>
    /// <include file="Window_Doc.xml" path='DocText/Override/*' />
    protected override void OnClosed(EventArgs e)
    {
      // base.OnClosed raises Closed, so handlers such as onChildViewClosed and onParentViewClosed
      // still see IsClosed as false.
      base.OnClosed(e);
      IsClosed = true;
    }

    /// <include file="Window_Doc.xml" path='DocText/CanExecuteCommand/*' />
    /// <include file="Window_Doc.xml" path='DocText/Static/*' />
    protected static void canExecuteCommand(object sender, CanExecuteRoutedEventArgs args) {
      // Every command is disabled while finalizeIsRunning reports true, and a minimized window
      // enables every command without asking WindowMgr.
      if (Module1.finalizeIsRunning())
        args.CanExecute = false;
      else
      {
        if (((Window)sender).WindowState == WindowState.Minimized)
          args.CanExecute = true;
        else
          WindowMgr.Instance.canExecuteCommand(sender, args, (View)sender);
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/OnChildViewClosed/*' />
    protected void onChildViewClosed(object sender, EventArgs args) {
      View childView = sender as View;
      if (null != childView)
      {
        // A child sits in at most one of the two collections. Either way its Closed hook is
        // removed, so the child's event no longer refers back to this view.
        if (m_ChildViews.Contains(childView))
          m_ChildViews.Remove(childView);
        else if (m_ToolChildViews.Contains(childView))
          m_ToolChildViews.Remove(childView);
        childView.Closed -= new EventHandler(onChildViewClosed);
      }
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnVisChildViewCollChangedIntl/*' />
    protected void onVisChildViewCollChangedIntl(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
      onVisChildViewCollChanged(args);
    }
    /// <include file="Window_Doc.xml" path='DocText/OnVisChildViewCollChanged/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    protected virtual void onVisChildViewCollChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
    }

    /// <include file="Window_Doc.xml" path='DocText/OnParentViewChanged_View/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    protected virtual void onParentViewChanged(View newParent) {
      raise_ParentViewChanged(this, EventArgs.Empty);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnParentViewClosed/*' />
    protected void onParentViewClosed(object sender, EventArgs args) {
      // Setting ParentView to null also removes the Closed hook on the closing parent; WindowMgr
      // then queues a search for a new parent.
      ParentView = null;
      WindowMgr.Instance.queueAssignViewToParent(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnIsVisibleChanged_View/*' />
    protected virtual void onIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // A view that becomes Hidden is taken out of the arrange selection. The parent's filtered
      // view is refreshed because the filter reads Visibility, which the collection view does not
      // observe on its own.
      if (Visibility.Hidden == this.Visibility)
        selectForArrange(false);
      if (null != ParentView)
        ParentView.VisibleChildViewSource.View.Refresh();
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/QueueInitEvent/*' />
    protected void queueInitEvent()
    {
      // PendingInitEvent keeps at most one init operation queued; further calls only set flags
      // that the queued operation reads.
      if (false == PendingInitEvent)
      {
        PendingInitEvent = true;
        m_InitDispatcherOperation = this.Dispatcher.BeginInvoke(DispatcherPriority.Background, processQueuedInitEvents);
      }
      GC.KeepAlive(this);
    }
    /// <include file="Window_Doc.xml" path='DocText/ProcessQueuedInitEvents/*' />
    protected void processQueuedInitEvents()
    {
      // The flags are cleared before any work, so that work can queue a new init operation. Once
      // shutdown has started nothing runs and the pending flags stay set. Otherwise the order is
      // toolbars, then the main menu, then a visibility change, so a pending show comes after the
      // other UI work of the same pass.
      PendingInitEvent = false;
      m_InitDispatcherOperation = null;
      if (WpfApp.Instance.Dispatcher.HasShutdownStarted)
      {
        GC.KeepAlive(this);
      }
      else
      {
        if (PendingFinishUI)
          finishUI();
        if (PendingCreateMainMenu)
        {
          PendingCreateMainMenu = false;
          WindowMgr.Instance.updateMainMenu(this);
        }
        if (PendingVisChange)
          changeVisibility(PendingVisibility);
      }
    }
    /// <include file="Window_Doc.xml" path='DocText/FinishUI/*' />
    protected virtual void finishUI()
    {
      // Clears the flag so processQueuedInitEvents does not call this again unless something sets
      // the flag anew.
      PendingFinishUI = false;
      initToolBars();
    }

    /// <include file="Window_Doc.xml" path='DocText/CreateToolBarTray/*' />
    /// <param name='trayID'>Where the new tray can be located.</param>
    protected ELRORIAToolBarTray createToolBarTray(ToolBarTrayID trayID)
    {
      // The tray is styled from application resources and left unlocked. Only top and bottom trays
      // are horizontal, and the top tray keeps a minimum height of 4.
      ELRORIAToolBarTray tray = new ELRORIAToolBarTray(trayID);
      tray.Style = WpfApp.Instance.findStyle("ELRORIAToolBarTrayStyle");
      tray.IsLocked = false;
      switch (trayID)
      {
      case ToolBarTrayID.Top:
      case ToolBarTrayID.Bottom:
        tray.Orientation = Orientation.Horizontal;
        break;
      default:
        tray.Orientation = Orientation.Vertical;
        break;
      }
      if (trayID == ToolBarTrayID.Top)
        tray.MinHeight = 4;
      // Horizontal trays bind MaxWidth to the main dock's ActualWidth, and vertical trays bind
      // MaxHeight to the view content's ActualHeight, each through MaxSizeLimiter. With no Content
      // set, the vertical binding has no source to read.
      if (Orientation.Horizontal == tray.Orientation)
      {
        tray.DataContext = getRootElement();
        Binding maxWidthBinding = new Binding("ActualWidth");
        maxWidthBinding.Converter = new MaxSizeLimiter();
        tray.SetBinding(ELRORIAToolBarTray.MaxWidthProperty, maxWidthBinding);
      }
      else
      {
        tray.DataContext = Content;
        Binding maxHeightBinding = new Binding("ActualHeight");
        maxHeightBinding.Converter = new MaxSizeLimiter();
        tray.SetBinding(ELRORIAToolBarTray.MaxHeightProperty, maxHeightBinding);
      }
      // The holder wraps the tray and is what goes into the dock container; it is the visual
      // parent that onToolBarTrayEmpty later removes. Bottom trays go through the virtual
      // insertBottomToolBarTray, which by default places them first in the bottom stack panel.
      // In auto-hide mode the top holder goes into the animator below the menu, as
      // updateAutoHideMenuVisuals places it.
      ELRORIAToolBarTrayHolder holder = new ELRORIAToolBarTrayHolder(tray);
      switch (trayID)
      {
      case ToolBarTrayID.Left:
        m_TBTrayHolderLeft = holder;
        m_DockLeftGrid.Children.Add(holder);
        break;
      case ToolBarTrayID.Top:
        m_TBTrayHolderTop = holder;
        (InAutoHideMode ? (Panel)m_MenuAnimator : m_DockTopStackPanel).Children.Add(holder);
        break;
      case ToolBarTrayID.Right:
        m_TBTrayHolderRight = holder;
        m_DockRightGrid.Children.Add(holder);
        break;
      case ToolBarTrayID.Bottom:
        m_TBTrayHolderBottom = holder;
        insertBottomToolBarTray(holder);
        break;
      }
      // The field is used directly, so the manager must already exist; getToolBarMgr creates it.
      m_ToolBarMgr.manageTray(tray);
      GC.KeepAlive(this);
      return tray;
    }

    /// <include file="Window_Doc.xml" path='DocText/GetToolBarMgr/*' />
    protected ToolBarMgr getToolBarMgr()
    {
      // Created on first use and kept for the view's lifetime; cleanup disposes it.
      if (null == m_ToolBarMgr)
        m_ToolBarMgr = new ToolBarMgr(this);
      return m_ToolBarMgr;
    }

    /// <include file="Window_Doc.xml" path='DocText/InitToolBars/*' />
    protected void initToolBars()
    {
      if (SupportsToolBars)
      {
        getToolBarMgr().initToolBars();
        onToolChanged(CursorEnum.kInvalid);
        // The context-menu handlers are attached only on the first initialisation;
        // recreateToolbars calls this again, and the flag prevents duplicate subscriptions.
        if (!m_bToolBarsInitialized)
        {
          m_DockTopStackPanel.MouseRightButtonUp += onDockAreaContextMenu;
          m_DockLeftGrid.MouseRightButtonUp += onDockAreaContextMenu;
          m_DockRightGrid.MouseRightButtonUp += onDockAreaContextMenu;
        }
        m_bToolBarsInitialized = true;
      }
    }

    /// <include file="Window_Doc.xml" path='DocText/GetRootElement/*' />
    protected FrameworkElement getRootElement()
    {
      // The main menu and horizontal trays take this element as DataContext for their width
      // bindings.
      return m_MainDock;
    }

    /// <include file="Window_Doc.xml" path='DocText/OnDockAreaContextMenu/*' />
    protected void onDockAreaContextMenu(object sender, MouseButtonEventArgs args)
    {
      // A right-click in the top, left or right dock area opens the toolbar context menu; when the
      // manager returns null, no menu is shown.
      System.Windows.Controls.ContextMenu ctxMenu = getToolBarMgr().createToolBarContextMenu(null, null);
      if (null != ctxMenu)
        ctxMenu.IsOpen = true;
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/InsertBottomToolBarTray/*' />
    /// <param name='newTray'>The base element of the entity that will become the new bottom toolbar tray.</param>
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    protected virtual void insertBottomToolBarTray(FrameworkElement newTray)
    {
      m_DockBottomStackPanel.Children.Insert(0, newTray);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// How a view overrides the preference-based auto-hide of its main menu.
    /// </summary>
    public enum AutoHideOverrideModes
    {
      NoOverride,
      NeverAutoHide,
      TreatAsAlwaysSmall,
    };

    /// <include file="Window_Doc.xml" path='DocText/AutoHideOverride/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected AutoHideOverrideModes AutoHideOverride
    {
      get { return AutoHideOverrideModes.NoOverride; }
    }

    /// <include file="Window_Doc.xml" path='DocText/Property/*' />
    /// <include file="View_Doc.xml" path='DocText/InAutoHideMode/*' />
    protected bool InAutoHideMode
    {
      get { return m_bInAutoHideMode; }
      set
      {
        // The mode changes only on an actual change. A view whose AutoHideOverride is NeverAutoHide can
        // leave auto-hide mode but never enter it.
        if (value != InAutoHideMode && (false == value || AutoHideOverrideModes.NeverAutoHide != AutoHideOverride))
        {
          m_bInAutoHideMode = value;
          onAutoHideModeChanged();
        }
      }
    }
    /// <include file="Window_Doc.xml" path='DocText/ComputeAutoHide/*' />
    /// <param name='height'>The height of the window</param>
    protected unsafe bool computeAutoHide(double height)
    {
      // Follows the same rule applyAutoHidePref uses for InAutoHideMode, without changing
      // anything. Preference 0x86 at 1, or SuppressAutoHide, means never. 2 means hide only below
      // a height threshold (170 for editor views, 280 otherwise) unless the override is Collapse,
      // and any other value always hides. For height 200, an editor view keeps its menu (200 >=
      // 170) while another view hides it (200 < 280).
      if (!HasMainMenu)
        return false;
      if (1 != Module1.pref(0x86, 0) && !SuppressAutoHide)
      {
        bool autoHide = true;
        if (2 == Module1.pref(0x86, 0))
        {
          if (AutoHideOverrideModes.TreatAsAlwaysSmall == AutoHideOverride)
            autoHide = true;
          else if (IsEditorView)
            autoHide = (height < s_MinHeightForHorizontalBars_TextEditor);
          else
            autoHide = (height < s_MinHeightForHorizontalBars);
        }
        return autoHide;
      }
      return false;
    }
    /// <include file="Window_Doc.xml" path='DocText/OnAutoHideModeChanged/*' />
    protected void onAutoHideModeChanged()
    {
      // Auto-hide forces a wrapping menu. Leaving it restores the wrap setting chosen by
      // preference and override, and then the visuals follow.
      if (InAutoHideMode)
        setWrapMainMenu(true);
      else
        applyWrapMainMenuPref();
      updateAutoHideMenuVisuals(InAutoHideMode);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnMenuHintToastClosing/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onMenuHintToastClosing(object sender, RoutedEventArgs e)
    {
      // Closing the toast turns off the application-wide flag, so the toast is not shown again.
      WpfApp.Instance.ShowMenuHintToast = false;
      GC.KeepAlive(this);
    }
    /// <include file="Window_Doc.xml" path='DocText/OnMenuHintToastClosed/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onMenuHintToastClosed(object sender, RoutedEventArgs e)
    {
      // Handlers are removed first, then the toast leaves the dock and is disposed; the field is
      // cleared so cleanup finds nothing to unhook.
      m_MenuHintToast.Closing -= onMenuHintToastClosing;
      m_MenuHintToast.Closed -= onMenuHintToastClosed;
      m_MenuHintToast.ShowPreferences -= onMenuHintShowPreferences;
      if (m_MainDock.Children.Contains(m_MenuHintToast))
        m_MainDock.Children.Remove(m_MenuHintToast);
      IDisposable toastDisposable = m_MenuHintToast as IDisposable;
      if (null != toastDisposable)
        toastDisposable.Dispose();
      m_MenuHintToast = null;
    }
    /// <include file="Window_Doc.xml" path='DocText/OnMenuHintShowPreferences/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onMenuHintShowPreferences(object sender, RoutedEventArgs e)
    {
      WpfApp.Instance.preferencesDlg(true);
      GC.KeepAlive(this);
    }
    /// <include file="Window_Doc.xml" path='DocText/SetWrapMainMenu/*' />
    /// <param name='bWrap'>Whether or not to wrap the items in the menu.</param>
    protected void setWrapMainMenu(bool bWrap)
    {
      if (m_MainMenu != null)
      {
        // A missing template resource is ignored and the menu keeps its current items panel;
        // FindResource reports the missing key with ResourceReferenceKeyNotFoundException.
        string templateKey;
        if (bWrap)
          templateKey = "ELRORIAMenuWrappingItemsPanel";
        else
          templateKey = "ELRORIAMenuNonWrappingItemsPanel";
        try
        {
          ItemsPanelTemplate template = findResource(templateKey) as ItemsPanelTemplate;
          m_MainMenu.ItemsPanel = template;
        }
        catch (ResourceReferenceKeyNotFoundException) { }
      }
      GC.KeepAlive(this);
    }
    /// <include file="Window_Doc.xml" path='DocText/ApplyWrapMainMenuPref/*' />
    protected unsafe void applyWrapMainMenuPref()
    {
      // The menu wraps when AutoHideOverride is NeverAutoHide or preference 135 (0x87) is 1; otherwise
      // the non-wrapping panel is used.
      setWrapMainMenu(AutoHideOverrideModes.NeverAutoHide == AutoHideOverride || 1 == Module1.pref(135, 0));
    }
    /// <include file="Window_Doc.xml" path='DocText/ApplyAutoHidePref/*' />
    /// <param name='width'>The view width.</param>
    /// <param name='height'>The view height.</param>
    protected unsafe void applyAutoHidePref(double width, double height)
    {
      // Only views with a main menu react. Preference 134 equals 0x86, the value
      // OnRenderSizeChanged and computeAutoHide read.
      if (HasMainMenu)
      {
        if (1 != Module1.pref(134, 0) && !SuppressAutoHide)
        {
          // Side docks collapse below 280 wide and the bottom panel below 280 high, and the side
          // docks are written only when their value changes. Example: 300 by 250 keeps the left
          // and right grids but collapses the bottom panel.
          Visibility vis = Visibility.Visible;
          if (width < s_MinWidthForVerticalBars)
            vis = Visibility.Collapsed;
          if (m_DockLeftGrid.Visibility != vis)
            m_DockLeftGrid.Visibility = vis;
          if (m_DockRightGrid.Visibility != vis)
            m_DockRightGrid.Visibility = vis;

          if (height < s_MinHeightForHorizontalBars)
            m_DockBottomStackPanel.Visibility = Visibility.Collapsed;
          else
            m_DockBottomStackPanel.Visibility = Visibility.Visible;

          // Same choice as in computeAutoHide: 2 hides the menu only below the height threshold
          // unless Collapse is forced, and any other enabled value always hides it.
          if (2 == Module1.pref(0x86, 0))
          {
            if (AutoHideOverrideModes.TreatAsAlwaysSmall == AutoHideOverride)
              InAutoHideMode = true;
            else
              InAutoHideMode = (IsEditorView ? (height < s_MinHeightForHorizontalBars_TextEditor) : (height < s_MinHeightForHorizontalBars));
          }
          else
            InAutoHideMode = true;
        }
        else
        {
          // With auto-hide off or suppressed, the menu leaves auto-hide mode and every dock area
          // is shown again.
          InAutoHideMode = false;
          m_DockLeftGrid.Visibility = Visibility.Visible;
          m_DockRightGrid.Visibility = Visibility.Visible;
          m_DockBottomStackPanel.Visibility = Visibility.Visible;
        }
      }

    }
    /// <include file="Window_Doc.xml" path='DocText/ApplyMainWindowPref/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected void applyMainWindowPref()
    {
    }
    /// <include file="Window_Doc.xml" path='DocText/ApplyShowLogActivityPref/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected void applyShowLogActivityPref()
    {
    }

    //
    // When the menu gets keyboard focus in auto-hide mode, it expands itself.
    //
    /// <include file="Window_Doc.xml" path='DocText/OnMainMenu_PreviewGotKeyboardFocus/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onMainMenu_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (InAutoHideMode)
      {
        // Regaining focus cancels a collapse that the Alt path below has scheduled, so the menu
        // stays open.
        if ((null != m_LoseFocusTimer) && m_LoseFocusTimer.Enabled)
        {
          m_LoseFocusTimer.Stop();
          m_LoseFocusTimer.Elapsed -= new ElapsedEventHandler(onLostFocusTimerElapsed);
          m_LoseFocusTimer = null;
        }
        if (false == m_MenuAnimator.IsExpanded)
          m_MenuAnimator.IsExpanded = true;
        GC.KeepAlive(this);
      }
    }

    //
    // When the menu no longer has keyboard focus we automatically collapse it.
    //
    /// <include file="Window_Doc.xml" path='DocText/OnMainMenu_PreviewLostKeyboardFocus/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onMainMenu_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      if (InAutoHideMode)
      {
        // Focus moving to another menu item or menu keeps the menu open. While Alt is held, the
        // collapse waits 500 ms in a timer instead of happening at once, and focus returning
        // within that time cancels it.
        if ((!(e.NewFocus is MenuItem)) && (!(e.NewFocus is System.Windows.Controls.Menu)))
        {
          if (false == (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)))
            m_MenuAnimator.IsExpanded = false;
          else
          {
            if (null == m_LoseFocusTimer)
            {
              // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
              // handler sends the collapse through the Dispatcher.
              m_LoseFocusTimer = new System.Timers.Timer();
              m_LoseFocusTimer.Interval = 500;
              m_LoseFocusTimer.Elapsed += new ElapsedEventHandler(onLostFocusTimerElapsed);
              m_LoseFocusTimer.Start();
            }
          }
        }
        GC.KeepAlive(this);
      }
    }
    /// <include file="Window_Doc.xml" path='DocText/OnLostFocusTimerElapsed/*' />
    /// <include file="Window_Doc.xml" path='DocText/EventHandler/*' />
    protected void onLostFocusTimerElapsed(object sender, ElapsedEventArgs e)
    {
      if (null != m_LoseFocusTimer)
      {
        // The timer repeats by default, so it is stopped and dropped on its first tick. The
        // collapse then runs on the UI thread and does nothing if auto-hide ended in the meantime.
        m_LoseFocusTimer.Stop();
        m_LoseFocusTimer.Elapsed -= new ElapsedEventHandler(onLostFocusTimerElapsed);
        m_LoseFocusTimer = null;
        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, collapseAutoHideMenu);
      }
      GC.KeepAlive(this);
    }

    //
    // On state change, applyShowInTaskbarPref needs to be called.
    //
    /// <include file="Window_Doc.xml" path='DocText/OnStateChanged/*' />
    /// <param name='e'>Provides context for the method.</param>
    /// <include file="Window_Doc.xml" path='DocText/Override/*' />
    protected override void OnStateChanged(EventArgs e)
    {
      // The preference is applied before the base raises StateChanged, so StateChanged handlers
      // see the updated taskbar setting.
      applyShowInTaskbarPref();
      base.OnStateChanged(e);
    }

    /// <include file="Window_Doc.xml" path='DocText/Property/*' />
    /// <include file="Window_Doc.xml" path='DocText/PaintedOnce/*' />
    /// <include file="Window_Doc.xml" path='DocText/VirtualInternal/*' />
    virtual protected bool PaintedOnce
    {
      get { return true; }
    }

    /// <include file="Window_Doc.xml" path='DocText/SetToolChildOwner/*' />
    /// <param name='childView'>The child window that needs to have owner assigned to the visible window.</param>
    protected void setToolChildOwner(View childView) {
      // Only floating tool children get an owner: the first view WindowMgr associates with this
      // one, or else this view if it is visible. Docked children, and floating ones with no
      // candidate, end up with no owner.
      View newOwner = null;
      if (childView.IsFloating)
      {
        newOwner = WindowMgr.Instance.getFirstAssociatedView(this);
        if (null == newOwner && Visibility.Visible == this.Visibility)
          newOwner = this;
      }
      childView.Owner = newOwner;
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/OnVisibleChildViewFilter/*' />
    protected void onVisibleChildViewFilter(object sender, FilterEventArgs e) {
      View childView = e.Item as View;
      // Only Visible passes; Hidden and Collapsed children and items that are not Views are
      // filtered out.
      if (null != childView && Visibility.Visible == childView.Visibility)
        e.Accepted = true;
      else
        e.Accepted = false;
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/AddInstanceCommandBinding/*' />
    /// <param name='action'>The action of the command to add.</param>
    private void addInstanceCommandBinding(String action) {
      // An action with no registered command adds no binding, so unknown names are skipped without
      // error.
      RoutedCommand cmd = (WpfApp.Instance).getCommand(action);
      if (null != cmd)
        this.CommandBindings.Add(new CommandBinding(cmd, new ExecutedRoutedEventHandler(onViewExecuteCommand),
          new CanExecuteRoutedEventHandler(onViewCanExecuteCommand)));
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/RemoveCommandBindings/*' />
    private void removeCommandBindings() {
      // Clears every instance binding on the window, including any added outside
      // addInstanceCommandBinding; class bindings registered on View remain in force.
      this.CommandBindings.Clear();
      GC.KeepAlive(this);
    }

    /// <include file="Window_Doc.xml" path='DocText/Dispose/*' />
    /// <param name='disposing'>True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing) {
      // Managed cleanup runs only when disposing is true.
      if (disposing)
      {
        cleanup();
      }
    }
    /// <include file="Window_Doc.xml" path='DocText/Dispose/*' />
    /// <include file="Window_Doc.xml" path='DocText/Virtual/*' />
    public void Dispose() {
      Dispose(true);
      // Take yourself off of the finalization queue 
      // to prevent finalization code for this object 
      // from executing a second time.
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Read by InOnClosing; as a public field, code outside the class can write it.
    /// </summary>
    public bool m_bInOnClosing;
    private DateTime m_TimeStamp;
    private bool m_bIsClosed;
    private bool m_bIsMainWindow;
    protected Grid m_RootGrid;
    protected DockPanel m_MainDock;
    protected Grid m_DockLeftGrid;
    protected StackPanel m_DockTopStackPanel;
    protected Grid m_DockRightGrid;
    protected StackPanel m_DockBottomStackPanel;
    /// <summary>
    /// Holds the view's single content element; see the Content property.
    /// </summary>
    protected Grid m_ContentGrid;
    /// <summary>
    /// Toolbar trays per side, null until getToolBarTray creates them; onToolBarTrayEmpty clears
    /// every one except the top tray.
    /// </summary>
    protected ELRORIAToolBarTray m_TBTrayLeft;
    protected ELRORIAToolBarTray m_TBTrayTop;
    protected ELRORIAToolBarTray m_TBTrayRight;
    protected ELRORIAToolBarTray m_TBTrayBottom;
    /// <summary>
    /// Holders that wrap the trays; showToolBars toggles their visibility.
    /// </summary>
    protected ELRORIAToolBarTrayHolder m_TBTrayHolderLeft;
    protected ELRORIAToolBarTrayHolder m_TBTrayHolderTop;
    protected ELRORIAToolBarTrayHolder m_TBTrayHolderRight;
    protected ELRORIAToolBarTrayHolder m_TBTrayHolderBottom;
    protected Grid m_ZoomModeGrid;
    protected GridSplitter m_ZoomModeSplitter;
    protected ELRORIAMenuItem m_MainMenuRoot;
    protected System.Windows.Controls.Menu m_MainMenu;
    protected MenuAnimator m_MenuAnimator;
    protected MenuAutoHideStrip m_MenuAutoHideStrip;
    protected MenuHintToast m_MenuHintToast;
    protected bool m_HandleEraseBackground;
    protected CursorEnum m_WindowTool;
    protected CursorEnum m_GraphTool;
    protected WPFDragWindow m_pDropHighlightWindow;
    protected bool m_bExtendedDrag;
    /// <summary>
    /// Effect chosen from the extended-drag handlers: Copy, Move or None.
    /// </summary>
    protected DragDropEffects m_extendedDragAction;
    /// <summary>
    /// Non-null only while a delayed menu collapse is scheduled.
    /// </summary>
    protected System.Timers.Timer m_LoseFocusTimer;
    /// <summary>
    /// Set while processQueuedInitEvents is queued and cleared when it runs; bringViewToTop aborts
    /// it to reschedule.
    /// </summary>
    protected DispatcherOperation m_InitDispatcherOperation;
    protected bool m_bAssureOnScreenRecursionGuard;
    /// <summary>
    /// Cached native handle, IntPtr.Zero until getHWND first obtains it on the main thread.
    /// </summary>
    private IntPtr m_hWnd;
    private bool m_bInitCompleteCalled;
    private bool m_bInstanceCommandBindingsInitialized;
    private ObservableCollection<View> m_ChildViews;
    private ObservableCollection<View> m_ToolChildViews;
    private CollectionViewSource m_VisibleChildViewSource;
    private View m_ParentView;
    private bool m_NeedsThumbnailUpdate;
    private bool m_ChildNeedsThumbnailUpdate;
    private string m_ShortTitle;
    private bool m_bShowInWindowList;
    private ToolBarMgr m_ToolBarMgr;
    private bool m_bKeepsELRORIAAlive;
    private bool m_bToolBarsInitialized;
    private bool m_bInAutoHideMode;
    private bool m_bIsFloating;

    /// <summary>
    /// Cleared by clearMainWindow.
    /// </summary>
    static bool s_MainWindowSet = false;

    /// <summary>
    /// Size thresholds in device-independent units for collapsing docks and hiding the menu; editor
    /// views use the lower height threshold.
    /// </summary>
    static readonly double s_MinWidthForVerticalBars = 280;
    static readonly double s_MinHeightForHorizontalBars = 280;
    static readonly double s_MinHeightForHorizontalBars_TextEditor = 170;
  }
}
