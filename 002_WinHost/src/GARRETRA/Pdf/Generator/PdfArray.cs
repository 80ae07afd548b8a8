using System.Collections.Generic;
using System.Globalization;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// PDF array written as "[a b c]"; numbers are formatted with the invariant culture.
    /// </summary>
    class PdfArray : PdfObject
    {

        #region Fields
        private readonly List<string> entries = new List<string>();
        #endregion

        #region Methods

        #region Constructors
        internal PdfArray(PdfDocument doc)
            : base(doc)
        {
        }

        internal PdfArray(PdfDocument doc, bool independentObject)
            : base(doc, independentObject)
        {
        }
        #endregion

        #region Routines
        internal void AddEntry(string entry)
        {
            entries.Add(entry);
        }

        /// <summary>
        /// At most four decimals, without trailing zeros: 0.75 gives "0.75", 612 gives "612".
        /// </summary>
        internal void AddEntry(double entry)
        {
            entries.Add(entry.ToString("0.####", CultureInfo.InvariantCulture));
        }

        internal void AddEntry(int entry)
        {
            entries.Add(entry.ToString(CultureInfo.InvariantCulture));
        }

        internal void Clear()
        {
            entries.Clear();
        }

        internal override void WriteObjectBody(PdfWriter writer)
        {
            writer.Write("[" + string.Join(" ", entries) + "]");
        }
        #endregion

        #endregion
    }
}
