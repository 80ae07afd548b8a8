using System.Collections.Generic;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// One shaped cluster: the text it stands for, the font that shaped it and the glyph ids that
    /// draw it in that font. The shaper also hands in the cluster's position, which nothing reads.
    /// </summary>
    class GlyphInfo
    {

        #region Constructors
        /// <summary>
        /// The glyph list is copied, because the shaper clears and reuses its list.
        /// </summary>
        internal GlyphInfo(FontInfo fontInfo, char chr, List<int> glyphs, int pos)
            : this(fontInfo, chr.ToString(), glyphs.ToArray())
        {
        }

        internal GlyphInfo(FontInfo fontInfo, string text, int glyph, int pos)
            : this(fontInfo, text, new[] { glyph })
        {
        }

        internal GlyphInfo(FontInfo fontInfo, char chr, int glyph, int pos)
            : this(fontInfo, chr.ToString(), new[] { glyph })
        {
        }

        private GlyphInfo(FontInfo fontInfo, string text, int[] glyphs)
        {
            FontInfo = fontInfo;
            Text = text;
            Glyphs = glyphs;
        }
        #endregion

        #region Properties
        internal FontInfo FontInfo { get; }

        internal string Text { get; }

        internal int[] Glyphs { get; }
        #endregion
    }
}
