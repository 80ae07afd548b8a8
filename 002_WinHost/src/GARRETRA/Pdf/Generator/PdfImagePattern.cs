/*
 * Wraps an image as a colored tiling pattern that repeats it across a filled area. The pattern's
 * own content stream scales the image's unit square to the tile size and draws it. Its private
 * resources name the image Im1, independent of page names. It owns those resource dictionaries and
 * disposes them after the base stream.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace GARRETRA.Pdf.Generator
{
    class PdfImagePattern : PdfByteStream, IDisposable
    {

        #region Fields
        private readonly PdfDictionary imageDictionary;
        private readonly PdfDictionary resources;
        private bool disposedValue;
        #endregion

        #region Methods

        #region Constructors
        /// <summary>
        /// Create a new image pattern.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pdfImage"></param>
        /// <param name="scaledWidth"></param>
        /// <param name="scaledHeight"></param>
        /// <param name="matrix"></param>
        internal PdfImagePattern(PdfDocument doc, PdfImage pdfImage,
                                 int scaledWidth, int scaledHeight, Matrix matrix)
            : base(doc)
        {
            SetEntry("Type", "/Pattern");
            // PatternType 1 is a tiling pattern, PaintType 1 means the tile carries its own
            // colors, and TilingType 1 keeps the tile spacing constant.
            SetEntry("PatternType", "1");
            SetEntry("PaintType", "1");
            SetEntry("TilingType", "1");
            PdfArray bBoxArray = new PdfArray(doc, false);
            bBoxArray.AddEntry(0);
            bBoxArray.AddEntry(0);
            bBoxArray.AddEntry(scaledWidth);
            bBoxArray.AddEntry(scaledHeight);
            SetEntry("BBox", bBoxArray, false);
            // The steps equal the tile size, so tiles meet without gaps or overlap.
            SetEntry("XStep", scaledWidth.ToString(CultureInfo.InvariantCulture));
            SetEntry("YStep", scaledHeight.ToString(CultureInfo.InvariantCulture));

            // An identity matrix writes no Matrix entry. Any other matrix has its Y axis flipped,
            // and only its linear part is written, with the translation forced to 0 0; a scale of
            // 2 by 3 ends with M22 at -3. Matrix is a struct, so the caller's value stays
            // unchanged.
            if (!matrix.IsIdentity)
            {
                matrix.Scale(1, -1);
                string matrixString = String.Format(CultureInfo.InvariantCulture,
                                                    "[{0:f} {1:f} {2:f} {3:f} 0 0]",
                                                    matrix.M11, matrix.M12,
                                                    matrix.M21, matrix.M22);
                SetEntry("Matrix", matrixString);
            }

            resources = new PdfDictionary(doc);
            SetEntry("Resources", resources, false);

            imageDictionary = new PdfDictionary(doc);
            resources.SetEntry("XObject", imageDictionary);
            const string name = "Im1";
            imageDictionary.SetEntry(name, pdfImage);

            // A 50 by 40 tile gives "50.00 0 0 40.00 0 0 cm", which stretches the image's unit
            // square to the tile.
            AddContentLine(String.Format(CultureInfo.InvariantCulture, "{0:f} 0 0 {1:f} 0 0 cm", scaledWidth, scaledHeight));
            AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0} Do", name));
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
                    resources?.Dispose();
                    imageDictionary?.Dispose();
                }
            }
        }
        #endregion

        #endregion
    }
}
