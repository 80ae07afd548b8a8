/*
 * The look of text drawn with TextFormatter: typeface, size, brush and decorations. A
 * CustomTextSource hands its text out in runs of this look.
 */
using System.Windows;
using System.Windows.Media;

namespace WinHost.CSharp
{
	public class FontRendering
	{
		public FontRendering()
			: this(new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12.0, Brushes.Black, null)
		{
		}

		public FontRendering(Typeface typeface, double fontSize, Brush textColor, TextDecorationCollection textDecorations)
		{
			Typeface = typeface;
			FontSize = fontSize;
			TextColor = textColor;
			TextDecorations = textDecorations;
		}

		public Typeface Typeface { get; set; }

		public double FontSize { get; set; }

		public Brush TextColor { get; set; }

		public TextDecorationCollection TextDecorations { get; set; }
	}
}
