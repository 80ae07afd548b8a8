/*
 * Backs the menu editor dialog. It holds the top-level menu item view models and keeps
 * SelectedItems as a filtered copy of the tree view's selection. It exposes lazily created
 * RelayCommands whose can-execute checks read that selection through the IsSel* properties. Dirty
 * notifications from items pass through onItemPropertyChanged to IsDirty and the item-set view
 * model. Native state (context, command lists, clipboard list and accelerator map) is held through
 * raw pointers, which is why many members end with GC.KeepAlive(this). The static instance serves
 * the static accelerator-map accessors.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed partial class MenuEditorViewModel : MenuEditorViewModelBase
    {
        /// <summary>
        /// Starts at 1 and is read and written only through the static UntitledItemCount property
        /// in this class.
        /// </summary>
        static int s_UntitledItemCount = 1;
        /// <summary>
        /// Read by Instance, getInstanceAcceleratorMap and onShortcutsChanged. The two static
        /// methods dereference it without a check, so it must be non-null before they are called.
        /// </summary>
        static unsafe MenuEditorViewModel s_Instance = null;

        MenuEditor m_MenuEditorDialog;
        /// <summary>
        /// Native editor context. canExecuteRevertAll dereferences it once the dialog is known to
        /// be visible.
        /// </summary>
        unsafe MenuEditorContext* m_Context = null;

        /// <summary>
        /// Iterated by makeClean, onSave, OnHighContrastChanged and IsDirty, so it must be assigned
        /// before any of them runs.
        /// </summary>
        MenuItemViewModel[] m_TopLevelItems;
        /// <summary>
        /// Created on first read of SelectedItems; use that property rather than this field.
        /// </summary>
        ObservableCollection<MenuItemViewModel> m_SelectedItems;
        MenuItemSetViewModel m_ItemSetViewModel;

        /// <summary>
        /// Supplies the menu bar and menu command lists that the Save As and Revert All checks
        /// inspect.
        /// </summary>
        unsafe ELRORIACommandLists* m_CommandLists = null;
        /// <summary>
        /// Native list handed to the single selected item when checking and preparing a paste.
        /// </summary>
        unsafe GMenuCommandList* m_Clipboard = null;
        bool m_bChangesSaved;

        RelayCommand m_OKCommand;
        RelayCommand m_CancelCommand;
        RelayCommand m_SaveCommand;
        RelayCommand m_SaveAsCommand;
        RelayCommand m_RevertAllCommand;
        RelayCommand m_ChangeContextCommand;
        RelayCommand m_ClearSelectionsCommand;
        RelayCommand m_CutCommand;
        RelayCommand m_CopyCommand;
        RelayCommand m_PasteCommand;
        RelayCommand m_DeleteCommand;
        RelayCommand m_RevertCommand;
        RelayCommand m_ResetCommand;

        /// <summary>
        /// Allocated lazily by getAcceleratorMap. m_bAccelMapLoaded records whether
        /// loadAcceleratorMap has filled it since the last reset.
        /// </summary>
        unsafe BufferBlock64* m_AcceleratorMap = null;
        bool m_bAccelMapLoaded = false;

        /// <summary>
        /// When set, IsDirty reports true whatever the items say.
        /// </summary>
        bool m_bIsDirtyFromImport = false;

        /// <summary>
        /// True only while executeDelete is deleting items, and exposed read-only through
        /// IsDeleting.
        /// </summary>
        bool m_bIsDeleting = false;

        #region Event handling stuff

        /// <summary>
        /// Save is always enabled; no state is consulted.
        /// </summary>
        protected bool canExecuteSave(object obj)
        {
            return true;
        }

        protected void executeSave(object obj)
        {
            // Save and Save As differ only in this first argument (false here, true in
            // executeSaveAs). The ref result is discarded.
            bool dummy = false;
            doSaveOrSaveAs(false, ref dummy);
        }

        /// <summary>
        /// Enabled only when both native lists exist and at least one holds nothing but submenus.
        /// For example, a menu bar list of only submenus enables it even if the other list mixes
        /// types.
        /// </summary>
        protected unsafe bool canExecuteSaveAs(object obj)
        {
            bool ableToSave = false;

            if ((m_CommandLists != null) &&
                (m_CommandLists->getMenuBarCommands() != null) &&
                (m_CommandLists->getMenuCommands() != null))
            {
                if (listContainsSubmenusOnly(m_CommandLists->getMenuBarCommands()) ||
                    listContainsSubmenusOnly(m_CommandLists->getMenuCommands()))
                {
                    ableToSave = true;
                }
            }

            // Keeps this object reachable until the native pointer reads are done, so the
            // finalizer cannot free native resources mid-call.
            GC.KeepAlive(this);
            return ableToSave;
        }

        protected void executeSaveAs(object obj)
        {
            bool dummy = false;
            doSaveOrSaveAs(true, ref dummy);
        }

        protected unsafe bool canExecuteRevertAll(object obj)
        {
            bool ableToRevert = false;
            // Revert All adds three conditions to the Save As test: the dialog is shown, the
            // context is not a dialog context, and it is not an accelerator-map context.
            if ((m_MenuEditorDialog != null) && (m_MenuEditorDialog.IsVisible) &&
                (m_Context->getContextType() != MenuEditorContext.EContextType.eCT_DIALOG) &&
                (!m_Context->mbIsAccelMapContext))
            {
                if ((m_CommandLists != null) &&
                    (m_CommandLists->getMenuBarCommands() != null) &&
                    (m_CommandLists->getMenuCommands() != null))
                {
                    if (listContainsSubmenusOnly(m_CommandLists->getMenuBarCommands()) ||
                        listContainsSubmenusOnly(m_CommandLists->getMenuCommands()))
                    {
                        ableToRevert = true;
                    }
                }
            }

            GC.KeepAlive(this);
            return ableToRevert;
        }

        protected void executeClearSelections(object obj)
        {
            // Clears the tree's own selection rather than SelectedItems, which only mirrors it.
            m_MenuEditorDialog.TreeView.SelectedItems.Clear();
            GC.KeepAlive(this);
        }

        protected bool canExecuteCut(object obj)
        {
            return canCut();
        }

        protected void executeCut(object obj)
        {
            // Copies first so the clipboard holds the items before they are deleted.
            doCopy();

            // Need to copy selected items to avoid issues which happen because deleting
            // an item removes it from the set of selected items.
            var itemsCopy = new MenuItemViewModel[SelectedItems.Count];
            SelectedItems.CopyTo(itemsCopy, 0);

            for (int i = 0; i < itemsCopy.Length; ++i)
            {
                itemsCopy[i].deleteItem();
            }

            GC.KeepAlive(this);
        }

        protected bool canExecuteCopy(object obj)
        {
            return canCopy();
        }

        protected void executeCopy(object obj)
        {
            doCopy();
        }

        protected unsafe bool canExecutePaste(object obj)
        {
            // Paste needs exactly one selected item, and that item decides through canPaste
            // whether the clipboard content fits there.
            bool ableToPaste = (SelectedItems.Count == 1) &&
                               SelectedItems[0].canPaste(m_Clipboard);
            GC.KeepAlive(this);
            return ableToPaste;
        }

        protected unsafe void executePaste(object obj)
        {
            // Count is checked again because Execute can be invoked without a prior CanExecute.
            if (SelectedItems.Count == 1)
            {
                SelectedItems[0].preparePaste(m_Clipboard);
            }
            GC.KeepAlive(this);
        }

        protected bool canExecuteDelete(object obj)
        {
            // Same conditions as canCut.
            return (SelectedItems.Count > 0) &&
                   (!IsSelDummyItem) &&
                   IsSelSourceMenuEditor;
        }

        protected void executeDelete(object obj)
        {
            try
            {
                // Set inside the try so the finally clears it even if a deleteItem call throws.
                m_bIsDeleting = true;

                // Need to copy selected items to avoid issues which happen because deleting
                // an item removes it from the set of selected items.
                var itemsCopy = new MenuItemViewModel[SelectedItems.Count];
                SelectedItems.CopyTo(itemsCopy, 0);

                for (int i = 0; i < itemsCopy.Length; ++i)
                {
                    itemsCopy[i].deleteItem();
                }
            }
            finally
            {
                m_bIsDeleting = false;
            }
        }

        protected void executeReset(object obj)
        {
            // Each selected item restores itself from its backup.
            foreach (var pItem in SelectedItems)
            {
                pItem.resetItemFromBackup();
            }
            GC.KeepAlive(this);
        }

        protected bool canCut()
        {
            // Requires a non-empty selection that is not all dummies and whose items all come from
            // the menu editor. Two selected items with different sources make IsSelMultiSource
            // true, so IsSelSourceMenuEditor is false and Cut is disabled.
            return (SelectedItems.Count > 0) &&
                   (!IsSelDummyItem) &&
                   IsSelSourceMenuEditor;
        }

        protected bool canCopy()
        {
            // Copy drops the source condition, so items from other sources can be copied but not
            // cut or deleted.
            return (SelectedItems.Count > 0) &&
                   (!IsSelDummyItem);
        }

        protected void makeClean()
        {
            // Each top-level item handles its own subtree.
            foreach (var item in m_TopLevelItems)
            {
                item.makeClean();
            }
            GC.KeepAlive(this);
        }

        protected void onSave()
        {
            // Items are saved before the item-set view model.
            foreach (var item in m_TopLevelItems)
            {
                item.onSave();
            }
            m_ItemSetViewModel.onSave();

            GC.KeepAlive(this);
        }

        public void onItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsDirty changes matter. They refresh the item set's dirty state and re-raise
            // IsDirty and CloseCancelButtonText so bindings re-read them.
            if (e.PropertyName == MenuItemViewModel.PROP_ISDIRTY)
            {
                m_ItemSetViewModel.fireDirtyChanged();
                OnPropertyChanged("IsDirty");
                OnPropertyChanged("CloseCancelButtonText");
            }
        }

        protected MenuItemViewModel getViewModelForElement(FrameworkElement element)
        {
            // Walks up the visual tree from the clicked element until it reaches a
            // RadTreeViewItem. It returns that item's DataContext as a MenuItemViewModel, or null
            // when there is no such ancestor or the context has another type.
            DependencyObject current = element;
            while ((current != null) && !(current is RadTreeViewItem))
            {
                current = VisualTreeHelper.GetParent(current);
            }
            if (current != null)
            {
                RadTreeViewItem treeViewItem = current as RadTreeViewItem;
                if (treeViewItem != null)
                {
                    return treeViewItem.DataContext as MenuItemViewModel;
                }
            }
            return null;
        }

        protected unsafe BufferBlock64* getAcceleratorMap(bool bInitialize)
        {
            // The map is allocated only once. If the native allocation returns null, the field
            // stays null, null is returned, and the next call tries again.
            if (m_AcceleratorMap == null)
            {
                var pAccelMap = (BufferBlock64*)NativeHeap.allocate(64);
                bool success = false;
                try
                {
                    if (pAccelMap != null)
                    {
                        m_AcceleratorMap = pAccelMap->construct(1007, 0);
                        success = true;
                    }
                    else
                    {
                        m_AcceleratorMap = null;
                        success = true;
                    }
                }
                finally
                {
                    // success stays false only when construct throws; the raw block is then freed
                    // with the same size it was allocated with.
                    if (!success)
                    {
                        NativeHeap.free(pAccelMap, 64);
                    }
                }
            }
            // Loading is deferred until a caller passes bInitialize true, and it runs at most once
            // per reset.
            if (bInitialize && !m_bAccelMapLoaded)
            {
                loadAcceleratorMap();
            }
            return m_AcceleratorMap;
        }

        protected unsafe void resetAcceleratorMap()
        {
            ((NativeLayouts.AcceleratorMapBase*)getAcceleratorMap(false))->clear();
            m_bAccelMapLoaded = false;
        }

        #endregion

        // Event handling stuff

        #region Import/export

        protected void queueNotifyImportResult(string importedPath, bool bSuccess)
        {
            // BeginInvoke returns at once. notifyImportResult runs later on the UI thread at
            // ContextIdle priority, after higher-priority dispatcher work, with the path and flag
            // as its two arguments.
            WpfApp.Instance.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                                                   new NotifyImportResult(notifyImportResult),
                                                   importedPath,
                                                   bSuccess);
            GC.KeepAlive(this);
        }
        #endregion

        protected void onActionJSLFileLostFocus(object sender, EventArgs e)
        {
            // Forwarded only when the item-set view model exists; otherwise the event is ignored.
            if (m_ItemSetViewModel != null)
            {
                m_ItemSetViewModel.onActionJSLFileLostFocus(sender, e);
            }
            GC.KeepAlive(this);
        }

        protected void onIconFileLostFocus(object sender, EventArgs e)
        {
            if (m_ItemSetViewModel != null)
            {
                m_ItemSetViewModel.onIconFileLostFocus(sender, e);
            }
            GC.KeepAlive(this);
        }


        #region Event handling stuff

        /// <summary>
        /// Null when nothing is selected, so callers check Count first.
        /// </summary>
        public MenuItemViewModel FirstSelViewModel => SelectedItems.Count > 0 ? SelectedItems[0] : null;

        /// <summary>
        /// True only with two or more selected items when any item's type differs from the first.
        /// For example, a submenu plus a toolbar gives true, and a single item gives false.
        /// </summary>
        public unsafe bool IsSelMultiType
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 1)
                {
                    GMenuItemType type = FirstSelViewModel.PortableItem->getMenuItemType();
                    for (int i = 1; i < SelectedItems.Count; ++i)
                    {
                        if (SelectedItems[i].PortableItem->getMenuItemType() != type)
                        {
                            bResult = true;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// Same comparison as IsSelMultiType, applied to the item source.
        /// </summary>
        public unsafe bool IsSelMultiSource
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 1)
                {
                    EMenuItemSource source = FirstSelViewModel.PortableItem->getMenuItemSource();
                    for (int i = 1; i < SelectedItems.Count; ++i)
                    {
                        if (SelectedItems[i].PortableItem->getMenuItemSource() != source)
                        {
                            bResult = true;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// Once IsSelMultiSource is false, every item shares the first item's source, so checking
        /// the first item covers the whole selection.
        /// </summary>
        public unsafe bool IsSelSourceMenuEditor
        {
            get
            {
                bool bResult = false;
                if ((SelectedItems.Count > 0) && (!IsSelMultiSource))
                {
                    bResult = (FirstSelViewModel.PortableItem->getMenuItemSource() == EMenuItemSource.eMIS_MENUEDITOR);
                }
                return bResult;
            }
        }

        /// <summary>
        /// Only the first item's built-in flag is read, under the same single-source condition.
        /// </summary>
        public unsafe bool IsSelBuiltIn
        {
            get
            {
                bool bResult = false;
                if ((SelectedItems.Count > 0) && (!IsSelMultiSource))
                {
                    bResult = FirstSelViewModel.PortableItem->isBuiltIn();
                }
                return bResult;
            }
        }

        /// <summary>
        /// True only when every selected item is a dummy; an empty selection gives false.
        /// </summary>
        public bool IsSelDummyItem
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 0)
                {
                    bResult = true;
                    for (int i = 0; i < SelectedItems.Count; ++i)
                    {
                        if (!SelectedItems[i].IsDummyItem)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// True only when every selected item is customized; empty gives false.
        /// </summary>
        public unsafe bool IsSelCustomized
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 0)
                {
                    bResult = true;
                    for (int i = 0; i < SelectedItems.Count; ++i)
                    {
                        if (!SelectedItems[i].PortableItem->isCustomized())
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// True only when every selected item is dirty; empty gives false.
        /// </summary>
        public bool IsSelDirty
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 0)
                {
                    bResult = true;
                    for (int i = 0; i < SelectedItems.Count; ++i)
                    {
                        if (!SelectedItems[i].IsDirty)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        /// <summary>
        /// True only when every selected item was customized originally; empty gives false.
        /// </summary>
        public bool IsSelOrigCust
        {
            get
            {
                bool bResult = false;
                if (SelectedItems.Count > 0)
                {
                    bResult = true;
                    for (int i = 0; i < SelectedItems.Count; ++i)
                    {
                        if (!SelectedItems[i].WasCustomizedOrig)
                        {
                            bResult = false;
                            break;
                        }
                    }
                }
                return bResult;
            }
        }

        public bool IsDeleting => m_bIsDeleting;

        public static MenuEditorViewModel Instance => s_Instance;
        public static int UntitledItemCount { get => s_UntitledItemCount; set => s_UntitledItemCount = value; }

        public MenuEditor MenuEditorDialog => m_MenuEditorDialog;
        public unsafe MenuEditorContext* Context => m_Context;


        public void deleteMenuItemViewModel(MenuItemViewModel itemToDelete)
        {
            // Unsubscribes this view model's handler before disposing the item, so a disposed item
            // no longer reaches onItemPropertyChanged.
            itemToDelete.PropertyChanged -= onItemPropertyChanged;
            itemToDelete?.Dispose();
            GC.KeepAlive(this);
        }

        #region UI-binding properties
        public MenuItemViewModel[] TopLevelItems => m_TopLevelItems;

        public ObservableCollection<MenuItemViewModel> SelectedItems
        {
            get
            {
                // Never returns null; the collection is created on first access and reused after
                // that.
                m_SelectedItems ??= new();
                return m_SelectedItems;
            }
        }

        public override MenuItemSetViewModelBase ItemSetViewModel => m_ItemSetViewModel;

        public ContextMenu ContextMenu
        {
            get
            {
                // Currently we only need this to allow the owner to set it later, as we always
                // set it ourselves in OnTreeContextMenuOpening. Note that the MenuItem is just
                // a dummy item to prevent the owner setting its context menu items incorrectly.
                var contextMenu = new ContextMenu();
                // Each read builds a new menu instance.
                var dummyItem = new MenuItem();
                dummyItem.Header = "<dummy item>";
                contextMenu.Items.Add(dummyItem);
                GC.KeepAlive(this);
                return contextMenu;
            }
        }
        #endregion

        #region Overriding methods
        public sealed override void OnTreeSelectedItemsChanged(ObservableCollection<object> selectedItems)
        {
            // Rebuilds from scratch, skipping objects that are not MenuItemViewModel and dummy
            // items. For example, a tree selection of [dummy, A, B] yields [A, B].
            SelectedItems.Clear();
            foreach (var item in selectedItems)
            {
                var viewModel = item as MenuItemViewModel;
                if (viewModel != null)
                {
                    if (!viewModel.IsDummyItem)
                    {
                        SelectedItems.Add(viewModel);
                    }
                }
            }
            OnPropertyChanged("SelectedItems");
        }

        public sealed override void OnTreeContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // viewModel stays null when the click did not land inside a tree item, and
            // generateContextMenu receives that null.
            MenuItemViewModel viewModel = null;
            var element = e.OriginalSource as FrameworkElement;
            if (element != null)
            {
                viewModel = getViewModelForElement(element);
            }
            // The generated menu is assigned only when the sender is a RadTreeView.
            if (sender is RadTreeView)
            {
                (sender as RadTreeView).ContextMenu = generateContextMenu(viewModel);
            }
            GC.KeepAlive(this);
        }

        public sealed override void OnHighContrastChanged()
        {
            // Each top-level item handles the high-contrast change for its own subtree.
            foreach (var item in m_TopLevelItems)
            {
                item.onHighContrastChanged();
            }
            GC.KeepAlive(this);
        }
        #endregion

        #region Commands
        public ICommand OKCommand
        {
            get
            {
                // Each command is created on first read and the same instance is returned
                // afterwards. Commands built without a can-execute delegate carry no enable check
                // of their own.
                m_OKCommand ??= new RelayCommand((obj) => executeOK(obj));
                return m_OKCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                m_CancelCommand ??= new RelayCommand((obj) => executeCancel(obj));
                return m_CancelCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                m_SaveCommand ??= new RelayCommand((obj) => executeSave(obj),
                                                  (obj) => canExecuteSave(obj));
                return m_SaveCommand;
            }
        }

        public ICommand SaveAsCommand
        {
            get
            {
                m_SaveAsCommand ??= new RelayCommand((obj) => executeSaveAs(obj),
                                                                (obj) => canExecuteSaveAs(obj));
                return m_SaveAsCommand;
            }
        }

        public ICommand RevertAllCommand
        {
            get
            {
                m_RevertAllCommand ??= new RelayCommand((obj) => executeRevertAll(obj),
                                                         (obj) => canExecuteRevertAll(obj));
                return m_RevertAllCommand;
            }
        }

        public ICommand ChangeContextCommand
        {
            get
            {
                m_ChangeContextCommand ??= new RelayCommand((obj) => executeChangeContext(obj));
                return m_ChangeContextCommand;
            }
        }

        public ICommand ClearSelectionsCommand
        {
            get
            {
                m_ClearSelectionsCommand ??= new RelayCommand((obj) => executeClearSelections(obj));
                return m_ClearSelectionsCommand;
            }
        }

        public ICommand CutCommand
        {
            get
            {
                m_CutCommand ??= new RelayCommand((obj) => executeCut(obj),
                                                         (obj) => canExecuteCut(obj));
                return m_CutCommand;
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                m_CopyCommand ??= new RelayCommand((obj) => executeCopy(obj),
                                                         (obj) => canExecuteCopy(obj));
                return m_CopyCommand;
            }
        }

        public ICommand PasteCommand
        {
            get
            {
                m_PasteCommand ??= new RelayCommand((obj) => executePaste(obj),
                                                                     (obj) => canExecutePaste(obj));
                return m_PasteCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                m_DeleteCommand ??= new RelayCommand((obj) => executeDelete(obj),
                                                                 (obj) => canExecuteDelete(obj));
                return m_DeleteCommand;
            }
        }

        public ICommand RevertCommand
        {
            get
            {
                m_RevertCommand ??= new RelayCommand((obj) => executeRevert(obj));
                return m_RevertCommand;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                m_ResetCommand ??= new RelayCommand((obj) => executeReset(obj));
                return m_ResetCommand;
            }
        }
        #endregion
        #endregion

        public bool IsDirty
        {
            get
            {
                // The import flag short-circuits. Otherwise the model is dirty if any top-level
                // item reports a dirty submenu.
                if (m_bIsDirtyFromImport)
                {
                    return true;
                }

                foreach (var item in TopLevelItems)
                {
                    if (item.IsSubmenuDirty)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool IsSaveEnabled
        {
            get
            {
                // Returns false in every case.
                return false;
            }
        }

        public static unsafe BufferBlock64* getInstanceAcceleratorMap()
        {
            // Asks for a loaded map, so the first call after a reset triggers loadAcceleratorMap.
            return s_Instance.getAcceleratorMap(true);
        }

        public static void onShortcutsChanged()
        {
            // Clears the map and marks it unloaded, so the next getInstanceAcceleratorMap rebuilds
            // it.
            s_Instance.resetAcceleratorMap();
        }

        public static unsafe bool listContainsSubmenusOnly(GMenuCommandList* pList)
        {
            // Both helpers pass a fixed item type to listContainsSingleType.
            return listContainsSingleType(pList, GMenuItemType.eMIT_SUBMENU);
        }

        public static unsafe bool listContainsToolbarsOnly(GMenuCommandList* pList)
        {
            return listContainsSingleType(pList, GMenuItemType.eMIT_TOOLBAR);
        }

        #region Destruction stuff

        ///<summary>
        /// Destructor for class MenuEditorViewModel.
        ///</summary>
        [HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose(bool disposing)
        {
            // The explicit path runs onDestruct, and the finalizer path runs only native cleanup,
            // since other managed objects may already be finalized. Both paths use finally so
            // base.Dispose runs even if the cleanup throws.
            if (disposing)
            {
                try
                {
                    onDestruct();
                }
                finally
                {
                    // Destroy base class.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    onFinalize();
                }
                finally
                {
                    // Destroy base class.
                    base.Dispose(false);
                }
            }
        }

        private void onFinalize()
        {
            // Releases only native resources; managed objects are not touched on this path.
            cleanupNativeResources();
        }

        #endregion Destruction stuff

        #region Delegate types

        /// <summary>
        /// U1 marshals the flag as a single byte.
        /// </summary>
        public delegate void NotifyImportResult(string importedFile, [MarshalAs(UnmanagedType.U1)] bool bSuccess);

        #endregion Delegate types
    }
}
