/*
 * Checks RecentFiles, a static list that every test shares. The constructor and Dispose clear it
 * and attach or detach the Changed handler, so each test starts empty and counts only its own
 * notifications. Further tests cover file types from extensions and the pane's filter.
 */
using System;
using WinHost;
using Xunit;

// The recent files list kept in HKCU (under Mono in $HOME/.mono/registry; each test starts and
// ends with it cleared) and the rules the recent files pane filters by.
public class RecentFilesTests : IDisposable
{
    /// <summary>
    /// The number of Changed events raised during the current test.
    /// </summary>
    private int m_Changes;

    public RecentFilesTests()
    {
        // The list is cleared before subscribing, so this clear is not counted.
        RecentFiles.removeAll(false);
        RecentFiles.Changed += onChanged;
    }

    public void Dispose()
    {
        RecentFiles.Changed -= onChanged;
        RecentFiles.removeAll(false);
    }

    private void onChanged(object sender, EventArgs e) { m_Changes++; }

    [Fact]
    public void Adding_a_file_again_moves_it_to_the_top_and_notifies()
    {
        RecentFiles.add(@"C:\data\a.elroria");
        RecentFiles.add(@"C:\data\b.jsl");
        // Paths match regardless of case. The new spelling replaces the old entry at the top, and
        // every add raises Changed, including a repeat, giving 3.
        RecentFiles.add(@"C:\DATA\A.elroria");

        Assert.Equal(new[] { @"C:\DATA\A.elroria", @"C:\data\b.jsl" }, RecentFiles.Files);
        Assert.Equal(3, m_Changes);
    }

    [Fact]
    public void The_list_is_capped_by_dropping_the_oldest_unpinned_file()
    {
        for (int i = 0; i < RecentFiles.MaxFiles; i++)
            RecentFiles.add("f" + i + ".jrn");
        // f0 was added first, so it is the oldest. Being pinned, it is skipped, and f1 is dropped
        // instead.
        RecentFiles.setPinned("f0.jrn", true);

        RecentFiles.add("new.jrn");

        Assert.Equal(RecentFiles.MaxFiles, RecentFiles.Files.Count);
        Assert.Equal("new.jrn", RecentFiles.Files[0]);
        Assert.Contains("f0.jrn", RecentFiles.Files);
        Assert.DoesNotContain("f1.jrn", RecentFiles.Files);
    }

    [Fact]
    public void Removing_a_pinned_file_unpins_it_and_removeAll_clears_the_list()
    {
        RecentFiles.add("a.jrp");
        RecentFiles.add("b.jrp");
        RecentFiles.setPinned("a.jrp", true);

        // Removal matches regardless of case and also drops the pin.
        RecentFiles.remove(new[] { "A.JRP" });
        Assert.Equal(new[] { "b.jrp" }, RecentFiles.Files);
        Assert.Empty(RecentFiles.PinnedFiles);

        RecentFiles.removeAll(true);
        Assert.Empty(RecentFiles.Files);
        // The count of 5 comes from two adds, setPinned, remove and removeAll(true).
        Assert.Equal(5, m_Changes);
    }

    [Theory]
    [InlineData(@"C:\x\run.JSL", (int)RecentFileType.Script)]
    [InlineData(@"C:\x\plan.abcprjarchive", (int)RecentFileType.ProjectArchive)]
    [InlineData(@"C:\x\plan.abcprj", (int)RecentFileType.Project)]
    [InlineData(@"C:\x\noext", (int)RecentFileType.OtherData)]
    public void A_files_type_comes_from_its_extension(string path, int expected)
    {
        // .JSL matches regardless of case, .abcprjarchive is told apart from .abcprj, and a name
        // with no extension is OtherData.
        Assert.Equal((RecentFileType)expected, RecentFiles.fileTypeOf(path));
    }

    [Fact]
    public void The_filter_passes_checked_types_whose_name_holds_the_search_text()
    {
        // FileTypes is a flag set, and a DataTable file fails because its flag is not set.
        var filter = new RecentFilesFilter { FileTypes = RecentFileType.Script | RecentFileType.Journal };
        Assert.True(filter.passes("run.jsl", RecentFileType.Script));
        Assert.False(filter.passes("Big Class.elroria", RecentFileType.DataTable));

        // The search is a case-insensitive substring match: "RUN" is found in "Run Me.jsl", while
        // other.jrn has an accepted type but lacks the text.
        filter.Search = new SearchCriteria { MatchText = "RUN" };
        Assert.True(filter.passes("Run Me.jsl", RecentFileType.Script));
        Assert.False(filter.passes("other.jrn", RecentFileType.Journal));
    }
}
