/*
 * Turns a string into GlyphInfo objects for a font and picks fallback fonts for characters the
 * active font lacks. Strings whose characters are all 255 or below map one character to one glyph.
 * Other strings get a font for each character from FindFonts and are cut into runs that share a
 * font. Each run is shaped through GDI and Uniscribe, and its start offset is kept so positions
 * refer to the whole string. Whenever font creation or shaping fails, that run falls back to the
 * one-to-one mapping.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32.SafeHandles;
using System.Security;
using WinHost.CSharp;
using System.Drawing.Printing;

namespace GARRETRA.Pdf.Generator
{
    public static class ScriptAdjust
    {
        /// <summary>
        /// Returns one font per character. Whitespace and characters the active font covers use the
        /// active font. A missing character keeps the current fallback font while that font still
        /// covers it, so a run stays in one fallback font. Otherwise Arial Unicode MS in the same
        /// style is tried, then each plain font in directory order. The active font is used if none
        /// of them has a glyph.
        /// </summary>
        private static List<FontInfo> FindFonts(string instring, FontInfo activefont)
        {
            var fontList = new List<FontInfo>();
            var doNotRepeat = new List<FontInfo>();

            FontInfo font = activefont;
            foreach (var chr in instring)
            {
                if (activefont.GlyphIndex(chr) != 0 || Char.IsWhiteSpace(chr))
                {
                    font = activefont;
                }
                else if (font == null || font.GlyphIndex(chr) == 0)
                {
                    font = null;
                    foreach (var f in doNotRepeat)
                    {
                        if (f.GlyphIndex(chr) != 0)
                        {
                            font = activefont;
                            break;
                        }
                    }
                    if (font == null)
                    {
                        var unicodeFontInfo =
                            FontDirectory.FindFontInfo("Arial Unicode MS", activefont.IsItalic, activefont.IsBold);
                        if (unicodeFontInfo != null && unicodeFontInfo.GlyphIndex(chr) != 0)
                        {
                            font = unicodeFontInfo;
                        }
                        else
                        {
                            var plainFonts = FontDirectory.PlainFonts();

                            foreach (var fntName in plainFonts)
                            {
                                var fntInfo = FontDirectory.FindFontInfo(fntName, activefont.IsItalic, activefont.IsBold);
                                if (fntInfo != null && fntInfo.GlyphIndex(chr) != 0)
                                {
                                    font = fntInfo;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (font == null)
                {
                    font = activefont;
                }
                fontList.Add(font);
            }
            return fontList;
        }

        /// <summary>
        /// Shapes one run in one font and groups the output glyphs into GlyphInfo clusters, adding
        /// clusterOffset to every position.
        /// </summary>
        internal static List<GlyphInfo> GetGlyphs(string instring, int clusterOffset, FontInfo fontInfo)
        {
            var screen = IntPtr.Zero;
            var memoryHandle = IntPtr.Zero;
            var createdFont = IntPtr.Zero;

            try
            {
                screen = NativeMethods.CreateCompatibleDC(IntPtr.Zero);
                // The glyph buffers hold twice the character count plus 32, so 10 characters give
                // 52 slots.
                var characters = instring.Length * 2 + 32;

                // Weight is 700 for bold and 400 otherwise, the italic flag is 1 or 0, and the
                // face is the font's first name.
                createdFont = NativeMethods.CreateFont(12, 4, 0, 0, (fontInfo.IsBold ? 700 : 400),
                                                       (uint)(fontInfo.IsItalic ? 1 : 0), 0, 0, 1, 0, 0, 0, 0,
                                                       fontInfo.FontNames[0]);

                if (createdFont == IntPtr.Zero)
                {
                    return SimpleConvert(instring, fontInfo);
                }

                NativeMethods.SelectObject(screen, createdFont);

                var buffer = new byte[(instring.Length * 2 + 1) * 8];

                int itemsUsed;

                NativeMethods.ScriptItemize(instring, instring.Length, instring.Length * 2, IntPtr.Zero, IntPtr.Zero,
                                       buffer, out itemsUsed);

                var glyphIndices = new short[characters];
                var clusterMap = new short[characters];
                var charAttributes = new NativeMethods.SCRIPT_VISATTR[characters];

                IntPtr scriptAttr = IntPtr.Zero;
                // ScriptItemize writes eight bytes per item. Bytes 4 to 7 of each item are packed
                // into reducedBuffer, which ScriptShape takes as its analysis argument.
                var reducedBuffer = new byte[itemsUsed * 4];
                for (var j = 0; j < itemsUsed; j++)
                {
                    reducedBuffer[j * 4] = buffer[j * 8 + 4];
                    reducedBuffer[j * 4 + 1] = buffer[j * 8 + 5];
                    reducedBuffer[j * 4 + 2] = buffer[j * 8 + 6];
                    reducedBuffer[j * 4 + 3] = buffer[j * 8 + 7];
                }
                uint glyphCount;
                if (NativeMethods.ScriptShape(screen, ref scriptAttr, instring, instring.Length, characters,
                                         reducedBuffer, glyphIndices, clusterMap, charAttributes, out glyphCount) != 0 ||
                    glyphCount == 0)
                {
                    return SimpleConvert(instring, fontInfo);
                }

                var output = new List<GlyphInfo>();
                var glyphs = new List<int>() { glyphIndices[0] };
                var clusterStart = clusterMap[0];

                // Glyphs accumulate while their clusterMap value stays the same, and a change
                // emits the collected glyphs. A step of exactly one gives one character with all
                // collected glyphs. A larger step with a single glyph gives the spanned substring
                // as that one glyph. Any other case gives one character with all the glyphs.
                for (var i = 1; i < glyphCount; i++)
                {
                    if (clusterStart != clusterMap[i])
                    {
                        if (clusterStart == clusterMap[i] - 1)
                        {
                            output.Add(new GlyphInfo(fontInfo, instring[clusterStart], glyphs,
                                                     clusterStart + clusterOffset));
                        }
                        else if (glyphs.Count == 1)
                        {
                            var diff = clusterMap[i] - clusterStart;
                            if (diff < 0)
                            {
                                diff *= -1;
                            }
                            output.Add(new GlyphInfo(fontInfo, instring.Substring(clusterStart, diff), glyphs[0],
                                                     clusterStart + clusterOffset));
                        }
                        else
                        {
                            output.Add(new GlyphInfo(fontInfo, instring[clusterStart], glyphs,
                                                     clusterStart + clusterOffset));
                        }
                        clusterStart = clusterMap[i];
                        glyphs.Clear();
                    }
                    glyphs.Add(glyphIndices[i]);
                }
                // The last group follows the same rules. For example, clusterMap 0, 0, 1 over
                // three glyphs emits character 0 with glyphs 0 and 1 inside the loop, then here
                // character 1 with glyph 2 through Substring(1, 1).
                if (clusterStart == clusterMap[glyphCount - 1] - 1)
                {
                    output.Add(new GlyphInfo(fontInfo, instring[clusterStart], glyphs, clusterStart + clusterOffset));
                }
                else if (glyphs.Count == 1)
                {
                    var beginCharIndex = Math.Min(clusterMap[glyphCount - 1], clusterStart);
                    var length = Math.Abs(clusterMap[glyphCount - 1] - clusterStart);
                    output.Add(new GlyphInfo(fontInfo, instring.Substring(beginCharIndex, length + 1), glyphs[0],
                                             clusterStart + clusterOffset));
                }
                else
                {
                    output.Add(new GlyphInfo(fontInfo, instring[clusterStart], glyphs, clusterStart + clusterOffset));
                }

                return output;
            }
            finally
            {
                // On every exit where the device context was created, the created font and the
                // device context are deleted, including the early fallback returns.
                if (memoryHandle != IntPtr.Zero)
                {
                    NativeMethods.ScriptStringFree(ref memoryHandle);
                }
                if (screen != IntPtr.Zero)
                {
                    NativeMethods.DeleteDC(screen);

                    if (createdFont != IntPtr.Zero)
                    {
                        NativeMethods.DeleteObject(createdFont);
                    }
                }
            }
        }

        /// <summary>
        /// Get the glyph indices with width added to glyph for a string as cached by the operating system.
        /// </summary>
        /// <param name="instring">Original string being passed in, if null is given, 
        /// it assumes that characters need to be converted.</param>
        /// <param name="activeFont">The active font name and style</param>
        /// <returns>Glyph advance array and indexes as shorts.</returns>
        internal static List<GlyphInfo> GetGlyphs(string instring, FontInfo activeFont)
        {
            // Null or empty input gives an empty list.
            if (instring == null || instring.Length == 0)
            {
                return new List<GlyphInfo>();
            }

            bool cidFontFile = false;

            // Only a character above 255 sends the string through font fallback and shaping;
            // otherwise every character maps straight to the active font's glyph.
            foreach (var chr in instring)
            {
                if (chr > 255)
                {
                    cidFontFile = true;
                    break;
                }
            }
            if (!cidFontFile)
            {
                return SimpleConvert(instring, activeFont);
            }

            var fontList = FindFonts(instring, activeFont);
            int prevChar = 0;
            var output = new List<GlyphInfo>();


            if (fontList.Count != instring.Length)
            {
                return GetGlyphs(instring, 0, activeFont);
            }
            // A run ends where neighbouring characters get different fonts. For "ab" followed by
            // two characters that only a fallback font covers, runs (0, 2) and (2, 2) are shaped
            // separately, the second with offset 2.
            for (var j = 1; j < instring.Length; j++)
            {
                if (fontList[j - 1] == fontList[j])
                {
                    continue;
                }

                output.AddRange(GetGlyphs(instring.Substring(prevChar, j - prevChar), prevChar, fontList[prevChar]));
                prevChar = j;
            }

            output.AddRange(GetGlyphs(instring.Substring(prevChar, instring.Length - prevChar), prevChar,
                                      fontList[prevChar]));
            return output;
        }

        /// <summary>
        /// Maps each character to the font's glyph index with no shaping and keeps the character
        /// index as the position; used for 8-bit text and whenever shaping can't be done.
        /// </summary>
        private static List<GlyphInfo> SimpleConvert(string instring, FontInfo activeFont)
        {
            var results = new List<GlyphInfo>();

            for (int i = 0; i < instring.Length; i++)
            {
                char chr = instring[i];
                results.Add(new GlyphInfo(activeFont, chr, activeFont.GlyphIndex(chr), i));
            }
            return results;
        }
    }
}
