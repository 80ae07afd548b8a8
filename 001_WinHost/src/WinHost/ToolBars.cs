/*
 * The toolbar controls a view's trays hold: a tray that knows its dock edge, a toolbar that knows
 * the native toolbar definition it was built from, the factory that builds one from that
 * definition, and the menu item that lists a toolbar in the toolbar context menu.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
            GMenuItem* definition = null;
            foreach (IntPtr def in definitions(windowClass))
            {
                if (itemName((GMenuItem*)def) == name)
                {
                    definition = (GMenuItem*)def;
                    break;
                }
            }
            if (definition == null)
                return null;

            ELRORIAToolBar toolBar = new ELRORIAToolBar(name);
            toolBar.ToolTip = itemCaption(definition);
            GMenuCommandList* items = definition->getSubmenu(false);
            int count = items == null ? 0 : items->count();
            for (int i = 0; i < count; ++i)
            {
                GMenuItem* item = items->at(i);
                if (item->IsHiddenStaged())
                    continue;
                if (item->getMenuItemType() == GMenuItemType.eMenuSeparator)
                    toolBar.Items.Add(new Separator());
                else if (item->getMenuItemType() == GMenuItemType.eMenuCommand)
                    toolBar.Items.Add(createButton(name, item));
            }
            return toolBar;
        }

        /// <summary>
        /// A command item as a button (a check box when the item toggles): its icon, its caption
        /// as a label that "Show Labels" shows or collapses through ToolbarLabelVisibility, and its
        /// tooltip (the caption for an item with none).
        /// </summary>
        private static ButtonBase createButton(string toolBarName, GMenuItem* item)
        {
            ButtonBase button = Module1.GMenuItem_isCheckable(item) ? new MenuStyleCheckBox() : new MenuStyleButton();
            StackPanel content = new StackPanel();
            content.Orientation = Orientation.Horizontal;
            BitmapSource icon = ELRORIAMenuItem.createMenuItemBitmapSource(item, true, false);
            if (icon != null)
                content.Children.Add(new Image { Source = icon, Stretch = Stretch.None });
            TextBlock label = new TextBlock { Text = itemCaption(item), VerticalAlignment = VerticalAlignment.Center };
            label.SetResourceReference(UIElement.VisibilityProperty, "ToolbarLabelVisibility");
            content.Children.Add(label);
            button.Content = content;
            string toolTip = item->getText(GMenuItemText.ToolTip);
            button.ToolTip = toolTip.Length > 0 ? toolTip : label.Text;
            button.Command = WpfApp.Instance.getItemCommand(toolBarName + ":" + itemName(item), item);
            return button;
        }

        /// <summary>The English names and captions of the toolbars the window class offers, in the engine's order.</summary>
        public static Dictionary<string, string> getToolBarCaptions(JWindowClass* windowClass)
        {
            Dictionary<string, string> captions = new Dictionary<string, string>();
            foreach (IntPtr def in definitions(windowClass))
                captions[itemName((GMenuItem*)def)] = itemCaption((GMenuItem*)def);
            return captions;
        }

        /// <summary>The toolbar definitions of the window class (the home window's for null) that the user has not hidden.</summary>
        private static List<IntPtr> definitions(JWindowClass* windowClass)
        {
            List<IntPtr> defs = new List<IntPtr>();
            GMenuCommandList* list = Module1.JWindowClass_getToolBars(windowClass);
            int count = list == null ? 0 : list->count();
            for (int i = 0; i < count; ++i)
            {
                GMenuItem* item = list->at(i);
                if (item->getMenuItemType() == GMenuItemType.eMenuToolBar && !item->IsHiddenStaged())
                    defs.Add((IntPtr)item);
            }
            return defs;
        }

        private static string itemName(GMenuItem* item)
        {
            return item->getText(GMenuItemText.InternalName);
        }

        /// <summary>The item's caption without the access-key marks ('&') a menu caption carries.</summary>
        private static string itemCaption(GMenuItem* item)
        {
            return item->getText(GMenuItemText.Caption).Replace("&", string.Empty);
        }

        /// <summary>
        /// Fills the engine's portable toolbar definitions in on the host side: every command of
        /// every toolbar gets its host command (named toolbar:item), so its buttons and shortcuts
        /// run it.
        /// </summary>
        public static void expandPortableToolbarDefs(GMenuCommandList* toolbarList)
        {
            WpfApp.Instance.addItemCommands(toolbarList, string.Empty);
        }
    }
}
