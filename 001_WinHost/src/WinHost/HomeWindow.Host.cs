using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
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

    private void createTaskbarThumbnailToolbar()
    {
        throw new NotImplementedException("home window: the taskbar thumbnail toolbar");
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
