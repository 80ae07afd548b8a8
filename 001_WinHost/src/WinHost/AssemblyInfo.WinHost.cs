using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("WinHost.Tests")]
[assembly: InternalsVisibleTo("WinHostStart")]
