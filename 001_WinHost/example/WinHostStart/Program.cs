using System;

/// <summary>
/// The start of the WinHost layer as the native engine does it: create the application, then run
/// it. The engine hands in its host services; this start has none to hand, and WinHost's entry
/// points do not read them.
/// </summary>
internal static unsafe class Program
{
    [STAThread]
    private static int Main()
    {
        WinHost.HostServices* services = null;
        Module1.CreateWpfApp(services);
        return Module1.RunWpfApp(services);
    }
}
