/*
 * Drives calrera's internal PDF writer through reflection. The first test builds two pages with a
 * half-transparent fill, an embedded DejaVu Sans Type0 font, shaped text and a link. It checks the
 * cross-reference offsets directly, then has poppler's pdfinfo, pdftotext, pdffonts and pdftohtml
 * read the file back. The second test checks that saving to a read-only stream returns false with
 * a reason in the out argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using GARRETRA.Pdf.Generator;
using Xunit;

namespace calrera.Tests
{
    /// <summary>
    /// The PDF writer's types are internal. Mono cannot grant a friend assembly access to calrera
    /// (it fails on calrera's WPF ThemeInfo attribute), so they are reached by reflection.
    /// </summary>
    public class PdfWriterTests
    {
        /// <summary>
        /// The tests need this font file, which the first test asserts exists.
        /// </summary>
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static Type PdfType(string name)
        {
            // throwOnError is true, so a missing type fails here rather than yielding null.
            return typeof(PdfDocument).Assembly.GetType("GARRETRA.Pdf.Generator." + name, true);
        }

        /// <summary>
        /// Calls the method of that name whose parameters take the arguments; target is an object,
        /// or a Type for a static method. An out argument is written back into args.
        /// </summary>
        private static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            // Single throws if no overload fits or several do. A null argument fits any parameter,
            // and a by-ref parameter is matched by its element type, which is how Save's out
            // string matches a null slot. Boxed types must match exactly, so a byte parameter
            // needs a byte argument.
            MethodInfo method = type.GetMethods(All).Single(m => m.Name == name && m.GetParameters().Length == args.Length &&
                m.GetParameters().Zip(args, (p, a) => a == null || (p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType).IsInstanceOfType(a)).All(ok => ok));
            // Invoke writes out values back into args, which is how callers read Save's reason.
            return method.Invoke(target is Type ? null : target, args);
        }

        private static object Get(object target, string property)
        {
            return target.GetType().GetProperty(property, All).GetValue(target);
        }

        private static string Run(string tool, string arguments, out string errors)
        {
            var start = new ProcessStartInfo(tool, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit fails the test and shows the tool's stderr.
                Assert.True(process.ExitCode == 0, tool + " failed: " + errors);
                return output;
            }
        }

        /// <summary>
        /// Shapes the text, registers its glyphs with the font and shows them as two-byte glyph ids.
        /// </summary>
        private static void AddText(object page, object font, string text)
        {
            object fontInfo = Call(PdfType("FontDirectory"), "FindFontInfo", "DejaVu Sans", false, false);
            // GetGlyphs returns a sequence, and its own ToArray is called through Call to get an
            // Array.
            object glyphs = Call(Call(PdfType("ScriptAdjust"), "GetGlyphs", text, fontInfo), "ToArray");
            Call(font, "Add", glyphs);
            // Each glyph id becomes four hex digits, the two-byte codes Identity-H expects; for
            // example, id 0x2B becomes 002B.
            string hex = string.Concat(((Array)glyphs).Cast<object>().SelectMany(g => (int[])Get(g, "Glyphs")).Select(g => g.ToString("X4")));
            // The text object selects the font at 24 pt, moves to 72,700 and shows the hex glyph
            // string.
            Call(page, "AddContentLine", "BT /" + Get(font, "PdfName") + " 24 Tf 72 700 Td <" + hex + "> Tj ET");
        }

        [Fact]
        public void WritesPagesWithFillsAlphaLinkAndEmbeddedText()
        {
            Assert.True(File.Exists(FontFile), "fonts-dejavu-core is not installed");
            string file = Path.Combine(Path.GetTempPath(), "calrera-pdfwriter-test.pdf");
            using (var doc = new PdfDocument(File.Create(file), new Rect(0, 0, 612, 792)))
            {
                object first = Call(doc, "NewPage");
                // The constructor is non-public, so Activator is given the All flags.
                object font = Activator.CreateInstance(PdfType("PdfType0Font"), All, null,
                                                       new object[] { doc, "DejaVu Sans", false, false, true }, null);
                Call(first, "AddFont", font);
                // Saving and restoring the graphics state keeps the alpha on the red fill and off
                // the later text.
                Call(first, "SaveGraphicState");
                // The cast to byte is needed so Call's exact type match finds the byte overload.
                Call(first, "SetFillAlpha", (byte)128);
                Call(first, "AddContentLine", "1 0 0 rg 72 500 200 100 re f");
                Call(first, "RestoreGraphicState");
                AddText(first, font, "Hello Grüße");
                // The pdftohtml check below expects this link to point at page 2.
                Call(first, "AddAnnotionLink", new Rect(96, 96, 200, 40), 1, new Point(0, 0));
                object second = Call(doc, "NewPage");
                // The font is added to the second page as well, since that page's text uses it.
                Call(second, "AddFont", font);
                AddText(second, font, "Second page");
                var save = new object[1];
                // If Save fails, the reason it wrote back becomes the assertion message.
                Assert.True((bool)Call(doc, "Save", save), (string)save[0]);
            }

            // Every cross-reference entry must point at its object's header, and startxref at the table.
            string raw = File.ReadAllText(file, Encoding.GetEncoding(28591));
            // The file was read as ISO-8859-1 (code page 28591), where each byte is one char, so
            // string offsets equal file byte offsets.
            int xref = int.Parse(Regex.Match(raw, @"startxref\n(\d+)").Groups[1].Value);
            Assert.StartsWith("xref\n0 ", raw.Substring(xref));
            // Only in-use entries ("n") are matched, so the free entry for object 0 is left out.
            MatchCollection entries = Regex.Matches(raw.Substring(xref), @"(\d{10}) 00000 n\r\n");
            Assert.NotEmpty(entries);
            for (int i = 0; i < entries.Count; i++)
            {
                // Entry i must point at the header of object i + 1.
                Assert.StartsWith((i + 1) + " 0 obj\n", raw.Substring(int.Parse(entries[i].Groups[1].Value)));
            }

            // /Length1 shows that a TrueType font program is embedded.
            Assert.Matches(@"/Length1 \d+", raw);

            string info = Run("pdfinfo", file, out string infoErrors);
            Assert.Matches(@"Pages:\s+2\n", info);
            // poppler prints its complaints to stderr, so empty output means the file parsed
            // cleanly.
            Assert.Equal(string.Empty, infoErrors);
            string text = Run("pdftotext", "-layout " + file + " -", out string textErrors);
            Assert.Contains("Hello Grüße", text);
            Assert.Contains("Second page", text);
            Assert.Equal(string.Empty, textErrors);
            string fonts = Run("pdffonts", file, out _);
            // The + in the name marks a subset, and the three yes columns are embedded, subset and
            // Unicode map.
            Assert.Matches(@"\+DejaVuSans\s+CID TrueType\s+Identity-H\s+yes\s+yes\s+yes", fonts);
            string xml = Run("pdftohtml", "-xml -i -stdout " + file, out _);
            Assert.Matches("<a href=\"[^\"]*#2\"", xml);
        }

        [Fact]
        public void Save_to_a_read_only_stream_returns_false_with_the_reason()
        {
            // The MemoryStream is created not writable, so Save has to fail.
            using (var doc = new PdfDocument(new MemoryStream(new byte[16], false), new Rect(0, 0, 612, 792)))
            {
                Call(doc, "NewPage");
                var save = new object[1];
                Assert.False((bool)Call(doc, "Save", save));
                Assert.NotEmpty((string)save[0]);
            }
        }
    }
}
