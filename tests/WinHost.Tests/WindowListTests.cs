using System;
using System.IO;
using WinHost;
using Xunit;

// The requests other running copies send, carried out as far as Mono loads them (the window list
// itself and its type filter are WPF; the engine is not here).
public class WindowListTests
{
    [Fact]
    public void New_data_table_request_from_another_copy_asks_the_engine_for_a_table()
    {
        var stream = new MemoryStream();
        IdleRequest.SerializeRequest(new ShellNewDataTableRequest(), stream);
        stream.Position = 0;
        IdleRequest received = IdleRequest.DeserializeRequest(stream);

        // The engine library is absent here: reaching it is what Execute does.
        Assert.Throws<DllNotFoundException>(() => received.Execute());
    }
}
