/*
 * Collects diagnostic facts about an ELRORIA 6.0 install into one Category of Item rows, and flags
 * each row for whether it holds personal data. LoadInfo calls LoadELRORIA6Info, which first reads
 * the install directory from HKLM. When a directory is found, it adds the executable's version and
 * write time, the Support Files language list and the start-script check. The license number, the
 * user data folder and the menu customization search run whether or not a directory was found. The
 * PER file search runs last and only for an installed copy. A category that ends with one item or
 * fewer is returned as null, and LoadInfo does not add it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Diagnostics;

namespace ELRORIA.InstallInfo
{
    class ELRORIA06InstallState
    {
        /// <summary>
        /// The private constructor keeps the type from being instantiated, so its members are used
        /// only through the class.
        /// </summary>
        private ELRORIA06InstallState()
        { }

        /// <summary>
        /// Appends numbered "PER File Location (n)" rows, each followed by a "PER filename" row
        /// saying what was found there. The locations come in order: the per-user Options key, then
        /// a LocalApplicationData folder when checkUserLocation is true, then the install
        /// directory. Any exception ends the search silently, and the rows already added stay in
        /// the category.
        /// </summary>
        private static void CheckForPerFile(Category category, String version, String intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                // n is post-incremented at each location row, so the numbers stay consecutive
                // whether or not the user location is included: with checkUserLocation false the
                // rows are numbered 1 and 2.
                int n = 1;
                string perFilename = "";
                // version is spliced into the key path under HKCU, so "6.0" gives
                // SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0\Options.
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
                        // The as string cast turns a missing value and a value of another registry
                        // type alike into null, and both are reported as "value not found".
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
                    // Builds LocalApplicationData\GARRETRA\ELRORIA\<intVersion>. The location row
                    // shows this folder, while the filename rows show the ELRORIA.PER path inside
                    // it.
                    string perLoc = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    perLoc = Path.Combine(perLoc, @"GARRETRA\ELRORIA");
                    perLoc = Path.Combine(perLoc, intVersion);
                    perFilename = Path.Combine(perLoc, "ELRORIA.PER");
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", n++), perLoc, HasPii.Yes));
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
                // The directory is tested before its ELRORIA.PER, so a missing directory gets a
                // single row naming the directory instead of a row about a file inside it.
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
        /// Lazily yields the text after "Support Files " for each top-level subdirectory that
        /// matches the pattern. Nothing is yielded when path does not exist, and because this is an
        /// iterator, the disk is read only as the caller enumerates.
        /// </summary>
        private static IEnumerable<string> GetInstalledELRORIALanguages(string path)
        {
            if (Directory.Exists(path))
            {
                string[] supportFileDirectories = Directory.GetDirectories(path, "Support Files *", SearchOption.TopDirectoryOnly);
                foreach (string directory in supportFileDirectories)
                {
                    // Splitting on backslash leaves the folder's own name as the last segment.
                    String[] parsedDir = directory.Split(new char[] { '\\' });
                    if (parsedDir.Length == 0)
                        continue;
                    string installerName = parsedDir[parsedDir.Length - 1];

                    // "Support Files " is 14 characters, so for a folder named "Support Files
                    // English" this yields "English".
                    yield return installerName.Remove(0, "Support Files ".Length);
                }
            }
        }

        /// <summary>
        /// AdvancedOutput is not used for this version; the category is added only when
        /// LoadELRORIA6Info found something.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, Boolean AdvancedOutput)
        {
            string elroriaDir;
            Category catElroria6 = LoadELRORIA6Info(out elroriaDir);
            if (catElroria6 != null)
                categories.Add(catElroria6);
        }

        /// <summary>
        /// outExePath receives the install directory, not the path of elroria.exe, and stays ""
        /// when no directory was found. The method returns null when the category ends with one
        /// item or fewer.
        /// </summary>
        private static Category LoadELRORIA6Info(out string outExePath)
        {
            outExePath = "";
            string elroriaDir = "";
            string elroriaPath = "";
            string elroriaExeName = "elroria.exe";
            Category catElroria6 = new Category("ELRORIA 6.0");

            //Config dir
            try
            {
                // A missing key leaves elroriaDir empty, which later reports "Not installed". A
                // key without InstallDir is flagged as a registry problem.
                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0", false))
                {
                    if (elroriaKey != null)
                    {
                        // A present but non-string InstallDir becomes null through as string. It
                        // is then treated like a missing directory and reported as "Not
                        // installed".
                        if (elroriaKey.GetValue("InstallDir") != null)
                            elroriaDir = elroriaKey.GetValue("InstallDir") as string;
                        else
                            catElroria6.Items.Add(new Item("Registry Problem Detected", "HKLM\\SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\6.0 exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
            }
            // Both null and "" count as no directory. This flag gates the version, language,
            // start-script and PER checks, as well as the serial-number failure row.
            bool haveELRORIADir = (elroriaDir != null && elroriaDir.Length > 0);

            if (!haveELRORIADir)
            {
                catElroria6.Items.Add(new Item("Installed location", "Not installed", HasPii.No));
            }
            else
            {
                elroriaPath = Path.Combine(elroriaDir, elroriaExeName);
                outExePath = elroriaDir; // return exe location for later
                catElroria6.Items.Add(new Item("Installed location", elroriaPath, HasPii.Yes));
                String elroriaVer = "Cannot determine";
                String lwt = "Cannot determine";
                ItemState st = ItemState.Warning;
                // GetVersionInfo throws when the exe is absent, so the catch replaces the version
                // text while st stays Warning and lwt stays "Cannot determine". The finally adds
                // both rows in either case.
                try
                {
                    FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(elroriaPath);
                    if (verInfo != null)
                    {
                        elroriaVer = verInfo.FileVersion;
                        st = ItemState.Normal;
                        lwt = File.GetLastWriteTime(elroriaPath).ToString();
                    }
                }
                catch
                {
                    elroriaVer = "Missing " + elroriaExeName;
                }
                finally
                {
                    catElroria6.Items.Add(new Item("Service pack level", elroriaVer, st, HasPii.No));
                    catElroria6.Items.Add(new Item("File Date", lwt, st, HasPii.No));
                }

                StringBuilder langStr = new StringBuilder("");
                // first starts false and turns true after the first name, so "; " goes only
                // between names: "English" then "Japanese" gives "English; Japanese". With no
                // matching folders, the row is still added with an empty value.
                bool first = false;
                foreach (String lng in GetInstalledELRORIALanguages(elroriaDir))
                {
                    if (first)
                        langStr.Append("; ");
                    else
                        first = true;
                    langStr.Append(lng);
                }
                catElroria6.Items.Add(new Item("Installed Support Files", langStr.ToString(), HasPii.Yes));

                // elroria_start.jsl?
                ELRORIAAnyVersion.CheckForElroriaStartJSL(catElroria6, elroriaDir);
            }

            // serial #
            try
            {
                // The 6.0 key is opened again, and a row is added only for a non-empty string
                // LicenseNumber.
                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0", false))
                {
                    if (elroriaKey != null)
                    {
                        string serNo = elroriaKey.GetValue("LicenseNumber") as string;
                        if (serNo != null && serNo.Length > 0)
                            catElroria6.Items.Add(new Item("License Number", serNo, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
                // The failure row is added only for an installed copy, so a machine without the
                // install gains no row that would carry the category past the final count check.
                if (haveELRORIADir)
                    catElroria6.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.No));
            }

            string appDataLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // User data is looked for under LocalApplicationData\ELRORIA6 Data. The menu search
            // below runs even when no files were found there.
            string elroriaDataLoc = Path.Combine(appDataLocal, "ELRORIA6 Data");
            if (InstallState.AnyFilesUnderDirectory(elroriaDataLoc))
                catElroria6.Items.Add(new Item("User Files Detected", elroriaDataLoc, HasPii.Yes));
            InstallState.DeepSearchForSpecificFile(catElroria6, elroriaDataLoc, "Menu Customization", "elroria.jmpcmd");

            //
            // ELRORIA PER File.
            //
            if (haveELRORIADir)
                CheckForPerFile(catElroria6, "6.0", "6", elroriaDir, false);

            // For example, with no registry key and no rows from the later helpers, only the "Not
            // installed" row remains and null is returned. A key that lacks InstallDir adds a
            // warning as well, giving two rows, so that category is kept.
            if (catElroria6.Items.Count <= 1)
            {
                // Nothing to see here.
                return null;
            }
            return catElroria6;
        }
    }
}
