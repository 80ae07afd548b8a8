/*
 * Builds the ELRORIA 9.0 section of an install report as a Category of labelled items. LoadInfo
 * calls LoadELRORIA9Info, which reads InstallDir from HKLM. It uses the Wow6432Node view when a
 * 32-bit exe runs on a 64-bit OS. When that directory is known, it records the executable's
 * version, date and architecture, the languages found in subfolders, startup scripts, the
 * previewer, the serial number, user data files and the PER file locations checked by
 * CheckForPerFile. The install directory is handed back through an out parameter so LoadInfo can
 * add the two ElroriaToJava categories in advanced mode. Most registry and file errors are
 * swallowed, so a partial category is still returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Collections.ObjectModel;
namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Holds only static members; LoadInfo is the entry point and the other methods are its
    /// helpers.
    /// </summary>
    class ELRORIA09InstallState
    {
        // private constructor because this is an all-static class
        private ELRORIA09InstallState()
        {
        }

        /// <summary>
        /// Nested Path.Combine yields elroriaDir\Resources\Previewer\jmppreviewer.exe, which is
        /// handed to InstallState for its version item.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Previewer", Path.Combine(elroriaDir, Path.Combine("Resources\\Previewer", "jmppreviewer.exe")), category);
        }

        /// <summary>
        /// Checks up to three PER locations in a fixed order: the HKCU Options registry value, then
        /// the per-user LocalApplicationData folder when checkUserLocation is true, then the
        /// application folder. Each location gets a "PER File Location (n)" label followed by a
        /// "PER filename" result. Any exception ends the search silently, but the items already
        /// added stay in the category.
        /// </summary>
        private static void CheckForPerFile(Category category, string version, string intVersion,
                                            string elroriaDir, bool checkUserLocation)
        {
            try
            {
                // Post-incremented at each location, so the labels run 1, 2, 3; with
                // checkUserLocation false, the application folder becomes location (2).
                int locationIndex = 1;
                string perPath = "";

                // Location 1: Registry Value
                string regPath = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                // The "HKCU\" prefix only builds the displayed text; the key itself is opened
                // through Registry.CurrentUser below.
                category.Items.Add(
                    new Item(String.Format("PER File Location ({0})", locationIndex++), @"HKCU\" + regPath, HasPii.Yes));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath, false))
                {
                    if (key == null)
                    {
                        // no registry key exists yet
                        category.Items.Add(new Item("PER filename", "Options registry key not found", HasPii.No));
                    }
                    else
                    {
                        // "as string" gives null for a non-string value, so a value of another
                        // registry type is reported the same way as a missing one.
                        perPath = key.GetValue("ELRORIAPerPath") as string;
                        if (perPath == null)
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found", HasPii.No));
                        }
                        else if (perPath.Length == 0)
                        {
                            // An empty value is the only registry outcome in this step that
                            // carries the Warning state.
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));
                        }
                        else if (File.Exists(perPath))
                        {
                            category.Items.Add(new Item("PER filename", perPath + " exists", HasPii.Yes));
                            // Passing false leaves out the "Licensed for ELRORIA Live Use" item
                            // from the PER details.
                            ELRORIAAnyVersion.AddPerFileDetails(category, perPath, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("PER filename", perPath + " not found", HasPii.Yes));
                        }
                    }
                }

                if (checkUserLocation)
                {
                    // Location 2: Current User Directory, per global site kit 2012.03 document
                    const string ELRORIAUserDirectory = @"GARRETRA\ELRORIA";
                    const string LegacyPerFileName = "ELRORIA.PER";
                    // The result looks like LocalApplicationData\GARRETRA\ELRORIA\9\ELRORIA.PER
                    // when intVersion is "9".
                    string globalPerficLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ELRORIAUserDirectory);
                    globalPerficLocation = Path.Combine(globalPerficLocation, intVersion);
                    perPath = Path.Combine(globalPerficLocation, LegacyPerFileName);
                    category.Items.Add(
                        new Item(String.Format("PER File Location ({0})", locationIndex++), globalPerficLocation, HasPii.Yes));
                    if (File.Exists(perPath))
                    {
                        category.Items.Add(new Item("PER filename", perPath + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perPath, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perPath + " not found", HasPii.Yes));
                    }
                }
                // Location 3: ELRORIA application folder (ignore other possible but unlikely locations)
                category.Items.Add(
                    new Item(String.Format("PER File Location ({0})", locationIndex++), elroriaDir, HasPii.Yes));
                // Checking the directory first lets a missing install folder be reported
                // separately from a missing ELRORIA.PER inside it.
                if (Directory.Exists(elroriaDir))
                {
                    perPath = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perPath))
                    {
                        category.Items.Add(new Item("PER filename", perPath + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perPath, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perPath + " not found", HasPii.Yes));
                    }
                }
                else
                {
                    category.Items.Add(new Item("PER filename", elroriaDir + " not found", HasPii.Yes));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns one CultureInfo per subfolder of path whose last path segment is a valid culture
        /// name, with English placed first. For example, subfolders "fr" and "Help" add French and
        /// skip Help. A path that does not exist yields an empty array, not even English.
        /// </summary>
        internal static CultureInfo[] GetInstalledLanguages(string path)
        {
            ArrayList info = new ArrayList();
            // note that English is always installed
            if (Directory.Exists(path))
            {
                info.Add(new CultureInfo("en"));
                
                string[] directories = Directory.GetDirectories(path);
                foreach (string directory in directories)
                {
                    // The last backslash-separated segment is the folder's own name, such as "de"
                    // from "...\ELRORIA\de".
                    string[] parts = directory.Split(new char[] {'\\'});
                    if (parts.Length > 0)
                    {
                        string localeToken = parts[parts.Length - 1];
                        try
                        {
                            CultureInfo lang = new CultureInfo(localeToken);
                            info.Add(lang);
                        }
                        catch (ArgumentException)
                        {
                            // if it's not valid just skip it, e.g. we ignore the "Help"
                            // directories that are in this directory, etc.
                        }
                    }
                }
            }
            // Copies the untyped ArrayList into the typed array that callers enumerate.
            CultureInfo[] retVal = new CultureInfo[info.Count];
            info.CopyTo(retVal);
            return retVal;
        }

        /// <summary>
        /// Adds the ELRORIA 9 category only when LoadELRORIA9Info returns one. The two
        /// ElroriaToJava categories, for folders 9.1.3 and 9.2, are added only with AdvancedOutput
        /// and a non-empty install directory.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            string elroriaDir = string.Empty;
            Category elroriaCategory = LoadELRORIA9Info(out elroriaDir);
            if (elroriaCategory != null)
            {
                categories.Add(elroriaCategory);

                // there can be more than one jmptojava Java interface version on the same ELRORIA
                if (AdvancedOutput && (elroriaDir != null) && (elroriaDir.Length > 0))
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 9 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 9 ElroriaToJava Files (9.2)", elroriaDir, "9.2"));
                }
            }
        }

        /// <summary>
        /// Always fills an "ELRORIA 9.0" category but returns it only if it holds more than one
        /// item. outExeDir is set to the install directory only when InstallDir was found.
        /// </summary>
        private static Category LoadELRORIA9Info(out string outExeDir)
        {
            outExeDir = "";
            string exeDir = "";
            string exeFile = "";
            string elroriaName = "elroria.exe";
            
            Category elroriaCategory = new Category("ELRORIA 9.0");

            // Registry errors are ignored here; exeDir then stays empty and the install is
            // reported as "Not installed".
            try
            {
                // any 32-bit OS or 64-bit OS with 64-bit ELRORIA
                string regPath = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\9.0";

                // any 64-bit OS with 32-bit ELRORIA
                if (OSInfo.Is64BitOS && InstallState.Is32BitExe)
                    regPath = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\9.0";

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath, false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("InstallDir") != null)
                            exeDir = key.GetValue("InstallDir") as string;
                        else
                            elroriaCategory.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + regPath + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
            }

            // Also guards against null, which "as string" yields when InstallDir is not a string
            // value.
            bool present = exeDir != null && exeDir.Length > 0;

            if (!present)
                elroriaCategory.Items.Add(new Item("Location", "Not installed", HasPii.No));

            else
            {
                exeFile = Path.Combine(exeDir, elroriaName);
                outExeDir = exeDir;
                elroriaCategory.Items.Add(new Item("Installed location", exeFile, HasPii.Yes));
                string version = "Cannot determine";
                string fileDate = "Cannot determine";
                // Stays Warning unless version information is read, so both the File Date and
                // Service pack level items show Warning on failure.
                ItemState versionState = ItemState.Warning;

                // If the executable is missing, GetVersionInfo throws, the File Date and
                // architecture items are skipped, and the finally block still records "Missing
                // elroria.exe".
                try
                {
                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(exeFile);
                    if (info != null)
                    {
                        version = info.FileVersion;
                        versionState = ItemState.Normal;
                        fileDate = File.GetLastWriteTime(exeFile).ToString();
                        
                    }
                    InstallState.AddExeArchitecture(exeFile, elroriaCategory);
                    elroriaCategory.Items.Add(new Item("File Date", fileDate, versionState, HasPii.Yes));
                }
                catch
                {
                    version = "Missing " + elroriaName;
                }
                finally
                {
                    // Runs whether or not reading the executable failed, so the Service pack level
                    // item is present in every installed case.
                    elroriaCategory.Items.Add(new Item("Service pack level", version, versionState, HasPii.Yes));
                }

                // ELRORIA install is still there: let's see what languages were installed with it
                StringBuilder sb = new StringBuilder("");
                // Puts "; " only between names, giving for example "English; French; German".
                bool addedBefore = false;
                foreach (CultureInfo ci in GetInstalledLanguages(exeDir))
                {
                    string language = ci.EnglishName;

                    if (addedBefore)
                        sb.Append("; ");
                    else
                        addedBefore = true;

                    sb.Append(language);
                }

                elroriaCategory.Items.Add(new Item("Installed Support Files", sb.ToString(), HasPii.Yes));

                // search for jmpstart.jsl in the built-in scripts directories of the ELRORIA directory structure
                ELRORIAAnyVersion.CheckForElroriaStartJSL(elroriaCategory, exeDir);

                CheckForElroriaPreviewer(elroriaCategory, exeDir);
            }

            // The serial number is read from HKCU, using the same Wow6432Node choice as the
            // install key.
            try
            {
                // any 32-bit OS or 64-bit OS with 64-bit ELRORIA
                string perPath = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\9.0\License";

                // any 64-bit OS with 32-bit ELRORIA
                if (OSInfo.Is64BitOS && InstallState.Is32BitExe)
                    perPath = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\9.0\License";

                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(perPath, false))
                {
                    if (key != null)
                    {
                        string serial = "";

                        if (key.GetValue("SerialNumber") != null)
                            serial = key.GetValue("SerialNumber") as string;
                        if (serial.Length != 0)
                            elroriaCategory.Items.Add(new Item("Serial Number", serial, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
                // Reached for any failure while reading the License key. The warning is added only
                // when the executable directory was found, so an uninstalled product shows no
                // serial item.
                if (present) // warn about reading but only if we found the exe
                    elroriaCategory.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.Yes));
            }

            // now check and see if any files exists in the user's ELRORIA 9 directory
            string elroriaUserDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ELRORIA9 Data");
            // Checked even when ELRORIA is not installed; finding files here adds an item and so
            // can keep the category from being dropped.
            if (InstallState.AnyFilesUnderDirectory(elroriaUserDataDir))
            {
                elroriaCategory.Items.Add(new Item("User Files Detected", elroriaUserDataDir, HasPii.Yes));

                // look for user-customized menus in the user's directory
                InstallState.DeepSearchForSpecificFile(elroriaCategory, elroriaUserDataDir, "Menu Customization",
                    "ELRORIA User-Customized Menu (*).jmpmenu");
            }
            // "9.0" forms the HKCU Options registry path, and "9" names the per-user
            // LocalApplicationData subfolder.
            if (present)
                CheckForPerFile(elroriaCategory, "9.0", "9", exeDir, true);

            // With only one item, such as the lone "Location: Not installed", null is returned and
            // LoadInfo adds nothing.
            return (elroriaCategory.Items.Count > 1 ? elroriaCategory : null);
        }
    }
}
