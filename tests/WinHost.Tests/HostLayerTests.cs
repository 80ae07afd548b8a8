/*
 * Each request test serializes through IdleRequest into a MemoryStream and rebuilds the request
 * from it. The filter test checks TraceFilter and DebugFilter against the configured categories.
 */
using System.IO;
using WinHost;
using WinHost.Util;
using Xunit;

// The WinHost layer's plain logic that Mono can load: the requests other running copies send
// (serialized, then rebuilt on receipt) and the trace filter's categories from the app settings.
public class HostLayerTests
{
    private static IdleRequest roundTrip(IdleRequest request)
    {
        var stream = new MemoryStream();
        IdleRequest.SerializeRequest(request, stream);
        // Serializing leaves the stream at its end, so it is rewound before reading.
        stream.Position = 0;
        return IdleRequest.DeserializeRequest(stream);
    }

    [Fact]
    public void Open_file_request_survives_the_trip_with_its_exit_flag()
    {
        var sent = new ShellOpenFileRequest(@"C:\data\sales.dat", true) { ExitELRORIAAfterProcessing = true };

        var received = Assert.IsType<ShellOpenFileRequest>(roundTrip(sent));

        Assert.Equal(sent.Filename, received.Filename);
        // RunJSL comes from the constructor's second argument, and the exit flag set afterwards
        // also survives.
        Assert.True(received.RunJSL);
        Assert.True(received.ExitELRORIAAfterProcessing);
    }

    [Fact]
    public void Print_to_request_keeps_its_four_strings_in_order()
    {
        var received = Assert.IsType<ShellPrintFileToRequest>(roundTrip(new ShellPrintFileToRequest("f.dat", "Printer", "LPT1", "Driver")));

        // ToString shows the file, printer, port and driver in that order, so swapped strings
        // would show here.
        Assert.Equal("Print f.dat To Printer on port LPT1 using driver Driver", received.ToString());
    }

    [Fact]
    public void Exit_request_from_another_copy_is_rebuilt()
    {
        Assert.IsType<ExitELRORIARequest>(roundTrip(new ExitELRORIARequest(SavePromptingMode.NoSave, true)));
    }

    [Fact]
    public void Unknown_or_damaged_requests_are_dropped()
    {
        var unknown = new MemoryStream();
        var writer = new BinaryWriter(unknown);
        writer.Write("NoSuchRequest");
        writer.Write(false);
        unknown.Position = 0;
        // A name that no request type matches gives null.
        Assert.Null(IdleRequest.DeserializeRequest(unknown));

        var truncated = new MemoryStream();
        IdleRequest.SerializeRequest(new ShellUrlRequest("elroria://open"), truncated);
        // Cutting three bytes off a real request also gives null rather than an exception.
        Assert.Null(IdleRequest.DeserializeRequest(new MemoryStream(truncated.ToArray(), 0, (int)truncated.Length - 3)));
    }

    // App.config sets TraceFilter to "Shell; Menus".
    [Theory]
    [InlineData("MENUS", true)]
    [InlineData("Docking", false)]
    public void Trace_filter_passes_the_categories_the_settings_name(string category, bool expected)
    {
        // Matching ignores case, so MENUS passes for Menus. DebugFilter passes neither category.
        Assert.Equal(expected, TraceFilter.Key(category));
        Assert.False(DebugFilter.Key(category));
    }
}
