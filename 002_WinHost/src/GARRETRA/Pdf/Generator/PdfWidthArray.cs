/*
 * Holds width strings and writes them verbatim as "[0 [w0 w1 ...]]", one run of consecutive widths
 * starting at index 0; Clear empties the list so it can be rebuilt.
 */
using System.Collections.Generic;

namespace GARRETRA.Pdf.Generator
{
	internal class PdfWidthArray : PdfObject
	{
		private readonly IList<string> arrayElements;

		internal PdfWidthArray(PdfDocument doc, bool independentObject)
			: base(doc, independentObject)
		{
			arrayElements = new List<string>();
		}

		internal PdfWidthArray(PdfDocument doc)
			: this(doc, true)
		{
		}

		internal void Clear()
		{
			arrayElements.Clear();
		}

		internal void AddEntry(string entry)
		{
			arrayElements.Add(entry);
		}

		internal override void WriteObjectBody(PdfWriter writer)
		{
			writer.Write("[0 [");
			// A newline follows every 40th entry and a space follows the others; 85 entries break
			// after the 40th and the 80th.
			var groupCount = 40;
			foreach (var entry in arrayElements)
			{
				groupCount--;
				writer.Write(entry);

				if (groupCount == 0)
				{
					groupCount = 40;
					writer.Write('\n');
				}
				else
				{
					writer.Write(' ');
				}
			}
			writer.Write("]]");
		}
	}
}
