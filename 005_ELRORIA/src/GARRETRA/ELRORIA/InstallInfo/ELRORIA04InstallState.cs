/*
 * Reports ELRORIA 4.x installs found in the machine registry, one category per product and
 * version. LoadInfo walks four product keys under HKLM\SOFTWARE\GARRETRA Institute Inc. and passes
 * each subkey whose name starts with "4" to LoadELRORIA4Info. That method reads InstallDir,
 * records the executable's file version and date, then calls the shared start-file check and
 * CheckForPerFile, which append their findings to the same category. Items therefore appear in
 * call order. Registry and file errors are caught and dropped, so the result is partial or "Not
 * installed" data rather than an exception.
 */
namespace GARRETRA.ELRORIA.InstallInfo
{
    using Microsoft.Win32;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;

    internal class ELRORIA04InstallState
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is only used through
        /// its static methods.
        /// </summary>
        private ELRORIA04InstallState()
        {
        }

        /// <summary>
        /// Adds a numbered "PER File Location (n)" item for each place searched, each followed by a
        /// "PER filename" result. num counts up, so with checkUserLocation false the labels run (1)
        /// for the HKCU key and (2) for elroriaDir; with it true the user folder takes (2) and
        /// elroriaDir (3). Any exception ends the search silently and keeps the items already
        /// added.
        /// </summary>
        private static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                int num = 1;
                string path = "";
                // Always read from the ELRORIA key, whatever product name the install key was
                // found under.
                string str2 = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                // For version "4.0" this item shows HKCU\SOFTWARE\GARRETRA Institute
                // Inc.\ELRORIA\4.0\Options, the key that is opened read-only next.
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), @"HKCU\" + str2));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(str2, false))
                {
                    if (key == null)
                    {
                        category.Items.Add(new Item("PER filename", "Options registry key not found"));
                    }
                    else
                    {
                        // The as cast gives null both when the value is absent and when it holds a
                        // non-string type, so either case is reported as "value not found".
                        path = key.GetValue("ELRORIAPerPath") as string;
                        if (path == null)
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found"));
                        }
                        else if (string.IsNullOrEmpty(path))
                        {
                            // Only an empty string reaches this branch, since null was handled
                            // just above; it is the one result here flagged as a warning.
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        }
                        else if (File.Exists(path))
                        {
                            category.Items.Add(new Item("PER filename", path + " exists"));
                            ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("PER filename", path + " not found"));
                        }
                    }
                }
                if (checkUserLocation)
                {
                    // The path is LocalApplicationData\GARRETRA\ELRORIA\<intVersion>\ELRORIA.PER;
                    // with intVersion "4" that is ...\GARRETRA\ELRORIA\4\ELRORIA.PER.
                    string str3 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
                    str3 = Path.Combine(str3, intVersion);
                    path = Path.Combine(str3, "ELRORIA.PER");
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), str3));
                    if (File.Exists(str3))
                    {
                        category.Items.Add(new Item("PER filename", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", path + " not found"));
                    }
                }
                // The install directory is checked last. When it is missing, the directory itself
                // is reported as not found and no file inside it is tested.
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), elroriaDir));
                if (Directory.Exists(elroriaDir))
                {
                    path = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(path))
                    {
                        category.Items.Add(new Item("PER filename", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", path + " not found"));
                    }
                }
                else
                {
                    category.Items.Add(new Item("PER filename", elroriaDir + " not found"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Product keys that do not exist are skipped. For each subkey that passes the prefix test,
        /// for example "4.0" under JMPIN, a category is built, and it is added only when
        /// LoadELRORIA4Info returns non-null.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            string[] strArray = new string[] { "ELRORIA", "JMPDEMO", "JMPIN", "JMPINTRO" };
            foreach (string str in strArray)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\" + str, false))
                {
                    if (key != null)
                    {
                        string[] subKeyNames = key.GetSubKeyNames();
                        foreach (string str2 in subKeyNames)
                        {
                            // The "4" prefix keeps this class to 4.x keys. A subkey such as "5.0"
                            // is ignored here.
                            if (str2.StartsWith("4"))
                            {
                                string str3;
                                Category item = LoadELRORIA4Info(str, str2, out str3);
                                if (item != null)
                                {
                                    categories.Add(item);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the category for one product and version key. outExePath receives InstallDir when
        /// one was found and otherwise stays empty.
        /// </summary>
        private static Category LoadELRORIA4Info(string product, string version, out string outExePath)
        {
            outExePath = "";
            string path = "";
            string str2 = "";
            string str3 = product + ".exe";
            // Example: product "JMPIN" and version "4.0" give SOFTWARE\GARRETRA Institute
            // Inc.\JMPIN\4.0, with JMPIN.exe as the executable name.
            string str4 = @"SOFTWARE\GARRETRA Institute Inc." + @"\" + product + @"\" + version;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(str4, false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("InstallDir") != null)
                        {
                            // A non-string InstallDir becomes null here and is later handled like
                            // an absent install.
                            path = key.GetValue("InstallDir") as string;
                        }
                        else
                        {
                            // This early return skips the executable, start-file and PER checks,
                            // and it bypasses the item-count rule at the end. LoadInfo therefore
                            // adds this one-item warning category.
                            Category category0 = new Category(product + " " + version);
                            category0.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + str4 + " exists but the InstallDir value does not.", ItemState.Warning));
                            return category0;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            Category category = new Category(product + " " + version);
            // flag is false when the key was absent, when reading it threw, or when InstallDir is
            // null or empty. Each of these cases is shown as "Not installed".
            bool flag = (path != null) && (path.Length > 0);
            if (!flag)
            {
                category.Items.Add(new Item("Installed location", "Not installed"));
            }
            else
            {
                str2 = Path.Combine(path, str3);
                outExePath = path;
                category.Items.Add(new Item("Installed location", str2));
                string text = "Cannot determine";
                string itemValue = "Cannot determine";
                // The state starts as Warning and becomes Normal only after version info is read.
                // A missing executable therefore leaves both items below as warnings.
                ItemState normal = ItemState.Warning;
                try
                {
                    // GetVersionInfo throws when the file does not exist. The catch then records
                    // "Missing <product>.exe", and the date stays "Cannot determine".
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(str2);
                    if (versionInfo != null)
                    {
                        text = versionInfo.FileVersion;
                        normal = ItemState.Normal;
                        itemValue = File.GetLastWriteTime(str2).ToString();
                    }
                }
                catch
                {
                    text = "Missing " + str3;
                }
                finally
                {
                    // The finally block adds both items whether or not reading succeeded. An
                    // installed entry therefore holds at least three items and passes the count
                    // rule at the end.
                    category.Items.Add(new Item("Service pack level", text, normal));
                    category.Items.Add(new Item("File Date", itemValue, normal));
                }
            }
            // This call runs even when nothing is installed, with path empty. Only the PER search
            // below is limited to installs that have a directory.
            ELRORIAAnyVersion.CheckForElroriaStartJSL(category, path);
            if (flag)
            {
                // The PER key is always ELRORIA\4.0 whatever the 4.x subkey was called, and the
                // user-folder location is not searched.
                CheckForPerFile(category, "4.0", "4", path, false);
            }
            // A lone "Not installed" item gives a count of 1 and so returns null, unless the
            // start-file check added items. In that case LoadInfo adds nothing.
            return ((category.Items.Count <= 1) ? null : category);
        }
    }
}
