/*
 * Reads one face of a TrueType font file (.ttf, or one face of a .ttc collection): names, style and
 * metrics from the head, hhea, maxp, OS/2, post and name tables when the face is loaded; the
 * character map and the advance widths on first use; and for embedding, a subset of the font that
 * keeps the glyph outlines asked for, with glyph ids unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace GARRETRA.Pdf.Generator
{
    class FontInfo
    {

        #region Fields
        private readonly string path;
        /// <summary>
        /// Offset and length in the file of each table, by tag.
        /// </summary>
        private readonly Dictionary<string, uint[]> tables = new Dictionary<string, uint[]>();
        private readonly int numberOfHMetrics;
        private readonly int numGlyphs;
        private readonly int indexToLocFormat;
        private readonly int weightClass;
        private readonly int familyClass;
        private byte[] cmap;
        private int cmapOffset = -1;
        private byte[] hmtx;
        #endregion

        #region Constructors
        private FontInfo(string path, Stream stream, uint faceOffset)
        {
            this.path = path;
            byte[] header = ReadBytes(stream, faceOffset, 12);
            int numTables = U16(header, 4);
            byte[] directory = ReadBytes(stream, faceOffset + 12, numTables * 16);
            for (int i = 0; i < numTables; i++)
            {
                tables[Encoding.ASCII.GetString(directory, i * 16, 4)] =
                    new[] { U32(directory, i * 16 + 8), U32(directory, i * 16 + 12) };
            }
            // Fonts with PostScript outlines have no glyf table and cannot be embedded as FontFile2.
            if (!tables.ContainsKey("glyf") || !tables.ContainsKey("loca"))
            {
                throw new InvalidDataException("Not a TrueType outline font: " + path);
            }

            byte[] head = ReadTable(stream, "head");
            byte[] hhea = ReadTable(stream, "hhea");
            byte[] maxp = ReadTable(stream, "maxp");
            byte[] os2 = ReadTable(stream, "OS/2");
            byte[] post = ReadTable(stream, "post");
            byte[] name = ReadTable(stream, "name");

            UnitsPerEm = U16(head, 18);
            // From (xMin, yMin) to (xMax, yMax), in font units with y upwards.
            BBox = new Rect(new Point(S16(head, 36), S16(head, 38)), new Point(S16(head, 40), S16(head, 42)));
            int macStyle = U16(head, 44);
            indexToLocFormat = S16(head, 50);
            Ascent = S16(hhea, 4);
            Descent = S16(hhea, 6);
            numberOfHMetrics = U16(hhea, 34);
            numGlyphs = U16(maxp, 4);

            CapsHeight = Ascent;
            weightClass = (macStyle & 1) != 0 ? 700 : 400;
            IsBold = (macStyle & 1) != 0;
            IsItalic = (macStyle & 2) != 0;
            if (os2 != null)
            {
                weightClass = U16(os2, 4);
                familyClass = S16(os2, 30) >> 8;
                int fsSelection = U16(os2, 62);
                IsItalic = (fsSelection & 1) != 0;
                IsBold = (fsSelection & 0x20) != 0;
                if (U16(os2, 0) >= 2 && os2.Length >= 90)
                {
                    CapsHeight = S16(os2, 88);
                }
            }
            if (post != null)
            {
                ItalicAngle = S16(post, 4) + U16(post, 6) / 65536.0;
                IsFixedPitch = U32(post, 12) != 0;
            }

            string family = GetName(name, 1) ?? Path.GetFileNameWithoutExtension(path);
            FontNames = new[] { family, GetName(name, 16), GetName(name, 4) }
                .Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray();
            PostScriptName = (GetName(name, 6) ?? family).Replace(" ", string.Empty);
            cmapOffset = FindCmapRecord(ReadTable(stream, "cmap"), out bool symbol);
            IsSymbolic = symbol;
        }

        /// <summary>
        /// Every TrueType face in a font file: one for a .ttf, each face of a .ttc collection.
        /// </summary>
        internal static List<FontInfo> Load(string path)
        {
            var faces = new List<FontInfo>();
            using (var stream = File.OpenRead(path))
            {
                byte[] header = ReadBytes(stream, 0, 12);
                if (Encoding.ASCII.GetString(header, 0, 4) == "ttcf")
                {
                    int count = (int)U32(header, 8);
                    byte[] offsets = ReadBytes(stream, 12, count * 4);
                    for (int i = 0; i < count; i++)
                    {
                        faces.Add(new FontInfo(path, stream, U32(offsets, i * 4)));
                    }
                }
                else
                {
                    faces.Add(new FontInfo(path, stream, 0));
                }
            }
            return faces;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The family name first, then the typographic family and the full name where they differ.
        /// </summary>
        internal string[] FontNames { get; }

        internal string PostScriptName { get; }

        internal bool IsBold { get; }

        internal bool IsItalic { get; }

        internal bool IsFixedPitch { get; }

        /// <summary>
        /// OS/2 family classes 1 to 5 and 7 are the serif classes.
        /// </summary>
        internal bool IsSerif
        {
            get
            {
                return (familyClass >= 1 && familyClass <= 5) || familyClass == 7;
            }
        }

        /// <summary>
        /// The font maps characters through a Windows symbol character map.
        /// </summary>
        internal bool IsSymbolic { get; }

        internal bool IsScript
        {
            get
            {
                return familyClass == 10;
            }
        }

        internal bool IsNonSymbolic
        {
            get
            {
                return !IsSymbolic;
            }
        }

        /// <summary>
        /// TrueType tables do not say whether a font has capitals only.
        /// </summary>
        internal bool IsAllCap
        {
            get
            {
                return false;
            }
        }

        internal bool IsSmallCap
        {
            get
            {
                return false;
            }
        }

        internal double ItalicAngle { get; }

        internal int Ascent { get; }

        internal int Descent { get; }

        internal int CapsHeight { get; }

        /// <summary>
        /// The tables hold no stem width; it is estimated from the weight class, 400 giving 87
        /// and 700 giving 165.
        /// </summary>
        internal int StemV
        {
            get
            {
                return 50 + (int)Math.Pow(weightClass / 65.0, 2);
            }
        }

        internal int UnitsPerEm { get; }

        internal Rect BBox { get; }
        #endregion

        #region Glyphs
        /// <summary>
        /// The glyph id of a character, 0 (the missing glyph) where the font has none. In a symbol
        /// font the characters up to 255 are also looked up at F000 and above, where such fonts
        /// put them.
        /// </summary>
        internal int GlyphIndex(char chr)
        {
            if (cmap == null)
            {
                using (var stream = File.OpenRead(path))
                {
                    cmap = ReadTable(stream, "cmap");
                }
            }
            int glyph = Lookup(chr);
            if (glyph == 0 && IsSymbolic && chr < 0x100)
            {
                glyph = Lookup(0xF000 + chr);
            }
            return glyph;
        }

        /// <summary>
        /// Advance width of a glyph in font units; glyphs past the last metric share its width.
        /// </summary>
        internal int GlyphWidth(int glyph)
        {
            if (hmtx == null)
            {
                using (var stream = File.OpenRead(path))
                {
                    hmtx = ReadTable(stream, "hmtx");
                }
            }
            return U16(hmtx, Math.Min(glyph, numberOfHMetrics - 1) * 4);
        }

        /// <summary>
        /// The font with only the outlines of the given glyphs, of glyph 0 and of the parts of
        /// composite glyphs; other glyphs stay in place with empty outlines, so glyph ids do not
        /// change. Holds the tables a PDF reader needs for an embedded TrueType CID font.
        /// </summary>
        internal byte[] Subset(IEnumerable<int> glyphs)
        {
            var data = new Dictionary<string, byte[]>();
            using (var stream = File.OpenRead(path))
            {
                foreach (string tag in new[] { "OS/2", "cvt ", "fpgm", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "prep" })
                {
                    byte[] table = ReadTable(stream, tag);
                    if (table != null)
                    {
                        data[tag] = table;
                    }
                }
            }
            byte[] loca = data["loca"];
            byte[] glyf = data["glyf"];
            Func<int, int> offsetOf = g => indexToLocFormat == 0 ? U16(loca, g * 2) * 2 : (int)U32(loca, g * 4);

            var keep = new HashSet<int>(glyphs.Where(g => g >= 0 && g < numGlyphs)) { 0 };
            var pending = new Stack<int>(keep);
            while (pending.Count > 0)
            {
                int glyph = pending.Pop();
                int start = offsetOf(glyph);
                if (offsetOf(glyph + 1) - start < 10 || S16(glyf, start) >= 0)
                {
                    continue;
                }
                // A composite glyph: flags and component glyph id, then the arguments (words or
                // bytes) and an optional scale, xy scale or 2x2 matrix, while MORE_COMPONENTS is set.
                int position = start + 10;
                int flags;
                do
                {
                    flags = U16(glyf, position);
                    int component = U16(glyf, position + 2);
                    position += 4 + ((flags & 0x1) != 0 ? 4 : 2) +
                                ((flags & 0x8) != 0 ? 2 : (flags & 0x40) != 0 ? 4 : (flags & 0x80) != 0 ? 8 : 0);
                    if (component < numGlyphs && keep.Add(component))
                    {
                        pending.Push(component);
                    }
                }
                while ((flags & 0x20) != 0);
            }

            var newGlyf = new MemoryStream();
            var newLoca = new byte[(numGlyphs + 1) * 4];
            for (int g = 0; g < numGlyphs; g++)
            {
                PutU32(newLoca, g * 4, (uint)newGlyf.Length);
                int start = offsetOf(g);
                int length = offsetOf(g + 1) - start;
                if (keep.Contains(g) && length > 0)
                {
                    newGlyf.Write(glyf, start, length);
                    newGlyf.Write(new byte[3], 0, (int)(-newGlyf.Length & 3));
                }
            }
            PutU32(newLoca, numGlyphs * 4, (uint)newGlyf.Length);
            data["glyf"] = newGlyf.ToArray();
            data["loca"] = newLoca;
            byte[] head = (byte[])data["head"].Clone();
            PutU32(head, 8, 0);
            // The new loca table always has 32-bit offsets.
            head[50] = 0;
            head[51] = 1;
            data["head"] = head;
            return WriteFont(data);
        }

        /// <summary>
        /// An sfnt file of the given tables, in tag order, each with its checksum and padded to four
        /// bytes; the head table's checkSumAdjustment makes the whole file sum to B1B0AFBA.
        /// </summary>
        private static byte[] WriteFont(Dictionary<string, byte[]> data)
        {
            string[] tags = data.Keys.OrderBy(t => t, StringComparer.Ordinal).ToArray();
            int entrySelector = (int)Math.Floor(Math.Log(tags.Length, 2));
            int searchRange = 16 << entrySelector;
            int offset = 12 + 16 * tags.Length;
            int size = offset + tags.Sum(t => (data[t].Length + 3) & ~3);
            var font = new byte[size];
            PutU32(font, 0, 0x00010000);
            PutU16(font, 4, tags.Length);
            PutU16(font, 6, searchRange);
            PutU16(font, 8, entrySelector);
            PutU16(font, 10, tags.Length * 16 - searchRange);
            int headOffset = 0;
            for (int i = 0; i < tags.Length; i++)
            {
                byte[] table = data[tags[i]];
                Encoding.ASCII.GetBytes(tags[i], 0, 4, font, 12 + i * 16);
                Buffer.BlockCopy(table, 0, font, offset, table.Length);
                PutU32(font, 12 + i * 16 + 4, CheckSum(font, offset, table.Length));
                PutU32(font, 12 + i * 16 + 8, (uint)offset);
                PutU32(font, 12 + i * 16 + 12, (uint)table.Length);
                if (tags[i] == "head")
                {
                    headOffset = offset;
                }
                offset += (table.Length + 3) & ~3;
            }
            PutU32(font, headOffset + 8, 0xB1B0AFBA - CheckSum(font, 0, font.Length));
            return font;
        }

        private static uint CheckSum(byte[] bytes, int offset, int length)
        {
            uint sum = 0;
            for (int i = 0; i < length; i += 4)
            {
                sum += U32(bytes, offset + i);
            }
            return sum;
        }

        /// <summary>
        /// Offset of the best supported character map: full Unicode (format 12), then the basic
        /// plane (format 4), then a Windows symbol map; -1 if none.
        /// </summary>
        private static int FindCmapRecord(byte[] table, out bool symbol)
        {
            int best = -1;
            int bestScore = 0;
            symbol = false;
            for (int i = 0; i < U16(table, 2); i++)
            {
                int platform = U16(table, 4 + i * 8);
                int encoding = U16(table, 6 + i * 8);
                int offset = (int)U32(table, 8 + i * 8);
                int format = U16(table, offset);
                int score = format == 12 && (platform == 0 || (platform == 3 && encoding == 10)) ? 3
                          : format == 4 && (platform == 0 || (platform == 3 && encoding == 1)) ? 2
                          : format == 4 && platform == 3 && encoding == 0 ? 1 : 0;
                if (score > bestScore)
                {
                    best = offset;
                    bestScore = score;
                }
            }
            symbol = bestScore == 1;
            return best;
        }

        private int Lookup(int code)
        {
            if (cmapOffset < 0)
            {
                return 0;
            }
            int o = cmapOffset;
            if (U16(cmap, o) == 12)
            {
                uint groups = U32(cmap, o + 12);
                for (int i = 0; i < groups; i++)
                {
                    int group = o + 16 + i * 12;
                    if (code >= U32(cmap, group) && code <= U32(cmap, group + 4))
                    {
                        return (int)(U32(cmap, group + 8) + code - U32(cmap, group));
                    }
                }
                return 0;
            }
            // Format 4: end codes, a pad, start codes, deltas and range offsets, one per segment.
            int segX2 = U16(cmap, o + 6);
            int ends = o + 14;
            for (int i = 0; i < segX2; i += 2)
            {
                if (code <= U16(cmap, ends + i))
                {
                    int start = U16(cmap, ends + segX2 + 2 + i);
                    if (code < start)
                    {
                        return 0;
                    }
                    int delta = U16(cmap, ends + 2 * segX2 + 2 + i);
                    int rangeAt = ends + 3 * segX2 + 2 + i;
                    int rangeOffset = U16(cmap, rangeAt);
                    if (rangeOffset == 0)
                    {
                        return (code + delta) & 0xFFFF;
                    }
                    int glyph = U16(cmap, rangeAt + rangeOffset + 2 * (code - start));
                    return glyph == 0 ? 0 : (glyph + delta) & 0xFFFF;
                }
            }
            return 0;
        }
        #endregion

        #region Reading
        /// <summary>
        /// A name from the name table, preferring Windows English (US), then any Windows or
        /// Unicode name, then a Macintosh one; null if the font has none.
        /// </summary>
        private static string GetName(byte[] table, int nameId)
        {
            string found = null;
            int foundScore = 0;
            int storage = U16(table, 4);
            for (int i = 0; i < U16(table, 2); i++)
            {
                int record = 6 + i * 12;
                if (U16(table, record + 6) != nameId)
                {
                    continue;
                }
                int platform = U16(table, record);
                int language = U16(table, record + 4);
                int score = platform == 3 && language == 0x409 ? 3 : platform == 3 || platform == 0 ? 2 : platform == 1 ? 1 : 0;
                if (score > foundScore)
                {
                    int length = U16(table, record + 8);
                    int offset = storage + U16(table, record + 10);
                    found = platform == 1
                        ? new string(table.Skip(offset).Take(length).Select(b => (char)b).ToArray())
                        : Encoding.BigEndianUnicode.GetString(table, offset, length);
                    foundScore = score;
                }
            }
            return found;
        }

        private byte[] ReadTable(Stream stream, string tag)
        {
            return tables.TryGetValue(tag, out uint[] entry) ? ReadBytes(stream, entry[0], (int)entry[1]) : null;
        }

        private static byte[] ReadBytes(Stream stream, uint offset, int count)
        {
            var bytes = new byte[count];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }

        private static int U16(byte[] b, int o)
        {
            return (b[o] << 8) | b[o + 1];
        }

        private static short S16(byte[] b, int o)
        {
            return (short)U16(b, o);
        }

        private static uint U32(byte[] b, int o)
        {
            return (uint)((b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]);
        }

        private static void PutU16(byte[] b, int o, int value)
        {
            b[o] = (byte)(value >> 8);
            b[o + 1] = (byte)value;
        }

        private static void PutU32(byte[] b, int o, uint value)
        {
            b[o] = (byte)(value >> 24);
            b[o + 1] = (byte)(value >> 16);
            b[o + 2] = (byte)(value >> 8);
            b[o + 3] = (byte)value;
        }
        #endregion
    }
}
