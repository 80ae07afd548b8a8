/*
 * Represents a composite PDF font that wraps a CID font and a ToUnicode CMap. Glyphs passed to Add
 * go straight to the CID font. Update then rebuilds the CMap from the CID font's info and keep
 * list. It also replaces the constructor's BaseFont with the CID font's own base name.
 */
namespace GARRETRA.Pdf.Generator
{
	internal class PdfType0Font : PdfFont
	{
		private readonly PdfCidFont cidFont;
		private readonly PdfCMap cmap;
		private bool disposedValue;

		internal PdfType0Font(PdfDocument doc, string fontName, bool italic, bool bold, bool trueType)
			: base(doc, fontName, italic, bold)
		{
			SetEntry("Type", "/Font");
			SetEntry("Subtype", "/Type0");
			cidFont = new PdfCidFont(doc, fontName, italic, bold, trueType);
			SetEntry("BaseFont", "/" + cidFont.PdfName);

			// We need to generate a CMap (code to Unicode) and a ToUnicode reference
			SetEntry("Encoding", "/Identity-H");
			// With Identity-H, each two-byte code in the content stream is used unchanged as a CID
			// of this single descendant font.
			SetEntry("DescendantFonts", "[" + cidFont.Reference + "]");
			cmap = new PdfCMap(doc);
			SetEntry("ToUnicode", cmap);
		}

		internal override void Update()
		{
			var fontInfo = cidFont.Update();
			cmap.Update(fontInfo, cidFont.KeepList);
			SetEntry("BaseFont", "/" + cidFont.BaseFontName);
		}

		internal override void Add(GlyphInfo[] glpyhs)
		{
			cidFont.Add(glpyhs);
		}
		
		internal override void Add(GlyphInfo glyph)
		{
			cidFont.Add(glyph);
		}

		/// <summary>
		/// The installed face the glyphs come from.
		/// </summary>
		internal FontInfo FontInfo
		{
			get
			{
				return cidFont.FontInfo;
			}
		}

		/// <summary>
		/// Return our PDF specific font name, e.g. "F3".
		/// </summary>
		internal override string PdfName
		{
			get
			{
				return cidFont.PdfName;
			}
		}

		/// <summary>
		/// Method: Dispose(bool) Be careful. This is called by the Destructor so don't get reference counted objects that
		/// might already have been tidied up.
		/// </summary>
		/// <param name="disposing">bool: true if explictly called.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            
			// Base disposal always runs first. The child font and CMap are released only once, and
			// only on explicit disposal, never from the finalizer.
			if (disposedValue)
			{
				return;
			}
			if (!disposing)
			{
				return;
			}
			disposedValue = true;
													
			cidFont?.Dispose();
			cmap?.Dispose();
		}
	}
}
