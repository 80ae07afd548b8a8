/*
 * Checks the static helpers in Module1 that the native engine calls: image file names and edit
 * shortcuts, per-kind custom menu ids, the crash dump type, crash file cleanup and save folder,
 * theme dictionaries, DPI rounding, colour channel swapping and the combined exception report. The
 * menu id counters are static state shared across tests, so the id test reads its baseline at run
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xunit;

// The pure helpers of the Module1 glue (the static entries the native engine calls), run under Mono.
public class Module1Tests
{
    /// <summary>
    /// The extension check ignores case, so Chart.JPG passes. It looks only at the end of the whole
    /// name, so "dir.png/file" fails even though ".png" appears in it.
    /// </summary>
    [Theory]
    [InlineData("Chart.JPG", true)]
    [InlineData("a.jpeg", true)]
    [InlineData("x.gif", true)]
    [InlineData("b.bmp", true)]
    [InlineData("c.png", true)]
    [InlineData("data.tiff", false)]
    [InlineData("dir.png/file", false)]
    public void IsImageFileName_accepts_the_five_image_extensions(string name, bool expected)
    {
        Assert.Equal(expected, Module1.IsImageFileName(name));
    }

    /// <summary>
    /// Ctrl+C and Shift+Delete pass. Ctrl and Shift together fail, B is not an accepted key, and
    /// Alt fails even with Shift+Delete.
    /// </summary>
    [Theory]
    [InlineData(true, false, false, Key.C, true)]
    [InlineData(false, false, true, Key.Delete, true)]
    [InlineData(true, false, true, Key.Z, false)]
    [InlineData(true, false, false, Key.B, false)]
    [InlineData(false, true, true, Key.Delete, false)]
    public void IsClipboardOrEditShortcut_takes_ctrl_alone_or_shift_alone(bool ctrl, bool alt, bool shift, Key key, bool expected)
    {
        Assert.Equal(expected, Module1.IsClipboardOrEditShortcut(ctrl, alt, shift, key));
    }

    [Fact]
    public void NextCustomMenuId_counts_per_kind_and_decrement_gives_the_id_back()
    {
        // Each call advances that kind's counter by one, so the next Menu id is menu + 1.
        int menu = Module1.NextCustomMenuId(HostMenuKind.Menu);
        Assert.Equal(menu + 1, Module1.NextCustomMenuId(HostMenuKind.Menu));
        // The decrement hands the last id back, so the next call returns menu + 1 again.
        Module1.wpfDecrementNumberCustomMenusOfType(HostMenuKind.Menu);
        Assert.Equal(menu + 1, Module1.NextCustomMenuId(HostMenuKind.Menu));
        // Toolbars keep a separate count. numCustomToolbars is read before the call, so the
        // expected id uses the count from before it.
        Assert.Equal(30337 + Module1.numCustomToolbars, Module1.NextCustomMenuId(HostMenuKind.Toolbar));
        // An unknown kind returns -1 instead of throwing.
        Assert.Equal(-1, Module1.NextCustomMenuId((HostMenuKind)99));
    }

    /// <summary>
    /// Surrounding spaces and the 0X prefix are accepted, and hex 1f is 31.
    /// </summary>
    [Fact]
    public void dumpType_reads_MiniDumpType_as_hex()
    {
        // App.config sets MiniDumpType to " 0X1f ".
        Assert.Equal(31, Module1.dumpType());
    }

    [Fact]
    public void CleanupCrashFiles_keeps_the_ten_last_names()
    {
        // A GUID-named folder keeps separate runs apart.
        string dir = Path.Combine(Path.GetTempPath(), "WinHostTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // The files are crash12 down to crash00, so the lowest names come last in the list.
            var files = Enumerable.Range(0, 13).Reverse().Select(i => Path.Combine(dir, $"crash{i:00}.dmp")).ToList();
            files.ForEach(f => File.WriteAllText(f, ""));

            Module1.CleanupCrashFiles(files);

            // Only crash00 to crash02 are deleted, even though they are last in the list.
            Assert.Equal(Enumerable.Range(3, 10).Select(i => $"crash{i:00}.dmp"),
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void GetCrashSavePath_gives_an_existing_folder_in_temp()
    {
        // GetCrashSavePath creates the folder, so the test deletes it afterwards.
        string path = Module1.GetCrashSavePath();
        try
        {
            Assert.True(Directory.Exists(path));
            // Path.GetDirectoryName returns no trailing separator, so the temp path is trimmed to
            // match.
            Assert.Equal(Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar), Path.GetDirectoryName(path));
            Assert.StartsWith("ElroriaSave", Path.GetFileName(path));
        }
        finally
        {
            Directory.Delete(path, true);
        }
    }

    [Theory]
    [InlineData((int)Theme.DefaultDark, "Dark.xaml")]
    [InlineData((int)Theme.HighContrastDark, "HighContrastDark.xaml")]
    [InlineData((int)Theme.DefaultLight, "Light.xaml")]
    public void GetThemeUri_maps_each_theme_to_its_dictionary(int theme, string file)
    {
        // Only the end of OriginalString is compared, so the URI's prefix does not matter.
        Assert.EndsWith("/Resources/" + file, Module1.GetThemeUri((Theme)theme).OriginalString);
    }

    /// <summary>
    /// 10.3 at scale 1.25 is 12.875 device pixels, which rounds to 13, and 13 / 1.25 = 10.4. A
    /// midpoint of 2.5 rounds to 2. An infinite scale leaves the value unchanged.
    /// </summary>
    [Theory]
    [InlineData(10.3, 1.25, 10.4)]
    [InlineData(2.5, 1.0, 2.0)]
    [InlineData(5.0, double.PositiveInfinity, 5.0)]
    public void RoundLayoutSize_rounds_to_whole_device_pixels(double value, double dpiScale, double expected)
    {
        Assert.Equal(expected, Module1.RoundLayoutSize(value, dpiScale), 10);
    }

    [Theory]
    [InlineData(0xFF112233u, 0x00332211u)]
    public unsafe void SwapColorChannels_turns_argb_into_bgr(uint argb, uint expected)
    {
        // The uint's address is passed as a Gdiplus.Color pointer. 0xFF112233 becomes 0x00332211:
        // alpha is dropped and the outer bytes are swapped.
        Assert.Equal(expected, Module1.SwapColorChannels((Gdiplus.Color*)&argb));
    }

    [Fact]
    public void ModuleLoadExceptionHandlerException_reports_both_exceptions()
    {
        var e = new g.ModuleLoadExceptionHandlerException("load failed", new InvalidOperationException("primary"), new ArgumentException("nested"));
        // ToString must include both exceptions, each under its own marker.
        string text = e.ToString();
        Assert.Contains("--- Start of primary exception ---", text);
        Assert.Contains("primary", text);
        Assert.Contains("--- Start of nested exception ---", text);
        Assert.Contains("nested", text);
    }
}
