/*
 * WindowMgr's share of command routing, menus, toolbars and the jobs it hands on: window tools,
 * arranging, the menu editor, engine commands, main menus and the log window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinHost
{
    internal sealed unsafe partial class WindowMgr
    {
        /// <summary>
        /// A command is available in an enabled view that is not closing when the view answers for
        /// its id (its File or Edit commands, its Tools commands by the menu the command's name
        /// starts with, or an extension item) or when it has an engine item that the engine has not
        /// disabled for the view (the edit states it writes). A submenu command (the views bind every
        /// host command, initInstanceCommandBindings) opens as the view allows.
        /// </summary>
        public void canExecuteCommand(object sender, CanExecuteRoutedEventArgs args, View view)
        {
            ELRORIACommand submenu = args.Command as ELRORIACommand;
            if (submenu != null && -1 != submenu.getSubmenuID())
            {
                allowSubmenuOpen(view, args);
                return;
            }
            GMenuItem* item;
            int nCmdID;
            string menu;
            resolveCommand(args.Command, out item, out nCmdID, out menu);
            args.CanExecute = view != null && view.IsEnabled && !view.IsClosed
                && (view.canExecuteHostFileCommand(nCmdID) || view.canExecuteHostEditCommand(nCmdID)
                    || ("TOOLS" == menu && view.canExecuteHostToolsCommand(nCmdID))
                    || (item != null && (view.canExecuteExtensionCommand(item) || engineAllows(view, nCmdID))));
            args.Handled = true;
        }

        /// <summary>
        /// An analysis view's edit command (one a WPF edit command stands for) is off while the
        /// engine has set the edit state of the same name (EditCode.Copy for Copy) off.
        /// </summary>
        private static bool engineAllows(View view, int nCmdID)
        {
            AnalysisView analysisView = view as AnalysisView;
            RoutedCommand editCommand = WpfApp.Instance.getMappedWPFCommand(nCmdID);
            EditCode code;
            return analysisView == null || editCommand == null || !Enum.TryParse(editCommand.Name, out code)
                || analysisView.getEditStates().isEnabled(code);
        }

        /// <summary>
        /// What a routed command stands for. A WPF edit command (Copy...) maps to its host id and
        /// name (30158, "EDIT:COPY") and to the engine item the host command of that name holds; a
        /// host command gives its engine item and the item's command id. menu is the part of the
        /// name before the first ':', upper-cased ("EDIT").
        /// </summary>
        private static void resolveCommand(ICommand cmd, out GMenuItem* item, out int nCmdID, out string menu)
        {
            RoutedCommand routed = (RoutedCommand)cmd;
            KeyValuePair<int, string> mapped = WpfApp.Instance.getMappedELRORIACommand(routed);
            string name = -1 == mapped.Key ? routed.Name : mapped.Value;
            ELRORIACommand command = WpfApp.Instance.getCommand(name) as ELRORIACommand;
            item = command == null ? null : command.getItemInfo();
            nCmdID = -1 != mapped.Key ? mapped.Key : (item == null ? -1 : item->CommandID);
            int colon = name.IndexOf(':');
            menu = colon < 0 ? string.Empty : name.Substring(0, colon).ToUpperInvariant();
        }

        /// <summary>A submenu opens when the view it belongs to allows it.</summary>
        public void allowSubmenuOpen(object sender, CanExecuteRoutedEventArgs args)
        {
            View view = sender as View;
            ELRORIACommand command = args.Command as ELRORIACommand;
            args.CanExecute = view != null && command != null && view.allowSubmenuOpen(command.getSubmenuID());
            args.Handled = true;
        }

        /// <summary>
        /// Runs a command of the view: the view's own File or Edit command when it handles the id
        /// (from a menu, a toolbar or a shortcut alike; Shift held is the edit command's modifier),
        /// an extension item the view handles, else the engine item.
        /// </summary>
        public void executeCommand(object sender, ExecutedRoutedEventArgs args)
        {
            View view = (View)sender;
            GMenuItem* item;
            int nCmdID;
            string menu;
            resolveCommand(args.Command, out item, out nCmdID, out menu);
            if (view.canExecuteHostFileCommand(nCmdID))
                view.executeHostFileCommand(nCmdID);
            else if (view.canExecuteHostEditCommand(nCmdID))
                view.executeHostEditCommand(nCmdID, (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
            else if (item != null && view.canExecuteExtensionCommand(item))
                view.executeExtensionCommand(item);
            else if (item != null)
                executeGMenuItem(item, string.Empty);
            args.Handled = true;
        }

        /// <summary>The engine runs the item for the active window; arg goes to the item's script.</summary>
        public void executeGMenuItem(GMenuItem* item, string arg)
        {
            Module1.GMenuItem_execute(item, arg);
        }

        /// <summary>True while some view still waits for its thumbnail to be redrawn.</summary>
        public bool areViewThumbnailsDirty()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (view.NeedsThumbnailUpdate)
                    return true;
            }
            return false;
        }

        /// <summary>Tiles the views selected for arranging over the primary screen's work area.</summary>
        public void arrangeSelectedViews(ArrangeOptions? options)
        {
            var windows = new List<Window>();
            foreach (View view in ViewListCreationOrder)
            {
                if (view.isSelectedForArrange)
                    windows.Add(view);
            }
            if (windows.Count > 0)
                WindowPositioner.arrangeWindowsInRect(windows, 0, windows.Count, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea, options ?? new ArrangeOptions());
        }

        /// <summary>Gives every view the graph tool (the cursor tool for graphs).</summary>
        public void broadcastSetGraphTool(CursorEnum tool)
        {
            foreach (View view in ViewListCreationOrder)
                view.setGraphTool(tool);
        }

        /// <summary>Gives every view the window tool.</summary>
        public void broadcastSetWindowTool(CursorEnum tool)
        {
            foreach (View view in ViewListCreationOrder)
                view.setWindowTool(tool);
        }

        /// <summary>Shows or hides every view but the log window.</summary>
        public void showAllViewsExceptLog(bool bShow)
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (!isLogView(view))
                    view.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>The log window's display window, or null while no log window is open.</summary>
        public DisplayWindow* getLogDisplayWindow()
        {
            foreach (View view in ViewListCreationOrder)
            {
                if (isLogView(view))
                    return ((AnalysisView)view).getDisplayWindow();
            }
            return null;
        }

        private static bool isLogView(View view)
        {
            return view is AnalysisView && Module1.isLogWindowClass(view.getWindowClass());
        }

        /// <summary>
        /// Builds the view's main menu from the engine's menu bar for its window class; a view
        /// without a main menu gets none. The commands take their items' shortcuts anew, so the
        /// default portable shortcuts are set again where a command has none.
        /// </summary>
        public void updateMainMenu(View view)
        {
            if (!view.HasMainMenu)
                return;
            ELRORIAMenuItem root = new ELRORIAMenuItem();
            addMenuItems(root.Items, Module1.JWindowClass_getMenuBar(view.getWindowClass()), string.Empty, view);
            WpfApp.Instance.setDefaultPortableAccelerators();
            view.onMainMenuStart(root);
            view.onMainMenuComplete(null);
        }

        /// <summary>
        /// Adds the items of an engine command list that the user has not hidden: a head per
        /// submenu (its submenu command answers whether it may open), each command under its menu
        /// path name ("ROWS:NEXT SELECTED", which fills the command table and its shortcuts), and
        /// separators. The top-level Window menu lists the views, a Toolbars menu the view's toolbars.
        /// </summary>
        private void addMenuItems(ItemCollection items, GMenuCommandList* list, string path, View view)
        {
            int count = list == null ? 0 : list->count();
            for (int i = 0; i < count; i++)
            {
                GMenuItem* item = list->at(i);
                if (item->IsHiddenStaged())
                    continue;
                string name = path + item->getText(GMenuItemText.InternalName);
                switch (item->getMenuItemType())
                {
                case GMenuItemType.eMenuSeparator:
                    items.Add(new Separator());
                    break;
                case GMenuItemType.eMenuCommand:
                    items.Add(createMenuItem(item, WpfApp.Instance.getItemCommand(name, item)));
                    break;
                case GMenuItemType.eMenuHead:
                    ELRORIAMenuItem head = createMenuItem(item, WpfApp.Instance.getSubMenuCommand(item->MenuID));
                    addMenuItems(head.Items, item->getSubmenu(false), name + ":", view);
                    if (string.Equals(name, "Window", StringComparison.OrdinalIgnoreCase))
                    {
                        if (head.Items.Count > 0)
                            head.Items.Add(new Separator());
                        head.SubmenuOpened += onWindowMenuOpened;
                    }
                    else if (name.EndsWith(":Toolbars", StringComparison.OrdinalIgnoreCase))
                        view.addViewToolBarMenuItems(head.Items);
                    items.Add(head);
                    break;
                }
            }
        }

        private static ELRORIAMenuItem createMenuItem(GMenuItem* item, RoutedCommand command)
        {
            ELRORIAMenuItem menuItem = new ELRORIAMenuItem();
            menuItem.Header = item->getText(GMenuItemText.Caption).Replace('&', '_');
            menuItem.Command = command;
            System.Windows.Media.Imaging.BitmapSource icon = ELRORIAMenuItem.createMenuItemBitmapSource(item, false, false);
            if (icon != null)
                menuItem.Icon = new Image { Source = icon };
            return menuItem;
        }

        /// <summary>The Window menu lists the views anew each time it opens, each with its thumbnail as tooltip.</summary>
        private void onWindowMenuOpened(object sender, RoutedEventArgs e)
        {
            ELRORIAMenuItem head = (ELRORIAMenuItem)sender;
            if (e.OriginalSource != head)
                return;
            for (int i = head.Items.Count - 1; i >= 0; i--)
            {
                WindowListMenuItem old = head.Items[i] as WindowListMenuItem;
                if (old != null)
                {
                    head.Items.RemoveAt(i);
                    old.Dispose();
                }
            }
            int index = 0;
            foreach (View view in ViewListCreationOrder)
            {
                if (view.ShowInWindowList && !view.IsClosed)
                {
                    WindowListMenuItem windowItem = new WindowListMenuItem(view, index++);
                    windowItem.ToolTip = new ViewThumbnailToolTip(view, new Size(256, 192), true);
                    head.Items.Add(windowItem);
                }
            }
        }

        /// <summary>Rebuilds the toolbars of every view (bAll) or of the class's views, leaving view out.</summary>
        public void recreateToolbars(bool bAll, JWindowClass* windowClass, View view)
        {
            foreach (View other in new List<View>(ViewListCreationOrder))
            {
                if (other != view && (bAll || other.getWindowClass() == windowClass))
                    other.recreateToolbars();
            }
        }

        /// <summary>
        /// Drops every menu, toolbar and shortcut customization, after asking when bPrompt: the
        /// engine goes back to its factory menus, the host commands let go of their items and
        /// shortcuts, and every view builds its menu (with the default portable shortcuts) and
        /// toolbars again. False when the user says no.
        /// </summary>
        public bool revertToFactoryDefaultMenus(bool bPrompt)
        {
            if (bPrompt && MessageBoxResult.Yes != MessageBox.Show("Revert all menus, toolbars and shortcuts to the factory defaults? Your customizations will be lost.",
                "Revert to Factory Defaults", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                return false;
            Module1.revertMenusToFactoryDefaults();
            WpfApp.Instance.onRevertToFactoryDefaults();
            ToolBarMgr.revertAllConfiguredToolBars();
            onReloadMenusAndToolbars();
            return true;
        }

        public void customizeMenusAndToolBars()
        {
            customizeMenusAndToolBars(false, null);
        }

        /// <summary>Opens the menu editor, or brings the open one forward, importing fsImport when asked.</summary>
        public void customizeMenusAndToolBars(bool bDoImport, FileSpec* fsImport)
        {
            MenuEditorViewModel.showEditor(bDoImport, fsImport);
        }
    }
}
