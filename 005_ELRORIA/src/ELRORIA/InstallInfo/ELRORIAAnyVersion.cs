/*
 * Shared helpers that the version-specific install checks use to add items to a Category. They
 * cover locating a preferences file and reading a license path from it, summarising a PER license
 * file, finding startup scripts recursively, and describing a jmptojava folder. Callers supply the
 * paths. Read errors in the PER and ElroriaToJava helpers become Warning items, while the
 * preferences parser returns null.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ELRORIA.InstallInfo
{
    static class ELRORIAAnyVersion
    {
        // preferences file lets Analysis for Excel and Word applications open ELRORIA, etc.
        internal static string CheckForPreferencesFile(string productName, string intVersion)
        {
            // The result looks like ApplicationData\GARRETRA\productName\intVersion. "" is
            // returned when the folder or the file is absent.
            string userPrefFolder = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
            userPrefFolder = Path.Combine(userPrefFolder, intVersion);

            if (!Directory.Exists(userPrefFolder))
                return "";

            // Searches only the top of the folder for the exact name; the first match, if any, is
            // returned.
            string[] pfsFiles = Directory.GetFiles(userPrefFolder, "elroria.pfs");

            return (pfsFiles.Length > 0 ? pfsFiles[0] : "");
            // (assume only one for now, but when we support localization, that may need revisiting)
        }

        /// <summary>
        /// Returns the quoted text after "License File Path(", allowing whitespace before the
        /// quote. For example, License File Path( "C:\lic\x.per") gives C:\lic\x.per. A missing or
        /// empty file, or a read error, returns null.
        /// </summary>
        internal static string ParsePreferencesForLicenseFile(string preferencePath)
        {
            try
            {
                string contents = File.ReadAllText(preferencePath);
                if (string.IsNullOrEmpty(contents))
                    return null;

                // look for license file path (may have spaces after left paren)
                Regex regEx = new Regex(@"(License File Path\()\s*""(?<path>([^""]*))", RegexOptions.IgnoreCase | RegexOptions.Multiline);

                // match it
                Match match = regEx.Match(contents);
                // Regex.Match returns a failed Match rather than null, so when nothing matches
                // this branch returns an empty string.
                if (match != null)
                    return match.Groups["path"].ToString().Trim(); // drop any surrounding whitespace inside the quotes
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the PER file line by line and matches keys case-insensitively after trimming
        /// leading spaces. Each value is the text after its key, cut at the key's length;
        /// "RELEASE=9" gives "9". Lines are summarised into a Details string plus server-use,
        /// optional live-use and expiry items. A file that does not exist adds nothing.
        /// </summary>
        public static void AddPerFileDetails(Category category, string elroriaPerPath, bool includeELRORIALiveCheck)
        {
            if (File.Exists(elroriaPerPath))
            {
                try
                {
                    string details = "";
                    string release = "";
                    string startDate = "";
                    string stopDate = "";
                    string product = ""; // would be ELRORIA
                    string serial = "";
                    // Both flags default to "No" and change only when an EMODE line names the
                    // matching mode.
                    string mode = "No";
                    string elroriaLiveMode = "No";

                    using (StreamReader sr = File.OpenText(elroriaPerPath))
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            string upper = s.ToUpperInvariant();
                            upper = upper.TrimStart(new Char[] { ' ' });

                            if (upper.StartsWith("RELEASE="))
                            {
                                release = s.Substring(8);
                                details = details + "Release: " + release + " ";
                            }
                            else if (upper.StartsWith("STARTS="))
                            {
                                startDate = s.Substring(7);
                                details = details + "Start Date: " + startDate + " ";
                            }
                            else if (upper.StartsWith("EXPIRES="))
                            {
                                stopDate = s.Substring(8);
                                details = details + "End Date: " + stopDate + " ";
                            }
                            else if (upper.StartsWith("PRODUCT="))
                            {
                                product = s.Substring(8);
                                details = details + "Product: " + product + " ";
                            }
                            else if (upper.StartsWith("EMODE="))
                            {
                                // One EMODE line can set both flags, since each test is
                                // independent.
                                if (upper.Contains("=SRVR"))
                                    mode = "Yes";
                                if (upper.Contains("=LIVE"))
                                    elroriaLiveMode = "Yes";
                            }
                        }
                    }

                    // The Details and licensing items appear only if a RELEASE, STARTS, EXPIRES or
                    // PRODUCT line was seen; an EMODE line alone adds nothing.
                    if (details.Length > 0)
                    {
                        category.Items.Add(new Item("Details", details, HasPii.No));
                        category.Items.Add(new Item("Licensed for Server Use", mode, HasPii.No));

                        if (includeELRORIALiveCheck)
                            category.Items.Add(new Item("Licensed for ELRORIA Live Use", elroriaLiveMode, HasPii.Yes));
                    }

                    DateTime dt;
                    // TryParse uses the current culture; an EXPIRES value it cannot parse adds no
                    // "Expired?" item.
                    if (!string.IsNullOrEmpty(stopDate) && DateTime.TryParse(stopDate, out dt))
                    {
                        if (dt < DateTime.Now)
                            category.Items.Add(new Item("Expired?", "Yes", ItemState.Warning, HasPii.No));
                        else
                            category.Items.Add(new Item("Expired?", "No", HasPii.No));
                    }

                }
                catch (Exception)
                {
                    // Any open or read error yields one warning item in place of the details.
                    category.Items.Add(new Item("Details", "Unable to read PER file", ItemState.Warning, HasPii.No));
                }
            }
        }

        /// <summary>
        /// Walks the whole tree under rootDir depth-first. jmpstart.jsl is reported only in folders
        /// whose path ends with "BUILTIN SCRIPTS", compared case-insensitively, so every such
        /// folder at any depth is searched.
        /// </summary>
        public static void CheckForElroriaStartJSL(Category category, string rootDir)
        {
            if (Directory.Exists(rootDir))
            {
                // only look for the startup script in the built-in scripts directory
                if (rootDir.ToUpperInvariant().EndsWith("BUILTIN SCRIPTS"))
                {
                    string[] files = Directory.GetFiles(rootDir, "jmpstart.jsl");
                    if (files.Length != 0)
                    {
                        foreach (string filePath in files)
                        {
                            category.Items.Add(new Item("Startup script", filePath, HasPii.Yes));
                        }
                    }
                }

                // check subdirectories
                string[] dirs = Directory.GetDirectories(rootDir);
                foreach (string subDir in dirs)
                    CheckForElroriaStartJSL(category, subDir);
            }
        }

        /// <summary>
        /// Describes rootPath\jmptojava\versionPath, or rootPath\jmptojava when versionPath is
        /// empty. An empty rootPath returns an empty category. With oldVersion true, a missing
        /// folder is a warning; with false, presence is shown as a first "GARRETRA Integration"
        /// item of Installed or Not Installed.
        /// </summary>
        public static Category GetElroriaToJavaInfo(string catName, string rootPath, string versionPath, bool oldVersion = true)
        {
            Category cat = new Category(catName);

            try
            {
                if (rootPath.Length > 0)
                {
                    string jjPath = Path.Combine(rootPath, "jmptojava");
                    if (versionPath.Length > 0)
                        jjPath = Path.Combine(jjPath, versionPath);

                    // Old ElroriaToJava is non-optional and doesn't require the GARRETRA Java Integration prop
                    if (oldVersion)
                    {
                        if (Directory.Exists(jjPath))
                        {
                            // Replaces cat with the category built from the folder's files under
                            // the same name, so the earlier empty one is discarded.
                            cat = InstallState.GetFileInfoForDirectory(catName, jjPath);
                        }
                        else
                        {
                            cat.Items.Add(new Item("JAR Files", jjPath + " not found!", ItemState.Warning, HasPii.Yes));
                        }
                    }
                    // New ElroriaToJava (17.0+) since it is optional piece still and the GARRETRA Java Integration prop
                    else
                    {
                        if (Directory.Exists(jjPath))
                        {
                            cat = InstallState.GetFileInfoForDirectory(catName, jjPath);
                            cat.Items.Insert(0, new Item("GARRETRA Integration", "Installed", HasPii.No));
                        }
                        else
                        {
                            cat.Items.Add(new Item("GARRETRA Integration", "Not Installed", HasPii.No));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The error item goes into whichever category cat refers to when the exception
                // occurs.
                cat.Items.Add(new Item("JAR Files", "Unexpected error", ItemState.Warning, HasPii.No));
            }

            return cat;
        }
    }
}
