/*
 * Feeds a plain string to TextFormatter as one run in the look of a FontRendering, followed by the
 * end of the paragraph.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace WinHost.CSharp
{
	public class CustomTextSource : TextSource
	{
		public string Text { get; set; } = string.Empty;

		public FontRendering FontRendering { get; set; } = new FontRendering();

		public override TextRun GetTextRun(int textSourceCharacterIndex)
		{
			// Negative indices are refused; any index at or past the end of Text returns the
			// paragraph end, which is one character long, so "abc" read at index 3 ends the
			// paragraph.
			if (textSourceCharacterIndex < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(textSourceCharacterIndex));
			}
			if (textSourceCharacterIndex >= Text.Length)
			{
				return new TextEndOfParagraph(1);
			}
			// The run always runs from the index to the end of Text, so "abc" read at index 1
			// gives one run "bc" of length 2.
			return new TextCharacters(Text, textSourceCharacterIndex, Text.Length - textSourceCharacterIndex, new RunProperties(FontRendering));
		}

		public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
		{
			// The limit is clamped to the text length, so a limit of 5 on "abc" returns the span
			// of length 3 from index 0.
			int length = Math.Min(textSourceCharacterIndexLimit, Text.Length);
			var range = new CharacterBufferRange(Text, 0, length);
			return new TextSpan<CultureSpecificCharacterBufferRange>(length, new CultureSpecificCharacterBufferRange(CultureInfo.CurrentUICulture, range));
		}

		public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
		{
			throw new NotSupportedException();
		}

		/// <summary>The run look TextFormatter reads, taken from a FontRendering.</summary>
		private sealed class RunProperties : TextRunProperties
		{
			/// <summary>
			/// The FontRendering is held, not copied, and each property reads it on access, so
			/// changes made to it later show in runs already handed out.
			/// </summary>
			private readonly FontRendering rendering;

			public RunProperties(FontRendering rendering)
			{
				this.rendering = rendering;
			}

			public override Typeface Typeface => rendering.Typeface;
			public override double FontRenderingEmSize => rendering.FontSize;
			public override double FontHintingEmSize => rendering.FontSize;
			public override TextDecorationCollection TextDecorations => rendering.TextDecorations;
			public override Brush ForegroundBrush => rendering.TextColor;
			public override Brush BackgroundBrush => null;
			public override CultureInfo CultureInfo => CultureInfo.CurrentUICulture;
			public override TextEffectCollection TextEffects => null;
		}
	}
}
