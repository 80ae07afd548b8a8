// Stand-in: the Office core interfaces the add-ins use (ribbon callbacks and the COM add-in object).
namespace Microsoft.Office.Core
{
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The host's entry for a loaded add-in; Object is what other programs reach.</summary>
    public interface COMAddIn
    {
        object Object { get; set; }
    }
}
