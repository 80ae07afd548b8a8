/*
 * The recent files (MRU) list: the list itself (RecentFiles), its view model for the home window
 * pane (RecentFilesViewModel), one entry's view model (RecentFileViewModel), and the search the
 * pane's search box makes. The recent files job is completed in a later issue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinHost.CSharp;

namespace WinHost
{
    [Flags]
    internal enum SearchOptions
    {
        None = 0,
        MatchCase = 1,
        MatchWholeWord = 2
    }

    /// <summary>What the recent files search box asks for.</summary>
    internal sealed class SearchCriteria
    {
        public string MatchText { get; set; }
        public SearchOptions Options { get; set; }
    }

    internal static class RecentFiles
    {
        /// <summary>Moves the file to the top of the list (adding it when new).</summary>
        public static void add(string fullPath)
        {
            throw new NotImplementedException("recent files: adding a file to the list");
        }

        public static void removeAll(bool bNotify)
        {
            throw new NotImplementedException("recent files: clearing the list");
        }
    }

    internal sealed class RecentFileViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The row shown when the list (or the search) has no file; it cannot be selected.</summary>
        public bool IsPlaceholder { get; private set; }
    }

    internal sealed class RecentFilesViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand OpenCommand { get { throw new NotImplementedException("recent files: the Open command"); } }
        public ICommand RefreshCommand { get { throw new NotImplementedException("recent files: the Refresh command"); } }
        public ICommand RemoveCommand { get { throw new NotImplementedException("recent files: the Remove command"); } }
        public List<Control> FilterMenuItems { get { throw new NotImplementedException("recent files: the file type filter"); } }

        public void DoSearch(SearchCriteria criteria) { throw new NotImplementedException("recent files: searching the list"); }
        public void OnNavigate(object sender, NavigateEventArgs e) { throw new NotImplementedException("recent files: moving through search results"); }
        public DataObject createDragDataObject() { throw new NotImplementedException("recent files: dragging files out"); }
        public ContextMenu generateContextMenu() { throw new NotImplementedException("recent files: the list's context menu"); }

        public void Dispose()
        {
        }
    }
}
