internal sealed partial class RegistryWindowStateSaver : WinHost.IWindowStateSaver
{
    /// <summary>
    /// Queues cleanupSavedWindowPositionsThread on the thread pool and returns at once, without
    /// waiting for it to run.
    /// </summary>
    public void cleanupSavedWindowPositions()
    {
    System.Threading.ThreadPool.QueueUserWorkItem(
        new System.Threading.WaitCallback(cleanupSavedWindowPositionsThread));
    }
}
