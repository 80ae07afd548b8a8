/*
 * The window list: one entry per view (ViewViewModel) with its child views, the order the list
 * shows them in, the view-type filter, and the home window pane that shows the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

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
            foreach (View child in view.ChildViews)
                ChildViews.Add(new ViewViewModel(child, this, getFilter));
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

        /// <summary>True when the filter rejects the view.</summary>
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
            Hide = filter != null && filter.IsFiltering && !filter.accept(MyView);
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

        public void Dispose()
        {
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
    /// order, bold for the active one, with the list's commands as the pane's tools.
    /// </summary>
    internal sealed class WindowListControl : UserControl, IHomeWindowPlugin, IDisposable
    {
        private readonly WindowListViewModel m_ViewModel;

        public WindowListControl(IFilterViews filter, bool bZoomMode)
        {
            m_ViewModel = new WindowListViewModel(filter);
            DataContext = m_ViewModel;
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("MyView.ShortTitle"));
            text.SetBinding(TextBlock.FontWeightProperty, new System.Windows.Data.Binding("FontWeight"));
            var list = new ListBox
            {
                SelectionMode = SelectionMode.Extended,
                ItemsSource = System.Windows.Data.CollectionViewSource.GetDefaultView(m_ViewModel.TopLevelViews),
                ItemTemplate = new DataTemplate { VisualTree = text }
            };
            list.SelectionChanged += (s, e) =>
            {
                foreach (ViewViewModel vvm in e.AddedItems)
                    vvm.IsSelected = true;
                foreach (ViewViewModel vvm in e.RemovedItems)
                    vvm.IsSelected = false;
            };
            list.MouseDoubleClick += (s, e) => m_ViewModel.ViewSelectedCommand.Execute(null);
            Content = list;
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
            m_ViewModel.Dispose();
        }
    }
}
