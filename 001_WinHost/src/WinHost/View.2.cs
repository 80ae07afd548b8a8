/*
 * Provides the base window class for the application's views. The constructor builds a root grid
 * that holds a dock panel. Bordered views get top, bottom, left and right toolbar areas around a
 * content grid; borderless views get thin shadow strips instead. The constructor also queues a
 * background dispatcher callback that finishes the UI, builds a main menu if one was requested,
 * and applies any pending visibility change. Values from Module1.pref decide whether the main menu
 * and toolbars auto-hide, re-checked on render-size changes and preference messages. Commands
 * route through class-level bindings for the View type and per-instance bindings, both forwarding
 * to WindowMgr. Each view also tracks parent and child views, zoom-mode layout, lazily created
 * toolbar trays and native z-order, and Dispose detaches handlers and disposes owned objects.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

using Window = System.Windows.Window;
using UIElement = System.Windows.UIElement;
using Binding = System.Windows.Data.Binding;

using WinHost.CSharp;

namespace WinHost
{
    [DebuggerDisplay("{m_ShortTitle}")]
    unsafe partial class View : Window, IDisposable
    {
        // ======== PREFERENCES ========
        private const int PREF_WINDOW_NFC = 5;
        /// <summary>
        /// Preference identifiers passed to Module1.pref and matched in onPrefChange against the id
        /// taken from a preference-change message. Each routes to a different apply method there.
        /// </summary>
        private const int PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE = 136;
        private const int PREF_AUTO_HIDE_MENU_AND_TOOLBARS_WRAP = 137;
        private const int PREF_TOOL_WINDOW_IN_TASKBAR = 139;
        private const int PREF_LOG_ACTIVITY = 146;

        /// <summary>
        /// Values compared with what Module1.pref returns. For the mode preference, any value other
        /// than the off value enables auto-hide. Only the when-small value makes it depend on
        /// window height, so any other non-off value turns auto-hide on regardless of size.
        /// </summary>
        private const int AUTO_HIDE_MENU_AND_TOOLBARS_OFF = 1;
        private const int AUTO_HIDE_MENU_AND_TOOLBARS_WHEN_SMALL = 2;
        /// <summary>
        /// When the wrap preference equals this value, applyWrapMainMenuPref passes true to
        /// setWrapMainMenu and the menu gets the wrapping items panel.
        /// </summary>
        private const int AUTO_HIDE_MENU_AND_TOOLBARS_WRAP_OFF = 1;
        /// <summary>
        /// addToolChildView hides a bordered tool child from the taskbar only when the taskbar
        /// preference equals this value; any other value leaves ShowInTaskbar as it was.
        /// </summary>
        private const int TOOL_WINDOW_IN_TASKBAR_OFF = 0;

        // ======== DATA ========
        protected bool m_bAssureOnScreenRecursionGuard = false;

        // custom event handlers for handling shortcut bubbling
        protected bool m_continueRoutingCommands = false;

        /// <summary>
        /// Per-view tool selections read and written by the virtual get/set tool methods; derived
        /// views may keep their own state instead.
        /// </summary>
        protected CursorEnum m_WindowTool = 0;
        protected CursorEnum m_GraphTool = 0;

        /// <summary>
        /// m_RootGrid becomes the Window's real content in the constructor. m_MainDock sits inside
        /// it and holds the docking areas plus the content grid, which is added last so
        /// LastChildFill gives it the remaining space.
        /// </summary>
        protected Grid m_RootGrid;
        protected DockPanel m_MainDock;

        /// <summary>
        /// Docking areas are created only for bordered views and stay null for borderless ones.
        /// Code that touches them must either run only for bordered views or check for null, as
        /// cleanup does.
        /// </summary>
        protected Grid m_DockLeftGrid;
        protected StackPanel m_DockTopStackPanel;
        protected Grid m_DockRightGrid;
        protected StackPanel m_DockBottomStackPanel;

        /// <summary>
        /// Client-area container from createContentGrid. The Content property reads and replaces
        /// its first child.
        /// </summary>
        protected Grid m_ContentGrid;

        /// <summary>
        /// Side trays are created lazily by getToolBarTray. onToolBarTrayEmpty resets the left,
        /// right and bottom fields to null so a later request builds a fresh tray.
        /// </summary>
        protected ELRORIAToolBarTray m_TBTrayLeft = null;
        protected ELRORIAToolBarTray m_TBTrayTop = null;
        protected ELRORIAToolBarTray m_TBTrayRight = null;
        protected ELRORIAToolBarTray m_TBTrayBottom = null;

        /// <summary>
        /// Holders that wrap each tray. createToolBarTray stores them and adds them to the matching
        /// docking area; showToolBars toggles their visibility.
        /// </summary>
        protected ELRORIAToolBarTrayHolder m_TBTrayHolderLeft;
        protected ELRORIAToolBarTrayHolder m_TBTrayHolderTop;
        protected ELRORIAToolBarTrayHolder m_TBTrayHolderRight;
        protected ELRORIAToolBarTrayHolder m_TBTrayHolderBottom;

        /// <summary>
        /// Zoom-mode layout is a three-column grid: window list, splitter, client panel.
        /// createZoomModeSplitter builds it, and the column proportions come from WindowMgr.
        /// </summary>
        protected Grid m_ZoomModeGrid;
        protected GridSplitter m_ZoomModeSplitter;

        /// <summary>
        /// m_MainMenuRoot arrives in onMainMenuStart and its items are moved into m_MainMenu by
        /// onMainMenuComplete. deleteMainMenu disposes both and nulls them.
        /// </summary>
        protected ELRORIAMenuItem m_MainMenuRoot;
        protected Menu m_MainMenu;
        /// <summary>
        /// Auto-hide pieces exist only for bordered views. The animator expands and collapses the
        /// menu, and it is cross-linked with the strip in the constructor.
        /// </summary>
        protected MenuAnimator m_MenuAnimator;
        protected MenuAutoHideStrip m_MenuAutoHideStrip;
        /// <summary>
        /// Closed by the user; onMenuHintToastClosed unsubscribes, removes and disposes it, then
        /// nulls the field.
        /// </summary>
        protected MenuHintToast m_MenuHintToast;

        // feedback window for drags
        protected WPFDragWindow m_pDragWindow = null;
        /// <summary>
        /// m_bExtendedDrag is set when a drag enters with the right mouse button down.
        /// m_extendedDragAction records the copy, move or cancel choice from the three
        /// onExtendedDrag handlers. m_dragRect is zeroed whenever the feedback window closes.
        /// </summary>
        protected bool m_bExtendedDrag = false;
        protected DragDropEffects m_extendedDragAction;
        protected Rect m_dragRect;
        /// <summary>
        /// Created when the menu loses focus while Alt is held. A System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, which is why the elapsed handler posts its work back to
        /// the dispatcher.
        /// </summary>
        protected System.Timers.Timer m_LoseFocusTimer;

        /// <summary>
        /// Handle to the queued init callback, kept so bringViewToTop can abort and requeue it. It
        /// is cleared as soon as the callback runs.
        /// </summary>
        protected DispatcherOperation m_InitDispatcherOperation = null;
        /// <summary>
        /// Guards initComplete so the ViewCreated event and loadWindowState run at most once per
        /// view.
        /// </summary>
        bool m_bInitCompleteCalled = false;

        /// <summary>
        /// Instance command binding state; bindings themselves are added by
        /// addInstanceCommandBinding and cleared by removeCommandBindings.
        /// </summary>
        bool m_bInstanceCommandBindingsInitialized = false;

        /// <summary>
        /// Regular and tool child views. onChildViewClosed removes a closed child from whichever
        /// list holds it and drops its Closed subscription.
        /// </summary>
        private ObservableCollection<View> m_ChildViews;
        private ObservableCollection<View> m_ToolChildViews;

        /// <summary>
        /// Filtered view over m_ChildViews that accepts only visible children. A child refreshes it
        /// from its own onIsVisibleChanged.
        /// </summary>
        CollectionViewSource m_VisibleChildViewSource;

        /// <summary>
        /// Written only through the ParentView setter, which also moves the Closed subscription
        /// from the old parent to the new one.
        /// </summary>
        View m_ParentView = null;

        bool m_Closed = false;
        /// <summary>
        /// Set true on a child through NeedsThumbnailUpdate, which also sets the parent's child
        /// flag. The parent flag is a plain field with no side effects.
        /// </summary>
        bool m_NeedsThumbnailUpdate;
        bool m_ChildNeedsThumbnailUpdate;

        /// <summary>
        /// Position-saving settings stored for callers through properties; this class only stores
        /// them.
        /// </summary>
        bool m_bPositionRestored = false;
        bool m_bSavePositionOnly = false;
        string m_savePositionKey;

        /// <summary>
        /// Returned by both ShortTitle and the Title property declared here, and shown by the
        /// debugger display attribute.
        /// </summary>
        string m_ShortTitle;

        /// <summary>
        /// A view appears in the window list and keeps the application alive unless a caller turns
        /// these off.
        /// </summary>
        bool m_bShowInWindowList = true;
        bool m_bKeepsELRORIAAlive = true;
        /// <summary>
        /// Created on first use by getToolBarMgr and disposed in cleanup.
        /// </summary>
        ToolBarMgr m_ToolBarMgr = null;

        /// <summary>
        /// Set after the first initToolBars. initToolBars can run again from recreateToolbars, so
        /// this keeps the right-click handlers on the docking areas from being attached twice.
        /// </summary>
        bool m_bToolBarsInitialized = false;

        /// <summary>
        /// Backing field for InAutoHideMode. collapseAutoHideMenu reads it directly and skips the
        /// setter's rules.
        /// </summary>
        bool m_bInAutoHideMode;

        /// <summary>
        /// NeverAutoHide blocks entering auto-hide in the InAutoHideMode setter and forces wrapping
        /// in applyWrapMainMenuPref. TreatAsAlwaysSmall makes the when-small preference act as if
        /// the window were always below the height limit.
        /// </summary>
        public enum AutoHideOverrideModes
        {
            NoOverride,
            NeverAutoHide,
            TreatAsAlwaysSmall,
        };

        /**
         * Derived classes may override.
         * Utilized to disable the pref-based mechanism for entering/exiting AutoHide mode.
         * Override value is honored regardless of pref state.
         */
        protected virtual AutoHideOverrideModes AutoHideOverride { get { return AutoHideOverrideModes.NoOverride; } }

        /// <summary>
        /// Only a real change reaches onAutoHideModeChanged. Leaving auto-hide is always allowed,
        /// but setting true is ignored while the override is NeverAutoHide, so the field stays
        /// false and no visual update happens.
        /// </summary>
        protected bool InAutoHideMode
        {
            get { return m_bInAutoHideMode; }
            set
            {
                if (value != InAutoHideMode)
                {
                    if (!value || AutoHideOverride != AutoHideOverrideModes.NeverAutoHide)
                    {
                        m_bInAutoHideMode = value;
                        onAutoHideModeChanged();
                    }
                }
            }

        }

        /// <summary>
        /// Query form of the height rule in applyAutoHidePref: it returns the mode that would be
        /// chosen for a height without changing any state. With the when-small preference, a
        /// non-editor view at height 250 gives true (250 &lt; 280), and an editor view at 250 gives
        /// false (250 is not below 170). Views without a main menu, or with SuppressAutoHide set,
        /// always get false.
        /// </summary>
        protected bool computeAutoHide(double height)
        {
            if (!HasMainMenu)
                return false;
            if (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) != AUTO_HIDE_MENU_AND_TOOLBARS_OFF &&
                !SuppressAutoHide)
            {
                // Any non-off mode other than when-small leaves this true, so auto-hide is on
                // whatever the height.
                bool bEnterAutoHide = true;
                if (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) ==
                    AUTO_HIDE_MENU_AND_TOOLBARS_WHEN_SMALL)
                {
                    if (AutoHideOverride == AutoHideOverrideModes.TreatAsAlwaysSmall)
                        bEnterAutoHide = true;
                    else if (IsEditorView)
                        bEnterAutoHide = height < s_MinHeightForHorizontalBars_TextEditor;
                    else
                        bEnterAutoHide = height < s_MinHeightForHorizontalBars;
                }
                return bEnterAutoHide;
            }
            return false;
        }

        /// <summary>
        /// In auto-hide the menu always wraps; outside it the wrap preference decides. The
        /// docked-view visuals are updated only after the items panel swap.
        /// </summary>
        protected void onAutoHideModeChanged()
        {
            if (InAutoHideMode)
            {
                setWrapMainMenu(true);
            }
            else
            {
                applyWrapMainMenuPref();
            }

            //
            // Update docked views' menus according to the new state. While in AutoHide
            // mode, menus are displayed "inline" and dockable views' corners are clipped
            // to avoid un-natural docked window layout.
            //
            updateAutoHideMenuVisuals(InAutoHideMode);
        }

        /// <summary>
        /// Closing the toast clears the application-wide flag that controls whether the hint is
        /// offered.
        /// </summary>
        protected void onMenuHintToastClosing(object sender, RoutedEventArgs e)
        {
            WpfApp.Instance.ShowMenuHintToast = false;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs after the toast has closed. The handlers are removed with new delegates over the
        /// same methods and target, which removes the originals because delegates compare by target
        /// and method.
        /// </summary>
        protected void onMenuHintToastClosed(object sender, RoutedEventArgs e)
        {
            //
            // Unsub
            //
            m_MenuHintToast.Closing -= new RoutedEventHandler(onMenuHintToastClosing);
            m_MenuHintToast.Closed -= new RoutedEventHandler(onMenuHintToastClosed);
            m_MenuHintToast.ShowPreferences -= new RoutedEventHandler(onMenuHintShowPreferences);

            //
            // Remove
            //
            if (m_MainDock.Children.Contains(m_MenuHintToast))
            {
                m_MainDock.Children.Remove(m_MenuHintToast);
            }

            //
            // Kill
            //
            IDisposable disposable = m_MenuHintToast as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            m_MenuHintToast = null;
        }

        /// <summary>
        /// Forwards the toast's preferences request to WpfApp to open the preferences dialog.
        /// </summary>
        protected void onMenuHintShowPreferences(object sender, RoutedEventArgs e)
        {
            WpfApp.Instance.preferencesDlg(true);
            GC.KeepAlive(this);
        }

        /**
         * Re-init the MainMenu to use the desired ItemsPanel
         */
        protected void setWrapMainMenu(bool bWrap)
        {
            // Nothing happens before the menu exists. findResource calls FindResource, which
            // throws ResourceReferenceKeyNotFoundException for a missing key; that case is
            // swallowed, so the menu keeps its current items panel.
            if (null != m_MainMenu)
            {
                //
                // Swap ItemsPanelTempate, which drives whether or not the menu
                // visually wraps or not.
                //
                var template = bWrap ? "ELRORIAMenuWrappingItemsPanel" : "ELRORIAMenuNonWrappingItemsPanel";
                try
                {
                    var itemsPanel = (ItemsPanelTemplate)findResource(template);
                    m_MainMenu.ItemsPanel = itemsPanel;
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                }
            }
            // GC.KeepAlive(this) recurs throughout the class; it keeps this view reachable by the
            // collector at least until that call.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Called when leaving auto-hide, from onMainMenuComplete, and from onPrefChange when the
        /// wrap preference changes outside auto-hide. NeverAutoHide views always get the wrapping
        /// panel, whatever the preference says.
        /// </summary>
        protected void applyWrapMainMenuPref()
        {
            setWrapMainMenu(AutoHideOverride == AutoHideOverrideModes.NeverAutoHide ||
                            Module1.pref(
                                PREF_AUTO_HIDE_MENU_AND_TOOLBARS_WRAP, null) == AUTO_HIDE_MENU_AND_TOOLBARS_WRAP_OFF);
        }

        /// <summary>
        /// Re-evaluates toolbar visibility and auto-hide state for a size; called from
        /// OnRenderSizeChanged and from onPrefChange with the actual size. Example: at 260 wide by
        /// 300 high with the when-small preference, the left and right areas collapse (260 &lt;
        /// 280), the bottom area stays visible (300 is not below 280), and a non-editor view leaves
        /// auto-hide.
        /// </summary>
        protected void applyAutoHidePref(double width, double height)
        {
            if (HasMainMenu)
            {
                //
                // Check AutoHide prefs to see if entering AutoHide mode or not.
                //
                if (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) != AUTO_HIDE_MENU_AND_TOOLBARS_OFF &&
                    !SuppressAutoHide)
                {
                    //
                    // Set vertical tool-bar vis
                    //
                    Visibility vis = Visibility.Visible;
                    // A width below 280 collapses both vertical areas together; they are never
                    // split.
                    if (width < s_MinWidthForVerticalBars)
                    {
                        vis = Visibility.Collapsed;
                    }
                    // Each area is compared before assignment, so an unchanged Visibility is not
                    // written again on every size change.
                    if (m_DockLeftGrid.Visibility != vis)
                        m_DockLeftGrid.Visibility = vis;
                    if (m_DockRightGrid.Visibility != vis)
                        m_DockRightGrid.Visibility = vis;

                    //
                    // Set horizontal tool-bar vis
                    //
                    if (height < s_MinHeightForHorizontalBars)
                    {

                        // Hidden rather than Collapsed: the bottom area keeps its layout space
                        // while hidden, whereas the vertical areas above give theirs up.
                        m_DockBottomStackPanel.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        m_DockBottomStackPanel.Visibility = Visibility.Visible;
                    }

                    //
                    // Determine if we should be in AutoHide mode or not
                    //
                    if (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) ==
                        AUTO_HIDE_MENU_AND_TOOLBARS_WHEN_SMALL)
                    {
                        // TreatAsAlwaysSmall ignores the height entirely; editor views use the
                        // lower 170 threshold and other views 280.
                        if (AutoHideOverride == AutoHideOverrideModes.TreatAsAlwaysSmall)
                        {
                            InAutoHideMode = true;
                        }
                        else if (IsEditorView)
                        {
                            InAutoHideMode = height < s_MinHeightForHorizontalBars_TextEditor;
                        }
                        else
                        {
                            InAutoHideMode = height < s_MinHeightForHorizontalBars;
                        }
                    }
                    else
                    {
                        // Non-off modes other than when-small always request auto-hide. The setter
                        // still refuses it for NeverAutoHide views.
                        InAutoHideMode = true;
                    }
                }
                else
                {
                    //
                    // Set Defaults
                    //
                    InAutoHideMode = false;
                    // With auto-hide off or suppressed, the mode is left and every docking area
                    // returns to visible, undoing any earlier collapse or hide.
                    m_DockLeftGrid.Visibility = Visibility.Visible;
                    m_DockRightGrid.Visibility = Visibility.Visible;
                    m_DockBottomStackPanel.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Empty hook called by onPrefChange for the main-window preference; derived views supply
        /// the behaviour.
        /// </summary>
        protected virtual void applyMainWindowPref()
        {
        }

        /// <summary>
        /// Empty hook called by onPrefChange for the log-activity preference.
        /// </summary>
        protected virtual void applyShowLogActivityPref()
        {
        }

        /// <summary>
        /// In auto-hide mode, focus arriving at the menu cancels a pending collapse timer and
        /// expands the menu. This way, leaving the menu with Alt held and coming back within 500 ms
        /// does not collapse it.
        /// </summary>
        protected void onMainMenu_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (InAutoHideMode)
            {
                if (m_LoseFocusTimer != null && m_LoseFocusTimer.Enabled)
                {
                    m_LoseFocusTimer.Stop();
                    // The handler is removed before the reference is dropped so a stopped timer
                    // cannot call back into this view.
                    m_LoseFocusTimer.Elapsed -= new ElapsedEventHandler(onLostFocusTimerElapsed);
                    m_LoseFocusTimer = null;
                }

                if (!m_MenuAnimator.IsExpanded)
                {
                    m_MenuAnimator.IsExpanded = true;
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// In auto-hide mode, the menu collapses when focus leaves for anything that is not a Menu
        /// or MenuItem, so moving between submenus keeps it open. While either Alt key is down, the
        /// collapse is deferred to a 500 ms timer instead, and only one timer exists at a time.
        /// </summary>
        protected void onMainMenu_PreviewLostKeyboardFocus(object __unnamed000, KeyboardFocusChangedEventArgs e)
        {
            if (InAutoHideMode)
            {
                IInputElement newFocus = e.NewFocus;
                // NewFocus can be null when focus leaves the window; null is neither a Menu nor a
                // MenuItem, so that case also collapses or starts the timer.
                if ((!(newFocus is MenuItem)) && (!(newFocus is Menu)))
                {
                    if (!Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt))
                    {
                        m_MenuAnimator.IsExpanded = false;
                    }
                    else if (m_LoseFocusTimer == null)
                    {
                        m_LoseFocusTimer = new System.Timers.Timer();
                        m_LoseFocusTimer.Interval = 500; // ms
                        m_LoseFocusTimer.Elapsed += new ElapsedEventHandler(onLostFocusTimerElapsed);
                        m_LoseFocusTimer.Start();
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The null check skips a timer that the focus handler already cancelled. Elapsed runs off
        /// the UI thread, so the collapse is posted to the dispatcher rather than touching the
        /// animator here.
        /// </summary>
        protected void onLostFocusTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (m_LoseFocusTimer != null)
            {
                m_LoseFocusTimer.Stop();
                m_LoseFocusTimer.Elapsed -= new ElapsedEventHandler(onLostFocusTimerElapsed);
                m_LoseFocusTimer = null;

                // collapseAutoHideMenu re-checks auto-hide mode when it runs, so a mode change in
                // between leaves the menu alone.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(collapseAutoHideMenu));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Pending-work flags. PendingVisChange is cleared by changeVisibility, PendingFinishUI by
        /// finishUI, and PendingCreateMainMenu and PendingInitEvent in processQueuedInitEvents.
        /// HasPendingEvents combines several of them.
        /// </summary>
        protected bool m_bPendingVisChange;
        protected bool PendingVisChange
        {
            get { return m_bPendingVisChange; }
            set { m_bPendingVisChange = value; }
        }
        protected Visibility m_PendingVisibility;
        protected Visibility PendingVisibility
        {
            get { return m_PendingVisibility; }
            set { m_PendingVisibility = value; }
        }
        protected bool m_bPendingFinishUI;
        protected bool PendingFinishUI
        {
            get { return m_bPendingFinishUI; }
            set { m_bPendingFinishUI = value; }
        }
        protected bool m_bPendingMeasure = false;
        public bool PendingMeasure
        {
            get { return m_bPendingMeasure; }
            set { m_bPendingMeasure = value; }
        }
        /// <summary>
        /// Kept as a count: each queueBringViewToTop adds one, and each run of bringViewToTop
        /// removes one, never going below zero. Three queued requests leave it at 3 until all three
        /// run.
        /// </summary>
        protected int m__PendingBringToTop = 0;
        public int PendingBringToTop
        {
            get { return m__PendingBringToTop; }
            set { m__PendingBringToTop = value; }
        }
        protected bool m_bPendingCreateMainMenu;
        protected bool PendingCreateMainMenu
        {
            get { return m_bPendingCreateMainMenu; }
            set { m_bPendingCreateMainMenu = value; }
        }
        protected bool m_bPendingInitEvent;
        protected bool PendingInitEvent
        {
            get { return m_bPendingInitEvent; }
            set { m_bPendingInitEvent = value; }
        }

        /// <summary>
        /// Exposed through AutoMaximized. It is cleared on entering zoom mode; if it is set again
        /// when leaving zoom mode, a maximized window is restored to normal.
        /// </summary>
        protected bool m_bAutoMaximized = false;

        /// <summary>
        /// Taskbar visibility is re-applied on every window-state change, before base handling
        /// raises StateChanged.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            applyShowInTaskbarPref();

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Default for views that never wait for a first paint; derived views may report false
        /// until they have drawn.
        /// </summary>
        protected virtual bool PaintedOnce
        {
            get { return true; }
        }

        /// <summary>
        /// Floating tool children are owned by the first view WindowMgr associates with this one.
        /// If there is none and this view is visible, this view owns them. Non-floating children
        /// get no owner. Owner is assigned even when null, which clears any earlier owner.
        /// </summary>
        protected void setToolChildOwner(View childView)
        {
            View owner = null;
            if (childView.IsFloating)
            {
                owner = WindowMgr.Instance.getFirstAssociatedView(this);
                if (owner == null && Visibility == Visibility.Visible)
                {
                    owner = this;
                }
            }
            childView.Owner = owner;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Filter for VisibleChildViewSource: only View items whose Visibility is Visible pass.
        /// Hidden, collapsed and non-View items are rejected.
        /// </summary>
        protected void onVisibleChildViewFilter(object sender, FilterEventArgs e)
        {
            View childView = e.Item as View;
            if (childView != null && childView.Visibility == Visibility.Visible)
            {
                e.Accepted = true;
            }
            else
            {
                e.Accepted = false;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Raised only through raise_SelectForArrangeChanged; null-checked so it is harmless with
        /// no subscribers.
        /// </summary>
        public event System.EventHandler SelectForArrangeChanged;
        protected void raise_SelectForArrangeChanged(object value0, EventArgs value1)
        {
            if (SelectForArrangeChanged != null)
                SelectForArrangeChanged(value0, value1);
        }

        /// <summary>
        /// Raised from onParentViewChanged each time the ParentView setter runs, including when it
        /// is set to the same view or to null.
        /// </summary>
        public event System.EventHandler ParentViewChanged;
        protected void raise_ParentViewChanged(object value0, EventArgs value1)
        {
            if (ParentViewChanged != null)
                ParentViewChanged(value0, value1);
        }

        //--------------------------------------
        // InstanceCommand binding mechanism
        //  -> Top level windows push to child
        //     via menu.BeginInit 
        void addInstanceCommandBinding(string action)
        {
            // Looks up the routed command by action name; an unknown name yields null and adds
            // nothing. The binding's handlers are the virtual instance handlers, which mark the
            // event handled so routing stops at this view.
            RoutedCommand cmd = WpfApp.Instance.getCommand(action);
            if (cmd != null)
            {
                CommandBindingCollection collection = CommandBindings;
                CommandBinding cb = new CommandBinding(cmd);

                cb.Executed += new ExecutedRoutedEventHandler(onViewExecuteCommand);
                cb.CanExecute += new CanExecuteRoutedEventHandler(onViewCanExecuteCommand);

                collection.Add(cb);
            }
            GC.KeepAlive(this);
        }

        private void removeCommandBindings()
        {
            // Clears every instance binding on this window; bindings registered for the View class
            // through CommandManager are separate and remain.
            CommandBindings.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Background-priority callback queued by queueInitEvent. Both the pending flag and the
        /// handle are cleared first, so a queueInitEvent call made during finishUI or
        /// updateMainMenu schedules a new run. UI is finished before the menu is created, and both
        /// happen before a visibility change shows the window. Once dispatcher shutdown has
        /// started, nothing runs and the other pending flags stay as they are.
        /// </summary>
        private void processQueuedInitEvents()
        {
            PendingInitEvent = false;
            m_InitDispatcherOperation = null;

            if (WpfApp.Instance.Dispatcher.HasShutdownStarted)
            {
                GC.KeepAlive(this);
            }
            else
            {
                //
                // Finish UI before anything else at init time
                //
                if (PendingFinishUI)
                {
                    finishUI();
                }

                //
                // Create the main menu if it was requested while
                // we were waiting for the init event
                //
                if (PendingCreateMainMenu)
                {
                    // The flag is cleared before calling WindowMgr, so a request made during menu
                    // creation queues a fresh run.
                    PendingCreateMainMenu = false;
                    WindowMgr.Instance.updateMainMenu(this);
                }

                //
                // Handle any visibility changes submitted while
                // we were waiting for the init event
                //
                if (PendingVisChange)
                {
                    // changeVisibility clears PendingVisChange, so the change is applied once.
                    changeVisibility(PendingVisibility);
                }
            }
        }

        protected void closeDragFeedbackWindow()
        {
            // Hides, closes and forgets the feedback window, then zeroes the drag rectangle.
            // Calling it with no window open still resets the rectangle.
            if (m_pDragWindow != null)
            {
                m_pDragWindow.Hide();
                m_pDragWindow.Close();
                m_pDragWindow = null;
            }
            m_dragRect.X = 0;
            m_dragRect.Y = 0;
            m_dragRect.Height = 0;
            m_dragRect.Width = 0;
            GC.KeepAlive(this);
        }

        protected virtual bool canShowHelp()
        {
            // Default lets F1 help run for every view; derived views can refuse it through
            // canExecuteF1HelpCommand.
            return true;
        }

        protected virtual void showHelp()
        {
            // Opens help for whatever target Module1 reports as current, not for this view in
            // particular.
            Module1.help(Module1.getHelpTarget());
            GC.KeepAlive(this);
        }

        protected void initComplete()
        {
            // ViewCreated is raised before the saved window state loads, so handlers see the view
            // before its position and size are restored.
            if (!m_bInitCompleteCalled)
            {
                m_bInitCompleteCalled = true;

                raise_ViewCreated(this, new EventArgs());

                loadWindowState();
            }
        }

        protected void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected override void OnClosed(EventArgs e)
        {
            // Base handling, including raising Closed, runs before m_Closed is set, so Closed
            // handlers still see isClosed as false.
            base.OnClosed(e);

            //
            // Note: Override on derived classes, be sure to call
            // down the chain to parent set this and keep the fundamental
            // mechanism functioning
            //
            m_Closed = true;
        }

        /// <summary>
        /// Class-level CanExecute for every command registered through registerClassCommandBinding.
        /// The sender is cast to Window and then to View, which holds because the binding is
        /// registered for the View type. Commands report disabled as soon as finalization is
        /// running.
        /// </summary>
        protected static void canExecuteCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            //
            // Give up immediately if the whole kit caboodle
            // is shutting down
            //
            if (Module1.finalizeIsRunning())
            {
                args.CanExecute = false;
                return;
            }

            //
            // If the window is minimized we just allow all the commands since we have no way to determine which window is especially active.
            // The only thing the user can do is restore one of the windows at which point indivdual commands will then be disabled or enabled
            // propery according to which window took focus.
            //
            System.Windows.Window window = (System.Windows.Window)sender;
            // A minimized window enables every command; any other state defers to WindowMgr with
            // this view as the context.
            if (window.WindowState == WindowState.Minimized)
            {
                args.CanExecute = true;
            }
            else
            {
                WindowMgr.Instance.canExecuteCommand(sender, args, (View)sender);
            }
        }

        protected static void executeCommand(object sender, ExecutedRoutedEventArgs args)
        {
            // Class-level Executed handler; WindowMgr receives the sender and arguments unchanged.
            WindowMgr.Instance.executeCommand(sender, args);
        }

        /**
         * Derived classes may override.  Default behavior allows the submenu to open.
         *
         * @param nSubmenuID submenu to be opened
         * @return true if submenu can open, false if not
         */
        public virtual bool allowSubmenuOpen(int nSubmenuID)
        {
            return true;
        }

        /// <summary>
        /// Class-level CanExecute for submenu commands; WindowMgr decides, and may consult the
        /// virtual allowSubmenuOpen on the view.
        /// </summary>
        protected static void allowSubmenuOpen(object sender, CanExecuteRoutedEventArgs args)
        {
            WindowMgr.Instance.allowSubmenuOpen(sender, args);
        }

        /// <summary>
        /// Regular children are checked first, so a view in both lists would be removed only from
        /// m_ChildViews. The Closed handler is removed in either case.
        /// </summary>
        protected void onChildViewClosed(object sender, EventArgs args)
        {
            View childView = sender as View;
            if (childView != null)
            {
                if (m_ChildViews.Contains(childView))
                {
                    m_ChildViews.Remove(childView);
                }
                else if (m_ToolChildViews.Contains(childView))
                {
                    m_ToolChildViews.Remove(childView);
                }
                childView.Closed -= new EventHandler(onChildViewClosed);
            }
            GC.KeepAlive(this);
        }

        protected void onVisChildViewCollChangedIntl(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Adapts the collection-changed event to the virtual onVisChildViewCollChanged, which
            // derived views override to react to visible children coming and going.
            onVisChildViewCollChanged(args);
        }

        protected virtual void onVisChildViewCollChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // do nothing
        }

        protected virtual void onParentViewChanged(View newParent)
        {
            // Raises ParentViewChanged with this view as sender; the new parent is not passed on,
            // so handlers read ParentView.
            raise_ParentViewChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The parent link is cleared, which also drops the subscription to the closing parent.
        /// WindowMgr is then asked to queue a search for a new parent.
        /// </summary>
        protected void onParentViewClosed(object sender, EventArgs args)
        {
            //
            // Drop imlicit parent-child relationship
            // and try to find a new one.
            //
            ParentView = null;
            WindowMgr.Instance.queueAssignViewToParent(this);
        }

        /// <summary>
        /// Hiding a view deselects it for arrange. A parent's filtered child view is refreshed on
        /// every visibility change so consumers see the child appear or disappear.
        /// </summary>
        protected virtual void onIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility == Visibility.Hidden)
            {
                selectForArrange(false);
            }

            //
            // If we have a parent, refresh the view's filter to trigger
            // consumer update.
            //
            if (ParentView != null)
            {
                ParentView.VisibleChildViewSource.View.Refresh();
            }
            GC.KeepAlive(this);
        }

        protected virtual void finishUI()
        {
            // The flag is cleared before toolbars are built, so a re-entrant check sees the UI as
            // finished.
            PendingFinishUI = false;
            initToolBars();
        }

        protected ELRORIAToolBarTray createToolBarTray(ToolBarTrayID trayID)
        {
            //
            // define orientation based on which tray
            //
            Orientation orientation;
            // Top and Bottom trays are horizontal; Left, Right and any other id give a vertical
            // tray.
            switch (trayID)
            {
                case ToolBarTrayID.Top:
                case ToolBarTrayID.Bottom:
                    orientation = Orientation.Horizontal;
                    break;

                default:
                    orientation = Orientation.Vertical;
                    break;
            }

            //
            // Create Tray
            //
            ELRORIAToolBarTray tray = new ELRORIAToolBarTray(trayID);
            {
                //
                // set the orientation
                //
                tray.Orientation = orientation;

                //
                // we want to have the window title bar below the top menu/toolbars
                // this does nothing about the bug with collapsing the window height below the title bar height
                //
                if (ToolBarTrayID.Top == trayID)
                {
                    // Keeps a minimum 4-pixel height on the top tray even when it holds no
                    // toolbars.
                    tray.MinHeight = 4;
                }

                // A resource reference rather than a fixed brush, so the tray background follows
                // theme resource changes.
                tray.SetResourceReference(Control.BackgroundProperty, ThemeResKeys.ELRORIACommandBarBaseBrush);

                tray.IsLocked = false;
                if (tray.Orientation == Orientation.Horizontal)
                {
                    //
                    //  Set size constraints
                    //
                    tray.DataContext = getRootElement();
                    // Horizontal trays bind MaxWidth to the main dock's ActualWidth through
                    // MaxSizeLimiter. Vertical trays bind MaxHeight to the ActualHeight of
                    // Content, which is the content grid's first child and may be null.
                    Binding widthMaxBinding = new Binding("ActualWidth");
                    widthMaxBinding.Converter = new MaxSizeLimiter();
                    tray.SetBinding(FrameworkElement.MaxWidthProperty, widthMaxBinding);
                }
                else
                {
                    //
                    // Set size constraints
                    //
                    tray.DataContext = Content;
                    Binding limiter = new Binding("ActualHeight");
                    limiter.Converter = new MaxSizeLimiter();
                    tray.SetBinding(FrameworkElement.MaxHeightProperty, limiter);
                }
            }
            
            

            //
            // Create parent holder for tray
            //
            ELRORIAToolBarTrayHolder trayHolder = new ELRORIAToolBarTrayHolder(tray);
            // Each holder goes into its side's docking area; Bottom goes through the overridable
            // insert method. A tray with any other id is built but never placed. m_ToolBarMgr is
            // used directly below, so this must run after getToolBarMgr has created it.
            switch (trayID)
            {
                case ToolBarTrayID.Left:
                    m_TBTrayHolderLeft = trayHolder;
                    m_DockLeftGrid.Children.Add(trayHolder);
                    break;

                case ToolBarTrayID.Top:
                    m_TBTrayHolderTop = trayHolder;
                    m_DockTopStackPanel.Children.Add(trayHolder);
                    break;

                case ToolBarTrayID.Right:
                    m_TBTrayHolderRight = trayHolder;
                    m_DockRightGrid.Children.Add(trayHolder);
                    break;

                case ToolBarTrayID.Bottom:
                    m_TBTrayHolderBottom = trayHolder;
                    // Derived views can override where the bottom tray lands; the default puts it
                    // first in the bottom panel.
                    insertBottomToolBarTray(trayHolder);
                    break;
                default:
                    break;
            }

            //
            // Let the toolbar manager fill in the details
            //
            m_ToolBarMgr.manageTray(tray);
            GC.KeepAlive(this);
            return tray;
        }

        protected ToolBarMgr getToolBarMgr()
        {
            // Lazily creates the manager, so every caller that needs it should go through this
            // method rather than the field.
            if (m_ToolBarMgr == null)
            {
                m_ToolBarMgr = new ToolBarMgr(this);
            }
            return m_ToolBarMgr;
        }

        protected void initToolBars()
        {
            // Views that do not support toolbars skip everything, including the context-menu
            // handlers.
            if (SupportsToolBars)
            {
                getToolBarMgr().initToolBars();
                // Passing -1 cast to CursorEnum as the previous tool asks onToolChanged to refresh
                // toolbar state after the toolbars are rebuilt.
                onToolChanged((CursorEnum)(-1));

                if (!m_bToolBarsInitialized)
                {
                    // Right-click menus are attached only to the top, left and right areas; the
                    // bottom panel gets none.
                    m_DockTopStackPanel.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(onDockAreaContextMenu);
                    m_DockLeftGrid.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(onDockAreaContextMenu);
                    m_DockRightGrid.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(onDockAreaContextMenu);
                }

                m_bToolBarsInitialized = true;
            }
        }

        protected FrameworkElement getRootElement()
        {
            // The main dock serves as the binding source for horizontal tray and main menu width
            // limits.
            return m_MainDock;
        }

        protected void queueInitEvent()
        {
            // At most one init callback is queued at a time; later requests only set their own
            // flags and ride along with the queued run.
            if (!PendingInitEvent)
            {
                PendingInitEvent = true;
                m_InitDispatcherOperation =
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(processQueuedInitEvents));
            }
            GC.KeepAlive(this);
        }

        protected void onDockAreaContextMenu(object sender, MouseButtonEventArgs args)
        {
            // Builds the toolbar context menu with no specific toolbar or tray and opens it; a
            // null menu means nothing to show.
            ContextMenu menu = getToolBarMgr().createToolBarContextMenu(null, null);
            if (menu != null)
            {
                menu.IsOpen = true;
            }
            GC.KeepAlive(this);
        }

        /**
         * Derived classes may override if another position is desired.
         */
        protected virtual void insertBottomToolBarTray(FrameworkElement newTray)
        {
            // Inserting at index 0 places the newest tray first, so a later tray appears above an
            // earlier one in the vertical bottom panel.
            m_DockBottomStackPanel.Children.Insert(0, newTray);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds the full visual tree in a fixed order: child collections and filter, name scope,
        /// root grid, main dock, docking areas or shadow strips, content grid, auto-hide strip and
        /// animator, zoom grid. It then queues the init callback. A derived constructor runs after
        /// this, so the queued callback always sees a fully constructed view.
        /// </summary>
        public View(bool isBorderless)
        {

            //
            // Init Data
            //
            m_hWnd = null;
            // The borderless flag is stored before any layout is built, because every Borderless
            // branch below reads it.
            m_bBorderless = isBorderless;

            // Creation time in UTC, exposed read-only through TimeStamp.
            m_TimeStamp = DateTime.UtcNow;

            m_ChildViews = new ObservableCollection<View>();
            m_bSavePositionOnly = false;

            //
            // Set up ChildView filter
            // that can be used to filter
            // out non visible child views.
            //
            m_VisibleChildViewSource = new CollectionViewSource();
            // Source is set before the filter and handler are attached; the collection view must
            // exist here because its CollectionChanged is subscribed immediately.
            m_VisibleChildViewSource.Source = m_ChildViews;
            m_VisibleChildViewSource.Filter += new FilterEventHandler(onVisibleChildViewFilter);
            m_VisibleChildViewSource.View.CollectionChanged += new NotifyCollectionChangedEventHandler(onVisChildViewCollChangedIntl);

            m_ToolChildViews = new ObservableCollection<View>();

            //
            // Associate outer window container
            // with *this* window, the View.
            //
            System.Windows.NameScope.SetNameScope(this, new NameScope());

            //
            // Create Root Grid
            //
            m_RootGrid = new Grid();
            // The base Content receives the root grid. This class's own Content property hides the
            // base one and works on the content grid instead.
            base.Content = m_RootGrid;
            m_RootGrid.Name = "m_RootGrid";

            //
            // Set text rendering mode to gdi style
            //
            SetValue(TextOptions.TextFormattingModeProperty, TextFormattingMode.Display);

            //
            // Engage pixel-snap constraint to avoid text smudging
            //
            UseLayoutRounding = true;

            //
            // Create main dock panel for popular controls
            // like toolbars and avoid duplicating this logic
            // in each derived class.
            //
            m_MainDock = new DockPanel();
            // LastChildFill gives the final child added, the content grid, all space left after
            // docked children.
            m_MainDock.LastChildFill = true;
            m_MainDock.Name = "m_MainDock";
            m_RootGrid.Children.Add(m_MainDock);

            //
            // Populate main dock if appropriate
            // Based on border state
            //
            if (!Borderless)
            {
                // The top panel stacks vertically, so the main menu inserted at index 0 sits above
                // the toolbar tray holders.
                m_DockTopStackPanel = new StackPanel();
                m_DockTopStackPanel.Orientation = Orientation.Vertical;
                m_DockTopStackPanel.VerticalAlignment = VerticalAlignment.Top;
                DockPanel.SetDock(m_DockTopStackPanel, Dock.Top);
                m_MainDock.Children.Add(m_DockTopStackPanel);
                m_DockTopStackPanel.Name = "m_DockTopStackPanel";
                m_DockTopStackPanel.Background = WpfApp.Instance.findBrush(ThemeResKeys.ELRORIAToolBarBackground);
                // The brush assigned on the line above is replaced by a dynamic resource reference
                // to the same key, so the background follows theme changes.
                m_DockTopStackPanel.SetResourceReference(Control.BackgroundProperty, ThemeResKeys.ELRORIAToolBarBackground);

                // The bottom panel also stacks vertically; insertBottomToolBarTray puts new
                // holders at its top.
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
                //
                // Translucent, borderless windows do not degrade the same
                // way dual-core machines will only require 1px place
                // holders for drop shadowing and alpha -- basically
                // if hardware allows, it'll do the right thing and
                // now look like garbage.
                //
                int size = 4; // px
                // The strips stay 4 px when the window allows transparency. Otherwise they shrink
                // to 1 px only when Module1 reports the current language block as a core one.
                if (!AllowsTransparency)
                {
                    if (Module1.IsCoreLanguageBlock(Module1.currentLanguageBlock()))
                    {
                        size = 1;
                    }
                }

                //
                // We only need the Right and Bottom rectangles for proper drop-shadowing in WOW.
                // We still need to maintain the "max-resize affordance" with Right and Bottom, Left and Top.
                //
                Rectangle rectRight = new Rectangle();
                // Right and bottom rectangles are sized by one dimension and stretch along the
                // other, reserving space at those two edges.
                rectRight.Width = (double)size;
                DockPanel.SetDock(rectRight, Dock.Right);
                m_MainDock.Children.Add(rectRight);

                Rectangle rectBottom = new Rectangle();
                rectBottom.Height = (double)size;
                DockPanel.SetDock(rectBottom, Dock.Bottom);
                m_MainDock.Children.Add(rectBottom);

                //
                // Set up real borderless dim-shadow effect
                //
                DropShadowEffect effect = new DropShadowEffect();
                // Drop shadow on the whole dock with default depth and blur, drawn into the space
                // left by the strips.
                effect.Opacity = .4;
                m_MainDock.Effect = effect;
            }

            //
            // Populate client area of view.
            //
            m_ContentGrid = createContentGrid();
            // Added after the docked children so LastChildFill gives it the remaining area.
            m_MainDock.Children.Add(m_ContentGrid);

            if (!Borderless)
            {
                //
                // Setup Auto-hide menu bar
                //
                double size = (double)10;
                // The AutoHideMenuHeight setting overrides the default 10 px strip height when it
                // parses as an invariant-culture integer, clamped to 0..20. For example, "14"
                // gives 14, "-3" gives 0, "35" gives 20, and "abc" leaves 10.
                string autoHideMenuHeightStr = Global.get_AppSettings("AutoHideMenuHeight");
                if (!string.IsNullOrEmpty(autoHideMenuHeightStr))
                {
                    int height = 0;
                    if (int.TryParse(autoHideMenuHeightStr, NumberStyles.Integer, CultureInfo.InvariantCulture, out height))
                    {
                        size = height;
                        if (size < 0)
                            size = 0;
                        else if (size > 20)
                            size = 20;
                    }
                }

                // The strip gets a fainter, shallower shadow than the borderless dock, at 0.2
                // opacity and depth 1.
                DropShadowEffect effect = new DropShadowEffect();
                effect.Opacity = .2;
                effect.ShadowDepth = 1;

                m_MenuAutoHideStrip = new MenuAutoHideStrip();
                m_MenuAutoHideStrip.Height = size;
                m_MenuAutoHideStrip.Name = "m_MenuAutoHideStrip";
                DockPanel.SetDock(m_MenuAutoHideStrip, Dock.Top);
                m_MenuAutoHideStrip.Margin = new Thickness(0, 0, 0, 1);
                m_MenuAutoHideStrip.Effect = effect;

                // Showing is instant while hiding takes 15 ms; the animator starts collapsed and
                // fades opacity.
                m_MenuAnimator = new MenuAnimator();
                m_MenuAnimator.ShowDuration = new Duration(new TimeSpan(0));
                m_MenuAnimator.HideDuration = new Duration(new TimeSpan(0, 0, 0, 0, 15));
                m_MenuAnimator.IsExpanded = false;
                m_MenuAnimator.OpacityAnimation = true;
                m_MenuAnimator.SnapsToDevicePixels = true;
                m_MenuAnimator.VerticalAlignment = VerticalAlignment.Top;
                m_MenuAnimator.Name = "m_MenuAnimator";
                // Grid attachments take effect only if a Grid parent hosts the animator. A z-index
                // of 9999 keeps it above its siblings there.
                Grid.SetRow(m_MenuAnimator, 0);
                Grid.SetRowSpan(m_MenuAnimator, 2);
                Panel.SetZIndex(m_MenuAnimator, 9999);
                // The two links let each side reach the other: the strip can expand the menu and
                // the animator can drive the strip.
                m_MenuAnimator.AutoHideStrip = m_MenuAutoHideStrip;
                m_MenuAutoHideStrip.MenuAnimator = m_MenuAnimator;
            }
            else
            {
                // Borderless views clear the content grid's background.
                m_ContentGrid.Background = null;
            }

            //
            // Setup zoom-mode grid (see WindowList.cs for details)
            //
            m_ZoomModeGrid = new Grid();

            // Both handlers are detached again in cleanup.
            Loaded += new RoutedEventHandler(OnLoaded);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(onIsVisibleChanged);

            //
            // Enable finishUI stuff to get processed.
            //
            PendingVisibility = System.Windows.Visibility.Visible;
            // PendingVisibility is preset to Visible, but PendingVisChange stays false, so the
            // queued init only finishes the UI unless bringViewToTop later flags the change.
            PendingFinishUI = true;
            queueInitEvent();

            //
            // Init drag feedback stuff
            //
            m_dragRect.X = 0;
            // Starts the drag rectangle empty, the same state closeDragFeedbackWindow restores.
            m_dragRect.Y = 0;
            m_dragRect.Width = 0;
            m_dragRect.Height = 0;

            //
            // Don't be a dang drop target by default
            //
            AllowDrop = false;
        }
        
        public virtual Grid createContentGrid()
        {
            // The content grid accepts drops even though the window itself sets AllowDrop to
            // false. DataContext is this view, so bindings inside reach view members.
            DropTargetGrid grid = new DropTargetGrid(false);
            grid.Name = "m_ContentGrid";
            grid.DataContext = this;
            grid.AllowDrop = true;
            GC.KeepAlive(this);
            return grid;
        }

        //====================================
        // Cleanup
        //------------------------------------
        private void cleanup()
        {
            //
            // Remove all data object references that
            // can possibly refer to windows.
            //
            removeCommandBindings();

            //
            // Remove as event handlers
            //
            if (m_ZoomModeSplitter != null)
            {
                // Each unsubscription runs only when its target exists. Borderless views never
                // created the docking areas, and the splitter and toast exist only after zoom mode
                // or the hint was used.
                m_ZoomModeSplitter.DragCompleted -= new DragCompletedEventHandler(onZoomModeSplitterDragCompleted);
            }

            if (m_DockTopStackPanel != null)
            {
                m_DockTopStackPanel.MouseRightButtonUp -= new MouseButtonEventHandler(onDockAreaContextMenu);
            }

            if (m_DockLeftGrid != null)
            {
                m_DockLeftGrid.MouseRightButtonUp -= new MouseButtonEventHandler(onDockAreaContextMenu);
            }

            if (m_DockRightGrid != null)
            {
                m_DockRightGrid.MouseRightButtonUp -= new MouseButtonEventHandler(onDockAreaContextMenu);
            }

            if (m_MenuHintToast != null)
            {
                m_MenuHintToast.Closing -= new RoutedEventHandler(onMenuHintToastClosing);
                m_MenuHintToast.Closed -= new RoutedEventHandler(onMenuHintToastClosed);
                m_MenuHintToast.ShowPreferences -= new RoutedEventHandler(onMenuHintShowPreferences);
            }

            // Detaching from the collection view stops child visibility changes from calling back
            // into a disposed view.
            m_VisibleChildViewSource.View.CollectionChanged -= new NotifyCollectionChangedEventHandler(onVisChildViewCollChangedIntl);
            IsVisibleChanged -= new DependencyPropertyChangedEventHandler(onIsVisibleChanged);
            Loaded -= new RoutedEventHandler(OnLoaded);
            IsVisibleChanged -= new DependencyPropertyChangedEventHandler(onIsVisibleChanged);

            //
            // Close down feedback window
            //
            closeDragFeedbackWindow();

            //
            // Remove as child view
            //
            View parentView = m_ParentView;
            // Drops this view's subscription to its parent's Closed, so a later close of the
            // parent no longer reaches this view. The parent's own lists still hold this view.
            if (parentView != null)
            {
                parentView.Closed -= new EventHandler(onParentViewClosed);
            }

            //
            // Kill members of note
            //
            if (m_LoseFocusTimer != null)
                ((IDisposable)m_LoseFocusTimer).Dispose();
            // Owned disposables are released after the handlers are detached. The casts to
            // IDisposable are direct for the timer, animator, strip and manager, but conditional
            // for the content grid.
            if (m_MenuAnimator != null)
                ((IDisposable)m_MenuAnimator).Dispose();
            if (m_MenuAutoHideStrip != null)
                ((IDisposable)m_MenuAutoHideStrip).Dispose();
            IDisposable disposable = m_ContentGrid as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            if (m_ToolBarMgr != null)
                ((IDisposable)m_ToolBarMgr).Dispose();
            GC.KeepAlive(this);
        }
        

        //--------------------------------------
        // Virtual/overridable methods
        //  -> Basically derived class contract

        public virtual Grid getClientPanel()
        {
            // Default has no client panel. createZoomModeSplitter puts the returned panel in
            // column 2, so zoom-capable views must override this.
            return null;
        }

        /// <summary>
        /// Static event, raised from initComplete once for each view.
        /// </summary>
        public static event EventHandler ViewCreated;

        protected static void raise_ViewCreated(object value0, EventArgs value1)
        {
            if (ViewCreated != null)
                ViewCreated(value0, value1);
        }

        //---------------------------------------
        // Public data accessors
        //   Static

        public static View getActiveView()
        {
            // Returns null when WindowMgr's active window is null or is not a View.
            View view = null;
            Window window = WindowMgr.Instance.getActiveWindow();
            if (typeof(View).IsInstanceOfType(window))
            {
                view = (View)window;
            }
            return view;
        }

        public static View fromUIElement(DependencyObject childElem)
        {
            // Finds the hosting Window of any element; returns null when the element has no window
            // or its window is not a View.
            return Window.GetWindow(childElem) as View;
        }

        static bool s_MainWindowSet = false;
        /// <summary>
        /// Clears the main-window mark on the given view and re-applies its taskbar preference. The
        /// static set flag is reset even when the argument is null.
        /// </summary>
        public static void clearMainWindow(View currMain)
        {
            if (currMain != null)
            {
                currMain.m_bIsMainWindow = false;
                currMain.applyShowInTaskbarPref();
            }
            s_MainWindowSet = false;
        }

        public static void registerClassCommandBinding(RoutedCommand cmd)
        {
            // Registers once per call for the whole View type, so every view routes this command
            // through the static canExecuteCommand and executeCommand.
            CommandBinding cb =  new CommandBinding(cmd);

            cb.Executed += new ExecutedRoutedEventHandler(executeCommand);
            cb.CanExecute += new CanExecuteRoutedEventHandler(canExecuteCommand);

            CommandManager.RegisterClassCommandBinding(typeof(View), cb);
        }

        public static void registerSubMenuClassCommandBinding(RoutedCommand cmd)
        {
            // Submenu commands get only a CanExecute handler; they are used to gate submenu
            // opening, not to execute anything.
            CommandBinding cb =  new CommandBinding(cmd);
            cb.CanExecute += new CanExecuteRoutedEventHandler(allowSubmenuOpen);
            CommandManager.RegisterClassCommandBinding(typeof(View), cb);
        }

        /// <summary>
        /// Size thresholds used by the auto-hide rules: below 280 wide, the vertical areas
        /// collapse; below 280 high, the bottom area hides and normal views auto-hide; editor views
        /// auto-hide only below 170.
        /// </summary>
        private static double s_MinWidthForVerticalBars = 280;
        private static double s_MinHeightForHorizontalBars = 280;
        private static double s_MinHeightForHorizontalBars_TextEditor = 170;

        //---------------------------------------
        // Public data accessors
        //   Virtual/Overridable

        public virtual JWindowClass* getWindowClass()
        {
            // Default native window class is null; IsEditorView passes the result to
            // Module1.isScriptWindowClass.
            return null;
        }

        /// <summary>
        /// Capability flags that default to false. Toolbars, trays and main-menu-based auto-hide
        /// all stay inactive until a derived view returns true.
        /// </summary>
        public virtual bool SupportsToolBars { get { return false; } }

        public virtual bool SupportsStatusBar { get { return false; } }

        public virtual bool HasMainMenu { get { return false; } }

        /// <summary>
        /// Plain flag read by command routing code outside this class.
        /// </summary>
        public bool ContinueRoutingCommands
        {
            get { return m_continueRoutingCommands; }
            set { m_continueRoutingCommands = value; }
        }

        public virtual void onToolChanged(CursorEnum prevTool)
        {
        }

        public virtual void setWindowTool(CursorEnum newTool)
        {
            // Stores the tool without calling onToolChanged; callers that need toolbar refresh
            // must call it themselves.
            m_WindowTool = newTool;
        }

        public virtual CursorEnum getWindowTool()
        {
            return m_WindowTool;
        }

        public virtual void setGraphTool(CursorEnum newTool)
        {
            m_GraphTool = newTool;
        }

        public virtual CursorEnum getGraphTool()
        {
            return m_GraphTool;
        }


        //---------------------------------------
        // Public data accessors
        //   Fundamental

        public void recreateMenuAndToolbars()
        {
            // Runs when the view has no main menu at all, or already has one built. A view that
            // should have a menu but has not built it yet is skipped, leaving creation to the
            // queued path.
            if (!HasMainMenu || m_MainMenu != null)
            {
                recreateMainMenu();
                recreateToolbars();
            }
        }

        public void recreateMainMenu()
        {
            // Same guard as above: a menu that has not been created yet is not forced into
            // existence here.
            if (!HasMainMenu || m_MainMenu != null)
            {
                deleteMainMenu();
                WindowMgr.Instance.updateMainMenu(this);
            }
        }

        public void deleteMainMenu()
        {
            if (m_MainMenu != null)
            {
                m_MainMenu.PreviewGotKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(onMainMenu_PreviewGotKeyboardFocus);
                m_MainMenu.PreviewLostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(onMainMenu_PreviewLostKeyboardFocus);
                // The menu was inserted into the top panel by onMainMenuComplete, so it is removed
                // from there before disposal.
                m_DockTopStackPanel.Children.Remove(m_MainMenu);

                // these have to be manually disposed since they are W32 bound objects
                IDisposable disposeMenu = m_MainMenu as IDisposable;
                if (disposeMenu != null)
                {
                    disposeMenu.Dispose();
                }
                m_MainMenu = null;
            }

            // The root is disposed even when m_MainMenu was never built, for example when
            // SuppressMenu was set.
            if (m_MainMenuRoot != null)
            {
                // these have to be manually disposed since they are W32 bound objects
                IDisposable disposeMenuRoot = m_MainMenuRoot as IDisposable;
                if (disposeMenuRoot != null)
                {
                    disposeMenuRoot.Dispose();
                }
                m_MainMenuRoot = null;
            }
        }

        public void recreateToolbars()
        {
            // All toolbars are destroyed before initToolBars rebuilds them. The right-click
            // handlers are not added again, because m_bToolBarsInitialized is already true.
            if (SupportsToolBars)
            {
                getToolBarMgr().destroyAllToolBars();
                initToolBars();
            }
        }

        public void addViewToolBarMenuItems(ItemCollection items)
        {
            // Appends the toolbar list to a caller's menu items through the manager, creating the
            // manager if needed.
            getToolBarMgr().addToolBarListToMenuItems(items);
            GC.KeepAlive(this);
        }

        //---------------------------------------
        // Private data accessors (required for no
        // reference use of resources in JavaScript)

        public object findResource(Object key)
        {
            // Thin wrappers over FindResource, which throws when the key is missing. findStyle and
            // findBrush also throw InvalidCastException when the resource is another type.
            return FindResource(key);
        }

        public Style findStyle(Object key)
        {
            return (Style)FindResource(key);
        }

        public Brush findBrush(Object key)
        {
            return (Brush)FindResource(key);
        }

        //---------------------------------------
        // Property accessors

        public bool IsMainWindow
        {
            // Written by clearMainWindow and by code that marks a view as main; this class only
            // clears it.
            get { return m_bIsMainWindow; }
        }

        /// <summary>
        /// Default view has no thumbnail panel, and setting the property does nothing.
        /// </summary>
        public virtual bool ShowThumbnailPanel
        {
            get { return false; }
            set { }
        }

        DateTime m_TimeStamp;
        /// <summary>
        /// Set once in the constructor, in UTC.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_TimeStamp; }
        }

        /// <summary>
        /// Plain switches. SuppressMenu skips building the menu in onMainMenuComplete, and
        /// SuppressAutoHide keeps auto-hide off in both auto-hide rules.
        /// </summary>
        public bool SuppressMenu { get; set; }

        public bool SuppressToolbars { get; set; }

        public bool SuppressAutoHide { get; set; }

        /// <summary>
        /// Static command shared by all views; its handlers below cast the sender to View.
        /// </summary>
        public static RoutedCommand F1HelpCommand { get; set; }

        // notice the delegates are static methods- this is a convenience thing because all embedded ELRORIA control panels
        // do the same thing with these delegates regardless of the actual view instance they are bound to via the DataContext
        public static void canExecuteF1HelpCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            // The sender must be a View, or the cast throws InvalidCastException.
            View window = (View)sender;
            args.CanExecute = window.canShowHelp();
        }

        public static void executeF1HelpCommand(object sender, ExecutedRoutedEventArgs args)
        {
            View window = (View)sender;
            window.showHelp();
        }


        /// <summary>
        /// Collapses only in auto-hide mode and only when an animator exists; borderless views have
        /// none.
        /// </summary>
        public void collapseAutoHideMenu()
        {
            if (m_bInAutoHideMode)
            {
                if (m_MenuAnimator != null)
                {
                    m_MenuAnimator.IsExpanded = false;
                }
            }
            GC.KeepAlive(this);
        }

        //---------------------------------------
        // Methods
        //   Abstract/Virtual that must be called,
        //   overridden by implementing classes

        public virtual void invalidate()
        {
        }

        public virtual bool isModal()
        {
            return false;
        }

        public virtual bool isModalDialog()
        {
            return false;
        }

        public virtual bool isStarter()
        {
            return false;
        }

        /// <summary>
        /// Overridable wrapper over InAutoHideMode for callers outside the class hierarchy.
        /// </summary>
        public virtual bool isInAutoHideMode()
        {
            return InAutoHideMode;
        }

        public virtual Document getDocument()
        {
            return null;
        }

        public virtual void doSetFocus()
        {
            // Default focuses the window itself; derived views can move focus to inner controls.
            Focus();
        }

        public virtual void doActivate(bool bCharsEdited)
        {
        }

        public virtual void save(bool bPathPresent)
        {
        }

        public virtual void saveAs(bool bPathPresent)
        {
        }

        public virtual bool canExport(FileSpec* pFileSpec)
        {
            return false;
        }

        public virtual void doExport()
        {
        }

        public virtual void suspendTopmost(WindowHandle* hwnd)
        {
        }

        public virtual void restoreTopmost()
        {
        }

        /// <summary>
        /// Visible calls Show and Hidden calls Hide. Collapsed matches neither, so it only clears
        /// the pending flag without changing the window.
        /// </summary>
        public virtual void changeVisibility(Visibility newVis)
        {
            if (newVis == Visibility.Visible)
            {
                Show();
            }
            else if (newVis == Visibility.Hidden)
            {
                Hide();
            }
            PendingVisChange = false;
        }

        /// <summary>
        /// Default views accept none of the host file, edit, tools or extension commands; WindowMgr
        /// can ask views through these.
        /// </summary>
        public virtual bool canExecuteHostFileCommand(int nCmdID)
        {
            return false;
        }

        public virtual bool canExecuteHostEditCommand(int nCmdID)
        {
            return false;
        }

        public virtual bool canExecuteHostToolsCommand(int nCmdID)
        {
            return false;
        }

        public virtual bool canExecuteExtensionCommand(GMenuItem* pmInfo)
        {
            return false;
        }

        public virtual void executeHostFileCommand(int nCmdID)
        {
        }

        public virtual void executeHostEditCommand(int nCmdID, bool bModFlag)
        {
        }

        public virtual void executeExtensionCommand(GMenuItem* pmInfo)
        {
        }

        /// <summary>
        /// Returns null for views without toolbar support and for unknown ids. With bCreateIfNeeded
        /// false, it only reports a tray that already exists.
        /// </summary>
        public virtual ELRORIAToolBarTray getToolBarTray(ToolBarTrayID trayID, bool bCreateIfNeeded)
        {
            ELRORIAToolBarTray tray = null;

            if (SupportsToolBars)
            {
                switch (trayID)
                {
                    case ToolBarTrayID.Left:
                        if (m_TBTrayLeft == null && bCreateIfNeeded)
                        {
                            m_TBTrayLeft = createToolBarTray(ToolBarTrayID.Left);
                        }
                        tray = m_TBTrayLeft;
                        break;

                    case ToolBarTrayID.Top:
                        if (m_TBTrayTop == null && bCreateIfNeeded)
                        {
                            m_TBTrayTop = createToolBarTray(ToolBarTrayID.Top);
                        }
                        tray = m_TBTrayTop;
                        break;

                    case ToolBarTrayID.Right:
                        if (m_TBTrayRight == null && bCreateIfNeeded)
                        {
                            m_TBTrayRight = createToolBarTray(ToolBarTrayID.Right);
                        }
                        tray = m_TBTrayRight;
                        break;

                    case ToolBarTrayID.Bottom:
                        if (m_TBTrayBottom == null && bCreateIfNeeded)
                        {
                            m_TBTrayBottom = createToolBarTray(ToolBarTrayID.Bottom);
                        }
                        tray = m_TBTrayBottom;
                        break;
                }
            }
            return tray;
        }

        //---------------------------------------
        // Event handlers

        // general binding versions to by used by WindowMgr
        public virtual void onViewCanExecuteCommand(object sender, CanExecuteRoutedEventArgs args)
        {
            // Instance CanExecute: WindowMgr decides with this view as the context, and the event
            // is marked handled so the class-level handler is not reached.
            WindowMgr.Instance.canExecuteCommand(sender, args, this);
            args.Handled = true;
            GC.KeepAlive(this);
        }

        public virtual void onViewExecuteCommand(object sender, ExecutedRoutedEventArgs args)
        {
            // Instance Executed handler; marking the event handled stops further routing.
            WindowMgr.Instance.executeCommand(sender, args);
            args.Handled = true;
            GC.KeepAlive(this);
        }

        //---------------------------------------
        public virtual void addZoomModeWindowList()
        {
            // The splitter and grid columns are created before the shared list is attached. The
            // list's DataContext is pointed at this view, which is how HasZoomModeWindowList tells
            // which view holds it.
            if (ViewParticipatesInZoomMode)
            {
                createZoomModeSplitter();
                m_ZoomModeSplitter.Visibility = Visibility.Visible;
                WindowMgr.Instance.ZoomModeWindowList.DataContext = this;
                updateZoomModeGridDefinitions();
                // The shared window list can have only one parent element, so it is added here
                // only while it is detached.
                if (WindowMgr.Instance.ZoomModeWindowList.Parent == null)
                {
                    m_ZoomModeGrid.Children.Add(WindowMgr.Instance.ZoomModeWindowList);
                }
                GC.KeepAlive(this);
            }
        }

        public void createZoomModeSplitter()
        {
            // Built once per view. It adds three columns: Auto for the window list, Auto for the 6
            // px splitter in column 1, and star for the client panel in column 2.
            if (m_ZoomModeSplitter == null)
            {
                m_ZoomModeSplitter = new GridSplitter();
                m_ZoomModeSplitter.DragCompleted += new DragCompletedEventHandler(onZoomModeSplitterDragCompleted);
                m_ZoomModeSplitter.HorizontalAlignment = HorizontalAlignment.Center;
                m_ZoomModeSplitter.VerticalAlignment = VerticalAlignment.Stretch;
                Grid.SetRowSpan(m_ZoomModeSplitter, 1);
                Grid.SetColumn(m_ZoomModeSplitter, 1);
                m_ZoomModeSplitter.Width = 6;
                m_ZoomModeSplitter.Height = Double.NaN;
                m_ZoomModeSplitter.Focusable = false;
                ColumnDefinition zeroColumn = new ColumnDefinition();
                zeroColumn.Width = new GridLength(0, GridUnitType.Auto);
                m_ZoomModeGrid.ColumnDefinitions.Add(zeroColumn);
                ColumnDefinition oneColumn = new ColumnDefinition();
                oneColumn.Width = new GridLength(0, GridUnitType.Auto);
                m_ZoomModeGrid.ColumnDefinitions.Add(oneColumn);
                ColumnDefinition twoColumn = new ColumnDefinition();
                twoColumn.Width = new GridLength(1, GridUnitType.Star);
                m_ZoomModeGrid.ColumnDefinitions.Add(twoColumn);

                // Needs a non-null client panel from getClientPanel; the panel is moved to column
                // 2 but not added to the grid here.
                Grid.SetColumn(getClientPanel(), 2);
                m_ZoomModeGrid.Children.Add(m_ZoomModeSplitter);
            }
            GC.KeepAlive(this);
        }

        public virtual void removeZoomModeWindowList()
        {
            if (ViewParticipatesInZoomMode)
            {
                // Clearing the DataContext ends this view's claim on the list before it is
                // detached.
                WindowMgr.Instance.ZoomModeWindowList.DataContext = null;
                if (WindowMgr.Instance.ZoomModeWindowList.Parent != null)
                {
                    m_ZoomModeGrid.Children.Remove(WindowMgr.Instance.ZoomModeWindowList);
                }
                GC.KeepAlive(this);
            }
        }

        public virtual void onEnteringZoomMode()
        {
            // Entering zoom mode resets the auto-maximized mark and re-applies the stored column
            // proportion.
            m_bAutoMaximized = false;
            updateZoomModeGridDefinitions();
        }

        public virtual void onLeavingZoomMode()
        {
            // Columns return to Auto/Auto/star and the splitter is hidden. A window maximized by
            // zoom mode is restored to normal.
            clearZoomModeGridDefinitions();
            if (m_ZoomModeSplitter != null)
            {
                m_ZoomModeSplitter.Visibility = Visibility.Collapsed;
            }
            if (m_bAutoMaximized)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                }
            }
        }

        public virtual void updateZoomModeGridDefinitions()
        {
            // Column 0 gets the window-list share and column 2 the rest, in star units. With a
            // proportion of 0.25, the columns are 0.25* and 0.75*, so the list takes a quarter of
            // the width not used by the splitter column.
            if (m_ZoomModeSplitter != null)
            {
                double windowListProportion = WindowMgr.Instance.ZoomModeWindowListProportion;
                m_ZoomModeGrid.ColumnDefinitions[0].Width = new GridLength(windowListProportion, GridUnitType.Star);
                m_ZoomModeGrid.ColumnDefinitions[2].Width = new GridLength(1 - windowListProportion, GridUnitType.Star);
            }
            GC.KeepAlive(this);
        }

        public virtual void clearZoomModeGridDefinitions()
        {
            if (m_ZoomModeSplitter != null)
            {
                // Back to the layout createZoomModeSplitter started with, so the client panel
                // fills the width.
                m_ZoomModeGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
                m_ZoomModeGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Auto);
                m_ZoomModeGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
            }
            GC.KeepAlive(this);
        }

        public virtual void onZoomModeSplitterDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // Stores the list's share of the two outer columns. For example, widths 200 and 600
            // give 200 / (600 + 200) = 0.25, which updateZoomModeGridDefinitions later turns back
            // into 0.25* and 0.75*.
            double windowListColWidth = m_ZoomModeGrid.ColumnDefinitions[0].ActualWidth;
            double dataGridColWidth = m_ZoomModeGrid.ColumnDefinitions[2].ActualWidth;
            if (!double.IsNaN(windowListColWidth) && !double.IsInfinity(windowListColWidth) && !double.IsNaN(dataGridColWidth) && !double.IsInfinity(dataGridColWidth))
            {
                WindowMgr.Instance.ZoomModeWindowListProportion = windowListColWidth / (dataGridColWidth + windowListColWidth);
            }
            GC.KeepAlive(this);
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo info)
        {
            // Auto-hide rules are applied on a size change only while the mode preference is not
            // off; tablet mode is refreshed on every size change.
            if (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) != AUTO_HIDE_MENU_AND_TOOLBARS_OFF)
            {
                double height = info.NewSize.Height;
                double width = info.NewSize.Width;
                applyAutoHidePref(width, height);
            }

            updateTabletMode();

            base.OnRenderSizeChanged(info);
        }

        public WindowHandle* getHWND()
        {
            // The handle is cached after the first lookup on the main thread. Off the main thread,
            // or before one is found, this returns null. WindowInteropHelper returns zero before
            // the native window exists, which becomes a null pointer, so the lookup repeats on the
            // next call.
            if (m_hWnd == null)
            {
                if (Module1.isMainThread())
                {
                    m_hWnd = (WindowHandle*)new WindowInteropHelper(this).Handle.ToPointer();
                }
            }
            GC.KeepAlive(this);
            return m_hWnd;
        }

        /// <summary>
        /// Hides Window.Title for code holding a View reference and returns ShortTitle. The
        /// window's own caption still uses the base property.
        /// </summary>
        public string Title
        {
            get
            {
                return ShortTitle;
            }
        }

        public string ShortTitle
        {
            get
            {
                return m_ShortTitle;
            }
            set
            {
                // ShortTitleChanged is raised on every set, even when the value is unchanged.
                m_ShortTitle = value;
                raise_ShortTitleChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ShortTitleChanged;
        protected void raise_ShortTitleChanged(object value0, EventArgs value1)
        {
            if (ShortTitleChanged != null)
                ShortTitleChanged(value0, value1);
        }

        public event EventHandler IconChanged;
        /// <summary>
        /// Null-checked raiser for IconChanged.
        /// </summary>
        protected void raise_IconChanged(object value0, EventArgs value1)
        {
            if (IconChanged != null)
                IconChanged(value0, value1);
        }

        public ObservableCollection<View> ChildViews
        {
            get { return m_ChildViews; }
        }

        public CollectionViewSource VisibleChildViewSource
        {
            get { return m_VisibleChildViewSource; }
        }

        public ObservableCollection<View> ToolChildViews
        {
            get { return m_ToolChildViews; }
        }

        public void addChildView(View childView)
        {
            // The child's Closed is subscribed before the parent link is set, so onChildViewClosed
            // can later remove it from m_ChildViews.
            childView.Closed += new EventHandler(onChildViewClosed);
            childView.ParentView = this;
            m_ChildViews.Add(childView);
            GC.KeepAlive(this);
        }

        public void addToolChildView(View childView)
        {
            // Every tool child is subscribed and parented. Borderless ones stop there and are not
            // added to m_ToolChildViews or restyled. Bordered ones are made non-topmost, possibly
            // hidden from the taskbar, given a single border, pushed through SetWindowPos with the
            // given flag value, remeasured and then listed.
            childView.Closed += new EventHandler(onChildViewClosed);
            childView.ParentView = this;
            if (childView.Borderless)
            {
                GC.KeepAlive(this);
            }
            else
            {
                childView.Topmost = false;

                if (Module1.pref(PREF_TOOL_WINDOW_IN_TASKBAR, null) == TOOL_WINDOW_IN_TASKBAR_OFF)
                {
                    childView.ShowInTaskbar = false;
                }

                childView.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                // getHWND can return null off the main thread or before the native window exists,
                // in which case the SetWindowPos call is skipped.
                WindowHandle* hwnd = childView.getHWND();
                if (hwnd != null)
                {
                    Module1.SetWindowPos(hwnd, null, 0, 0, 0, 0, 63u);
                }

                childView.InvalidateMeasure();

                m_ToolChildViews.Add(childView);
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Children are collected into a list first, because removing from an ObservableCollection
        /// while enumerating it throws. Clearing ParentView also drops each child's subscription to
        /// this view's Closed, and WindowMgr queues a new parent search for each one.
        /// </summary>
        public void reparentAllChildViews()
        {
            List<View> viewList = new List<View>();
            foreach (View childView in m_ChildViews)
            {
                childView.ParentView = null;
                WindowMgr.Instance.queueAssignViewToParent(childView);
                viewList.Add(childView);
            }
            foreach (View view in viewList)
            {
                m_ChildViews.Remove(view);
            }
            viewList.Clear();
            foreach (View view in m_ToolChildViews)
            {
                view.ParentView = null;
                WindowMgr.Instance.queueAssignViewToParent(view);
                viewList.Add(view);
            }
            foreach (View view in viewList)
            {
                m_ToolChildViews.Remove(view);
            }

            GC.KeepAlive(this);
        }

        public View ParentView
        {
            set
            {
                // The old parent's Closed handler is removed before the new one is added, so a
                // view listens to at most one parent. onParentViewChanged runs on every set,
                // including null.
                View parentView = m_ParentView;
                if (parentView != null)
                {
                    parentView.Closed -= new EventHandler(onParentViewClosed);
                }
                m_ParentView = value;
                if (value != null)
                {
                    value.Closed += new EventHandler(onParentViewClosed);
                }
                onParentViewChanged(m_ParentView);
            }
            get { return m_ParentView; }
        }

        public bool NeedsThumbnailUpdate
        {
            get { return m_NeedsThumbnailUpdate; }
            set
            {
                // Setting true has effect only when the view has a parent; otherwise, and when
                // setting false, the flag is cleared. Idle processing is queued only when
                // WindowMgr reports no dirty thumbnails yet, and the parent's child flag is raised
                // as well.
                if (value && ParentView != null)
                {
                    if (!WindowMgr.Instance.areViewThumbnailsDirty())
                    {
                        WpfApp.Instance.queueIdleTimeProcessing();
                    }
                    m_NeedsThumbnailUpdate = true;
                    ParentView.ChildNeedsThumbnailUpdate = true;
                }
                else
                {
                    m_NeedsThumbnailUpdate = false;
                }
            }
        }

        public bool ChildNeedsThumbnailUpdate
        {
            get { return m_ChildNeedsThumbnailUpdate; }
            set { m_ChildNeedsThumbnailUpdate = value; }
        }

        public bool isClosed
        {
            get { return m_Closed; }
        }

        bool m_bIsMainWindow;
        bool m_bIsFloating;
        public bool IsFloating
        {
            get { return m_bIsFloating; }
            set
            {
                // Changes apply only to tool windows that have a parent; for other views the
                // setter does nothing. A real change asks the parent to reassign the owner.
                if (isParentedToolWindow())
                {
                    if(m_bIsFloating != value)
                    {
                        m_bIsFloating = value;
                        ParentView.setToolChildOwner(this);
                    }
                }
            }
        }


        //---------------------------------------
        // Methods
        //   Overridable

        bool m_bBorderless;
        public bool Borderless
        {
            // Set from the constructor argument; derived views may change it, but the layout built
            // in the constructor does not follow.
            get { return m_bBorderless; }
            protected set { m_bBorderless = value; }
        }

        public virtual bool isSelectedForArrange
        {
            // Defaults: views cannot be selected for arrange, and selectForArrange does nothing
            // until overridden.
            get { return false; }
        }

        public virtual bool canSelectForArrange
        {
            get { return false; }
        }

        public virtual void selectForArrange(bool bSelect)
        {
        }

        /// <summary>
        /// Zoom mode is off for default views, so addZoomModeWindowList and
        /// removeZoomModeWindowList do nothing.
        /// </summary>
        public virtual bool ViewParticipatesInZoomMode
        {
            get { return false; }
        }

        public virtual bool MaxTriggersZoomMode
        {
            get { return false; }
        }

        public bool SavePositionOnly
        {
            // Position-saving settings stored for other code; nothing in this class reads them.
            get { return m_bSavePositionOnly; }
            set { m_bSavePositionOnly = value; }
        }

        public string SavePositionKey
        {
            get { return m_savePositionKey; }
            set { m_savePositionKey = value; }
        }

        public bool PositionRestored
        {
            get { return m_bPositionRestored; }
            set { m_bPositionRestored = value; }
        }

        bool m_bInTabletMode;
        public bool InTabletMode
        {
            // Refreshed by updateTabletMode and read by ActivateSafely.
            get { return m_bInTabletMode; }
            protected set { m_bInTabletMode = value; }
        }

        public void updateTabletMode(WindowHandle* hwnd)
        {
            // Overload for callers that already hold a handle; the other overload uses getHWND,
            // which may pass null.
            CJMPApp* app = Module1.elroriaApp();
            InTabletMode = Module1.isTabletMode(app, hwnd);
            GC.KeepAlive(this);
        }

        public void updateTabletMode()
        {
            CJMPApp* app = Module1.elroriaApp();
            InTabletMode = Module1.isTabletMode(app, getHWND());
            GC.KeepAlive(this);
        }

        public void placeOnTopOf(View view)
        {
            // Passes the other view's handle as the window to move and this view's handle as the
            // insert-after argument to SetWindowPos, with zero position and size and the given
            // flag value.
            WindowHandle* hwnd = getHWND();
            Module1.SetWindowPos(view.getHWND(), hwnd, 0, 0, 0, 0, 83u);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Repeatedly calls Module1.GetWindow with the same relation argument until it reaches a
        /// handle that WindowMgr maps to a view, or runs out. That view is returned, or null if
        /// none was found or it is a closing AnalysisView. It then walks on to the end remembering
        /// the last visible view, and repositions this window after it, or after another GetWindow
        /// result when no visible view was found.
        /// </summary>
        public View sendToBack()
        {
            WindowHandle* hwnd = getHWND();
            WindowHandle* newWin = hwnd;
            View senseiView;
            do
            {
                newWin = Module1.GetWindow(newWin, 2u);
                senseiView = WindowMgr.Instance.viewFromHwnd((IntPtr)newWin);
            }
            while (newWin != null && senseiView == null);
            if (senseiView == null)
            {
                GC.KeepAlive(this);
                return null;
            }
            AnalysisView analysisView = senseiView as AnalysisView;
            if (analysisView != null && analysisView.isViewClosing())
            {
                GC.KeepAlive(this);
                return null;
            }
            if (hwnd != null)
            {
                WindowHandle* lowestTopMost = hwnd;
                View bottomModeless = null;
                do
                {
                    lowestTopMost = Module1.GetWindow(lowestTopMost, 2u);
                    View view2 = WindowMgr.Instance.viewFromHwnd((IntPtr)lowestTopMost);
                    // Each visible view found overwrites the previous one, so the last visible
                    // view in the walk wins.
                    if (view2 != null && view2.Visibility == Visibility.Visible)
                    {
                        bottomModeless = view2;
                    }
                }
                while (lowestTopMost != null);
                WindowHandle* insertAfter;
                if (bottomModeless != null)
                {
                    insertAfter = bottomModeless.getHWND();
                }
                else
                {
                    insertAfter = Module1.GetWindow(hwnd, 1u);
                }
                Module1.SetWindowPos(hwnd, insertAfter, 0, 0, 0, 0, 19u);
            }
            GC.KeepAlive(this);
            return senseiView;
        }

        public void popOwnedWindows()
        {
            // Only owned windows that are Views are repositioned; each is placed relative to this
            // one through placeOnTopOf.
            foreach (var ownedWindow in OwnedWindows)
            {
                View ownedView = ownedWindow as View;
                if (ownedView != null)
                {
                    ownedView.placeOnTopOf(this);
                }
            }
            GC.KeepAlive(this);
        }

        public virtual bool isClosePending()
        {
            return false;
        }

        public virtual void onSizeRestored()
        {
            // intentionally left blank - can be overridden by derived classes
        }

        public virtual int updateChildThumbnails()
        {
            return 0;
        }

        public virtual void closeCleanup()
        {
            // Default close work saves the window state; overrides should keep calling it or save
            // state themselves.
            saveWindowState();
        }

        public virtual bool isToolWindow()
        {
            return false;
        }

        public virtual bool isStandaloneToolWindow()
        {
            return false;
        }

        public virtual bool isParentedToolWindow()
        {
            return false;
        }

        public bool ShowInWindowList
        {
            get { return m_bShowInWindowList; }
            set { m_bShowInWindowList = value; }
        }

        public bool IsEditorView
        {
            get
            {
                // Reads the virtual window class, so a view with the default null class is judged
                // by whatever Module1 returns for null.
                bool value = Module1.isScriptWindowClass(getWindowClass());
                GC.KeepAlive(this);
                return value;
            }
        }

        public virtual bool IsCurrentDataTableView
        {
            get
            {
                return false;
            }
        }

        public virtual bool KeepsELRORIAAlive
        {
            get { return m_bKeepsELRORIAAlive; }
            set { m_bKeepsELRORIAAlive = value; }
        }

        public virtual void setVisibility(Visibility newVis)
        {
            // Sets the property directly instead of calling Show or Hide, and leaves
            // PendingVisChange untouched, unlike changeVisibility.
            Visibility = newVis;
        }

        //-------------------
        // New View Management Methods
        //
        // Convenience method for queueing.
        // Bringing a window into "focus" requires
        // a queued approach no matter what, because
        // it has to be handled in the UI Thread as
        // low priority queued event.
        public void queueBringViewToTop()
        {
            // Each call counts one pending request and posts bringViewToTop at ContextIdle
            // priority, below the Background priority used by the init callback.
            PendingBringToTop++;
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(bringViewToTop));
            GC.KeepAlive(this);
        }
        
        public void bringViewToTop()
        {
            //
            // In the event that *this* was triggered through a queued
            // event, decrement the pending bring to top request
            //
            if (PendingBringToTop > 0)
            {
                // A direct call with nothing queued leaves the count at zero instead of going
                // negative.
                PendingBringToTop--;
            }

            //
            // For multi-thread the case of a new window being created
            // and asked to bring itself into focus is handeled by queuing
            // the request after "initCompleteCalled".  If *this* window's UI
            // hasn't finished.  Collapse the two events into one pending
            // visibility change event.
            //
            if (!isUIFinished())
            {
                // While the UI is unfinished and the init callback is still pending, the
                // bring-to-top folds into it: the visibility change is flagged, the queued
                // operation is aborted and, if the abort succeeds, a fresh one is queued. The
                // method then returns without showing the window, because processQueuedInitEvents
                // shows it after finishing the UI.
                if (PendingInitEvent)
                {
                    DispatcherOperation dop = m_InitDispatcherOperation;
                    if (dop != null && dop.Status == DispatcherOperationStatus.Pending)
                    {
                        //
                        // Flag pending visibility change
                        //
                        PendingVisChange = true;
                        PendingVisibility = System.Windows.Visibility.Visible;
                        if (m_InitDispatcherOperation.Abort())
                        {
                            //
                            // Abort occured, requeue
                            //
                            PendingInitEvent = false;
                            queueInitEvent();
                        }

                        return;
                    }
                }
            }

            // Minimized windows are restored to normal before being shown and activated; maximized
            // windows keep their state.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }

            if (Visibility != Visibility.Visible)
            {
                // changeVisibility is used so the pending visibility flag is also cleared.
                changeVisibility(Visibility.Visible);
            }

            BringIntoView(); // I thought this was supposed to bring the window into view, but no- it actually only brings a UIElement within a scrolling window into view
            ActivateSafely();
        }

        /// <summary>
        /// In tablet mode, bordered views use a plain Activate. Borderless views, and all views
        /// outside tablet mode, go through WindowMgr's activation path.
        /// </summary>
        public void ActivateSafely()
        {
            // In tablet mode a plain activation is enough
            if (InTabletMode && !Borderless)
            {
                Activate();
            }
            else
            {
                // Make sure we take focus regardless of what
                // other windows are doing at the moment.
                WindowMgr.Instance.activateSafely(this);
            }
        }

        public void MakeVisible_AllowMaximized()
        {
            // Delegates entirely to WindowMgr, which decides how to show this view while allowing
            // a maximized state.
            WindowMgr.Instance.makeVisible_AllowMaximized(this);
        }

        public object Content
        {
            get
            {
                // Reading returns the content grid's first child, or null when it is empty.
                // Writing clears all children and adds the value cast to UIElement; a value of
                // another type throws InvalidCastException.
                UIElement obj = null;
                if (m_ContentGrid.Children.Count > 0)
                {
                    obj = m_ContentGrid.Children[0];
                }
                GC.KeepAlive(this);
                return obj;
            }
            set
            {
                m_ContentGrid.Children.Clear();
                if (value != null)
                {
                    m_ContentGrid.Children.Add((UIElement)value);
                }
                GC.KeepAlive(this);
            }
        }

        public void onToolBarTrayEmpty(ELRORIAToolBarTray tray)
        {
            try
            {
                // Empty top trays stay in place. For the other sides, the tray's visual parent,
                // its holder, is removed from its area and the tray field is nulled, so
                // getToolBarTray builds a new tray next time. The holder is then disposed if it is
                // disposable.
                if (tray.TrayID != ToolBarTrayID.Top)
                {
                    Panel container = (Panel)VisualTreeHelper.GetParent(tray);
                    if (tray == m_TBTrayLeft)
                    {
                        m_DockLeftGrid.Children.Remove(container);
                        m_TBTrayLeft = null;
                    }
                    else if (tray == m_TBTrayRight)
                    {
                        m_DockRightGrid.Children.Remove(container);
                        m_TBTrayRight = null;
                    }
                    else if (tray == m_TBTrayBottom)
                    {
                        m_DockBottomStackPanel.Children.Remove(container);
                        m_TBTrayBottom = null;
                    }

                    // We shouldn't be reusing it anymore- the panel holds a reference to our tray and we
                    // can't remove it without dumping the whole toolbar definition, so we let it kill itself.
                    IDisposable localContainer = container as IDisposable;
                    if (localContainer != null)
                    {
                        localContainer.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = ex.ToString();
                Trace.WriteLine("Exception removing ToolBarTray and holder: " + message);
            }
            GC.KeepAlive(this);
        }

        public void showToolBars(bool bShow)
        {
            // Hides or shows each existing holder; Collapsed gives up the layout space, and
            // missing holders are skipped.
            if (bShow)
            {
                if (m_TBTrayHolderLeft != null)
                {
                    m_TBTrayHolderLeft.Visibility = Visibility.Visible;
                }
                if (m_TBTrayHolderTop != null)
                {
                    m_TBTrayHolderTop.Visibility = Visibility.Visible;
                }
                if (m_TBTrayHolderRight != null)
                {
                    m_TBTrayHolderRight.Visibility = Visibility.Visible;
                }
                if (m_TBTrayHolderBottom != null)
                {
                    m_TBTrayHolderBottom.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (m_TBTrayHolderLeft != null)
                {
                    m_TBTrayHolderLeft.Visibility = Visibility.Collapsed;
                }
                if (m_TBTrayHolderTop != null)
                {
                    m_TBTrayHolderTop.Visibility = Visibility.Collapsed;
                }
                if (m_TBTrayHolderRight != null)
                {
                    m_TBTrayHolderRight.Visibility = Visibility.Collapsed;
                }
                if (m_TBTrayHolderBottom != null)
                {
                    m_TBTrayHolderBottom.Visibility = Visibility.Collapsed;
                }
            }
            GC.KeepAlive(this);
        }

        public virtual bool isViewClosing()
        {
            return false;
        }

        public virtual bool isUIFinished()
        {
            // Default views count as finished at once, so bringViewToTop and
            // requestChangeWindowState skip their not-finished branches.
            return true;
        }

        public void onMainMenuStart(ELRORIAMenuItem mainMenuRoot)
        {
            // First half of menu construction; onMainMenuComplete requires this root to be set.
            m_MainMenuRoot = mainMenuRoot;
        }

        public virtual void onMainMenuComplete(MenuProvider* menuProvider)
        {
            // When SuppressMenu is set, no menu is built, but command bindings and the auto-hide
            // visuals are still set up below.
            if (!SuppressMenu)
            {
                m_MainMenu = new ELRORIAMenu();

                m_MainMenu.DataContext = getRootElement();
                // Like horizontal trays, the menu's MaxWidth follows the main dock's ActualWidth
                // through MaxSizeLimiter.
                Binding widthMaxBinding = new Binding("ActualWidth");
                widthMaxBinding.Converter = new MaxSizeLimiter();
                m_MainMenu.SetBinding(FrameworkElement.MaxWidthProperty, widthMaxBinding);

                applyWrapMainMenuPref();

                int remainingItems = m_MainMenuRoot.Items.Count;
                if (0 < remainingItems)
                {
                    // Items are moved one at a time from index 0, because an element cannot belong
                    // to two item collections at once. With three items the loop runs three times
                    // and leaves the root empty.
                    for (int i = remainingItems; i > 0; i--)
                    {
                        UIElement child = (UIElement)m_MainMenuRoot.Items[0];
                        m_MainMenuRoot.Items.RemoveAt(0);
                        m_MainMenu.Items.Add(child);
                    }
                }

                // Index 0 puts the menu above any toolbar holders already in the top panel.
                m_DockTopStackPanel.Children.Insert(0, m_MainMenu);

                m_MainMenu.PreviewGotKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(onMainMenu_PreviewGotKeyboardFocus);
                m_MainMenu.PreviewLostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(onMainMenu_PreviewLostKeyboardFocus);

                // the main menu is only enabled while the window is active
                Binding menuEnabledBinding = new Binding("IsActive");
                // The menu is enabled only while this window is active, through a binding to
                // IsActive on this view.
                menuEnabledBinding.Source = this;
                m_MainMenu.SetBinding(UIElement.IsEnabledProperty, menuEnabledBinding);

                // handle tabbing through the main menu
                System.Windows.Input.KeyboardNavigation.SetTabNavigation(m_MainMenu, System.Windows.Input.KeyboardNavigationMode.Once);
            }

            // setup instance bindings
            initInstanceCommandBindings(menuProvider);

            //
            // Initialize visuals
            //
            onAutoHideModeChanged();

            // Reads the popup menu list and, when one exists, passes it back to
            // Module1.setPopupMenuList.
            PopupMenuList* popupMenus = Module1.getPopupMenuList();
            if (popupMenus != null)
            {
                Module1.setPopupMenuList(popupMenus);
            }
            GC.KeepAlive(this);
        }

        public void onPrefChange(SubMessage* msg)
        {
            // Ids that match none of the five preferences are ignored. A wrap change is applied
            // only outside auto-hide, where the menu always wraps anyway.
            int domainId = Module1.prefIdFromMessage(msg);
            switch (domainId)
            {
                case PREF_WINDOW_NFC:
                    applyMainWindowPref();
                    break;

                case PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE:
                    // Uses the current actual size, so a mode change is applied at once without
                    // waiting for a resize.
                    applyAutoHidePref(this.ActualWidth, this.ActualHeight);
                    break;

                case PREF_AUTO_HIDE_MENU_AND_TOOLBARS_WRAP:
                    if (!InAutoHideMode)
                    {
                        applyWrapMainMenuPref();
                    }
                    break;

                case PREF_TOOL_WINDOW_IN_TASKBAR:
                    applyShowInTaskbarPref();
                    break;

                case PREF_LOG_ACTIVITY:
                    applyShowLogActivityPref();
                    break;
            }
        }

        public virtual void handleDragEnter(DragEventArgs e)
        {
            // The extended flag is reset on every entry and set only when the right mouse button
            // is down. Drag-over handling then runs immediately.
            m_bExtendedDrag = false;
            if ((e.KeyStates & DragDropKeyStates.RightMouseButton) != DragDropKeyStates.None)
            {
                m_bExtendedDrag = true;
            }
            handleDragOver(e);
        }

        public virtual void handleDrop(DragEventArgs e)
        {
            // File-list drops call doFileDrop once per path and skip paths with image extensions.
            // Drops carrying either file group descriptor format go to handleAttachmentDrop
            // instead. Other formats are ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                foreach (string filePath in ((String[])e.Data.GetData(DataFormats.FileDrop)))
                {
                    if (!Module1.IsImageFileExtension(filePath))
                    {
                        doFileDrop(filePath, e);
                    }
                }
            }
            else if (e.Data.GetDataPresent("FileGroupDescriptor") || e.Data.GetDataPresent("FileGroupDescriptorW"))
            {
                handleAttachmentDrop(e);
            }
        }

        public virtual void handleDragLeave(DragEventArgs e)
        {
            //
            // Override to handle drops
            //
        }

        /// <summary>
        /// These three handlers record the user's choice for an extended drag; other code reads
        /// m_extendedDragAction.
        /// </summary>
        public void onExtendedDragCopy(object sender, RoutedEventArgs e)
        {
            m_extendedDragAction = DragDropEffects.Copy;
        }

        public void onExtendedDragMove(object sender, RoutedEventArgs e)
        {
            m_extendedDragAction = DragDropEffects.Move;
        }

        public void onExtendedDragCancel(object sender, RoutedEventArgs e)
        {
            m_extendedDragAction = DragDropEffects.None;
        }

        public virtual bool getCloseAllOfSameTypeText(JString* pCloseAllOfSameTypeText)
        {
            // Default views offer no close-all-of-same-type text and leave the string untouched.
            return false;
        }

        public bool HasPendingEvents
        {
            get
            {
                // A closing window reports no pending work.
                if (isViewClosing())
                {
                    // A closing view reports no pending work. PendingInitEvent and
                    // PendingCreateMainMenu are not counted, only visibility, finish, measure and
                    // bring-to-top requests.
                    return false;
                }

                return PendingVisChange
                    || PendingFinishUI
                    || PendingMeasure
                    || PendingBringToTop > 0;
            }
        }
        
        public void queueCreateMainMenu()
        {
            // Sets the flag first so the queued, or already queued, init callback builds the menu.
            PendingCreateMainMenu = true;
            queueInitEvent();
        }

        public bool AutoMaximized
        {
            get { return m_bAutoMaximized; }
            set { m_bAutoMaximized = value; }
        }


        //----------------------------
        // Zoom mode window list binding
        public virtual bool HasZoomModeWindowList
        {
            get
            {
                // True only for the view whose reference is currently the shared window list's
                // DataContext.
                return WindowMgr.Instance.ZoomModeWindowList.DataContext == this;
            }
        }

        public void requestChangeWindowState(WindowState state)
        {
            // The change is queued at background priority only when three conditions hold
            // together: the UI is unfinished, the wrap preference reads 0, and the mode preference
            // is off. In every other case, pending events are flushed with
            // processPendingEvents(true) and the state changes at once.
            if (!isUIFinished() && (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_WRAP, null) == 0)
                                && (Module1.pref(PREF_AUTO_HIDE_MENU_AND_TOOLBARS_MODE, null) ==
                                           AUTO_HIDE_MENU_AND_TOOLBARS_OFF))
            {
                queueChangeWindowState(state);
            }
            else
            {
                //
                // This may seem paradoxical.  If the UI isn't ready, calling
                // process pending events right now should have no effect
                // whatsoever.  It should in fact not do anything.
                //
                // However, if you can't actually perform a requested
                // state change, it's pretty bad.
                //
                // This call exists for the *instance* where the UI *is*
                // "finished", but the occasional LTE sneaks in there.
                //
                // Impact: Resizing edge case bug involving Auto-hide prefs.
                //
                processPendingEvents(true);
                changeWindowState(state);
            }
        }

        public void changeWindowState(WindowState newState)
        {
            //
            // A window minimized while it is hidden from the
            // taskbar could not be restored by the user, so
            // show it in the taskbar first.
            //
            if (newState == WindowState.Minimized && ShowInTaskbar == false)
            {
                // The taskbar flag is set before the state changes, so a hidden-from-taskbar
                // window becomes visible there first.
                ShowInTaskbar = true;
            }
            WindowState = newState;
        }

        public void queueChangeWindowState(WindowState state)
        {
            // Queued at Background priority, the same level as the init callback queued earlier.
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<WindowState>(this.changeWindowState), state);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Default views ignore cursor changes; derived views map the cursor values to their own
        /// surfaces.
        /// </summary>
        public virtual void setGraphicsCursor(CursorEnum newCursor)
        {
        }

        public virtual void setWindowCursor(CursorEnum newCursor)
        {
        }

        //----------------
        // Dispose
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path runs cleanup; nothing happens when disposing is false.
            if (disposing)
            {
                cleanup();
            }
        }

        public void Dispose()
        {
            // Disposing releases handlers and owned objects but does not close the window.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Native handle cache, null until getHWND obtains it on the main thread.
        /// </summary>
        private WindowHandle* m_hWnd;

    } // class View
} // namespace
