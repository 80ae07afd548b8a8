/*
 * Gathers install diagnostics for version 15 into a Category of Item rows. LoadInfo calls
 * LoadELRORIA15Info, which first adds shared per-user rows (a language preference and a migration
 * marker). It then walks a fixed table of five editions and reads each one's install folder from
 * the HKLM uninstall key named by its GUID. For each installed edition it reports the exe version
 * and date, trial expiry, PER files, start and previewer files, and AppData customizations,
 * passing most file probing to InstallState and ELRORIAAnyVersion helpers. The last install folder
 * found comes back through an out parameter, so LoadInfo can add the ElroriaToJava sections.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.ObjectModel;
using GARRETRA.ELRORIA.InstallInfo;

namespace GARRETRA.ELRORIA
{
    /// <summary>
    /// Builds the "ELRORIA 15" report section from the registry and the disk. Each edition in the
    /// product table is probed in turn, and its rows are appended in table order.
    /// </summary>
    internal class ELRORIA15InstallState
    {
        /// <summary>
        /// One entry of the edition table. Name is the segment used in per-user registry and
        /// AppData paths. DisplayName heads the edition's rows. UninstallGUID is appended to the
        /// uninstall base key. DoPERCheck turns on the PER file block, and IsTrial turns on the
        /// expiry row.
        /// </summary>
        internal class ProductInfo
        {
            public string Name;
            public string DisplayName;
            public string UninstallGUID;
            public bool DoPERCheck;
            public bool IsTrial { get; set; }
        }

        /// <summary>
        /// The private constructor keeps callers from creating instances, so all work goes through
        /// the static methods.
        /// </summary>
        private ELRORIA15InstallState()
        {
        }

        /// <summary>
        /// Each path is relative to the install folder. The Previewer32 set is always probed, and
        /// the Previewer64 set only on a 64-bit OS, so a 64-bit machine gets six AddFileVersionItem
        /// calls and a 32-bit one gets three.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, "Resources\\Previewer32\\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\JMPDTPreview.exe"), category);
            if (OSInfo.Is64BitOS)
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Reports ELRORIA.PER in up to two places: first the roaming AppData folder for this
        /// product and intVersion, then the install folder itself. The counter i numbers the
        /// places, so the install folder shows as (2) when the user folder is checked and as (1)
        /// when it is not.
        /// </summary>
        private static void CheckForPerFile(Category category,string productName, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            // Any exception ends the block with no message, keeps the rows already added, and
            // returns to the caller, which goes on building the section.
            try
            {
                int i = 1;
                string perPath = "";

                // This blank row separates the PER block from the edition rows above it, and the
                // blank row at the end closes the block.
                category.Items.Add(new Item("", ""));

                if (checkUserLocation)
                {
                    // Example: with productName "JMPPRO" and intVersion "15", this gives
                    // %APPDATA%\GARRETRA\JMPPRO\15\ELRORIA.PER.
                    string tmpDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + productName);
                    tmpDir = Path.Combine(tmpDir, intVersion);
                    perPath = Path.Combine(tmpDir, "ELRORIA.PER");

                    // The postfix i++ labels this place (1) and leaves i at 2 for the install
                    // folder.
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", i++), tmpDir)); 

                    // AddPerFileDetails gets a path only after File.Exists succeeds, so it is
                    // never handed a missing file.
                    if (File.Exists(perPath))
                    {
                        category.Items.Add(new Item("Result", perPath + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perPath, true);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", perPath + " not found"));
                    }

                }

                category.Items.Add(new Item("", ""));

                category.Items.Add(new Item(String.Format("PER File Location ({0})", i++), elroriaDir));

                // When the install folder is gone, one Result row names the folder itself, and no
                // PER path is built or tested.
                if (Directory.Exists(elroriaDir))
                {
                    perPath = Path.Combine(elroriaDir, "ELRORIA.PER");

                    if (File.Exists(perPath))
                    {
                        category.Items.Add(new Item("Result", perPath + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perPath, true);
                    }
                    else
                    {
                        category.Items.Add(new Item("Result", perPath + " not found"));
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
        /// Adds the ELRORIA 15 section only when it was built. With advanced output, it also adds
        /// one ElroriaToJava section per bridge version, using the install folder found last.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories,bool AdvancedOutput)
        {
            Category elroria15;
            string exeDir;

            // The out parameter is assigned even when the method returns null, so exeDir is always
            // defined here.
            elroria15 = LoadELRORIA15Info(out exeDir);

            if (elroria15 != null)
            {
                categories.Add(elroria15);

                // exeDir is empty when no edition had an install folder. The four bridge sections
                // are then skipped, and otherwise they are added in the order 9.1.3, 9.2, 9.3,
                // 9.4.
                if (AdvancedOutput && exeDir != null && exeDir.Length>0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.1.3)", exeDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.2)", exeDir, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.3)", exeDir, "9.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.4)", exeDir, "9.4"));
                }
            }
        }

        /// <summary>
        /// Returns null when no edition is installed. outExeDir receives the install
        /// folder of the last edition in the table that is installed, because each later match
        /// overwrites it.
        /// </summary>
        private static Category LoadELRORIA15Info(out string outExeDir)
        {
            Category elroria15Category = new Category("ELRORIA 15");

            // On a 64-bit OS the uninstall entries are read from the Wow6432Node branch, where
            // 32-bit installers register. Each edition's GUID is appended to this base to form its
            // key.
            string uninstallBaseKey = OSInfo.Is64BitOS ? "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" : "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
            // Table order sets report order. JMPPRO appears twice, so the full and trial Pro
            // editions share one per-user License key and one AppData folder. Only the first two
            // entries report PER files, and only the last one is a trial.
            ProductInfo[] products = { new ProductInfo() {  Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA15AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA15AL.GUID, DoPERCheck = true},
                                       new ProductInfo() {  Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA15ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA15ALPRO.GUID, DoPERCheck = true},
                                       new ProductInfo() {  Name = "JMPEA", DisplayName = InstallShieldGuids.ELRORIA15EA.Description, UninstallGUID = InstallShieldGuids.ELRORIA15EA.GUID, DoPERCheck = false},
                                       new ProductInfo() {  Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA15PROTRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA15PROTRIAL.GUID, DoPERCheck = false},
                                       new ProductInfo() {  Name = "ELRORIA TRIAL", DisplayName = InstallShieldGuids.ELRORIA15TRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA15TRIAL.GUID, DoPERCheck = false, IsTrial=true},
                                     };
            // These shared rows come before any edition rows. When the Options key is absent, the
            // Shared header and the language row are skipped, but the migration row is still
            // added.
            try
            {
                // Pref must be checked for all ELRORIA versions 
                string optionsKey = "SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\15.0\\Options";

                using (RegistryKey optionsSubKey = Registry.CurrentUser.OpenSubKey(optionsKey, false))
                {
                    if (optionsSubKey != null)
                    {
                        string langPref = "(unset) Detect language from OS";
                        // The default text stays only when the value is absent. A value stored
                        // with a non-string type becomes null through the as cast.
                        if (optionsSubKey.GetValue("LanguagePref") != null)
                            langPref = optionsSubKey.GetValue("LanguagePref") as string;

                        elroria15Category.Items.Add(new Item("Shared", "", ItemState.Information));
                        elroria15Category.Items.Add(new Item("Language Preference", langPref));
                    }
                }

                // File look for shared across versions
                string lrFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\ELRORIA\\LR.migrate.complete");
                // The marker file sits in the common ELRORIA AppData folder, not in a per-version
                // one.
                if (File.Exists(lrFile))
                    elroria15Category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found"));
                else
                    elroria15Category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found"));
            }
            catch (Exception)
            {
            }

            // outExeDir starts empty so that it is assigned on every path. The final test checks
            // its length.
            outExeDir = "";
            for (int i=0;i<products.Length;i++)
            {
                // These values are reset for each edition, so a folder found for an earlier
                // edition cannot make a later one look installed.
                string elroriaDir = "";
                string elroriaExe = "elroria.exe";
                string productName = products[i].Name;
                string itemLabel = products[i].DisplayName;
                string key = uninstallBaseKey + products[i].UninstallGUID;
                bool IsTrial = products[i].IsTrial;

                try
                {
                    // The header and spacer rows are added for every edition, installed or not.
                    // Each edition therefore adds at least three rows: header, spacer, and either
                    // the Not installed row or the install details.
                    elroria15Category.Items.Add(new Item(itemLabel, "", ItemState.Information));
                    elroria15Category.Items.Add(new Item(" ", " ")); // Empty line added for readability

                    // HKLM is opened read-only. A missing key leaves elroriaDir empty, and the
                    // edition is then reported as not installed.
                    using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(key, false))
                    {
                        if (subKey != null)
                        {
                            // A key without InstallLocation gets a warning row and is also
                            // reported as not installed. A non-string value becomes null through
                            // the as cast, and the test below treats that as not installed too.
                            if (subKey.GetValue("InstallLocation") != null)
                                elroriaDir = subKey.GetValue("InstallLocation") as string;
                            else
                                elroria15Category.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + key + " exists but the InstallDir value does not.", ItemState.Warning));
                        }
                    }
                }
                catch (Exception)
                {
                }

                bool installed = (elroriaDir != null) && (elroriaDir.Length > 0);
                if (!installed)
                    elroria15Category.Items.Add(new Item("Location", "Not installed"));
                else
                {
                    string elroriaWithExeDir = Path.Combine(elroriaDir, elroriaExe);
                    outExeDir = elroriaDir;
                    elroria15Category.Items.Add(new Item("Installed location", elroriaWithExeDir));

                    string versionString = "Cannot determine";
                    string updateString = "Cannot determine";
                    ItemState versionFileState = ItemState.Warning;

                    // GetVersionInfo throws FileNotFoundException for a missing exe. The catch
                    // then sets "Missing elroria.exe" and skips the architecture and File Date
                    // rows, while the finally still adds the Service pack level row in Warning
                    // state. With the exe present, the rows come out as architecture, File Date,
                    // then Service pack level.
                    try
                    {
                        FileVersionInfo fvinfo = FileVersionInfo.GetVersionInfo(elroriaWithExeDir);

                        if (fvinfo != null)
                        {
                            versionString = fvinfo.FileVersion;
                            versionFileState = ItemState.Normal;
                            // The date is formatted with the current culture's default date and
                            // time pattern.
                            updateString = File.GetLastWriteTime(elroriaWithExeDir).ToString();
                        }

                        InstallState.AddExeArchitecture(elroriaWithExeDir, elroria15Category);

                        elroria15Category.Items.Add(new Item("File Date", updateString, versionFileState));
                    }
                    catch
                    {
                        versionString = string.Format("Missing {0}", elroriaExe);
                    }
                    finally
                    {
                        elroria15Category.Items.Add(new Item("Service pack level", versionString, versionFileState));
                    }

                    try
                    {
                        // User-Specific stuff

                        string userKey = "SOFTWARE\\GARRETRA Institute Inc." + "\\" + productName + "\\15.0" + "\\License";

                        using (RegistryKey userSubKey = Registry.CurrentUser.OpenSubKey(userKey, false))
                        {
                            // The Activated row appears only for an IsTrial edition whose License
                            // key exists. Without an ExpirationDate value, it reads "Expires:
                            // Unknown".
                            if (IsTrial && userSubKey!=null)
                            {
                                string expiry = "Expires: Unknown";

                                if (userSubKey.GetValue("ExpirationDate") != null)
                                    expiry = "Expires: " + userSubKey.GetValue("ExpirationDate")?.ToString();

                                elroria15Category.Items.Add(new Item("Activated", expiry));
                            }
                        }

                        // DoPERCheck decides whether the PER block is added. The string "15" names
                        // the AppData version folder, not the "15.0" registry segment.
                        if (installed && products[i].DoPERCheck)
                           CheckForPerFile(elroria15Category,productName,"15", elroriaDir,true);
                    }
                    catch (Exception)
                    {
                    }

                    // The start-script and previewer checks run for every installed edition,
                    // whatever its DoPERCheck. They sit outside a try block here.
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(elroria15Category, elroriaDir);
                    CheckForElroriaPreviewer(elroria15Category, elroriaDir);

                    // Check for user files
                    string userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA" + "\\" + productName + "\\15");

                    // When AnyFilesUnderDirectory returns false, the User Files row and all three
                    // deep searches are skipped.
                    if (InstallState.AnyFilesUnderDirectory(userDir))
                    {
                        elroria15Category.Items.Add(new Item("User Files Detected", userDir));

                        // Check for menu customizations
                        InstallState.DeepSearchForSpecificFile(elroria15Category, userDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");

                        // Check for preferences directory
                        InstallState.DeepSearchForSpecificFile(elroria15Category, userDir, "Preferences", "elroria.pfs");

                        // Check for home window customizations
                        InstallState.DeepSearchForSpecificFile(elroria15Category, userDir, "Home Window Layout", "homelayout.xml");
                    }
                }
            }

            // Either condition returns null, and LoadInfo then adds nothing, even though shared
            // rows and Not installed rows were already built. outExeDir is empty only when no
            // edition had an install folder.
            if (elroria15Category.Items.Count <= 1 || outExeDir.Length == 0)
                return null;

            return elroria15Category;
        }
    }
}
