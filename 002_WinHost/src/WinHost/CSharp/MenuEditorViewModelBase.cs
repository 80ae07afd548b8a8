/*
 * Base for menu editor view models that remembers where the editor dialog was and how large it
 * was. The values are kept in a per-user registry key whose path the derived class supplies. The
 * constructor reads the saved values, the dialog reads and updates WindowStartupLocation,
 * DialogPosition and DialogSize while it is open, and OnDialogClosed writes them back. Every
 * member throws ObjectDisposedException once the inherited Disposed flag is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace WinHost.CSharp
{
    public abstract class MenuEditorViewModelBase: ViewModelBase
    {
        #region Public data
        public const String PROP_TOPLEVELITEMS             = "TopLevelItems";
        public const String PROP_SELECTEDITEMS             = "SelectedItems";
        public const String PROP_CONTEXT                   = "Context";
        public const String PROP_CURRENTCUSTDESCRIPTION    = "CurrentCustDescription";
        public const String PROP_CUSTDESCTIP               = "CustDescTip";
        public const String PROP_ISDIRTY                   = "IsDirty";
        public const String PROP_CLOSECANCELBUTTONTEXT     = "CloseCancelButtonText";
        #endregion Public data

        #region Public Methods
        public abstract void OnTreeSelectedItemsChanged(ObservableCollection<object> selectedItems);
        public abstract void OnTreeContextMenuOpening(object sender, ContextMenuEventArgs e);
        public abstract void OnHighContrastChanged();
        public abstract MenuItemSetViewModelBase ItemSetViewModel {get;}
        #endregion

        /// <summary>
        /// Settings load here, before a derived constructor body runs, so a derived class can
        /// already read DialogPosition and DialogSize in its own constructor.
        /// </summary>
        protected MenuEditorViewModelBase(string settingsRegistryPath)
        {
            m_SettingsRegistryPath = settingsRegistryPath;
            LoadDialogSettings();
        }
        #region Public properties
        public WindowStartupLocation WindowStartupLocation
        {
            get
            {
                if (Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                // int.MinValue in either coordinate marks a position that was never saved, set by
                // the field initializer or by a missing registry value. The double -2147483648
                // casts exactly to int.MinValue. With a saved Left of 200 but no Top, Y stays at
                // that marker and the dialog is centred.
                if ((int)m_DialogPosition.X == int.MinValue || (int)m_DialogPosition.Y == int.MinValue)
                {
                    return WindowStartupLocation.CenterScreen;
                }
                return WindowStartupLocation.Manual;
            }
        }
        /// <summary>
        /// A width or height of 0 means no saved size, and only positive values are written back.
        /// </summary>
        public Size DialogSize
        {
            get
            {
                if (Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return m_DialogSize;
            }
            set
            {
                if (Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                m_DialogSize = value;
            }
        }
        public Point DialogPosition
        {
            get
            {
                if (Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return m_DialogPosition;
            }
            set
            {
                if (Disposed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                m_DialogPosition = value;
            }
        }
        #endregion

        #region NonPublic methods
        protected void LoadDialogSettings()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            // The key is opened read-only. When the key is absent, the fields keep their initial
            // values. When it exists, each missing value takes its default: int.MinValue for Left
            // and Top, 0 for Width and Height.
            using (Microsoft.Win32.RegistryKey settingsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(m_SettingsRegistryPath, false))
            {
                if (settingsKey != null)
                {
                    m_DialogPosition.X = ((int)settingsKey.GetValue("Left", int.MinValue));
                    m_DialogPosition.Y = ((int)settingsKey.GetValue("Top", int.MinValue));
                    m_DialogSize.Width = ((int)settingsKey.GetValue("Width", 0));
                    m_DialogSize.Height = ((int)settingsKey.GetValue("Height", 0));
                }
            }
        }
        protected void SaveDialogSettings()
        {
            if (Disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            // CreateSubKey opens the key for writing and creates it if needed. Each value is
            // written only when it holds real data, so values saved earlier survive a session that
            // never placed or sized the dialog. Fractions are truncated, e.g. a width of 640.8 is
            // stored as 640.
            using (Microsoft.Win32.RegistryKey settingsKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(m_SettingsRegistryPath))
            {
                if (settingsKey != null)
                {
                    if ((int)m_DialogPosition.X != int.MinValue)
                    {
                        settingsKey.SetValue("Left", (int)m_DialogPosition.X);
                    }
                    if ((int)m_DialogPosition.Y != int.MinValue)
                    {
                        settingsKey.SetValue("Top", (int)m_DialogPosition.Y);
                    }
                    if (m_DialogSize.Width > 0.0)
                    {
                        settingsKey.SetValue("Width", (int)m_DialogSize.Width);
                    }
                    if (m_DialogSize.Height > 0.0)
                    {
                        settingsKey.SetValue("Height", (int)m_DialogSize.Height);
                    }
                }
            }
        }
        #endregion

        #region BaseClassCallouts
        /// <summary>
        /// Settings are saved only through this call or a derived class calling SaveDialogSettings.
        /// It throws if the view model is already disposed.
        /// </summary>
        public void OnDialogClosed()
        {
            SaveDialogSettings();
        }
        private string m_SettingsRegistryPath;

        private Size m_DialogSize = new Size(0.0, 0.0);

        /// <summary>
        /// Starts at the int.MinValue marker, so a position that was never saved leads to
        /// CenterScreen.
        /// </summary>
        private Point m_DialogPosition = new Point(-2.147483648e+009, -2.147483648e+009);

        #endregion
    }
}
