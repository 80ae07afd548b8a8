/*
 * The recent files (MRU) list: the list itself (RecentFiles), its view model for the home window
 * pane (RecentFilesViewModel), one entry's view model (RecentFileViewModel), and the search the
 * pane's search box makes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using WinHost.CSharp;

namespace WinHost
{
    /// <summary>
    /// Because these are flags, MatchCase and MatchWholeWord combine: the value 3 asks for both.
    /// </summary>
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

    /// <summary>
    /// The recent files list, most recent first, kept under HKCU beside the window positions and
    /// toolbars: the paths in "Files", the pinned ones also in "Pinned". Changed fires after each
    /// change is saved.
    /// </summary>
    internal static class RecentFiles
    {
        /// <summary>
        /// Both lists are stored as multi-string values under this per-user key. read opens the key
        /// read-only; save creates it when it is absent.
        /// </summary>
        private const string KeyName = @"Software\ELRORIA\RecentFiles";
        /// <summary>Unpinned files beyond this count drop off the end of the list.</summary>
        public const int MaxFiles = 50;

        /// <summary>
        /// Raised with a null sender after save writes both values, and only when the caller asks
        /// for it, so removeAll(false) changes the list without telling the panes.
        /// </summary>
        public static event EventHandler Changed;

        /// <summary>
        /// Each get reads the registry again and returns a new list, so callers may change it
        /// freely; their edits are stored only when they pass the list to save.
        /// </summary>
        public static List<string> Files { get { return read("Files"); } }
        public static List<string> PinnedFiles { get { return read("Pinned"); } }

        /// <summary>Moves the file to the top of the list (adding it when new).</summary>
        public static void add(string fullPath)
        {
            List<string> files = Files;
            // Every case-insensitive match is removed first, which keeps one entry per path:
            // reopening "C:\A.txt" after "c:\a.txt" leaves only the new spelling, at the top.
            files.RemoveAll(f => sameFile(f, fullPath));
            files.Insert(0, fullPath);
            List<string> pinned = PinnedFiles;
            // Walks up from the oldest entry, dropping unpinned entries until the count is back to
            // MaxFiles, and skips pinned ones. With 51 entries whose last is pinned, the
            // second-to-last goes instead. The walk can reach index 0, so the path just added can
            // also go; if every entry is pinned, the list stays longer than MaxFiles.
            for (int i = files.Count - 1; i >= 0 && files.Count > MaxFiles; i--)
            {
                if (!pinned.Exists(p => sameFile(p, files[i])))
                    files.RemoveAt(i);
            }
            save(files, pinned, true);
        }

        public static void remove(IEnumerable<string> fullPaths)
        {
            // Each given path leaves both lists, matched without regard to case; paths that are
            // not in the list change nothing.
            List<string> files = Files, pinned = PinnedFiles;
            foreach (string path in fullPaths)
            {
                files.RemoveAll(f => sameFile(f, path));
                pinned.RemoveAll(f => sameFile(f, path));
            }
            save(files, pinned, true);
        }

        public static void setPinned(string fullPath, bool bPinned)
        {
            List<string> pinned = PinnedFiles;
            pinned.RemoveAll(f => sameFile(f, fullPath));
            // Removing before adding keeps one pin per path, so pinning twice stores the same list
            // as pinning once.
            if (bPinned)
                pinned.Add(fullPath);
            // Files is read fresh here, and save drops the pin again when the path is not in it,
            // so only listed files can end up pinned.
            save(Files, pinned, true);
        }

        public static void removeAll(bool bNotify)
        {
            save(new List<string>(), new List<string>(), bNotify);
        }

        /// <summary>
        /// Ordinal comparison that ignores case, used for every match between the list, the pins
        /// and the pane's rows. Different strings for one file, such as relative and full paths, do
        /// not match.
        /// </summary>
        public static bool sameFile(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The file's type from its extension; files of no known type count as other data.</summary>
        public static RecentFileType fileTypeOf(string fullPath)
        {
            // GetExtension keeps the dot, so "Report.JRP" gives ".jrp". A path without an
            // extension gives "", which matches no suffix and ends as OtherData.
            string ext = Path.GetExtension(fullPath).ToLowerInvariant();
            RecentFileType type;
            if (s_TypesByExtension.TryGetValue(ext, out type))
                return type;
            // The program's own document types share a prefix; the end of the extension tells them apart.
            foreach (KeyValuePair<string, RecentFileType> suffix in s_TypesBySuffix)
            {
                // The extension must be longer than the dot plus the suffix: ".xprj" (5
                // characters, more than 3 + 1) counts as Project, while ".prj" (4 characters)
                // matches nothing and ends as OtherData.
                if (ext.Length > suffix.Key.Length + 1 && ext.EndsWith(suffix.Key, StringComparison.Ordinal))
                    return suffix.Value;
            }
            return RecentFileType.OtherData;
        }

        /// <summary>
        /// Exact lookups are tried first. The keys are lowercase and include the dot, to match the
        /// lowered extension.
        /// </summary>
        private static readonly Dictionary<string, RecentFileType> s_TypesByExtension = new Dictionary<string, RecentFileType>
        {
            { ".elroria", RecentFileType.DataTable }, { ".jsl", RecentFileType.Script }, { ".jrn", RecentFileType.Journal },
            { ".jrp", RecentFileType.Report }, { ".py", RecentFileType.PyScript }, { ".xls", RecentFileType.ExcelData },
            { ".xlsx", RecentFileType.ExcelData }, { ".xlsm", RecentFileType.ExcelData }, { ".txt", RecentFileType.Text },
            { ".csv", RecentFileType.Text }, { ".tsv", RecentFileType.Text }
        };

        /// <summary>Longer suffixes first, so "prjarchive" is tried before "prj".</summary>
        private static readonly KeyValuePair<string, RecentFileType>[] s_TypesBySuffix =
        {
            new KeyValuePair<string, RecentFileType>("prjarchive", RecentFileType.ProjectArchive),
            new KeyValuePair<string, RecentFileType>("appsource", RecentFileType.AppSource),
            new KeyValuePair<string, RecentFileType>("query", RecentFileType.SQLQuery),
            new KeyValuePair<string, RecentFileType>("flow", RecentFileType.Workflow),
            new KeyValuePair<string, RecentFileType>("prj", RecentFileType.Project),
            new KeyValuePair<string, RecentFileType>("app", RecentFileType.App),
            new KeyValuePair<string, RecentFileType>("doe", RecentFileType.EasyDOE)
        };

        /// <summary>
        /// A missing key, a missing value, or a value not stored as a string array all read as an
        /// empty list.
        /// </summary>
        private static List<string> read(string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
                return new List<string>((key?.GetValue(valueName) as string[]) ?? new string[0]);
        }

        private static void save(List<string> files, List<string> pinned, bool bNotify)
        {
            // Pins whose path is no longer among the files are dropped before writing, so the
            // stored Pinned list stays a subset of Files.
            pinned.RemoveAll(p => !files.Exists(f => sameFile(f, p)));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue("Files", files.ToArray(), RegistryValueKind.MultiString);
                key.SetValue("Pinned", pinned.ToArray(), RegistryValueKind.MultiString);
            }
            if (bNotify)
                Changed?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>One row of the recent files pane: a file of the list, or the placeholder row.</summary>
    internal sealed class RecentFileViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The owning pane supplies the placeholder's text and the icon size.
        /// </summary>
        private readonly RecentFilesViewModel m_Owner;
        private bool m_bSelected;

        public RecentFileViewModel(RecentFile file, RecentFilesViewModel owner, int index)
        {
            File = file;
            m_Owner = owner;
            Index = index;
            IsPlaceholder = file.IsPlaceholder;
            // Whether the file exists is checked once, when the row is built; Opacity and dragging
            // use this cached answer until the next reload builds new rows.
            if (!IsPlaceholder)
                file.CachedFileExistsResult = System.IO.File.Exists(file.FullPath) || Directory.Exists(file.FullPath);
        }

        public RecentFile File { get; private set; }
        /// <summary>The position in the list, most recent first.</summary>
        public int Index { get; private set; }
        public bool Pinned { get { return File.Pinned; } }
        public string ShortName { get { return IsPlaceholder ? m_Owner.PlaceholderText : File.ShortName; } }
        public string FullPath { get { return File.FullPath; } }
        /// <summary>
        /// The placeholder has no icon. For a file, the owner's LargeIcons chooses the size, and
        /// the owner raises Icon on every row when that setting changes.
        /// </summary>
        public ImageSource Icon { get { return IsPlaceholder ? null : m_Owner.LargeIcons ? File.LargeIcon : File.SmallIcon; } }
        /// <summary>Files not found when the list was last read are shown faded.</summary>
        public double Opacity { get { return IsPlaceholder || File.CachedFileExistsResult ? 1.0 : 0.5; } }

        public bool IsSelected
        {
            get { return m_bSelected; }
            // Raised on every set, even when the value is unchanged.
            set { m_bSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>The row shown when the list (or the search) has no file; it cannot be selected.</summary>
        public bool IsPlaceholder { get; private set; }

        public void OnPropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }
    }

    /// <summary>
    /// The recent files pane's list: the files of RecentFiles, filtered by type and search text,
    /// sorted by list order or name and grouped pinned first, with a placeholder row when nothing
    /// passes. It reads the list again whenever RecentFiles changes.
    /// </summary>
    internal sealed class RecentFilesViewModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Pairs each menu caption with the type mask it shows. Some captions cover two types, such
        /// as scripts of either kind.
        /// </summary>
        private static readonly KeyValuePair<string, RecentFileType>[] s_FilterChoices =
        {
            new KeyValuePair<string, RecentFileType>("All Files", RecentFileType.All),
            new KeyValuePair<string, RecentFileType>("ELRORIA Files", RecentFileType.AllELRORIA),
            new KeyValuePair<string, RecentFileType>("Data Files", RecentFileType.AllData),
            new KeyValuePair<string, RecentFileType>("Data Tables", RecentFileType.DataTable),
            new KeyValuePair<string, RecentFileType>("Scripts", RecentFileType.Script | RecentFileType.PyScript),
            new KeyValuePair<string, RecentFileType>("Journals", RecentFileType.Journal),
            new KeyValuePair<string, RecentFileType>("Reports", RecentFileType.Report),
            new KeyValuePair<string, RecentFileType>("Projects", RecentFileType.Project | RecentFileType.ProjectArchive),
            new KeyValuePair<string, RecentFileType>("Apps", RecentFileType.App | RecentFileType.AppSource),
            new KeyValuePair<string, RecentFileType>("SQL Queries", RecentFileType.SQLQuery),
            new KeyValuePair<string, RecentFileType>("Excel Files", RecentFileType.ExcelData),
            new KeyValuePair<string, RecentFileType>("Text Files", RecentFileType.Text)
        };

        /// <summary>
        /// Holds the placeholder at position 0 plus one row per listed file; FilesView filters,
        /// sorts and groups these rows.
        /// </summary>
        private readonly ObservableCollection<RecentFileViewModel> m_Files = new ObservableCollection<RecentFileViewModel>();
        /// <summary>
        /// One placeholder row lasts through every reload; only the file rows are rebuilt and
        /// disposed.
        /// </summary>
        private readonly RecentFileViewModel m_Placeholder;
        private readonly RecentFilesFilter m_Filter = new RecentFilesFilter();
        /// <summary>
        /// True when no file row passes the filter; the view then lets the placeholder through on
        /// its own.
        /// </summary>
        private bool m_bNoMatch;
        private bool m_bSortByName;
        private bool m_bLargeIcons;

        public RecentFilesViewModel()
        {
            // Made pinned and given index -1, so it sits in the pinned group; it is only visible
            // when no file row is, so its place among rows never shows.
            m_Placeholder = new RecentFileViewModel(new RecentFile("", true) { IsPlaceholder = true }, this, -1);
            FilesView = CollectionViewSource.GetDefaultView(m_Files);
            // The view therefore shows either the passing file rows or the placeholder alone,
            // never both.
            FilesView.Filter = item => ((RecentFileViewModel)item).IsPlaceholder ? m_bNoMatch : passes((RecentFileViewModel)item);
            FilesView.GroupDescriptions.Add(new PropertyGroupDescription("Pinned"));
            // Open runs once per selected row, each choosing its action by file type through open.
            OpenCommand = new RelayCommand(p => { foreach (RecentFileViewModel vm in selected()) open(vm.File); });
            RefreshCommand = new RelayCommand(p => reload());
            RemoveCommand = new RelayCommand(p => RecentFiles.remove(selected().Select(vm => vm.FullPath)));
            // setSort needs FilesView, so it follows its creation. Dispose removes this handler,
            // so the static event does not keep the pane alive.
            setSort();
            reload();
            RecentFiles.Changed += onRecentFilesChanged;
        }

        public ICollectionView FilesView { get; private set; }
        public RecentFilesFilter Filter { get { return m_Filter; } }
        public ICommand OpenCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand RemoveCommand { get; private set; }

        /// <summary>
        /// The collection always holds the placeholder, so a count above 1 means there are files
        /// but none passes ("No matching files"), while a count of 1 means the list is empty.
        /// </summary>
        public string PlaceholderText { get { return m_Files.Count > 1 ? "No matching files" : "No recent files"; } }

        /// <summary>The name of the file types shown, as the filter menu gives it.</summary>
        public string FilterDescription
        {
            // First throws when FileTypes equals no choice exactly, so the filter must hold one of
            // the menu's masks.
            get { return s_FilterChoices.First(c => c.Value == m_Filter.FileTypes).Key; }
        }

        public bool SortByName
        {
            get { return m_bSortByName; }
            // The sort is rebuilt before the change is announced.
            set { m_bSortByName = value; setSort(); OnPropertyChanged("SortByName"); }
        }

        public bool LargeIcons
        {
            get { return m_bLargeIcons; }
            set
            {
                m_bLargeIcons = value;
                // Each row's Icon reads this setting from the owner, so every row is told to read
                // it again.
                foreach (RecentFileViewModel vm in m_Files)
                    vm.OnPropertyChanged("Icon");
                OnPropertyChanged("LargeIcons");
            }
        }

        /// <summary>One checked item per choice of file types; built anew each time the menu opens.</summary>
        public List<Control> FilterMenuItems
        {
            get
            {
                var items = new List<Control>();
                foreach (KeyValuePair<string, RecentFileType> choice in s_FilterChoices)
                {
                    var item = new MenuItem { Header = choice.Key, IsChecked = choice.Value == m_Filter.FileTypes };
                    RecentFileType type = choice.Value;
                    // Clicking sets the filter. IsChecked is fixed when the item is built, so a
                    // new choice shows as checked only in a menu built later.
                    item.Click += (s, e) => setFilter(type);
                    items.Add(item);
                    // A separator divides the broad choices, which end with all data, from those
                    // for one kind of file.
                    if (type == RecentFileType.AllData)
                        items.Add(new Separator());
                }
                return items;
            }
        }

        public void DoSearch(SearchCriteria criteria)
        {
            // Only the search part of the filter changes, and the type filter stays. refreshView
            // then recomputes whether anything matches, so the placeholder follows.
            m_Filter.Search = criteria;
            refreshView();
        }

        /// <summary>The search box's arrow and page keys move through the list; Enter opens the selection.</summary>
        public void OnNavigate(object sender, NavigateEventArgs e)
        {
            if (e.NavigationKey == Key.Down || e.NavigationKey == Key.Next)
            {
                // Past the last item MoveCurrentToNext returns false with nothing current, so the
                // current item is put back on the last row. Page Down moves a single row, as Down
                // does.
                if (!FilesView.MoveCurrentToNext())
                    FilesView.MoveCurrentToLast();
            }
            else if (e.NavigationKey == Key.Up || e.NavigationKey == Key.Prior)
            {
                if (!FilesView.MoveCurrentToPrevious())
                    FilesView.MoveCurrentToFirst();
            }
            else if (e.NavigationKey == Key.Enter)
            {
                // Opens the rows marked IsSelected, which the command reads, not the view's
                // current item.
                OpenCommand.Execute(sender);
            }
            // Every navigation key is marked handled, including keys this method ignores.
            e.Handled = true;
        }

        /// <summary>The selected files that exist, as a file drop; null when there are none.</summary>
        public DataObject createDragDataObject()
        {
            // Files found missing when the rows were built are left out of the drag.
            string[] paths = selected().Where(vm => vm.File.CachedFileExistsResult).Select(vm => vm.FullPath).ToArray();
            return paths.Length == 0 ? null : new DataObject(DataFormats.FileDrop, paths);
        }

        /// <summary>
        /// For a selection: Open, the ways to open the one selected file that its type offers, Pin
        /// or Unpin, and Remove from List; then Refresh. The list box keeps a menu, so it stays the
        /// target of the next right click.
        /// </summary>
        public ContextMenu generateContextMenu()
        {
            List<RecentFileViewModel> selection = selected();
            var menu = new ContextMenu();
            // With nothing selected, the menu offers only Refresh.
            if (selection.Count > 0)
            {
                addMenuItem(menu, "Open", () => OpenCommand.Execute(null));
                // The items for a type, and Pin or Unpin, appear only for a single selection;
                // Remove from List acts on every selected row.
                if (selection.Count == 1)
                {
                    RecentFile file = selection[0].File;
                    // Types with no case here, such as data tables or journals, get only the
                    // separator and the pin item.
                    switch (file.FileType)
                    {
                        case RecentFileType.Script:
                        case RecentFileType.PyScript:
                            // openScript's three flags choose run, debug or edit, one per item.
                            addMenuItem(menu, "Run Script", () => file.openScript(true, false, false));
                            addMenuItem(menu, "Debug Script", () => file.openScript(false, true, false));
                            addMenuItem(menu, "Edit Script", () => file.openScript(false, false, true));
                            break;
                        case RecentFileType.App:
                            addMenuItem(menu, "Edit App", file.editApp);
                            break;
                        case RecentFileType.SQLQuery:
                            addMenuItem(menu, "Edit Query", file.editQuery);
                            addMenuItem(menu, "Open Query as Template", file.openQueryAsTemplate);
                            break;
                        case RecentFileType.Text:
                            addMenuItem(menu, "Import with Best Guess", () => file.openText(TextImportType.BestGuess));
                            addMenuItem(menu, "Import with Preview", () => file.openText(TextImportType.Preview));
                            addMenuItem(menu, "Open as Plain Text", () => file.openText(TextImportType.PlainText));
                            break;
                    }
                    menu.Items.Add(new Separator());
                    // The click sets the opposite of the file's current pin state; setPinned
                    // saves, and Changed makes this pane reload.
                    addMenuItem(menu, file.Pinned ? "Unpin" : "Pin", () => RecentFiles.setPinned(file.FullPath, !file.Pinned));
                }
                addMenuItem(menu, "Remove from List", () => RemoveCommand.Execute(null));
                menu.Items.Add(new Separator());
            }
            addMenuItem(menu, "Refresh", () => RefreshCommand.Execute(null));
            return menu;
        }

        public void Dispose()
        {
            // Unsubscribing first keeps a later list change from rebuilding the rows of a disposed
            // pane.
            RecentFiles.Changed -= onRecentFilesChanged;
            disposeFiles();
        }

        private void OnPropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        private static void addMenuItem(ContextMenu menu, string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => action();
            menu.Items.Add(item);
        }

        /// <summary>Open by file type: scripts as the Ctrl key says, apps run, text imported by the preferences, queries run.</summary>
        private static void open(RecentFile file)
        {
            // Every other type, OtherData included, goes through the file's plain open.
            switch (file.FileType)
            {
                case RecentFileType.Script:
                case RecentFileType.PyScript:
                    file.openScript(false, false, false);
                    break;
                case RecentFileType.App:
                    file.runApp();
                    break;
                case RecentFileType.Text:
                    file.openText(TextImportType.Preferences);
                    break;
                case RecentFileType.SQLQuery:
                    file.runQuery();
                    break;
                default:
                    file.open();
                    break;
            }
        }

        /// <summary>A copy, since opening a file reorders the list and reads it again.</summary>
        private List<RecentFileViewModel> selected()
        {
            // The placeholder is left out even when it is marked selected.
            return m_Files.Where(vm => vm.IsSelected && !vm.IsPlaceholder).ToList();
        }

        private bool passes(RecentFileViewModel vm)
        {
            // Matches against the displayed ShortName, not the full path, together with the row's
            // type.
            return m_Filter.passes(vm.ShortName, vm.File.FileType);
        }

        private void setFilter(RecentFileType type)
        {
            m_Filter.FileTypes = type;
            refreshView();
            // Raises Filter so that anything reading the filter reads it again.
            OnPropertyChanged("Filter");
        }

        private void setSort()
        {
            // Descending on Pinned puts true first; within each group the rows go by list order or
            // by name.
            FilesView.SortDescriptions.Clear();
            FilesView.SortDescriptions.Add(new SortDescription("Pinned", ListSortDirection.Descending));
            FilesView.SortDescriptions.Add(new SortDescription(m_bSortByName ? "ShortName" : "Index", ListSortDirection.Ascending));
        }

        private void onRecentFilesChanged(object sender, EventArgs e)
        {
            reload();
        }

        private void reload()
        {
            // The old rows' files are disposed while they can still be reached, before Clear drops
            // them.
            disposeFiles();
            m_Files.Clear();
            // The placeholder is added back first, so it is always at position 0.
            m_Files.Add(m_Placeholder);
            List<string> files = RecentFiles.Files;
            List<string> pinned = RecentFiles.PinnedFiles;
            for (int i = 0; i < files.Count; i++)
            {
                string path = files[i];
                // Index i keeps the stored order, so sorting by Index shows the most recent first;
                // the pin state is looked up without regard to case.
                m_Files.Add(new RecentFileViewModel(new RecentFile(path, pinned.Exists(p => RecentFiles.sameFile(p, path))), this, i));
            }
            refreshView();
        }

        private void refreshView()
        {
            // Computed before Refresh so that the view's filter sees the new value: with three
            // files and none passing, this is true and the placeholder shows alone.
            m_bNoMatch = !m_Files.Any(vm => !vm.IsPlaceholder && passes(vm));
            // The placeholder's text depends on how many rows exist, which reload changes, so it
            // is raised on every refresh.
            m_Placeholder.OnPropertyChanged("ShortName");
            FilesView.Refresh();
        }

        private void disposeFiles()
        {
            foreach (RecentFileViewModel vm in m_Files)
            {
                // The placeholder's entry is skipped, since that same row is reused after every
                // reload.
                if (!vm.IsPlaceholder)
                    vm.File.Dispose();
            }
        }
    }
}
