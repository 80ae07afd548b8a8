using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace WinHost
{
  sealed partial class RecentFilesControl
  {
    public string Caption
    {
      get { return "Recent Files"; }
    }

    /// <summary>Opens the selected files; enabled while there is a selection.</summary>
    private FrameworkElement createOpenTool()
    {
      var open = new Button { Content = "Open", ToolTip = "Open the selected files" };
      open.SetBinding(IsEnabledProperty, new Binding("SelectionExists") { Source = this });
      open.Click += onOpen;
      return open;
    }

    /// <summary>Sorts by name when checked, else in the order the files were last opened.</summary>
    private FrameworkElement createSortTool()
    {
      return createToggleTool("Sort by Name", "Sort by name instead of by when last opened", "SortByName");
    }

    /// <summary>The file types shown; the items are built as the menu opens (onFilterMenuOpened).</summary>
    private FrameworkElement createFilterMenu()
    {
      var filter = new MenuItem { Header = "Filter" };
      foreach (var ctrl in m_ViewModel.FilterMenuItems)
        filter.Items.Add(ctrl);
      filter.SubmenuOpened += onFilterMenuOpened;
      filter.SetBinding(BackgroundProperty, new Binding("FilterToolBackground") { Source = this });
      filter.SetBinding(ToolTipProperty, new Binding("FilterToolTip") { Source = this });
      updateFilterToolInfo();
      return new Menu { Items = { filter } };
    }

    private FrameworkElement createRefreshTool()
    {
      var refresh = new Button { Content = "Refresh", ToolTip = "Read the list again and check which files still exist" };
      refresh.Click += onRefresh;
      return refresh;
    }

    private FrameworkElement createViewSizeTool()
    {
      return createToggleTool("Large Icons", "Show large icons", "LargeIcons");
    }

    /// <summary>A toggle bound both ways to a view model setting.</summary>
    private FrameworkElement createToggleTool(string content, string toolTip, string property)
    {
      var toggle = new ToggleButton { Content = content, ToolTip = toolTip };
      toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding(property) { Source = m_ViewModel, Mode = BindingMode.TwoWay });
      return toggle;
    }

    /// <summary>The filter tool is highlighted, and its tip names the types shown, while not all are.</summary>
    private void updateFilterToolInfo()
    {
      IsFiltering = m_ViewModel.Filter.IsFilteringTypes;
      FilterToolBackground = IsFiltering ? SystemColors.HighlightBrush : null;
      FilterToolTip = IsFiltering ? "Showing " + m_ViewModel.FilterDescription : "Show only some file types";
    }

    /// <summary>A double click on a file's row opens the selected files, as the Open command does.</summary>
    protected void onDoubleClick(object sender, MouseButtonEventArgs e)
    {
      RecentFileViewModel row = getViewModelForElement(e.OriginalSource as FrameworkElement);
      if (row != null && !row.IsPlaceholder)
        m_ViewModel.OpenCommand.Execute(this);
      e.Handled = true;
    }
  }
}
