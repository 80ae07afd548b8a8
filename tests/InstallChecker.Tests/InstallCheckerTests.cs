/*
 * Builds a registry and folder tree for each test, runs the checker's own executable under mono
 * against it and reads the XML report back through InstallState. Other tests call the comparison
 * and report builders, the switch matcher and the load and save paths directly. Key writes
 * registry keys as files and Run points Mono's registry at them, so both must use the same fx.
 * Each test instance gets a fresh fx, which Dispose deletes, so nothing carries from one test to
 * the next.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using ELRORIA;
using ELRORIA.InstallInfo;
using Xunit;

public class InstallCheckerTests : IDisposable
{
    static readonly string Exe = typeof(InstallState).Assembly.Location;
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own randomly named folder.
    /// </summary>
    readonly string fx = Dir(Path.GetTempPath(), "icfx" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(fx, true);
    }

    static string Dir(params string[] parts)
    {
        string d = Path.Combine(parts);
        Directory.CreateDirectory(d);
        return d;
    }

    /// <summary>Writes one key of Mono's file registry: a hive folder, then lower-cased key folders holding values.xml.</summary>
    static void Key(string fx, string hive, string path, params string[] nameTypeValue)
    {
        // nameTypeValue holds triples of name, type and value. With no triples the key still gets
        // a values.xml that holds no values, as the .jrn key does.
        string xml = "<values>";
        for (int i = 0; i < nameTypeValue.Length; i += 3)
            xml += "<value name=\"" + nameTypeValue[i] + "\" type=\"" + nameTypeValue[i + 1] + "\">" + SecurityElement.Escape(nameTypeValue[i + 2]) + "</value>";
        // Only the value text is escaped. The path is lower-cased and split into folders, so
        // SOFTWARE\Microsoft becomes mreg/LocalMachine/software/microsoft.
        File.WriteAllText(Path.Combine(Dir(fx, "mreg", hive, path.ToLowerInvariant().Replace('\\', '/')), "values.xml"), xml + "</values>");
    }

    static int Run(string fx, params string[] args)
    {
        var psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false,
            WorkingDirectory = fx
        };
        // Mono reads its registry from the fixture's mreg folder, and HOME keeps per-user data
        // inside fx. MONO_IOMAP=all lets Mono resolve paths regardless of case and backslashes.
        psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(fx, "mreg");
        psi.EnvironmentVariables["HOME"] = Dir(fx, "home");
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (Process p = Process.Start(psi))
        {
            // A run that passes two minutes is killed and returns -1, which fails the exit-code
            // check instead of hanging.
            if (!p.WaitForExit(120000)) { p.Kill(); return -1; }
            return p.ExitCode;
        }
    }

    [Fact]
    public void CreateFileWritesWhatTheScanFinds()
    {
        Key(fx, "LocalMachine", @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", "Release", "int", "528040");
        Key(fx, "LocalMachine", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{2B2F0BA5-D040-438A-A48D-839DCBA85DF0}",
            "InstallLocation", "string", Dir(fx, "e19"));
        Key(fx, "LocalMachine", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\vc",
            "DisplayName", "string", "Microsoft Visual C++ 2015 Redistributable (x86)");
        // Version 14 found on disk opens the GARRETRA scan.
        File.WriteAllText(Path.Combine(Dir(fx, "InstallShield Installation Information", "{4154FF85-6E86-4B98-873D-2C2FB7683AD8}"), "setup.ilg"), "");
        string shared = Dir(fx, "shared");
        // The empty value name sets the key's default value, which is the shared folder where the
        // jar below is placed.
        Key(fx, "LocalMachine", @"SOFTWARE\GARRETRA Institute Inc.\Common Data\Shared Files", "", "string", shared);
        using (ZipArchive jar = ZipFile.Open(Path.Combine(Dir(shared, "Integration Technologies"), "fixture.jar"), ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(jar.CreateEntry("META-INF/MANIFEST.MF").Open()))
            w.Write("Specification-Title: Fixture Library\r\nImplementation-Version: 2.1\r\n");
        string garretra = Path.Combine(Dir(fx, "garretra"), "garretra.exe");
        // The expected GARRETRA version is this copy's FileVersion, so the file must still be
        // found from LocalServer32 despite the " -regserver" argument after its path.
        File.Copy(Exe, garretra);
        Key(fx, "ClassesRoot", @"CLSID\{440196D4-90F0-11D0-9F41-00A024BB830C}\LocalServer32", "", "string", garretra + " -regserver");

        // Unknown switches are dropped, switch names ignore case, the value is all after the first colon.
        string report = Path.Combine(fx, "report:1.xml");
        Assert.Equal(0, Run(fx, "/bogus", "/CreateFile:" + report));

        InstallState st = InstallState.LoadFromBenchmarkFile(report);
        Assert.Null(st.FindCategory("Error"));
        Assert.Equal(".NET Framework Version: 4.8", st.FindItemValue("Operating System", ".NET version"));
        Assert.NotNull(st.FindCategory("ELRORIA 19"));
        // A redistributable that is matched by its display name is listed with an empty value.
        Assert.Equal("", st.FindItemValue("Visual C++ Redistributables (x86)", "Microsoft Visual C++ 2015 Redistributable (x86)"));
        Assert.Equal(FileVersionInfo.GetVersionInfo(Exe).FileVersion, st.FindItemValue("GARRETRA System Installation", "GARRETRA System version"));
        Assert.NotEqual("not found", st.FindItemValue("Integration Technologies files", "fixture.jar (Fixture Library)"));
        Assert.NotNull(st.FindCategory("Install Checker"));
    }

    [Fact]
    public void BenchmarkComparedWithAnotherFileMarksDifferences()
    {
        // bench is the benchmark and other is the scan: Version differs, Cores matches and Gone is
        // only in the benchmark.
        string bench = Path.Combine(fx, "bench.xml"), other = Path.Combine(fx, "other.xml");
        File.WriteAllText(bench, "<categories><category name=\"OS\"><item name=\"Version\" value=\"10\"/><item name=\"Cores\" value=\"4\"/><item name=\"Gone\" value=\"x\"/></category></categories>");
        File.WriteAllText(other, "<categories><category name=\"OS\"><item name=\"Version\" value=\"11\"/><item name=\"Cores\" value=\"4\"/></category></categories>");

        // The scan comes first and the benchmark second. Each row puts the benchmark value in the
        // middle cell and the scan value on the right.
        string html = InstallCheckerForm.CreateHtmlComparison(InstallState.LoadFromBenchmarkFile(other), InstallState.LoadFromBenchmarkFile(bench));

        Assert.Contains(other + " (vs. <font color='navy'>" + bench + "</font> benchmark)", html);
        // A differing item marks its name and its scan value as itemdiff. An item missing from the
        // scan shows "not found" and marks its name and its benchmark value instead.
        Assert.Contains("<td width='50%' class='itemdiff'>Version</td> <td width='25%' class='itemdesc'>10</td> <td width='25%' class='itemdiff'>11</td>", html);
        Assert.Contains("<td width='50%' class='itemdesc'>Cores</td>", html);
        Assert.Contains("<td width='50%' class='itemdiff'>Gone</td> <td width='25%' class='itemdiff'>x</td> <td width='25%' class='itemdesc'>not found</td>", html);
        Assert.EndsWith("</body></html>", html);
    }

    [Theory]
    [InlineData("/createfile:filename", "/createfile", 0)]
    [InlineData("/CREATEFILE", "/createfile:filename", 0)]
    [InlineData("", "/a", 2)]
    public void SwitchesMatchOnTheSharedPrefixIgnoringCase(string s1, string s2, int expected)
    {
        // The /createfile switch matches its form with a value in either order and in any case,
        // giving 0. The empty string against "/a" is expected to give 2.
        Assert.Equal(expected, InstallCheckerApp.CompareString(s1, s2));
    }

    [Fact]
    public void ReportBodyLinksErrorsAndWarningsAndKeepsPreformattedValues()
    {
        Category cat = new Category("Python");
        cat.Items.Add(new Item("Broken", "a", ItemState.Error));
        cat.Items.Add(new Item("Odd", "b", ItemState.Warning));
        cat.Items.Add(new Item("Dump", "k<v", HasPii.No) { IsPreformatted = true });

        string body = InstallCheckerForm.BuildReportBody(new Collection<Category> { cat });

        // The summary counts errors and warnings and links each one to an anchor numbered per
        // kind: E1 for the first error and W1 for the first warning. The item's cell carries that
        // anchor as its id.
        Assert.Contains("1 error found</td></tr><tr> <td><a href=\"#E1\">Python - Broken</a>", body);
        Assert.Contains("1 warning found</td></tr><tr> <td><a href=\"#W1\">Python - Odd</a>", body);
        Assert.Contains("<td class='erroritem' id='E1'>Broken</td>", body);
        // A preformatted value goes inside pre with its markup escaped, so k<v shows as k&lt;v.
        Assert.Contains("<td class='itemname' >Dump</td><td class='itemname'><pre>k&lt;v</pre></td>", body);
    }

    [Fact]
    public void BenchmarkFileErrors()
    {
        // A missing file loads as null, and a file cut off mid-element keeps the items read before
        // the cut. Saving into a missing folder returns false. None of these throws.
        Assert.Null(InstallState.LoadFromBenchmarkFile(Path.Combine(fx, "missing.xml")));
        string cut = Path.Combine(fx, "cut.xml");
        File.WriteAllText(cut, "<categories><category name=\"A\"><item name=\"n\" value=\"v\"/></category><category name=\"B\"><item name=");
        Assert.Equal("v", InstallState.LoadFromBenchmarkFile(cut).FindItemValue("A", "n"));
        Assert.False(InstallState.SaveToFile(new InstallState(false), Path.Combine(fx, "no", "dir.xml")));
    }

    [Fact]
    public void AdvancedScanOfA32BitOsFindsWebView2AndEveryExtension()
    {
        // Under Mono OSInfo.Is64BitOS is false: a 32-bit OS keeps its keys under the native SOFTWARE key.
        Key(fx, "LocalMachine", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{6667B9B6-645D-4155-BBFD-60C4DDF926F9}",
            "InstallLocation", "string", Dir(fx, "e17"));
        Key(fx, "LocalMachine", @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", "pv", "string", "103.0.1264.37");
        Key(fx, "ClassesRoot", ".jrn");
        string report = Path.Combine(fx, "r.xml");
        // With /advanced the report is expected to carry the EdgeUpdate pv as WebView2 and to
        // include an ElroriaToJava category. The .jrn key, which has no values, is reported as
        // having no default handler.
        Assert.Equal(0, Run(fx, "/advanced", "/createfile:" + report));

        InstallState st = InstallState.LoadFromBenchmarkFile(report);
        Assert.Equal("103.0.1264.37", st.FindItemValue("ELRORIA 17", "WebView2"));
        Assert.NotNull(st.FindCategory("ELRORIA 17 ElroriaToJava Files (9.4)"));
        Assert.Equal("No default handler defined", st.FindItemValue("ELRORIA File Associations", ".jrn"));
    }

    [Fact]
    public void SavedItemsReloadUnchanged()
    {
        var st = new InstallState(false);
        var cat = new Category("C");
        // The value already contains entity text, so it reloads unchanged only if saving escapes
        // it once and loading unescapes it once.
        cat.Items.Add(new Item("a \"b\" & <c>", "x &amp; y &lt; z", ItemState.Warning));
        st.Categories.Add(cat);
        string file = Path.Combine(fx, "s.xml");
        Assert.True(InstallState.SaveToFile(st, file));

        Item back = (Item)InstallState.LoadFromBenchmarkFile(file).FindCategory("C").Items[0];
        Assert.Equal("a \"b\" & <c>", back.Name);
        Assert.Equal("x &amp; y &lt; z", back.Value);
    }
}
