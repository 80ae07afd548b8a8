/*
 * Builds the "ELRORIA 11" diagnostic category from registry keys and files for four editions of
 * the product. LoadInfo calls LoadELRORIA11Info, which walks a fixed product table in order. For
 * each product it reads the HKLM uninstall key to find an install directory. For each installed
 * product it then reports the executable's version and date, the previewer files, the serial
 * number, the PER file locations and the user files, all as Items in one Category. Most failures
 * are caught and ignored, so missing data just leaves fewer items. LoadInfo adds the category,
 * plus the ElroriaToJava categories when advanced output is on, using the directory of the last
 * installed product.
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
    /// Information specific to ELRORIA 11.
    /// </summary>
    internal class ELRORIA11InstallState
    {
        /// <summary>
        /// Prevent static class from being instantiated.
        /// </summary>
        private ELRORIA11InstallState() {}

        #region Check methods

        /// <summary>
        /// Checks for elroria previewer.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="elroriaDir">The elroria dir.</param>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            // Previewer (32-bit)
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            // The paths are built under Resources\Previewer32 of the install directory and passed
            // on with no existence check here, so these three calls are made for every installed
            // product.
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

            // (64-bit versions, if appropriate)
            if (OSInfo.Is64BitOS)
            {
                // The Previewer64 set is checked only when OSInfo.Is64BitOS is true, so a 32-bit
                // system gets three previewer calls and a 64-bit one gets six.
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Reports up to three candidate PER file locations in this order: the HKCU registry path,
        /// the user profile folder and the install folder. Each gets a numbered location label
        /// followed by a "PER filename" result. version is the registry segment such as "11.0" and
        /// intVersion the folder segment such as "11". Every PER file that exists is passed to
        /// ELRORIAAnyVersion.AddPerFileDetails, so one product can get details for several files.
        /// </summary>
        private static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            // Any exception is swallowed, so items already added stay in the category and the
            // remaining locations are simply not reported.
            try
            {
                // Post-incremented per location, giving labels 1, 2 and 3; with checkUserLocation
                // false the install folder becomes location 2.
                int pathValueCount = 1;

                // HKCU preference.
                string ELRORIAPerLocation = string.Empty;
                // For productName "JMPPRO" and version "11.0" this gives SOFTWARE\GARRETRA
                // Institute Inc.\JMPPRO\11.0\Options.
                string optionsKeyName = @"SOFTWARE\GARRETRA Institute Inc." + "\\" + productName + "\\" + version + @"\Options";
                category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), @"HKCU\" + optionsKeyName));
                // Opened read-only; a missing key comes back as null rather than an exception, and
                // the next check reports it.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(optionsKeyName, false))
                {
                    if (key == null)
                        category.Items.Add(new Item(@"PER filename", @"Options registry key not found"));
                    else
                    {
                        // The as-cast turns a missing value, or one stored as a non-string type,
                        // into null, which lands in the "value not found" branch.
                        ELRORIAPerLocation = key.GetValue(@"ELRORIAPerPath") as string;
                        // Four outcomes are told apart: no value, an empty value (the only Warning
                        // in this method), a path to an existing file, and a path that does not
                        // exist.
                        if (ELRORIAPerLocation == null)
                            category.Items.Add(new Item(@"PER filename", @"ELRORIAPerPath value not found"));
                        else if (ELRORIAPerLocation.Length == 0)
                            category.Items.Add(new Item(@"PER filename", @"ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        else if (File.Exists(ELRORIAPerLocation))
                        {
                            category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " exists"));
                            ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                        }
                        else
                            category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " not found"));
                    }
                }

                // User profile preference.
                if (checkUserLocation)
                {
                    // ELRORIA 11 looks under LocalApplicationData, for example
                    // ...\GARRETRA\ELRORIA\11\ELRORIA.PER for product "ELRORIA".
                    string userProfileDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\" + productName);
                    userProfileDir = Path.Combine(userProfileDir, intVersion);
                    ELRORIAPerLocation = Path.Combine(userProfileDir, @"ELRORIA.PER");

                    // The location label shows only the folder, while the result item that follows
                    // shows the full ELRORIA.PER path.
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), userProfileDir));
                    if (File.Exists(ELRORIAPerLocation))
                    {
                        category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                    }
                    else
                        category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " not found"));
                }

                // The install folder's label is added before the directory check, so it appears
                // even when the folder is gone and the result then reads "<dir> not found".
                category.Items.Add(new Item(string.Format("PER File Location ({0})", pathValueCount++), elroriaDir));
                // Install location preference.
                if (Directory.Exists(elroriaDir))
                {
                    ELRORIAPerLocation = Path.Combine(elroriaDir, @"ELRORIA.PER");
                    if (File.Exists(ELRORIAPerLocation))
                    {
                        category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, ELRORIAPerLocation, false);
                    }
                    else
                        category.Items.Add(new Item(@"PER filename", ELRORIAPerLocation + " not found"));
                }
                else
                    category.Items.Add(new Item(@"PER filename", elroriaDir + " not found"));
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the install info for ELRORIA 11.
        /// </summary>
        /// <param name="categories">The categories.</param>
        /// <param name="AdvancedOutput">If set to <c>true</c> get advanced info.</param>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            // installDir receives the directory of the last product in table order that had an
            // install location, and the ElroriaToJava checks below inspect that directory.
            Category elroriaCategory = LoadELRORIA11Info(out var installDir);
            if (elroriaCategory != null)
            {
                categories.Add(elroriaCategory);
                // The extra ElroriaToJava categories are added only when the main category was
                // returned and a directory was found.
                if (AdvancedOutput && installDir != null && installDir.Length > 0)
                {
                    // Each ElroriaToJava version gets its own category, added in the order 9.1.3,
                    // 9.2, 9.3.
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.1.3)", installDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.2)", installDir, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.3)", installDir, "9.3"));
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the category by walking the product table in order. outExeDir is overwritten by
        /// each installed product, so if both ELRORIA and JMPPRO are installed it ends up as
        /// JMPPRO's directory. Returns null when no product had an install location.
        /// </summary>
        private static Category LoadELRORIA11Info(out string outExeDir)
        {
            Category category = new Category("ELRORIA 11");
            // On a 64-bit OS the 32-bit uninstall view under Wow6432Node is read; the product GUID
            // is later appended directly after the trailing backslash.
            string uninstallKey = (OSInfo.Is64BitOS) ?
                @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : // 64-bit OS support.
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";                // 32-bit support.
            // Products are processed in this order. DoPERCheck is true only for ELRORIA and
            // JMPPRO, so the two other editions never get PER file items.
            ProductInfo[] elroriaProducts =
            {
                new ProductInfo
                {
                    Name = @"ELRORIA",
                    DisplayName = InstallShieldGuids.ELRORIA11AL.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA11AL.GUID,
                    DoPERCheck = true
                },
                new ProductInfo
                {
                    Name = @"JMPPRO",
                    DisplayName = InstallShieldGuids.ELRORIA11ALPRO.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA11ALPRO.GUID,
                    DoPERCheck = true
                },
                new ProductInfo
                {
                    Name = @"JMPSW",
                    DisplayName = InstallShieldGuids.ELRORIA11SW.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA11SW.GUID,
                    DoPERCheck = false
                },
                new ProductInfo
                {
                    Name = @"JMPPROSW",
                    DisplayName = InstallShieldGuids.ELRORIA11PROTRIAL.Description,
                    UninstallGUID = InstallShieldGuids.ELRORIA11PROTRIAL.GUID,
                    DoPERCheck = false
                }
            };

            // Preview Language Pref
            try
            {
                // The language preference is always read from the "ELRORIA" product key, whichever
                // editions are installed, and is reported once for all of them.
                const string previewLangKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\11.0\Options";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(previewLangKey, false))
                {
                    if (key != null)
                    {
                        // Shown when the Options key exists but has no LanguagePref value; if the
                        // key itself is missing, neither the Shared header nor the preference is
                        // added.
                        string previewLang = "(unset) Detect language from OS";
                        if (key.GetValue("LanguagePref") != null)
                            previewLang = key.GetValue("LanguagePref") as string;
                        // An Information item with an empty value serves as a section header in
                        // the category.
                        category.Items.Add(new Item("Shared", "", ItemState.Information));
                        category.Items.Add(new Item("Language Preference", previewLang));
                    }
                }
            }
            catch (Exception)
            { }

            // Starts empty so the final check can tell whether any product reported an install
            // directory.
            outExeDir = @"";
            for (var i = 0; i < elroriaProducts.Length; ++i)
            {
                // Reset for each product so one product's directory never carries into the next
                // iteration.
                string elroriaDir = "";
                string elroriaExecutable = "elroria.exe";
                string productName = elroriaProducts[i].Name;
                string displayName = elroriaProducts[i].DisplayName;
                // The GUID is appended straight onto the uninstall path chosen above, giving for
                // example ...\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\ followed by
                // the GUID.
                string uninstallKeyName = uninstallKey + elroriaProducts[i].UninstallGUID;
                try
                {
                    // Each product adds its header and a spacer item before anything is known
                    // about its installation, which is why not-installed products still show up.
                    category.Items.Add(new Item(displayName, "", ItemState.Information));

                    // Install location
                    category.Items.Add(new Item(" ", " "));
                    // The install location comes from HKLM, while the language, license and PER
                    // keys are read from HKCU.
                    using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(uninstallKeyName, false))
                    {
                        if (uninstall != null)
                        {
                            // A key that is present without InstallLocation leaves elroriaDir empty,
                            // so the product is also reported as "Not installed" below.
                            if (uninstall.GetValue(@"InstallLocation") != null)
                                elroriaDir = uninstall.GetValue(@"InstallLocation") as string;
                            else
                                category.Items.Add(new Item(@"Registry Problem Detected", @"HKLM\" + uninstallKeyName + @" exists but the InstallDir value does not.", ItemState.Warning));
                        }
                    }
                }
                catch (Exception)
                { }

                // The null test covers an InstallLocation value that is not a string, which the
                // as-cast above turns into null.
                bool elroriaInstallDirFound = elroriaDir != null && elroriaDir.Length > 0;
                if (!elroriaInstallDirFound)
                    category.Items.Add(new Item(@"Location", @"Not installed"));
                else
                {
                    string elroriaPath = Path.Combine(elroriaDir, elroriaExecutable);
                    // Overwritten for every installed product, so the last installed product in
                    // table order wins.
                    outExeDir = elroriaDir;

                    category.Items.Add(new Item(@"Installed location", elroriaPath));

                    // These defaults stay if the try block exits early. state starts as Warning
                    // and becomes Normal only after a version has been read.
                    string fileVersion = @"Cannot determine";
                    string updateDate = @"Cannot determine";
                    ItemState state = ItemState.Warning;
                    try
                    {
                        // This throws when elroria.exe is missing. In that case the File Date and
                        // architecture items are skipped, and the finally block still reports the
                        // version as "Missing elroria.exe".
                        FileVersionInfo execVersionInfo = FileVersionInfo.GetVersionInfo(elroriaPath);
                        if (execVersionInfo != null)
                        {
                            fileVersion = execVersionInfo.FileVersion;
                            state = ItemState.Normal;
                            updateDate = File.GetLastWriteTime(elroriaPath).ToString();
                        }
                        InstallState.AddExeArchitecture(elroriaPath, category);
                        // Uses the same state as the version item, so a successful read marks both
                        // items Normal.
                        category.Items.Add(new Item(@"File Date", updateDate, state));
                    }
                    catch
                    {
                        fileVersion = string.Format(@"Missing {0}", elroriaExecutable);
                    }
                    finally
                    {
                        // Runs whether or not the version read failed, so every installed product
                        // gets exactly one "Service pack level" item.
                        category.Items.Add(new Item(@"Service pack level", fileVersion, state));
                    }

                    // These checks run even when elroria.exe is missing, because they need only
                    // the install directory.
                    ELRORIAAnyVersion.CheckForElroriaStartJSL(category, elroriaDir);
                    CheckForElroriaPreviewer(category, elroriaDir);
                    // SERIAL NUMBER
                    try
                    {
                        // The license key uses this product's own name, for example
                        // SOFTWARE\GARRETRA Institute Inc.\JMPSW\11.0\License, whereas the
                        // language key is fixed to ELRORIA.
                        string licenseKey = @"SOFTWARE\GARRETRA Institute Inc.\" + productName + @"\11.0\License";
                        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(licenseKey, false))
                        {
                            if (key != null)
                            {
                                // When SerialNumber is absent this stays empty and no Serial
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
                            CheckForPerFile(category, productName, "11.0", "11", elroriaDir, true);
                    }
                    catch (Exception)
                    {
                        // The PER check shares this try block, so an exception while reading the
                        // license also skips the PER check and is reported only as this Serial
                        // Number warning.
                        if (elroriaInstallDirFound)
                            category.Items.Add(new Item(@"Serial Number", @"Unable to load.", ItemState.Warning));
                    }

                    // FILES
                    var elroriaUserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\" + productName + @"\11");

                    // The three deep searches run only when the user folder, such as
                    // LocalApplicationData\GARRETRA\ELRORIA\11, contains files; otherwise nothing
                    // about user files is reported.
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

            // The caller adds this category and uses outExeDir for its ElroriaToJava checks.
            return category;
        }

        /// <summary>
        /// One row of the product table. Name is the registry and folder segment, DisplayName the
        /// header text, UninstallGUID the uninstall subkey name, and DoPERCheck whether PER file
        /// locations are reported.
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
