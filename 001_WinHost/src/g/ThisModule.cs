namespace g
{
    /// <summary>
    /// A type of this module, so that the module's handle can be had through typeof(ThisModule).
    /// </summary>
    internal static class ThisModule
    {
    }
}
