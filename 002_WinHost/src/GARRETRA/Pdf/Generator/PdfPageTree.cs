/*
 * Builds a PDF page tree node, a /Pages dictionary that lists its parent, the number of pages
 * added and references to its child pages. AddPage raises the count and appends the page in the
 * same step, so /Count always matches the length of /Kids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GARRETRA.Pdf.Generator
{
	internal class PdfPageTree : PdfDictionary
	{

		private readonly PdfPageTree parent;
		private int pageCount;
		private readonly IList<PdfPage> kids;

		internal PdfPageTree(PdfDocument doc)
			: this(doc, null)
		{
		}

		internal PdfPageTree(PdfDocument doc, PdfPageTree parent)
			: base(doc)
		{
			kids = new List<PdfPage>();
			this.parent = parent;
			SetEntry("Type", "/Pages");
		}

		protected override void WriteEntries(PdfWriter writer)
		{
			base.WriteEntries(writer);
			if (parent != null)
			{
				writer.Write(String.Format(CultureInfo.InvariantCulture, "/Parent {0} ", parent.Reference));
			}

			writer.Write("\n");
			writer.Write(String.Format(CultureInfo.InvariantCulture, "/Count {0:d} ", pageCount));
			writer.Write("\n");
			writer.Write("/Kids [");
			foreach (PdfObject kid in kids)
			{
				writer.Write(kid.Reference);
				writer.Write(' ');
			}
			writer.Write("]");
			writer.Write("\n");
		}

		internal PdfPage GetPage(int page)
		{
			// An index at or past the end gives null instead of throwing.
			return kids.Count > page ? kids[page] : null;
		}

		internal void AddPage(PdfPage page)
		{
			pageCount++;
			kids.Add(page);
		}
	}
}
