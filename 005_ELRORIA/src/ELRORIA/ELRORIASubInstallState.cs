/*
 * Gathers install details for two subscription editions, the standard one and the student one, and
 * adds a category for each edition found to the caller's list. LoadInfo calls LoadELRORIASubInfo
 * once per edition. That method finds the edition's uninstall registry key, trying the 32-bit view
 * and then the native view through OpenNativeUninstallKey. From the install location it records
 * the exe version and date, start-up and previewer files, per-user options, the migration marker,
 * the license serial and roaming user files. With advanced output, four more categories per
 * edition list ElroriaToJava files for versions 9.1.3 to 9.4.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using ELRORIA.InstallInfo;
using Microsoft.Win32;
namespace ELRORIA
{
    class ELRORIASubInstallState
    {
        /// <summary>
        /// Only static members are used, so the private constructor keeps the class from being
        /// instantiated.
        /// </summary>
        private ELRORIASubInstallState() { }

        /// <summary>
        /// Categories are appended in this order: standard edition, its four ElroriaToJava
        /// categories, student edition, then its four. An edition that is not found is left out
        /// entirely, even though its header and "Not installed" items were already written into the
        /// discarded category.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            Category itemsElroriaSubscription = new Category("ELRORIA Subscription");
            string ELRORIASubExePathIfAny;
            // The third argument names the per-user roaming folder for the edition. The out value
            // is the install folder, or "" when nothing was found.
            if (LoadELRORIASubInfo(itemsElroriaSubscription, InstallShieldGuids.JMPSUB, "ELRORIA", out ELRORIASubExePathIfAny))
            {
                categories.Add(itemsElroriaSubscription);

                // A true return always comes with a non-empty folder, so in practice this gate
                // turns on AdvancedOutput alone.
                if (AdvancedOutput && ELRORIASubExePathIfAny != null && ELRORIASubExePathIfAny.Length > 0)
                {
                    // Each call builds one category from a title, the install folder and a version
                    // string. The four calls differ only in the version label.
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.1.3)", ELRORIASubExePathIfAny, "9.1.3", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.2)", ELRORIASubExePathIfAny, "9.2", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.3)", ELRORIASubExePathIfAny, "9.3", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.4)", ELRORIASubExePathIfAny, "9.4", false));
                }
            }

            Category itemsElroriaStudentSubscription = new Category("ELRORIA Student Subscription");
            string ELRORIAStudSubExePathIfAny;
            // Same flow as the standard edition, but it uses the student GUID entry and the
            // "JMPSTUD" roaming folder name.
            if (LoadELRORIASubInfo(itemsElroriaStudentSubscription, InstallShieldGuids.JMPSTUDENTSUB, "JMPSTUD", out ELRORIAStudSubExePathIfAny))
            {
                categories.Add(itemsElroriaStudentSubscription);

                if (AdvancedOutput && ELRORIAStudSubExePathIfAny != null && ELRORIAStudSubExePathIfAny.Length > 0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.1.3)", ELRORIAStudSubExePathIfAny, "9.1.3", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.2)", ELRORIAStudSubExePathIfAny, "9.2", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.3)", ELRORIAStudSubExePathIfAny, "9.3", false));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.4)", ELRORIAStudSubExePathIfAny, "9.4", false));
                }
            }

        }//end GetELRORIASubInstallInfo

        /// <summary>
        /// Always checks the three previewer files under Resources\Previewer32. The same three
        /// names under Previewer64 are added only when the OS reports 64-bit, so a 32-bit OS shows
        /// three items and a 64-bit OS shows six.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

            // If on 64 bit OS, also look for 64-bit versions
            if (OSInfo.Is64BitOS == true)
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }

        }//end CheckForElroriaPreviewer

        /// <summary>
        /// Opens HKLM through the explicit 64-bit registry view, so a 32-bit process still reaches
        /// the native uninstall key instead of being redirected. subKeyPath is overwritten only
        /// when the key opens, so later warnings name the path that was actually read. The caller
        /// owns the returned key and disposes it in its using block.
        /// </summary>
        private static RegistryKey OpenNativeUninstallKey(string nativePath, ref string subKeyPath)
        {
            RegistryKey key;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                key = baseKey.OpenSubKey(nativePath, false);
            }
            if (null != key)
                subKeyPath = nativePath;
            return key;
        }

        /// <summary>
        /// Save installation info for given ELRORIA Subscription
        /// </summary>
        /// <param name="category">The category that will contain the installation information.</param>
        /// <param name="guidAndDescr">Object that has that masterGUID and descriptive team.</param>
        /// <param name="productName">Name of subscription.</param>
        /// <param name="outExeDir">
        /// The path which contained the EXE of the ELRORIA install found, or an empty string if one wasn't
        /// found.
        /// </param>
        /// <returns>True if the product was found on this computer, false otherwise.</returns>
        private static bool LoadELRORIASubInfo(Category category, ISGuidAndDescr guidAndDescr, string productName, out string outExeDir)
        {
            // The 32-bit uninstall view under Wow6432Node is read first, then the native view.
            string prefix = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";

            // outExeDir must be assigned on every path. "" is what callers see when no install is
            // found.
            outExeDir = "";
            string installDir = "";
            string ELRORIAExe = "elroria.exe";

            // This starts as the 32-bit path and may be replaced by OpenNativeUninstallKey when
            // the native key is the one found.
            string subKeyPath = prefix + guidAndDescr.GUID;
            try
            {
                // The description header and a blank spacer row are added before the lookup, so
                // every category starts with these two items whether or not the product is
                // installed.
                category.Items.Add(new Item(guidAndDescr.Description, "", ItemState.Information, HasPii.No));
                category.Items.Add(new Item(" ", " ", HasPii.No));

                //check for registry entries indicating where this is installed
                using (RegistryKey registrySubKey = Registry.LocalMachine.OpenSubKey(subKeyPath, false) ?? OpenNativeUninstallKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + guidAndDescr.GUID, ref subKeyPath))
                {
                    // The ?? tries the native view only when the 32-bit key is absent. If both are
                    // absent, registrySubKey is null and installDir stays "".
                    if (null != registrySubKey)
                    {
                        // A non-string InstallLocation value becomes null through "as", which
                        // later counts as not installed. A missing value adds a warning item that
                        // names the key path.
                        if (null != registrySubKey.GetValue("InstallLocation"))
                        {
                            installDir = registrySubKey.GetValue("InstallLocation") as string;
                        }
                        else
                        {
                            category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + subKeyPath + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                        }
                    }
                }
            }
            catch (Exception) { }

            //if ELRORIA is not installed
            bool ret = (null != installDir) && (0 < installDir.Length);
            // Installed means InstallLocation gave a non-empty string. An empty value is reported
            // the same way as a missing key.
            if (!ret)
            {
                category.Items.Add(new Item("Location", "Not installed", HasPii.No));
            }
            else
            {
                //location, version, etc
                string exePath = Path.Combine(installDir, ELRORIAExe);
                // The caller receives the folder, not the full exe path built above.
                outExeDir = installDir;
                category.Items.Add(new Item("Installed location", exePath, HasPii.Yes));

                string version = "Cannot determine";
                string lastwrite = "Cannot determine";
                // The state stays Warning unless version info is read. If the exe is missing,
                // GetVersionInfo throws: the File Date item is skipped and the finally block adds
                // "Missing elroria.exe" with Warning. With the file present, both items are Normal
                // and show the file version and last write time.
                ItemState itemStateResult = ItemState.Warning; //start with assumption of warning
                try
                {
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(exePath);
                    if (null != myFileVersionInfo)
                    {
                        version = myFileVersionInfo.FileVersion;
                        itemStateResult = ItemState.Normal;
                        lastwrite = File.GetLastWriteTime(exePath).ToString();
                    }
                    category.Items.Add(new Item("File Date", lastwrite, itemStateResult, HasPii.No));
                }
                catch
                {
                    // couldn't find library
                    version = String.Format("Missing {0}", ELRORIAExe);
                }
                finally
                {
                    category.Items.Add(new Item("Service pack level", version, itemStateResult, HasPii.No));
                }

                // These two checks run only on the installed branch and use the install folder
                // rather than the exe path.
                ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installDir);
                CheckForElroriaPreviewer(category, installDir);

                /// Check for ELRORIA Options in HKCU
                try
                {
                    // LanguagePref falls back to a default text when the value is absent. Both the
                    // "Shared" header and the preference item appear only when the Options key
                    // exists.
                    string registrySubKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\Options";
                    using (RegistryKey optionsKey = Registry.CurrentUser.OpenSubKey(registrySubKey, false))
                    {
                        if (null != optionsKey)
                        {
                            string langPref = "(unset) Detect language from OS";
                            if (null != optionsKey.GetValue("LanguagePref"))
                                langPref = optionsKey.GetValue("LanguagePref") as string;
                            // Display options info: Shared Options
                            category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
                            category.Items.Add(new Item("Language Preference", langPref, HasPii.No));
                        }
                    }

                    // Notice LR migrate is done every launch.
                    string GarretraElroriaRegistryRoaming = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                    // The marker file sits under the roaming AppData folder and its presence is
                    // reported either way. It shares the try block with the options read, so an
                    // exception there also skips this item.
                    if (File.Exists(GarretraElroriaRegistryRoaming))
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found", HasPii.No));
                    else
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found", HasPii.No));
                }
                catch (Exception) { }


                /// Check for ELRORIA License Key Path in HKCU
                try
                {
                    // The serial item is added only for a non-empty string. A non-string value
                    // makes sn null, sn.Length then throws, and the catch adds the "Unable to
                    // load." warning.
                    string registrySubKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\License";
                    using (RegistryKey optionsKey = Registry.CurrentUser.OpenSubKey(registrySubKey, false))
                    {
                        if (null != optionsKey)
                        {
                            string sn = "";
                            if (null != optionsKey.GetValue("SerialNumber"))
                                sn = optionsKey.GetValue("SerialNumber") as string;
                            // Get the license path
                            if (0 != sn.Length)
                                category.Items.Add(new Item("Serial Number", sn, HasPii.Yes));
                        }
                    }
                }
                catch (Exception)
                {
                    // ret is already true inside this branch, so any exception while reading the
                    // license key produces the warning.
                    if (true == ret)
                    {
                        category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.No));
                    }
                }

                // productName picks the per-product roaming folder, for example GARRETRA\ELRORIA
                // or GARRETRA\JMPSTUD.
                string roamingUserFilesDir = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + productName);
                // The three file searches run only when the roaming folder holds any files.
                // Otherwise only the earlier items describe the edition.
                if (InstallState.AnyFilesUnderDirectory(roamingUserFilesDir))
                {
                    category.Items.Add(new Item("User Files Detected", roamingUserFilesDir, HasPii.Yes));
                    InstallState.SearchForSpecificFile(category, roamingUserFilesDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                    InstallState.SearchForSpecificFile(category, roamingUserFilesDir, "Preferences", "elroria.pfs"); // 8.1 changed from "Prefs" to "Preferences"; PRE-8.1 had localized folders to support
                    InstallState.SearchForSpecificFile(category, roamingUserFilesDir, "Home Window Layout", "homelayout.xml");
                }
            }//end location exists
            // true exactly when an install location was found; LoadInfo uses this to decide
            // whether to add the category.
            return ret;
        }

    }//end class
}//end namespace
