/*
 * The descendant font of a Type0 font: a TrueType CID font whose CIDs are the glyph ids
 * (CIDToGIDMap /Identity). It collects the glyphs that are drawn; Update embeds a subset of the
 * font holding those glyphs, with their widths, under a subset name such as "ABCDEF+DejaVuSans".
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GARRETRA.Pdf.Generator
{
    class PdfCidFont : PdfDictionary
    {

        #region Fields
        private readonly FontInfo fontInfo;
        private readonly PdfFontDescriptor fontDescriptor;
        private readonly PdfWidthArray widthArray;
        private readonly SortedDictionary<int, string> keepList = new SortedDictionary<int, string>();
        private string baseFontName;
        private bool disposedValue;
        #endregion

        #region Methods

        #region Constructors
        /// <summary>
        /// A font that is not installed is replaced by the first plain installed font.
        /// </summary>
        internal PdfCidFont(PdfDocument doc, string fontName, bool italic, bool bold, bool trueType)
            : base(doc)
        {
            fontInfo = FontDirectory.FindFontInfo(fontName, italic, bold)
                       ?? FontDirectory.FindFontInfo(FontDirectory.PlainFonts().First(), false, false);
            baseFontName = fontInfo.PostScriptName;
            SetEntry("Type", "/Font");
            SetEntry("Subtype", trueType ? "/CIDFontType2" : "/CIDFontType0");
            SetEntry("BaseFont", "/" + baseFontName);
            SetEntry("CIDSystemInfo", "<< /Registry (Adobe) /Ordering (Identity) /Supplement 0 >>");
            fontDescriptor = new PdfFontDescriptor(doc);
            SetEntry("FontDescriptor", fontDescriptor);
            widthArray = new PdfWidthArray(doc);
            SetEntry("W", widthArray);
            SetEntry("CIDToGIDMap", "/Identity");
        }
        #endregion

        #region Routines
        internal void Add(GlyphInfo[] glyphs)
        {
            foreach (GlyphInfo glyph in glyphs)
            {
                Add(glyph);
            }
        }

        /// <summary>
        /// The first glyph of a cluster stands for its text; further glyphs of it stand for none.
        /// </summary>
        internal void Add(GlyphInfo glyph)
        {
            for (int i = 0; i < glyph.Glyphs.Length; i++)
            {
                if (!keepList.TryGetValue(glyph.Glyphs[i], out string text) || text.Length == 0)
                {
                    keepList[glyph.Glyphs[i]] = i == 0 ? glyph.Text : string.Empty;
                }
            }
        }

        /// <summary>
        /// Embeds the subset, names it and writes the widths of the glyphs kept (0 for the others),
        /// scaled to 1000 units per em.
        /// </summary>
        internal FontInfo Update()
        {
            byte[] content = fontInfo.Subset(keepList.Keys);
            baseFontName = SubsetTag() + "+" + fontInfo.PostScriptName;
            SetEntry("BaseFont", "/" + baseFontName);
            fontDescriptor.Update(fontInfo, content, baseFontName);

            widthArray.Clear();
            int last = keepList.Count == 0 ? 0 : keepList.Keys.Last();
            for (int glyph = 0; glyph <= last; glyph++)
            {
                int width = keepList.ContainsKey(glyph) ? fontInfo.GlyphWidth(glyph) * 1000 / fontInfo.UnitsPerEm : 0;
                widthArray.AddEntry(width.ToString(CultureInfo.InvariantCulture));
            }
            return fontInfo;
        }

        /// <summary>
        /// Six capital letters that depend on the glyphs kept, so different subsets of one font get
        /// different names.
        /// </summary>
        private string SubsetTag()
        {
            uint hash = 2166136261;
            foreach (int glyph in keepList.Keys)
            {
                hash = (hash ^ (uint)glyph) * 16777619;
            }
            var tag = new StringBuilder();
            for (int i = 0; i < 6; i++)
            {
                tag.Append((char)('A' + hash % 26));
                hash /= 26;
            }
            return tag.ToString();
        }
        #endregion

        #region Properties
        internal FontInfo FontInfo
        {
            get
            {
                return fontInfo;
            }
        }

        /// <summary>
        /// Name of the font in a page's Font resources, e.g. "F3".
        /// </summary>
        internal string PdfName
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "F{0:d}", objectId);
            }
        }

        internal string BaseFontName
        {
            get
            {
                return baseFontName;
            }
        }

        /// <summary>
        /// The glyphs drawn, by glyph id, with the text each stands for.
        /// </summary>
        internal SortedDictionary<int, string> KeepList
        {
            get
            {
                return keepList;
            }
        }
        #endregion

        #region Clean up
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposedValue = true;
                    fontDescriptor?.Dispose();
                }
            }
        }
        #endregion

        #endregion
    }
}
