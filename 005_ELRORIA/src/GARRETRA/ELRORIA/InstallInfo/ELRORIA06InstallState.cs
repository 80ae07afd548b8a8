/*
 * Reports one ELRORIA 6.0 install from a fixed machine key and assembles a single category in a
 * fixed order. For an install the order is location, executable version and date, language support
 * folders and the start-file check. These are followed, installed or not, by the license number
 * and per-user data, and for an install by the PER file search. Unlike the 4.x and 5.x readers, a
 * missing InstallDir adds a warning and the remaining checks still run in the same category.
 * Helpers from InstallState and ELRORIAAnyVersion append their own items to that category, and
 * LoadInfo adds it only when it holds more than one item.
 */
namespace GARRETRA.ELRORIA.InstallInfo
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Builds the single ELRORIA 6.0 category from the ELRORIA\6.0 machine key, adding installed
    /// support-file languages, the license number and per-user files.
    /// </summary>
    internal class ELRORIA06InstallState
    {
        /// <summary>
        /// The class has no instances: the constructor is private and every member is static.
        /// </summary>
        private ELRORIA06InstallState()
        {
        }

        /// <summary>
        /// Searches the HKCU Options key, then optionally the local user folder, then elroriaDir.
        /// Each place gets a numbered location item followed by a "PER filename" result. An
        /// exception stops the rest of the search without any report.
        /// </summary>
        private static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {
            try
            {
                int num = 1;
                string path = "";
                // The ELRORIA product key is always used. With version "6.0" this is
                // SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0\Options, shown with an HKCU\ prefix
                // in location (1).
                string str2 = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), @"HKCU\" + str2));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(str2, false))
                {
                    if (key == null)
                    {
                        category.Items.Add(new Item("PER filename", "Options registry key not found"));
                    }
                    else
                    {
                        // The as cast gives null for an absent value and for a non-string one, and
                        // both are reported as not found.
                        path = key.GetValue("ELRORIAPerPath") as string;
                        if (path == null)
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found"));
                        }
                        else if (string.IsNullOrEmpty(path))
                        {
                            // Only an empty string gets here, since null was handled first. This
                            // result alone carries a warning state.
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning));
                        }
                        else if (File.Exists(path))
                        {
                            category.Items.Add(new Item("PER filename", path + " exists"));
                            ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("PER filename", path + " not found"));
                        }
                    }
                }
                if (checkUserLocation)
                {
                    // With intVersion "6" this folder is LocalApplicationData\GARRETRA\ELRORIA\6,
                    // and path points at ELRORIA.PER inside it.
                    string str3 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
                    str3 = Path.Combine(str3, intVersion);
                    path = Path.Combine(str3, "ELRORIA.PER");
                    category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), str3));
                    if (File.Exists(str3))
                    {
                        category.Items.Add(new Item("PER filename", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", path + " not found"));
                    }
                }
                category.Items.Add(new Item(string.Format("PER File Location ({0})", num++), elroriaDir));
                // A missing install directory is reported as such, and the file inside it is not
                // tested.
                if (Directory.Exists(elroriaDir))
                {
                    path = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(path))
                    {
                        category.Items.Add(new Item("PER filename", path + " exists"));
                        ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", path + " not found"));
                    }
                }
                else
                {
                    category.Items.Add(new Item("PER filename", elroriaDir + " not found"));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lazily yields the language part of each top-level folder in path named "Support Files
        /// &lt;language&gt;"; for example &lt;path&gt;\Support Files Japanese yields "Japanese".
        /// Because this is an iterator, the Directory.Exists test runs when enumeration starts, and
        /// a missing path yields nothing.
        /// </summary>
        private static IEnumerable<string> GetInstalledELRORIALanguages(string path)
        {
            if (Directory.Exists(path))
            {
                string[] directories = Directory.GetDirectories(path, "Support Files *", SearchOption.TopDirectoryOnly);
                for (int i = 0; i < directories.Length; i++)
                {
                    // The last path segment is taken by splitting on backslashes, and then the
                    // 14-character "Support Files " prefix is removed from its start.
                    string[] strArray = directories[i].Split(new char[] { '\\' });
                    if (strArray.Length != 0)
                    {
                        string str = strArray[strArray.Length - 1];
                        yield return str.Remove(0, "Support Files ".Length);
                    }
                }
            }
        }

        /// <summary>
        /// Only one fixed key is read, so at most one category is added per call.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            string str;
            Category item = LoadELRORIA6Info(out str);
            if (item != null)
            {
                categories.Add(item);
            }
        }

        /// <summary>
        /// Builds the 6.0 category. outExePath receives InstallDir when it is present, and the
        /// category is returned only when more than one item was added; otherwise the result is
        /// null.
        /// </summary>
        private static Category LoadELRORIA6Info(out string outExePath)
        {
            outExePath = "";
            string path = "";
            string str2 = "";
            string str3 = "elroria.exe";
            Category category0 = new Category("ELRORIA 6.0");
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0", false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("InstallDir") != null)
                        {
                            path = key.GetValue("InstallDir") as string;
                        }
                        else
                        {
                            // The warning is added but processing continues, so the category also
                            // receives "Not installed" and the later license and user-file checks.
                            category0.Items.Add(new Item("Registry Problem Detected", @"HKLM\SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0 exists but the InstallDir value does not.", ItemState.Warning));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // An empty path covers a missing key, a missing or non-string InstallDir, and a
            // swallowed registry error.
            bool flag = (path != null) && (path.Length > 0);
            if (!flag)
            {
                category0.Items.Add(new Item("Installed location", "Not installed"));
            }
            else
            {
                str2 = Path.Combine(path, str3);
                outExePath = path;
                category0.Items.Add(new Item("Installed location", str2));
                string text = "Cannot determine";
                string itemValue = "Cannot determine";
                // The state stays Warning until version info is read. A missing elroria.exe makes
                // GetVersionInfo throw, which leaves both items as warnings and sets the text to
                // "Missing elroria.exe".
                ItemState warning = ItemState.Warning;
                try
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(str2);
                    if (versionInfo != null)
                    {
                        text = versionInfo.FileVersion;
                        warning = ItemState.Normal;
                        itemValue = File.GetLastWriteTime(str2).ToString();
                    }
                }
                catch
                {
                    text = "Missing " + str3;
                }
                finally
                {
                    category0.Items.Add(new Item("Service pack level", text, warning));
                    category0.Items.Add(new Item("File Date", itemValue, warning));
                }
                StringBuilder builder = new StringBuilder("");
                // flag2 places "; " before every name except the first; for example English then
                // Japanese gives "English; Japanese". With no matching folders the item's value is
                // an empty string.
                bool flag2 = false;
                foreach (string str5 in GetInstalledELRORIALanguages(path))
                {
                    if (flag2)
                    {
                        builder.Append("; ");
                    }
                    else
                    {
                        flag2 = true;
                    }
                    builder.Append(str5);
                }
                category0.Items.Add(new Item("Installed Support Files", builder.ToString()));
                // In this reader the start-file check sits inside the installed branch, so it runs
                // only when InstallDir was found.
                ELRORIAAnyVersion.CheckForElroriaStartJSL(category0, path);
            }
            try
            {
                // The key is opened again so that the license lookup runs even when InstallDir was
                // missing. An absent or empty LicenseNumber adds no item.
                using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\6.0", false))
                {
                    if (key2 != null)
                    {
                        string str6 = key2.GetValue("LicenseNumber") as string;
                        if ((str6 != null) && (str6.Length > 0))
                        {
                            category0.Items.Add(new Item("License Number", str6));
                        }
                    }
                }
            }
            catch (Exception)
            {
                if (flag)
                {
                    category0.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
                }
            }
            // Per-user data is looked for in LocalApplicationData\ELRORIA6 Data whether or not the
            // product is installed. Files left there can therefore lift the item count above one
            // and produce a category next to "Not installed".
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string directory = Path.Combine(folderPath, "ELRORIA6 Data");
            if (InstallState.AnyFilesUnderDirectory(directory))
            {
                category0.Items.Add(new Item("User Files Detected", directory));
            }
            // The menu customization search runs even when the check above found no files in the
            // folder.
            InstallState.DeepSearchForSpecificFile(category0, directory, "Menu Customization", "elroria.jmpcmd");
            if (flag)
            {
                // The PER search is limited to installs, and it uses version "6.0" with the
                // user-folder search turned off.
                CheckForPerFile(category0, "6.0", "6", path, false);
            }
            // Null is returned when only one item was gathered, for example just "Not installed"
            // with no license, user files or helper items.
            return ((category0.Items.Count <= 1) ? null : category0);
        }
    }
}
