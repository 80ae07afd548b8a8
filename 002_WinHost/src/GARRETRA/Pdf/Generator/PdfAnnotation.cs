/*
 * Builds a clickable link annotation that jumps to a point on another page of the same document.
 * The constructor fixes the clickable rectangle and a border, and leaves the Dest array empty.
 * WriteEntries fills that array when the document is written, once the target page can be looked
 * up by its index.
 */
using System.Windows;

namespace GARRETRA.Pdf.Generator
{
    class PdfAnnotation : PdfDictionary
    {
        #region Fields
        private PdfArray dest;
        private Point destPt;
        private int destPage = -1;
        #endregion

        #region Methods

        #region Constructors
        internal PdfAnnotation(PdfDocument doc, Rect src, int destPage, Point destPt)
            : base(doc)
        {
            this.destPage = destPage;
            this.destPt = destPt;
            SetEntry("Subtype", "/Link");
            // The border style has width 0, so the link draws no visible frame.
            PdfDictionary borderDictionary = new PdfDictionary(doc, false);
            borderDictionary.SetEntry("W", "0");
            SetEntry("BS", borderDictionary);

            dest = new PdfArray(doc, false);
            SetEntry("Dest", dest);

            PdfArray rectArray = new PdfArray(doc, false);
            rectArray.AddEntry(src.Left);
            rectArray.AddEntry(src.Top);
            rectArray.AddEntry(src.Right);
            rectArray.AddEntry(src.Bottom);
            SetEntry("Rect", rectArray);

        }
        #endregion

        protected override void WriteEntries(PdfWriter writer)
        {
            PdfPage page = Doc.GetPage(destPage);
            // If there is no page at this index, the annotation writes no entries at all.
            if (page != null)
            {
                // The array is cleared first, so writing the annotation again does not append a
                // second destination.
                dest.Clear();
                dest.AddEntry(page.Reference);
                // The entries form [page /XYZ x y 0]. Under the PDF standard, a zoom of 0 keeps
                // the viewer's current zoom.
                dest.AddEntry("/XYZ");
                dest.AddEntry(destPt.X);
                dest.AddEntry(destPt.Y);
                dest.AddEntry(0);
                base.WriteEntries(writer);
            }

        }
        #endregion
    }
}
