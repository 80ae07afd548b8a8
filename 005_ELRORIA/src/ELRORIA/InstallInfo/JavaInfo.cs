/*
 * Reports Java runtime facts for two runtimes, each as its own Category, and offers two public
 * helpers for callers elsewhere. LoadInfo gates each runtime check on
 * InstallState.HasVersionInRange and adds the resulting categories to the caller's list. The
 * machine-wide check may return null, and then nothing is added. Both checks read HKLM registry
 * values, turn missing values into warning items and swallow registry exceptions, then confirm the
 * referenced jvm.dll on disk. GetJARInfo opens a JAR as a zip archive and takes a description and
 * version from its manifest.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.Security.Permissions;
using System.IO;
using Microsoft.Win32;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Summary description for JavaInfo.
    /// </summary>
    internal class JavaInfo
    {
        /// <summary>
        /// Private constructor: every member is static, so no instance is ever created.
        /// </summary>
        private JavaInfo()
        {
        }

        /// <summary>
        /// Appends zero, one or two categories, so categories must be non-null. The bundled-runtime
        /// category is always added when its range check passes. The machine-wide one is skipped
        /// when no current version can be read.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories)
        {
            if (InstallState.HasVersionInRange(7, 9))
                categories.Add(LoadSASJVMInfo());

            if (InstallState.HasVersionInRange(7, 15))
            {
                Category oracleJVMCategory = LoadOracleJVMInfo();
                if (oracleJVMCategory != null)
                    categories.Add(oracleJVMCategory);
            }
        }

        /// <summary>
        /// Adds exactly one item to the given category. If the jre folder under installPath exists,
        /// the jvm.dll path beneath it goes to InstallState.AddFileVersionItem with
        /// ItemState.Warning; otherwise a Not Installed item is added. The folder's existence alone
        /// decides the branch.
        /// </summary>
        public static void LoadAzulJVMInfo(Category category, string installPath)
        {
            string jreLocation = Path.Combine(installPath, @"jmptojava\jre");
            string jreJVMDLocation = Path.Combine(jreLocation, @"bin\server\jvm.dll");
            if (Directory.Exists(jreLocation))
            {
                InstallState.AddFileVersionItem("GARRETRA Integration", "Zulu ", jreJVMDLocation, category, ItemState.Warning);
                return;
            }

            category.Items.Add(new Item("GARRETRA Integration", "Not Installed", HasPii.No));
        }

        /// <summary>
        /// Returns one of three results: a category built from the registered current version and
        /// its RuntimeLib path; a one-item warning category when the versioned key or its
        /// RuntimeLib value is missing; or null when no current version can be read.
        /// </summary>
        private static Category LoadOracleJVMInfo()
        {
            string jvmVersion = "";
            string findFile = "";
            try
            {
                // Opened read-only. A missing key leaves jvmVersion empty, which leads to the null
                // return below.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + "JavaSoft" + @"\Java Runtime Environment", false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("CurrentVersion") != null)
                            jvmVersion = key.GetValue("CurrentVersion") as string;

                        // The versioned subkey name is the CurrentVersion text itself, e.g. a
                        // value of 1.8 gives ...\Java Runtime Environment\1.8.
                        if (jvmVersion.Length > 0)
                        {
                            string regKey = @"SOFTWARE\" + "JavaSoft" + @"\Java Runtime Environment\" + jvmVersion;
                            using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(regKey, false))
                            {
                                if (key2 != null)
                                    if (key2.GetValue("RuntimeLib") != null)
                                        findFile = key2.GetValue("RuntimeLib") as string;
                                    else
                                    {
                                        Category problemCat = new Category("Java Runtime Environment");
                                        // Returning here skips the file checks below, since there
                                        // is no path to test.
                                        problemCat.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + regKey + " exists but the RuntimeLib value does not.", ItemState.Warning, HasPii.Yes));
                                        return problemCat;
                                    }
                                else
                                {
                                    Category problemCat = new Category("Java Runtime Environment");
                                    problemCat.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + regKey + " not found.", ItemState.Warning, HasPii.Yes));
                                    return problemCat;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // ignore exceptions
            }

            // This test also covers a CurrentVersion that is not a string: the as cast yields
            // null, the Length call throws into the empty catch, and the method ends here.
            if (jvmVersion == null || jvmVersion.Length == 0)
                return null;

            Category cat = new Category("Java Runtime Environment");
            cat.Items.Add(new Item("Current Version", jvmVersion, HasPii.No));
            // Recorded before the existence test so the report shows which path was checked, even
            // when the file is absent.
            cat.Items.Add(new Item("Location Check (1)", findFile, HasPii.Yes));
            if (File.Exists(findFile))
                InstallState.AddFileVersionItem("File Version", findFile, cat);
            else
            {
                cat.Items.Add(new Item("Result", "File Not Found", HasPii.No));
                // try the server version
                if (findFile.Contains(@"\client\"))
                {
                    // Only a path with a \client\ segment gets a second try. For example,
                    // C:\jre\bin\client\jvm.dll becomes C:\jre\bin\server\jvm.dll, and a second
                    // miss is raised to a warning.
                    findFile = findFile.Replace(@"\client\", @"\server\");
                    cat.Items.Add(new Item("Location Check (2)", findFile, HasPii.Yes));
                    if (File.Exists(findFile))
                        InstallState.AddFileVersionItem("File Version", findFile, cat);
                    else
                        cat.Items.Add(new Item("Result", "File Not Found", ItemState.Warning, HasPii.No));
                }
            }

            return cat;
        }

        /// <summary>
        /// Always returns a category for the bundled runtime registered under one fixed versioned
        /// HKLM key, whose Path value names the runtime root. A key without Path yields a single
        /// warning item, and no key yields Not installed. Otherwise the root is probed for a client
        /// jvm.dll first and a server one second.
        /// </summary>
        private static Category LoadSASJVMInfo()
        {
            Category jvmCategory = new Category("GARRETRA JRE Information");

            string rootDir = "";

            try
            {
                // see if things are avail
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\GARRETRA JRE\1.4.2_09", false))
                {
                    if (key != null)
                        if (key.GetValue("Path") != null)
                            rootDir = key.GetValue("Path") as string;
                        else
                        {
                            jvmCategory.Items.Add(new Item("Registry Problem Detected", @"HKLM\SOFTWARE\GARRETRA Institute Inc.\GARRETRA JRE\1.4.2_09 but the Path value does not.", ItemState.Warning, HasPii.No));
                            return jvmCategory;
                        }
                }
            }
            catch (Exception e)
            {
                // ignore exceptions
            }

            // rootDir is empty when the key is absent or an exception was swallowed, and null when
            // Path is not a string.
            if (rootDir == null || rootDir.Length == 0)
            {
                jvmCategory.Items.Add(new Item("Location", "Not installed", HasPii.No));
            }
            else
            {
                jvmCategory.Items.Add(new Item("Location", rootDir, HasPii.Yes));

                string garretraJarFileVersion = "Cannot determine";
                // Starts as a warning; only a successful version read below changes it to Normal.
                ItemState garretraJarState = ItemState.Warning;

                try
                {
                    // handle client and servers
                    string jvmFileClient = Path.Combine(rootDir, @"bin\client\jvm.dll");
                    string jvmFileServer = Path.Combine(rootDir, @"bin\server\jvm.dll");

                    // The client build is checked first, so when both builds exist only the client
                    // one is reported.
                    if (File.Exists(jvmFileClient))
                    {
                        jvmCategory.Items.Add(new Item("Client JRE Found", jvmFileClient, HasPii.Yes));

                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(jvmFileClient);
                        if (fvi != null)
                        {
                            garretraJarFileVersion = fvi.FileVersion;
                            garretraJarState = ItemState.Normal;
                        }
                    }
                    else if (File.Exists(jvmFileServer))
                    {
                        jvmCategory.Items.Add(new Item("Server JRE Found", jvmFileServer, HasPii.Yes));

                        FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(jvmFileServer);
                        if (fvi != null)
                        {
                            garretraJarFileVersion = fvi.FileVersion;
                            garretraJarState = ItemState.Normal;
                        }
                    }
                    else
                        garretraJarFileVersion = "Missing";
                }
                catch
                {
                    garretraJarFileVersion = "Missing";
                }
                finally
                {
                    // Runs in finally, so the File version item is added on every path, including
                    // the catch that records Missing.
                    jvmCategory.Items.Add(new Item("File version", garretraJarFileVersion, garretraJarState, HasPii.No));
                }
            }

            return jvmCategory;
        }

        /// <summary>
        /// Fills description and version from a JAR's manifest. When fileName does not exist, both
        /// ref values are left exactly as the caller passed them. Otherwise they are first set to
        /// fallbacks that include the file's creation date, so any failure while reading the
        /// archive still leaves usable text.
        /// </summary>
        public static void GetJARInfo(string fileName, ref string description, ref string version)
        {
            if (File.Exists(fileName))
            {
                FileInfo fi = new FileInfo(fileName);

                description = "no description";
                version = "unknown version (" + fi.CreationTime.ToShortDateString() + ")";
                try
                {

                    // crack the jar file for the manifest
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        System.IO.Compression.ZipArchive zipArchive = new System.IO.Compression.ZipArchive(fs);

                        // Entry names inside a zip archive use forward slashes, so the manifest is
                        // looked up by that path.
                        System.IO.Compression.ZipArchiveEntry entry = zipArchive.GetEntry("META-INF/MANIFEST.MF");
                        if (entry != null)
                        {
                            string manifest = "";
                            try
                            {
                                using (Stream entryStream = entry.Open())
                                {
                                    using (StreamReader reader = new StreamReader(entryStream))
                                    {
                                        manifest = reader.ReadToEnd();
                                    }
                                }

                            }
                            catch (Exception inner)
                            {
                                Trace.WriteLine(inner.Message);
                            }

                            // An empty manifest, whether from an empty entry or a read error
                            // traced above, leaves the fallbacks in place.
                            if (manifest.Length > 0)
                            {
                                System.Text.RegularExpressions.RegexOptions regOptions =
                                    System.Text.RegularExpressions.RegexOptions.Multiline |
                                    System.Text.RegularExpressions.RegexOptions.Compiled;

                                // Regex.Match returns an unsuccessful Match rather than null when
                                // nothing matches. The group is then empty, and the text falls
                                // back to no description.
                                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("(Specification-Title:)\\s?(?<desc>((\\w*[ \\t]*)*))", regOptions);
                                System.Text.RegularExpressions.Match match = regex.Match(manifest);
                                if (match != null)
                                {
                                    description = match.Groups["desc"].ToString().Trim();
                                    if (description.Length == 0)
                                        description = "no description";
                                }
                                // The version group takes the run of non-space characters after
                                // the label. For example, Implementation-Version: 1.4.2 gives
                                // 1.4.2 followed by the short creation date in parentheses.
                                regex = new System.Text.RegularExpressions.Regex("(Implementation-Version:)\\s?(?<ver>((\\S*)*))", regOptions);
                                match = regex.Match(manifest);
                                if (match != null)
                                {
                                    version = match.Groups["ver"].ToString().Trim();
                                    if (version.Length == 0)
                                        version = "unknown version";
                                    version = version + " (" + fi.CreationTime.ToShortDateString() + ")";
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // ignore exceptions
                }
            }
        }
    }
}
