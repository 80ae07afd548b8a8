using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The PDF canvas as the engine drives it: open, font, page, text through DrawTextNormal and
// DrawTextAlternate, close; the file is read back with poppler.
public unsafe class PdfCanvasTests
{
    private static JStringView View(char* chars, int length)
    {
        JStringView view;
        *(char**)&view = chars;
        ((long*)&view)[1] = length;
        return view;
    }

    private static string Run(string tool, string arguments)
    {
        var start = new ProcessStartInfo(tool, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using (var process = Process.Start(start))
        {
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output;
        }
    }

    [Fact]
    public void Text_drawn_on_the_canvas_is_saved_where_its_justification_places_it()
    {
        string file = Path.Combine(Path.GetTempPath(), "winhost-pdfcanvas-test.pdf");
        // The engine's canvas starts with its members zeroed.
        PdfGCanvas canvasValue = default;
        PdfGCanvas* canvas = &canvasValue;
        fixed (char* path = file, face = "DejaVu Sans", topLeft = "Top left", bottomRight = "Bottom right", hidden = "Hidden")
        {
            Module1.OpenPdfCanvas(canvas, View(path, file.Length), 612, 792);
            Module1.SetPdfCanvasFont(canvas, View(face, 11), 12, false, false);
            Assert.False(Module1.IsPdfCanvasReady(canvas));
            Module1.StartPdfCanvasPage(canvas);
            Assert.True(Module1.IsPdfCanvasReady(canvas));
            Module1.DrawTextNormal(canvas, View(topLeft, 8), 96, 96, EHorizontalJustify.Left, EVerticalJustify.Top);
            Module1.DrawTextNormal(canvas, View(bottomRight, 12), 480, 480, EHorizontalJustify.Right, EVerticalJustify.Bottom);
            Module1.DrawTextAlternate(canvas, View(hidden, 6), 96, 600, EHorizontalJustify.Left, EVerticalJustify.Baseline);
            Assert.True(Module1.ClosePdfCanvas(canvas));
        }

        // Page units are 96 dpi: 96 px is 72 pt from the top left corner, 480 px is 360 pt.
        string boxes = Run("pdftotext", "-bbox " + file + " -");
        Match top = Regex.Match(boxes, "xMin=\"([0-9.]+)\" yMin=\"([0-9.]+)\"[^>]*>Top<");
        Assert.Equal(72, double.Parse(top.Groups[1].Value, CultureInfo.InvariantCulture), 0);
        Assert.Equal(72, double.Parse(top.Groups[2].Value, CultureInfo.InvariantCulture), 0);
        Match bottom = Regex.Match(boxes, "xMax=\"([0-9.]+)\" yMax=\"([0-9.]+)\">right<");
        Assert.Equal(360, double.Parse(bottom.Groups[1].Value, CultureInfo.InvariantCulture), 0);
        Assert.Equal(360, double.Parse(bottom.Groups[2].Value, CultureInfo.InvariantCulture), 0);
        Assert.Contains(">Hidden<", boxes);
    }

    // The analysis view's grid gives -12 pixels per wheel notch forward; the engine takes +120.
    [Fact]
    public void Wheel_pixels_reach_the_engine_as_wheel_units_with_the_turn_direction()
    {
        Assert.Equal(120, Module1.ScrollPixelsToWheelDelta(-12));
        Assert.Equal(-240, Module1.ScrollPixelsToWheelDelta(24));
    }
}
