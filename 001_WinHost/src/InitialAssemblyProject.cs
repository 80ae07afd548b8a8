using System.Reflection;
[assembly: AssemblyVersion("19.1.3.0")]
