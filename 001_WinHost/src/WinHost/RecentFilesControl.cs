/*
 * Builds a home-window panel of recent files: a search box docked above a grouped, multi-select
 * list box whose items come from a view model's FilesView, with all templates and styles built in
 * code. User input on the list goes to the view model. Search text becomes search criteria, Return
 * and Delete run its open and remove commands, and the context menu is rebuilt from it on each
 * opening. A press and move over an item starts a copy drag of the data object it supplies. The
 * view model's "Filter" notifications come back to scroll the list to the top and refresh the
 * filter tool state, and Dispose detaches every handler the constructor wired and disposes the
 * view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinHost.Util;
using WinHost.CSharp;

namespace WinHost
{
  sealed partial class RecentFilesControl : UserControl, IHomeWindowPlugin, IDisposable
  {
    #region DependencyProperties
    //
    // FilterToolBackground property
    //
    public static readonly DependencyProperty FilterToolBackgroundProperty =
      DependencyProperty.Register(
        "FilterToolBackground",
        typeof(Brush),
        typeof(RecentFilesControl));
    /// <summary>
    /// Registered without metadata, so it starts null and has no change callback. As with the other
    /// wrappers here, WPF bindings and styles call GetValue and SetValue directly, so code added to
    /// these accessors would not run for them.
    /// </summary>
    public Brush FilterToolBackground
    {
      get { return (Brush)GetValue(FilterToolBackgroundProperty); }
      set { SetValue(FilterToolBackgroundProperty, value); }
    }

    //
    // FilterToolTip property
    //
    public static readonly DependencyProperty FilterToolTipProperty =
      DependencyProperty.Register(
        "FilterToolTip",
        typeof(string),
        typeof(RecentFilesControl));
    public string FilterToolTip
    {
      get { return (string)GetValue(FilterToolTipProperty); }
      set { SetValue(FilterToolTipProperty, value); }
    }

    //
    // IsFiltering property
    //
    public static readonly DependencyProperty IsFilteringProperty =
      DependencyProperty.Register(
        "IsFiltering",
        typeof(bool),
        typeof(RecentFilesControl));
    /// <summary>
    /// Defaults to false, since no metadata gives another default.
    /// </summary>
    public bool IsFiltering
    {
      get { return (bool)GetValue(IsFilteringProperty); }
      set { SetValue(IsFilteringProperty, value); }
    }

    //
    // SelectionExists property
    //
    public static readonly DependencyProperty SelectionExistsProperty =
      DependencyProperty.Register(
        "SelectionExists",
        typeof(bool),
        typeof(RecentFilesControl));
    /// <summary>
    /// Kept in step with the list's selection by onSelectionChanged, which leaves it false when the
    /// selected item is a placeholder.
    /// </summary>
    public bool SelectionExists
    {
      get { return (bool)GetValue(SelectionExistsProperty); }
      set { SetValue(SelectionExistsProperty, value); }
    }
    #endregion

    #region Construction
    /// <summary>
    /// The view model is created first because both DataContext and the list's ItemsSource come
    /// from it. Focusable lets the control itself take focus, which onPreviewGotKeyboardFocus then
    /// hands to the list.
    /// </summary>
    public RecentFilesControl()
    {
      m_ViewModel = new RecentFilesViewModel();
      DataContext = m_ViewModel;
      Focusable = true;

      m_SearchTextBox = new SearchTextBox { HintText = "Search recent files", Margin = new Thickness(0, 0, 0, 2) };
      // The list box is added last, so it fills the space under the search box, because a
      // DockPanel by default fills with its last child.
      DockPanel.SetDock(m_SearchTextBox, Dock.Top);

      // Item template: icon, then short name, in a horizontal row. The row's tooltip shows
      // FullPath and its opacity is bound per item, so items in FilesView are expected to expose
      // Icon, ShortName, FullPath and Opacity.
      var icon = new FrameworkElementFactory(typeof(Image));
      icon.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding("Icon"));
      icon.SetValue(Image.MarginProperty, new Thickness(0, 0, 4, 0));
      var name = new FrameworkElementFactory(typeof(TextBlock));
      name.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("ShortName"));
      name.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
      var row = new FrameworkElementFactory(typeof(StackPanel));
      row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
      row.SetBinding(StackPanel.ToolTipProperty, new System.Windows.Data.Binding("FullPath"));
      row.SetBinding(StackPanel.OpacityProperty, new System.Windows.Data.Binding("Opacity"));
      row.AppendChild(icon);
      row.AppendChild(name);

      // The pinned group comes first and has no header; the header of the others is a rule.
      var header = new FrameworkElementFactory(typeof(Separator));
      // A binding with no path passes the whole group to the converter, which decides whether the
      // separator shows.
      header.SetBinding(Separator.VisibilityProperty, new System.Windows.Data.Binding { Converter = new GroupHeaderVisibilityConverter() });
      m_groupHeaderStyle = new GroupStyle { HeaderTemplate = new DataTemplate { VisualTree = header } };

      var itemStyle = new Style(typeof(ListBoxItem));
      // The two-way binding keeps each item's IsSelected and its container's selection in step, so
      // the view model can read and set the selection itself.
      itemStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new System.Windows.Data.Binding("IsSelected") { Mode = System.Windows.Data.BindingMode.TwoWay }));

      // Extended mode allows Ctrl and Shift multi-selection. IsSynchronizedWithCurrentItem ties
      // the list's selected item to the current item of FilesView.
      m_RecentFilesListBox = new ListBox
      {
        SelectionMode = SelectionMode.Extended,
        IsSynchronizedWithCurrentItem = true,
        ItemsSource = m_ViewModel.FilesView,
        ItemTemplate = new DataTemplate { VisualTree = row },
        ItemContainerStyle = itemStyle,
        // Set so that the list box is the target of its context menu; onContextMenuOpening fills it.
        ContextMenu = new ContextMenu()
      };
      // Without a group style the list would show the view's items flat, with no group headers.
      m_RecentFilesListBox.GroupStyle.Add(m_groupHeaderStyle);

      // Each handler attached here has a matching removal in cleanUp, so a new one needs both.
      m_RecentFilesListBox.MouseDoubleClick += onDoubleClick;
      m_RecentFilesListBox.ContextMenuOpening += onContextMenuOpening;
      m_RecentFilesListBox.SelectionChanged += onSelectionChanged;
      m_RecentFilesListBox.KeyDown += onKeyDown;
      m_RecentFilesListBox.MouseMove += onMouseMove;
      m_RecentFilesListBox.PreviewMouseDown += onPreviewMouseDown;
      m_RecentFilesListBox.PreviewMouseUp += onPreviewMouseUp;
      m_ViewModel.PropertyChanged += onViewModelPropertyChanged;
      // Attached to the control itself rather than the list, so focus sent to the control can be
      // redirected.
      PreviewGotKeyboardFocus += onPreviewGotKeyboardFocus;
      m_SearchTextBox.Search += DoSearch;
      m_SearchTextBox.Navigate += OnNavigate;

      var panel = new DockPanel();
      panel.Children.Add(m_SearchTextBox);
      panel.Children.Add(m_RecentFilesListBox);
      Content = panel;
    }

    /// <summary>
    /// Disposes the view model, then detaches every handler the constructor attached, so neither
    /// the view model nor the search box keeps references to this control through its delegates.
    /// </summary>
    private void cleanUp()
    {
      var viewModel = m_ViewModel;
      if (viewModel != null)
        viewModel.Dispose();
      var listBox = m_RecentFilesListBox;
      listBox.MouseDoubleClick -= onDoubleClick;
      listBox.ContextMenuOpening -= onContextMenuOpening;
      listBox.SelectionChanged -= onSelectionChanged;
      listBox.KeyDown -= onKeyDown;
      listBox.MouseMove -= onMouseMove;
      listBox.PreviewMouseDown -= onPreviewMouseDown;
      listBox.PreviewMouseUp -= onPreviewMouseUp;
      m_ViewModel.PropertyChanged -= onViewModelPropertyChanged;
      PreviewGotKeyboardFocus -= onPreviewGotKeyboardFocus;
      m_SearchTextBox.Search -= DoSearch;
      m_SearchTextBox.Navigate -= OnNavigate;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// With false nothing happens, because the cleanup touches only managed objects and handlers.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        cleanUp();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    #endregion

    #region Event Handlers
    // ----------------------------------------------------------
    // DoSearch
    // ----------------------------------------------------------
    private void DoSearch(object sender, RoutedEventArgs e)
    {
      // Each Search event builds new criteria from the box's full current text with no options; an
      // empty box passes an empty MatchText.
      var criteria = new SearchCriteria();
      criteria.MatchText = m_SearchTextBox.Text;
      criteria.Options = SearchOptions.None;
      m_ViewModel.DoSearch(criteria);
      GC.KeepAlive(this);
    }

    // ----------------------------------------------------------
    // OnNavigate
    // ----------------------------------------------------------
    private void OnNavigate(object sender, NavigateEventArgs e)
    {
      // Forwards the search box's navigation event, with its original sender, to the view model.
      m_ViewModel.OnNavigate(sender, e);
      GC.KeepAlive(this);
    }

    // ----------------------------------------------------------
    // onPreviewMouseDown
    // ----------------------------------------------------------
    protected void onPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Cleared on every press, so a drag can only start from a press that this handler finds over
      // an item.
      m_MouseDownInMe = false;

      // A press without the left button down leaves the flag false, so only left presses arm a
      // drag.
      if (e.LeftButton != MouseButtonState.Pressed)
      {
        GC.KeepAlive(this);
        return;
      }

      // Walks the realized item containers to find the one under the pointer. A null container
      // means the item is not generated (for example virtualized), and it is skipped so the
      // rest are still tested.
      for (var i = 0; i < m_RecentFilesListBox.Items.Count; ++i)
      {
        var itemUI = m_RecentFilesListBox.ItemContainerGenerator.ContainerFromIndex(i) as UIElement;
        if (itemUI == null)
          continue;

        // The hit test runs in the container's own coordinates: a point inside its descendant
        // bounds lies on that row.
        var pt = e.GetPosition(itemUI);
        var bounds = VisualTreeHelper.GetDescendantBounds(itemUI);
        if (!bounds.Contains(pt))
          continue;

        // The first container holding the point ends the search. The drag is armed only if the
        // pointer is really over it, and the start point is stored in this control's coordinates,
        // which onMouseMove also uses.
        if (itemUI.IsMouseOver)
        {
          m_MouseDownInMe = true;
          var downPt = e.GetPosition(this);
          m_MouseDownPt = downPt;
        }
        break;
      }
    }

    // ----------------------------------------------------------
    // onPreviewMouseUp
    // ----------------------------------------------------------
    protected void onPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      // Releasing any button disarms the drag, so a press, release and later move never drags.
      m_MouseDownInMe = false;
    }

    // ----------------------------------------------------------
    // onMouseMove
    // ----------------------------------------------------------
    protected void onMouseMove(object sender, MouseEventArgs e)
    {
      // Any move without the left button, or without a press armed over an item, disarms the drag.
      if (m_MouseDownInMe &&
          e.LeftButton == MouseButtonState.Pressed)
      {
        var curPt = e.GetPosition(this);
        // Either axis moving more than 5 units starts a drag: a move from (10,10) to (20,12)
        // starts one because X changed by 10.
        if (Math.Abs(curPt.X - m_MouseDownPt.X) > 5.0d ||
            Math.Abs(curPt.Y - m_MouseDownPt.Y) > 5.0d)
        {
          // A null payload means nothing is dragged. The flag is cleared either way, so one press
          // starts at most one drag.
          var dataObj = m_ViewModel.createDragDataObject();
          if (dataObj != null)
            DragDrop.DoDragDrop(this, dataObj, DragDropEffects.Copy);
          m_MouseDownInMe = false;
        }
      }
      else
      {
        m_MouseDownInMe = false;
      }
    }

    // ----------------------------------------------------------
    // onContextMenuOpening
    // ----------------------------------------------------------
    protected void onContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      // The menu is replaced on every opening, just before WPF shows it, so its items reflect the
      // view model's state at that moment.
      m_RecentFilesListBox.ContextMenu = m_ViewModel.generateContextMenu();
      GC.KeepAlive(this);
    }

    // ----------------------------------------------------------
    // onFilterMenuOpened
    // ----------------------------------------------------------
    protected void onFilterMenuOpened(object sender, RoutedEventArgs e)
    {
      // Open events from nested items bubble up with a different Source; comparing sender with
      // Source rebuilds only the item whose own submenu opened.
      if (sender == e.Source && sender is MenuItem)
      {
        var menuItem = (MenuItem)sender;
        // The items are cleared and refilled from FilterMenuItems on each opening, so they never
        // pile up.
        menuItem.Items.Clear();
        foreach (var ctrl in m_ViewModel.FilterMenuItems)
          menuItem.Items.Add(ctrl);
      }
      GC.KeepAlive(this);
    }

    // ----------------------------------------------------------
    // onViewModelPropertyChanged
    // ----------------------------------------------------------
    protected void onViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only "Filter" notifications are handled; every other property change is ignored.
      const string filterProperty = "Filter";

      if (e.PropertyName == filterProperty)
      {
        // After a filter change the list returns to the top. An empty list needs no scroll, and
        // the scroll is skipped when no ScrollViewer is found inside the list.
        if (m_RecentFilesListBox.Items.Count > 0)
        {
          var sv = Module1.FindChildControl<ScrollViewer>(m_RecentFilesListBox);
          if (sv != null)
            sv.ScrollToVerticalOffset(0.0d);
        }
        // Runs on every filter change, even when the list is empty.
        updateFilterToolInfo();
      }
    }

    // ----------------------------------------------------------
    // onSelectionChanged
    // ----------------------------------------------------------
    protected void onSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // A placeholder can't stay selected. Clearing SelectedItem raises this handler again with no
      // item, so SelectionExists ends false either way; with Extended mode, clearing SelectedItem
      // drops the whole selection.
      var selectedItem = m_RecentFilesListBox.SelectedItem;
      var rfvm = selectedItem as RecentFileViewModel;
      if (rfvm != null && rfvm.IsPlaceholder)
      {
        m_RecentFilesListBox.SelectedItem = null;
        SelectionExists = false;
      }
      else
      {
        SelectionExists = (selectedItem != null);
      }
    }

    // ----------------------------------------------------------
    // onOpen
    // ----------------------------------------------------------
    protected void onOpen(object sender, RoutedEventArgs e)
    {
      m_ViewModel.OpenCommand.Execute(this);
    }

    // ----------------------------------------------------------
    // onRefresh
    // ----------------------------------------------------------
    protected void onRefresh(object sender, RoutedEventArgs e)
    {
      m_ViewModel.RefreshCommand.Execute(this);
    }

    // ----------------------------------------------------------
    // onKeyDown
    // ----------------------------------------------------------
    protected void onKeyDown(object sender, KeyEventArgs e)
    {
      // Modifiers are read from the global keyboard state rather than from the event.
      bool noModifiers = (Keyboard.Modifiers == ModifierKeys.None);

      // Return opens and Delete removes, each only with no modifiers. Escape clears the search
      // only when it has text, and Ctrl+F with Ctrl alone moves focus to the search box and
      // selects its text.
      if (e.Key == Key.Return && noModifiers)
      {
        m_ViewModel.OpenCommand.Execute(this);
      }
      else if (e.Key == Key.Delete && noModifiers)
      {
        m_ViewModel.RemoveCommand.Execute(this);
      }
      else if (e.Key == Key.Escape && noModifiers && !String.IsNullOrEmpty(m_SearchTextBox.Text))
      {
        m_SearchTextBox.Text = "";
      }
      else if (e.Key == Key.F && Keyboard.Modifiers == ModifierKeys.Control)
      {
        m_SearchTextBox.Focus();
        m_SearchTextBox.SelectAll();
      }
      GC.KeepAlive(this);
    }

    // ----------------------------------------------------------
    // onPreviewGotKeyboardFocus
    // ----------------------------------------------------------
    protected void onPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      // Only focus aimed at the control itself is redirected to the list and marked handled. Focus
      // going to the search box or a list item passes through unchanged.
      if (e.OriginalSource == sender)
      {
        m_RecentFilesListBox.Focus();
        e.Handled = true;
      }
      GC.KeepAlive(this);
    }
    #endregion

    #region Helpers
    // ----------------------------------------------------------
    // getViewModelForElement
    // Find the RecentFileViewModel object corresponding to the
    // specified FrameworkElement. If not found, returns null.
    // ----------------------------------------------------------
    protected RecentFileViewModel getViewModelForElement(FrameworkElement element)
    {
      // Walks up the visual tree to the nearest ListBoxItem; reaching the root leaves parent null
      // and the result null.
      DependencyObject parent = element;
      while (parent != null)
      {
        if (parent is ListBoxItem)
          break;
        parent = VisualTreeHelper.GetParent(parent);
      }

      RecentFileViewModel viewModel = null;

      if (parent != null)
      {
        var itemCtrl = parent as ListBoxItem;
        // The container's DataContext is its data item; an item of any other type gives null.
        if (itemCtrl != null)
          viewModel = itemCtrl.DataContext as RecentFileViewModel;
      }

      GC.KeepAlive(this);
      return viewModel;
    }
    #endregion

    #region Higher Level Handling
    // ----------------------------------------------------------
    // getToolbarElements
    // ----------------------------------------------------------
    public IList<FrameworkElement> getToolbarElements()
    {
      // Five tools in a fixed order: open, sort, filter menu, refresh, view size. Each call builds
      // a new list and new elements.
      var elements = new List<FrameworkElement>();

      elements.Add(createOpenTool());
      elements.Add(createSortTool());
      elements.Add(createFilterMenu());
      elements.Add(createRefreshTool());
      elements.Add(createViewSizeTool());

      GC.KeepAlive(this);
      return elements;
    }
    #endregion

    #region Member Variables
    private ListBox m_RecentFilesListBox;
    private SearchTextBox m_SearchTextBox;
    private RecentFilesViewModel m_ViewModel;
    /// <summary>
    /// Set only by a left press over an item. It is cleared by a release, a drag start or any move
    /// that can't drag.
    /// </summary>
    private bool m_MouseDownInMe;
    /// <summary>
    /// Press position in this control's coordinates, meaningful only while m_MouseDownInMe is true.
    /// </summary>
    private Point m_MouseDownPt;
    private GroupStyle m_groupHeaderStyle;
    #endregion
  }
}
