using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Runtime.InteropServices;
using WinHost.CSharp;

namespace WinHost
{
    internal sealed partial class RecentFile : IDisposable
    {
        #region Private state

        private string m_FullPath;              // Absolute path of the file, as it appears in the MRU list
        private string m_FullPathLower;         // Absolute path, lower case, used for comparisons
        private RecentFileType m_FileType;            // File type indicator
        private bool m_bPinned = false;         // If the file is pinned, this flag is set 
        private BitmapSource m_SmallIcon;       // File type icon, small
        private BitmapSource m_LargeIcon;       // File type icon, large
        private bool isPlaceholder = false;     // if the file path is a placeholder instead of an actual file path
        /// <summary>
        /// This field is only stored and returned here. Nothing in this class refreshes it.
        /// </summary>
        private bool lastFileExistsResult = false;    // Cached value of file existence (e.g. may not want to check this every time without a cache)

        #endregion Private state

        #region Private helpers

        /// <summary>
        /// The icon is chosen by the file name alone, so a placeholder entry asks the loader for an
        /// empty name.
        /// </summary>
        protected BitmapSource internalLoadIcon(ImageSize size)
        {
            // Load icon for this specific file name from disk and freeze to make consumable safely from another thread
            BitmapSource iconSrc = ImageLoader.LoadAssociatedIcon(ShortName, size);
            // A frozen bitmap can be read from threads other than the one that created it. A null
            // result from the loader is returned as is.
            if (iconSrc != null && iconSrc.CanFreeze)
                iconSrc.Freeze();

            // Ensure GC roots this RecentFile before native functions are called
            GC.KeepAlive(this);

            return iconSrc;
        }

        void doDispose()
        {
            // No special dispose actions
        }

        #endregion Private helpers

        #region Public properties

        /// <summary>
        /// Gets the absolute path of the file
        /// </summary>
        public string FullPath
        {
            // Placeholder entries report an empty path, so every open method below passes ""
            // rather than the stored path while the flag is set.
            get { if (isPlaceholder) return ""; else return m_FullPath; }
        }

        /// <summary>
        /// Gets the absolute path of the file, ensure it's lower case
        /// </summary>
        public string FullPathLower
        {
            get { if (isPlaceholder) return ""; else return m_FullPathLower; }
        }

        /// <summary>
        /// Gets just the file name component of the absolute path
        /// </summary>
        public string ShortName
        {
            get
            {
                // Just the portion of the file name (no path)
                try
                {
                    if (!isPlaceholder)
                    {
                        // FileInfo throws on paths with invalid characters or that are too long.
                        // The catch below turns that into an empty name instead of failing the
                        // caller.
                        String sShortName = new System.IO.FileInfo(m_FullPath).Name;
                        GC.KeepAlive(this);    // Ensure GC roots this RecentFile before native functions are called - on the off chance that someone asks for a shortname while this RecentFile is being removed from the MRU
                        return sShortName;
                    }
                }
                catch (Exception)
                {
                }

                return "";
            }
        }

        /// <summary>
        /// Gets the file type of the file
        /// </summary>
        public RecentFileType FileType
        {
            get { return m_FileType; }
        }

        /// <summary>
        /// Gets the small version icon for the file
        /// </summary>
        public BitmapSource SmallIcon
        {
            get
            {
                // A null icon is not cached as a failure. Each later read calls the loader again
                // until it returns a non-null image.
                if (m_SmallIcon == null)
                    m_SmallIcon = internalLoadIcon(ImageSize.Small);
                return m_SmallIcon;
            }
        }

        /// <summary>
        /// Gets the large version icon for the file
        /// </summary>
        public BitmapSource LargeIcon
        {
            get
            {
                if (m_LargeIcon == null)
                    m_LargeIcon = internalLoadIcon(ImageSize.Large);
                return m_LargeIcon;
            }
        }

        /// <summary>
        /// Gets or sets the pinned state of the file
        /// </summary>
        public bool Pinned
        {
            // U1 marshals the bool as a single byte for native callers, instead of the default
            // four-byte Win32 BOOL.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_bPinned; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_bPinned = value; }
        }

        /// <summary>
        /// Gets is this placeholder file entry
        /// </summary>
        public bool IsPlaceholder
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return isPlaceholder; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { isPlaceholder = value; }
        }

        /// <summary>
        /// Gets or sets the last file-check result that we're storing for consumption by FileExists()
        /// </summary>
        public bool CachedFileExistsResult
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return lastFileExistsResult; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { lastFileExistsResult = value; }
        }

        #endregion Public properties

        #region Public methods

        public void open()
        {
            if (checkExistBeforeOpen())
            {
                // Preference 129 set to 1 inverts the Ctrl key. The flag passed on is true when
                // Ctrl is up. Otherwise it is true only while Ctrl is held.
                bool useCtrlModifier = Module1.pref(129, 0L) == 1 ? ((Module1.modifierKeyNow() & ModifierKeys.Control) == 0) : ((Module1.modifierKeyNow() & ModifierKeys.Control) != 0);

                WpfApp.Instance.openDocumentFile(FullPath, true, useCtrlModifier, false, false, TextImportType.Default, false);

                // Re-adding the path is what moves this entry to the top of the list, so it must
                // come after the open call.
                RecentFiles.add(FullPath);
                GC.KeepAlive(this);
            }
        }

        public void openScript([MarshalAs(UnmanagedType.U1)] bool bRunJSL, [MarshalAs(UnmanagedType.U1)] bool bDebugJSL, [MarshalAs(UnmanagedType.U1)] bool bForceOpenOnly)
        {
            if (checkExistBeforeOpen())
            {
                // Any of the three flags routes the file through the script path. With all three
                // false it is handled as a plain document open.
                if (bRunJSL || bDebugJSL || bForceOpenOnly)
                {
                    WpfApp.Instance.openDocumentFile(FullPath, true, bRunJSL, true, bDebugJSL);
                    RecentFiles.add(FullPath);
                }
                else
                    open();

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Apps and queries are opened without checkExistBeforeOpen, so a missing file is still
        /// passed to the opener and still added to the list.
        /// </summary>
        public void runApp()
        {
            WpfApp.Instance.openAppBuilderFile(FullPath, true, false);
            RecentFiles.add(FullPath);
            GC.KeepAlive(this);
        }

        public void editApp()
        {
            WpfApp.Instance.openAppBuilderFile(FullPath, true, true);
            RecentFiles.add(FullPath);
            GC.KeepAlive(this);
        }

        public void openText(TextImportType importType)
        {
            if (checkExistBeforeOpen())
            {
                if (importType == TextImportType.Default)  // open, no guessing
                    open();
                else
                {
                    // The file is only moved to the top of the list when the import reports
                    // success. The other open paths add it unconditionally.
                    if (WpfApp.Instance.openDocumentFile(FullPath, true, importType))
                        RecentFiles.add(FullPath);
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Run opens the query without editing. Edit and template pass true for the first flag, and
        /// template also passes true for the second.
        /// </summary>
        public void runQuery()
        {
            WpfApp.Instance.openSQLQuery(FullPath, false, false, true);
            RecentFiles.add(FullPath);
            GC.KeepAlive(this);
        }

        public void editQuery()
        {
            WpfApp.Instance.openSQLQuery(FullPath, true, false, true);
            RecentFiles.add(FullPath);
            GC.KeepAlive(this);
        }

        public void openQueryAsTemplate()
        {
            WpfApp.Instance.openSQLQuery(FullPath, true, true, true);
            RecentFiles.add(FullPath);
            GC.KeepAlive(this);
        }

        #endregion Public methods

        #region Dispose

        /// <summary>
        /// Only the explicit Dispose path (true) runs doDispose. The false path does nothing.
        /// </summary>
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                doDispose();
        }

        /// <summary>
        /// Implementation of IDisposable.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Because of this call, the runtime will not run a finalizer for this object after an
            // explicit Dispose.
            GC.SuppressFinalize(this);

            // Ensure GC roots this RecentFile until this routine has exited
            GC.KeepAlive(this);
        }

        #endregion Dispose
    }
}
