using System;
using System.Collections.Generic;

namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// PDF dictionary written as "&lt;&lt; /Key value ... &gt;&gt;" in the order the keys were first set.
    /// A value that is an independent object is written as its reference, a dependent one inline.
    /// </summary>
    class PdfDictionary : PdfObject, IDisposable
    {

        #region Fields
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values set with owned true, disposed with this dictionary.
        /// </summary>
        private readonly List<PdfDictionary> ownedValues = new List<PdfDictionary>();
        private bool disposedValue;
        #endregion

        #region Methods

        #region Constructors
        internal PdfDictionary(PdfDocument doc)
            : base(doc)
        {
        }

        internal PdfDictionary(PdfDocument doc, bool independentObject)
            : base(doc, independentObject)
        {
        }
        #endregion

        #region Routines
        /// <summary>
        /// Sets a value written as it is, for example "/Page" or "12". Setting a key again
        /// replaces its value in place.
        /// </summary>
        internal void SetEntry(string key, string value)
        {
            SetValue(key, value);
        }

        internal void SetEntry(string key, PdfObject value)
        {
            SetEntry(key, value, false);
        }

        /// <summary>
        /// With owned true the value is disposed together with this dictionary.
        /// </summary>
        internal void SetEntry(string key, PdfObject value, bool owned)
        {
            SetValue(key, value);
            if (owned && value is PdfDictionary dictionary)
            {
                ownedValues.Add(dictionary);
            }
        }

        private void SetValue(string key, object value)
        {
            if (!values.ContainsKey(key))
            {
                keys.Add(key);
            }
            values[key] = value;
        }

        protected virtual void WriteEntries(PdfWriter writer)
        {
            foreach (string key in keys)
            {
                writer.Write("/" + key + " ");
                if (values[key] is PdfObject pdfObject)
                {
                    if (pdfObject.IndependentObject)
                    {
                        writer.Write(pdfObject.Reference);
                    }
                    else
                    {
                        pdfObject.WriteObjectBody(writer);
                    }
                }
                else
                {
                    writer.Write((string)values[key]);
                }
                writer.Write("\n");
            }
        }

        internal override void WriteObjectBody(PdfWriter writer)
        {
            writer.Write("<<\n");
            WriteEntries(writer);
            writer.Write(">>");
        }
        #endregion

        #region Clean up
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposedValue = true;
                    foreach (PdfDictionary owned in ownedValues)
                    {
                        owned.Dispose();
                    }
                    ownedValues.Clear();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
