/*
 * Lists installed ODBC drivers with their file versions from HKLM\SOFTWARE\ODBC\ODBCINST.INI.
 * LoadInfo builds one category through LoadODBCInfo, which opens the root key and hands it to
 * GetOdbcDriverVersions. That method takes driver names from the ODBC Drivers subkey and reads
 * each driver's file path. It rewrites system32 locations to the full system32 folder and adds a file
 * version item for each path that exists on disk.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Summary description for ODBCInfo.
    /// </summary>
    static internal class ODBCInfo
    {

        public static void LoadInfo(Collection<Category> categories)
        {
            string registryKey = @"SOFTWARE\ODBC\ODBCINST.INI";
            string cat64Name = "ODBC Drivers (64-Bit)";
            Category cat = LoadODBCInfo(cat64Name, registryKey);
            if (cat != null)
            {
                categories.Add(cat);
            }
        }

        private static Category LoadODBCInfo(string catTitle, string rootKeyName)
        {
            Category odbcInfo = new Category(catTitle);

            using (RegistryKey hklm = Registry.LocalMachine)
            {
                using (RegistryKey rootKey = hklm.OpenSubKey(rootKeyName))
                {
                    GetOdbcDriverVersions(odbcInfo, rootKey);
                }
            }

            // An absent root key, or drivers whose files were not found, both leave the category
            // empty, so a single None Found item is added.
            if (odbcInfo.Items.Count == 0)
                odbcInfo.Items.Add(new Item("None Found", string.Empty, HasPii.No));

            return odbcInfo;
        }

        /// <summary>
        /// Returns the value names of the ODBC Drivers subkey, or null when that subkey is missing.
        /// Each name is then opened as a subkey of driversKey.
        /// </summary>
        public static string[] GetDriverNames(RegistryKey driversKey)
        {
            string[] driverNames = null;
            using (RegistryKey driverLocations = driversKey.OpenSubKey("ODBC Drivers"))
            {
                if (driverLocations != null)
                    driverNames = driverLocations.GetValueNames();
            }

            return driverNames;
        }


        public static void GetOdbcDriverVersions(Category category, RegistryKey driversKey)
        {
            if (driversKey == null)
                return;

            string windowsPath = Utilities.GetLongPathName(Environment.GetEnvironmentVariable("windir"));
            string system32Path = Path.Combine(windowsPath, "system32");

            string[] driverNames = GetDriverNames(driversKey);
            if (driverNames == null)
                return;

            foreach (string name in driverNames)
            {
                using (RegistryKey drvKey = driversKey.OpenSubKey(name))
                {
                    if (drvKey != null)
                    {
                        // DoNotExpandEnvironmentNames keeps tokens such as %windir% literal so the
                        // replacements below can find them. Lower-casing makes those matches
                        // case-insensitive.
                        string driver = drvKey.GetValue("driver", "", RegistryValueOptions.DoNotExpandEnvironmentNames) as string;

                        // HKLM\SOFTWARE\ODBC\ODBCINST.INI
                        driver = driver.ToLowerInvariant();
                        // Example: with windir resolving to C:\Windows, %WINDIR%\System32\odbc.dll
                        // lowers to %windir%\system32\odbc.dll and becomes
                        // C:\Windows\system32\odbc.dll. Only the first matching form is replaced.
                        if (driver.Contains(@"%windir%\system32"))
                            driver = driver.Replace(@"%windir%\system32", system32Path);
                        else if (driver.Contains(@"%systemroot%\system32"))
                            driver = driver.Replace(@"%systemroot%\system32", system32Path);
                        else if (driver.Contains(@"c:\windows\system32"))
                            driver = driver.Replace(@"c:\windows\system32", system32Path);

                        if (driver != null && File.Exists(driver))
                            InstallState.AddFileVersionItem(name, driver, category);
                    }
                }
            }
        }
    }
}
