/*
 * Builds the "ELRORIA 12" diagnostic category from registry keys and files for four editions, in
 * the same way as for ELRORIA 11. LoadInfo calls LoadELRORIA12Info, which reports a shared
 * language preference and a local-to-roaming migration flag. It then walks the product table,
 * reading HKLM uninstall keys and reporting version, previewer, serial, PER and user-file items
 * for each installed product. Unlike ELRORIA 11, PER and user files are looked up under roaming
 * ApplicationData, and the PER section is padded with blank separator items. LoadInfo then adds
 * the category and, with advanced output, four ElroriaToJava categories for the last install
 * directory found.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace GARRETRA.ELRORIA.InstallInfo
{
    /// <summary>
    /// Information specific to ELRORIA 12.
    /// </summary>
    internal class ELRORIA12InstallState
    {
        /// <summary>
        /// Prevent static class from being instantiated.
        /// </summary>
        private ELRORIA12InstallState() {}

        #region Check methods

        /// <summary>
        /// Checks for elroria previewer.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="elroriaDir">The ELRORIA Directory.</param>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            // Previewer (32-bit)
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            // The paths are built under Resources\Previewer32 and passed on with no existence
            // check here, so these three calls are made for every installed product.
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

            // (64-bit versions, if appropriate)
            if (OSInfo.Is64BitOS)
            {
                // Only on a 64-bit OS are the Previewer64 copies checked too, giving six previewer
                // calls instead of three.
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Reports up to three PER file locations in this order: the HKCU registry path, the
        /// roaming user folder and the install folder. Each gets a numbered location label and a
        /// "Result" item, with blank rows between the groups. version is the registry segment such
        /// as "12.0" and intVersion the folder segment such as "12". Every existing PER file is
        /// passed to ELRORIAAnyVersion.AddPerFileDetails.
        /// </summary>
        private static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            // Exceptions are swallowed, so items added before a failure remain and the later
            // locations are not reported.
            try
            {
                // Gives labels 1, 2, 3 in order; without the user location the install folder is
                // numbered 2.
                int pathValueCount = 1;

                // HKCU preference.
                string ELRORIAPerLocation = string.Empty;
                // For productName "ELRORIA" and version "12.0" this gives SOFTWARE\GARRETRA
                // Institute Inc.\ELRORIA\12.0\Options.
                string optionsKeyName = @"SOFTWARE\GARRETRA Institute Inc." + "\\" + productName + "\\" + version + @"\Options";
                // An item with an empty label and value acts as a blank separator row between
                // location groups.
                category.Items.Add(new Item(@"", @""));
                category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), @"HKCU\" + optionsKeyName));
                // Read-only open; a missing key comes back as null and is reported as "Options
                // registry key not found".
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(optionsKeyName, false))
                {
                    if (key == null)
                        category.Items.Add(new Item(@"Result", @"Options registry key not found"));
                    else
                    {
                        // A missing or non-string value becomes null through the as-cast and is
                        // reported as "value not found".
                        ELRORIAPerLocation = key.GetValue(@"ELRORIAPerPath") as string;
                        // Four outcomes: no value, an empty value (the only Warning here), an
                        // existing file, and a path with no file behind it.
                        if (ELRORIAPerLocation == null)
                            category.Items.Add(new Item(@"Result", @"ELRORIAPerPath value not found"));
                        else if (ELRORIAPerLocation.Length == 0)
                            category.Items.Add(new Item(@"Result", @"ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        else if (File.Exists(ELRORIAPerLocation))
                        {
                            category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " exists"));
                            ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                        }
                        else
                            category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " not found"));
                    }
                }

                // User profile preference.
                category.Items.Add(new Item(@"", @""));
                // With checkUserLocation false, only the separator above is added for this group,
                // so two blank rows end up next to each other.
                if (checkUserLocation)
                {
                    // Unlike ELRORIA 11, ELRORIA 12 uses roaming ApplicationData, for example
                    // ...\GARRETRA\ELRORIA\12\ELRORIA.PER for product "ELRORIA".
                    string userProfileDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
                    userProfileDir = Path.Combine(userProfileDir, intVersion);
                    ELRORIAPerLocation = Path.Combine(userProfileDir, @"ELRORIA.PER");

                    // The label shows the folder; the following Result item shows the full
                    // ELRORIA.PER path.
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), userProfileDir));
                    if (File.Exists(ELRORIAPerLocation))
                    {
                        category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                    }
                    else
                        category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " not found"));
                }
                category.Items.Add(new Item(@"", @""));
                // Added before the directory check, so this label appears even when the install
                // folder no longer exists.
                category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), elroriaDir));
                // Install location preference.
                if (Directory.Exists(elroriaDir))
                {
                    ELRORIAPerLocation = Path.Combine(elroriaDir, @"ELRORIA.PER");
                    if (File.Exists(ELRORIAPerLocation))
                    {
                        category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                    }
                    else
                        category.Items.Add(new Item(@"Result", ELRORIAPerLocation + " not found"));
                }
                else
                    category.Items.Add(new Item(@"Result", elroriaDir + " not found"));
                // Closing separator, so the PER block ends with a blank row before the caller's
                // user-file items.
                category.Items.Add(new Item(@"", @""));
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the install info for ELRORIA 12.
        /// </summary>
        /// <param name="categories">The categories.</param>
        /// <param name="AdvancedOutput">If set to <c>true</c> get advanced info.</param>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            // installDir holds the directory of the last installed product in table order, and the
            // ElroriaToJava checks below use it.
            Category elroriaCategory = LoadELRORIA12Info(out var installDir);
            if (elroriaCategory != null)
            {
                categories.Add(elroriaCategory);
                // ELRORIA 12 adds a fourth ElroriaToJava category (9.4) in addition to the three that ELRORIA
                // 11 reports.
                if (AdvancedOutput && installDir != null && installDir.Length > 0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.1.3)", installDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.2)", installDir, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.3)", installDir, "9.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.4)", installDir, "9.4"));
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the category by walking the product table in order and returns null when no
        /// product had an install location. outExeDir is overwritten by each installed product, so
        /// with ELRORIA and JMPPRO both installed it ends as JMPPRO's directory.
        /// </summary>
        private static Category LoadELRORIA12Info(out string outExeDir)
        {
            Category category = new Category("ELRORIA 12");
            // A 64-bit OS reads the Wow6432Node uninstall view; each product GUID is appended
            // directly after the trailing backslash.
            string uninstallKey = (OSInfo.Is64BitOS) ?
                @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : // 64-bit OS support.
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";                // 32-bit support.
            // Processing follows this order. Only ELRORIA and JMPPRO have DoPERCheck set, so the
            // two other editions never get PER items.
            ProductInfo[] elroriaProducts =
            {
                new ProductInfo
                {
                    Name = @"ELRORIA",
                    DisplayName = InstallShieldGuids.ELRORIA12AL.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA12AL.GUID,
                    DoPERCheck = true
                },
                new ProductInfo
                {
                    Name = @"JMPPRO",
                    DisplayName = InstallShieldGuids.ELRORIA12ALPRO.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA12ALPRO.GUID,
                    DoPERCheck = true
                },
                new ProductInfo
                {
                    Name = @"JMPSW",
                    DisplayName = InstallShieldGuids.ELRORIA12SW.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA12SW.GUID,
                    DoPERCheck = false
                },
                new ProductInfo
                {
                    Name = @"JMPPROSW",
                    DisplayName = InstallShieldGuids.ELRORIA12EA.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA12EA.GUID,
                    DoPERCheck = false
                }
            };


            // Preview Language Pref
            try
            {
                // The language preference is always read from the "ELRORIA" key and is shown once as a
                // shared item before the per-product sections.
                const string previewLangKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\12.0\Options";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(previewLangKey, false))
                {
                    if (key != null)
                    {
                        // Used when the key exists without a LanguagePref value; a missing key
                        // adds neither this nor the Shared header.
                        string previewLang = "(unset) Detect language from OS";
                        if (key.GetValue("LanguagePref") != null)
                            previewLang = key.GetValue("LanguagePref") as string;
                        // An Information item with an empty value serves as a section header.
                        category.Items.Add(new Item("Shared", "", ItemState.Information));
                        category.Items.Add(new Item("Language Preference", previewLang));
                    }
                }

                // The migration flag sits directly under roaming ApplicationData\GARRETRA\ELRORIA,
                // not under a version folder. It is reported whether or not the language key
                // exists, but it shares this try block, so an exception while reading the language
                // skips it.
                string elroriaLrMigrateFlag = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                // Only the file's existence is checked; its contents are not read.
                if (File.Exists(elroriaLrMigrateFlag))
                    category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found"));
                else
                    category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found"));
            }
            catch (Exception)
            { }

            // Starts empty so the final check can tell whether any product reported an install
            // directory.
            outExeDir = @"";
            for (var i = 0; i < elroriaProducts.Length; ++i)
            {
                // Reset for each product so an earlier product's directory is never reused.
                string elroriaDir = "";
                string elroriaExecutable = "elroria.exe";
                string productName = elroriaProducts[i].Name;
                string displayName = elroriaProducts[i].DisplayName;
                // The GUID is appended straight onto the chosen uninstall path, e.g.
                // ...\Uninstall\ followed by the GUID.
                string uninstallKeyName = uninstallKey + elroriaProducts[i].UninstallGUID;
                try
                {
                    // The header and spacer are added for every product, installed or not.
                    category.Items.Add(new Item(displayName, "", ItemState.Information));

                    // Install location
                    category.Items.Add(new Item(" ", " "));
                    // The install location is read from HKLM; the language, license and PER keys
                    // come from HKCU.
                    using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(uninstallKeyName, false))
                    {
                        if (uninstall != null)
                        {
                            // InstallLocation being missing from an existing key leaves elroriaDir
                            // empty, and the product is then reported as not installed.
                            if (uninstall.GetValue(@"InstallLocation") != null)
                                elroriaDir = uninstall.GetValue(@"InstallLocation") as string;
                            else
                                category.Items.Add(new Item(@"Registry Problem Detected", @"HKLM\" + uninstallKeyName + @" exists but the InstallDir value does not.", ItemState.Warning));
                        }
                    }
                }
                catch (Exception)
                { }

                // The null test also covers an InstallLocation value that is not a string, which
                // the as-cast turns into null.
                bool elroriaInstallDirFound = elroriaDir != null && elroriaDir.Length > 0;
                if (!elroriaInstallDirFound)
                    category.Items.Add(new Item(@"Location", @"Not installed"));
                else
                {
                    string elroriaPath = Path.Combine(elroriaDir, elroriaExecutable);
                    // Overwritten by every installed product, so the last installed product in
                    // table order wins.
                    outExeDir = elroriaDir;

                    category.Items.Add(new Item(@"Installed location", elroriaPath));

                    // These defaults remain if the try block exits early; state becomes Normal
                    // only once a version has been read.
                    string fileVersion = @"Cannot determine";
                    string updateDate = @"Cannot determine";
                    ItemState state = ItemState.Warning;
                    try
                    {
                        // If elroria.exe is absent this throws, so the date and architecture items are
                        // skipped. The finally block still records "Missing elroria.exe" with Warning
                        // state.
                        FileVersionInfo execVersionInfo = FileVersionInfo.GetVersionInfo(elroriaPath);
                        if (execVersionInfo != null)
                        {
                            fileVersion = execVersionInfo.FileVersion;
                            state = ItemState.Normal;
                            updateDate = File.GetLastWriteTime(elroriaPath).ToString();
                        }
                        InstallState.AddExeArchitecture(elroriaPath, category);
                        // Shares state with the version item, so a successful read marks both
                        // Normal.
                        category.Items.Add(new Item(@"File Date", updateDate, state));
                    }
                    catch
                    {
                        fileVersion = string.Format(@"Missing {0}", elroriaExecutable);
                    }
                    finally
                    {
                        // Runs in every case, so each installed product gets exactly one "Service
                        // pack level" item.
                        category.Items.Add(new Item(@"Service pack level", fileVersion, state));
                    }

                    // These checks need only the install directory, so they run even when
                    // elroria.exe is missing.
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(category, elroriaDir);
                    CheckForElroriaPreviewer(category, elroriaDir);
                    // SERIAL NUMBER
                    try
                    {
                        // Uses the product's own name, e.g. SOFTWARE\GARRETRA Institute
                        // Inc.\JMPPRO\12.0\License, while the language key is fixed to ELRORIA.
                        string licenseKey = @"SOFTWARE\GARRETRA Institute Inc.\" + productName + @"\12.0\License";
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(licenseKey, false))
                        {
                            if (key != null)
                            {
                                // An absent SerialNumber leaves this empty, and then no Serial
                                // Number item is added.
                                var serial = @"";
                                if (key.GetValue("SerialNumber") != null)
                                    serial = key.GetValue("SerialNumber") as string;
                                if (serial.Length != 0)
                                    category.Items.Add(new Item(@"Serial Number", serial));
                            }
                        }

                        // PER FILE
                        if (elroriaInstallDirFound && elroriaProducts[i].DoPERCheck)
                            CheckForPerFile(category, productName, "12.0", "12", elroriaDir, true);
                    }
                    catch (Exception)
                    {
                        // The PER check is inside the same try, so a failure while reading the
                        // license skips it and is reported only as this warning.
                        if (elroriaInstallDirFound)
                            category.Items.Add(new Item(@"Serial Number", @"Unable to load.", ItemState.Warning));
                    }

                    // FILES
                    var elroriaUserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName + @"\12");

                    // Searches run only when the roaming folder, e.g.
                    // ApplicationData\GARRETRA\ELRORIA\12, contains files; otherwise no user-file
                    // items are added.
                    if (InstallState.AnyFilesUnderDirectory(elroriaUserDir))
                    {
                        category.Items.Add(new Item(@"User Files Detected", elroriaUserDir));
                        InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Home Window Layout", "homelayout.xml");
                    }
                }
            }

            // Every product adds its own items even when not installed, so the category is dropped
            // when no product gave an install directory.
            if (category.Items.Count <= 1 || outExeDir.Length == 0)
                return null;

            // The caller adds this category and passes outExeDir on to the ElroriaToJava checks.
            return category;
        }

        /// <summary>
        /// One product row. Name is the registry and folder segment, DisplayName the header text,
        /// UninstallGUID the uninstall subkey name, and DoPERCheck whether PER file locations are
        /// reported.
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
