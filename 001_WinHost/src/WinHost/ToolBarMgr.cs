/*
 * Tracks one View's toolbars by name in m_ToolBars and keeps them in step with the View's trays.
 * Each toolbar is built by ToolBars.create and hooked to context-menu, mouse-move and
 * left-button-up handlers. It is placed either at a given band and index or at a band chosen by
 * addToolBarToTray's item-count packing. Removing a toolbar unhooks it and tells the View when its
 * tray has emptied. Dragging a toolbar with the left button down sets m_bToolBarMoved, and the
 * next left-button release saves the layout. saveToolBars rewrites this window class's key under
 * HKEY_CURRENT_USER and then has WindowMgr recreate the toolbars. Each context-menu action (add,
 * remove, move, toggle labels) ends in a save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Speech.Synthesis;
using System.Windows.Interop;
using System.Windows.Documents;
using JWindowClass = System.IntPtr;
using HWND = System.IntPtr;
using JSegMgr = System.IntPtr;
using WinHost.CSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using Microsoft.Win32;
using ControlBase = System.Windows.Controls.Control;

namespace WinHost
{
    //
    // This class manages the toolbars
    //
    internal sealed partial class ToolBarMgr : IDisposable
    {
        #region Constructors
        /// <summary>
        /// The dictionary uses the default string comparer, so toolbar names are matched
        /// case-sensitively; labels start out shown.
        /// </summary>
        public ToolBarMgr(View view)
        {
            m_View = view;
            m_bToolBarMoved = false;
            m_ToolBars = new Dictionary<String, ELRORIAToolBar>();
            m_bShowLabels = true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gathers the View's trays in the order Top, Right, Bottom, Left, asking with false and
        /// skipping any side for which the View returns null. Each side is queried twice, once to
        /// test and once to add.
        /// </summary>
        private List<ELRORIAToolBarTray> getActiveTrays()
        {
            List<ELRORIAToolBarTray> lstTrays = new List<ELRORIAToolBarTray>();
            if (m_View.getToolBarTray(ToolBarTrayID.Top, false) != null)
                lstTrays.Add(m_View.getToolBarTray(ToolBarTrayID.Top, false));
            if (m_View.getToolBarTray(ToolBarTrayID.Right, false) != null)
                lstTrays.Add(m_View.getToolBarTray(ToolBarTrayID.Right, false));
            if (m_View.getToolBarTray(ToolBarTrayID.Bottom, false) != null)
                lstTrays.Add(m_View.getToolBarTray(ToolBarTrayID.Bottom, false));
            if (m_View.getToolBarTray(ToolBarTrayID.Left, false) != null)
                lstTrays.Add(m_View.getToolBarTray(ToolBarTrayID.Left, false));

            GC.KeepAlive(this);
            return lstTrays;
        }

        /// <summary>
        /// Does nothing for untracked names. Otherwise it tries each active tray in turn and stops
        /// at the first one where removal succeeds.
        /// </summary>
        protected void removeToolBar(string name)
        {
            if (m_ToolBars.ContainsKey(name))
            {
                foreach (ELRORIAToolBarTray tray in getActiveTrays())
                {
                    if (removeToolBar(name, tray) == true)
                        break;
                }
            }
        }

        /// <summary>
        /// Names are compared case-sensitively (ignoreCase is false). The three handlers added in
        /// createToolBar are unhooked before the toolbar leaves the tray, so it no longer saves or
        /// opens menus through this manager.
        /// </summary>
        private bool removeToolBar(string name, ELRORIAToolBarTray tray)
        {
            int i;
            ELRORIAToolBar toolbar;
            bool bRemoved = false;
            for (i = 0; i < tray.ToolBars.Count; ++i)
            {
                // Assumes every item in a tray is a ELRORIAToolBar. Any other ToolBar type would give
                // null and throw on the next line.
                toolbar = tray.ToolBars[i] as ELRORIAToolBar;
                if (string.Compare(toolbar.ToolBarName, name, false) == 0)
                {
                    toolbar.MouseRightButtonUp -= onToolBarContextMenu;
                    toolbar.MouseMove -= onToolBarMouseMove;
                    toolbar.PreviewMouseLeftButtonUp -= onToolBarLeftMouseUp;
                    tray.ToolBars.RemoveAt(i);
                    m_ToolBars.Remove(name);
                    bRemoved = true;
                    break;
                }
            }

            // Runs whether or not a toolbar was removed, so a tray that is already empty is also
            // reported to the View.
            if (tray.ToolBars.Count <= 0)
            {
                m_View.onToolBarTrayEmpty(tray);
            }

            GC.KeepAlive(this);
            return bRemoved;
        }

        /// <summary>
        /// manageTray registers this handler on trays and createToolBar registers it on toolbars. A
        /// tray sender gives a null toolbar; a toolbar sender gives its visual parent as the tray,
        /// or null if that parent is not a tray.
        /// </summary>
        protected void onToolBarContextMenu(object sender, MouseButtonEventArgs args)
        {
            ELRORIAToolBar toolbar = null;
            // The event is registered on multiple objects but can come from both of them
            ELRORIAToolBarTray tray = sender as ELRORIAToolBarTray;
            if (tray == null)
            {
                toolbar = sender as ELRORIAToolBar;
                if (toolbar != null)
                    tray = System.Windows.Media.VisualTreeHelper.GetParent(toolbar) as ELRORIAToolBarTray;
            }

            if ((toolbar != null) || (tray != null))
            {
                ContextMenu cm = createToolBarContextMenu(tray, toolbar);
                // The right-click is marked handled whenever a tray or toolbar was found, even if
                // no menu comes back.
                args.Handled = true;
                if (cm != null)
                    cm.IsOpen = true;
            }

            GC.KeepAlive(this);
        }

        protected unsafe ELRORIAToolBar createToolBar(String name)
        {
            // Built from the name and this View's window class; on null nothing is hooked and null
            // is returned.
            ELRORIAToolBar tb = ToolBars.create(name, m_View.getWindowClass());

            if (tb != null)
            {
                tb.MouseRightButtonUp += onToolBarContextMenu;
                tb.MouseMove += onToolBarMouseMove;
                tb.PreviewMouseLeftButtonUp += onToolBarLeftMouseUp;
            }

            GC.KeepAlive(this);
            return tb;
        }

        /// <summary>
        /// Picks a band by adding up, per band, the item counts of the toolbars already in the
        /// tray. Band 0 is used unless the new items would push it past 40; otherwise the first
        /// later band that stays within 40 is used. Example: new toolbar of 10 items, band 0
        /// holding 35 and band 1 holding 20 gives 45 &gt; 40, then band 1 gives 30 ≤ 40, so Band =
        /// 1.
        /// </summary>
        protected void addToolBarToTray(ELRORIAToolBar tb, ELRORIAToolBarTray tray)
        {
            if (tray == null)
            {
                tray = m_View.getToolBarTray(ToolBarTrayID.Top, true);
            }

            int bandCount;
            // Room for bands 0 to 63; an existing toolbar whose Band is 64 or more makes the
            // indexing below throw.
            int[] tbCountsPerBand = new int[64];

            foreach (ToolBar existing in tray.ToolBars)
            {
                tbCountsPerBand[existing.Band] += existing.Items.Count;
            }

            bandCount = 0;
            // The count is artificial; about 40 is about 800 pixels width as a badness threshold
            if (tb.Items.Count + tbCountsPerBand[0] > 40)
            {
                // If no band fits, the loop stops at 63 and that band is used regardless of its
                // count.
                while (bandCount < tbCountsPerBand.Length - 1)
                {
                    ++bandCount;
                    if (tb.Items.Count + tbCountsPerBand[bandCount] <= 40)
                        break;
                }
            }

            tb.Band = bandCount;
            // Clearing BandIndex lets the tray order the new toolbar by its position in the
            // collection, which is last.
            tb.ClearValue(ToolBar.BandIndexProperty);

            tray.ToolBars.Insert(tray.ToolBars.Count, tb);
            tray.UpdateLayout();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Places the toolbar at exactly the given band and index, with no packing. Any tracked
        /// toolbar of the same name is removed first, and nothing is added or tracked if creation
        /// returns null.
        /// </summary>
        protected void addToolBar(string name, ELRORIAToolBarTray tray, int band, int bandIndex)
        {
            if (m_ToolBars.ContainsKey(name))
                removeToolBar(name);

            ELRORIAToolBar toolBar = createToolBar(name);
            if (toolBar != null)
            {
                toolBar.Band = band;
                toolBar.BandIndex = bandIndex;

                tray.ToolBars.Add(toolBar);
                m_ToolBars.Add(name, toolBar);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same as the overload above, but addToolBarToTray picks the band and uses the Top tray
        /// when tray is null.
        /// </summary>
        protected void addToolBar(string name, ELRORIAToolBarTray tray)
        {
            if (m_ToolBars.ContainsKey(name))
                removeToolBar(name);

            ELRORIAToolBar toolBar = createToolBar(name);
            if (toolBar != null)
            {
                addToolBarToTray(toolBar, tray);

                m_ToolBars.Add(name, toolBar);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null when the toolbar is in none of the active trays.
        /// </summary>
        protected ELRORIAToolBarTray getToolBarTray(ELRORIAToolBar moveTB)
        {
            ELRORIAToolBarTray currTray = null;

            foreach (ELRORIAToolBarTray checkTray in getActiveTrays())
            {
                if (checkTray.ToolBars.Contains(moveTB))
                {
                    currTray = checkTray;
                    break;
                }
            }

            GC.KeepAlive(this);
            return currTray;
        }

        /// <summary>
        /// Moving to the tray it is already in does nothing. Otherwise the old tray is reported
        /// empty if this left it bare, before the target tray is fetched (creating it if needed)
        /// and the toolbar is band-packed into it. The m_ToolBars entry is left unchanged.
        /// </summary>
        protected void moveToolBar(ELRORIAToolBar moveTB, ToolBarTrayID newTrayID)
        {
            ELRORIAToolBarTray currTray = getToolBarTray(moveTB);

            if (currTray.TrayID != newTrayID)
            {
                currTray.ToolBars.Remove(moveTB);
                if (currTray.ToolBars.Count <= 0)
                {
                    m_View.onToolBarTrayEmpty(currTray);
                }

                ELRORIAToolBarTray tray = m_View.getToolBarTray(newTrayID, true);

                addToolBarToTray(moveTB, tray);
            }
        }

        /// <summary>
        /// This flag is shared by all toolbars: any mouse move over one with the left button held
        /// counts as a move.
        /// </summary>
        protected void onToolBarMouseMove(object sender, MouseEventArgs args)
        {
            if (args.LeftButton == MouseButtonState.Pressed)
            {
                m_bToolBarMoved = true;
            }
        }

        /// <summary>
        /// Saves once per drag and then clears the flag, so a plain click with no movement writes
        /// nothing.
        /// </summary>
        protected void onToolBarLeftMouseUp(object sender, MouseButtonEventArgs args)
        {
            if (m_bToolBarMoved)
            {
                saveToolBars();
                m_bToolBarMoved = false;
            }
        }

        /// <summary>
        /// Deletes the whole per-class key first so that entries from an earlier, larger set cannot
        /// linger, then writes every tracked toolbar afresh. A missing key makes the delete throw,
        /// and that is ignored.
        /// </summary>
        protected void saveToolBars()
        {
            String winClassName = m_View.getWindowClassName();
            String prefix = getBaseRegKey() + winClassName;

            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(prefix);
            }
            catch (Exception)
            {
                // don't care if the value existed or not
            }

            Exception registryExn = null;
            using (RegistryKey toolBarsKey = Registry.CurrentUser.CreateSubKey(prefix))
            {
                int tbNum = 0;
                foreach (ELRORIAToolBar tb in m_ToolBars.Values)
                {
                    // Entry numbers start at 1, matching loadToolBars: two toolbars give
                    // ToolBar1_* and ToolBar2_* and a ToolBarCount of 2.
                    tbNum = tbNum + 1;

                    String pfxWithNum = "ToolBar" + tbNum.ToString();

                    String name = pfxWithNum + "_Name";
                    String tray = pfxWithNum + "_Tray";
                    String band = pfxWithNum + "_Band";
                    String index = pfxWithNum + "_Index";

                    ELRORIAToolBarTray currTray = getToolBarTray(tb);

                    try
                    {
                        toolBarsKey.SetValue(name, tb.ToolBarName);
                        toolBarsKey.SetValue(tray, currTray.TrayID.ToString());
                        // Band and BandIndex are ints, so they are stored as DWORD values that
                        // loadToolBars reads back with an Int32 cast.
                        toolBarsKey.SetValue(band, tb.Band);
                        toolBarsKey.SetValue(index, tb.BandIndex);
                    }
                    catch (Exception ex)
                    {
                        registryExn = ex;
                        Trace.WriteLine("Exception writing toolbar positions to Registry: " + ex.ToString());
                        // The first failed write stops the loop; the count written below is the
                        // number reached so far.
                        break;
                    }
                }

                try
                {
                    toolBarsKey.SetValue("ToolBarCount", tbNum);
                    // A bool is not a registry type, so SetValue stores its string form "True" or
                    // "False", which loadToolBars parses with Convert.ToBoolean.
                    toolBarsKey.SetValue("ShowLabels", m_bShowLabels);
                }
                catch (Exception ex)
                {
                    registryExn = ex;
                    Trace.WriteLine("Exception writing toolbar count to Registry: " + ex.ToString());
                }

                // Should do this only if something changed, but not certain of that level of detail of change knowledge.
                unsafe
                {
                    // Runs after every save, whether or not the registry writes succeeded, and
                    // passes this View along.
                    WindowMgr.Instance.recreateToolbars(false, m_View.getWindowClass(), m_View);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears the stored layout for this window class, then recreates the toolbars with a null
        /// View instead of this one.
        /// </summary>
        protected unsafe void onRevertThisClass(object sender, RoutedEventArgs args)
        {
            revertClassConfiguredToolBars(m_View.getWindowClass());
            unsafe
            {
                WindowMgr.Instance.recreateToolbars(false, m_View.getWindowClass(), null);
            }
            GC.KeepAlive(this);
        }

        protected void onCustomizeMenusAndToolbars(object sender, RoutedEventArgs args)
        {
            WindowMgr.Instance.customizeMenusAndToolBars();
            GC.KeepAlive(this);
        }

        protected void onRevertToFactoryDefaults(object sender, RoutedEventArgs args)
        {
            WindowMgr.Instance.revertToFactoryDefaultMenus(true);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Flips the flag, pushes the new visibility into the View's resources at once, and
        /// persists it through saveToolBars, which writes ShowLabels.
        /// </summary>
        protected void onToggleShowLabels(object sender, RoutedEventArgs args)
        {
            m_bShowLabels = !m_bShowLabels;

            updateDynamicResources();
            saveToolBars();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Walks each tray from the last toolbar to the first so that removing one does not shift
        /// the ones not yet visited. Handlers are not unhooked and the View is not told the trays
        /// are empty; the name map is cleared at the end.
        /// </summary>
        public void destroyAllToolBars()
        {
            int idx;
            ELRORIAToolBarTray tray;
            ToolBar tb;
            foreach (ELRORIAToolBarTray tmp in getActiveTrays())
            {
                tray = tmp;
                idx = tray.ToolBars.Count - 1;
                while (idx >= 0)
                {
                    tb = tray.ToolBars[idx];
                    tray.ToolBars.Remove(tb);
                    IDisposable tbDipose = tb as IDisposable;
                    if (tbDipose != null)
                        tbDipose.Dispose();
                    --idx;
                }
            }

            m_ToolBars.Clear();

            GC.KeepAlive(this);
        }

        public void updateDynamicResources()
        {
            // ToolBar labels can grow, but they will not automatically update when the ToolBar is
            // laid out, so this has to be triggered manually.
            Visibility visibility = (m_bShowLabels == true) ? Visibility.Visible : Visibility.Collapsed;
            // Elements that use this key as a DynamicResource pick up the new Visible or Collapsed
            // value straight away.
            m_View.Resources["ToolbarLabelVisibility"] = visibility;

            GC.KeepAlive(this);
        }

        /// <summary>
        /// The menu item toggles a toolbar: a tracked name is removed, and an untracked one is
        /// added to the tray the menu was opened on, or to Top when none is recorded. Either way
        /// the layout is saved.
        /// </summary>
        public void onContextMenuClick(Object sender, RoutedEventArgs args)
        {
            ToolBarMenuItem mi = sender as ToolBarMenuItem;
            if (mi != null)
            {
                if (m_ToolBars.ContainsKey(mi.EnglishName))
                {
                    removeToolBar(mi.EnglishName);
                }
                else
                {
                    ELRORIAToolBarTray tray = m_ContextToolBarTray;
                    if (tray == null)
                    {
                        tray = m_View.getToolBarTray(ToolBarTrayID.Top, true);
                    }
                    addToolBar(mi.EnglishName, tray);
                    // The remembered tray is cleared only on the add path.
                    m_ContextToolBarTray = null;
                }

                saveToolBars();
            }
        }

        /// <summary>
        /// The menu item's Tag must hold a boxed ToolBarTrayID, or the cast throws. The remembered
        /// toolbar name is cleared whether or not a toolbar was found and moved.
        /// </summary>
        public void onToolBarLocationClick(Object sender, RoutedEventArgs args)
        {
            ELRORIAMenuItemBase mib = sender as ELRORIAMenuItemBase;
            if (mib != null)
            {
                ToolBarTrayID newTrayID = (ToolBarTrayID)(mib.Tag);
                ELRORIAToolBar toolbar = getToolBar(m_ContextToolBarName);
                if (toolbar != null)
                {
                    moveToolBar(toolbar, newTrayID);
                    saveToolBars();
                }
                m_ContextToolBarName = String.Empty;
            }
        }

        /// <summary>
        /// Returns null when no toolbar is tracked under the name.
        /// </summary>
        public ELRORIAToolBar getToolBar(string name)
        {
            Dictionary<String, ELRORIAToolBar> toolbars;
            ELRORIAToolBar toolbar = null;

            toolbars = m_ToolBars;
            if (toolbars != null)
                toolbars.TryGetValue(name, out toolbar);

            GC.KeepAlive(this);
            return toolbar;
        }

        /// <summary>
        /// Lets a right-click on an empty part of the tray open the context menu; the handler then
        /// gets a tray and a null toolbar.
        /// </summary>
        public void manageTray(ELRORIAToolBarTray tray)
        {
            tray.MouseRightButtonUp += onToolBarContextMenu;
            GC.KeepAlive(this);
        }

        public unsafe bool HasNonDefaultToolbarConfig
        {
            get
            {
                bool bRval = classHasConfiguredToolBars(m_View.getWindowClass());
                GC.KeepAlive(this);
                return bRval;
            }
        }

        /// <summary>
        /// Drops the last character of the base key and deletes that whole subtree, removing the
        /// stored layouts of every window class. Any failure, including a missing key, is ignored.
        /// </summary>
        static public void revertAllConfiguredToolBars()
        {
            try
            {
                string regSubKey = getBaseRegKey();
                regSubKey = regSubKey.Substring(0, regSubKey.Length - 1);
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(regSubKey);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Dispose
        protected void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
        #endregion

        #region Private Data
        private View m_View;
        private Dictionary<String, ELRORIAToolBar> m_ToolBars;
        /// <summary>
        /// Read and cleared by onToolBarLocationClick to find which toolbar to move.
        /// </summary>
        private String m_ContextToolBarName;
        /// <summary>
        /// Read by onContextMenuClick as the target tray for an added toolbar and cleared after
        /// use.
        /// </summary>
        private ELRORIAToolBarTray m_ContextToolBarTray;
        /// <summary>
        /// Set by onToolBarMouseMove and cleared by onToolBarLeftMouseUp after saving.
        /// </summary>
        private bool m_bToolBarMoved;
        private bool m_bShowLabels;
        #endregion
    }
}
// END WinHost/ToolBarMgr.cs
