/*
 * The window list: one entry per view (ViewViewModel) with its child views, the order the list
 * shows them in, the view-type filter, and the home window pane that shows the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace WinHost
{
    /// <summary>
    /// One window-list entry: the view, its selection for arranging or closing, whether the filter
    /// hides it, the font weight that marks the active view, and an entry per child view.
    /// </summary>
    internal sealed class ViewViewModel : INotifyPropertyChanged, IDisposable
    {
        public static readonly string PROP_HIDE = "Hide";

        public event PropertyChangedEventHandler PropertyChanged;

        public ViewViewModel(View view, ViewViewModel parent, WindowListViewModel.GetFilteringObject getFilter)
        {
            MyView = view;
            Parent = parent;
            m_GetFilter = getFilter;
            ChildViews = new ObservableCollection<ViewViewModel>();
            view.ChildViews.CollectionChanged += onChildViewsChanged;
            onChildViewsChanged(null, null);
            refreshView();
        }

        public View MyView { get; private set; }
        public ViewViewModel Parent { get; private set; }
        public ObservableCollection<ViewViewModel> ChildViews { get; private set; }

        public bool IsSelected
        {
            get { return m_bIsSelected; }
            set { if (m_bIsSelected != value) { m_bIsSelected = value; raise("IsSelected"); } }
        }

        /// <summary>
        /// True when the view asks to stay out of the list, when the filter rejects it, or for a
        /// top-level entry of a child view (it is listed under its parent).
        /// </summary>
        public bool Hide
        {
            get { return m_bHide; }
            private set { if (m_bHide != value) { m_bHide = value; raise(PROP_HIDE); } }
        }

        public FontWeight FontWeight
        {
            get { return m_FontWeight; }
            set { if (m_FontWeight != value) { m_FontWeight = value; raise("FontWeight"); } }
        }

        /// <summary>Applies the current filter again to this entry and its children.</summary>
        public void refreshView()
        {
            IFilterViews filter = m_GetFilter == null ? null : m_GetFilter();
            Hide = !MyView.ShowInWindowList || (Parent == null && MyView.ParentView != null)
                || (filter != null && filter.IsFiltering && !filter.accept(MyView));
            foreach (ViewViewModel child in ChildViews)
                child.refreshView();
        }

        /// <summary>Brings the view to the front; with bActivate it also takes the focus.</summary>
        public void activate(bool bActivate)
        {
            if (bActivate)
                WindowMgr.Instance.activateSafely(MyView);
            else
                WindowMgr.Instance.makeVisible_AllowMaximized(MyView);
        }

        public void selectAll(bool bSelect)
        {
            foreach (ViewViewModel child in ChildViews)
            {
                child.IsSelected = bSelect;
                child.selectAll(bSelect);
            }
        }

        public int getSelectedItemsCount()
        {
            int count = 0;
            foreach (ViewViewModel child in ChildViews)
                count += (child.IsSelected ? 1 : 0) + child.getSelectedItemsCount();
            return count;
        }

        public void getSelectedItems(List<ViewViewModel> list)
        {
            foreach (ViewViewModel child in ChildViews)
            {
                if (child.IsSelected)
                    list.Add(child);
                child.getSelectedItems(list);
            }
        }

        public void getUnselectedItems(List<ViewViewModel> list)
        {
            foreach (ViewViewModel child in ChildViews)
            {
                if (!child.IsSelected)
                    list.Add(child);
                child.getUnselectedItems(list);
            }
        }

        public void getSelectedViews(List<Window> list)
        {
            foreach (ViewViewModel child in ChildViews)
            {
                if (child.IsSelected)
                    list.Add(child.MyView);
                child.getSelectedViews(list);
            }
        }

        private void raise(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Keeps one entry per child view of the view, as children come and go.</summary>
        private void onChildViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            for (int i = ChildViews.Count - 1; i >= 0; i--)
            {
                if (!MyView.ChildViews.Contains(ChildViews[i].MyView))
                {
                    ChildViews[i].Dispose();
                    ChildViews.RemoveAt(i);
                }
            }
            foreach (View child in MyView.ChildViews)
            {
                if (!ChildViews.Any(vvm => vvm.MyView == child))
                    ChildViews.Add(new ViewViewModel(child, this, m_GetFilter));
            }
        }

        public void Dispose()
        {
            MyView.ChildViews.CollectionChanged -= onChildViewsChanged;
            foreach (ViewViewModel child in ChildViews)
                child.Dispose();
            ChildViews.Clear();
        }

        private WindowListViewModel.GetFilteringObject m_GetFilter;
        private bool m_bIsSelected;
        private bool m_bHide;
        private FontWeight m_FontWeight = FontWeights.Normal;
    }

    /// <summary>Orders window-list entries by the views' creation order.</summary>
    internal sealed class ViewViewModelSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            var views = WindowMgr.Instance.ViewListCreationOrder;
            return views.IndexOf(((ViewViewModel)x).MyView).CompareTo(views.IndexOf(((ViewViewModel)y).MyView));
        }
    }

    /// <summary>
    /// Filters the window list by view type (data tables, journals, scripts, reports, DOE); the
    /// menu items toggle one type each.
    /// </summary>
    internal sealed class ViewTypeFilter : IFilterViews, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ViewTypeFilter(EViewTypes viewTypes)
        {
            m_ViewTypes = viewTypes;
        }

        public EViewTypes ViewTypes
        {
            get { return m_ViewTypes; }
            private set
            {
                m_ViewTypes = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ViewTypes"));
            }
        }

        public bool IsFiltering
        {
            get { return m_ViewTypes != EViewTypes.eViewTypeAll; }
        }

        /// <summary>
        /// Choosing All shows every type; choosing a type while All is set shows only that type;
        /// otherwise the type is added or removed, and removing the last one goes back to All.
        /// </summary>
        public void toggleViewType(EViewTypes viewType)
        {
            if (viewType == EViewTypes.eViewTypeAll)
                ViewTypes = EViewTypes.eViewTypeAll;
            else if (m_ViewTypes == EViewTypes.eViewTypeAll)
                ViewTypes = viewType;
            else
            {
                EViewTypes types = m_ViewTypes ^ viewType;
                ViewTypes = types == 0 ? EViewTypes.eViewTypeAll : types;
            }
        }

        /// <summary>Views of a document pass when their document's type is selected; other views always pass.</summary>
        public bool accept(View view)
        {
            Document doc = view.getDocument();
            if (doc == null)
                return true;
            EViewTypes type = doc.isDTGrid() ? EViewTypes.eViewTypeDataTable
                : doc.isJournal() ? EViewTypes.eViewTypeJournal
                : doc.isScript() ? EViewTypes.eViewTypeScript
                : doc.IsDOEWindow ? EViewTypes.eViewTypeDOE
                : EViewTypes.eViewTypeReport;
            return (m_ViewTypes & type) != 0;
        }

        public List<Control> FilterMenuItems
        {
            get
            {
                return new List<Control>
                {
                    new ViewTypeMenuItem("All", this, EViewTypes.eViewTypeAll),
                    new Separator(),
                    new ViewTypeMenuItem("Data Tables", this, EViewTypes.eViewTypeDataTable),
                    new ViewTypeMenuItem("Journals", this, EViewTypes.eViewTypeJournal),
                    new ViewTypeMenuItem("Scripts", this, EViewTypes.eViewTypeScript),
                    new ViewTypeMenuItem("Reports", this, EViewTypes.eViewTypeReport),
                    new ViewTypeMenuItem("DOE", this, EViewTypes.eViewTypeDOE)
                };
            }
        }

        private EViewTypes m_ViewTypes;
    }

    /// <summary>
    /// The window list as a home window pane (or beside a zoomed view): the views in creation
    /// order, bold for the active one, each with its child views below it. The selection is the
    /// view models' (shown and set both ways); the list's commands are its context menu, the main
    /// ones also the pane's tools.
    /// </summary>
    internal sealed class WindowListControl : UserControl, IHomeWindowPlugin, IDisposable
    {
        private readonly WindowListViewModel m_ViewModel;
        private readonly ListBox m_ListBox;
        private readonly MenuItem m_SelectGroupItem;
        private readonly MenuItem m_SelectChildrenItem;
        private readonly List<Control> m_FilterMenuItems;

        public WindowListControl(IFilterViews filter, bool bZoomMode)
        {
            m_ViewModel = new WindowListViewModel(filter);
            DataContext = m_ViewModel;
            Focusable = true;
            m_ListBox = newListBox();
            m_ListBox.ItemsSource = CollectionViewSource.GetDefaultView(m_ViewModel.TopLevelViews);
            m_ListBox.MouseDoubleClick += (s, e) => m_ViewModel.ViewSelectedCommand.Execute(null);
            m_ListBox.ContextMenuOpening += onContextMenuOpening;

            m_SelectGroupItem = new MenuItem { Header = "Select Group", Command = m_ViewModel.SelectGroupCommand };
            m_SelectChildrenItem = new MenuItem { Header = "Select Children", Command = m_ViewModel.SelectChildrenCommand };
            m_FilterMenuItems = m_ViewModel.FilterMenuItems;
            m_ListBox.ContextMenu = new ContextMenu
            {
                ItemsSource = new Control[]
                {
                    new MenuItem { Header = "Activate", Command = m_ViewModel.ViewSelectedCommand },
                    new MenuItem { Header = "Arrange", Command = m_ViewModel.ArrangeSelectedCommand },
                    new MenuItem { Header = "Combine", Command = m_ViewModel.CombineSelectedCommand },
                    new Separator(),
                    new MenuItem { Header = "Hide", Command = m_ViewModel.HideSelectedCommand },
                    new MenuItem { Header = "Minimize", Command = m_ViewModel.MinimizeSelectedCommand },
                    new MenuItem { Header = "Move to Back", Command = m_ViewModel.MoveSelectedToBackCommand },
                    new Separator(),
                    new MenuItem { Header = "Close", Command = m_ViewModel.CloseSelectedCommand },
                    new MenuItem { Header = "Close All But This", Command = m_ViewModel.CloseAllButThisCommand },
                    new Separator(),
                    new MenuItem { Header = "Select All", Command = m_ViewModel.SelectAllCommand },
                    new MenuItem { Header = "Clear Selection", Command = m_ViewModel.ClearSelectionsCommand },
                    m_SelectGroupItem,
                    m_SelectChildrenItem,
                    new Separator(),
                    new MenuItem { Header = "Show", ItemsSource = m_FilterMenuItems }
                }
            };
            // Focus given to the pane goes on to the list.
            PreviewGotKeyboardFocus += (s, e) =>
            {
                if (e.OriginalSource == this)
                {
                    m_ListBox.Focus();
                    e.Handled = true;
                }
            };
            Content = m_ListBox;
        }

        /// <summary>
        /// A list of entries whose items show the title and, nested the same way (the entry
        /// template is the list's template for every entry), the entry's child views; an entry's
        /// IsSelected is its item's, and hidden entries collapse.
        /// </summary>
        private static ListBox newListBox()
        {
            var itemStyle = new Style(typeof(ListBoxItem));
            itemStyle.Setters.Add(new Setter(ListBoxItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));
            var hidden = new DataTrigger { Binding = new Binding("Hide"), Value = true };
            hidden.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
            itemStyle.Triggers.Add(hidden);

            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetBinding(TextBlock.TextProperty, new Binding("MyView.ShortTitle"));
            title.SetBinding(TextBlock.FontWeightProperty, new Binding("FontWeight"));
            var children = new FrameworkElementFactory(typeof(ListBox));
            children.SetValue(ListBox.SelectionModeProperty, SelectionMode.Extended);
            children.SetValue(BorderThicknessProperty, new Thickness(0));
            children.SetValue(MarginProperty, new Thickness(12, 0, 0, 0));
            children.SetValue(ItemsControl.ItemContainerStyleProperty, itemStyle);
            children.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ChildViews"));
            var entry = new FrameworkElementFactory(typeof(StackPanel));
            entry.AppendChild(title);
            entry.AppendChild(children);

            var list = new ListBox { SelectionMode = SelectionMode.Extended, ItemContainerStyle = itemStyle };
            list.Resources.Add(new DataTemplateKey(typeof(ViewViewModel)), new DataTemplate(typeof(ViewViewModel)) { VisualTree = entry });
            return list;
        }

        /// <summary>Select Group and Select Children act on the entry the menu was opened on.</summary>
        private void onContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var entry = (e.OriginalSource as FrameworkElement)?.DataContext as ViewViewModel;
            m_SelectGroupItem.CommandParameter = entry;
            m_SelectChildrenItem.CommandParameter = entry;
        }

        public string Caption
        {
            get { return "Window List"; }
        }

        public IList<FrameworkElement> getToolbarElements()
        {
            return new List<FrameworkElement>
            {
                new Button { Content = "Activate", Command = m_ViewModel.ViewSelectedCommand },
                new Button { Content = "Arrange", Command = m_ViewModel.ArrangeSelectedCommand },
                new Button { Content = "Minimize", Command = m_ViewModel.MinimizeSelectedCommand },
                new Button { Content = "Close", Command = m_ViewModel.CloseSelectedCommand }
            };
        }

        public void Dispose()
        {
            if (m_FilterMenuItems != null)
            {
                foreach (IDisposable item in m_FilterMenuItems.OfType<IDisposable>())
                    item.Dispose();
            }
            m_ViewModel.Dispose();
        }
    }
}
