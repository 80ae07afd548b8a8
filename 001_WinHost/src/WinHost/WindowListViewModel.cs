/*
 * Keeps an observable list of view models that mirrors the window manager's views in creation
 * order, and shows it through the default collection view with a filter and a custom sort. It also
 * offers menu commands that act on the selected entries. The constructor fills the list and
 * subscribes to the window manager's list changes, the data table chain event and the
 * application's Idle event; cleanup removes those subscriptions, so Dispose must run before the
 * object stops receiving them. A change to an entry's Hide, or to the filter, refreshes the
 * collection view, and a refresh caused by Hide is queued at ApplicationIdle and merged through a
 * flag. The selection queries walk the filtered view and then each entry's own list, so top-level
 * entries that the filter rejects are never command targets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WinHost.CSharp;

namespace WinHost
{
    /// <summary>
    /// Each subscription to the singleton managers made in the constructor keeps this instance
    /// reachable until Dispose removes it.
    /// </summary>
    internal sealed class WindowListViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Handed to every entry so that it can ask this object for the filter that is in use now.
        /// </summary>
        public delegate IFilterViews GetFilteringObject();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When filter is null, a ViewTypeFilter is built from Module1.s_eFilter. Only a
        /// ViewTypeFilter is watched for changes; any other IFilterViews implementation never
        /// causes onFilterPropertyChanged to run.
        /// </summary>
        public WindowListViewModel( IFilterViews filter )
        {
            m_CollectionRefreshPending = false;

            if ( null == filter )
                filter = new ViewTypeFilter( Module1.s_eFilter );

            m_Filter = filter;

            ViewTypeFilter typeFilter = filter as ViewTypeFilter;
            if ( null != typeFilter )
                typeFilter.PropertyChanged += onFilterPropertyChanged;

            // Must be set before any entry is built, because newViewViewModel passes this single
            // delegate instance to every entry.
            m_GetFilterDelegate = getFilteringObject;
            m_TopLevelViews = new ObservableCollection<ViewViewModel>();
            // The list starts in the same order as ViewListCreationOrder, so positions match.
            // onViewListChanged depends on this because it inserts and removes by that
            // collection's indices.
            foreach ( View view in WindowMgr.Instance.ViewListCreationOrder )
                m_TopLevelViews.Add( newViewViewModel( view ) );

            // Every later GetDefaultView call on m_TopLevelViews returns this same view, so the
            // predicate and the sort set here also govern the selection walks and selectAll.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(m_TopLevelViews);
            collectionView.Filter = this.filterPredicate;

            // CustomSort exists only on ListCollectionView, so the sorter is attached only when
            // the default view is one.
            ListCollectionView lcv = collectionView as ListCollectionView;
            if ( null != lcv )
                lcv.CustomSort = new ViewViewModelSorter();

            // subscribe to mgr events
            WindowMgr.Instance.ViewListCreationOrder.CollectionChanged += onViewListChanged;
            StatusMgr.Instance.DataTableChainChanged += onDataTableChainChanged;
            // The Idle handler recomputes each entry's Hide and, when none is queued, the font
            // weights.
            WpfApp.Instance.Idle += onAppIdle;
        }

        public void OnPropertyChanged( string prop )
        {
            // Copying the handler to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if ( null != handler )
                handler( this, new PropertyChangedEventArgs( prop ) );
        }

        /// <summary>
        /// Only Add and Remove are mirrored; a Replace, Move or Reset on the manager's list does
        /// not change m_TopLevelViews.
        /// </summary>
        protected void onViewListChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            if ( NotifyCollectionChangedAction.Add == e.Action )
            {
                // Items go in one after another from the starting index. For example, two new
                // views at index 3 land at 3 and 4, which keeps the order the same as the source.
                int index = e.NewStartingIndex;

                foreach ( View newView in e.NewItems )
                    m_TopLevelViews.Insert( index++, newViewViewModel( newView ) );
            }
            if ( NotifyCollectionChangedAction.Remove == e.Action )
            {
                if ( 0 < e.OldItems.Count )
                {
                    int thruIndex = e.OldStartingIndex;
                    // Together the two counters count passes. With OldStartingIndex 2 and three
                    // old items, deleteIndex is -2, thruIndex goes 3, 4, 5, and the sum reaches 1,
                    // 2 and then 3, so there are three passes. Each pass removes at index 2,
                    // because the later entries shift down.
                    int deleteIndex = -thruIndex;

                    do
                    {
                        ViewViewModel vvm = m_TopLevelViews[e.OldStartingIndex];
                        if ( null != vvm )
                        {
                            m_TopLevelViews.RemoveAt(e.OldStartingIndex);

                            // The entry is unsubscribed and then disposed when the using block
                            // ends, after it has left the list.
                            using ( vvm )
                                vvm.PropertyChanged -= onViewPropertyChanged;
                        }

                        thruIndex++;
                    } while ( deleteIndex + thruIndex < e.OldItems.Count );
                }
            }
        }

        protected void onViewPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            string name = e.PropertyName;

            // Only Hide changes affect this list; other property names are ignored.
            if ( name.CompareTo( ViewViewModel.PROP_HIDE ) == 0 )
            {
                // The flag merges a burst of Hide changes into one queued refresh, which runs when
                // the dispatcher reaches ApplicationIdle.
                if ( !m_CollectionRefreshPending )
                {
                    m_CollectionRefreshPending = true;
                    WpfApp.Instance.Dispatcher.BeginInvoke( DispatcherPriority.ApplicationIdle, new Action( refreshCollectionView ) );
                }
            }
        }


        private void refreshCollectionView()
        {
            // The flag is cleared before refreshing, so a Hide change raised during the refresh
            // can queue another pass.
            m_CollectionRefreshPending = false;

            // m_TopLevelViews is null after cleanup, so a refresh still queued when Dispose ran
            // does nothing.
            if ( null != m_TopLevelViews )
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView( m_TopLevelViews );
                if ( null != collectionView )
                    collectionView.Refresh();
            }
        }


        protected void onFilterPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // The chosen view types are written back to Module1.s_eFilter, which the constructor
            // reads when it is given no filter. A list built later therefore starts with the same
            // choice.
            if ( m_Filter is ViewTypeFilter typeFilter )
                Module1.s_eFilter = typeFilter.ViewTypes;

            // refresh the window list
            CollectionViewSource.GetDefaultView( m_TopLevelViews ).Refresh();

            // refresh all children, if any
            foreach ( var v in m_TopLevelViews )
                v.refreshView();

            // Raised after the top-level view and every entry's children have been refreshed, so
            // listeners see the filtered state.
            OnPropertyChanged( PROP_FILTER );
        }

        protected void onDataTableChainChanged( object sender, DataTableChainEventArgs args )
        {
            // m_PendingRefresh stays non-null until the queued refreshFontWeights runs, so a burst
            // of chain changes queues only one pass.
            if ( null == m_PendingRefresh )
                m_PendingRefresh = WpfApp.Instance.Dispatcher.BeginInvoke( DispatcherPriority.ApplicationIdle, new Action( refreshFontWeights ) );
        }

        protected void onAppIdle( object sender, EventArgs args )
        {
            // Nothing is refreshed while the application is closing.
            if ( WpfApp.Instance.isClosing() )
                return ;

            // Views are given their parents after they join the list, so the entries' Hide is
            // worked out again.
            foreach ( ViewViewModel vvm in m_TopLevelViews )
                vvm.refreshView();

            // When a dispatcher pass is already queued, the font weights are left to it, so they
            // are not computed twice.
            if ( null == m_PendingRefresh )
                refreshFontWeights();
        }

        /// <summary>
        /// The property name raised when the filter changes. It is a static field that can be
        /// written to, not a constant.
        /// </summary>
        public static string PROP_FILTER = "Filter";

        protected ViewViewModel newViewViewModel( View view )
        {
            // A null parent marks the entry as top-level. Every entry made here is subscribed to
            // Hide changes, and the removal paths in onViewListChanged and cleanup unsubscribe it.
            ViewViewModel newVM = new ViewViewModel( view, null, m_GetFilterDelegate );
            newVM.PropertyChanged += onViewPropertyChanged;
            return newVM;
        }

        //
        // WINDOWS MENU COMMAND HANDLERS
        //

        protected void executeViewSelected( object param )
        {
            // Views are activated in the order getSelectedItems returns: each listed top-level
            // entry, then what that entry adds from its children.
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );

            if ( 0 < selectedItems.Count )
            {
                foreach ( ViewViewModel vvm in selectedItems )
                    vvm.activate( true );
            }
        }

        protected void executeArrangeSelected( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );

            if ( 0 < selectedItems.Count )
            {
                // All earlier arrange marks are cleared first, so only the present selection is
                // arranged.
                WindowMgr.Instance.clearAllArrangeSelections();

                foreach ( ViewViewModel vvm in selectedItems )
                    vvm.MyView.selectForArrange( true );

                WindowMgr.Instance.arrangeSelectedViews( null );
            }
        }

        protected bool canExecuteViewSelected( object param )
        {
            // Enabled when at least one visible entry or child is selected; arranging needs at
            // least two (see canExecuteArrangeSelected).
            return 0 < getSelectedItemsCount();
        }

        protected bool canExecuteArrangeSelected( object param )
        {
            return 1 < getSelectedItemsCount();
        }

        protected void executeCombineSelected( object param )
        {
            // Does not look at the selection; it passes 0 to Module1's combine routine, which
            // makes its own choice.
            Module1.combineWindows( 0 );
        }

        protected bool canExecuteCombineSelected( object param )
        {
            return Module1.canCombineWindows( 0 );
        }

        protected void executeCloseSelected( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            // With nothing selected, the command does nothing.
            if ( selectedItems.Count == 0 )
                return;

            List<View> views = new List<View>();
            foreach(ViewViewModel selectedItem in selectedItems )
                views.Add(selectedItem.MyView);

            // When there is no more than one dirty document, views are closed one by one.
            // Otherwise the whole set is ordered children first and handed to closeAllWindows.
            if ( !Module1.HasMultipleDirtyDocuments( views ) )
            {
                if ( 0 < selectedItems.Count )
                {
                    // close child views first
                    foreach ( ViewViewModel vvm in selectedItems )
                    {
                        // The first pass closes only views that have a parent, so every child is
                        // closed before any top-level view is.
                        if ( null != vvm.MyView.ParentView )
                            vvm.MyView.Close();
                    }

                    foreach ( ViewViewModel vvm in selectedItems )
                    {
                        // The IsClosed and isClosePending checks stop a view that has already
                        // closed, or is closing, from being asked to close again.
                        if ( !vvm.MyView.IsClosed && !vvm.MyView.isClosePending() && null == vvm.MyView.ParentView )
                            vvm.MyView.Close();
                    }
                }
            }
            else
            {
                // ChildViewsFirstSorter puts child views ahead of parents so that closeAllWindows
                // keeps the same order as the direct path.
                views.Sort( new ChildViewsFirstSorter() );
                WindowMgr.Instance.closeAllWindows(views, SavePromptingMode.Undefined, false);
            }
        }

        protected bool canExecuteCloseSelected( object param )
        {
            // Disabled when nothing is selected, or when any selected analysis view reports that
            // its display window is busy.
            bool ret = false;
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            if ( 0 < selectedItems.Count )
                ret = !isAnyViewBusy( selectedItems );
            return ret;
        }

        protected void executeCloseAllButThis( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            // Only one selected entry gives a view to keep; any other count does nothing.
            if ( 1 != selectedItems.Count )
                return;

            List<ViewViewModel> unselectedItems = new List<ViewViewModel>();
            getUnselectedItems( unselectedItems );

            // keep the selected item's parent open
            ViewViewModel selectedItem = selectedItems[0] ;
            // The selected child's parent is kept open with it. For example, selecting child C of
            // parent P while A and B are listed closes A, B and C's siblings, but not P.
            if ( null != selectedItem.Parent )
                unselectedItems.Remove(selectedItem.Parent);

            List<View> views = new List<View>();
            foreach ( ViewViewModel unselecteditem in unselectedItems )
                views.Add( unselecteditem.MyView );

            // The same two-way split as in executeCloseSelected: views are closed one by one
            // unless several documents are dirty.
            if ( !Module1.HasMultipleDirtyDocuments( views ) )
            {
                if ( 0 < unselectedItems.Count )
                {
                    // close child views first
                    foreach ( ViewViewModel vvm in unselectedItems )
                    {
                        // Child views among the others are closed before any top-level view.
                        if ( null != vvm.MyView.ParentView )
                            vvm.MyView.Close();
                    }

                    foreach ( ViewViewModel vvm in unselectedItems )
                    {
                        if ( !vvm.MyView.IsClosed && !vvm.MyView.isClosePending() && null == vvm.MyView.ParentView )
                            vvm.MyView.Close();
                    }
                }
            }
            else
            {
                // The list goes to closeAllWindows in the order the walk collected it, with no
                // extra sort.
                WindowMgr.Instance.closeAllWindows(views, SavePromptingMode.Undefined, false);
            }
        }


        protected bool canExecuteCloseAllButThis( object param )
        {
            bool ret = false;
            // Enabled only with exactly one selection, at least one other listed entry and no busy
            // analysis view among those others.
            if ( 1 == getSelectedItemsCount() )
            {
                List<ViewViewModel> unselectedItems = new List<ViewViewModel>();
                getUnselectedItems( unselectedItems );
                if ( 0 < unselectedItems.Count )
                    ret = !isAnyViewBusy( unselectedItems );
            }
            return ret;
        }



        protected void executeSelectAll( object param )
        {
            selectAll( false );  // this is to ensure the event calls will happen as if user performed a deselect and then selectall operation.
            // Selecting after the full clear above means every entry raises its own change from
            // false to true.
            selectAll( true );
        }

        protected void executeClearSelections( object param )
        {
            // Only entries that pass the filter are cleared; see selectAll.
            selectAll( false );
        }

        protected void executeMoveSelectedToBack( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            // Each selected view is sent back in turn, in the order of the selection walk.
            foreach ( ViewViewModel vvm in selectedItems )
                vvm.MyView.sendToBack();
        }

        protected void executeHideSelected( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            foreach ( ViewViewModel vvm in selectedItems )
            {
                // Only views that are visible now are hidden; views that are already hidden or
                // collapsed are left as they are.
                if ( Visibility.Visible == vvm.MyView.Visibility )
                    vvm.MyView.setVisibility(Visibility.Hidden);
            }
        }

        protected void executeMinimizeSelected( object param )
        {
            List<ViewViewModel> selectedItems = new List<ViewViewModel>();
            getSelectedItems( selectedItems );
            foreach ( ViewViewModel vvm in selectedItems )
            {
                // Views that are already minimized are skipped, so changeWindowState is not called
                // for them.
                if ( WindowState.Minimized != vvm.MyView.WindowState )
                    vvm.MyView.changeWindowState( WindowState.Minimized );
            }
        }

        protected void executeSelectGroup( object param )
        {
            // Selects the group's parent together with all of its children.
            doSelectGroup( true, param );
        }

        protected void executeSelectChildren( object param )
        {
            // Selects the group's children and leaves the parent unselected.
            doSelectGroup( false, param );
        }

        protected void doSelectGroup( bool bIncludeParent, object clickedOn )
        {
            // The command parameter is the entry that was clicked on; any other parameter is
            // ignored.
            if ( clickedOn is ViewViewModel viewVM )
            {
                ViewViewModel selectedParent = viewVM;
                // A click on a child works on its parent's group. For example, clicking child C of
                // P with bIncludeParent true selects P and all of P's children, and clears
                // everything else first.
                if ( null != viewVM.Parent )
                    selectedParent = viewVM.Parent;

                selectAll( false );  // this is to ensure the event calls will happen as if user performed a deselect and then selectall operation.

                if ( bIncludeParent )
                    selectedParent.IsSelected = true;
                foreach ( var view in selectedParent.ChildViews )
                    view.IsSelected = true;
            }
        }


        /// <summary>
        /// Marked unsafe because each analysis view's display window is a native pointer. A null
        /// pointer counts as not busy, and the search stops at the first busy window.
        /// </summary>
        protected unsafe bool isAnyViewBusy( List<ViewViewModel> viewList )
        {
            bool ret = false;
            if ( 0 < viewList.Count )
            {
                foreach ( ViewViewModel vvm in viewList )
                {
                    if ( vvm.MyView is AnalysisView analysisView )
                    {
                        DisplayWindow* displayWindow = analysisView.getDisplayWindow();
                        if ( null != displayWindow && displayWindow->isBusy() )
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }

            return ret;
        }



        /// <summary>
        /// The raw collection, without filter or sort; bindings that go through its default view
        /// get both.
        /// </summary>
        public ObservableCollection<ViewViewModel> TopLevelViews =>
            m_TopLevelViews;

        //
        // DATA BINDING CALLBACKS
        //

        ////////////////////////
        //  Filtering Stuff //
        //////////////////////

        public bool filterPredicate( object item )
        {
            // Items that are not ViewViewModel pass. A hidden entry is rejected before m_Filter is
            // asked, so the filter only ever sees views that are not hidden.
            bool accept = true;
            if ( item is ViewViewModel viewVM )
            {
                accept = !viewVM.Hide;
                if ( accept )
                    accept = m_Filter.accept(viewVM.MyView);
            }

            return accept;
        }

        /// <summary>
        /// Wrapped once in m_GetFilterDelegate, so entries always read the current m_Filter.
        /// </summary>
        public IFilterViews getFilteringObject() =>
            m_Filter;

        public List<System.Windows.Controls.Control> FilterMenuItems
        {
            get
            {
                // Null unless the filter is a ViewTypeFilter; a binding on this property must
                // allow for null.
                List<System.Windows.Controls.Control> filterMenuItems = null;

                if ( m_Filter is ViewTypeFilter typeFilter )
                    filterMenuItems = typeFilter.FilterMenuItems;

                return filterMenuItems;
            }
        }

        //
        // ///////////////
        // PUBLIC METHODS
        // /////////////


        public int getSelectedItemsCount()
        {
            // Counts selected top-level entries that pass the filter, plus the number each entry's
            // own getSelectedItemsCount returns. For example, A selected with two selected
            // children and B unselected with one gives 1 + 2 + 1 = 4.
            int count = 0;

            if ( null != m_TopLevelViews )
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView( m_TopLevelViews );
                if ( null != collectionView )
                {
                    foreach ( ViewViewModel item in collectionView )
                    {
                        if ( item.IsSelected )
                            count++;

                        count += item.getSelectedItemsCount();
                    }
                }
            }

            return count;
        }

        public void getSelectedItems( List<ViewViewModel> list )
        {
            // The caller's list is cleared, so anything already in it is lost. An entry is added
            // before what its own getSelectedItems adds.
            list.Clear();

            if ( null != m_TopLevelViews )
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView( m_TopLevelViews );
                if ( null != collectionView )
                {
                    foreach ( ViewViewModel item in collectionView )
                    {
                        if ( item.IsSelected )
                            list.Add( item );

                        item.getSelectedItems( list );
                    }
                }
            }
        }

        public void getUnselectedItems( List<ViewViewModel> list )
        {
            // Same walk as getSelectedItems; top-level entries that the filter rejects are not
            // listed as unselected either.
            list.Clear();

            if ( null != m_TopLevelViews )
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView( m_TopLevelViews );
                if ( null != collectionView )
                {
                    foreach ( ViewViewModel item in collectionView )
                    {
                        if ( false == item.IsSelected )
                            list.Add( item );

                        item.getUnselectedItems( list );
                    }
                }
            }
        }

        public void getSelectedViews( List<Window> list )
        {
            // Same walk as getSelectedItems, but it collects windows instead of view models.
            list.Clear();

            if ( null != m_TopLevelViews )
            {
                ICollectionView collectionView = CollectionViewSource.GetDefaultView( m_TopLevelViews );
                if ( null != collectionView )
                {
                    foreach ( ViewViewModel item in collectionView )
                    {
                        if ( item.IsSelected )
                            list.Add( item.MyView );

                        item.getSelectedViews( list );
                    }
                }
            }
        }

        public void selectAll( bool bSelect )
        {
            if ( null != m_TopLevelViews )
            {
                // Walks the filtered view, so entries the filter rejects keep their selection
                // state.
                foreach ( ViewViewModel item in CollectionViewSource.GetDefaultView( m_TopLevelViews ) )
                {
                    item.IsSelected = bSelect;
                    item.selectAll( bSelect );
                }
            }
        }

        private void refreshFontWeights()
        {
            // Cleared before the walk, so a chain change during the walk queues a fresh pass.
            m_PendingRefresh = null;
            refreshFontWeights( m_TopLevelViews );
        }

        /// <summary>
        /// Recurses through ChildViews. Later assignments win: a view that holds the current data
        /// table and is also active gets Bold, not Medium.
        /// </summary>
        private void refreshFontWeights( ObservableCollection<ViewViewModel> collection )
        {
            if ( null != collection )
            {
                foreach ( ViewViewModel viewVM in collection )
                {
                    if ( null != viewVM )
                    {
                        // reset to default values;
                        FontWeight fw = FontWeights.Normal;

                        if ( null != viewVM.MyView )
                        {
                            if ( viewVM.MyView.IsCurrentDataTableView )
                                fw = FontWeights.Medium;      // the current table

                            if ( viewVM.MyView.IsActive )
                                fw = FontWeights.Bold;     // window with keyboard focus
                        }

                        viewVM.FontWeight = fw;

                        if ( null != viewVM.ChildViews )
                            refreshFontWeights( viewVM.ChildViews );
                    }
                }
            }
        }

        /// <summary>
        /// The same object that getFilteringObject returns; it is fixed when the object is
        /// constructed.
        /// </summary>
        public IFilterViews Filter =>
            m_Filter;

        //
        // MENU COMMANDS
        //

        public ICommand ViewSelectedCommand
        {
            get
            {
                // Each command is made on the first get and cached, so bindings receive the same
                // instance every time. The can-execute callbacks query the selection on every
                // call.
                if ( null == m_ViewSelectedCommand )
                    m_ViewSelectedCommand = new RelayCommand(
                        ( obj ) => { executeViewSelected( obj ); }
                        , ( obj ) => { return canExecuteViewSelected( obj ); }
                    ); 

                return m_ViewSelectedCommand;
            }
        }
        public ICommand ArrangeSelectedCommand
        {
            get
            {
                // Built on the first get; its can-execute needs two or more selected items.
                if ( null == m_ArrangeSelectedCommand )
                    m_ArrangeSelectedCommand = new RelayCommand(
                        ( obj ) => { executeArrangeSelected( obj ); }
                        , ( obj ) => { return canExecuteArrangeSelected( obj ); } ); 

                return m_ArrangeSelectedCommand;
            }
        }
        public ICommand CombineSelectedCommand
        {
            get
            {
                // Built on the first get; both of its callbacks defer to Module1 and ignore the
                // parameter.
                if ( null == m_CombineSelectedCommand )
                    m_CombineSelectedCommand = new RelayCommand(
                        ( obj ) => { executeCombineSelected( obj ); }
                        , ( obj ) => { return canExecuteCombineSelected( obj ); } ); 

                return m_CombineSelectedCommand;
            }
        }
        public ICommand CloseSelectedCommand
        {
            get
            {
                // Built on the first get; its can-execute also checks for busy analysis views.
                if ( null == m_CloseSelectedCommand )
                    m_CloseSelectedCommand = new RelayCommand(
                        ( obj ) => { executeCloseSelected( obj ); }
                        , ( obj ) => { return canExecuteCloseSelected( obj ); } ); 

                return m_CloseSelectedCommand;
            }
        }

        public ICommand CloseAllButThisCommand
        {
            get
            {
                // Built on the first get; its can-execute needs exactly one selection.
                if ( null == m_CloseAllButThisCommand )
                    m_CloseAllButThisCommand = new RelayCommand(
                        ( obj ) => { executeCloseAllButThis( obj ); }
                        , ( obj ) => { return canExecuteCloseAllButThis( obj ); } );

                return m_CloseAllButThisCommand;
            }
        }


        public ICommand SelectAllCommand
        {
            get
            {
                // Built without a can-execute callback; the same holds for the other selection and
                // window-state commands below.
                if ( null == m_SelectAllCommand )
                    m_SelectAllCommand = new RelayCommand( ( obj ) => { executeSelectAll( obj ); } ); 

                return m_SelectAllCommand;
            }
        }

        public ICommand ClearSelectionsCommand
        {
            get
            {
                if ( null == m_ClearSelectionsCommand )
                    m_ClearSelectionsCommand = new RelayCommand( ( obj ) => { executeClearSelections( obj ); } ); 

                return m_ClearSelectionsCommand;
            }
        }

        public ICommand MoveSelectedToBackCommand
        {
            get
            {
                if ( null == m_MoveSelectedToBackCommand )
                    m_MoveSelectedToBackCommand = new RelayCommand( ( obj ) => { executeMoveSelectedToBack( obj ); } ); 

                return m_MoveSelectedToBackCommand;
            }
        }

        public ICommand HideSelectedCommand
        {
            get
            {
                if ( null == m_HideSelectedCommand )
                    m_HideSelectedCommand = new RelayCommand( ( obj ) => { executeHideSelected( obj ); } ); 

                return m_HideSelectedCommand;
            }
        }

        public ICommand MinimizeSelectedCommand
        {
            get
            {
                if ( null == m_MinimizeSelectedCommand )
                    m_MinimizeSelectedCommand = new RelayCommand( ( obj ) => { executeMinimizeSelected( obj ); } ); 

                return m_MinimizeSelectedCommand;
            }
        }

        public ICommand SelectGroupCommand
        {
            get
            {
                if ( null == m_SelectGroupCommand )
                    m_SelectGroupCommand = new RelayCommand( ( obj ) => { executeSelectGroup( obj ); } ); 

                return m_SelectGroupCommand;
            }
        }

        public ICommand SelectChildrenCommand
        {
            get
            {
                if ( null == m_SelectChildrenCommand )
                    m_SelectChildrenCommand = new RelayCommand( ( obj ) => { executeSelectChildren( obj ); } ); 

                return m_SelectChildrenCommand;
            }
        }

        //
        // DISPOSAL
        //

        public void Dispose()
        {
            // Dispose(true) runs cleanup; SuppressFinalize follows the usual IDisposable pattern.
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        protected void Dispose( bool disposing )
        {
            if ( disposing )
                cleanup();
        }

        private void cleanup()
        {
            // The filter is detached first, so a later filter change cannot refresh a collection
            // that is about to become null.
            if ( m_Filter is ViewTypeFilter typeFilter )
                typeFilter.PropertyChanged -= onFilterPropertyChanged;

            ( (object)m_ViewSelectedCommand as IDisposable )?.Dispose();
            ( (object)m_ArrangeSelectedCommand as IDisposable )?.Dispose();
            ( (object)m_CloseSelectedCommand as IDisposable )?.Dispose();
            ( (object)m_CloseAllButThisCommand as IDisposable )?.Dispose();
            ( (object)m_SelectAllCommand as IDisposable )?.Dispose();
            ( (object)m_ClearSelectionsCommand as IDisposable )?.Dispose();
            ( (object)m_MoveSelectedToBackCommand as IDisposable )?.Dispose();
            ( (object)m_HideSelectedCommand as IDisposable )?.Dispose();
            ( (object)m_MinimizeSelectedCommand as IDisposable )?.Dispose();
            ( (object)m_SelectGroupCommand as IDisposable )?.Dispose();
            ( (object)m_SelectChildrenCommand as IDisposable )?.Dispose();

            // unsubscribe from mgr events
            WindowMgr.Instance.ViewListCreationOrder.CollectionChanged -= onViewListChanged;
            // The singleton subscriptions are removed before the entries are disposed, so no
            // manager event can touch the list while it is being torn down.
            StatusMgr.Instance.DataTableChainChanged -= onDataTableChainChanged;
            WpfApp.Instance.Idle -= onAppIdle;

            // Each entry is unsubscribed and then disposed. The field is set to null afterwards,
            // so queued dispatcher calls and selection queries see the null and do nothing.
            if ( null != m_TopLevelViews )
            {
                foreach ( ViewViewModel vvm in m_TopLevelViews )
                {
                    if ( null != vvm )
                    {
                        using ( vvm )
                            vvm.PropertyChanged -= onViewPropertyChanged;
                    }
                }

                m_TopLevelViews = null;
            }
        }

        //
        // DATA MEMBERS
        //
        private ObservableCollection<ViewViewModel> m_TopLevelViews;
        /// <summary>
        /// Chosen in the constructor and never replaced; onFilterPropertyChanged and cleanup only
        /// act on it when it is a ViewTypeFilter.
        /// </summary>
        private IFilterViews m_Filter;

        // need a delegate of not for later dispose, but can't create a local instance because
        // each time that is created, a new instance will result
        private GetFilteringObject m_GetFilterDelegate;

        /// <summary>
        /// Non-null from the moment onDataTableChainChanged queues a font-weight pass until that
        /// pass starts.
        /// </summary>
        private DispatcherOperation m_PendingRefresh;

        /// <summary>
        /// True from the moment onViewPropertyChanged queues refreshCollectionView until that
        /// refresh starts.
        /// </summary>
        private bool m_CollectionRefreshPending;

        // menu response commands
        private RelayCommand m_ViewSelectedCommand;
        /// <summary>
        /// Each command field is filled on the first read of its property and stays null until
        /// then.
        /// </summary>
        private RelayCommand m_ArrangeSelectedCommand;
        private RelayCommand m_CombineSelectedCommand;
        private RelayCommand m_CloseSelectedCommand;
        private RelayCommand m_CloseAllButThisCommand;
        private RelayCommand m_SelectAllCommand;
        private RelayCommand m_ClearSelectionsCommand;
        private RelayCommand m_MoveSelectedToBackCommand;
        private RelayCommand m_HideSelectedCommand;
        private RelayCommand m_MinimizeSelectedCommand;
        private RelayCommand m_SelectGroupCommand;
        private RelayCommand m_SelectChildrenCommand;
    }
}
