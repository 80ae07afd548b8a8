using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// Stream object: its dictionary, then "stream", the bytes and "endstream". Length is set from
    /// the bytes actually written; unless compressStream is turned off the bytes are written
    /// zlib-compressed with the FlateDecode filter.
    /// </summary>
    class PdfByteStream : PdfDictionary
    {

        #region Fields
        protected bool compressStream = true;
        private readonly MemoryStream content = new MemoryStream();
        private bool disposedValue;
        #endregion

        #region Methods

        #region Constructors
        internal PdfByteStream(PdfDocument doc)
            : base(doc)
        {
        }
        #endregion

        #region Routines
        /// <summary>
        /// Replaces the whole content.
        /// </summary>
        internal void SetContent(byte[] bytes)
        {
            content.SetLength(0);
            content.Write(bytes, 0, bytes.Length);
        }

        internal void AddContentLine(string line)
        {
            AddContent(line + "\n");
        }

        internal void AddContent(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            content.Write(bytes, 0, bytes.Length);
        }

        internal override void WriteObjectBody(PdfWriter writer)
        {
            byte[] data = compressStream ? Compress(content.ToArray()) : content.ToArray();
            if (compressStream)
            {
                SetEntry("Filter", "/FlateDecode");
            }
            SetEntry("Length", data.Length.ToString(CultureInfo.InvariantCulture));
            base.WriteObjectBody(writer);
            writer.Write("\nstream\n");
            writer.Write(data);
            writer.Write("\nendstream");
        }

        /// <summary>
        /// FlateDecode wants the zlib format: a two-byte header, the raw deflate data and the
        /// Adler-32 checksum of the uncompressed bytes, most significant byte first.
        /// </summary>
        private static byte[] Compress(byte[] bytes)
        {
            using (var compressed = new MemoryStream())
            {
                compressed.WriteByte(0x78);
                compressed.WriteByte(0x9C);
                using (var deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
                {
                    deflate.Write(bytes, 0, bytes.Length);
                }
                uint a = 1, b = 0;
                foreach (byte value in bytes)
                {
                    a = (a + value) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                compressed.WriteByte((byte)(adler >> 24));
                compressed.WriteByte((byte)(adler >> 16));
                compressed.WriteByte((byte)(adler >> 8));
                compressed.WriteByte((byte)adler);
                return compressed.ToArray();
            }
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
                    content?.Dispose();
                }
            }
        }
        #endregion

        #endregion
    }
}
