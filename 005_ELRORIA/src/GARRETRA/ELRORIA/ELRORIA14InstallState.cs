/*
 * Builds the "ELRORIA 14" diagnostic category and, with advanced output, four ElroriaToJava
 * categories. LoadELRORIA14Info first reads shared settings from HKCU and a migration marker file.
 * It then walks a fixed table of editions and looks up each one's InstallLocation under the
 * Uninstall key. For each installed edition it appends items for the executable's version and
 * date, trial expiry, PER files, start script, previewers and user files. The last installed
 * edition's directory goes back through an out parameter, and LoadInfo uses it as the root for the
 * ElroriaToJava checks. Items are appended in order, so empty Item("", "") entries serve as visual
 * separators.
 */
using System;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using GARRETRA.ELRORIA.InstallInfo;

namespace GARRETRA.ELRORIA
{
    class ELRORIA14InstallState
    {
        /// <summary>
        /// The private constructor blocks instances; all members are static.
        /// </summary>
        private ELRORIA14InstallState()
        {
        }

        /// <summary>
        /// Adds version items for the three previewer files in Previewer32, and for their
        /// Previewer64 copies only when OSInfo reports a 64-bit OS.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            // 32 bit files
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

            // 64 bit files
            if (OSInfo.Is64BitOS)
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Checks up to two ELRORIA.PER locations, the roaming user folder (when checkUserLocation
        /// is set) and then the install directory. Each location is numbered through count, so with
        /// the user check the labels read "(1)" and "(2)", and without it the install directory is
        /// "(1)".
        /// </summary>
        private static void CheckForPerFile(Category category, string productName, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                int count = 1;

                // Get user written location ("C:\Users\<user>\AppData\Roaming\GARRETRA\<ELRORIA Name>\<version>\ELRORIA.PER")
                string perlocation = "";
                // Empty item used as a separator before the first location.
                category.Items.Add(new Item("", ""));
                if (checkUserLocation)
                {
                    string userPER = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    // For example, productName "JMPPRO" and intVersion "14" give
                    // "%APPDATA%\GARRETRA\JMPPRO\14\ELRORIA.PER".
                    userPER = Path.Combine(userPER, "GARRETRA\\" + productName);
                    userPER = Path.Combine(userPER, intVersion);
                    perlocation = Path.Combine(userPER, "ELRORIA.PER");
                    // The post-increment labels this location with the current count and advances
                    // it for the next location.
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), userPER));
                    if (File.Exists(perlocation))
                    {
                        category.Items.Add(new Item("Result", perlocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perlocation, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", perlocation + " not found"));
                    }
                }

                // Get ELRORIA PER install location
                category.Items.Add(new Item("", ""));
                category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), elroriaDir));
                // The directory is tested first, so a missing install directory is reported by
                // itself rather than as a missing file.
                if (Directory.Exists(elroriaDir))
                {
                    // Display details for "<elroriaDir>\ELRORIA.PER"
                    perlocation = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perlocation))
                    {
                        category.Items.Add(new Item("Result", perlocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perlocation, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", perlocation + " not found"));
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
                // Any failure ends the check quietly; items already appended stay in the category.
                return;
            }
        }

        /// <summary>
        /// Adds the version 14 category only if at least one of its editions is installed. The
        /// ElroriaToJava categories need advanced output and a non-empty install directory taken
        /// from the last installed edition found.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            Category cat = null;
            string elroriaDir;

            // elroriaDir receives the install directory of the last installed edition, or "" when
            // none was found.
            cat = LoadELRORIA14Info(out elroriaDir);
            if (cat != null)
            {
                categories.Add(cat);
                if (AdvancedOutput)
                {
                    if (elroriaDir != null && elroriaDir.Length > 0)
                    {
                        // Each call builds a separate category for one version string; the four
                        // are appended after the main category in this order.
                        categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3"));
                        categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.2)", elroriaDir, "9.2"));
                        categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.3)", elroriaDir, "9.3"));
                        categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.4)", elroriaDir, "9.4"));
                    }
                }
            }
        }

        /// <summary>
        /// One row per edition. Name forms part of the HKCU License key and AppData path.
        /// UninstallGUID is appended to the Uninstall root. DoPERCheck enables CheckForPerFile, and
        /// IsTrial enables the expiry readout. Two rows share the Name "JMPPRO", so they read the
        /// same license key and user folder.
        /// </summary>
        internal class ProductInfo
        {
            public ProductInfo()
            {

            }

            public bool IsTrial { get; set; }
            public string Name;
            public string DisplayName;
            public string UninstallGUID;
            public bool DoPERCheck;
        }

        private static Category LoadELRORIA14Info(out string outExeDir)
        {
            Category cat = new Category("ELRORIA 14");
            // On a 64-bit OS the lookup goes through Wow6432Node, the 32-bit registry branch;
            // otherwise it uses the plain Uninstall key.
            string uninstallRoot = (OSInfo.Is64BitOS ? "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" : "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\");
            ProductInfo[] productInfo = new ProductInfo[]
            {
                new ProductInfo() { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA14AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14AL.GUID, DoPERCheck = true},
                new ProductInfo() { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA14ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA14ALPRO.GUID, DoPERCheck = true},
                new ProductInfo() { Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA14SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA14SW.GUID, DoPERCheck = false },
                new ProductInfo() { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA14PROTRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14PROTRIAL.GUID, DoPERCheck = false },
                new ProductInfo() { Name = "ELRORIA TRIAL", DisplayName = InstallShieldGuids.ELRORIA14TRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14TRIAL.GUID, DoPERCheck = false, IsTrial = true },
                new ProductInfo() { Name = "JMPSE", DisplayName = InstallShieldGuids.ELRORIA14STUD.Description, UninstallGUID = InstallShieldGuids.ELRORIA14STUD.GUID, DoPERCheck = false}
            };

            // Get info
            try
            {
                // Shared settings come from HKCU. A missing key adds no items, and any exception
                // in this section is swallowed so the per-edition checks still run.
                string subKeyName = "SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\14.0\\Options";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKeyName, false))
                {
                    if (key != null)
                    {
                        string languageSetting = "(unset) Detect language from OS";
                        if (key.GetValue("LanguagePref") != null)
                            languageSetting = (key.GetValue("LanguagePref")) as string;
                        cat.Items.Add(new Item("Shared", "", ItemState.Information));
                        cat.Items.Add(new Item("Language Preference", languageSetting));
                    }
                }

                // Check for LR upgrade
                string LRFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Only the marker file's existence is reported, not its contents.
                LRFile = Path.Combine(LRFile, "GARRETRA\\ELRORIA\\LR.migrate.complete");
                if (File.Exists(LRFile))
                    cat.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found"));
                else
                    cat.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found"));
            }
            catch (Exception)
            {

            }

            // Assigned before the loop so the out parameter is set even when nothing is installed.
            // Each installed edition overwrites it, leaving the last one in table order.
            outExeDir = "";
            for (int i = 0; i < productInfo.Length; ++i)
            {
                string exeDir = "";
                string exeFilename = "elroria.exe";
                string productName = productInfo[i].Name;
                string itemName = productInfo[i].DisplayName;
                string subKeyName = uninstallRoot + productInfo[i].UninstallGUID;
                bool isTrial = productInfo[i].IsTrial;

                try
                {
                    // The heading and spacer are added for every edition, installed or not.
                    cat.Items.Add(new Item(itemName, "", ItemState.Information));
                    cat.Items.Add(new Item(" ", " "));

                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKeyName, false))
                    {
                        // The else binds to the inner if. The warning therefore appears only when
                        // the key exists but lacks InstallLocation, while a missing key leaves
                        // exeDir empty and yields "Not installed".
                        if (key != null)
                            if ((key.GetValue("InstallLocation")) != null)
                                exeDir = (key.GetValue("InstallLocation")) as string; 
                            else
                                cat.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + subKeyName + " exists but the InstallDir value does not.", ItemState.Warning)); 
                    }
                }
                catch (Exception)
                {
                }

                // The null test is needed because the "as string" conversion yields null for a
                // non-string value.
                bool found = (exeDir != null && exeDir.Length > 0);
                if (!found)
                    cat.Items.Add(new Item("Location", "Not installed"));
                else
                {
                    string location = Path.Combine(exeDir, exeFilename);
                    outExeDir = exeDir;
                    cat.Items.Add(new Item("Installed location", location));

                    string running = "Cannot determine";
                    string fileDate = "Cannot determine";
                    ItemState state = ItemState.Warning;
                    // If getting version info throws, the catch sets "Missing elroria.exe" and the
                    // state stays Warning, and the architecture and File Date items are skipped.
                    // The finally block always adds the Service pack level item.
                    try
                    {
                        System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
                        if (fileInfo != null)
                        {
                            running = fileInfo.FileVersion;
                            state = ItemState.Normal;
                            fileDate = File.GetLastWriteTime(location).ToString();
                        }
                        InstallState.AddExeArchitecture(location, cat);
                        cat.Items.Add(new Item("File Date", fileDate, state));
                    }
                    catch
                    {
                        running = string.Format("Missing {0}", exeFilename);
                    }
                    finally
                    {
                        cat.Items.Add(new Item("Service pack level", running, state));
                    }

                    try
                    {
                        // The license key path depends on the edition's Name. Expiry is shown only
                        // for rows with IsTrial set, which in this table is only the "ELRORIA
                        // TRIAL" row.
                        string subKeyName2 = "SOFTWARE\\GARRETRA Institute Inc." + "\\" + productName + "\\14.0\\License";
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKeyName2, false))
                        {
                            if (isTrial && key != null)
                            {
                                string value = "Expires: Unknown";
                                if (key.GetValue("ExpirationDate") != null)
                                    value = "Expires: " + key.GetValue("ExpirationDate").ToString();
                                cat.Items.Add(new Item("Activated", value));
                            }
                        }

                        // The PER check, including the roaming user location, runs for rows with
                        // DoPERCheck set, passing version "14".
                        if (found && productInfo[i].DoPERCheck)
                            CheckForPerFile(cat, productName, "14", exeDir, true);
                    }
                    catch(Exception)
                    {
                    }

                    // Check for ELRORIAStart.jsl
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(cat, exeDir);

                    // Check for previewers
                    CheckForElroriaPreviewer(cat, exeDir);

                    // Detect the presence of user files - but don't kill time searching the whole (probably) network drive that APPDATA is on
                    string AppDataLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + productName + "\\14");
                    // A cheap existence test gates the deep searches, so the three file-name
                    // searches run only when the user folder holds any files.
                    if (InstallState.AnyFilesUnderDirectory(AppDataLocation))
                    {
                        cat.Items.Add(new Item("User Files Detected", AppDataLocation));
                        InstallState.DeepSearchForSpecificFile(cat, AppDataLocation, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(cat, AppDataLocation, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(cat, AppDataLocation, "Home Window Layout", "homelayout.xml");
                    }
                }
            }

            // Every edition adds its own items even when not installed, so the category is dropped
            // when no edition gave an install directory.
            if (cat.Items.Count <= 1 || outExeDir.Length == 0)
                return null;
            // Reached only when at least one edition supplied an install directory.
            return cat;
        }
    }
}
