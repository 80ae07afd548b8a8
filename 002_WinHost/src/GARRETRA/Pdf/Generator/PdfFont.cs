/*
 * Abstract base for fonts placed in page resources. Name, bold and italic are fixed at
 * construction. Subclasses supply the name that pages list the font under (PdfName), accept the
 * glyphs used, and rebuild their dictionary in Update.
 */
namespace GARRETRA.Pdf.Generator
{
    abstract class PdfFont : PdfDictionary
    {

        #region Fields
        private readonly string fontName;
        private readonly bool bold;
        private readonly bool italic;
        #endregion

        #region Methods
        protected PdfFont(PdfDocument doc, string fontName, bool italic, bool bold)
            : base(doc)
        {
            this.fontName = fontName;
            this.bold = bold;
            this.italic = italic;
        }

        internal abstract void Update();
        #endregion

        #region Properties
        /// <summary>
        /// PdfPage.AddFont uses this as the key in the page's Font dictionary.
        /// </summary>
        internal abstract string PdfName { get; }

        public string FontName
        {
            get
            {
                return fontName;
            }
        }

        public bool Bold
        {
            get
            {
                return bold;
            }
        }

        public bool Italic
        {
            get
            {
                return italic;
            }
        }
        #endregion

        internal abstract void Add(GlyphInfo[] glpyhs);
        internal abstract void Add(GlyphInfo glyph);
    }
}
