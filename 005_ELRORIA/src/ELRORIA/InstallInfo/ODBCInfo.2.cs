/*
 * Lists installed ODBC drivers with their file versions, taken from the ODBCINST.INI keys under
 * HKLM. LoadInfo chooses which registry views to read from the OS and process bitness. On a 64-bit
 * OS, a 64-bit process reads both the native and the Wow6432Node lists, while a 32-bit process
 * reads only the Wow6432Node list. On a 32-bit OS the native key is read under the 32-bit title.
 * LoadODBCInfo opens a root key, GetDriverNames reads the value names under "ODBC Drivers", and
 * GetOdbcDriverVersions reports each driver whose "driver" file exists.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
    static class ODBCInfo
    {
        public static void LoadInfo(Collection<Category> categories)
        {
            string regKeyWin7x64Name = @"SOFTWARE\ODBC\ODBCINST.INI";
            string regWinNTNoFlag = @"SOFTWARE\Wow6432Node\ODBC\ODBCINST.INI";
            string title64Bit = @"ODBC Drivers (64-Bit)";
            string title32Bit = @"ODBC Drivers (32-Bit)";

            if (OSInfo.Is64BitOS)
            {
                // store information about which ODBC driver we are accessing (for 64-bit OSes)
                // any 32-bit exe will always run in the wow6432Node, so handle that case here
                if (InstallState.Is64BitExe) 
                {
                    // ELRORIA64.exe is 64-bit, so we want to see the 64-bit version of drivers
                    Category cat64 = LoadODBCInfo(title64Bit, regKeyWin7x64Name);
                    if (cat64 != null)
                        categories.Add(cat64);

                    // but we can't forget about the 32-bit drivers because they wouldn't be visible even as 64-bit
                    Category cat32 = LoadODBCInfo(title32Bit, regWinNTNoFlag);
                    if (cat32 != null)
                        categories.Add(cat32);
                }
                else
                {
                    // ELRORIA is still 32-bit, so we'll just report the one registry
                    Category cat32 = LoadODBCInfo(title32Bit, regWinNTNoFlag);
                    if (cat32 != null)
                        categories.Add(cat32);
                }
            }
            else
            {
                Category catSingle = LoadODBCInfo(title32Bit, regKeyWin7x64Name);
                if (catSingle != null)
                    categories.Add(catSingle);
            }
        }

        /// <summary>
        /// Always returns a category; if no driver file is reported, including when the root key is
        /// missing, it holds a single "None Found" item.
        /// </summary>
        private static Category LoadODBCInfo(string catTitle, string rootKeyName)
        {
            Category category = new Category(catTitle);
            using (RegistryKey key = Registry.LocalMachine)
            {

                using (RegistryKey subKey = key.OpenSubKey(rootKeyName))
                {
                    GetOdbcDriverVersions(category, subKey);
                }
            }
            if (category.Items.Count == 0)
                category.Items.Add(new Item("None Found", "", HasPii.No));

            return category;
        }

        /// <summary>
        /// Returns null when there is no "ODBC Drivers" subkey; otherwise returns its value names,
        /// which are the driver names.
        /// </summary>
        public static string[] GetDriverNames(RegistryKey driversKey)
        {
            string[] valueNames = null;

            using (RegistryKey odbcKey = driversKey.OpenSubKey("ODBC Drivers"))
            {
                if (odbcKey != null)
                    valueNames = odbcKey.GetValueNames();
            }

            return valueNames;
        }

        public static void GetOdbcDriverVersions(Category category, RegistryKey driversKey)
        {
            if (driversKey == null)
                return;
            // True only when a 64-bit process reads the Wow6432Node list; 32-bit driver paths
            // naming system32 then have to be looked up in syswow64, because a 64-bit process sees
            // the 64-bit system32 there.
            bool expandSystem32 = (OSInfo.Is64BitOS && InstallState.Is64BitExe
                && driversKey.Name.IndexOf("Wow6432Node", StringComparison.OrdinalIgnoreCase) >= 0);
            string syswow64path = "";

            if (expandSystem32)
            {
                string windir = Utilities.GetLongPathName(Environment.GetEnvironmentVariable("windir"));
                syswow64path = Path.Combine(windir, @"syswow64");
            }

            string[] driverNames = GetDriverNames(driversKey);
            if (driverNames == null)
                return;

            foreach (string name in driverNames)
            {
                // now go into that name's part of the registry to find the entry for the path of the driver
                using (RegistryKey driverKey = driversKey.OpenSubKey(name))
                {
                    if (driverKey != null)
                    {
                        string path;
                        if (expandSystem32)
                        {
                            // Read unexpanded and lowercased, so the three patterns match in any
                            // case. For example, "%WINDIR%\System32\odbcjt32.dll" becomes
                            // "<windir>\syswow64\odbcjt32.dll". A missing value gives "", and only
                            // the first matching pattern is replaced.
                            path = driverKey.GetValue("driver", "", RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                            path = path.ToLowerInvariant();
                            if (path.Contains(@"%windir%\system32"))
                                path = path.Replace(@"%windir%\system32", syswow64path);
                            else if (path.Contains(@"%systemroot%\system32"))
                                path = path.Replace(@"%systemroot%\system32", syswow64path);
                            else if (path.Contains(@"c:\windows\system32"))
                                path = path.Replace(@"c:\windows\system32", syswow64path);
                        }
                        else
                            path = driverKey.GetValue("driver") as string;

                        // Drivers whose file is not present are left out without any item.
                        if ((path != null) && File.Exists(path))
                        {
                            InstallState.AddFileVersionItem(name, path, category);
                        }
                    }
                }
            }
        }
    }
}
