/*
 * Builds the diagnostic report category for release 10 of the application. LoadInfo calls
 * LoadELRORIA10Info, which reads the install folder from HKLM; when a folder is found, it adds the
 * executable's version, date and architecture, the language folders, the helper files and the PER
 * file locations. Installed or not, it then looks for a serial number and for user files. The
 * install folder is passed back through an out parameter so LoadInfo can add the ElroriaToJava
 * categories for it in advanced mode. Most registry and file errors are swallowed, so a partial
 * category is still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Collections;
using System.Globalization;
using System.Collections.ObjectModel;

namespace GARRETRA.ELRORIA.InstallInfo
{
    /// <summary>
    /// Static helpers only; each call builds fresh Category and Item objects and keeps no state
    /// between calls.
    /// </summary>
    class ELRORIA10InstallState
    {
        // prevent instantiation

        private ELRORIA10InstallState() { }


        /// <summary>
        /// Reports the previewer executable under the install folder's Resources\Previewer folder.
        /// AddFileVersionItem records its file version, or "Missing" with a Warning state when the
        /// file is absent.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            string s = Path.Combine(elroriaDir, @"Resources\Previewer\jmppreviewer.exe");
            InstallState.AddFileVersionItem("ELRORIA Previewer", s, category);
        }

        /// <summary>
        /// Lists up to three places a PER file may live, each headed by a numbered "PER File
        /// Location" item: the path held in the per-user Options registry value, the per-user local
        /// application data folder when checkUserLocation is set, and the install folder itself.
        /// With checkUserLocation true the counter yields (1), (2), (3); with false the install
        /// folder becomes (2). Any exception ends the scan silently and keeps the items already
        /// added.
        /// </summary>
        private static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try {
                int perCounter = 1;
                string compositePerFileName = "";

                    // registry
                string optionsKeyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                category.Items.Add(new Item(String.Format("PER File Location ({0})", perCounter++), @"HKCU\" + optionsKeyName));

                using (var optionsKey = Registry.CurrentUser.OpenSubKey(optionsKeyName, false)) {
                    if (optionsKey == null) {
                        category.Items.Add(new Item("PER filename", "Options registry key not found"));
                    } else {
                        // The as cast turns a value of a non-string registry type into null, so
                        // such a value is reported the same way as a missing one.
                        compositePerFileName = optionsKey.GetValue("ELRORIAPerPath") as string;
                        if (compositePerFileName == null) {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found"));
                        } else if (String.IsNullOrEmpty(compositePerFileName)) {
                            // A present but empty string is the only registry case here flagged as
                            // a Warning.
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        } else {
                            // Only an existing file gets its details added; a missing path gets
                            // just a "not found" item.
                            if (File.Exists(compositePerFileName)) {
                                category.Items.Add(new Item("PER filename", compositePerFileName + " exists"));
                                ELRORIAAnyVersion.AddPerFileDetails(category, compositePerFileName, false);
                            } else {
                                category.Items.Add(new Item("PER filename", compositePerFileName + " not found"));
                            }
                        }
                    }
                }

                if (checkUserLocation) {
                        // per-user location
                    string perFileDir = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
                    // The per-user file sits in a folder named by intVersion, so a call with "10"
                    // checks ...\10\ELRORIA.PER under the local application data path.
                    perFileDir = Path.Combine(perFileDir, intVersion);
                    compositePerFileName = Path.Combine(perFileDir, "ELRORIA.PER");
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", perCounter++), perFileDir));

                    if (File.Exists(compositePerFileName)) {
                        category.Items.Add(new Item("PER filename", compositePerFileName + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, compositePerFileName, false);
                    } else {
                        category.Items.Add(new Item("PER filename", compositePerFileName + " not found"));
                    }
                }

                // next to executable
                category.Items.Add(new Item(String.Format("PER File Location ({0})", perCounter++), elroriaDir));

                // When the install folder itself is missing, the folder rather than the file is
                // reported as not found.
                if (Directory.Exists(elroriaDir)) {
                    compositePerFileName = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(compositePerFileName)) {
                        category.Items.Add(new Item("PER filename", compositePerFileName + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, compositePerFileName, false);
                    } else {
                        category.Items.Add(new Item("PER filename", compositePerFileName + " not found"));
                    }
                } else {
                    category.Items.Add(new Item("PER filename", elroriaDir + " not found"));
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Returns English first, then one culture for each direct subdirectory of path whose name
        /// the CultureInfo constructor accepts, in the order GetDirectories returns them. For
        /// example, subfolders "de" and "ja" yield English, German and Japanese. A missing path
        /// gives an empty array. An "en" subfolder makes English appear twice, since nothing
        /// removes duplicates.
        /// </summary>
        internal static CultureInfo[] GetInstalledLanguages(string path)
        {
            var tmpList = new ArrayList();
            if (Directory.Exists(path)) {
                tmpList.Add(new CultureInfo("en"));
                foreach (string dir in Directory.GetDirectories(path)) {
                    char[] splitter = { '\\' };
                    // Splitting on backslash and taking the last piece gives the subfolder's own
                    // name, which is tried as a culture name.
                    string[] splitDir = dir.Split(splitter);
                    if (splitDir.Length > 0) {
                        string name = splitDir[splitDir.Length - 1];
                        try {
                            CultureInfo ci = new CultureInfo(name);
                            tmpList.Add(ci);
                        } catch (ArgumentException) {
                            // can fail for paths with strange directory names, just ignore those.
                        }
                    }
                }
            }
            var cia = new CultureInfo[tmpList.Count];
            tmpList.CopyTo(cia);
            return cia;
        }
        /// <summary>
        /// Adds the release 10 category only when LoadELRORIA10Info returns one, which it does only
        /// when the category holds more than one item.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            Category cat;
            string elroriaDir;

            cat = LoadELRORIA10Info(out elroriaDir);

            if (cat != null) {
                categories.Add(cat);
                // The ElroriaToJava categories are added only in advanced mode and only when an
                // install folder was found.
                if (AdvancedOutput && elroriaDir != null && elroriaDir.Length > 0) {
                    // Each call passes the install folder and a version string that also appears
                    // in the category title.
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 10 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 10 ElroriaToJava Files (9.2)", elroriaDir, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 10 ElroriaToJava Files (9.3)", elroriaDir, "9.3"));
                }
            }
        }

        /// <summary>
        /// Builds the category and sets outExeDir to the install folder, or leaves it empty when
        /// none is registered. Returns null when the category ends with a single item: for example,
        /// a machine with no install, no registry warning and no user files has only the "Not
        /// installed" line.
        /// </summary>
        private static Category LoadELRORIA10Info(out string outExeDir)
        {
            outExeDir = "";
            string installDir = "";
            string exeName = "elroria.exe";
            Category cat = new Category("ELRORIA 10");
            bool bElroriaInstalled = false;
            try {
                string elroriaKeyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\10.0";
                // When the static flags mark a 32-bit build on a 64-bit OS, the Wow6432Node branch
                // is read explicitly.
                if ((OSInfo.Is64BitOS) && (InstallState.Is32BitExe))
                    elroriaKeyName = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\10.0";

                using (var elroriaKey = Registry.LocalMachine.OpenSubKey(elroriaKeyName, false)) {
                    if (elroriaKey != null) {
                        // A key without an InstallDir value gets a Warning item; installDir then
                        // stays empty and the install counts as absent.
                        if (elroriaKey.GetValue("InstallDir") != null) {
                            installDir = elroriaKey.GetValue("InstallDir") as string;
                        } else {
                            cat.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + elroriaKeyName + " exists but the InstallDir value does not.", ItemState.Warning));
                        }
                    }
                }
            } catch (Exception) { }

            // installDir can be null when InstallDir holds a non-string value, and that also
            // counts as not installed.
            bElroriaInstalled = (installDir != null) && (installDir.Length > 0);

            if (!bElroriaInstalled) {
                cat.Items.Add(new Item("Location", "Not installed"));
            } else {
                string exePath = Path.Combine(installDir, exeName);
                outExeDir = installDir;
                cat.Items.Add(new Item("Installed location", exePath));

                string baseVersion = "Cannot determine";
                string fileDate = "Cannot determine";
                ItemState itemState = ItemState.Warning;
                // GetVersionInfo throws when the executable is missing, so the catch sets the
                // version to "Missing elroria.exe" while itemState stays Warning. The finally
                // block adds the "Service pack level" item on both paths. The "File Date" item
                // appears only on success, after any "EXE Format" item that AddExeArchitecture
                // adds.
                try {
                    System.Diagnostics.FileVersionInfo fvi
                        = System.Diagnostics.FileVersionInfo.GetVersionInfo(exePath);
                    if (fvi != null) {
                        baseVersion = fvi.FileVersion;
                        itemState = ItemState.Normal;
                        fileDate = File.GetLastWriteTime(exePath).ToString();
                    }

                    InstallState.AddExeArchitecture(exePath, cat);

                    cat.Items.Add(new Item("File Date", fileDate, itemState));
                } catch {
                    baseVersion = String.Format("Missing {0}", exeName);
                } finally {
                    cat.Items.Add(new Item("Service pack level", baseVersion, itemState));
                }

                // gather installed languages
                StringBuilder sb = new StringBuilder("");
                bool bSemi = false;

                // Language names are joined with "; " between them, for example "English; German";
                // bSemi skips the separator before the first name.
                foreach (CultureInfo ci in ELRORIA10InstallState.GetInstalledLanguages(installDir)) {
                    string cultName = ci.EnglishName;
                    if (bSemi) {
                        sb.Append("; ");
                    } else {
                        bSemi = true;
                    }
                    sb.Append(cultName);
                }

                cat.Items.Add(new Item("Installed Support Files", sb.ToString()));

                // These helper-file checks run only for an installed copy, because both need the
                // install folder.
                ELRORIAAnyVersion.CheckForElroriaStartJSL(cat, installDir);
                CheckForElroriaPreviewer(cat, installDir);
            }

            try {
                // The serial number is read from HKCU, with the same Wow6432Node switch as the
                // install key. It is added only when the SerialNumber string is non-empty, and a
                // read failure is reported only when an install was found.
                string keyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\10.0\License";
                if ((OSInfo.Is64BitOS) && (InstallState.Is32BitExe))
                    keyName = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\10.0\License";

                using (var elroriaKey = Registry.CurrentUser.OpenSubKey(keyName, false)) {
                    if (elroriaKey != null) {
                        string snum = "";
                        if (elroriaKey.GetValue("SerialNumber") != null) {
                            snum = elroriaKey.GetValue("SerialNumber") as string;
                        }
                        if (snum.Length != 0)
                            cat.Items.Add(new Item("Serial Number", snum));
                    }
                }
            } catch (Exception) {
                if (bElroriaInstalled)
                    cat.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
            }

            // User files are searched whether or not the application is installed, so they alone
            // can keep the category from being dropped.
            string userFilesDir = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA\10");
            if (InstallState.AnyFilesUnderDirectory(userFilesDir)) {
                cat.Items.Add(new Item("User Files Detected", userFilesDir));
                // DeepSearchForSpecificFile walks every subfolder; the * in the menu pattern
                // matches any text inside the parentheses.
                InstallState.DeepSearchForSpecificFile(cat, userFilesDir,
                    "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                InstallState.DeepSearchForSpecificFile(cat, userFilesDir,
                    "Preferences", "elroria.pfs");
                InstallState.DeepSearchForSpecificFile(cat, userFilesDir,
                    "Home Window Layout", "homelayout.xml");
            }


            if (bElroriaInstalled)
                CheckForPerFile(cat, "10.0", "10", installDir, true);

            // An install always adds at least "Installed location" and "Service pack level", so
            // only a category without an install can be dropped here.
            return (cat.Items.Count > 1) ? cat : null;
        }
    }
}
