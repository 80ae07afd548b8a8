/*
 * Wraps a native GMenuItem pointer as a bindable tree node for a menu and toolbar editor. It turns
 * the item's hidden, customized, bold and dirty state into the strike-through, color and weight
 * the tree shows. Nodes link through Parent and SubItems. A menu head or an item with a submenu
 * starts with a single placeholder child, which is replaced by real children on first expansion or
 * on insert. Changes raise notifications on the node and bubble up through onChildChanged to every
 * ancestor, while save, clean and high-contrast refreshes walk down through SubItems. Selecting a
 * node takes a backup copy of its native item, which resetBackupCopy and the Dispose paths free.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace WinHost
{
    using WinHost.CSharp;
    sealed partial class MenuItemViewModel : MenuItemViewModelBase
    {
        /// <summary>
        /// Property names passed to OnPropertyChanged so bound views re-read the matching getter; a
        /// misspelled name here would leave that binding stale without an error.
        /// </summary>
        public static string PROP_ISEXPANDED = "IsExpanded";
        public static string PROP_ISSELECTED = "IsSelected";
        public static string PROP_FOREGROUND = "Foreground";
        public static string PROP_FOREGROUNDINACTIVESELECTION = "ForegroundInactiveSelection";
        public static string PROP_TEXTDECORATIONS = "TextDecorations";
        public static string PROP_FONTWEIGHT = "FontWeight";
        public static string PROP_ISITEMHIDDEN = "IsItemHidden";
        public static string PROP_ISDIRTY = "IsDirty";
        public static string PROP_CAPTION = "Caption";
        public static string PROP_NAME = "Name";
        public static string PROP_ICONBITMAPSOURCE = "IconBitmapSource";

        /// <summary>
        /// Native item this node edits. The node frees it only when it is a placeholder child (see
        /// doDtor and doFinalizer); otherwise its lifetime is managed elsewhere.
        /// </summary>
        private unsafe GMenuItem* m_PortableItem;
        private MenuItemViewModel m_Parent;
        /// <summary>
        /// Customized state at construction or at the last onSave; revertCust uses it to decide
        /// whether reverting leaves the item dirty.
        /// </summary>
        private bool m_bWasCustomizedOrig;
        private bool m_bIsMainMenuHead;
        private bool m_bIsToolbarHead;
        private bool m_bIsDummyItem;
        private bool m_bIsDummyChild;
        /// <summary>
        /// Created on first read of SubItems; HasDummyChild and IsSubmenuDirty test the field
        /// directly so that a plain check does not allocate an empty collection.
        /// </summary>
        private ObservableCollection<MenuItemViewModel> m_SubItems;
        private bool m_bIsSelected;
        private BitmapSource m_IconBitmapSource;
        private bool m_bIsExpanded;
        private bool m_bIsDirty;
        /// <summary>
        /// Native copy of the item taken when the node becomes selected; resetBackupCopy, doDtor
        /// and doFinalizer delete it.
        /// </summary>
        private unsafe GMenuItem* m_ItemBackupCopy;
        private unsafe GMenuCommandList* m_PasteList;
        private RelayCommand m_NewToolbarCommand;
        private RelayCommand m_InsertBeforeCommand;
        private RelayCommand m_InsertAfterCommand;
        private RelayCommand m_InsertSubItemCommand;
        private RelayCommand m_PasteCommand;
        private RelayCommand m_RevertCommand;
        private RelayCommand m_ResetCommand;

        public event EventHandler Reset;
        /// <summary>
        /// Copies the delegate to a local before the null test, so a handler removed between the
        /// test and the call cannot cause a null invocation.
        /// </summary>
        protected void raise_Reset(object value0, EventArgs value1)
        {
            EventHandler handler = this.Reset;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        #region CommandHandlers
        /// <summary>
        /// On the toolbar head the new toolbar goes under the head itself; from any other node it
        /// goes under that node's parent, so running it on a toolbar adds a sibling toolbar.
        /// </summary>
        protected void executeNewToolbar(object sender)
        {
            MenuItemViewModel parent;
            if (this.IsToolbarHead)
            {
                parent = this;
            }
            else
            {
                parent = this.Parent;
            }
            // The new toolbar goes after the last existing toolbar under the head, or first when
            // the head has none.
            insertNew(parent, parent.SubItems.Count);
        }

        protected void executeInsertBefore(object sender)
        {
            doInsert(true);
        }

        protected void executeInsertAfter(object sender)
        {
            doInsert(false);
        }

        protected void executeInsertSubItem(object sender)
        {
            doInsertInto();
        }

        protected void executePaste(object obj)
        {
            preparePaste();
        }

        protected void executeReset(object obj)
        {
            resetItemFromBackup();
        }
        #endregion

        /// <summary>
        /// Inserts item relative to sibling: null puts it first; otherwise, if sibling sits at
        /// index 2, a before-insert lands at 2 and an after-insert at 3. sibling must already be in
        /// SubItems for the index to make sense.
        /// </summary>
        protected void addSubItem(MenuItemViewModel item, MenuItemViewModel sibling, bool bBefore)
        {
            // A placeholder that is the only child is dropped first, so the new item does not sit
            // beside it and HasDummyChild turns false.
            if (this.HasDummyChild)
            {
                this.SubItems.Clear();
            }

            if (sibling == null)
            {
                this.SubItems.Insert(0, item);
            }
            else
            {
                int index;
                int newLocation = this.SubItems.IndexOf(sibling);
                if (bBefore)
                {
                    index = newLocation;
                }
                else
                {
                    index = newLocation + 1;
                }

                this.SubItems.Insert(index, item);
            }
            // The notification runs on this node and then bubbles up through the parents, so
            // ancestor colors, weights and strike-through are re-read.
            this.onSubItemsChanged();
        }

        protected void removeSubItem(MenuItemViewModel item)
        {
            this.SubItems.Remove(item);
            this.onSubItemsChanged();
            this.IsDirty = true;
        }

        /// <summary>
        /// Priority order: deactivated beats customized, which beats the default. A deactivated
        /// item that is also customized is blue, a customized active item is sea green, and
        /// anything else uses the system text brush.
        /// </summary>
        unsafe protected Brush doGenerateForegroundColor()
        {
            Brush ret = SystemColors.ControlTextBrush;

            if (PortableItem->Source == EMenuItemSource.eMenuItemDeactivated)
            {
                ret = Brushes.Blue;
            }
            else if (PortableItem->CustomizationData.Customized)
            {
                ret = Brushes.MediumSeaGreen;
            }
            else if (PortableItem->IsBold)
            {
                ret = SystemColors.ControlTextBrush;
            }

            return ret;
        }

        /// <summary>
        /// Walks down only through nodes that are submenus and expanded, telling each visible
        /// descendant to re-read TextDecorations so a hidden ancestor's strike-through shows on
        /// them too. Recursion stops at a collapsed node or a plain command.
        /// </summary>
        protected void updateChildVisuals(MenuItemViewModel parent)
        {
            if (parent.IsSubMenu && parent.IsExpanded)
            {

                foreach (MenuItemViewModel nextChild in parent.SubItems)
                {
                    nextChild.OnPropertyChanged(MenuItemViewModel.PROP_TEXTDECORATIONS);
                    updateChildVisuals(nextChild);

                }
            }
        }

        #region PasteContextEventHandlers
        /// <summary>
        /// The three paste menu handlers differ only in the location passed to doPaste: before,
        /// after or into this item.
        /// </summary>
        protected void onPasteBefore(object sender, RoutedEventArgs e)
        {
            doPaste(EPasteLocation.ePasteBefore);
        }

        protected void onPasteAfter(object sender, RoutedEventArgs e)
        {
            doPaste(EPasteLocation.ePasteAfter);
        }

        protected void onPasteInto(object sender, RoutedEventArgs e)
        {
            doPaste(EPasteLocation.ePasteInto);
        }
        #endregion

        /// <summary>
        /// Stores the native pointer and parent without copying the item. Selection, expansion and
        /// dirty flags start false, and no backup exists until the node is selected.
        /// </summary>
        unsafe public MenuItemViewModel(GMenuItem* item, MenuItemViewModel parent)
        {
            this.m_PortableItem = item;
            this.m_Parent = parent;
            this.m_bIsDummyItem = false;
            this.m_bIsSelected = false;
            this.m_bIsExpanded = false;
            this.m_bIsDirty = false;
            this.m_ItemBackupCopy = null;
            try
            {
                this.m_bWasCustomizedOrig = this.m_PortableItem->CustomizationData.Customized;
                // The condition is true when the item is a menu head or has a submenu. In that
                // case a placeholder child is added so the tree shows an expander before the real
                // children exist; IsExpanded later swaps it out via expandChildren.
                if (((item->Type != GMenuItemType.eMenuHead) && (item->getSubmenu(false) == null)) == false)
                {
                    this.addDummyChild();
                }
            }
            catch
            {
                // If reading the native item throws, the base object is disposed before the
                // exception propagates, so a half-built node does not keep base resources.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Managed-path cleanup, run from Dispose(true). It disposes each command that was created
        /// and supports IDisposable, then frees the backup copy. The native item is freed only when
        /// this node is a placeholder, because only placeholders own their item.
        /// </summary>
        unsafe private void doDtor()
        {
            IDisposable disposable = this.m_NewToolbarCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_InsertBeforeCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_InsertAfterCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_InsertSubItemCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_PasteCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_RevertCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            disposable = this.m_ResetCommand as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            GMenuItem* tmpValue = this.m_ItemBackupCopy;
            if (tmpValue != null)
            {
                GMenuItem* pNext = tmpValue;
                pNext->Dispose();
                NativeMethods.operator_delete(pNext, (uint)sizeof(GMenuItem));
                // The pointers are cleared after deletion so a second Dispose call skips them
                // instead of freeing the memory twice.
                m_ItemBackupCopy = null;
            }
            if (this.IsDummyChild)
            {
                GMenuItem* m_PortableItem = this.m_PortableItem;
                if (m_PortableItem != null)
                {
                    GMenuItem* pNext2 = m_PortableItem;
                    pNext2->Dispose();
                    NativeMethods.operator_delete(pNext2, (uint)sizeof(GMenuItem));
                    this.m_PortableItem = null;
                }
            }
        }

        /// <summary>
        /// Finalizer-path cleanup, run from Dispose(false). It frees only the native memory and
        /// leaves the command objects alone, since during finalization other managed objects may
        /// already have been finalized.
        /// </summary>
        unsafe private void doFinalizer()
        {
            GMenuItem* tmpValue = this.m_ItemBackupCopy;
            if (tmpValue != null)
            {
                GMenuItem* pNext = tmpValue;
                pNext->Dispose();
                NativeMethods.operator_delete(pNext, (uint)sizeof(GMenuItem));
            }
            if (this.IsDummyChild)
            {
                GMenuItem* item = this.m_PortableItem;
                if (item != null)
                {
                    GMenuItem* pNext2 = item;
                    pNext2->Dispose();
                    NativeMethods.operator_delete(pNext2, (uint)sizeof(GMenuItem));
                }
            }
        }

        #region Accessors/Mutators
        public ObservableCollection<MenuItemViewModel> SubItems
        {
            get
            {
                if (this.m_SubItems == null)
                {
                    this.m_SubItems = new ObservableCollection<MenuItemViewModel>();
                }
                return this.m_SubItems;
            }
        }

        /// <summary>
        /// The getter reads the staged hidden flag. The setter stores a deactivated item's flag
        /// directly on the item; for other items it stores the flag as customization data and calls
        /// onCustomized, so colors and ancestors refresh.
        /// </summary>
        unsafe public bool IsItemHidden
        {
            get
            {
                bool hidden = this.PortableItem->IsHiddenStaged();
                return hidden;
            }
            set
            {
                if (this.PortableItem->Source == EMenuItemSource.eMenuItemDeactivated)
                {
                    this.PortableItem->SetHidden(value);
                }
                else
                {
                    this.PortableItem->CustomizationData.Hidden = value;
                    this.onCustomized();
                }
                this.IsDirty = true;
                this.OnPropertyChanged(MenuItemViewModel.PROP_ISITEMHIDDEN);
                this.OnPropertyChanged(MenuItemViewModel.PROP_TEXTDECORATIONS);
                // Children take strike-through from a hidden ancestor, so the visible subtree is
                // refreshed as well.
                updateChildVisuals(this);
            }
        }

        /// <summary>
        /// The bitmap is built once and cached. fireAppearancePropertiesChanged clears the cache so
        /// the next read rebuilds it, for example after a customization.
        /// </summary>
        unsafe public BitmapSource IconBitmapSource
        {
            get
            {
                if (this.m_IconBitmapSource == null)
                {
                    byte bToolbarItem = (this.IsToolbarItem) ? ((byte)1) : ((byte)0);
                    GMenuItem* item = this.PortableItem;
                    this.m_IconBitmapSource = ELRORIAMenuItem.createMenuItemBitmapSource(item, bToolbarItem != 0, false);
                }
                return this.m_IconBitmapSource;
            }
        }

        unsafe public GMenuItem* PortableItem
        {
            get
            {
                return this.m_PortableItem;
            }
        }

        public MenuItemViewModel Parent
        {
            get
            {
                return this.m_Parent;
            }
        }

        /// <summary>
        /// Raises the four appearance notifications on this node and then calls the same method on
        /// the parent, so one change reaches every ancestor up to the root.
        /// </summary>
        public void onChildChanged()
        {
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUNDINACTIVESELECTION);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FONTWEIGHT);
            this.OnPropertyChanged(MenuItemViewModel.PROP_TEXTDECORATIONS);
            MenuItemViewModel parent = this.m_Parent;
            if (parent != null)
            {
                parent.onChildChanged();
            }
        }

        /// <summary>
        /// Same notifications as onChildChanged, but raised because this node's own list changed;
        /// the walk up starts at the parent.
        /// </summary>
        public void onSubItemsChanged()
        {
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUNDINACTIVESELECTION);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FONTWEIGHT);
            this.OnPropertyChanged(MenuItemViewModel.PROP_TEXTDECORATIONS);
            MenuItemViewModel parent = this.m_Parent;
            if (parent != null)
            {
                parent.onChildChanged();
            }
        }

        public void onCustomized()
        {
            this.fireAppearancePropertiesChanged(this.m_Parent != null);
        }

        /// <summary>
        /// After reverting the staged customization, the item is dirty exactly when it was
        /// customized at the last save. Example: customized at save, so reverting is an unsaved
        /// change and IsDirty is true. Not customized at save, so reverting returns to the saved
        /// state and IsDirty is false.
        /// </summary>
        unsafe public void revertCust()
        {
            this.PortableItem->RevertCustomizationStaged();
            this.IsDirty = this.m_bWasCustomizedOrig;
            this.onCustomized();
        }

        /// <summary>
        /// Drops any existing backup and, if the node is still selected, takes a fresh one, so a
        /// later reset restores the current state rather than an older one.
        /// </summary>
        unsafe public void resetBackupCopy()
        {
            GMenuItem* m_ItemBackupCopy = this.m_ItemBackupCopy;
            if (m_ItemBackupCopy != null)
            {
                GMenuItem* pNext = m_ItemBackupCopy;
                pNext->Dispose();
                NativeMethods.operator_delete(pNext, (uint)sizeof(GMenuItem));
                this.m_ItemBackupCopy = null;
            }
            if (this.IsSelected)
            {
                this.makeBackupCopy();
            }
        }

        /// <summary>
        /// Makes the current state the new baseline for this node and, recursively, every
        /// descendant: fresh backup, new customized baseline, and a cleared dirty flag.
        /// </summary>
        unsafe public void onSave()
        {
            this.resetBackupCopy();
            this.m_bWasCustomizedOrig = this.PortableItem->CustomizationData.Customized;
            this.IsDirty = false;
            foreach (MenuItemViewModel nextChild in this.SubItems)
            {
                nextChild.onSave();
            }
        }

        /// <summary>
        /// The default foreground is a system brush, which follows high-contrast settings, so
        /// foreground bindings are re-read across the whole subtree.
        /// </summary>
        public void onHighContrastChanged()
        {
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUNDINACTIVESELECTION);
            foreach (MenuItemViewModel nextChild in this.SubItems)
            {
                nextChild.onHighContrastChanged();
            }
        }

        public bool IsDummyItem
        {
            get
            {
                return this.m_bIsDummyItem;
            }
            set
            {
                this.m_bIsDummyItem = value;
            }
        }

        public bool IsDummyChild
        {
            get
            {
                return this.m_bIsDummyChild;
            }
            set
            {
                this.m_bIsDummyChild = value;
            }
        }

        /// <summary>
        /// True only when the collection exists and holds exactly one entry that is a placeholder;
        /// a placeholder among real children does not count.
        /// </summary>
        public bool HasDummyChild
        {
            get
            {
                bool hasDummy = false;
                if ((this.m_SubItems != null) && (this.m_SubItems.Count == 1))
                {
                    hasDummy = this.m_SubItems[0].IsDummyChild;
                }
                return hasDummy;
            }
        }

        public bool IsMainMenuHead
        {
            get
            {
                return this.m_bIsMainMenuHead;
            }
            set
            {
                this.m_bIsMainMenuHead = value;
            }
        }

        public bool IsToolbarHead
        {
            get
            {
                return this.m_bIsToolbarHead;
            }
            set
            {
                this.m_bIsToolbarHead = value;
            }
        }

        /// <summary>
        /// Only command items can be toolbar items. For a command, the loop climbs to the root
        /// node, and the result is whether that root is the toolbar head. A command with no parent
        /// is its own root.
        /// </summary>
        unsafe public bool IsToolbarItem
        {
            get
            {
                MenuItemViewModel head = this;
                bool result;
                if (this.PortableItem->Type != GMenuItemType.eMenuCommand)
                {
                    result = false;
                }
                else
                {
                    if (this.Parent != null)
                    {
                        do
                        {
                            head = head.Parent;
                        }
                        while (head.Parent != null);
                    }
                    result = head.IsToolbarHead;
                }
                return result;
            }
        }

        unsafe public bool IsSeparator
        {
            get
            {
                return this.m_PortableItem->Type == GMenuItemType.eMenuSeparator;
            }
        }

        unsafe public bool IsSubMenu
        {
            get
            {
                // A menu head counts as a submenu even without a native submenu, which matches the
                // constructor's placeholder rule.
                return this.PortableItem->Type == GMenuItemType.eMenuHead || this.PortableItem->getSubmenu(false) != null;
            }
        }

        unsafe public bool IsToolbar
        {
            get
            {
                return this.PortableItem->Type == GMenuItemType.eMenuToolBar;
            }
        }

        /// <summary>
        /// Builds a new collection on each read: strike-through when this item or any ancestor menu
        /// is hidden, empty otherwise.
        /// </summary>
        public TextDecorationCollection TextDecorations
        {
            get
            {
                TextDecorationCollection ret = new TextDecorationCollection();
                if (this.IsItemHidden || this.isAncestorMenuHidden())
                {
                    ret.Add(System.Windows.TextDecorations.Strikethrough);
                }
                return ret;
            }
        }

        public Brush Foreground
        {
            get
            {
                return doGenerateForegroundColor();
            }
        }

        /// <summary>
        /// Uses the same brush as Foreground, so a selected item keeps its status color when the
        /// tree loses focus.
        /// </summary>
        public Brush ForegroundInactiveSelection
        {
            get
            {
                return doGenerateForegroundColor();
            }
        }

        /// <summary>
        /// Bold when the item is deactivated or flagged bold; normal only when it is active and not
        /// bold.
        /// </summary>
        unsafe public FontWeight FontWeight
        {
            get
            {
                FontWeight weight;
                if ((this.PortableItem->Source != EMenuItemSource.eMenuItemDeactivated) && (this.PortableItem->IsBold == false))
                {
                    weight = FontWeights.Normal;
                }
                else
                {
                    weight = FontWeights.Bold;
                }
                return weight;
            }
        }

        public bool WasCustomizedOrig
        {
            get
            {
                return this.m_bWasCustomizedOrig;
            }
        }

        /// <summary>
        /// Setting true also sets every ancestor's flag to true through the recursive setter, so a
        /// deep item becomes visible. The first expansion of a node whose only child is the
        /// placeholder then builds the real children.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.m_bIsExpanded;
            }
            set
            {
                if (value != this.m_bIsExpanded)
                {
                    this.m_bIsExpanded = value;
                    // The notification is raised only on a real change, but the ancestor walk and
                    // placeholder check below run on every set.
                    this.OnPropertyChanged(MenuItemViewModel.PROP_ISEXPANDED);
                }
                if (this.m_bIsExpanded && this.Parent != null)
                {
                    this.Parent.IsExpanded = true;
                }

                if (this.m_bIsExpanded && HasDummyChild)
                {
                    expandChildren();
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.m_bIsSelected;
            }
            // Becoming selected takes a backup copy before views are notified; deselecting keeps
            // the existing copy.
            set
            {
                if (value != this.m_bIsSelected)
                {
                    this.m_bIsSelected = value;
                    if (value == true)
                    {
                        makeBackupCopy();
                    }
                    this.OnPropertyChanged(MenuItemViewModel.PROP_ISSELECTED);
                    this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
                    this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUNDINACTIVESELECTION);
                }

            }
        }

        /// <summary>
        /// With bOnlyThis, other selections are cleared through the editor first. This node is then
        /// added to the tree view's selection and its container is focused; the container can be
        /// null, and the cast and check skip focusing then.
        /// </summary>
        public void select(bool bOnlyThis)
        {
            if (bOnlyThis)
            {
                MenuEditorViewModel.Instance.ClearSelectionsCommand.Execute(null);
            }
            IsSelected = true;

            if (bOnlyThis)
            {
                RadTreeView treeView = MenuEditorViewModel.Instance.MenuEditorDialog.TreeView;
                if (treeView != null)
                {
                    treeView.SelectedItems.Add(this);
                    RadTreeViewItem item = treeView.ContainerFromItemRecursive(this) as RadTreeViewItem;
                    if (item != null)
                    {
                        item.Focus();
                    }
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return this.m_bIsDirty;
            }
            // Notifies only on a real change. Name, weight and foreground are re-read because they
            // reflect dirty state in the tree.
            set
            {
                if (this.m_bIsDirty != value)
                {
                    this.m_bIsDirty = value;
                    this.OnPropertyChanged(MenuItemViewModel.PROP_ISDIRTY);
                    this.OnPropertyChanged(MenuItemViewModel.PROP_NAME);
                    this.OnPropertyChanged(MenuItemViewModel.PROP_FONTWEIGHT);
                    this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
                }
            }
        }

        /// <summary>
        /// Depth-first search that stops at the first dirty node. It is true when this node or any
        /// descendant is dirty, and false for an unexpanded subtree whose collection was never
        /// created.
        /// </summary>
        public bool IsSubmenuDirty
        {
            get
            {
                bool isDirty = false;
                if (this.IsDirty)
                {
                    isDirty = true;
                }
                else if (this.m_SubItems != null)
                {
                    using (IEnumerator<MenuItemViewModel> enumerator = this.SubItems.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            MenuItemViewModel nextChild = enumerator.Current;
                            if (nextChild.IsSubmenuDirty)
                            {
                                isDirty = true;
                                break;
                            }
                        }
                    }
                }
                return isDirty;
            }
        }

        public double Opacity
        {
            get
            {
                return 1.0;
            }
        }
        #endregion Accessors/Mutators

        /// <summary>
        /// Raises every appearance notification and clears the icon cache so the icon is rebuilt.
        /// bNotifyParent also pushes the change to all ancestors.
        /// </summary>
        public void fireAppearancePropertiesChanged(bool bNotifyParent)
        {
            this.OnPropertyChanged(MenuItemViewModel.PROP_NAME);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FONTWEIGHT);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUND);
            this.OnPropertyChanged(MenuItemViewModel.PROP_TEXTDECORATIONS);
            this.OnPropertyChanged(MenuItemViewModel.PROP_FOREGROUNDINACTIVESELECTION);
            this.m_IconBitmapSource = null;
            this.OnPropertyChanged(MenuItemViewModel.PROP_ICONBITMAPSOURCE);
            if (bNotifyParent)
            {
                // When bNotifyParent is true, m_Parent must be set. onCustomized passes true only
                // for items that have a parent, so the Main Menu and Toolbars heads skip this.
                this.m_Parent.onChildChanged();
            }
        }

        /// <summary>
        /// Clears the dirty flag on the whole subtree. Unlike onSave, it keeps the customization
        /// baseline and the backup copy unchanged.
        /// </summary>
        public void makeClean()
        {
            this.IsDirty = false;
            foreach (MenuItemViewModel nextChild in this.SubItems)
            {
                nextChild.makeClean();
            }
        }

        public void onSelected()
        {
        }

        /// <summary>
        /// Opens the caption localization dialog on the native item. Only a confirmed dialog marks
        /// the item dirty and refreshes caption and name; a customized item also refreshes its
        /// appearance and ancestors.
        /// </summary>
        unsafe public bool localizeCaption()
        {
            bool bGoodResult = new MLSViewModel(this.PortableItem, false).showDialog(MenuEditorViewModel.Instance.MenuEditorDialog);
            if (bGoodResult)
            {

                if ((this.PortableItem->CustomizationData.Customized))
                {
                    this.onCustomized();
                }
                this.IsDirty = true;
                this.OnPropertyChanged(MenuItemViewModel.PROP_CAPTION);
                this.OnPropertyChanged(MenuItemViewModel.PROP_NAME);
            }
            return bGoodResult;
        }

        /// <summary>
        /// Same flow as localizeCaption for the tooltip text. The caption and name are not re-read
        /// because the tooltip does not change them.
        /// </summary>
        unsafe public bool localizeToolTip()
        {
            bool bGoodResult = new MLSViewModel(this.PortableItem, true).showDialog(MenuEditorViewModel.Instance.MenuEditorDialog);
            if (bGoodResult)
            {
                if ((this.PortableItem->CustomizationData.Customized))
                {
                    this.onCustomized();
                }
                this.IsDirty = true;
            }
            return bGoodResult;
        }

        unsafe public void revertItem()
        {
            // The shortcut check is read before revertCust, so the shortcut map is rebuilt only
            // when the item had customized shortcuts before the revert. The rebuild drops the
            // item's old shortcuts and takes in the ones the revert restores.
            bool revertingShortcut = this.PortableItem->ShortcutCustomization.HasShortcuts();
            this.revertCust();
            if (revertingShortcut)
            {
                MenuEditorViewModel.onShortcutsChanged();
            }

            // Subscribers to Reset are told after the native item and shortcut map are already
            // reverted, with this node as sender.
            this.raise_Reset(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each command is created on first read and then reused, so the same instance is handed to
        /// every binding. doDtor disposes the ones that exist.
        /// </summary>
        public ICommand NewToolbarCommand
        {
            get
            {
                if (m_NewToolbarCommand == null)
                {
                    m_NewToolbarCommand =
                    new RelayCommand(
                        new Action<object>(executeNewToolbar));
                }
                return m_NewToolbarCommand;
            }
        }

        public ICommand InsertBeforeCommand
        {
            get
            {
                if (m_InsertBeforeCommand == null)
                {
                    m_InsertBeforeCommand =
                    new RelayCommand(
                        new Action<object>(executeInsertBefore));
                }
                return m_InsertBeforeCommand;
            }
        }

        public ICommand InsertAfterCommand
        {
            get
            {
                if (m_InsertAfterCommand == null)
                {
                    m_InsertAfterCommand =
                    new RelayCommand(
                        new Action<object>(executeInsertAfter));
                }
                return m_InsertAfterCommand;
            }
        }

        public ICommand InsertSubItemCommand
        {
            get
            {
                if (m_InsertSubItemCommand == null)
                {
                    m_InsertSubItemCommand =
                    new RelayCommand(
                        new Action<object>(executeInsertSubItem));
                }
                return m_InsertSubItemCommand;
            }
        }

        public ICommand PasteCommand
        {
            get
            {
                if (m_PasteCommand == null)
                {
                    m_PasteCommand =
                    new RelayCommand(
                        new Action<object>(executePaste));
                }
                return m_PasteCommand;
            }
        }

        public ICommand RevertCommand
        {
            get
            {
                if (m_RevertCommand == null)
                {
                    m_RevertCommand =
                    new RelayCommand(
                        new Action<object>(executeRevert));
                }
                return m_RevertCommand;
            }
        }

        public ICommand ResetCommand
        {
            get
            {
                if (m_ResetCommand == null)
                {
                    m_ResetCommand =
                    new RelayCommand(
                        new Action<object>(executeReset));
                }
                return m_ResetCommand;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Stores the pointer without copying; the list must outlive its use by canPaste() and the
        /// paste helpers.
        /// </summary>
        unsafe public void setPasteList(GMenuCommandList* pList)
        {
            this.m_PasteList = pList;
        }

        /// <summary>
        /// Checks run in order: a null list or null item refuses; the main menu head accepts only
        /// submenus; the toolbar head accepts only toolbars. Commands, heads and separators accept
        /// any list without toolbars, a toolbar accepts only commands, and any other item type
        /// refuses.
        /// </summary>
        unsafe public bool canPaste(GMenuCommandList* pList)
        {
            if (pList == null)
            {
                return false;
            }
            if (this.PortableItem == null)
            {
                return false;
            }
            if (this.IsMainMenuHead)
            {
                return MenuEditorViewModel.listContainsSubmenusOnly(pList);
            }
            if (this.IsToolbarHead)
            {
                return MenuEditorViewModel.listContainsToolbarsOnly(pList);
            }
            bool canPaste = false;
            switch (this.PortableItem->Type)
            {
                case GMenuItemType.eMenuCommand:
                case GMenuItemType.eMenuHead:
                case GMenuItemType.eMenuSeparator:
                    if (MenuEditorViewModel.listContainsNoToolbars(pList))
                    {
                        canPaste = true;
                    }
                    break;
                case GMenuItemType.eMenuToolBar:
                    if (MenuEditorViewModel.listContainsCommandsOnly(pList))
                    {
                        canPaste = true;
                    }
                    break;
            }
            return canPaste;
        }

        /// <summary>
        /// Tests the list last stored by setPasteList or preparePaste.
        /// </summary>
        unsafe public bool canPaste()
        {
            return this.canPaste(this.m_PasteList);
        }

        /// <summary>
        /// Stores the list in m_PasteList first, which canPaste() reads, then calls the
        /// parameterless overload.
        /// </summary>
        unsafe public void preparePaste(GMenuCommandList* pList)
        {
            this.setPasteList(pList);
            this.preparePaste();
        }

        /// <summary>
        /// The attribute lets this method's handlers see process-corrupted-state exceptions raised
        /// during native cleanup. Each finally block makes base disposal run even if freeing native
        /// memory throws.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.doDtor();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.doFinalizer();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
