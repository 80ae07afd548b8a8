/*
 * The toolbar controls a view's trays hold: a tray that knows its dock edge, a toolbar that knows
 * the native toolbar definition it was built from, the factory that builds one from that
 * definition, and the menu item that lists a toolbar in the toolbar context menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WinHost
{
    internal sealed class ELRORIAToolBarTray : ToolBarTray
    {
        public ELRORIAToolBarTray(ToolBarTrayID trayID)
        {
            TrayID = trayID;
            Orientation = (trayID == ToolBarTrayID.Left || trayID == ToolBarTrayID.Right) ? Orientation.Vertical : Orientation.Horizontal;
        }

        public ToolBarTrayID TrayID { get; }
    }

    internal sealed class ELRORIAToolBar : ToolBar
    {
        public ELRORIAToolBar(string toolBarName)
        {
            ToolBarName = toolBarName;
        }

        /// <summary>The English (portable) name of the native toolbar definition.</summary>
        public string ToolBarName { get; }
    }

    internal sealed class ToolBarMenuItem : MenuItem
    {
        public ToolBarMenuItem(string englishName, string caption)
        {
            EnglishName = englishName;
            Header = caption;
        }

        /// <summary>The English name of the toolbar the item shows or hides.</summary>
        public string EnglishName { get; }
    }

    internal static unsafe class ToolBars
    {
        /// <summary>Builds the toolbar of the given name as the window class defines it, or null.</summary>
        public static ELRORIAToolBar create(string name, JWindowClass* windowClass)
        {
            throw new NotImplementedException("toolbars: building a toolbar from the engine's definition");
        }

        /// <summary>Fills the engine's portable toolbar definitions in from the host's toolbars.</summary>
        public static void expandPortableToolbarDefs(GMenuCommandList* toolbarList)
        {
            throw new NotImplementedException("toolbars: expanding the portable toolbar definitions");
        }
    }
}
