/*
 * Collects diagnostic facts about an ELRORIA 7.0 install into one Category of Item rows.
 * LoadELRORIA7Info reads a Genomics version from the per-user Options key and the install
 * directory from HKLM. For an installed copy it then adds the exe version, date and architecture,
 * the Support Files languages, the start-script check and the PER file search. The serial number
 * and the user data folder are checked either way. LoadInfo adds the category only when it holds
 * more than one row, and with AdvancedOutput it also adds an ElroriaToJava category built from the
 * install directory.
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
    class ELRORIA07InstallState
    {
        /// <summary>
        /// The private constructor keeps the type from being instantiated, so its members are used
        /// only through the class.
        /// </summary>
        private ELRORIA07InstallState()
        { }

        /// <summary>
        /// Appends numbered "PER File Location (n)" rows, each followed by a "PER filename" row.
        /// The locations are the per-user Options key, then a LocalApplicationData folder when
        /// checkUserLocation is true, then the install directory. Any exception stops the search
        /// silently, and the rows already added stay in the category.
        /// </summary>
        private static void CheckForPerFile(Category category, String version, String intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                // n is post-incremented at each location row, so with checkUserLocation false, as
                // in the call below, the install directory is location 2.
                int n = 1;
                string perFilename = "";
                // For version "7.0" this is SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0\Options,
                // opened read-only under HKCU.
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
                        // The as string cast gives null for a missing value and for a non-string
                        // value alike, and both take the "value not found" branch.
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
                    // shows this folder, and the filename rows show the ELRORIA.PER path within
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
                // A missing install directory gets one row naming the directory, and no
                // ELRORIA.PER path is built for it.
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
        /// Lazily yields the part after "Support Files " of each top-level matching subdirectory
        /// name. A missing path yields nothing, and the directory listing happens only when the
        /// caller enumerates.
        /// </summary>
        private static IEnumerable<string> GetInstalledELRORIALanguages(string path)
        {
            if (Directory.Exists(path))
            {
                string[] supportFileDirectories = Directory.GetDirectories(path, "Support Files *", SearchOption.TopDirectoryOnly);
                foreach (string directory in supportFileDirectories)
                {
                    // The last backslash-separated segment is the folder's own name.
                    String[] parsedDir = directory.Split(new char[] { '\\' });
                    if (parsedDir.Length == 0)
                        continue;
                    string installerName = parsedDir[parsedDir.Length - 1];

                    // Removing the 14-character prefix turns "Support Files Japanese" into
                    // "Japanese".
                    yield return installerName.Remove(0, "Support Files ".Length);
                }
            }
        }

        public static void LoadInfo(Collection<Category> categories, Boolean AdvancedOutput)
        {
            string elroriaDir;
            // LoadELRORIA7Info returns null when it found nothing worth showing. elroriaDir comes
            // back as "" unless an install directory was read.
            Category catElroria7 = LoadELRORIA7Info(out elroriaDir);
            if (catElroria7 != null)
            {
                categories.Add(catElroria7);
                // elroriaDir is set by the out parameter and is never null here, because it
                // starts as "" and is assigned only non-empty values.
                if (elroriaDir.Length > 0)
                {
                    // With AdvancedOutput, a second category built from the install directory is
                    // added right after the main one, so the two stay adjacent in categories.
                    if (AdvancedOutput)
                        categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 7 ElroriaToJava Files", elroriaDir, "", true));
                }
            }
        }

        /// <summary>
        /// Returns the "ELRORIA 7.0" category, or null when it holds one row or fewer. outExeDir
        /// receives the install directory, not the exe path.
        /// </summary>
        private static Category LoadELRORIA7Info(out string outExeDir)
        {
            outExeDir = "";
            string elroriaDir = "";
            string elroriaPath = "";
            string elroriaExeName = "elroria.exe";

            Category catElroria7 = new Category("ELRORIA 7.0");

            //Config dir
            try
            {
                // A non-string or missing ELRORIAGenomicsVersion adds nothing; only an empty
                // string is flagged as a warning.
                using (RegistryKey elroriaGenomicsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0\Options", false))
                {
                    if (elroriaGenomicsKey != null)
                    {
                        string jmpgVer = elroriaGenomicsKey.GetValue("ELRORIAGenomicsVersion") as string;
                        if (jmpgVer != null)
                            if (jmpgVer.Length > 0)
                                catElroria7.Items.Add(new Item("ELRORIA Genomics", jmpgVer, HasPii.Yes));
                            else
                                catElroria7.Items.Add(new Item("ELRORIA Genomics", "HKCU\\SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\7.0 exists but the ELRORIAGenomicsVersion value is blank.", ItemState.Warning, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // The Genomics rows above are added before this lookup, so they come ahead of any
                // registry warning and the location row.
                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0", false))
                {
                    if (elroriaKey != null)
                    {
                        // GetValue is called twice, once to test presence and once to fetch. A
                        // present but non-string InstallDir becomes null and is later reported as
                        // "Not installed".
                        if (elroriaKey.GetValue("InstallDir") != null)
                            elroriaDir = elroriaKey.GetValue("InstallDir") as string;
                        else
                            catElroria7.Items.Add(new Item("Registry Problem Detected", "HKLM\\SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\7.0 exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
            }
            // Both null and "" mean no directory. The flag decides whether the version, language,
            // start-script and PER checks run, and whether a serial-number failure is reported.
            bool haveELRORIADir = (elroriaDir != null && elroriaDir.Length > 0);

            if (!haveELRORIADir)
            {
                catElroria7.Items.Add(new Item("Installed location", "Not installed", HasPii.No));
            }
            else
            {
                elroriaPath = Path.Combine(elroriaDir, elroriaExeName);
                outExeDir = elroriaDir;
                catElroria7.Items.Add(new Item("Installed location", elroriaPath, HasPii.Yes));
                String elroriaVer = "Cannot determine";
                String lwt = "Cannot determine";
                ItemState st = ItemState.Warning;
                // If GetVersionInfo throws for a missing exe, the catch sets "Missing elroria.exe"
                // while st stays Warning. The finally then adds the version and date rows in
                // either case.
                try
                {
                    FileVersionInfo verInfo = FileVersionInfo.GetVersionInfo(elroriaPath);
                    if (verInfo != null)
                    {
                        elroriaVer = verInfo.FileVersion;
                        st = ItemState.Normal;
                        lwt = File.GetLastWriteTime(elroriaPath).ToString();
                    }

                    // The architecture row is added after the version read inside the same try, so
                    // an exception from GetVersionInfo skips it.
                    InstallState.AddExeArchitecture(elroriaPath, catElroria7);
                }
                catch
                {
                    elroriaVer = "Missing " + elroriaExeName;
                }
                finally
                {
                    catElroria7.Items.Add(new Item("Service pack level", elroriaVer, st, HasPii.No));
                    catElroria7.Items.Add(new Item("File Date", lwt, st, HasPii.No));
                }

                StringBuilder langStr = new StringBuilder("");
                // first flips to true after the first name, so "; " separates names without
                // leading the string: "English" and "German" give "English; German".
                bool first = false;
                foreach (String lng in GetInstalledELRORIALanguages(elroriaDir))
                {
                    if (first)
                        langStr.Append("; ");
                    else
                        first = true;
                    langStr.Append(lng);
                }
                // The row is added even when no Support Files folders exist, with an empty value.
                catElroria7.Items.Add(new Item("Installed Support Files", langStr.ToString(), HasPii.Yes));

                // elroria_start.jsl?
                ELRORIAAnyVersion.CheckForElroriaStartJSL(catElroria7, elroriaDir);

                //
                // ELRORIA PER File.
                //
                if (haveELRORIADir)
                    CheckForPerFile(catElroria7, "7.0", "7", elroriaDir, false);
            }

            // serial #
            try
            {
                // The 7.0 serial number is read from the per-user License key, not from HKLM.
                using (RegistryKey elroriaKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0\License", false))
                {
                    if (elroriaKey != null)
                    {
                        string serNo = "";
                        if (elroriaKey.GetValue("SerialNumber") != null)
                            serNo = elroriaKey.GetValue("SerialNumber") as string;

                        if (serNo.Length > 0)
                            catElroria7.Items.Add(new Item("Serial Number", serNo, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
                // The failure row is added only for an installed copy, so a machine without the
                // install gains no row that would keep the category alive past the count check.
                if (haveELRORIADir)
                    catElroria7.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.Yes));
            }

            // User data
            string appDataLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // User data lives under LocalApplicationData\ELRORIA7 Data.
            string elroriaDataLoc = Path.Combine(appDataLocal, "ELRORIA7 Data");
            if (InstallState.AnyFilesUnderDirectory(elroriaDataLoc))
            {
                catElroria7.Items.Add(new Item("User Files Detected", elroriaDataLoc, HasPii.Yes));
                // The menu customization search runs only when the data folder holds files, so an
                // empty or missing folder adds no rows at all.
                InstallState.DeepSearchForSpecificFile(catElroria7, elroriaDataLoc, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpmenu");
            }

            // A machine with no 7.0 key and no user data usually leaves only the "Not installed"
            // row, so null is returned. A blank Genomics version or a registry warning adds a
            // second row, and the category is kept.
            if (catElroria7.Items.Count <= 1)
            {
                // Nothing to see here.
                return null;
            }
            return catElroria7;
        }
    }
}
