/*
 * Base of every PDF object here. Independent objects take an id from the document and register
 * with it at construction; passing false leaves the id at 0 and skips registration. WriteBody
 * records the byte offset where the object starts, and WriteXRef later emits it, so bodies must be
 * written before the cross-reference table.
 */
using System.Globalization;

namespace GARRETRA.Pdf.Generator
{
    abstract class PdfObject
    {

        #region Fields
        private readonly PdfDocument doc;
        protected readonly int objectId;
        private long bodyOffset;
        private readonly bool independentObject;
        #endregion

        #region Methods

        #region Constructors
        protected PdfObject(PdfDocument doc)
            : this(doc, true)
        {

        }

        protected PdfObject(PdfDocument doc, bool independentObject)
        {
            this.independentObject = independentObject;
            this.doc = doc;
            if (this.independentObject)
            {
                objectId = doc.GetID();
                doc.AddObject(this);
            }
        }
        #endregion

        #region Routines
        internal bool IndependentObject
        {
            get
            {
                return independentObject;
            }
        }

        internal abstract void WriteObjectBody(PdfWriter writer);

        internal virtual void WriteBody(PdfWriter writer)
        {
            // The offset is taken before the "N 0 obj" header, because cross-reference entries
            // point at the header.
            bodyOffset = writer.BaseStream.Position;
            writer.Write(string.Format(CultureInfo.InvariantCulture, "{0:d} 0 obj\n", objectId));
            WriteObjectBody(writer);
            writer.Write(string.Format(CultureInfo.InvariantCulture, "\nendobj\n"));
        }

        internal void WriteXRef(PdfWriter writer)
        {
            // Each entry is a fixed 20 bytes: offset 1234 gives "0000001234 00000 n" followed by
            // CR LF.
            string xref = string.Format(CultureInfo.InvariantCulture, "{0:d10} 00000 n\r\n", bodyOffset);
            writer.Write(xref);
        }
        #endregion

        #region Properties
        protected PdfDocument Doc
        {
            get
            {
                return doc;
            }
        }

        internal string Reference
        {
            get
            {
                // Id 7 gives "7 0 R"; the generation is always 0.
                return string.Format(CultureInfo.InvariantCulture, "{0:d} 0 R", objectId);
            }
        }
        #endregion

        #endregion
    }
}
