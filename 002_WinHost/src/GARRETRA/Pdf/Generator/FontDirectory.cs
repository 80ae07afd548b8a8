/*
 * Index of the installed TrueType fonts, built on first use from the system font folder (and, off
 * Windows, from the usual shared font folders). Each face is found by one of its names and its
 * style.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GARRETRA.Pdf.Generator
{
    static class FontDirectory
    {

        #region Fields
        private static readonly object sync = new object();
        private static List<FontInfo> fonts;
        #endregion

        #region Methods
        /// <summary>
        /// The face of the named family with the given style; failing that the family's regular
        /// face, or any face of it; null if no installed font has the name. A family name matches
        /// before a typographic family or full name does.
        /// </summary>
        internal static FontInfo FindFontInfo(string name, bool italic, bool bold)
        {
            List<FontInfo> family = Fonts.Where(f => string.Equals(f.FontNames[0], name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (family.Count == 0)
            {
                family = Fonts.Where(f => f.FontNames.Contains(name, StringComparer.OrdinalIgnoreCase)).ToList();
            }
            return family.FirstOrDefault(f => f.IsItalic == italic && f.IsBold == bold)
                   ?? family.FirstOrDefault(f => !f.IsItalic && !f.IsBold)
                   ?? family.FirstOrDefault();
        }

        /// <summary>
        /// Family names of the regular, non-symbol faces, in directory order.
        /// </summary>
        internal static IEnumerable<string> PlainFonts()
        {
            return Fonts.Where(f => !f.IsItalic && !f.IsBold && !f.IsSymbolic).Select(f => f.FontNames[0]).Distinct().ToList();
        }

        private static List<FontInfo> Fonts
        {
            get
            {
                lock (sync)
                {
                    if (fonts == null)
                    {
                        fonts = new List<FontInfo>();
                        var folders = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
                        if (Environment.OSVersion.Platform == PlatformID.Unix)
                        {
                            folders.Add("/usr/share/fonts");
                            folders.Add("/usr/local/share/fonts");
                        }
                        foreach (string folder in folders.Where(Directory.Exists))
                        {
                            foreach (string file in Directory.GetFiles(folder, "*.tt?", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                            {
                                try
                                {
                                    fonts.AddRange(FontInfo.Load(file));
                                }
                                catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException)
                                {
                                    // Not a TrueType outline font, or unreadable: left out of the index.
                                }
                            }
                        }
                    }
                    return fonts;
                }
            }
        }
        #endregion
    }
}
