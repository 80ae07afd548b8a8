/*
 * Builds a modal WPF dialog entirely in code and uses itself as the window's DataContext, so every
 * control binds by property name to a property here that reads or writes the native
 * MenuEditorContext behind m_Context. The five radio buttons select the context type; setting a
 * type to true may reset the baseline flags and then re-raises notifications for every property,
 * so the enabled state of the combo box, file box and baseline check boxes follows the new type.
 * ShowDialog blocks until the window closes and reports whether OK was pressed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed unsafe class MenuEditorChangeContextDialog : ViewModelBase
    {
        /// <summary>
        /// Each name must match its property exactly, because it serves both as the binding path
        /// given to SetBinding and as the name raised by OnPropertyChanged; a mismatch leaves the
        /// bound control stale.
        /// </summary>
        public static String PROP_ISCURRENTUSERTYPE = "IsCurrentUserType";
        public static String PROP_ISALLUSERSTYPE = "IsAllUsersType";
        public static String PROP_ISADDINTYPE = "IsAddinType";
        public static String PROP_SELECTEDADDIN = "SelectedAddin";
        public static String PROP_ISOTHERTYPE = "IsOtherType";
        public static String PROP_OTHERFILE = "OtherFile";
        public static String PROP_ISNEWTYPE = "IsNewType";
        public static String PROP_BASELINEALLUSERS = "BaselineAllUsers";
        public static String PROP_BASELINEALLUSERSENABLED = "BaselineAllUsersEnabled";
        public static String PROP_BASELINEADDINS = "BaselineAddins";
        public static String PROP_BASELINEADDINSENABLED = "BaselineAddinsEnabled";
        public static String PROP_BASELINECURRENTUSER = "BaselineCurrentUser";
        public static String PROP_BASELINECURRENTUSERENABLED = "BaselineCurrentUserEnabled";

        private Window m_Dialog;             // WPF Dialog
        /// <summary>
        /// Raises every property name, because the ...Enabled properties have no setters and depend
        /// only on the context type, so after a type change this is the only way their controls
        /// learn the new state.
        /// </summary>
        private void notifyAllPropsChanged()
        {
            OnPropertyChanged(PROP_ISCURRENTUSERTYPE);
            OnPropertyChanged(PROP_ISALLUSERSTYPE);
            OnPropertyChanged(PROP_ISADDINTYPE);
            OnPropertyChanged(PROP_SELECTEDADDIN);
            OnPropertyChanged(PROP_ISOTHERTYPE);
            OnPropertyChanged(PROP_OTHERFILE);
            OnPropertyChanged(PROP_ISNEWTYPE);
            OnPropertyChanged(PROP_BASELINEALLUSERS);
            OnPropertyChanged(PROP_BASELINEALLUSERSENABLED);
            OnPropertyChanged(PROP_BASELINEADDINS);
            OnPropertyChanged(PROP_BASELINEADDINSENABLED);
            OnPropertyChanged(PROP_BASELINECURRENTUSER);
            OnPropertyChanged(PROP_BASELINECURRENTUSERENABLED);
        }
        /// <summary>
        /// Native context supplied by the caller and never freed here; every property dereferences
        /// it, so it must stay valid for as long as the dialog or its bindings can be used.
        /// </summary>
        private MenuEditorContext* m_Context;

        private System.Windows.Controls.RadioButton m_rbCurrentUser;
        private System.Windows.Controls.RadioButton m_rbAllUsers;
        private System.Windows.Controls.RadioButton m_rbELRORIAAddin;
        private System.Windows.Controls.ComboBox m_comboELRORIAAddin;
        private System.Windows.Controls.RadioButton m_rbOtherFile;
        private System.Windows.Controls.TextBox m_editOtherFile;
        private System.Windows.Controls.Button m_btnBrowseOther;
        private System.Windows.Controls.RadioButton m_rbNew;
        private System.Windows.Controls.CheckBox m_cbELRORIABuiltins;
        private System.Windows.Controls.CheckBox m_cbAllUsers;
        private System.Windows.Controls.CheckBox m_cbELRORIAAddins;
        private System.Windows.Controls.CheckBox m_cbCurrentUser;
        private System.Windows.Controls.Button m_btnOK;
        private System.Windows.Controls.Button m_btnCancel;
        private System.Windows.Controls.Button m_btnHelp;

        /// <summary>
        /// Read once in the constructor and handed to the add-in combo box as its ItemsSource.
        /// </summary>
        private List<String> m_AddinList;

        /// <summary>
        /// Builds the dialog over context, which the caller owns: the context type radio buttons
        /// with the add-in list and the other file, and the baselines the context builds on.
        /// </summary>
        public MenuEditorChangeContextDialog(MenuEditorContext* context, Window owner)
        {
            m_Context = context;
            m_AddinList = MenuEditorContext.getAddins();

            // All radio buttons share one group name, so checking one unchecks the rest; the
            // unchecked buttons push false into their type setters, which ignore it, so only the
            // newly checked type changes the context.
            m_rbCurrentUser = newRadio("Current user's menus and toolbars", PROP_ISCURRENTUSERTYPE);
            m_rbAllUsers = newRadio("All users' menus and toolbars", PROP_ISALLUSERSTYPE);
            m_rbELRORIAAddin = newRadio("An add-in's menus and toolbars", PROP_ISADDINTYPE);
            m_comboELRORIAAddin = new System.Windows.Controls.ComboBox { ItemsSource = m_AddinList, Margin = new Thickness(20, 2, 2, 2) };
            // SelectedItem binds two-way by default, so choosing an add-in writes its name into
            // the context through SelectedAddin.
            m_comboELRORIAAddin.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, PROP_SELECTEDADDIN);
            // The combo box, and below it the file box and Browse button, are enabled only while
            // their own radio button's type is current.
            m_comboELRORIAAddin.SetBinding(UIElement.IsEnabledProperty, PROP_ISADDINTYPE);
            m_rbOtherFile = newRadio("Another file", PROP_ISOTHERTYPE);
            m_editOtherFile = new System.Windows.Controls.TextBox { Width = 260 };
            m_editOtherFile.SetBinding(System.Windows.Controls.TextBox.TextProperty, PROP_OTHERFILE);
            m_editOtherFile.SetBinding(UIElement.IsEnabledProperty, PROP_ISOTHERTYPE);
            m_btnBrowseOther = newButton("Browse...");
            m_btnBrowseOther.SetBinding(UIElement.IsEnabledProperty, PROP_ISOTHERTYPE);
            // Browse writes OtherFile only when the file dialog returns true; cancelling leaves
            // the earlier path, and the setter's notification updates the text box.
            m_btnBrowseOther.Click += (sender, e) =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Menu and toolbar files (*.xml)|*.xml|All files (*.*)|*.*" };
                if (dialog.ShowDialog(m_Dialog) == true)
                    OtherFile = dialog.FileName;
            };
            m_rbNew = newRadio("A new file", PROP_ISNEWTYPE);
            // Checked, disabled and not bound to the context, so it never changes any baseline
            // flag.
            m_cbELRORIABuiltins = new System.Windows.Controls.CheckBox { Content = "ELRORIA's built-in menus", IsChecked = true, IsEnabled = false, Margin = new Thickness(2) };
            m_cbAllUsers = newCheck("All users' customizations", PROP_BASELINEALLUSERS, PROP_BASELINEALLUSERSENABLED);
            m_cbELRORIAAddins = newCheck("Add-ins' menus", PROP_BASELINEADDINS, PROP_BASELINEADDINSENABLED);
            m_cbCurrentUser = newCheck("Current user's customizations", PROP_BASELINECURRENTUSER, PROP_BASELINECURRENTUSERENABLED);
            m_btnOK = newButton("OK");
            m_btnOK.IsDefault = true;
            // Setting DialogResult closes the modal window, and ShowDialog then returns true.
            m_btnOK.Click += (sender, e) => m_Dialog.DialogResult = true;
            m_btnCancel = newButton("Cancel");
            // IsCancel lets Escape or this button close the window with DialogResult false.
            m_btnCancel.IsCancel = true;
            m_btnHelp = newButton("Help");

            // The file box and Browse button share one row, indented 20 like the combo box, under
            // their radio button.
            var otherFile = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, Margin = new Thickness(20, 2, 2, 2) };
            otherFile.Children.Add(m_editOtherFile);
            otherFile.Children.Add(m_btnBrowseOther);
            var edit = new System.Windows.Controls.StackPanel();
            foreach (UIElement element in new UIElement[] { m_rbCurrentUser, m_rbAllUsers, m_rbELRORIAAddin, m_comboELRORIAAddin, m_rbOtherFile, otherFile, m_rbNew })
                edit.Children.Add(element);
            var baselines = new System.Windows.Controls.StackPanel();
            foreach (UIElement element in new UIElement[] { m_cbELRORIABuiltins, m_cbAllUsers, m_cbELRORIAAddins, m_cbCurrentUser })
                baselines.Children.Add(element);
            var buttons = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(m_btnOK);
            buttons.Children.Add(m_btnCancel);
            buttons.Children.Add(m_btnHelp);
            var content = new System.Windows.Controls.StackPanel { Margin = new Thickness(8) };
            // Type choices first, then the baselines, then the buttons aligned to the right.
            content.Children.Add(new System.Windows.Controls.GroupBox { Header = "Edit", Content = edit });
            content.Children.Add(new System.Windows.Controls.GroupBox { Header = "Starting from", Content = baselines });
            content.Children.Add(buttons);

            // Created last, after every control and binding exists; passing this as DataContext
            // makes all the string paths above resolve against this object's properties.
            m_Dialog = newDialog("Change Menus and Toolbars to Edit", owner, content, this);
        }

        /// <summary>A fixed-size dialog over owner showing content bound to viewModel (also the translations dialog).</summary>
        internal static Window newDialog(String title, Window owner, UIElement content, Object viewModel)
        {
            // Returned unshown, so the caller decides when to show it; SizeToContent with NoResize
            // fixes the size to what the content measures.
            return new Window
            {
                Title = title,
                Owner = owner,
                Content = content,
                DataContext = viewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
            };
        }

        /// <summary>
        /// IsChecked binds two-way by default, so clicking the button calls the named Is...Type
        /// setter with true.
        /// </summary>
        private static System.Windows.Controls.RadioButton newRadio(String text, String typeProperty)
        {
            var radio = new System.Windows.Controls.RadioButton { Content = text, GroupName = "ContextType", Margin = new Thickness(2) };
            radio.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, typeProperty);
            return radio;
        }

        /// <summary>
        /// IsChecked goes to a baseline flag and IsEnabled to the matching ...Enabled property,
        /// which is read-only, so that second binding only flows from this object to the control.
        /// </summary>
        private static System.Windows.Controls.CheckBox newCheck(String text, String property, String enabledProperty)
        {
            var check = new System.Windows.Controls.CheckBox { Content = text, Margin = new Thickness(2) };
            check.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, property);
            check.SetBinding(UIElement.IsEnabledProperty, enabledProperty);
            return check;
        }

        internal static System.Windows.Controls.Button newButton(String text)
        {
            // Shared look for the dialog buttons: margin 4 and horizontal padding 12.
            return new System.Windows.Controls.Button { Content = text, Margin = new Thickness(4), Padding = new Thickness(12, 2, 12, 2) };
        }

        /// <summary>The add-in the context edits; kept in the context.</summary>
        public String SelectedAddin
        {
            get
            {
                // true asks the context for the add-in path and false, in OtherFile, for the other
                // file's path; each setter passes the same flag to setPath.
                String retVal = m_Context->getPath(true);
                // KeepAlive keeps this object reachable until the native read has returned, the
                // same pattern the other getters follow.
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                m_Context->setPath(true, value);
                OnPropertyChanged(PROP_SELECTEDADDIN);
            }
        }

        /// <summary>The file the context edits; kept in the context.</summary>
        public String OtherFile
        {
            get
            {
                String retVal = m_Context->getPath(false);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                m_Context->setPath(false, value);
                OnPropertyChanged(PROP_OTHERFILE);
            }
        }

        /// <summary>
        /// Blocks while the modal window runs; a null DialogResult counts as false.
        /// </summary>
        public System.Boolean ShowDialog()
        {
            Boolean retOK = false;
            // ShowDialog's own return value is discarded and DialogResult is read afterwards
            // instead.
            _ = m_Dialog.ShowDialog();
            if (m_Dialog.DialogResult != null)
                retOK = (System.Boolean)m_Dialog.DialogResult;
            GC.KeepAlive(this);
            return retOK;
        }

        /// <summary>
        /// The getter compares the context type; the setter acts only on true, then turns the
        /// all-users and add-ins baselines on and the current-user baseline off.
        /// </summary>
        public Boolean IsCurrentUserType
        {
            get
            { Boolean retVal = (m_Context->type ==
                    MenuEditorContext.EContextType.kCurrentUser);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.EContextType ctp =
                        MenuEditorContext.EContextType.kCurrentUser;
                    // The type is written before the baselines and notifications so the ...Enabled
                    // getters, read during notifyAllPropsChanged, already see the new type.
                    m_Context->type = ctp;
                    // Each baseline setter raises its own notification; notifyAllPropsChanged then
                    // raises them again together with the rest.
                    BaselineAllUsers = true;
                    BaselineAddins = true;
                    BaselineCurrentUser = false;
                    notifyAllPropsChanged();
                }
            }
        }

        /// <summary>
        /// All users: clears all three baseline flags; with this type the add-ins and current-user
        /// check boxes are disabled, while the all-users one stays enabled.
        /// </summary>
        public Boolean IsAllUsersType
        {
            get
            { Boolean retVal = (m_Context->type ==
                    MenuEditorContext.EContextType.kAllUsers);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.EContextType ctp =
                        MenuEditorContext.EContextType.kAllUsers;
                    m_Context->type = ctp;
                    BaselineAllUsers = false;
                    BaselineAddins = false;
                    BaselineCurrentUser = false;
                    notifyAllPropsChanged();
                }
            }
        }

        /// <summary>
        /// Add-in: clears the three flags too, but all three baseline check boxes stay enabled, so
        /// the user can turn them back on.
        /// </summary>
        public Boolean IsAddinType
        {
            get
            { Boolean retVal = (m_Context->type ==
                    MenuEditorContext.EContextType.kAddin);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.EContextType ctp =
                        MenuEditorContext.EContextType.kAddin;
                    m_Context->type = ctp;
                    BaselineAllUsers = false;
                    BaselineAddins = false;
                    BaselineCurrentUser = false;
                    notifyAllPropsChanged();
                }
            }
        }

        /// <summary>
        /// Other file: leaves the baseline flags as they were; all three baseline check boxes
        /// become disabled, so the flags show but cannot be changed.
        /// </summary>
        public Boolean IsOtherType
        {
            get
            { Boolean retVal = (m_Context->type ==
                    MenuEditorContext.EContextType.kOtherFile);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.EContextType ctp =
                        MenuEditorContext.EContextType.kOtherFile;
                    m_Context->type = ctp;
                    notifyAllPropsChanged();
                }
            }
        }

        /// <summary>
        /// New file: like other file, the flags are kept and the baseline check boxes are disabled.
        /// </summary>
        public Boolean IsNewType
        {
            get
            { Boolean retVal = (m_Context->type ==
                    MenuEditorContext.EContextType.kNewFile);
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.EContextType ctp =
                        MenuEditorContext.EContextType.kNewFile;
                    m_Context->type = ctp;
                    notifyAllPropsChanged();
                }
            }
        }

        /// <summary>
        /// Reads one bit of the context's baseline mask; the setter sets or clears only that bit
        /// through the static helpers, leaving the other bits untouched.
        /// </summary>
        public Boolean BaselineAllUsers
        {
            get
            {
                Boolean retVal =
                    (m_Context->baseline & MenuEditorContext.EBaseline.kBase_AllUsers) == MenuEditorContext.EBaseline.kBase_AllUsers;
                GC.KeepAlive(this);
                return retVal;
            }
            set
            { if (value)
                MenuEditorContext.setBaseline(m_Context, MenuEditorContext.EBaseline.kBase_AllUsers);
              else
                MenuEditorContext.clearBaseline(m_Context, MenuEditorContext.EBaseline.kBase_AllUsers);
              OnPropertyChanged(PROP_BASELINEALLUSERS);
            }
        }

        /// <summary>
        /// False for other and new files; true for current user, all users and add-in.
        /// </summary>
        public Boolean BaselineAllUsersEnabled
        {
            get
            { Boolean retVal =
                m_Context->type != MenuEditorContext.EContextType.kOtherFile &&
                m_Context->type != MenuEditorContext.EContextType.kNewFile;
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public Boolean BaselineAddins
        {
            get
            { Boolean retVal =
                    (m_Context->baseline & MenuEditorContext.EBaseline.kBase_ELRORIAAddins) == MenuEditorContext.EBaseline.kBase_ELRORIAAddins;
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                    MenuEditorContext.setBaseline(m_Context, MenuEditorContext.EBaseline.kBase_ELRORIAAddins);
                else
                    MenuEditorContext.clearBaseline(m_Context, MenuEditorContext.EBaseline.kBase_ELRORIAAddins);
                OnPropertyChanged(PROP_BASELINEADDINS);
            }
        }

        /// <summary>
        /// Of the five types, true only for current user and add-in.
        /// </summary>
        public Boolean BaselineAddinsEnabled
        {
            get
            {
                Boolean retVal =
                (m_Context->type != MenuEditorContext.EContextType.kOtherFile &&
                m_Context->type != MenuEditorContext.EContextType.kAllUsers &&
                m_Context->type != MenuEditorContext.EContextType.kNewFile);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        public Boolean BaselineCurrentUser
        {
            get
            { Boolean retVal =
                    (m_Context->baseline & MenuEditorContext.EBaseline.kBase_CurrUser) == MenuEditorContext.EBaseline.kBase_CurrUser;
                GC.KeepAlive(this);
                return retVal;
            }
            set
            {
                if (value)
                {
                    MenuEditorContext.setBaseline(m_Context, MenuEditorContext.EBaseline.kBase_CurrUser);
                }
                else
                {
                    MenuEditorContext.clearBaseline(m_Context, MenuEditorContext.EBaseline.kBase_CurrUser);
                }
                OnPropertyChanged(PROP_BASELINECURRENTUSER);
            }
        }

        /// <summary>
        /// Same rule as BaselineAddinsEnabled: enabled only for current user and add-in.
        /// </summary>
        public Boolean BaselineCurrentUserEnabled
        {
            get
            { Boolean retVal =
                    (m_Context->type != MenuEditorContext.EContextType.kOtherFile && m_Context->type != MenuEditorContext.EContextType.kAllUsers && m_Context->type != MenuEditorContext.EContextType.kNewFile);
                GC.KeepAlive(this);
                return retVal;
            }
        }

        private void releaseResources()
        {
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected sealed override void Dispose(Boolean disposing)
        {
            // When disposing, releaseResources runs and base.Dispose(true) follows in a finally,
            // so it runs even if release throws; otherwise only base.Dispose(false) runs.
            if (disposing)
                try
                {
                    releaseResources();
                }
                finally
                { base.Dispose(true); }
            else
                base.Dispose(false);
        }
    }
}
