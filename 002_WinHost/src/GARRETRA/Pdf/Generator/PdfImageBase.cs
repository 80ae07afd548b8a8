/*
 * Fills the dictionary entries common to every image XObject here: type, subtype, pixel width and
 * height, and 8 bits per component. The shorter constructor takes the size from the encoder's
 * first frame.
 */
using System.Globalization;
using System.Windows.Media.Imaging;

namespace GARRETRA.Pdf.Generator
{
    class PdfImageBase : PdfByteStream
    {

        #region Constructors
        public PdfImageBase(PdfDocument doc, JpegBitmapEncoder image)
            : this(doc, image, image.Frames[0].PixelWidth, image.Frames[0].PixelHeight)
        {
        }

        public PdfImageBase(PdfDocument doc, JpegBitmapEncoder image, int width, int height)
            : base(doc)
        {
            SetEntry("Type", "/XObject");
            SetEntry("Subtype", "/Image");
            SetEntry("Width", width.ToString(CultureInfo.InvariantCulture));
            SetEntry("Height", height.ToString(CultureInfo.InvariantCulture));
            SetEntry("BitsPerComponent", "8");
        }
        #endregion
    }
}
