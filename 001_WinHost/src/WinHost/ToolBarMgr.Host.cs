/*
 * The missing halves of the toolbar managers: where toolbar layouts are kept (HKCU, one key per
 * window class), and the steps of the toolbars job completed in a later issue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Controls;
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

        private static unsafe string className(JWindowClass* windowClass)
        {
            return Marshal.PtrToStringUni((IntPtr)Module1.JWindowClass_getName(windowClass));
        }

        /// <summary>Whether the user saved a toolbar layout for the window class.</summary>
        static public unsafe bool classHasConfiguredToolBars(JWindowClass* windowClass)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(getBaseRegKey() + className(windowClass), false))
                return key != null;
        }

        /// <summary>Drops the window class's saved layout, so its default toolbars come back.</summary>
        static public unsafe void revertClassConfiguredToolBars(JWindowClass* windowClass)
        {
            Registry.CurrentUser.DeleteSubKeyTree(getBaseRegKey() + className(windowClass), false);
        }

        public void initToolBars()
        {
            throw new NotImplementedException("toolbars: creating a view's toolbars from the engine and the saved layout");
        }

        public ContextMenu createToolBarContextMenu(ELRORIAToolBarTray tray, ELRORIAToolBar toolbar)
        {
            throw new NotImplementedException("toolbars: the toolbar context menu");
        }

        public void addToolBarListToMenuItems(ItemCollection items)
        {
            throw new NotImplementedException("toolbars: listing the view's toolbars in a menu");
        }
    }

    internal sealed partial class ToolBarVisMgr
    {
        /// <summary>
        /// Writes the toolbar list in the layout loadToolBars reads (the key is rewritten whole);
        /// bRecreate then rebuilds the views' toolbars.
        /// </summary>
        private void saveToolBars(bool bRecreate)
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
                WindowMgr.Instance.onReloadMenusAndToolbars();
        }
    }
}
