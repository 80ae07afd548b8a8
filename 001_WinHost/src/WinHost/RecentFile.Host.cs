/*
 * Builds a recent-list entry from a path and a pin flag, and checks before opening that the path
 * still names an existing file or folder, warning the user with a message box when it does not.
 */
using System.IO;
using System.Windows;

namespace WinHost
{
    internal sealed partial class RecentFile
    {
        public RecentFile(string fullPath, bool bPinned)
        {
            m_FullPath = fullPath;
            m_FullPathLower = fullPath.ToLowerInvariant();
            // The type comes from the extension alone, so the file does not need to exist.
            m_FileType = RecentFiles.fileTypeOf(fullPath);
            m_bPinned = bPinned;
        }

        /// <summary>False, after telling the user, when the file is no longer where the list says.</summary>
        private bool checkExistBeforeOpen()
        {
            if (File.Exists(FullPath) || Directory.Exists(FullPath))
                return true;
            MessageBox.Show(string.Format("Cannot find \"{0}\".", FullPath), WpfApp.Instance.MainWindow?.Title ?? "", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }
    }
}
