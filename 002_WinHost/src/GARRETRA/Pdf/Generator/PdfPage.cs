/*
 * Builds one page: its page dictionary, a content stream that drawing calls append operators to,
 * and a resources dictionary. The resources hold fonts, images, tiling patterns and opacity states
 * under page-local names made of Im, P or Gs plus a counter. The image, pattern and graphics-state
 * sub-dictionaries are created on first use. Link annotations go into Annots, with coordinates
 * flipped against the media box. WriteEntries adds Parent, MediaBox and the Contents reference
 * after the base entries, and Dispose releases the owned streams and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GARRETRA.Pdf.Generator
{
    class PdfPage : PdfDictionary
    {

        #region Fields
        private readonly PdfPageTree parent;
        /// <summary>
        /// Maps each pattern instance already placed on this page to its name. When
        /// Doc.GetPdfPattern returns an instance seen before, its earlier name (such as P1) is
        /// reused instead of adding a new one.
        /// </summary>
        private readonly Dictionary<PdfImagePattern, string> usedPatterns = new Dictionary<PdfImagePattern, string>();
        /// <summary>
        /// Keyed by alpha byte. Fill and stroke keep separate maps because the same byte yields
        /// different states (ca versus CA).
        /// </summary>
        private readonly Dictionary<byte, string> usedAlphaFills = new Dictionary<byte, string>();
        private readonly Dictionary<byte, string> usedAlphaStrokes = new Dictionary<byte, string>();
        /// <summary>
        /// Copied from the document at construction. With no value, MediaBox is omitted and link
        /// coordinates are not flipped.
        /// </summary>
        private Rect? mediaBox;
        private readonly PdfByteStream contents;
        private readonly PdfDictionary resources;
        private readonly PdfArray annotsArray;
        private PdfDictionary imageDictionary;
        private PdfDictionary patternDictionary;
        private PdfDictionary graphicStateDictionary;
        private int imageCount;
        private int patternCount;
        /// <summary>
        /// A single counter serves both fill and stroke labels, so names never collide: fill 128
        /// then stroke 64 give Gs1 and Gs2.
        /// </summary>
        private int graphicStateCount;
        private readonly List<PdfFont> fontList;
        private readonly PdfDictionary fontDictionary;
        /// <summary>
        /// Counts the q operators still open, so RestoreGraphicState can skip a Q that has no
        /// matching q.
        /// </summary>
        private int graphicStateDepth;
        /// <summary>
        /// Set once this page writes any fill opacity; from then on, 255 must be written explicitly
        /// to undo an earlier lower value.
        /// </summary>
        private bool alphaFillUsed;
        private bool alphaStrokeUsed;
        private bool disposedValue;
        /// <summary>
        /// Static and shared by all pages: page counts the pages built for lastDoc, and starts
        /// again at 1 when a page is built for a different document.
        /// </summary>
        private static PdfDocument lastDoc;
        private static int page;
        #endregion

        #region Methods

        #region Constructors
        internal PdfPage(PdfDocument doc, PdfPageTree parent)
            : base(doc)
        {
            this.parent = parent;
            this.fontList = new List<PdfFont>();
            this.mediaBox = doc.MediaBox;
            this.contents = new PdfByteStream(doc);
            this.resources = new PdfDictionary(doc, false);
            PdfArray procSetArray = new PdfArray(doc);
            procSetArray.AddEntry(@"/PDF");
            procSetArray.AddEntry(@"/Text");
            procSetArray.AddEntry(@"/ImageB");
            procSetArray.AddEntry(@"/ImageC");
            procSetArray.AddEntry(@"/ImageI");
            resources.SetEntry("ProcSet", procSetArray);
            this.fontDictionary = new PdfDictionary(doc, false);
            resources.SetEntry("Font", fontDictionary);
            SetEntry("Type", "/Page");
            SetEntry("Resources", resources);

            annotsArray = new PdfArray(doc, false);
            SetEntry("Annots", annotsArray);

            if (!ReferenceEquals(lastDoc, doc))
            {
                page = 0;
            }
            lastDoc = doc;
            page++;
        }
        #endregion

        /// <summary>
        /// src is the clickable area and dest the target point, both in this page's drawing units.
        /// page is the index of the target page, which is resolved only when the annotation is
        /// written. Both src and dest are scaled by 0.75.
        /// </summary>
        internal void AddAnnotionLink(Rect src, int page, Point dest)
        {
            src.Scale(0.75, 0.75);
            dest.X *= 0.75;
            dest.Y *= 0.75;

            // Flips Y against the media box height. With height 792 and a scaled dest of (150,
            // 75), the target becomes (150, 717); the rectangle's new top is the box height minus
            // the old top minus the rectangle's height.
            if (mediaBox.HasValue)
            {
                src = new Rect(src.Left, mediaBox.Value.Height - src.Top - src.Height, src.Width, src.Height);
                dest = new Point(dest.X, mediaBox.Value.Height - dest.Y);
            }

            PdfAnnotation pdfAnnotation = new PdfAnnotation(Doc, src, page, dest);
            annotsArray.AddEntry(pdfAnnotation.Reference);
        }

        private void EnsureImageDictionary()
        {
            if (imageDictionary == null)
            {
                imageDictionary = new PdfDictionary(Doc, false);
                resources.SetEntry("XObject", imageDictionary);
            }
        }

        private void EnsurePatternDictionary()
        {
            if (patternDictionary == null)
            {
                patternDictionary = new PdfDictionary(Doc, false);
                resources.SetEntry("Pattern", patternDictionary);
            }
        }

        private void EnsureGraphicsStateDictionary()
        {
            if (graphicStateDictionary == null)
            {
                graphicStateDictionary = new PdfDictionary(Doc, false);
                resources.SetEntry("ExtGState", graphicStateDictionary);
            }
        }

        internal void AddImage(JpegBitmapEncoder image, double x, double y)
        {
            AddImage(image, x, y, image.Frames[0].PixelWidth, image.Frames[0].PixelHeight);
        }

        /// <summary>
        /// Writes a "/GsN gs" line that selects a stroke opacity state. A fully opaque value is
        /// skipped until the page has used stroke opacity, since opacity starts at full; after that
        /// it is written so an earlier lower value is undone. Each new byte gets a state from the
        /// document and a new label; a repeated byte reuses its label.
        /// </summary>
        internal void SetStrokeAlpha(byte stroke)
        {
            if (!alphaStrokeUsed && stroke == 0xFF)
            {
                return;
            }
            alphaStrokeUsed = true;
            string label;
            if (!usedAlphaStrokes.ContainsKey(stroke))
            {
                PdfGraphicState graphicState = Doc.GetGraphicStateAlphaStroke(stroke);
                EnsureGraphicsStateDictionary();
                label = string.Format(CultureInfo.InvariantCulture, "Gs{0}", ++graphicStateCount);
                usedAlphaStrokes[stroke] = label;
                graphicStateDictionary.SetEntry(label, graphicState);
            }
            else
            {
                label = usedAlphaStrokes[stroke];
            }
            AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0:s} gs", label));
        }

        /// <summary>
        /// Works like SetStrokeAlpha for fill opacity, sharing the same Gs label counter.
        /// </summary>
        internal void SetFillAlpha(byte fill)
        {
            if (!alphaFillUsed && fill == 0xFF)
            {
                return;
            }
            alphaFillUsed = true;
            string label;
            if (!usedAlphaFills.ContainsKey(fill))
            {
                PdfGraphicState graphicState = Doc.GetGraphicStateAlphaFill(fill);
                label = string.Format(CultureInfo.InvariantCulture, "Gs{0}", ++graphicStateCount);
                usedAlphaFills[fill] = label;
                EnsureGraphicsStateDictionary();
                graphicStateDictionary.SetEntry(label, graphicState);

            }
            else
            {
                label = usedAlphaFills[fill];
            }
            AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0:s} gs", label));
        }

        /// <summary>
        /// Each call adds a new Im name, even for an image already placed. The cm matrix maps the
        /// image's unit square to width by negative height at (x, y), which flips the image
        /// vertically: 100 by 50 at (10, 20) writes "100.00 0 0 -50.00 10.00 20.00 cm". The q and Q
        /// around it keep that matrix from affecting later drawing.
        /// </summary>
        internal void AddImage(JpegBitmapEncoder image, double x, double y, double width, double height)
        {
            EnsureImageDictionary();
            PdfImage pdfImage = null;
            try
            {
                pdfImage = Doc.GetPdfImage(image);
                var name = string.Format(CultureInfo.InvariantCulture, "Im{0}", ++imageCount);
                imageDictionary.SetEntry(name, pdfImage);
                // Once the dictionary holds the image, the local is cleared, so the finally block
                // disposes the image only if handing it over failed.
                pdfImage = null;

                SaveGraphicState();
                width = PdfDocument.ClampPdf(width);
                height = PdfDocument.ClampPdf(height);
                x = PdfDocument.ClampPdf(x);
                y = PdfDocument.ClampPdf(y);
                AddContentLine(string.Format(CultureInfo.InvariantCulture, "{0:f} 0 0 {1:f} {2:f} {3:f} cm",
                                width, -1 * height, x, y));
                AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0} Do", name));
                RestoreGraphicState();

            }
            finally
            {
                pdfImage?.Dispose();
            }
        }

        /// <summary>
        /// Makes a tiling pattern the current fill color without saving graphics state, so later
        /// fills in this stream use it until the color or an enclosing state changes. The tile size
        /// is the pixel size times the scale, truncated: 64 pixels at 1.5 gives 96.
        /// </summary>
        internal void TileImage(JpegBitmapEncoder image, double xScale, double yScale, Matrix patternMatrix)
        {
            EnsurePatternDictionary();
            PdfImage pdfImage = null;
            PdfImagePattern pdfPattern = null;
            try
            {
                pdfImage = Doc.GetPdfImage(image);
                pdfPattern = Doc.GetPdfPattern(
                            pdfImage, (int)(image.Frames[0].PixelWidth * xScale),
                            (int)(image.Frames[0].PixelHeight * yScale), patternMatrix);
                string name;
                if (usedPatterns.ContainsKey(pdfPattern))
                {
                    name = usedPatterns[pdfPattern];
                }
                else
                {
                    name = string.Format(CultureInfo.InvariantCulture, "P{0}", ++patternCount);
                    patternDictionary.SetEntry(name, pdfPattern);
                    usedPatterns[pdfPattern] = name;
                }
                // Both locals are cleared after hand-over, so the finally block disposes them only
                // when an exception came earlier.
                pdfImage = null;
                pdfPattern = null;

                AddContentLine("/Pattern cs");
                AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0} scn", name));
            }
            finally
            {
                pdfImage?.Dispose();
                pdfPattern?.Dispose();
            }

        }

        /// <summary>
        /// Fills one rectangle with the tiled image inside q and Q, so the pattern color does not
        /// outlast the call. The rectangle uses four decimals: x 10, y 20, 100 by 50 gives "10.0000
        /// 20.0000 100.0000 50.0000 re".
        /// </summary>
        internal void TileImage(JpegBitmapEncoder image, double x, double y, double width, double height, double xScale, double yScale, Matrix patternMatrix)
        {
            EnsurePatternDictionary();
            PdfImage pdfImage = null;
            PdfImagePattern pdfPattern = null;
            try
            {
                pdfImage = Doc.GetPdfImage(image);
                pdfPattern = Doc.GetPdfPattern(
                            pdfImage, (int)(image.Frames[0].PixelWidth * xScale),
                            (int)(image.Frames[0].PixelHeight * yScale), patternMatrix);
                string name;
                if (usedPatterns.ContainsKey(pdfPattern))
                {
                    name = usedPatterns[pdfPattern];
                }
                else
                {
                    name = string.Format(CultureInfo.InvariantCulture, "P{0}", ++patternCount);
                    patternDictionary.SetEntry(name, pdfPattern);
                    usedPatterns[pdfPattern] = name;

                }
                pdfImage = null;
                pdfPattern = null;

                SaveGraphicState();
                AddContentLine("/Pattern cs");

                width = PdfDocument.ClampPdf(width);
                height = PdfDocument.ClampPdf(height);
                x = PdfDocument.ClampPdf(x);
                y = PdfDocument.ClampPdf(y);
                AddContentLine(String.Format(CultureInfo.InvariantCulture, "/{0} scn", name));
                AddContentLine(String.Format(CultureInfo.InvariantCulture, "{0:F4} {1:F4} {2:F4} {3:F4} re", x, y, width, height));
                AddContentLine("f");

                RestoreGraphicState();
            }
            finally
            {
                pdfPattern?.Dispose();
                pdfImage?.Dispose();
            }
        }

        internal void SaveGraphicState()
        {
            graphicStateDepth++;
            AddContentLine("q");
        }

        /// <summary>
        /// A restore without a matching save writes nothing, so the stream never holds more Q than
        /// q.
        /// </summary>
        internal void RestoreGraphicState()
        {
            if (graphicStateDepth > 0)
            {
                graphicStateDepth--;
                AddContentLine("Q");
            }
        }

        /// <summary>
        /// Each font instance goes into the Font dictionary once, under its PdfName; later calls
        /// with the same instance do nothing.
        /// </summary>
        internal void AddFont(PdfFont font)
        {
            if (!fontList.Contains(font))
            {
                fontList.Add(font);
                fontDictionary.SetEntry(font.PdfName, font);
            }
        }


        internal void AddContentLine(string content)
        {
            contents.AddContentLine(content);
        }


        internal void AddContent(string content)
        {
            contents.AddContent(content);
        }


        protected override void WriteEntries(PdfWriter writer)
        {
            base.WriteEntries(writer);
            writer.Write("/Parent ");
            writer.Write(parent.Reference);
            writer.Write("\n");
            if (mediaBox.HasValue)
            {
                // Each bound is rounded to the nearest integer by adding 0.5 and truncating: 612.4
                // gives 612 and 0.6 gives 1.
                writer.Write(String.Format(CultureInfo.InvariantCulture, "/MediaBox [{0:d} {1:d} {2:d} {3:d}] ",
                 (int)(mediaBox.Value.Left + 0.5), (int)(mediaBox.Value.Top + 0.5),
                 (int)(mediaBox.Value.Right + 0.5), (int)(mediaBox.Value.Bottom + 0.5)));
            }
            writer.Write("\n");
            writer.Write("/Contents ");
            writer.Write(contents.Reference);
            writer.Write("\n");
        }
        
        protected override void Dispose(bool disposing)
        {
            // The owned streams and dictionaries are disposed once, after the base class.
            base.Dispose(disposing);
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposedValue = true;
                    contents?.Dispose();
                    resources?.Dispose();
                    imageDictionary?.Dispose();
                    patternDictionary?.Dispose();
                    graphicStateDictionary?.Dispose();
                    fontDictionary?.Dispose();
                }
            }
        }
        #endregion
    }
}
