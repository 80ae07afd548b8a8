/*
 * WindowMgr's share of command routing, menus, toolbars and the jobs it hands on: window tools,
 * arranging, the menu editor, and engine commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace WinHost
{
    internal sealed unsafe partial class WindowMgr
    {
        /// <summary>A command is available in an enabled view that is not closing.</summary>
        public void canExecuteCommand(object sender, CanExecuteRoutedEventArgs args, View view)
        {
            args.CanExecute = view != null && view.IsEnabled && !view.IsClosed;
            args.Handled = true;
        }

        /// <summary>A submenu opens when the view it belongs to allows it.</summary>
        public void allowSubmenuOpen(object sender, CanExecuteRoutedEventArgs args)
        {
            View view = sender as View;
            ELRORIACommand command = args.Command as ELRORIACommand;
            args.CanExecute = view != null && command != null && view.allowSubmenuOpen(command.getSubmenuID());
            args.Handled = true;
        }

        public void executeCommand(object sender, ExecutedRoutedEventArgs args)
        {
            throw new NotImplementedException("window manager: running an engine command from a view");
        }

        public void executeGMenuItem(GMenuItem* item, string arg)
        {
            throw new NotImplementedException("window manager: running an engine menu item");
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

        public void showAllViewsExceptLog(bool bShow)
        {
            throw new NotImplementedException("window manager: showing every view but the log");
        }

        public DisplayWindow* getLogDisplayWindow()
        {
            throw new NotImplementedException("window manager: finding the log window");
        }

        public void updateMainMenu(View view)
        {
            throw new NotImplementedException("window manager: building a view's main menu from the engine's menus");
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

        public bool revertToFactoryDefaultMenus(bool bPrompt)
        {
            throw new NotImplementedException("menu editor: reverting menus and toolbars to the factory defaults");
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
