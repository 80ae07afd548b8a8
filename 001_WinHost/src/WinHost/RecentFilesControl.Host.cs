using System;
using System.Windows;
using System.Windows.Input;

namespace WinHost
{
  sealed partial class RecentFilesControl
  {
    public string Caption
    {
      get { return "Recent Files"; }
    }

    private FrameworkElement createOpenTool() { throw new NotImplementedException("recent files: the Open tool"); }
    private FrameworkElement createSortTool() { throw new NotImplementedException("recent files: the Sort tool"); }
    private FrameworkElement createFilterMenu() { throw new NotImplementedException("recent files: the filter menu"); }
    private FrameworkElement createRefreshTool() { throw new NotImplementedException("recent files: the Refresh tool"); }
    private FrameworkElement createViewSizeTool() { throw new NotImplementedException("recent files: the view size tool"); }
    private void updateFilterToolInfo() { throw new NotImplementedException("recent files: the filter tool's state"); }

    /// <summary>A double click opens the selected files, as the Open command does.</summary>
    protected void onDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (SelectionExists)
        m_ViewModel.OpenCommand.Execute(this);
      e.Handled = true;
    }
  }
}
