using Xunit;

// The menu editor under Mono: its view models need WPF and the engine, so what runs here is the
// engine item's declared size, which the editor frees by (Module1 frees the engine's 1072 bytes).
public class MenuEditorTests
{
    [Fact]
    public unsafe void Menu_item_and_list_are_the_blocks_the_engine_allocates()
    {
        Assert.Equal(1072, sizeof(GMenuItem));
        Assert.Equal(32, sizeof(GMenuCommandList));
    }
}
