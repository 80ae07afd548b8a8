/*
 * An ExtGState dictionary that carries fill (ca) or stroke (CA) opacity. Each method maps a 0–255
 * byte to 0.00–1.00 with two decimals: 128 becomes 0.50 and 255 becomes 1.00.
 */
using System;
using System.Globalization;

namespace GARRETRA.Pdf.Generator
{
    class PdfGraphicState : PdfDictionary
    {
        #region Methods

        #region Constructors
        internal PdfGraphicState(PdfDocument doc)
            : base(doc)
        {
            SetEntry("Type", "/ExtGState");
        }

        #endregion

        #region Routines
        internal void SetAlphaFill(byte fill)
        {
            SetEntry("ca", (fill / 255.0).ToString("F2", CultureInfo.InvariantCulture));
        }

        internal void SetAlphaStroke(byte stroke)
        {
            SetEntry("CA", (stroke / 255.0).ToString("F2", CultureInfo.InvariantCulture));
        }
        #endregion

        #endregion
    }
}
