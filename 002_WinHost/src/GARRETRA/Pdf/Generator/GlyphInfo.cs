using System.Collections.Generic;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// One shaped cluster: the text it stands for and the glyph ids that draw it in its font. The
    /// shaper also hands in the font and the cluster's position, which nothing reads.
    /// </summary>
    class GlyphInfo
    {

        #region Constructors
        /// <summary>
        /// The glyph list is copied, because the shaper clears and reuses its list.
        /// </summary>
        internal GlyphInfo(FontInfo fontInfo, char chr, List<int> glyphs, int pos)
            : this(chr.ToString(), glyphs.ToArray())
        {
        }

        internal GlyphInfo(FontInfo fontInfo, string text, int glyph, int pos)
            : this(text, new[] { glyph })
        {
        }

        internal GlyphInfo(FontInfo fontInfo, char chr, int glyph, int pos)
            : this(chr.ToString(), new[] { glyph })
        {
        }

        private GlyphInfo(string text, int[] glyphs)
        {
            Text = text;
            Glyphs = glyphs;
        }
        #endregion

        #region Properties
        internal string Text { get; }

        internal int[] Glyphs { get; }
        #endregion
    }
}
