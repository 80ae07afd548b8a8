using System.Collections.Generic;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// One shaped cluster: the text it stands for, the glyph ids that draw it in its font, and the
    /// index of its first character in the whole string.
    /// </summary>
    class GlyphInfo
    {

        #region Constructors
        /// <summary>
        /// The glyph list is copied, because the shaper clears and reuses its list.
        /// </summary>
        internal GlyphInfo(FontInfo fontInfo, char chr, List<int> glyphs, int pos)
            : this(fontInfo, chr.ToString(), glyphs.ToArray(), pos)
        {
        }

        internal GlyphInfo(FontInfo fontInfo, string text, int glyph, int pos)
            : this(fontInfo, text, new[] { glyph }, pos)
        {
        }

        internal GlyphInfo(FontInfo fontInfo, char chr, int glyph, int pos)
            : this(fontInfo, chr.ToString(), new[] { glyph }, pos)
        {
        }

        private GlyphInfo(FontInfo fontInfo, string text, int[] glyphs, int pos)
        {
            FontInfo = fontInfo;
            Text = text;
            Glyphs = glyphs;
            Position = pos;
        }
        #endregion

        #region Properties
        internal FontInfo FontInfo { get; }

        internal string Text { get; }

        internal int[] Glyphs { get; }

        internal int Position { get; }
        #endregion
    }
}
