/*
 * Finds the R installation and reports it as an R Integration category that always holds at least
 * one item. The R_HOME environment variable wins. Only when it is unset or empty is the registry
 * searched.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;

namespace ELRORIA.InstallInfo
{
    static internal class RChecker
    {
        internal static void LoadInfo(Collection<Category> categories)
        {
            Category cat = new Category("R Integration");

            string rHome = Utilities.GetLongPathName(Environment.GetEnvironmentVariable("R_HOME"));
            if (string.IsNullOrEmpty(rHome))
            {
                string installLocation = "";
                string rRegistry = @"SOFTWARE\R-core\R";

                // Per-user settings are checked before machine-wide ones. The first root holding
                // the key ends the search, even if it has no InstallPath or Current Version value.
                RegistryKey[] roots = new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine };
                foreach (RegistryKey root in roots)
                {
                    using (RegistryKey rKey = root.OpenSubKey(rRegistry, false))
                    {
                        if (rKey != null)
                        {
                            string version = rKey.GetValue("Current Version") as string;
                            if (version != null)
                                cat.Items.Add(new Item("Current Version", version, HasPii.No));

                            installLocation = rKey.GetValue("InstallPath", "") as string;
                            break;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(installLocation))
                    cat.Items.Add(new Item("R Install Location", installLocation, HasPii.Yes));
            }
            else
                cat.Items.Add(new Item("R_HOME Environment Variable", rHome, HasPii.Yes));

            // The category is empty here only when R_HOME is empty and neither root gave a version
            // or a location.
            if (cat.Items.Count == 0)
                cat.Items.Add(new Item("R Install Location", "Not Detected", HasPii.No));

            categories.Add(cat);
        }
    }
}
