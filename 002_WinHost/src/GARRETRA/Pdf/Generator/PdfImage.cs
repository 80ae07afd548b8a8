/*
 * Turns the first frame of a WPF JPEG encoder into an image XObject. The encoded JPEG bytes go in
 * unchanged under DCTDecode, so the stream stays uncompressed and its Length is set from the byte
 * count. For premultiplied BGRA frames where any pixel is below full opacity, the alpha channel is
 * copied into a nested grayscale soft-mask image, linked as SMask.
 */
using System.Globalization;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GARRETRA.Pdf.Generator
{
    internal class PdfImage : PdfImageBase
    {
        #region Constructors
        public PdfImage(PdfDocument doc, JpegBitmapEncoder image) :
            base(doc, image, image.Frames[0].PixelWidth, image.Frames[0].PixelHeight)
        {
            SetEntry("Filter", "/DCTDecode");
            SetEntry("ColorSpace", "/DeviceRGB");
            SupportTransparency(image);

            compressStream = false;

            using (var memoryStream = new MemoryStream())
            {
                image.Save(memoryStream);
                var bytes = memoryStream.ToArray();
                SetEntry("Length", bytes.Length.ToString(CultureInfo.InvariantCulture));
                SetContent(bytes);
            }
        }

        private void SupportTransparency(JpegBitmapEncoder bitmap)
        {
            var bitmapFrame = bitmap.Frames[0];
            if (bitmapFrame.Format != PixelFormats.Pbgra32)
            {
                return;
            }
            var width = bitmapFrame.PixelWidth;
            var height = bitmapFrame.PixelHeight;
            bool isSetMask = false;
            var mask = new byte[width * height];
            // Stride is the number of bytes per row. A width of 3 at 32 bits gives (96 + 7) / 8 =
            // 12 bytes, so each row holds 3 ints.
            var stride = (width * bitmapFrame.Format.BitsPerPixel + 7) / 8;
            var pixels = new int[stride * height];
            bitmapFrame.CopyPixels(pixels, stride, 0);
            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < height; y++)
                {
                    // The top byte of each 32-bit BGRA pixel is alpha. With the 12-byte stride
                    // above, pixel (1, 2) is read at index 1 + 2 * 12 / 4 = 7.
                    var maskByte = (byte)(((pixels[x + y * stride / 4]) & 0xFF000000) >> 24);
                    if (maskByte != 0xFF && !isSetMask)
                    {
                        isSetMask = true;
                    }
                    mask[x + y * width] = maskByte;
                }
            }
            if (isSetMask)
            {
                var pdfSMask = new PdfSMask(Doc, bitmap, mask);
                SetEntry("SMask", pdfSMask, true);
            }
        }

        /// <summary>
        /// The mask shares width, height and 8 bits per component with the parent image, but unlike
        /// the JPEG its stream is compressed.
        /// </summary>
        sealed class PdfSMask : PdfImageBase
        {
            internal PdfSMask(PdfDocument doc, JpegBitmapEncoder bitmap, byte[] mask)
                : base(doc, bitmap)
            {
                compressStream = true;
                SetEntry("ColorSpace", "/DeviceGray");
                SetContent(mask);
            }
        }
        #endregion  
    }
}
