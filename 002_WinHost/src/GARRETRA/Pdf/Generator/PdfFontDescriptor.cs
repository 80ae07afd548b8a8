/*
 * Produces a font descriptor dictionary that embeds a font program in an owned byte stream under
 * FontFile2. The constructor only links the stream. Update must run before writing, to fill the
 * stream and the metrics, which it rescales from font units to the 1000-unit glyph space of PDF.
 * Dispose releases the stream after the base class.
 */
using System;
using System.Globalization;

namespace GARRETRA.Pdf.Generator
{
    class PdfFontDescriptor : PdfDictionary
    {

        #region Fields
        private readonly PdfByteStream fontStream;
        private bool disposedValue;
        #endregion

        #region Methods

        #region Constructors
        internal PdfFontDescriptor(PdfDocument doc)
            : base(doc)
        {
            fontStream = new PdfByteStream(doc);
            SetEntry("Type", "/FontDescriptor");
            SetEntry("FontFile2", fontStream);
        }
        #endregion

        #region Routines
        /// <summary>
        /// Can be called again; each call replaces the stream content and every entry it sets.
        /// </summary>
        internal void Update(FontInfo fontInfo, byte[] content, string fontName)
        {
            fontStream.SetContent(content);
            // Length1 is the byte count of the font program before compression; the stream writes
            // its own Length from the bytes it writes.
            fontStream.SetEntry("Length1", content.Length.ToString(CultureInfo.InvariantCulture));

            SetEntry("ItalicAngle", fontInfo.ItalicAngle.ToString(CultureInfo.InvariantCulture));
            // Metrics are rescaled by 1000 / UnitsPerEm: with UnitsPerEm 2048, an ascent of 1024
            // becomes 500.
            SetEntry("Ascent", (fontInfo.Ascent * 1000 / fontInfo.UnitsPerEm).ToString(CultureInfo.InvariantCulture));
            SetEntry("Descent", (fontInfo.Descent * 1000 / fontInfo.UnitsPerEm).ToString(CultureInfo.InvariantCulture));
            SetEntry("CapHeight", (fontInfo.CapsHeight * 1000 / fontInfo.UnitsPerEm).ToString(CultureInfo.InvariantCulture));
            SetEntry("StemV", fontInfo.StemV.ToString(CultureInfo.InvariantCulture));
            SetEntry("FontName", "/" + fontName);
            // Flags holds the decimal string of the bit set built by GetFontFlags.
            SetEntry("Flags", GetFontFlags(fontInfo));

            PdfArray bBoxArray = new PdfArray(Doc, false);
            // The cast to int applies before the scaling, so fractional bounds are truncated
            // first. The four values are the lower-left and upper-right corners.
            bBoxArray.AddEntry((int)fontInfo.BBox.Left * 1000 / fontInfo.UnitsPerEm);
            bBoxArray.AddEntry((int)fontInfo.BBox.Top * 1000 / fontInfo.UnitsPerEm);
            bBoxArray.AddEntry((int)fontInfo.BBox.Right * 1000 / fontInfo.UnitsPerEm);
            bBoxArray.AddEntry((int)fontInfo.BBox.Bottom * 1000 / fontInfo.UnitsPerEm);
            SetEntry("FontBBox", bBoxArray);
        }

        /// <summary>
        /// Sets one bit for each true property, at the positions of the PDF font descriptor flags.
        /// The flags are numbered 1, 2, 3, 4, 6, 7, 17, 18 and 19 from bit 1, so the shifts here
        /// run from 0 to 18. A serif, non-symbolic font gives 2 + 32 = 34.
        /// </summary>
        private static string GetFontFlags(FontInfo fontInfo)
        {
            int flags = 0;
            if (fontInfo.IsFixedPitch)
            {
                flags |= 1 << 0;
            }
            if (fontInfo.IsSerif)
            {
                flags |= 1 << 1;
            }
            if (fontInfo.IsSymbolic)
            {
                flags |= 1 << 2;
            }
            if (fontInfo.IsScript)
            {
                flags |= 1 << 3;
            }
            if (fontInfo.IsNonSymbolic)
            {
                flags |= 1 << 5;
            }
            if (fontInfo.IsItalic)
            {
                flags |= 1 << 6;
            }
            if (fontInfo.IsAllCap)
            {
                flags |= 1 << 16;
            }
            if (fontInfo.IsSmallCap)
            {
                flags |= 1 << 17;
            }
            if (fontInfo.IsBold)
            {
                flags |= 1 << 18;
            }
            return flags.ToString(CultureInfo.InvariantCulture);
        }


        #endregion

        #region Clean up
        protected override void Dispose(bool disposing)
        {
            // The base dispose runs first, and disposedValue stops the stream from being disposed
            // twice.
            base.Dispose(disposing);
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposedValue = true;
                    fontStream?.Dispose();
                }
            }
        }
        #endregion
        #endregion
    }
}
