/*
 * Reports ELRORIA 13 installs for four product editions in one combined category.
 * LoadELRORIA13Info first adds shared items: the language preference from the ELRORIA 13.0 Options
 * key and whether the local-to-roaming migration marker exists. It then looks up each edition's
 * uninstall entry by GUID. For an installed edition it records the executable's version,
 * architecture and date, the start-file and previewer checks, the per-user serial number, the PER
 * search for editions that request it, and per-user files. LoadInfo adds the combined category,
 * plus four ElroriaToJava categories when advanced output is requested, and errors from the
 * registry and file system are caught and dropped.
 */
namespace GARRETRA.ELRORIA.InstallInfo
{
    using Microsoft.Win32;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;

    internal class ELRORIA13InstallState
    {
        /// <summary>
        /// There are no instances: the constructor is private and all members are static.
        /// </summary>
        private ELRORIA13InstallState()
        {
        }

        /// <summary>
        /// Makes three AddFileVersionItem calls for the journal previewer, thumbnail DLL and data
        /// table previewer under Resources\Previewer32. On a 64-bit OS it makes three more for the
        /// same files under Resources\Previewer64.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);
            if (OSInfo.Is64BitOS)
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// The key and the user folder depend on productName, results are labeled "Result", and
        /// blank items separate the sections. With checkUserLocation true the locations are
        /// numbered (1) for the HKCU key, (2) for the roaming user folder and (3) for elroriaDir.
        /// An exception ends the search silently, so later sections and the trailing blank item can
        /// be missing.
        /// </summary>
        private static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                int num = 1;
                string path = "";
                // productName and version are both put into the key path, e.g. "JMPPRO" and "13.0"
                // give SOFTWARE\GARRETRA Institute Inc.\JMPPRO\13.0\Options.
                string str2 = @"SOFTWARE\GARRETRA Institute Inc.\" + productName + @"\" + version + @"\Options";
                // Items with empty labels act as visual separators between the location blocks.
                category.Items.Add(new Item("", ""));
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), @"HKCU\" + str2));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(str2, false))
                {
                    if (key == null)
                    {
                        category.Items.Add(new Item("Result", "Options registry key not found"));
                    }
                    else
                    {
                        // An absent value and a non-string value both become null through the as
                        // cast and are reported as not found.
                        path = key.GetValue("ELRORIAPerPath") as string;
                        if (path == null)
                        {
                            category.Items.Add(new Item("Result", "ELRORIAPerPath value not found"));
                        }
                        else if (string.IsNullOrEmpty(path))
                        {
                            // Only an empty string reaches this branch, because null was handled
                            // just above, and it is flagged as a warning.
                            category.Items.Add(new Item("Result", "ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        }
                        else if (File.Exists(path))
                        {
                            category.Items.Add(new Item("Result", path + " exists"));
                            ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("Result", path + " not found"));
                        }
                    }
                }
                category.Items.Add(new Item("", ""));
                if (checkUserLocation)
                {
                    // The user location is the roaming folder plus product name and intVersion,
                    // e.g. ...\GARRETRA\JMPPRO\13\ELRORIA.PER.
                    string str3 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
                    str3 = Path.Combine(str3, intVersion);
                    path = Path.Combine(str3, "ELRORIA.PER");
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), str3));
                    if (File.Exists(path))
                    {
                        category.Items.Add(new Item("Result", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", path + " not found"));
                    }
                }
                category.Items.Add(new Item("", ""));
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), elroriaDir));
                // A missing install directory is reported directly, and the file test is skipped.
                if (Directory.Exists(elroriaDir))
                {
                    path = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(path))
                    {
                        category.Items.Add(new Item("Result", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", path + " not found"));
                    }
                }
                else
                {
                    category.Items.Add(new Item("Result", elroriaDir + " not found"));
                }
                category.Items.Add(new Item("", ""));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the ELRORIA 13 category if it has anything to show; the ElroriaToJava categories
        /// are added only for advanced output and only when an install directory was found.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            string str;
            Category item = LoadELRORIA13Info(out str);
            if (item != null)
            {
                categories.Add(item);
                // str carries the directory of the last product in the list that has an install
                // location, so the ElroriaToJava checks use that one directory.
                if (AdvancedOutput && ((str != null) && (str.Length > 0)))
                {
                    // Each call passes the same directory with a different ElroriaToJava version,
                    // which adds four categories in the order 9.1.3, 9.2, 9.3, 9.4.
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.1.3)", str, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.2)", str, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.3)", str, "9.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.4)", str, "9.4"));
                }
            }
        }

        /// <summary>
        /// Builds the combined category. outExeDir is reset to empty before the edition loop and
        /// set again by each install found.
        /// </summary>
        private static Category LoadELRORIA13Info(out string outExeDir)
        {
            Category category = new Category("ELRORIA 13");
            // On a 64-bit OS the uninstall entries are read under Wow6432Node, the 32-bit registry
            // view; otherwise the native Uninstall key is used. The prefix ends in a backslash so
            // that a GUID can be appended directly.
            string str = OSInfo.Is64BitOS ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
            // Editions are reported in this array order. Only ELRORIA and JMPPRO have DoPERCheck
            // set, so only they get the PER search.
            ProductInfo[] infoArray = new ProductInfo[] { new ProductInfo { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA13AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA13AL.GUID, DoPERCheck = true }, new ProductInfo { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA13ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA13ALPRO.GUID, DoPERCheck = true }, new ProductInfo { Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA13SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA13SW.GUID, DoPERCheck = false }, new ProductInfo { Name = "JMPPROSW", DisplayName = InstallShieldGuids.ELRORIA13EA.Description, UninstallGUID = InstallShieldGuids.ELRORIA13EA.GUID, DoPERCheck = false } };
            try
            {
                // The language preference is always read from the ELRORIA 13.0 key, whichever
                // products are installed, and is shown once as a shared item.
                string name = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\13.0\Options";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(name, false))
                {
                    if (key != null)
                    {
                        // This default is shown when the Options key exists without LanguagePref.
                        // If the key itself is missing, neither the "Shared" header nor the
                        // preference is added.
                        string str3 = "(unset) Detect language from OS";
                        if (key.GetValue("LanguagePref") != null)
                        {
                            str3 = key.GetValue("LanguagePref") as string;
                        }
                        category.Items.Add(new Item("Shared", "", ItemState.Information));
                        category.Items.Add(new Item("Language Preference", str3));
                    }
                }
                // The migration marker is looked for under ApplicationData\GARRETRA\ELRORIA, and
                // both its presence and its absence produce an item, even when no edition turns
                // out to be installed.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                if (File.Exists(path))
                {
                    category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found"));
                }
                else
                {
                    category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found"));
                }
            }
            catch (Exception)
            {
            }
            outExeDir = "";
            for (int i = 0; i < infoArray.Length; i++)
            {
                string str4 = "";
                string filename = "elroria.exe";
                string productName = infoArray[i].Name;
                string description = infoArray[i].DisplayName;
                // Example: on a 64-bit OS the key becomes
                // SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\ followed by the
                // edition's GUID.
                string keyName = str + infoArray[i].UninstallGUID;
                try
                {
                    // Every edition gets a header with its display name and a spacer item before
                    // its own lookup, whether or not it is installed.
                    category.Items.Add(new Item(description, "", ItemState.Information));
                    category.Items.Add(new Item(" ", " "));
                    using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(keyName, false))
                    {
                        if (key2 != null)
                        {
                            if (key2.GetValue("InstallLocation") != null)
                            {
                                // A non-string InstallLocation becomes null through the as cast
                                // and is then treated as not installed.
                                str4 = key2.GetValue("InstallLocation") as string;
                            }
                            else
                            {
                                category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + keyName + " exists but the InstallDir value does not.", ItemState.Warning));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                bool flag = (str4 != null) && (str4.Length > 0);
                if (!flag)
                {
                    category.Items.Add(new Item("Location", "Not installed"));
                }
                else
                {
                    string filePath = Path.Combine(str4, filename);
                    outExeDir = str4;
                    category.Items.Add(new Item("Installed location", filePath));
                    string text = "Cannot determine";
                    string itemValue = "Cannot determine";
                    ItemState normal = ItemState.Warning;
                    // AddExeArchitecture and the File Date item are inside the try. When
                    // GetVersionInfo throws for a missing elroria.exe, neither is added, while the
                    // finally still adds "Service pack level" as a warning with "Missing
                    // elroria.exe". On success the order is the architecture call, File Date, then
                    // service pack level.
                    try
                    {
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filePath);
                        if (versionInfo != null)
                        {
                            text = versionInfo.FileVersion;
                            normal = ItemState.Normal;
                            itemValue = File.GetLastWriteTime(filePath).ToString();
                        }
                        InstallState.AddExeArchitecture(filePath, category);
                        category.Items.Add(new Item("File Date", itemValue, normal));
                    }
                    catch
                    {
                        text = string.Format("Missing {0}", filename);
                    }
                    finally
                    {
                        category.Items.Add(new Item("Service pack level", text, normal));
                    }
                    // The start-file and previewer checks use this edition's InstallLocation, so
                    // each installed edition gets its own set of items.
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(category, str4);
                    CheckForElroriaPreviewer(category, str4);
                    try
                    {
                        // Example: for JMPPRO the serial number is read from
                        // HKCU\SOFTWARE\GARRETRA Institute Inc.\JMPPRO\13.0\License, so each
                        // edition has its own per-user license key.
                        string str9 = @"SOFTWARE\GARRETRA Institute Inc.\" + productName + @"\13.0\License";
                        using (RegistryKey key3 = Registry.CurrentUser.OpenSubKey(str9, false))
                        {
                            if (key3 != null)
                            {
                                string str10 = "";
                                // The serial number item is added only when SerialNumber is
                                // present with non-empty text, and an absent License key adds
                                // nothing.
                                if (key3.GetValue("SerialNumber") != null)
                                {
                                    str10 = key3.GetValue("SerialNumber") as string;
                                }
                                if (str10.Length != 0)
                                {
                                    category.Items.Add(new Item("Serial Number", str10));
                                }
                            }
                        }
                        // The PER search shares this try with the serial read, so an exception
                        // there skips it. It is also asked to search the roaming user folder,
                        // numbered as location (2).
                        if (flag && infoArray[i].DoPERCheck)
                        {
                            CheckForPerFile(category, productName, "13.0", "13", str4, true);
                        }
                    }
                    catch (Exception)
                    {
                        if (flag)
                        {
                            category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
                        }
                    }
                    // Per-user files are looked for under the roaming folder for this product and
                    // major version, e.g. ...\GARRETRA\JMPSW\13.
                    string str11 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName + @"\13");
                    // The three named-file searches run only when the folder contains files.
                    if (InstallState.AnyFilesUnderDirectory(str11))
                    {
                        category.Items.Add(new Item("User Files Detected", str11));
                        InstallState.DeepSearchForSpecificFile(category, str11, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(category, str11, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(category, str11, "Home Window Layout", "homelayout.xml");
                    }
                }
            }
            // The shared items and the header added for each product push the count above one, so
            // null is returned when no product gave an install directory.
            return ((category.Items.Count <= 1 || outExeDir.Length == 0) ? null : category);
        }

        /// <summary>
        /// Describes one ELRORIA 13 edition. Name is used as the registry and folder segment,
        /// DisplayName as the header text, UninstallGUID as the uninstall subkey name, and
        /// DoPERCheck decides whether the PER search runs.
        /// </summary>
        internal struct ProductInfo
        {
            public string Name;
            public string DisplayName;
            public string UninstallGUID;
            public bool DoPERCheck;
        }
    }
}
