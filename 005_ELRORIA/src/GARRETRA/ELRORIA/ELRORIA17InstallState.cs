/*
 * Builds the "ELRORIA 17" report category by probing a fixed list of product editions in the
 * machine uninstall registry. For each edition it finds, it appends items about the main
 * executable, licence PER files, viewer binaries, the embedded browser runtime, Java, the
 * spreadsheet add-in and the user's roaming files. LoadInfo is the entry point. It calls
 * LoadELRORIA17Info, which returns null when no edition is installed and passes back the last
 * found install folder, so LoadInfo can add a ElroriaToJava category in advanced mode. Every
 * check appends to one shared category, so the order of the calls is the order of the report. Most
 * registry and file probes swallow exceptions, so one failed probe does not stop the rest.
 */
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Xml.XPath;

namespace GARRETRA.ELRORIA
{
    internal static class ELRORIA17InstallState
    {
        /// <summary>
        /// Adds exactly one "WebView2" item. It is Normal with the version taken from the "pv"
        /// value, Warning when the key exists but "pv" cannot be read as a string, and Error when
        /// the key is absent. The key path is read from the WOW6432Node view on a 64-bit OS, and
        /// from the native path otherwise, and opened read-only,
        /// and the method does not depend on any install folder.
        /// </summary>
        private static void CheckForWebView2(InstallInfo.Category category)
        {
            /*
             * https://docs.microsoft.com/en-us/microsoft-edge/webview2/concepts/distribution
            */

            //Edge stable channel (2022-07-04)
            using (var key = Registry.LocalMachine.OpenSubKey(InstallInfo.OSInfo.Is64BitOS ? "SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}" : "SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", false))
            {
                if (key != null)
                {

                    // The `as string` cast yields null both when "pv" is missing and when it is
                    // stored as a non-string type, and both cases fall through to the warning
                    // below.
                    var version = key.GetValue("pv") as string;

                    if (version != null)
                    {
                        category.Items.Add(new InstallInfo.Item("WebView2", version, InstallInfo.ItemState.Normal));
                        return;
                    }

                    category.Items.Add(new InstallInfo.Item("WebView2", "Unable to read version", InstallInfo.ItemState.Warning));
                    return;
                }

                category.Items.Add(new InstallInfo.Item("WebView2", "Not Installed", InstallInfo.ItemState.Error));
                return;
            }
        }

        /// <summary>
        /// Reports versions for three viewer binaries under Resources\Previewer32. On a 64-bit OS
        /// it also reports the same three file names under Resources\Previewer64. How a missing
        /// file is shown is left to AddFileVersionItem.
        /// </summary>
        private static void CheckForElroriaPreviewer(InstallInfo.Category category, string elroriaDir)
        {
            InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

            if (InstallInfo.OSInfo.Is64BitOS)
            {
                InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Looks for the PER licence file in up to three places, in order. The first is the path
        /// named inside the preferences file. The second is the roaming folder
        /// GARRETRA\productName\intVersion, checked only when checkUserLocation is true. The third
        /// is the install folder. Each place adds a numbered heading item and a result item, plus
        /// details from AddPerFileDetails when the file exists. Any exception ends the method
        /// silently: items added before it stay in the category, and the remaining locations are
        /// skipped.
        /// </summary>
        private static void CheckForPerFile(InstallInfo.Category category, string productName, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                // cnt is post-incremented at each heading. With the user location checked, the
                // headings read (1), (2), (3). Without it, the install folder becomes (2).
                int cnt = 1;
                //this is the scenario where we know that the pfs exists, we can read it, but might not be set for the license setting being the per path
                category.Items.Add(new InstallInfo.Item("", ""));
                category.Items.Add(new InstallInfo.Item(string.Format("PER File Location ({0})", cnt++), @"Preferences"));
                // A null or empty path means no preferences file was found, so the licence path is
                // read from it only when one exists.
                string pathToPer = InstallInfo.ELRORIAAnyVersion.CheckForPreferencesFile(productName, intVersion);
                string perFile = "";
                if (!string.IsNullOrEmpty(pathToPer))
                {
                    //read the pfs for the license path
                    perFile = InstallInfo.ELRORIAAnyVersion.ParsePreferencesForLicenseFile(pathToPer).Trim();
                    // Trim runs before this test, so a licence path of only whitespace is reported
                    // as not specified rather than looked up on disk.
                    if (!string.IsNullOrEmpty(perFile))
                    {
                        if (File.Exists(perFile))
                        {
                            category.Items.Add(new InstallInfo.Item("Result", perFile + " exists"));
                            InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perFile, true);
                        }
                        else
                        {
                            category.Items.Add(new InstallInfo.Item("Result", perFile + " not found"));
                        }
                    }
                    else
                    {
                        category.Items.Add(new InstallInfo.Item("Result", "License File Path not specified"));
                    }
                }
                else
                {
                    category.Items.Add(new InstallInfo.Item("Result", "elroria.pfs not found"));
                }

                // The roaming location uses the same productName and intVersion as the preferences
                // lookup. This keeps the per-user folder tied to the edition being checked.
                if (checkUserLocation)
                {
                    //check per folder first		
                    string pathAnswer = Path.Combine(System.Environment.GetFolderPath(
                        System.Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
                    // For example, productName "ELRORIA" and intVersion "17" give
                    // %APPDATA%\GARRETRA\ELRORIA\17, and the file looked for is ELRORIA.PER
                    // inside it.
                    pathAnswer = Path.Combine(pathAnswer, intVersion);
                    perFile = Path.Combine(pathAnswer, "ELRORIA.PER");
                    category.Items.Add(new InstallInfo.Item(string.Format("PER File Location ({0})", cnt++), pathAnswer));
                    if (File.Exists(perFile))
                    {
                        category.Items.Add(new InstallInfo.Item("Result", perFile + " exists"));
                        InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perFile, true);
                    }
                    else
                    {
                        category.Items.Add(new InstallInfo.Item("Result", perFile + " not found"));
                    }
                }

                //check elroria install folder
                category.Items.Add(new InstallInfo.Item("", ""));
                category.Items.Add(new InstallInfo.Item(string.Format("PER File Location ({0})", cnt++), elroriaDir));
                // When the install folder itself is missing, the file test is skipped and the
                // folder is reported as not found instead.
                if (Directory.Exists(elroriaDir))
                {
                    perFile = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perFile))
                    {
                        category.Items.Add(new InstallInfo.Item("Result", perFile + " exists"));
                        InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perFile, true);
                    }
                    else
                    {
                        category.Items.Add(new InstallInfo.Item("Result", perFile + " not found"));
                    }
                }
                else
                {
                    category.Items.Add(new InstallInfo.Item("Result", elroriaDir + " not found"));
                }
                // The trailing blank item separates this PER block from the items that follow it
                // in the shared category.
                category.Items.Add(new InstallInfo.Item("", ""));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the ELRORIA 17 category only when at least one edition was found. A
        /// "ElroriaToJava Files (9.4)" category follows it only when AdvancedOutput is set and a
        /// non-empty install folder came back. With several editions installed, exeDir holds the
        /// folder of the last edition in the product list.
        /// </summary>
        public static void LoadInfo(Collection<InstallInfo.Category> categories, bool AdvancedOutput)
        {
            string exeDir;
            InstallInfo.Category category = LoadELRORIA17Info(out exeDir);
            if (category != null)
            {
                categories.Add(category);

                if (AdvancedOutput && exeDir != null && exeDir.Length > 0)
                {
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 17 ElroriaToJava Files (9.4)", exeDir, "9.4", false));
                }
            }
        }

        /// <summary>
        /// Describes one edition to probe. Name is the segment used in the HKCU licence key and the
        /// roaming folder. DisplayName heads the edition's items, UninstallGUID completes the
        /// uninstall key path, and DoPERCheck decides whether CheckForPerFile runs. Two entries
        /// share the Name "JMPPRO", so they read the same licence key and roaming folder.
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
        /// First adds shared items that do not depend on any edition: the language preference and
        /// the migration marker. It then walks the products array in order. An edition counts as
        /// found only when its uninstall key holds a non-empty InstallLocation. Returns null when
        /// nothing was found, which also discards the shared items.
        /// </summary>
        private static InstallInfo.Category LoadELRORIA17Info(out string outExeDir)
        {
            InstallInfo.Category category = new InstallInfo.Category("ELRORIA 17");

            // On a 64-bit OS the uninstall entries are read under Wow6432Node, the 32-bit registry
            // view. Otherwise the native path is used.
            var uninstallStart = InstallInfo.OSInfo.Is64BitOS ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

            ProductInfo[] products = new ProductInfo[] {
                new ProductInfo() { Name = "ELRORIA", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17AL.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17AL.GUID, DoPERCheck = true },
                new ProductInfo() { Name = "JMPPRO", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17ALPRO.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17ALPRO.GUID, DoPERCheck = true },
                new ProductInfo() { Name = "JMPEA", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17EA.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17EA.GUID, DoPERCheck = false },
                new ProductInfo() { Name = "JMPPRO", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17PROTRIAL.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17PROTRIAL.GUID, DoPERCheck = false },
                new ProductInfo() { Name = "ELRORIA TRIAL", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17TRIAL.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17TRIAL.GUID, DoPERCheck = false },
                new ProductInfo() { Name = "JMPCLINICAL", DisplayName = InstallInfo.InstallShieldGuids.ELRORIA17CLINICAL.Description, UninstallGUID = InstallInfo.InstallShieldGuids.ELRORIA17CLINICAL.GUID, DoPERCheck = true }
            };

            try
            {
                //other useful info: shared settings
                var sharedKeyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\17.0\Options";
                // This key is per user and opened read-only. When it is absent, neither the
                // "Shared" heading nor the language item is added.
                using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(sharedKeyName, false))
                {
                    if (parent != null)
                    {
                        // The placeholder text is reported when LanguagePref is absent. A
                        // LanguagePref of a non-string type becomes null through `as string`.
                        var originalValue = "(unset) Detect language from OS";
                        if ((parent.GetValue("LanguagePref")) != null)
                        {
                            originalValue = (parent.GetValue("LanguagePref")) as string;
                        }

                        category.Items.Add(new InstallInfo.Item("Shared", "", InstallInfo.ItemState.Information));
                        category.Items.Add(new InstallInfo.Item("Language Preference", originalValue));
                    }
                }

                // Only the presence of LR.migrate.complete under the roaming GARRETRA\ELRORIA
                // folder is reported, either way. Its contents are never read.
                var migratedFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                if (System.IO.File.Exists(migratedFilePath))
                {
                    category.Items.Add(new InstallInfo.Item("Local to Roaming Migrate", @"LR.migrate.complete found"));
                }
                else
                {
                    category.Items.Add(new InstallInfo.Item("Local to Roaming Migrate", @"LR.migrate.complete not found"));
                }
            }
            catch (Exception)
            {
            }

            int productsFound = 0;
            // outExeDir starts empty so that the caller's length check fails when nothing is
            // found. Each found edition overwrites it.
            outExeDir = "";
            for (int i = 0; i < products.Length; i++)
            {
                var installDir = "";
                var regEntry = products[i].Name;
                var productName = products[i].DisplayName;
                var appKey = uninstallStart + products[i].UninstallGUID;
                bool isTrialProduct = products[i].IsTrial;
                try
                {
                    using (RegistryKey parent = Registry.LocalMachine.OpenSubKey(appKey, false))
                    {
                        if (parent != null)
                        {
                            if ((parent.GetValue("InstallLocation")) != null)
                            {
                                installDir = (parent.GetValue("InstallLocation")) as string;
                            }
                            else
                            {
                                // Raised when the uninstall key exists without an InstallLocation
                                // value. installDir stays empty, so the edition is then treated as
                                // not installed.
                                category.Items.Add(new InstallInfo.Item("Registry Problem Detected", "HKLM\\" + appKey + " exists but the InstallDir value does not.", InstallInfo.ItemState.Warning));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // installDir can be null here because `as string` returns null for a non-string
                // InstallLocation.
                bool productFound = (installDir != null && installDir.Length > 0);
                if (productFound)
                {
                    category.Items.Add(new InstallInfo.Item(productName, "", InstallInfo.ItemState.Information));
                    category.Items.Add(new InstallInfo.Item(" ", " "));
                    productsFound++;

                    var elroriaFileName = Path.Combine(installDir, "elroria.exe");

                    outExeDir = installDir;

                    category.Items.Add(new InstallInfo.Item("Installed location", elroriaFileName));
                    string serviceBranch = "Cannot determine";
                    string fileTime = "Cannot determine";
                    // state starts at Warning and becomes Normal only after version info is read.
                    // The same state is used for both the File Date item and the service pack
                    // item.
                    InstallInfo.ItemState state = InstallInfo.ItemState.Warning;
                    try
                    {
                        // GetVersionInfo throws FileNotFoundException when elroria.exe is absent.
                        // The catch then sets the "Missing elroria.exe" text and the File Date
                        // item is skipped, while finally still adds the service pack item. A throw
                        // from AddExeArchitecture lands in the same catch.
                        FileVersionInfo exeInfo = FileVersionInfo.GetVersionInfo(elroriaFileName);
                        if (exeInfo != null)
                        {
                            serviceBranch = exeInfo.FileVersion;
                            state = InstallInfo.ItemState.Normal;

                            fileTime = File.GetLastWriteTime(elroriaFileName).ToString();
                        }

                        InstallInfo.InstallState.AddExeArchitecture(elroriaFileName, category);

                        category.Items.Add(new InstallInfo.Item("File Date", fileTime, state));
                    }
                    catch
                    {
                        serviceBranch = string.Format("Missing {0}", "elroria.exe");
                    }
                    finally
                    {
                        category.Items.Add(new InstallInfo.Item("Service pack level", serviceBranch, state));
                    }

                    //licensing information
                    try
                    {
                        // For example, regEntry "JMPPRO" gives HKCU\SOFTWARE\GARRETRA Institute
                        // Inc.\JMPPRO\17.0\License.
                        var subKeyName = @"SOFTWARE\GARRETRA Institute Inc.\" + regEntry + "\\17.0\\License";
                        using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(subKeyName, false))
                        {
                            // The expiry line is added only when the edition's IsTrial is true and
                            // the licence key exists. Without an ExpirationDate value it reads
                            // "Expires: Unknown".
                            if ((isTrialProduct) && (parent != null))
                            {
                                var expDate = "Expires: Unknown";
                                if ((parent.GetValue("ExpirationDate")) != null)
                                {
                                    expDate = "Expires: " + parent.GetValue("ExpirationDate")?.ToString();
                                }
                                category.Items.Add(new InstallInfo.Item("Activated", expDate));
                            }
                        }

                        // The PER lookup runs only for editions flagged DoPERCheck. It passes "17"
                        // as the version folder and the install folder as the last location to
                        // try.
                        if ((productFound) && (products[i].DoPERCheck))
                        {
                            ELRORIA17InstallState.CheckForPerFile(category, regEntry, "17", installDir, true);
                        }
                    }
                    catch (Exception) { }

                    // These checks run once per found edition, so each edition's block repeats
                    // them. CheckForWebView2 ignores installDir and reports the same machine-wide
                    // result every time.
                    InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installDir);
                    ELRORIA17InstallState.CheckForElroriaPreviewer(category, installDir);
                    ELRORIA17InstallState.CheckForWebView2(category);

                    //check for java
                    InstallInfo.JavaInfo.LoadAzulJVMInfo(category, installDir);

                    //Excel Add-In
                    InstallInfo.ExcelChecker.CheckForAddIn(category, installDir);

                    //check for any files in users Roaming folder
                    var usersElroriaDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                                        @"GARRETRA\" + regEntry + @"\17");
                    // The three deep searches run only when the roaming folder contains at least
                    // one file. For example, regEntry "ELRORIA" searches
                    // %APPDATA%\GARRETRA\ELRORIA\17.
                    if (InstallInfo.InstallState.AnyFilesUnderDirectory(usersElroriaDir))
                    {
                        category.Items.Add(new InstallInfo.Item("User Files Detected", usersElroriaDir));

                        //check them
                        InstallInfo.InstallState.DeepSearchForSpecificFile(category, usersElroriaDir, "Menu Customization", @"ELRORIA User-Customized Menu (*).jmpcust");
                        // A customised menu file, the preferences file and the home window layout
                        // are searched for under the same folder, each reported under its own
                        // label.
                        InstallInfo.InstallState.DeepSearchForSpecificFile(category, usersElroriaDir, "Preferences", @"elroria.pfs");
                        InstallInfo.InstallState.DeepSearchForSpecificFile(category, usersElroriaDir, "Home Window Layout", @"homelayout.xml");
                    }
                }
            }


            // No edition had a usable InstallLocation. Returning null tells LoadInfo to add no
            // category at all.
            if (productsFound <= 0)
            {
                return null;
            }

            return category;
        }

    }
}
