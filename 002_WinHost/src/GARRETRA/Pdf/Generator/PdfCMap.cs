/*
 * ToUnicode CMap of a Type0 font with two-byte glyph codes: it maps each glyph kept to the text
 * it stands for, so that text can be searched and copied out of the PDF.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GARRETRA.Pdf.Generator
{
    class PdfCMap : PdfByteStream
    {

        #region Constructors
        internal PdfCMap(PdfDocument doc)
            : base(doc)
        {
        }
        #endregion

        #region Routines
        /// <summary>
        /// Rewrites the map from the keep list; a bfchar block holds at most 100 entries.
        /// </summary>
        internal void Update(FontInfo fontInfo, SortedDictionary<int, string> keepList)
        {
            var text = new StringBuilder();
            text.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            text.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            text.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            text.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
            List<KeyValuePair<int, string>> mapped = keepList.Where(entry => entry.Value.Length > 0).ToList();
            for (int i = 0; i < mapped.Count; i += 100)
            {
                List<KeyValuePair<int, string>> block = mapped.Skip(i).Take(100).ToList();
                text.AppendFormat("{0} beginbfchar\n", block.Count);
                foreach (KeyValuePair<int, string> entry in block)
                {
                    text.AppendFormat("<{0:X4}> <", entry.Key);
                    foreach (char chr in entry.Value)
                    {
                        text.AppendFormat("{0:X4}", (int)chr);
                    }
                    text.Append(">\n");
                }
                text.Append("endbfchar\n");
            }
            text.Append("endcmap\nCMapName currentdict /CMapResource defineresource pop\nend\nend\n");
            SetContent(Encoding.ASCII.GetBytes(text.ToString()));
        }
        #endregion
    }
}
