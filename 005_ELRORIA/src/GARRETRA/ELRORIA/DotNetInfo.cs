/*
 * Reads the .NET Framework 4 "Release" value from the 32-bit view of HKLM and adds one ".NET
 * version" item to the given category. The item's state is Normal when a version is mapped, Error
 * when the key or value is absent, and Warning when reading the registry throws.
 */
using System;
using GARRETRA.ELRORIA.InstallInfo;

namespace GARRETRA.ELRORIA
{
    class DotNetInfo
    {
        /// <summary>
        /// The private constructor keeps the class as static helpers; callers use LoadInfo
        /// directly.
        /// </summary>
        private DotNetInfo()
        {
            
        }

        // https://docs.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed
        internal static void LoadInfo(Category category)
        {
            try
            {
                // Opening the 32-bit view explicitly makes the path resolve to the same key
                // whatever the bitness of the running process.
                using (Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, 
                    Microsoft.Win32.RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
                {
                    if (ndpKey != null && ndpKey.GetValue("Release") != null)
                    {
                        // The (int) cast throws if Release is not an integer; the catch below then
                        // reports a Warning item instead.
                        string verStr = ".NET Framework Version: " + CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
                        category.Items.Add(new Item(".NET version", verStr, ItemState.Normal));
                    }
                    else
                    {
                        string verStr = ".NET Framework Version 4.5 or later is not detected.";
                        category.Items.Add(new Item(".NET version", verStr, ItemState.Error));
                    }
                }
            }
            catch (Exception)
            {
                string verStr = "Unable to check registry for .NET 4.5 or later.";
                category.Items.Add(new Item(".NET version", verStr, ItemState.Warning));
                return;
            }
        }

        // Checking the version using >= enables forward compatibility.
        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are tested from highest to lowest, so the first match is the newest
            // version reached. For example, 394802 fails the three checks above it and returns
            // "4.6.2", and any value below 378389 falls through to the final string.
            if (releaseKey >= 461808)
                return "4.7.2 or later";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }
    }
}
