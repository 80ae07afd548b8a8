/*
 * The document that every PDF object belongs to. It hands out object ids and keeps the objects in
 * id order, keeps one alpha graphic state per opacity, one image per encoder and one pattern per
 * image, size and matrix, and writes the whole file on Save: header, every independent object,
 * the cross-reference table and the trailer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

// WinHost's PDF canvas creates documents, starts pages, draws text and saves.
[assembly: InternalsVisibleTo("WinHost")]

namespace GARRETRA.Pdf.Generator
{
    public sealed class PdfDocument : IDisposable
    {
        /// <summary>
        /// How text is drawn by the host.
        /// </summary>
        public enum TextMode
        {
            Normal,
            Alternate
        }

        #region Fields
        /// <summary>
        /// Largest coordinate a PDF reader is sure to accept (the 16-bit integer limit of PDF 1.4).
        /// </summary>
        private const double PdfLimit = 32767.0;
        private readonly Stream output;
        private readonly List<PdfObject> objects = new List<PdfObject>();
        private readonly Dictionary<byte, PdfGraphicState> alphaFills = new Dictionary<byte, PdfGraphicState>();
        private readonly Dictionary<byte, PdfGraphicState> alphaStrokes = new Dictionary<byte, PdfGraphicState>();
        /// <summary>
        /// Keyed by the JpegBitmapEncoder, held as object so that the document loads where WPF
        /// imaging is absent (Mono).
        /// </summary>
        private readonly Dictionary<object, PdfImage> images = new Dictionary<object, PdfImage>();
        private readonly Dictionary<Tuple<PdfImage, int, int, Matrix>, PdfImagePattern> patterns =
            new Dictionary<Tuple<PdfImage, int, int, Matrix>, PdfImagePattern>();
        private readonly Dictionary<Tuple<string, bool, bool>, PdfType0Font> fonts = new Dictionary<Tuple<string, bool, bool>, PdfType0Font>();
        private readonly PdfDictionary catalog;
        private readonly PdfPageTree pageTree;
        private int lastId;
        private bool disposedValue;
        #endregion

        #region Constructors
        /// <summary>
        /// A document written to output on Save, every page with the given media box in points.
        /// The output stream must be seekable; Save closes it.
        /// </summary>
        public PdfDocument(Stream output, Rect mediaBox)
        {
            this.output = output;
            MediaBox = mediaBox;
            catalog = new PdfDictionary(this);
            pageTree = new PdfPageTree(this);
            catalog.SetEntry("Type", "/Catalog");
            catalog.SetEntry("Pages", pageTree);
        }
        #endregion

        #region Object registry
        internal int GetID()
        {
            return ++lastId;
        }

        /// <summary>
        /// Objects are added as they take their ids, so the list index is the id less one.
        /// </summary>
        internal void AddObject(PdfObject pdfObject)
        {
            objects.Add(pdfObject);
        }

        internal Rect? MediaBox { get; }

        internal static double ClampPdf(double value)
        {
            return Math.Max(-PdfLimit, Math.Min(PdfLimit, value));
        }
        #endregion

        #region Pages and resources
        internal PdfPage NewPage()
        {
            PdfPage page = new PdfPage(this, pageTree);
            pageTree.AddPage(page);
            return page;
        }

        /// <summary>
        /// The page at a zero-based index, or null past the last page.
        /// </summary>
        internal PdfPage GetPage(int page)
        {
            return pageTree.GetPage(page);
        }

        internal PdfGraphicState GetGraphicStateAlphaFill(byte fill)
        {
            if (!alphaFills.TryGetValue(fill, out PdfGraphicState graphicState))
            {
                graphicState = new PdfGraphicState(this);
                graphicState.SetAlphaFill(fill);
                alphaFills[fill] = graphicState;
            }
            return graphicState;
        }

        internal PdfGraphicState GetGraphicStateAlphaStroke(byte stroke)
        {
            if (!alphaStrokes.TryGetValue(stroke, out PdfGraphicState graphicState))
            {
                graphicState = new PdfGraphicState(this);
                graphicState.SetAlphaStroke(stroke);
                alphaStrokes[stroke] = graphicState;
            }
            return graphicState;
        }

        internal PdfImage GetPdfImage(JpegBitmapEncoder image)
        {
            if (!images.TryGetValue(image, out PdfImage pdfImage))
            {
                pdfImage = new PdfImage(this, image);
                images[image] = pdfImage;
            }
            return pdfImage;
        }

        /// <summary>
        /// The same image, cell size and matrix give the same pattern object, so a page lists it
        /// once.
        /// </summary>
        internal PdfImagePattern GetPdfPattern(PdfImage pdfImage, int scaledWidth, int scaledHeight, Matrix matrix)
        {
            var key = Tuple.Create(pdfImage, scaledWidth, scaledHeight, matrix);
            if (!patterns.TryGetValue(key, out PdfImagePattern pattern))
            {
                pattern = new PdfImagePattern(this, pdfImage, scaledWidth, scaledHeight, matrix);
                patterns[key] = pattern;
            }
            return pattern;
        }

        /// <summary>
        /// One embedded font per face and style, so every page lists the same font object.
        /// </summary>
        internal PdfType0Font GetFont(string fontName, bool italic, bool bold)
        {
            var key = Tuple.Create(fontName, italic, bold);
            if (!fonts.TryGetValue(key, out PdfType0Font font))
            {
                font = new PdfType0Font(this, fontName, italic, bold, true);
                fonts[key] = font;
            }
            return font;
        }
        #endregion

        #region Saving
        /// <summary>
        /// Brings the fonts up to date with the glyphs used, then writes the file and closes the
        /// output. Returns false, with the message in errorMessage, if a write failed.
        /// </summary>
        internal bool Save(out string errorMessage)
        {
            foreach (PdfFont font in objects.OfType<PdfFont>().ToList())
            {
                font.Update();
            }

            using (var writer = new PdfWriter(output, Encoding.UTF8))
            {
                if (!writer.Success)
                {
                    errorMessage = writer.ErrorMessage;
                    return false;
                }
                // The second line holds bytes above 127 so that transfer programs treat the file
                // as binary.
                writer.Write("%PDF-1.4\n%");
                writer.Write(new byte[] { 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' });
                foreach (PdfObject pdfObject in objects)
                {
                    pdfObject.WriteBody(writer);
                }

                long xrefOffset = writer.Position;
                writer.Write(string.Format(CultureInfo.InvariantCulture, "xref\n0 {0:d}\n", objects.Count + 1));
                writer.Write("0000000000 65535 f\r\n");
                foreach (PdfObject pdfObject in objects)
                {
                    pdfObject.WriteXRef(writer);
                }
                writer.Write(string.Format(CultureInfo.InvariantCulture,
                                           "trailer\n<< /Size {0:d} /Root {1} >>\nstartxref\n{2:d}\n%%EOF\n",
                                           objects.Count + 1, catalog.Reference, xrefOffset));
                errorMessage = writer.ErrorMessage;
                return writer.Success;
            }
        }
        #endregion

        #region Clean up
        public void Dispose()
        {
            if (!disposedValue)
            {
                disposedValue = true;
                foreach (IDisposable disposable in objects.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }
                objects.Clear();
                alphaFills.Clear();
                alphaStrokes.Clear();
                images.Clear();
                patterns.Clear();
                fonts.Clear();
                output?.Dispose();
            }
        }
        #endregion
    }
}
