using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// WinHost's start and the life of its windows, as far as Mono loads them: every theme dictionary
// the code names holds every resource key the code reads (Mono's XAML reader cannot read WPF
// dictionaries, so they are read as XML).
public class StartTests
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

    private static string Repo([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    /// <summary>The keys of a dictionary and of the calrera dictionaries it merges.</summary>
    private static HashSet<string> Keys(string path)
    {
        XDocument doc = XDocument.Load(path);
        var keys = new HashSet<string>(doc.Descendants().Select(e => (string)e.Attribute(X + "Key")).Where(k => k != null));
        foreach (XAttribute source in doc.Descendants().Attributes("Source"))
            keys.UnionWith(Keys(Path.Combine(Repo(), "002_WinHost", "src", source.Value.Replace("/calrera;component/", ""))));
        return keys;
    }

    /// <summary>
    /// The string keys WinHost and calrera read from the application resources, less those the code
    /// writes itself (Resources[...] =, the font and brush setters) and those calrera.xaml holds.
    /// </summary>
    private static HashSet<string> KeysTheCodeReads()
    {
        var read = new HashSet<string>();
        var written = new HashSet<string>(Keys(Path.Combine(Repo(), "002_WinHost", "src", "Themes", "calrera.xaml")));
        var files = Directory.GetFiles(Path.Combine(Repo(), "001_WinHost", "src"), "*.cs", SearchOption.AllDirectories)
            .Concat(Directory.GetFiles(Path.Combine(Repo(), "002_WinHost", "src"), "*.cs", SearchOption.AllDirectories))
            .Where(f => !f.Contains(".2.cs") && !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar));
        foreach (string file in files)
        {
            string text = File.ReadAllText(file);
            foreach (Match m in Regex.Matches(text, @"(?:[Ff]ind\w*|SetResourceReference\([^,]+,)\s*\(\s*""(\w+)""|SetResourceReference\([^,]+,\s*""(\w+)"""))
                read.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            foreach (Match m in Regex.Matches(text, @"Resources\[(?:\(object\))?""(\w+)""\]\s*=|setBrushResource\(""(\w+)"""))
                written.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
        }
        read.RemoveWhere(k => written.Contains(k) || Regex.IsMatch(k, @"^J\w+Font_"));
        return read;
    }

    [Fact]
    public void Every_theme_the_code_names_holds_every_key_the_code_reads()
    {
        string themeUris = File.ReadAllText(Path.Combine(Repo(), "001_WinHost", "src", "Module1.DpiAndThemes.cs"));
        var themes = Regex.Matches(themeUris, @"""/calrera;component/(Resources/\w+\.xaml)""").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        HashSet<string> needed = KeysTheCodeReads();

        Assert.Equal(3, themes.Count);
        Assert.Contains("PaneTitleTemplate", needed);
        foreach (string theme in themes)
        {
            HashSet<string> keys = Keys(Path.Combine(Repo(), "002_WinHost", "src", theme));
            Assert.Empty(needed.Where(k => !keys.Contains(k)));
        }
    }
}
