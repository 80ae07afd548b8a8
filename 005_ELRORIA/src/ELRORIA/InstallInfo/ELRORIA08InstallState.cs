/*
 * Collects diagnostic facts about an ELRORIA 8.0 install into one Category of Item rows.
 * LoadELRORIA8Info picks the HKLM key path by OS and process bitness and reads the install
 * directory from it. For an installed copy it adds the exe date and version, the installed
 * languages detected from culture-named subfolders, the start-script check and the previewer
 * version. It then reads the per-user serial number, looks for user data and, when installed, runs
 * the PER file search. LoadInfo adds the category only when it holds more than one row, and with
 * AdvancedOutput it also adds two ElroriaToJava categories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Diagnostics;
using System.Globalization;

namespace ELRORIA.InstallInfo
{
    class ELRORIA08InstallState
    {
        /// <summary>
        /// The private constructor keeps the type from being instantiated, so its members are used
        /// through the class.
        /// </summary>
        private ELRORIA08InstallState()
        { }

        private static void CheckForElroriaPreviewer(Category category, string elroriaDir) {

            // The previewer is expected at Resources\Previewer\jmppreviewer.exe relative to the
            // install directory.
            InstallState.AddFileVersionItem("ELRORIA Previewer", Path.Combine(elroriaDir, @"Resources\Previewer\jmppreviewer.exe"), category);
        }

        /// <summary>
        /// Appends numbered "PER File Location (n)" rows, each followed by a "PER filename" row.
        /// The locations are the per-user Options key, then a LocalApplicationData folder when
        /// checkUserLocation is true, then the install directory. Any exception ends the search
        /// silently, and rows already added remain.
        /// </summary>
        private static void CheckForPerFile(Category category, String version, String intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                // n is post-incremented per location, so with checkUserLocation false the install
                // directory is listed as location 2.
                int n = 1;
                string perFilename = "";
                string optKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                category.Items.Add(new Item(String.Format("PER File Location ({0})", n++), "HKCU\\" + optKey, HasPii.Yes));
                using (RegistryKey perFileKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(optKey, false))
                {
                    if (perFileKey == null)
                    {
                        category.Items.Add(new Item("PER filename", "Options registry key not found", HasPii.No));
                    }
                    else
                    {
                        // The as string cast yields null both when ELRORIAPerPath is absent and
                        // when it holds a non-string value.
                        perFilename = perFileKey.GetValue("ELRORIAPerPath") as string;
                        if (perFilename == null)
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found", HasPii.No));
                        }
                        else if (perFilename.Length == 0)
                        {
                           category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));
                        }
                        else if (File.Exists(perFilename))
                        {
                            category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
                            ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
                        }
                    }
                }

                if (checkUserLocation)
                {
                    // Builds LocalApplicationData\GARRETRA\ELRORIA\<intVersion>, for example
                    // ...\GARRETRA\ELRORIA\8 for intVersion "8".
                    string perLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    perLoc = Path.Combine(perLoc, @"GARRETRA\ELRORIA");
                    perLoc = Path.Combine(perLoc, intVersion);
                    perFilename = Path.Combine(perLoc, "ELRORIA.PER");
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", n++), perLoc, HasPii.Yes));
                    // This tests perLoc with File.Exists, not the ELRORIA.PER path it reports.
                    if (File.Exists(perLoc))
                    {
                        category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
                    }
                }

                category.Items.Add(new Item(String.Format("PER File Location ({0})", n++), elroriaDir, HasPii.Yes));
                // A missing install directory gets one row naming the directory instead of a row
                // for the file inside it.
                if (Directory.Exists(elroriaDir))
                {
                    perFilename = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perFilename))
                    {
                        category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
                    }
                }
                else
                {
                    category.Items.Add(new Item("PER filename", elroriaDir + " not found", HasPii.Yes));
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Returns the languages found under path: "en" first, then one CultureInfo for each
        /// immediate subdirectory whose name .NET accepts as a culture name. When path does not
        /// exist, the result is an empty array.
        /// </summary>
        public static CultureInfo[] GetInstalledLanguages(string path)
        {
            ArrayList curInfos = new ArrayList();
            if (Directory.Exists(path))
            {
                // English is assumed present whenever the directory exists, so a subfolder named
                // "en" would add English a second time. Duplicates are not removed.
                curInfos.Add(new CultureInfo("en"));
                String[] directories = Directory.GetDirectories(path);
                foreach (string directory in directories)
                {
                    String[] parsedDir = directory.Split(new char[] { '\\' });
                    if (parsedDir.Length == 0)
                        continue;
                    string installerName = parsedDir[parsedDir.Length - 1];
                    try
                    {
                        // Folder names that are not culture names make the constructor throw an
                        // ArgumentException, which is swallowed. For subfolders "de", "ja" and
                        // "Resources" the result is en, de, ja.
                        CultureInfo info = new CultureInfo(installerName);
                        curInfos.Add(info);
                    }
                    catch (ArgumentException)
                    { }
                }
            }
            // The untyped ArrayList is copied into a correctly sized CultureInfo array for the
            // return value.
            CultureInfo[] ret = new CultureInfo[curInfos.Count];
            curInfos.CopyTo(ret);
            return ret;
        }

        public static void LoadInfo(Collection<Category> categories, Boolean AdvancedOutput)
        {
            string elroriaDir;
            Category catElroria8 = LoadELRORIA8Info(out elroriaDir);
            if (catElroria8 != null)
            {
                categories.Add(catElroria8);
                // With AdvancedOutput, two extra categories are built from the same install
                // directory and added right after the main one, first with "9.1.3" and then with
                // "9.2" as the third argument.
                if (AdvancedOutput && elroriaDir != null && elroriaDir.Length > 0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 8 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 8 ElroriaToJava Files (9.2)", elroriaDir, "9.2", true));
                }
            }
        }

        /// <summary>
        /// Returns the "ELRORIA 8.0" category, or null when it holds one row or fewer. outExeDir
        /// receives the install directory, not the exe path.
        /// </summary>
        private static Category LoadELRORIA8Info(out string outExeDir)
        {
            outExeDir = "";
            string elroriaDir = "";
            string elroriaPath = "";
            string elroriaExeName = "elroria.exe";
            Category catElroria8 = new Category("ELRORIA 8.0");

            // ELRORIA install dir
            try
            {
                String regLocation = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\8.0";
                // When both flags are true, the key is read under Wow6432Node, and the warning
                // text below uses whichever path was chosen.
                if ( OSInfo.Is64BitOS && InstallState.Is32BitExe )
                    regLocation = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\8.0";

                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regLocation, false))
                {
                    if (elroriaKey != null)
                    {
                        // A present but non-string InstallDir becomes null through as string and
                        // is then reported as "Not installed".
                        if (elroriaKey.GetValue("InstallDir") != null)
                            elroriaDir = elroriaKey.GetValue("InstallDir") as string;
                        else
                            catElroria8.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + regLocation + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
            }
            // Both null and "" count as not installed. The flag gates the exe, language,
            // start-script, previewer and PER checks, and the serial-number failure row.
            bool haveELRORIADir = (elroriaDir != null && elroriaDir.Length > 0);

            if (!haveELRORIADir)
            {
                catElroria8.Items.Add(new Item("Location", "Not installed", HasPii.No));
            }
            else
            {
                elroriaPath = Path.Combine(elroriaDir, elroriaExeName);
                outExeDir = elroriaDir;
                catElroria8.Items.Add(new Item("Installed location", elroriaPath, HasPii.Yes));
                String elroriaVer = "Cannot determine";
                String lwt = "Cannot determine";
                ItemState st = ItemState.Warning;
                // The File Date row is added inside the try. When GetVersionInfo throws for a
                // missing exe, only the "Missing elroria.exe" version row appears, and when the
                // read succeeds, the date row comes before the version row.
                try
                {
                    FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(elroriaPath);
                    if (verInfo != null)
                    {
                        elroriaVer = verInfo.FileVersion;
                        st = ItemState.Normal;
                        lwt = File.GetLastWriteTime(elroriaPath).ToString();
                    }
                    // For now, we don't care whether this is a 32 or 64 bit exe
                    catElroria8.Items.Add(new Item("File Date", lwt, st, HasPii.Yes));
                }
                catch
                {
                    elroriaVer = "Missing " + elroriaExeName;
                }
                finally
                {
                    catElroria8.Items.Add(new Item("Service pack level", elroriaVer, st, HasPii.Yes));

                }

                StringBuilder langStr = new StringBuilder("");
                bool first = false;
                // Languages are listed by EnglishName, for example "English; German; Japanese".
                // first makes "; " appear only between names.
                foreach (CultureInfo info in ELRORIA08InstallState.GetInstalledLanguages(elroriaDir))
                {
                    String lng = info.EnglishName;
                    if (first)
                        langStr.Append("; ");
                    else
                        first = true;
                    langStr.Append(lng);
                }
                catElroria8.Items.Add(new Item("Installed Support Files", langStr.ToString(), HasPii.Yes));

                // elroria_start.jsl?
                ELRORIAAnyVersion.CheckForElroriaStartJSL(catElroria8, elroriaDir);

                // ELRORIA previewer version?
                CheckForElroriaPreviewer(catElroria8, elroriaDir);
            }

            // serial #
            try
            {
                // The 8.0 serial number is read from the per-user License key.
                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\8.0\License", false))
                {
                    if (elroriaKey != null)
                    {
                        String serNo = "";
                        if (elroriaKey.GetValue("SerialNumber") != null)
                            serNo = elroriaKey.GetValue("SerialNumber") as string;

                        if (serNo.Length > 0)
                            catElroria8.Items.Add(new Item("Serial Number", serNo, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
                // The failure row is added only for an installed copy, so it cannot by itself keep
                // a missing install's category past the count check.
                if (haveELRORIADir)
                    catElroria8.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.Yes));
            }

            // User data
            string appDataLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string elroriaDataLoc = Path.Combine(appDataLocal, "ELRORIA8 Data");
            // The menu customization search runs only when the data folder under
            // LocalApplicationData\ELRORIA8 Data holds files.
            if (InstallState.AnyFilesUnderDirectory(elroriaDataLoc))
            {
                catElroria8.Items.Add(new Item("User Files Detected", elroriaDataLoc, HasPii.Yes));
                InstallState.DeepSearchForSpecificFile(catElroria8, elroriaDataLoc, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpmenu");
            }

            //
            // ELRORIA PER File.
            //
            if (haveELRORIADir) {
                // The PER check runs after the user data rows, so its rows are the last in the
                // category.
                CheckForPerFile(catElroria8, "8.0", "8", elroriaDir, false);
            }

            // For example, with no 8.0 key and no user data, only the "Location: Not installed"
            // row remains and null is returned. A key that lacks InstallDir adds a warning row,
            // and the category is kept.
            if (catElroria8.Items.Count <= 1)
            {
                // Nothing to see here.
                return null;
            }
            return catElroria8;
        }
    }
}
