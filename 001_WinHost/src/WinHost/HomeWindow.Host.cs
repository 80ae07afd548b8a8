using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace WinHost
{
internal sealed partial class HomeWindow
{
    /// <summary>
    /// Made once through Instance; the layout is built when the frame finishes its UI (finishUI).
    /// </summary>
    private HomeWindow() : base(false)
    {
        Title = "ELRORIA Home Window";
        ShortTitle = "Home Window";
        Width = DefaultWidth;
        Height = DefaultHeight;
        Loaded += onLoaded;
        PreviewGotKeyboardFocus += onPreviewGotKeyboardFocus;
    }

    /// <summary>The file the docking layout is saved to, in the user's local application data.</summary>
    private static string LayoutFilePath
    {
        get
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ELRORIA");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "HomeWindowLayout.xml");
        }
    }

    /// <summary>
    /// The window's taskbar entry, described by its title; no command is named for thumbnail
    /// buttons, so it has none.
    /// </summary>
    private void createTaskbarThumbnailToolbar()
    {
        TaskbarItemInfo = new TaskbarItemInfo { Description = Title };
    }

    /// <summary>
    /// The docking area's context menu, built as it opens from the current root: one checked item
    /// per plugin pane (Tag = the pane) that shows or hides it, and Revert to Factory Layout.
    /// </summary>
    private void onDockingContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        ContextMenu menu = m_radDocking.ContextMenu;
        menu.Items.Clear();
        foreach (RadPane pane in m_radDocking.Panes)
        {
            var item = new WinHost.CSharp.ELRORIAMenuItemBase { Header = pane.Title, Tag = pane, IsChecked = isPluginVisible(RadDocking.GetSerializationTag(pane)) };
            item.Click += onViewPluginMenuClick;
            menu.Items.Add(item);
        }
        menu.Items.Add(new Separator());
        var revert = new WinHost.CSharp.ELRORIAMenuItemBase { Header = "Revert to Factory Layout" };
        revert.Click += onRevertToFactoryLayout;
        menu.Items.Add(revert);
    }

    /// <summary>A plugin pane is not destroyed when closed: it is hidden, and the layout saved.</summary>
    protected void radDocking_PreviewClose(object sender, StateChangeEventArgs e)
    {
        foreach (RadPane pane in e.Panes)
            pane.IsHidden = true;
        e.Handled = true;
        saveLayout(LayoutFilePath);
    }
}
}
