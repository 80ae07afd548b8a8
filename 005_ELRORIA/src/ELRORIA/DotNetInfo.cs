/*
 * Reports the installed .NET Framework 4.5 or later version as one ".NET version" row in the given
 * category. It reads the Release value from the v4 Full setup key in the 32-bit view of HKLM and
 * maps it to a version name through a descending table of thresholds.
 */
using System;
using Microsoft.Win32;

namespace ELRORIA
{
    class DotNetInfo
    {
        /// <summary>
        /// The private constructor leaves only the static members in use.
        /// </summary>
        private DotNetInfo() { }

        /// <summary>
        /// Always adds exactly one row. It is Normal with the version name, Error when the key or
        /// its Release value is absent, or Warning when reading fails, including a Release value
        /// that is not an int and makes the cast throw.
        /// </summary>
        internal static void LoadInfo(InstallInfo.Category category)
        {
            try
            {
                // The 32-bit registry view is opened explicitly, so the same key is read whether
                // this process runs as 32-bit or 64-bit.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey regKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
                {
                    // Release must exist as well as the key; a key without it is reported as not
                    // detected.
                    if ((regKey != null) && (regKey.GetValue("Release") != null))
                    {
                        string version = ".NET Framework Version: " + CheckFor45PlusVersion((int)(regKey.GetValue("Release")));
                        category.Items.Add(new InstallInfo.Item(".NET version", version, InstallInfo.ItemState.Normal, InstallInfo.HasPii.No));
                    }
                    else
                    { 
                        string msg = ".NET Framework Version 4.5 or later is not detected.";
                        category.Items.Add(new InstallInfo.Item(".NET version", msg, InstallInfo.ItemState.Error, InstallInfo.HasPii.No));
                    }
                }
            }
            catch (Exception)
            {
                string msg = "Unable to check registry for .NET 4.5 or later.";
                category.Items.Add(new InstallInfo.Item(".NET version", msg, InstallInfo.ItemState.Warning, InstallInfo.HasPii.No));
            }
        }

        // Checking the version using >= will enable forward compatibility.
        private static string CheckFor45PlusVersion(int releaseKey)
        {
            // https://learn.microsoft.com/en-us/dotnet/framework/migration-guide/how-to-determine-which-versions-are-installed?redirectedfrom=MSDN
            if (releaseKey >= 528040)
                return "4.8";
            // Thresholds are tested from highest to lowest and the first match wins. For example,
            // a key of 461814 fails the 4.8 test, passes this one and gives "4.7.2". A key below
            // every threshold falls through to the not-detected text.
            if (releaseKey >= 461808)
                return "4.7.2";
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
            return "No .NET 4 version detected";
        }
    }
}
