/*
 * Presents the items currently selected in a MenuEditorViewModel as one set of bindable detail
 * properties and commands. Nothing about the selection is cached: each getter reads
 * m_Source.SelectedItems again, most detail values appear only when exactly one item is selected,
 * and the type tests look only at the first item. Setters and commands write either to every
 * selected item (caption, hidden flag, action) or to the first one only (shortcuts, local names,
 * localization). They then raise PropertyChanged for each dependent property and call
 * onItemSetCustomized, so SourceDescription and RevertVis follow the edit. The constructor
 * subscribes to the editor's PropertyChanged, commands are built lazily as RelayCommand instances
 * on first read, and Dispose calls disposeCommands before the base class's Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed partial class MenuItemSetViewModel : MenuItemSetViewModelBase
    {
        #region private_members
         
        /* ================================================================== */
        /* members
         */
        private MenuEditorViewModel m_Source;

        private List<string> m_BuiltInCommandList;

        private List<string> m_BuiltInIconList;

        /// <summary>
        /// ActionSelectedAddin and IconSelectedAddin fall back to element 0 of this list when their
        /// own selection is null or empty and Addins is not empty.
        /// </summary>
        private List<string> m_AddinList;
        /// <summary>
        /// Plain flag behind ActionUsesAddinHome; it is not stored on any menu item, and
        /// onRevertCust only raises a notification for it, so a revert leaves it as it was.
        /// </summary>
        private bool m_bActionUsesAddinHome;
        /// <summary>
        /// Addin ID that onActionJSLFileLostFocus puts inside the $ADDIN_HOME(...) prefix; the
        /// getter replaces null or empty with the first addin.
        /// </summary>
        private string m_ActionSelectedAddin;
        /// <summary>
        /// Icon counterparts of the two action fields above, used the same way by
        /// IconUsesAddinHome, IconSelectedAddin and onIconFileLostFocus.
        /// </summary>
        private bool m_bIconUsesAddinHome;
        private string m_IconSelectedAddin;

        /// <summary>
        /// Gesture typed by the user but not yet assigned; clearNewShortcut disposes it if it
        /// implements IDisposable and sets it to null after an assignment or a revert.
        /// </summary>
        private ELRORIAKeyGestureBase m_NewShortcut;
        /// <summary>
        /// Gesture highlighted in the current-shortcuts list; it only enables RemoveShortcutCommand
        /// and gates executeRemoveShortcut, which sets the item's shortcut to null whichever
        /// gesture is highlighted.
        /// </summary>
        private ELRORIAKeyGestureBase m_SelectedCurrentShortcut;

        /// <summary>
        /// Set to null by clearCurrentShortcuts after each assign, remove or revert, and each of
        /// those is followed by a CurrentShortcuts notification.
        /// </summary>
        private ObservableCollection<ELRORIAKeyGestureBase> m_CurrentShortcuts;


        /* ================================================================== */
        /* commands
         */
        private RelayCommand m_ResetCommand;
        /// <summary>
        /// Each command field stays null until its ICommand property is first read, which is why
        /// disposeCommands tests every field before disposing it.
        /// </summary>
        private RelayCommand m_RevertCommand;

        private RelayCommand m_ActionBrowseCommand;
        private RelayCommand m_IconBrowseCommand;
        private RelayCommand m_CaptionLanguageCommand;
        private RelayCommand m_ToolTipLanguageCommand;
        private RelayCommand m_RemoveShortcutCommand;
        private RelayCommand m_AssignShortcutCommand;
        #endregion

        #region protected_members
        
        /* ================================================================== */
        /* queries
         */
        protected bool IsMultiType
        {
            get
            {
                bool retVal = m_Source.IsSelMultiType;
                // GC.KeepAlive(this) keeps this instance reachable up to this point, so it cannot
                // be collected or finalized while the getter is still running.
                GC.KeepAlive(this);
                return retVal; 
            }
        }

        protected bool IsCommand
        {
            get
            {
                bool retVal = false;
                unsafe
                {
                    // Only the first selected item's type is checked; the result is true only when
                    // that item is MIT_Command and the editor does not report IsSelMultiType, so
                    // with a mixed selection IsCommand, IsSubMenu and IsSep are all false.
                    if ((ItemCount > 0) && GMenuItem.GetItemType(FirstViewModel.PortableItem) == GMenuItemType.MIT_Command)
                    {
                        retVal = !IsMultiType;
                    }
                }
                return retVal; 
            }
        }

        protected bool IsToolbarItem
        {
            get
            {
                bool retVal = false;
                // Unlike the type tests, this checks every selected item and is true only when all
                // of them are toolbar items; an empty selection gives false.
                if (ItemCount > 0)
                {
                    retVal = true;
                    foreach (MenuItemViewModel itemVM in m_Source.SelectedItems)
                    {
                        if (!itemVM.IsToolbarItem)
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }

        protected bool IsSubMenu
        {
            get
            {
                bool retVal = false;
                unsafe
                {
                    // Same first-item test as IsCommand, against MIT_SubMenu.
                    if ((ItemCount > 0) && (GMenuItem.GetItemType(FirstViewModel.PortableItem) == GMenuItemType.MIT_SubMenu))
                    {
                        retVal = !IsMultiType;
                    }
                }
                return retVal;
            }
        }

        protected bool IsSep
        {
            get
            {
                bool retVal = false;
                unsafe
                {
                    // Same first-item test as IsCommand, against MIT_Separator; a single separator
                    // hides the name and caption fields through InternalNameVis and CaptionVis.
                    if ((ItemCount > 0) && (GMenuItem.GetItemType(FirstViewModel.PortableItem) == GMenuItemType.MIT_Separator))
                    {
                        retVal = !IsMultiType;
                    }
                }
                return retVal;
            }
        }

        protected bool IsMultiSource
        {
            get
            {
                bool retVal = m_Source.IsSelMultiSource;
                GC.KeepAlive(this);
                return retVal;                
            }
        }

        protected bool IsSourceMenuEditor
        {
            get
            {
                bool retVal = m_Source.IsSelSourceMenuEditor;
                GC.KeepAlive(this);
                return retVal;                
            }
        }

        protected bool IsBuiltIn
        {
            get
            {
                bool retVal = m_Source.IsSelBuiltIn;
                GC.KeepAlive(this);
                return retVal;                
            }
        }

        protected unsafe GMenuItem* MyItem
        {
            get
            {
                GMenuItem* retVal = null;
                unsafe
                {
                    // The native pointer is returned only for a single selection; for zero or
                    // several items it is null, so code that dereferences it must test ItemCount
                    // == 1 first.
                    if (ItemCount == 1)
                    {
                        GMenuItem* item = FirstViewModel.PortableItem;
                        retVal = item;
                    }
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }

        protected MenuItemViewModel FirstViewModel
        {
            get
            {
                MenuItemViewModel retVal = null;
                // Null when nothing is selected; otherwise the first entry of the editor's
                // SelectedItems, in the editor's order.
                if (ItemCount > 0)
                {
                    retVal = m_Source.SelectedItems[0];
                }
                GC.KeepAlive(this);
                return retVal;                
            }
        }

        /* ================================================================== */
        /* commands
         */
        protected void setAction(string action, GMenuItemActionType actionType)
        {
            // Writes the same action text and type to every selected item, then raises
            // notifications for everything that depends on the action type.
            for (int i=0; i<ItemCount; i++)
            {
                m_Source.SelectedItems[i].setAction(action, actionType);
            }

            OnPropertyChanged("IsActionBuiltin");
            OnPropertyChanged("IsActionJSLFile");
            OnPropertyChanged("IsActionUsesAddinEnabled");
            OnPropertyChanged("IsActionSelectedAddinEnabled");
            OnPropertyChanged("IsActionEmbeddedJSL");
            // only one of the above properties is active at any given time
            OnPropertyChanged("BuiltInCommandID");
            OnPropertyChanged("JSLFile");
            OnPropertyChanged("EmbeddedJSL");

            // IsActionUsesLocalNamesEnabled is derived from IsActionJSLFile and
            // IsActionEmbeddedJSL, so it has to be raised again whenever the action type changes.
            OnPropertyChanged("IconPreviewSource");
            OnPropertyChanged("IsActionUsesLocalNamesEnabled");
            OnPropertyChanged("ActionUsesLocalNames");
            // onItemSetCustomized refreshes SourceDescription and RevertVis after every edit.
            onItemSetCustomized();            
        }

        protected bool canExecuteActionBrowse(object obj)
        {
            unsafe
            {
                // The four can-execute checks all begin with the same two guards: nothing is
                // enabled while the editor reports IsDeleting.
                if (m_Source.IsDeleting == true)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                // MyItem can be null with one item selected only if that view model's PortableItem
                // is null, and that case also disables the command.
                if (ItemCount == 1 && MyItem == null)
                {
                    return false;
                }

            }
            // After the guards, the command is enabled only for a single selected command whose
            // action is a JSL file, because IsActionJSLFile is false for zero or several items.
            return IsActionJSLFile;
        }

        protected bool canExecuteIconBrowse(object obj)
        {
            unsafe
            {
                if (m_Source.IsDeleting == true)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (ItemCount == 1 && MyItem == null)
                {
                    return false;
                }

            }
            // Enabled when isBitmapType reports the icon source as a file.
            return IsIconFile;
        }

        protected void executeReset(object obj)
        {
            unsafe
            {
                // Each selected item restores itself from its backup; onReset then raises the
                // whole refresh once, after the loop rather than per item.
                foreach (MenuItemViewModel viewModel in m_Source.SelectedItems)
                {
                    viewModel.resetItemFromBackup();
                }
            }
            onReset();
        }

        protected void executeCaptionLanguage(object obj)
        {
            // Only the first selected item is localized, and the view is refreshed only when
            // localizeCaption returns true, so a false return leaves everything as it was.
            if (FirstViewModel.localizeCaption())
            {
                OnPropertyChanged("Caption");
                OnPropertyChanged("CapLocBtnBorderBrush");
                OnPropertyChanged("CapLocBtnBorderThickness");
                onItemSetCustomized();
            }
        }

        protected void executeToolTipLanguage(object obj)
        {
            if (FirstViewModel.localizeToolTip())
            {
                // Same pattern as the caption: the tooltip text and the green border that marks
                // existing tooltip translations are re-read.
                OnPropertyChanged("Tip");
                OnPropertyChanged("TipLocBtnBorderBrush");
                OnPropertyChanged("TipLocBtnBorderThickness");
                onItemSetCustomized();
            }
        }

        protected bool canExecuteRemoveShortcut(object obj)
        {
            unsafe
            {
                if (m_Source.IsDeleting == true)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (ItemCount == 1 && MyItem == null)
                {
                    return false;
                }

            }
            // Needs a single selection, a highlighted current shortcut, and a command whose ID is
            // not one of the six that CanChangeShortcut refuses.
            return (ItemCount == 1 && SelectedCurrentShortcut != null && CanChangeShortcut);            
        }

        protected void executeRemoveShortcut(object obj)
        {
            unsafe
            {
                if (SelectedCurrentShortcut != null)
                {
                    // The shortcut of the single selected item is set to null, whichever gesture
                    // is highlighted.
                    MenuItemViewModel.setItemShortcut(MyItem, null);
                    // Customizable items also record a customization; in either case the first
                    // view model is marked dirty.
                    if (MyItem->IsCustomizable == true)
                    {
                        FirstViewModel.onCustomized();
                    }
                    FirstViewModel.IsDirty = true;
                    // Dropping m_CurrentShortcuts and then raising CurrentShortcuts makes the
                    // bound list read the item again.
                    clearCurrentShortcuts();

                    OnPropertyChanged("CurrentShortcuts");

                    onItemSetCustomized();

                    // Called on the MenuEditorViewModel type rather than on m_Source, so it is a
                    // static notification and not tied to this editor instance.
                    MenuEditorViewModel.onShortcutsChanged();
                }
            }
            GC.KeepAlive(this);
        }

        protected bool canExecuteAssignShortcut(object obj)
        {
            unsafe
            {
                if (m_Source.IsDeleting == true)
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (ItemCount == 1 && MyItem == null)
                {
                    return false;
                }

            }
            // Requires a single changeable command and a typed gesture that IsReservedShortcut
            // does not flag; a gesture that Module1.IsClipboardOrEditShortcut reports as a
            // clipboard or edit key keeps the command disabled.
            return (ItemCount == 1 && CanChangeShortcut == true && NewShortcut != null && IsReservedShortcut == false);                                    
        }

        protected void executeAssignShortcut(object obj)
        {
            unsafe
            {
                if (NewShortcut != null)
                {
                    // Any existing assignment of NewShortcut is handled first by
                    // removeCurrentShortcutAssignment, and only then is the same gesture object
                    // set on the single selected item.
                    MenuItemViewModel.removeCurrentShortcutAssignment(NewShortcut);
                    
                    ELRORIAKeyGestureBase gesture = NewShortcut;
                    MenuItemViewModel.setItemShortcut(MyItem, gesture);
                    if (MyItem->IsCustomizable == true)
                    {
                        FirstViewModel.onCustomized();
                    }
                    FirstViewModel.IsDirty = true;
                    // Clearing the typed gesture and the cached list, then raising NewShortcut,
                    // CurrentShortcuts and IsReservedShortcut, empties the input and refreshes the
                    // list of assigned shortcuts.
                    clearNewShortcut();
                    clearCurrentShortcuts();

                    OnPropertyChanged("NewShortcut");
                    OnPropertyChanged("CurrentShortcuts");
                    OnPropertyChanged("IsReservedShortcut");
                    
                    onItemSetCustomized();

                    MenuEditorViewModel.onShortcutsChanged();
                }
            }
            GC.KeepAlive(this);
        }


        /* ================================================================== */
        /* helpers
         */
        protected void onReset()
        {            
            // Reset and revert share one refresh; onReset only forwards to onRevertCust.
            onRevertCust();
        }

        protected void onRevertCust()
        {
            // The typed gesture and cached shortcut list are dropped first, so the notifications
            // below make the view re-read every detail group from the selected items.
            clearNewShortcut();
            clearCurrentShortcuts();

            OnPropertyChanged("Description");
            OnPropertyChanged("TypeDescription");
            OnPropertyChanged("SourceDescription");
            OnPropertyChanged("RevertVis");
            OnPropertyChanged("IsCustomCommand");
            OnPropertyChanged("InternalName");
            OnPropertyChanged("Caption");
            OnPropertyChanged("Tip");
            OnPropertyChanged("IsItemHidden");
            OnPropertyChanged("CapLocBtnBorderBrush");
            OnPropertyChanged("CapLocBtnBorderThickness");
            OnPropertyChanged("TipLocBtnBorderBrush");
            OnPropertyChanged("TipLocBtnBorderThickness");

            OnPropertyChanged("IsActionBuiltin");
            OnPropertyChanged("IsActionJSLFile");
            OnPropertyChanged("IsActionEmbeddedJSL");
            OnPropertyChanged("BuiltInCommandID");
            OnPropertyChanged("JSLFile");
            // ActionUsesAddinHome, ActionSelectedAddin and their icon counterparts are only
            // notified here; their backing fields keep their values.
            OnPropertyChanged("ActionUsesAddinHome");
            OnPropertyChanged("ActionSelectedAddin");
            OnPropertyChanged("EmbeddedJSL");
            OnPropertyChanged("IsActionUsesLocalNamesEnabled");
            OnPropertyChanged("ActionUsesLocalNames");

            OnPropertyChanged("IsIconBuiltin");
            OnPropertyChanged("IsIconFile");
            OnPropertyChanged("IsIconNone");
            OnPropertyChanged("BuiltInIconID");
            OnPropertyChanged("IconFile");
            OnPropertyChanged("IconUsesAddinHome");
            OnPropertyChanged("IconSelectedAddin");
            OnPropertyChanged("IconPreviewSource");

            OnPropertyChanged("CurrentShortcuts");
            OnPropertyChanged("SelectedCurrentShortcut");
            OnPropertyChanged("NewShortcut");
            OnPropertyChanged("CurrentlyAssignedTo");
            OnPropertyChanged("IsReservedShortcut");
        }

        protected void onItemSetCustomized()
        {
            // RevertVis re-checks WasCustomizedOrig on every selected item, and SourceDescription
            // is refreshed alongside it.
            OnPropertyChanged("SourceDescription");
            OnPropertyChanged("RevertVis");
        }

        protected void hookSelectedItemEvents()
        {
            // Subscribes onItemReset to Reset on each item selected at the time of the call; items
            // selected later are not hooked, and each call adds one more subscription per item.
            foreach (MenuItemViewModel itemVM in m_Source.SelectedItems)
            {
                itemVM.Reset += new EventHandler(onItemReset);
            }
            GC.KeepAlive(this);
        }

        protected void onItemReset(object sender, EventArgs args)
        {
            onReset();
        }

        protected void clearNewShortcut()
        {
            if (NewShortcut != null)
            {
                // Setting NewShortcut to null goes through its setter, which also raises
                // IsReservedShortcut and CurrentlyAssignedTo.
                IDisposable obj = NewShortcut as IDisposable;
                if (obj != null)
                {
                    obj.Dispose();
                }
                NewShortcut = null;
            }
        }

        protected void clearCurrentShortcuts()
        {
            // Tests the CurrentShortcuts property but clears the field directly, so no
            // notification is raised here; every caller raises CurrentShortcuts itself.
            if (CurrentShortcuts != null)
            {
                IDisposable obj = m_CurrentShortcuts as IDisposable;
                if (obj != null)
                {
                    obj.Dispose();
                }
                m_CurrentShortcuts = null;
            }
        }


        protected bool postProcessFilePath(ref string inout_path, string addinID)
        {
            bool retVal = false;
            // inout_path must not be null. Paths starting with $ or \\ are kept and the method
            // returns false; that includes any path this method already rewrote, since its prefix
            // starts with $.
            if (!inout_path.StartsWith("$") && !inout_path.StartsWith(@"\\"))
            {
                // A drive-letter path such as C:\x.jsl (longer than two characters, with ':' at
                // index 1) is also kept unchanged and returns false.
                if (inout_path.Length > 2 && inout_path[1] == ':')
                {
                    // don't modify an absolute path
                    GC.KeepAlive(this);
                    return retVal;
                }

                retVal = true;

                // Example: with addinID myAddin, scripts\a.jsl becomes
                // $ADDIN_HOME(myAddin)\scripts\a.jsl; \scripts\a.jsl already starts with a
                // backslash, so no second one is added and the result is the same.
                string prefix = @"$ADDIN_HOME(" + addinID + ")";
                if (!inout_path.StartsWith(@"\"))
                {
                    prefix += @"\";
                }
                string path = prefix + inout_path;
                inout_path = path;

                string msg = "postProcessFilePath: " + path;
                Debug.WriteLine(msg);

            }
            GC.KeepAlive(this);

            return retVal;
        }

        #endregion

        #region constructor
        public MenuItemSetViewModel(MenuEditorViewModel source)
        {
            // If subscribing to PropertyChanged throws, the finally block disposes the base before
            // the exception leaves the constructor, because no object is ever returned to the
            // caller to dispose.
            m_Source = source;
            bool initCompleted = false;
            try {
                m_Source.PropertyChanged += new PropertyChangedEventHandler(onSourcePropertyChanged);
                GC.KeepAlive(this);
                initCompleted = true;
            }
            finally {
                if (!initCompleted) {
                    base.Dispose(true);
                }
            }
                    
            }
        #endregion

        #region noninherited_interface
        // non inherited public part
        
        /* ================================================================== */
        /* queries
         */
        // required by parent and business parts
        public int ItemCount
        {
            get
            {
                // Live count of the editor's selection; the other properties read the selection
                // through it rather than keeping a copy.
                int retVal = m_Source.SelectedItems.Count;
                GC.KeepAlive(this);
                return retVal;
            }
        }
        public bool DetailsEnabled
        {
            get
            {
                return ItemCount > 0;
            }
        }
        public double DetailsOpacity
        {
            get
            {
                // Details are dimmed to 0.4 opacity when nothing is selected and fully opaque
                // otherwise.
                return (ItemCount > 0) ? 1.0 : 0.4;
            }
        }
        public Visibility SelectHintVisibility
        {
            get
            {
                // The hint to select something is visible only when the selection is empty.
                return (ItemCount <= 0 ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public void fireDirtyChanged()
        {
            // IsDirty has no setter and reads the editor, so the parent calls this to make the
            // view re-read it.
            OnPropertyChanged("IsDirty");
        }

        public bool IsDirty
        {
            get
            {
                bool retVal = m_Source.IsSelDirty;
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        /* ================================================================== */
        /* commands
         */
        // required by parent and business parts
        public void onSave()
        {
            // After a save, only the source description and the revert button visibility are
            // refreshed.
            OnPropertyChanged("SourceDescription");
            OnPropertyChanged("RevertVis");
        }

        /* ================================================================== */
        /* binders
         */
        public string Caption { 
            // The caption is set on every selected item.
            get { return ItemCount == 1 ? FirstViewModel.Caption : string.Empty; }
            // With zero or several items the getter returns an empty string, but any write still
            // goes to each selected item.
            set {
                for (int i=0; i<ItemCount; i++)
                {
                    m_Source.SelectedItems[i].Caption = value;
                }
                OnPropertyChanged("Caption");
                onItemSetCustomized();
            }
        }

        public string BuiltInCommandID
        {
            get { return actionText(IsActionBuiltin); }
            // The three action text properties differ only in the action type they pass to
            // setAction, so writing one also switches the action type of every selected item.
            set {
                setAction(value, GMenuItemActionType.MIAT_BuiltIn);
                OnPropertyChanged("BuiltInCommandID");
        }
        }
        
        public string JSLFile
        {
            get { return actionText(IsActionJSLFile); }
            set {
                setAction(value, GMenuItemActionType.MIAT_JSLFile);
                OnPropertyChanged("JSLFile");
            }
        }
        
        public string EmbeddedJSL
        {
            get { return actionText(IsActionEmbeddedJSL); }
            set {
                setAction(value, GMenuItemActionType.MIAT_JSLText);
                OnPropertyChanged("EmbeddedJSL");
        }
        }

        public string BuiltInIconID
        {
            get { return bitmapText(IsIconBuiltin); }
            // Like the action texts, writing the icon text also sets the bitmap type, here
            // BST_BuiltIn, through setBitmap.
            set {
                setBitmap(value, BitmapStrType.BST_BuiltIn);
                OnPropertyChanged("BuiltInIconID");
        }
        }
        
        public string IconFile
        {
            get { return bitmapText(IsIconFile); }
            set {
                setBitmap(value, BitmapStrType.BST_File);
                OnPropertyChanged("IconFile");
            }
        }

        public bool IsActionBuiltin
        {
            get
            {
                int retVal = 0;
                unsafe
                {
                    // True only for a single selected command whose action type is MIAT_BuiltIn;
                    // the int result is turned back into a bool on return.
                    if ((ItemCount == 1) && IsCommand && (GMenuItem.GetActionType(MyItem) == GMenuItemActionType.MIAT_BuiltIn))
                    {
                        retVal = 1;
                    }
                }
                GC.KeepAlive(this);
                return (retVal != 0);
            }

            set {
                // Setting true switches the items to a built-in action with empty text; setting
                // false changes no item and only raises the notification, because
                // OnActionButtonChecked sets the chosen type true in the same call.
                if (IsActionBuiltin != value)
                {
                    if (value)
                    {
                        setAction(string.Empty, GMenuItemActionType.MIAT_BuiltIn);
                    }
                    OnPropertyChanged("IsActionBuiltin");
                }
            }
        }
        
        public bool IsActionJSLFile
        {
            get
            {                
                int retVal = 0;
                unsafe
                {
                    if ((ItemCount == 1) && IsCommand && (GMenuItem.GetActionType(MyItem) == GMenuItemActionType.MIAT_JSLFile))
                    {
                        retVal = 1;
                    }                    
                }
                GC.KeepAlive(this);
                return (retVal != 0);
            }

            set {
                if (IsActionJSLFile != value)
                {
                    if (value)
                    {
                        // Switching to a JSL file action clears the action text, and the addin
                        // controls are re-raised because they depend on IsActionJSLFile.
                        setAction(string.Empty, GMenuItemActionType.MIAT_JSLFile);
                    }
                    OnPropertyChanged("IsActionJSLFile");
                    OnPropertyChanged("IsActionUsesAddinEnabled");
                    OnPropertyChanged("IsActionSelectedAddinEnabled");
                }
            }
        }
        
        public bool IsActionEmbeddedJSL
        {
            get
            {
                int retVal = 0;
                unsafe
                {
                    if ((ItemCount == 1) && IsCommand && (GMenuItem.GetActionType(MyItem) == GMenuItemActionType.MIAT_JSLText))
                    {
                        retVal = 1;
                    }
                }
                GC.KeepAlive(this);
                return (retVal != 0);
            }

            set {
                if (IsActionEmbeddedJSL != value)
                {
                    if (value)
                    {
                        setAction(string.Empty, GMenuItemActionType.MIAT_JSLText);
                    }
                    OnPropertyChanged("IsActionEmbeddedJSL");
                }
            }
        }
        
        public bool IsActionUsesAddinEnabled
        {
                get
                {
                // Enabled for a JSL file action only when at least one addin exists;
                // IsActionSelectedAddinEnabled additionally requires ActionUsesAddinHome.
                int retVal = ((IsActionJSLFile == true) && (Addins.Count > 0) ? 1 : 0);
                GC.KeepAlive(this);
                return (retVal != 0);
            }
        }

        public bool IsActionSelectedAddinEnabled
        {
            get
            {
                int retVal = ((IsActionUsesAddinEnabled == true) && (ActionUsesAddinHome == true) ? 1 : 0);
                return (retVal != 0);
            }
        }

        public bool ActionUsesAddinHome
        {
            get {
                return m_bActionUsesAddinHome;
            }
            set {
                m_bActionUsesAddinHome = value;
                OnPropertyChanged("ActionUsesAddinHome");
                OnPropertyChanged("IsActionSelectedAddinEnabled");
            }
        }

        public bool IsActionUsesLocalNamesEnabled
        {
            get
            {
                // Enabled for JSL file and embedded JSL actions; disabled for a built-in action or
                // when there is no single selected command.
                int retVal = ((IsActionJSLFile == false) && (IsActionEmbeddedJSL == false) ? 0 : 1);
                return (retVal != 0);
            }
        }

        public bool ActionUsesLocalNames {
            get {
                int retVal = 0;
                unsafe
                {
                    // Reads EffectiveUsesLocalNames from the single selected command, so zero or
                    // several items read as false.
                    if ((ItemCount == 1) && IsCommand && MyItem->EffectiveUsesLocalNames)
                    {
                        retVal = 1;
                    }
                }
                GC.KeepAlive(this);
                return (retVal != 0);
            }

            set {
                if (ActionUsesLocalNames != value)
                {
                    // An item whose source is the menu editor gets the flag written straight onto
                    // it; any other item records it in its customization and is flagged as
                    // customized.
                    if (IsSourceMenuEditor)
                    {
                        unsafe
                        {
                            MyItem->UsesLocalNames = value;
                        }
                    }
                    else
                    {
                        unsafe
                        {
                            MyItem->GetCustomization().SetUsesLocalNames(value);
                        }
                        m_Source.SelectedItems[0].onCustomized();
                    }
                    // In both branches the first selected item is marked dirty.
                    m_Source.SelectedItems[0].IsDirty = true;
                }
                // Raised even when the value did not change, so the binding re-reads the item's
                // effective value.
                OnPropertyChanged("ActionUsesLocalNames");
            }
        }
        
        public bool IsIconBuiltin
        {
            // The three icon flags come from isBitmapType with BST_BuiltIn, BST_File or BST_None,
            // and each setter follows the same pattern as the action flags.
            get { return isBitmapType(BitmapStrType.BST_BuiltIn); }

            set 
            {
                if (IsIconBuiltin != value)
                {
                    if (value)
                    {
                        setBitmap(string.Empty, BitmapStrType.BST_BuiltIn);
                    }
                    OnPropertyChanged("IsIconBuiltin");
                }
            }
        }

        public bool IsIconFile
        {
            get { return isBitmapType(BitmapStrType.BST_File); }
            set 
            {
                if (IsIconFile != value)
                {
                    if (value)
                    {
                        setBitmap(string.Empty, BitmapStrType.BST_File);
                    }

                    // The addin enable flags depend on IsIconFile, so they are raised together
                    // with it.
                    OnPropertyChanged("IsIconFile");
                    OnPropertyChanged("IsIconUsesAddinEnabled");
                    OnPropertyChanged("IsIconSelectedAddinEnabled");
                }
            }
        }
        
        public bool IsIconNone
        {
            get { return isBitmapType(BitmapStrType.BST_None); }
            set 
            {
                if (IsIconNone != value)
                {
                    if (value)
                    {
                        setBitmap(string.Empty, BitmapStrType.BST_None);
                    }

                    OnPropertyChanged("IsIconNone");
                }
            }
        }

        public bool IsIconUsesAddinEnabled
        {
                get
                {
                // Enabled for a file icon only when at least one addin exists;
                // IsIconSelectedAddinEnabled additionally requires IconUsesAddinHome.
                int retVal = ((IsIconFile == true) && (Addins.Count > 0) ? 1 : 0);
                GC.KeepAlive(this);
                return (retVal != 0);
                }
        }
        
        public bool IsIconSelectedAddinEnabled
        {
            get
            {
                int retVal = ((IsIconUsesAddinEnabled == true) && (IconUsesAddinHome == true) ? 1 : 0);
                return (retVal != 0);
            }
        }

        public bool IconUsesAddinHome
        {
            get {
                
                return m_bIconUsesAddinHome;
            }
            set {
                m_bIconUsesAddinHome = value;
                OnPropertyChanged("IconUsesAddinHome");
                OnPropertyChanged("IsIconSelectedAddinEnabled");
            }
        }

        public BitmapSource IconPreviewSource
        {
            get {
                BitmapSource retVal = null;
                // No preview is shown for an empty or multiple selection.
                if (ItemCount == 1)
                {
                    retVal = FirstViewModel.IconBitmapSource;
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        public unsafe Brush CapLocBtnBorderBrush
        {
            get {
                Brush retVal = null;
                // A green border marks a caption that has translations, and null leaves the
                // default border; the && means MyItem is dereferenced only after ItemCount == 1.
                if ((ItemCount == 1) && MyItem->GetCaptionTranslations() != null)
                {
                    retVal = Brushes.MediumSeaGreen;
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        public Thickness CapLocBtnBorderThickness
        {
            get {
                // Constant 2.0 border width, used whether or not translations exist.
                Thickness retVal = new Thickness(2.0);
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        public unsafe Brush TipLocBtnBorderBrush
        {
            get {
                Brush retVal = null;
                if ((ItemCount == 1) && MyItem->GetToolTipTranslations() != null)
                {
                    retVal = Brushes.MediumSeaGreen;
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        public Thickness TipLocBtnBorderThickness
        {
            get {
                Thickness retVal = new Thickness(2.0);
                GC.KeepAlive(this);
                return retVal;
            }
        }
        
        public string ActionSelectedAddin
        {
            get {

                // The getter stores the fallback in the field, so the first read while addins
                // exist fixes the selection to m_AddinList[0] until it is set.
                if (Addins.Count > 0)
                {
                    if (m_ActionSelectedAddin == null || m_ActionSelectedAddin.Length == 0)
                    {
                        m_ActionSelectedAddin = m_AddinList[0];
                    }
                }
                GC.KeepAlive(this);
                return m_ActionSelectedAddin;
                }
            set {
                m_ActionSelectedAddin = value;
                OnPropertyChanged("ActionSelectedAddin");
        }
        }

        public string IconSelectedAddin
        {
            get
            {
                if (Addins.Count > 0)
                {
                    if (m_IconSelectedAddin == null || m_IconSelectedAddin.Length == 0)
                    {
                        m_IconSelectedAddin = m_AddinList[0];
                    }
                }
                GC.KeepAlive(this);
                return m_IconSelectedAddin;
            }
            set
            {
                m_IconSelectedAddin = value;
                OnPropertyChanged("IconSelectedAddin");
            }
        }
        
        public Visibility InternalNameVis
        {
            get
            {
                // Visible with no selection or a single non-separator; collapsed for a single
                // separator or any multi-selection, for example visible at ItemCount 0 and
                // collapsed at ItemCount 2.
                return ((ItemCount != 0) && ((ItemCount != 1) || IsSep) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility CaptionVis
        {
            get
            {
                return ((ItemCount != 0) && ((ItemCount != 1) || IsSep) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility ActionGroupVis
        {
            get
            {
                // The action, icon and shortcut groups share one rule: visible with no selection
                // or a single command, otherwise collapsed.
                return ((ItemCount != 0) && ((ItemCount != 1) || !IsCommand) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility IconGroupVis
        {
            get
            {
                return ((ItemCount != 0) && ((ItemCount != 1) || !IsCommand) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility ShortcutGroupVis
        {
            get
            {
                return ((ItemCount != 0) && ((ItemCount != 1) || !IsCommand) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility TipVis
        {
            get
            {
                // Same rule as the command groups, but the tooltip is also collapsed when every
                // selected item is a toolbar item.
                return ((ItemCount != 0) && ((ItemCount != 1) || !IsCommand || IsToolbarItem) ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public Visibility RevertVis
        {
            get
            {
                bool retVal = false;
                unsafe
                {
                    if (ItemCount > 0)
                    {
                        // Starts true and turns false at the first item that is not customizable
                        // or was not customized originally; an empty selection stays false and
                        // collapses the button.
                        retVal = true;
                        foreach (MenuItemViewModel itemVM in m_Source.SelectedItems)
                        {
                            if ((itemVM.PortableItem->IsCustomizable == true) && (itemVM.WasCustomizedOrig == true))
                            {
                                continue;
                            }
                            retVal = false;
                            break;
                        }
            }
                }
                GC.KeepAlive(this);
                return (retVal == false ? Visibility.Collapsed : Visibility.Visible);                
            }
        }


        /* ================================================================== */
        /* methods
         */
        public void onActionJSLFileLostFocus(object sender, EventArgs e)
        {
            string path = null;
            // When addin home is on and both the addin and the path are non-empty, a relative path
            // is rewritten with the addin prefix and written back through JSLFile, which also
            // reapplies the JSL file action to every selected item.
            if ((ActionUsesAddinHome == true) && ActionSelectedAddin.Length > 0 && JSLFile.Length > 0)
            {
                path = JSLFile;
                if (postProcessFilePath(ref path, ActionSelectedAddin))
                {
                    JSLFile = path;
                }
            }
        }

        public void onIconFileLostFocus(object sender, EventArgs e)
        {
            string path = null;
            // Icon counterpart of onActionJSLFileLostFocus; writing back through IconFile sets the
            // bitmap type to BST_File again.
            if ((IconUsesAddinHome == true) && IconSelectedAddin.Length > 0 && IconFile.Length > 0)
            {
                path = IconFile;
                if (postProcessFilePath(ref path, IconSelectedAddin))
                {
                    IconFile = path;
                }
            }
        }

        /* ================================================================== */
        /* binders
         */
        public ELRORIAKeyGestureBase SelectedCurrentShortcut
        {
            get {
                
                return m_SelectedCurrentShortcut;
                }
            set {
                m_SelectedCurrentShortcut = value;
            }
        }

        public ELRORIAKeyGestureBase NewShortcut
        {
            get {
                
                return m_NewShortcut;
                }
            set {
                // Raises the two properties that depend on the typed gesture; clearNewShortcut
                // relies on this when it sets null.
                m_NewShortcut = value;
                OnPropertyChanged("IsReservedShortcut");
                OnPropertyChanged("CurrentlyAssignedTo");
                }
        }

        public bool CanChangeShortcut
        {
            get
            {
                bool retVal = false;
                unsafe
                {
                    // Shortcut editing is refused for six fixed command IDs and for anything but a
                    // single selection; ItemCount is tested first, so MyItem is never dereferenced
                    // for zero or several items.
                    if (ItemCount == 1 && (MyItem->CommandID != 30149) && (MyItem->CommandID != 30150) &&                        
                        (MyItem->CommandID != 30151) && (MyItem->CommandID != 30152) &&
                        (MyItem->CommandID != 30156) && (MyItem->CommandID != 30160))
                    {
                        retVal = true;
                    }
                }                
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public bool IsReservedShortcut
        {
            get
            {
                bool retVal = false;

                if (ItemCount == 1 && NewShortcut != null)
                {
                    ELRORIAKeyGestureBase gesture = NewShortcut;
                    // The gesture's modifier flags and key go to
                    // Module1.IsClipboardOrEditShortcut, and a true result keeps
                    // AssignShortcutCommand disabled.
                    retVal = Module1.IsClipboardOrEditShortcut(gesture.HasCtrl, gesture.HasAlt, gesture.HasShift, gesture.Key);
                }
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public bool IsCustomCommand
        {
            get
            {
                int retVal = 0;
                unsafe
                {
                    // True only for a single item whose Source is MISRC_Adjunct.
                    retVal = (ItemCount == 1 && MyItem->Source == EMenuItemSource.MISRC_Adjunct ? 1 : 0);
                }
                GC.KeepAlive(this);
                return (retVal != 0);
            }
        }

        public Nullable<bool> IsItemHidden
        {
            get
            {
                int index = 0;
                Nullable<bool> retVal = null;
                // Tri-state result: null when nothing is selected or the items disagree, otherwise
                // the shared value. For example, flags true, true, false give null at the third
                // item.
                if (ItemCount > 0)
                {
                    if (ItemCount == 1)
                    {
                        retVal = FirstViewModel.IsItemHidden;
                    }
                    else if (ItemCount > 1)
                    {
                        bool bFirst = FirstViewModel.IsItemHidden;
                        retVal = bFirst;
                        for (index = 1; index < ItemCount; index++)
                        {
                            if (m_Source.SelectedItems[index].IsItemHidden != bFirst)
                            {
                                retVal = null;
                                break;
                            }
                        }
                    }
                }
                GC.KeepAlive(this);
                return retVal;
            }

            set
            {
                // A null write is ignored; true or false is applied to every selected item.
                if (value != null && ItemCount > 0)
                {
                    for (int i = 0; i < ItemCount; i++)
                    {
                        m_Source.SelectedItems[i].IsItemHidden = (bool)value;
                    }
                    OnPropertyChanged("IsItemHidden");
                    onItemSetCustomized();
                }
            }
        }
        
        public ICommand ActionBrowseCommand
        {
            get {
                // Created on first read and reused afterwards, with canExecuteActionBrowse as its
                // can-execute predicate.
                if (m_ActionBrowseCommand == null)
                {
                    m_ActionBrowseCommand = new RelayCommand(executeActionBrowse, canExecuteActionBrowse);
            }
                return m_ActionBrowseCommand;
        }
        }

        public ICommand IconBrowseCommand
        {
            get {
                if (m_IconBrowseCommand == null)
                {
                    m_IconBrowseCommand = new RelayCommand(executeIconBrowse, canExecuteIconBrowse);
        }
                return m_IconBrowseCommand;
            }
        }

        public ICommand RevertCommand
        {
            get {
                if (m_RevertCommand == null)
                {
                    // No can-execute predicate is passed for revert, reset or the two language
                    // commands, unlike the browse and shortcut commands.
                    m_RevertCommand = new RelayCommand(executeRevert);
                }
                return m_RevertCommand;
            }
        }

        public ICommand ResetCommand
        {
            get {
                if (m_ResetCommand == null)
                {
                    m_ResetCommand = new RelayCommand(executeReset);
                }
                return m_ResetCommand;
            }
        }

        
        public ICommand CaptionLanguageCommand
        {
            get {
                if (m_CaptionLanguageCommand == null)
                {
                    m_CaptionLanguageCommand = new RelayCommand(executeCaptionLanguage);
                }
                return m_CaptionLanguageCommand;
            }
        }

        public ICommand ToolTipLanguageCommand
        {
            get {
                if (m_ToolTipLanguageCommand == null)
                {
                    m_ToolTipLanguageCommand = new RelayCommand(executeToolTipLanguage);
                }
                return m_ToolTipLanguageCommand;
        }
        }

        public ICommand RemoveShortcutCommand
        {
            get {
                if (m_RemoveShortcutCommand == null)
                {
                    m_RemoveShortcutCommand = new RelayCommand(executeRemoveShortcut, canExecuteRemoveShortcut);
                }
                return m_RemoveShortcutCommand;
            }
        }

        public ICommand AssignShortcutCommand
        {
            get {
                if (m_AssignShortcutCommand == null)
                {
                    m_AssignShortcutCommand = new RelayCommand(executeAssignShortcut, canExecuteAssignShortcut);
                }
                return m_AssignShortcutCommand;
        }
        }

        /* ================================================================== */
        /* inherited methods
         */
        public sealed override void OnActionButtonChecked(int buttonID)
        {
            // Buttons 1, 2 and 3 map to built-in, JSL file and embedded JSL, and any other ID is
            // ignored; only the setter given true changes the items, and it resets the action text
            // to an empty string.
            if (buttonID == 1)
            {
                IsActionBuiltin = true;
                IsActionJSLFile = false;
                IsActionEmbeddedJSL = false;
            }
            else if (buttonID == 2)
            {
                IsActionBuiltin = false;
                IsActionJSLFile = true;
                IsActionEmbeddedJSL = false;
            }
            else if (buttonID == 3)
            {
                IsActionBuiltin = false;
                IsActionJSLFile = false;
                IsActionEmbeddedJSL = true;
            }
        }

        public sealed override void OnIconButtonChecked(int buttonID)
        {
            // Buttons 1, 2 and 3 map to no icon, built-in icon and file icon; as with actions,
            // only the true setter calls setBitmap.
            if (buttonID == 1)
            {
                IsIconNone = true;
                IsIconBuiltin = false;
                IsIconFile = false;
            }
            else if (buttonID == 2)
            {
                IsIconNone = false;
                IsIconBuiltin = true;
                IsIconFile = false;
            }
            else if (buttonID == 3)
            {
                IsIconNone = false;
                IsIconBuiltin = false;
                IsIconFile = true;
            }
        }

        protected sealed override void Dispose(bool disposing)
        {
            // Managed disposal releases the commands first, and the finally makes sure
            // base.Dispose(true) still runs if a command's Dispose throws; the finalizer path
            // skips the commands, since other managed objects must not be touched there.
            if (disposing)
            {
                try
                {
                    // 1. dispose the "noninherited" members
                    disposeCommands();
                }
                finally
                {
                    // 2. dispose the base class members
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void disposeCommands()
        {
            {
                // Each block uses as IDisposable, which yields null for a command that was never
                // created and also for one that does not implement IDisposable, so both cases are
                // skipped.
                IDisposable rcmd = m_ResetCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            {
                IDisposable rcmd = m_RevertCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            {
                IDisposable rcmd = m_ActionBrowseCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            {
                IDisposable rcmd = m_IconBrowseCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            {
                IDisposable rcmd = m_CaptionLanguageCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            {
                IDisposable rcmd = m_ToolTipLanguageCommand as IDisposable;
                if (rcmd != null)
                {
                    rcmd.Dispose();
                }
            }
            GC.KeepAlive(this);
        }
        #endregion

    }
}
