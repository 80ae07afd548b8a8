/*
 * The part of View that the two renderings left out: drag-over feedback and the file drop, and
 * the other members the frame's callers use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WinHost
{
  internal partial class View
  {
    /// <summary>
    /// Accepts files and mail attachments (the formats handleDrop opens); an extended (right
    /// button) drag offers the effect the user picked from the drop menu.
    /// </summary>
    public virtual void handleDragOver(DragEventArgs e)
    {
      bool bAccept = e.Data.GetDataPresent(DataFormats.FileDrop)
        || e.Data.GetDataPresent("FileGroupDescriptor") || e.Data.GetDataPresent("FileGroupDescriptorW");
      if (!bAccept)
        e.Effects = DragDropEffects.None;
      else if (m_bExtendedDrag)
        e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
      else
        e.Effects = DragDropEffects.Copy;
      e.Handled = true;
    }

    /// <summary>Opens one dropped file as a document, as File > Open would, and adds it to the recent files.</summary>
    protected virtual void doFileDrop(string filePath, DragEventArgs e)
    {
      if (WpfApp.Instance.openDocumentFile(filePath, true, TextImportType.Default))
        RecentFiles.add(filePath);
      e.Handled = true;
    }

    /// <summary>
    /// A drop of attachments (from a mail program) carries names in FileGroupDescriptorW and the
    /// bytes of each in FileContents: each is written to the temporary folder and opened from there.
    /// </summary>
    protected virtual void handleAttachmentDrop(DragEventArgs e)
    {
      var comData = e.Data as System.Runtime.InteropServices.ComTypes.IDataObject;
      var descriptor = e.Data.GetData("FileGroupDescriptorW") as MemoryStream;
      if (comData == null || descriptor == null)
        return;
      // FILEGROUPDESCRIPTORW: a count, then FILEDESCRIPTORW records of 592 bytes whose file name
      // (260 UTF-16 characters) starts at byte 72 of each record.
      byte[] bytes = descriptor.ToArray();
      int count = BitConverter.ToInt32(bytes, 0);
      for (int i = 0; i < count; i++)
      {
        string name = Encoding.Unicode.GetString(bytes, 4 + i * 592 + 72, 520);
        name = Path.GetFileName(name.Substring(0, Math.Max(0, name.IndexOf('\0') < 0 ? name.Length : name.IndexOf('\0'))));
        if (name.Length == 0)
          continue;
        var format = new FORMATETC
        {
          cfFormat = (short)DataFormats.GetDataFormat("FileContents").Id,
          dwAspect = DVASPECT.DVASPECT_CONTENT,
          lindex = i,
          tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_HGLOBAL
        };
        comData.GetData(ref format, out STGMEDIUM medium);
        try
        {
          string path = Path.Combine(Path.GetTempPath(), name);
          File.WriteAllBytes(path, readMedium(medium));
          doFileDrop(path, e);
        }
        finally
        {
          ReleaseStgMedium(ref medium);
        }
      }
    }

    private static byte[] readMedium(STGMEDIUM medium)
    {
      if (medium.tymed == TYMED.TYMED_HGLOBAL)
      {
        IntPtr p = GlobalLock(medium.unionmember);
        try
        {
          var data = new byte[(int)GlobalSize(medium.unionmember)];
          Marshal.Copy(p, data, 0, data.Length);
          return data;
        }
        finally
        {
          GlobalUnlock(medium.unionmember);
        }
      }
      var stream = (System.Runtime.InteropServices.ComTypes.IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
      var result = new MemoryStream();
      var buffer = new byte[65536];
      IntPtr pRead = Marshal.AllocHGlobal(sizeof(int));
      try
      {
        while (true)
        {
          stream.Read(buffer, buffer.Length, pRead);
          int read = Marshal.ReadInt32(pRead);
          if (read <= 0)
            break;
          result.Write(buffer, 0, read);
        }
      }
      finally
      {
        Marshal.FreeHGlobal(pRead);
      }
      return result.ToArray();
    }

    /// <summary>
    /// Main views always have a taskbar button; other top-level views follow preference 137
    /// (0x89: 0 gives a button), and a minimized view keeps its button so it can be restored.
    /// </summary>
    public void applyShowInTaskbarPref()
    {
      if (IsBorderless)
        return;
      ShowInTaskbar = IsMainWindow || WindowState.Minimized == WindowState || 0 == Module1.pref(137, 0);
    }

    /// <summary>Binds every host command to this view, so its menu items and shortcuts route here.</summary>
    protected unsafe void initInstanceCommandBindings(MenuProvider* menuProvider)
    {
      removeCommandBindings();
      foreach (string action in new List<string>(WpfApp.Instance.Commands.Keys))
        addInstanceCommandBinding(action);
    }

    /// <summary>Runs at once the init work still queued for this view (toolbars, menu, visibility).</summary>
    public void processPendingEvents(bool bIncludeInit)
    {
      if (bIncludeInit && PendingInitEvent)
      {
        if (m_InitDispatcherOperation != null && DispatcherOperationStatus.Pending == m_InitDispatcherOperation.Status)
          m_InitDispatcherOperation.Abort();
        processQueuedInitEvents();
      }
    }

    /// <summary>
    /// In auto-hide mode the thin strip stands for the menu: the menu and the top toolbars move
    /// into the animator, which opens over the content, and the hint toast says so until the user
    /// closes it (WpfApp.ShowMenuHintToast). Out of it they go back to the top of the window.
    /// </summary>
    protected void updateAutoHideMenuVisuals(bool bAutoHide)
    {
      if (null == m_MenuAnimator)
        return;
      m_MenuAutoHideStrip.Visibility = bAutoHide ? Visibility.Visible : Visibility.Collapsed;
      if (!bAutoHide)
        m_MenuAnimator.IsExpanded = false;
      Panel from = bAutoHide ? m_DockTopStackPanel : m_MenuAnimator;
      Panel to = bAutoHide ? m_MenuAnimator : m_DockTopStackPanel;
      int index = 0;
      foreach (UIElement element in new UIElement[] { m_MainMenu, m_TBTrayHolderTop })
      {
        if (null != element && from.Children.Contains(element))
        {
          from.Children.Remove(element);
          to.Children.Insert(index++, element);
        }
      }
      if (bAutoHide && null == m_MenuHintToast && WpfApp.Instance.ShowMenuHintToast)
      {
        m_MenuHintToast = new MenuHintToast("The menu is hidden. Point to the strip at the top of the window, or press Alt, to show it.");
        m_MenuHintToast.Closing += onMenuHintToastClosing;
        m_MenuHintToast.Closed += onMenuHintToastClosed;
        m_MenuHintToast.ShowPreferences += onMenuHintShowPreferences;
        DockPanel.SetDock(m_MenuHintToast, Dock.Top);
        m_MainDock.Children.Insert(1, m_MenuHintToast);
      }
      if (null != m_MenuHintToast)
        m_MenuHintToast.Visibility = bAutoHide ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>The engine's name of this view's window class, or the view type for a host-only view.</summary>
    public unsafe string getWindowClassName()
    {
      JWindowClass* windowClass = getWindowClass();
      return null == windowClass ? GetType().Name : Marshal.PtrToStringUni((IntPtr)Module1.JWindowClass_getName(windowClass));
    }

    /// <summary>
    /// Places the view where the last view of its key (SavePositionKey, else its window class) was
    /// closed (HKCU); with SavePositionOnly only the place, not the size.
    /// </summary>
    protected void loadWindowState()
    {
      bool bSizeRestored;
      WasPositionRestored = RegistryWindowStateSaver.loadSavedWindowPosition(this, RegistryWindowStateSaver.windowKey(SavePositionKey, getWindowClassName()), SavePositionOnly, out bSizeRestored);
      if (bSizeRestored)
        onSizeRestored();
    }

    /// <summary>Remembers the view's normal bounds and whether it was maximized, per key.</summary>
    protected void saveWindowState()
    {
      if (!IsBorderless)
        RegistryWindowStateSaver.saveWindowPosition(this, RegistryWindowStateSaver.windowKey(SavePositionKey, getWindowClassName()), SavePositionOnly);
    }

    /// <summary>A view that does close saves its state first (closeCleanup).</summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      base.OnClosing(e);
      if (!e.Cancel)
        closeCleanup();
    }

    [DllImport("ole32.dll")]
    private static extern void ReleaseStgMedium(ref STGMEDIUM medium);
    [DllImport("kernel32.dll")]
    private static extern IntPtr GlobalLock(IntPtr hMem);
    [DllImport("kernel32.dll")]
    private static extern bool GlobalUnlock(IntPtr hMem);
    [DllImport("kernel32.dll")]
    private static extern UIntPtr GlobalSize(IntPtr hMem);
  }
}
