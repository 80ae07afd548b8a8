using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// An utility to detect R setup and R_HOME variable. 
    /// </summary>
    static class RChecker
    {
        /// <summary>
        /// Load information about the R integration and its prerequisites.
        /// </summary>
        /// <param name="categories">The list the R category is added to.</param>
        internal static void LoadInfo(Collection<Category> categories)
        {
            const string name = "R Integration";
            Category rCategory = new Category(name);

            // R_HOME takes priority. The registry is searched only when it is unset or empty.
            string rLoc = Utilities.GetLongPathName(Environment.GetEnvironmentVariable("R_HOME"));
            if (string.IsNullOrEmpty(rLoc))
            {
                // No R_HOME variable defined, look in the registry, for example SOFTWARE\R-core\R\CurrentVersion, etc.
                string installPath = string.Empty;
                string regPath = @"SOFTWARE\R-core\R";

                // HKCU is checked before HKLM, and the first key that exists ends the search, even
                // if it has no InstallPath.
                RegistryKey[] keys = { Microsoft.Win32.Registry.CurrentUser, Microsoft.Win32.Registry.LocalMachine };
                foreach (RegistryKey key in keys)
                {
                    using (RegistryKey rKey = key.OpenSubKey(regPath, false))
                    {
                        if (rKey != null)
                        {
                            string currentVersion = rKey.GetValue("Current Version") as string;
                            if (currentVersion != null)
                                rCategory.Items.Add(new Item("Current Version", currentVersion, HasPii.No));
                            installPath = rKey.GetValue("InstallPath", "") as string;
                            break;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(installPath))
                    rCategory.Items.Add(new Item("R Install Location", installPath, HasPii.Yes));
            }
            else
            {
                rCategory.Items.Add(new Item("R_HOME Environment Variable", rLoc, HasPii.Yes));
            }

            // Something is always shown, so a missing R install is reported clearly.
            if (rCategory.Items.Count == 0)
            {
                rCategory.Items.Add(new Item("R Install Location", "Not Detected", HasPii.No));
            }
            categories.Add(rCategory);
        }
    }
}
