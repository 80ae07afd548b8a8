/*
 * The missing halves of the toolbar managers: where toolbar layouts are kept (HKCU, one key per
 * window class), building a view's toolbars from them or from the class's defaults, and the
 * toolbar menus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using WinHost.CSharp;
using Microsoft.Win32;

namespace WinHost
{
    internal sealed partial class ToolBarMgr
    {
        /// <summary>The HKCU key under which each window class keeps its toolbar layout (ends in a separator).</summary>
        static public string getBaseRegKey()
        {
            return @"Software\ELRORIA\ToolBars\";
        }

        /// <summary>
        /// The name a window class keeps its toolbar layout under: the engine's class name, or
        /// HomeWindow for the home window, which has no window class.
        /// </summary>
        static public unsafe string getToolBarClassName(JWindowClass* windowClass)
        {
            return windowClass == null ? nameof(HomeWindow) : Marshal.PtrToStringUni((IntPtr)Module1.JWindowClass_getName(windowClass));
        }

        /// <summary>Whether the user saved a toolbar layout for the window class.</summary>
        static public unsafe bool classHasConfiguredToolBars(JWindowClass* windowClass)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(getBaseRegKey() + getToolBarClassName(windowClass), false))
                return key != null;
        }

        /// <summary>Drops the window class's saved layout, so its default toolbars come back.</summary>
        static public unsafe void revertClassConfiguredToolBars(JWindowClass* windowClass)
        {
            Registry.CurrentUser.DeleteSubKeyTree(getBaseRegKey() + getToolBarClassName(windowClass), false);
        }

        /// <summary>
        /// Shows the toolbars of the view's class where the saved layout puts them, or the class's
        /// default toolbars in the top tray; a toolbar with no saved band is placed by the tray.
        /// </summary>
        public unsafe void initToolBars()
        {
            ToolBarVisMgr visMgr = new ToolBarVisMgr(m_View.getWindowClass());
            m_bShowLabels = visMgr.ShowLabels;
            foreach (ToolBarInfo info in visMgr.ToolBarLayout)
            {
                ELRORIAToolBarTray tray = m_View.getToolBarTray((ToolBarTrayID)Enum.Parse(typeof(ToolBarTrayID), info.TrayName), true);
                if (info.Band < 0)
                    addToolBar(info.Name, tray);
                else
                    addToolBar(info.Name, tray, info.Band, info.BandIndex);
            }
            updateDynamicResources();
        }

        /// <summary>
        /// The class's toolbars to show or hide (a shown one goes to the clicked tray), the places
        /// the clicked toolbar can move to, Show Labels, and reverting or customizing toolbars.
        /// </summary>
        public unsafe ContextMenu createToolBarContextMenu(ELRORIAToolBarTray tray, ELRORIAToolBar toolbar)
        {
            m_ContextToolBarTray = tray;
            m_ContextToolBarName = toolbar == null ? String.Empty : toolbar.ToolBarName;
            ContextMenu cm = new ContextMenu();
            foreach (KeyValuePair<string, string> tb in ToolBars.getToolBarCaptions(m_View.getWindowClass()))
                addContextMenuItem(cm, new ToolBarMenuItem(tb.Key, tb.Value), m_ToolBars.ContainsKey(tb.Key), onContextMenuClick);
            if (toolbar != null)
            {
                cm.Items.Add(new Separator());
                ELRORIAToolBarTray currTray = getToolBarTray(toolbar);
                foreach (ToolBarTrayID trayID in Enum.GetValues(typeof(ToolBarTrayID)))
                {
                    ELRORIAMenuItemBase location = new ELRORIAMenuItemBase { Header = trayID.ToString(), Tag = trayID };
                    addContextMenuItem(cm, location, currTray != null && currTray.TrayID == trayID, onToolBarLocationClick);
                }
            }
            cm.Items.Add(new Separator());
            addContextMenuItem(cm, new MenuItem { Header = "Show Labels" }, m_bShowLabels, onToggleShowLabels);
            addContextMenuItem(cm, new MenuItem { Header = "Revert Toolbars of This Window Type", IsEnabled = HasNonDefaultToolbarConfig }, false, onRevertThisClass);
            addContextMenuItem(cm, new MenuItem { Header = "Customize Menus and Toolbars..." }, false, onCustomizeMenusAndToolbars);
            addContextMenuItem(cm, new MenuItem { Header = "Revert to Factory Defaults..." }, false, onRevertToFactoryDefaults);
            return cm;
        }

        private static void addContextMenuItem(ContextMenu cm, MenuItem item, bool bChecked, RoutedEventHandler onClick)
        {
            item.IsChecked = bChecked;
            item.Click += onClick;
            cm.Items.Add(item);
        }

        /// <summary>
        /// Lists the class's toolbars in a menu, checked when shown (each time the menu opens, as
        /// the toolbars change after the menu was built); a click shows or hides the toolbar in
        /// every view of the class.
        /// </summary>
        public unsafe void addToolBarListToMenuItems(ItemCollection items)
        {
            foreach (KeyValuePair<string, string> tb in ToolBars.getToolBarCaptions(m_View.getWindowClass()))
            {
                ToolBarMenuItem item = new ToolBarMenuItem(tb.Key, tb.Value);
                item.Loaded += onToolBarListItemLoaded;
                item.Click += onToolBarListClick;
                items.Add(item);
            }
        }

        private void onToolBarListItemLoaded(object sender, RoutedEventArgs args)
        {
            ToolBarMenuItem mi = (ToolBarMenuItem)sender;
            mi.IsChecked = m_ToolBars.ContainsKey(mi.EnglishName);
        }

        private unsafe void onToolBarListClick(object sender, RoutedEventArgs args)
        {
            ToolBarMenuItem mi = (ToolBarMenuItem)sender;
            new ToolBarVisMgr(m_View.getWindowClass()).setToolbarVisibility(mi.EnglishName, !m_ToolBars.ContainsKey(mi.EnglishName), true);
        }
    }

    internal sealed partial class ToolBarVisMgr
    {
        /// <summary>The window class's toolbars: its saved layout, else its default toolbars in the top tray.</summary>
        public unsafe ToolBarVisMgr(JWindowClass* windowClass)
        {
            m_WindowClassName = ToolBarMgr.getToolBarClassName(windowClass);
            m_ToolBars = new Dictionary<String, ToolBarInfo>();
            m_bShowLabels = true;
            if (!loadToolBars())
            {
                foreach (string name in ToolBars.getToolBarCaptions(windowClass).Keys)
                    m_ToolBars.Add(name, new ToolBarInfo(name, "Top", -1, -1));
            }
        }

        public IEnumerable<ToolBarInfo> ToolBarLayout { get { return m_ToolBars.Values; } }

        public bool ShowLabels { get { return m_bShowLabels; } }

        /// <summary>
        /// Writes the toolbar list in the layout loadToolBars reads (the key is rewritten whole);
        /// bRecreate then rebuilds the views' toolbars.
        /// </summary>
        private unsafe void saveToolBars(bool bRecreate)
        {
            string regSubKey = ToolBarMgr.getBaseRegKey() + m_WindowClassName;
            Registry.CurrentUser.DeleteSubKeyTree(regSubKey, false);
            using (RegistryKey toolBarsKey = Registry.CurrentUser.CreateSubKey(regSubKey))
            {
                toolBarsKey.SetValue("ShowLabels", m_bShowLabels.ToString());
                int n = 0;
                foreach (ToolBarInfo info in m_ToolBars.Values)
                {
                    string prefix = "ToolBar" + (++n).ToString();
                    toolBarsKey.SetValue(prefix + "_Name", info.Name);
                    toolBarsKey.SetValue(prefix + "_Tray", info.TrayName);
                    toolBarsKey.SetValue(prefix + "_Band", info.Band, RegistryValueKind.DWord);
                    toolBarsKey.SetValue(prefix + "_Index", info.BandIndex, RegistryValueKind.DWord);
                }
                toolBarsKey.SetValue("ToolBarCount", n, RegistryValueKind.DWord);
            }
            if (bRecreate)
                WindowMgr.Instance.recreateToolbars(true, null, null);
        }
    }
}
