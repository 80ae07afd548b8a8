/*
 * Collects diagnostic details about ELRORIA 14 installs into one Category. LoadInfo calls
 * LoadELRORIA14Info, which first records shared settings: the language preference from the current
 * user's options key and a roaming-migration marker file. It then walks a fixed table of product
 * entries and reads each one's InstallLocation from its HKLM uninstall key. For each installed
 * entry it adds the executable's version, date and architecture, trial expiry, PER file checks,
 * startup script and previewer files, and user customization files. Most steps sit in their own
 * empty catch blocks, so a failing registry or file read drops only that step's items.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using ELRORIA.InstallInfo;
using Microsoft.Win32;

namespace ELRORIA {
    /// <summary>
    /// Gathers ELRORIA 14 installation details into a Category. Its private constructor means it
    /// is used only through its static members.
    /// </summary>
    internal class ELRORIA14InstallState {
        /// <summary>
        /// One row of the product table. UninstallGUID is appended to the uninstall key path. Name
        /// builds the HKCU license key path, the AppData user-files folder and the PER location.
        /// DisplayName becomes the product's heading item, DoPERCheck gates CheckForPerFile, and
        /// IsTrial gates the expiry line.
        /// </summary>
        internal class ProductInfo {
            public string Name;
            public string DisplayName;
            public string UninstallGUID;
            public bool DoPERCheck;
            public bool IsTrial { get; set; }
        }

        private ELRORIA14InstallState() {
        }

        /// <summary>
        /// Adds version items for the three previewer files under Resources\Previewer32 of the
        /// install folder. The three Previewer64 counterparts are added only when the OS is 64-bit.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir) {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, "Resources\\Previewer32\\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\JMPDTPreview.exe"), category);
            if (OSInfo.Is64BitOS) {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Lists each PER file location with a Result line and, when the file exists, its details.
        /// Locations are numbered by idx: with checkUserLocation true,
        /// %AppData%\GARRETRA\&lt;productName&gt;\&lt;intVersion&gt; is location 1 and the install
        /// folder is location 2; otherwise the install folder is 1. The empty items act as visual
        /// separators.
        /// </summary>
        private static void CheckForPerFile(Category category, string productName, string intVersion, string elroriaDir, bool checkUserLocation) {
            try {
                int idx = 1;
                string perFileName = "";
                category.Items.Add(new Item("", "", HasPii.No));
                if (checkUserLocation) {
                    string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + productName);
                    dir = Path.Combine(dir, intVersion);
                    perFileName = Path.Combine(dir, "ELRORIA.PER");
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", idx++), dir, HasPii.Yes));
                    if (File.Exists(perFileName)) {
                        category.Items.Add(new Item("Result", perFileName + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFileName, false);
                    } else
                        category.Items.Add(new Item("Result", perFileName + " not found", HasPii.Yes));
                }
                category.Items.Add(new Item("", "", HasPii.No));
                category.Items.Add(new Item(string.Format("PER File Location ({0})", idx++), elroriaDir, HasPii.Yes));
                // Separates a missing install folder from a folder that exists but lacks
                // ELRORIA.PER.
                if (Directory.Exists(elroriaDir)) {
                    perFileName = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perFileName)) {
                        category.Items.Add(new Item("Result", perFileName + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFileName, false);
                    } else
                        category.Items.Add(new Item("Result", perFileName + " not found", HasPii.Yes));
                } else
                    category.Items.Add(new Item("Result", elroriaDir + " not found", HasPii.Yes));
                category.Items.Add(new Item("", "", HasPii.No));
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Adds the ELRORIA 14 category only when at least one product was found. With
        /// AdvancedOutput and a known install folder, it also adds four ElroriaToJava categories,
        /// one per version string.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput) {
            string outExeDir;
            Category cat14 = LoadELRORIA14Info(out outExeDir);
            if (cat14 != null) {
                categories.Add(cat14);
                // The ElroriaToJava listings need an install folder, and outExeDir holds the last
                // product found.
                if (AdvancedOutput && outExeDir != null && outExeDir.Length > 0) {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.1.3)", outExeDir, "9.1.3", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.2)", outExeDir, "9.2", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.3)", outExeDir, "9.3", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 14 ElroriaToJava Files (9.4)", outExeDir, "9.4", true));
                }
            }
        }

        private static Category LoadELRORIA14Info(out string outExeDir) {
            Category cat14 = new Category("ELRORIA 14");
            // On a 64-bit OS the uninstall entries are read from the Wow6432Node view; the product
            // GUID is appended to this path per entry.
            string uninstallPath = OSInfo.Is64BitOS ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

            // Table order matters: outExeDir ends as the last installed entry in this order.
            // "JMPPRO" is shared by the pro and pro trial entries, so both use the same license
            // key and user folder. Only the "ELRORIA TRIAL" entry sets IsTrial.
            ProductInfo[] productInfo = { new ProductInfo { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA14AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14AL.GUID, DoPERCheck = true },
                                    new ProductInfo {Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA14ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA14ALPRO.GUID, DoPERCheck = true},
                                    new ProductInfo{ Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA14SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA14SW.GUID, DoPERCheck = false },
                                    new ProductInfo {Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA14PROTRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14PROTRIAL.GUID, DoPERCheck = false},
                                    new ProductInfo {Name = "ELRORIA TRIAL", DisplayName = InstallShieldGuids.ELRORIA14TRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA14TRIAL.GUID, DoPERCheck = false, IsTrial = true},
                                    new ProductInfo {Name = "JMPSE", DisplayName = InstallShieldGuids.ELRORIA14STUD.Description, UninstallGUID = InstallShieldGuids.ELRORIA14STUD.GUID, DoPERCheck = false},
                                            };
            try {
                string subkeyPath = "SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\14.0\\Options";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subkeyPath, false)) {
                    if (key != null) {
                        // Used when LanguagePref is absent. A present value that is not a string
                        // becomes null through the as cast.
                        string val = "(unset) Detect language from OS";
                        if (key.GetValue("LanguagePref") != null)
                            val = key.GetValue("LanguagePref") as string;
                        // The "Shared" heading appears only when the options key exists, but the
                        // migrate lines below are added either way.
                        cat14.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
                        cat14.Items.Add(new Item("Language Preference", val, HasPii.No));
                    }
                }
                string localMigrate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\ELRORIA\\LR.migrate.complete");
                if (File.Exists(localMigrate))
                    cat14.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found", HasPii.No));
                else
                    cat14.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found", HasPii.No));

            } catch (System.Exception) {
            }
            int numFound = 0;
            // Starts empty so LoadInfo skips the ElroriaToJava listings when nothing is found;
            // each installed entry overwrites it.
            outExeDir = "";
            for (int i = 0; i < productInfo.Length; ++i) {
                string installDir = "";
                string exeName = "elroria.exe";
                string name = productInfo[i].Name;
                string displayName = productInfo[i].DisplayName;
                string uninstallSubkeyPath = uninstallPath + productInfo[i].UninstallGUID;
                bool isTrial = productInfo[i].IsTrial;

                try {
                    using (RegistryKey uninstallSubkey = Registry.LocalMachine.OpenSubKey(uninstallSubkeyPath, false)) {
                        // A missing uninstall key leaves installDir empty, so that product is
                        // skipped without any item. A key without InstallLocation adds a warning
                        // instead.
                        if (uninstallSubkey != null)
                            if (uninstallSubkey.GetValue("InstallLocation") != null) {
                                installDir = uninstallSubkey.GetValue("InstallLocation") as string;
                            } else {
                                cat14.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + uninstallSubkeyPath + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                            }
                    }
                } catch (System.Exception) {
                }
                // False for an empty string or for a non-string InstallLocation, which the as cast
                // turns into null.
                bool appFound = installDir != null && installDir.Length > 0;
                if (appFound) {
                    cat14.Items.Add(new Item(displayName, "", ItemState.Information, HasPii.Yes));
                    cat14.Items.Add(new Item(" ", " ", HasPii.No));
                    ++numFound;
                    String exePath = Path.Combine(installDir, exeName);
                    outExeDir = installDir;
                    cat14.Items.Add(new Item("Installed location", exePath, HasPii.Yes));
                    String version = "Cannot determine";
                    String fileDate = "Cannot determine";
                    // Stays Warning unless version info is read. The finally block reports the
                    // version with this state even when reading fails.
                    ItemState infoState = ItemState.Warning;

                    try {
                        // If the executable is missing, this throws. The catch then reports
                        // "Missing elroria.exe" as the version and skips the architecture and File
                        // Date items.
                        FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(exePath);
                        if (fileVersionInfo != null) {
                            version = fileVersionInfo.FileVersion;
                            infoState = ItemState.Normal;
                            fileDate = File.GetLastWriteTime(exePath).ToString();
                        }
                        InstallState.AddExeArchitecture(exePath, cat14);
                        cat14.Items.Add(new Item("File Date", fileDate, infoState, HasPii.No));
                    } catch {
                        version = string.Format("Missing {0}", exeName);
                    } finally {
                        cat14.Items.Add(new Item("Service pack level", version, infoState, HasPii.No));
                    }

                    try {
                        string licenseSubkeyPath = "SOFTWARE\\GARRETRA Institute Inc.\\" + name + "\\14.0\\License";
                        using (RegistryKey licenseSubkey = Registry.CurrentUser.OpenSubKey(licenseSubkeyPath, false)) {
                            // Only trial entries whose license key exists get an "Activated" line,
                            // showing ExpirationDate or "Unknown".
                            if (isTrial && licenseSubkey != null) {
                                string trialPhrase = "Expires: Unknown";
                                if (licenseSubkey.GetValue("ExpirationDate") != null)
                                    trialPhrase = "Expires: " + licenseSubkey.GetValue("ExpirationDate").ToString();
                                cat14.Items.Add(new Item("Activated", trialPhrase, HasPii.No));
                            }
                        }
                        // Sits inside the license try, so an exception while reading the license
                        // key also skips the PER check. The version folder name is "14".
                        if (appFound && productInfo[i].DoPERCheck)
                            CheckForPerFile(cat14, name, "14", installDir, true);
                    } catch (System.Exception) {
                    }
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(cat14, installDir);
                    CheckForElroriaPreviewer(cat14, installDir);

                    // %AppData%\GARRETRA\<Name>\14; the three deep searches run only when this
                    // folder holds any file.
                    string userFilesDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + name + "\\14");
                    if (InstallState.AnyFilesUnderDirectory(userFilesDir)) {
                        cat14.Items.Add(new Item("User Files Detected", userFilesDir, HasPii.Yes));
                        InstallState.DeepSearchForSpecificFile(cat14, userFilesDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(cat14, userFilesDir, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(cat14, userFilesDir, "Home Window Layout", "homelayout.xml");
                    }
                }
            }
            // Returns null when no product is installed, so LoadInfo adds no ELRORIA 14 category.
            // The shared items gathered above are then discarded.
            if (numFound <= 0)
                return null;
            return cat14;
        }
    }
}
