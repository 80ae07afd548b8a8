namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// Whether a table of contents is written: always, never, or as the preferences say.
    /// </summary>
    public enum PdfTableOfContents
    {
        Always,
        Never,
        Preferences
    }
}
