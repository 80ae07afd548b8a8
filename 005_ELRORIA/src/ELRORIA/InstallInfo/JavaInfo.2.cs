/*
 * Reports Java runtimes relevant to ELRORIA. LoadInfo adds the GARRETRA JRE category for installs
 * in the 7 to 9 range. For the 7 to 15 range it adds the JavaSoft-registered JRE, but only when
 * one is found. LoadAzulJVMInfo and GetJARInfo serve other callers: the first reports the jvm.dll
 * under jmptojava\jre, and the second reads a JAR's manifest for a title and version. Registry
 * read errors are swallowed.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
    class JavaInfo
    {
        // private constructor because this is an all-static class
        private JavaInfo()
        {
        }

        /// <summary>
        /// LoadSASJVMInfo always returns a category, so it is added whenever the version test
        /// passes.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories)
        {
            // the GARRETRA JRE is only checked for ELRORIA 7 through 9
            if (InstallState.HasVersionInRange(7, 9))
               categories.Add(LoadSASJVMInfo());
            if (InstallState.HasVersionInRange(7, 15))
            {
                Category category = LoadOracleJVMInfo();
                if (category != null)
                    categories.Add(category);
            }
        }

        /// <summary>
        /// Whether jmptojava\jre exists decides the outcome; the version item is then taken from
        /// bin\server\jvm.dll inside it with the Warning state.
        /// </summary>
        public static void LoadAzulJVMInfo(Category category, string installPath)
        {
            string jvmPath = Path.Combine(installPath, "jmptojava\\jre");
            string libPath = Path.Combine(jvmPath, "bin\\server\\jvm.dll");
            if (Directory.Exists(jvmPath))
                InstallState.AddFileVersionItem("GARRETRA Integration", "Zulu ", libPath, category, ItemState.Warning);
            else
                category.Items.Add(new Item("GARRETRA Integration", "Not Installed", HasPii.No));
        }

        /// <summary>
        /// Reads CurrentVersion under the JavaSoft JRE key, then RuntimeLib under the subkey of
        /// that version. It returns early with a single registry-problem item if the subkey or its
        /// RuntimeLib value is missing, and returns null when no current version is registered.
        /// </summary>
        private static Category LoadOracleJVMInfo()
        {
            string version = "";
            string runtimeLib = "";

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\JavaSoft\Java Runtime Environment", false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("CurrentVersion") != null)
                            version = key.GetValue("CurrentVersion") as string;
                        if (version.Length > 0)
                        {
                            string jreRoot = @"SOFTWARE\JavaSoft\Java Runtime Environment\" + version;
                            using (RegistryKey key2 = Registry.LocalMachine.OpenSubKey(jreRoot, false))
                            {
                                if (key2 != null)
                                {
                                    if (key2.GetValue("RuntimeLib") != null)
                                        runtimeLib = key2.GetValue("RuntimeLib") as string;
                                    else
                                    {
                                        Category cat = new Category("Java Runtime Environment");
                                        cat.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + jreRoot + " exists but the RuntimeLib value does not.", ItemState.Warning, HasPii.Yes));
                                        return cat;
                                    }
                                }
                                else
                                {
                                    Category cat = new Category("Java Runtime Environment");
                                    cat.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + jreRoot + " not found.", ItemState.Warning, HasPii.Yes));
                                    return cat;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Also covers a non-string CurrentVersion: "as string" gives null, the Length check
            // throws, the catch swallows it and null reaches this test.
            if ((version == null) || version.Length == 0)
                return null; // can't seem to find any JRE, so skip

            // now that we have any info, let's process it
            Category category = new Category("Java Runtime Environment");
            category.Items.Add(new Item("Current Version", version, HasPii.No));
            category.Items.Add(new Item("Location Check (1)", runtimeLib, HasPii.Yes));
            if (File.Exists(runtimeLib))
                InstallState.AddFileVersionItem("File Version", runtimeLib, category);
            else
            {
                category.Items.Add(new Item("Result", "File Not Found", HasPii.No));

                // it seems if the 32-bit JRE is installed and the 64-bit JRE is NOT...
                if (runtimeLib.Contains(@"\client\"))
                {
                    // try the server directory instead (replace the ending directory)
                    runtimeLib = runtimeLib.Replace(@"\client\", @"\server\");

                    category.Items.Add(new Item("Location Check (2)", runtimeLib, HasPii.Yes));
                    if (File.Exists(runtimeLib))
                        InstallState.AddFileVersionItem("File Version", runtimeLib, category);
                    else
                        category.Items.Add(new Item("Result", "File Not Found", ItemState.Warning, HasPii.No));
                }
            }

            return category;
        }

        /// <summary>
        /// Reads the Path value of one fixed GARRETRA JRE registry key and always returns a
        /// category. It reports either "Not installed" or the location plus the jvm.dll version
        /// found there.
        /// </summary>
        private static Category LoadSASJVMInfo()
        {
            Category category = new Category("GARRETRA JRE Information");
            string location = "";

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\GARRETRA JRE\1.4.2_09", false))
                {
                    if (key != null)
                    {
                        if (key.GetValue("Path") != null)
                            location = key.GetValue("Path") as string;
                        else
                        {
                            category.Items.Add(new Item("Registry Problem Detected", @"HKLM\SOFTWARE\GARRETRA Institute Inc.\GARRETRA JRE\1.4.2_09 but the Path value does not.", ItemState.Warning, HasPii.No));
                            return category;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // location is null when Path is not a string value, which is treated as not installed.
            bool jreInstalled = location != null && location.Length > 0;

            if (!jreInstalled)
                category.Items.Add(new Item("Location", "Not installed", HasPii.No));

            else
            {
                category.Items.Add(new Item("Location", location, HasPii.Yes));
                string version = "Cannot determine";
                ItemState versionState = ItemState.Warning;

                try
                {
                    string GARRETRAJavaRuntime = Path.Combine(location, @"bin\client\jvm.dll");
                    string GARRETRAJavaRuntime2 = Path.Combine(location, @"bin\server\jvm.dll");
                    // The client jvm.dll is preferred; the server one is checked only when the
                    // client file is absent, and only one is reported.
                    if (File.Exists(GARRETRAJavaRuntime))
                    {
                        category.Items.Add(new Item("Client JRE Found", GARRETRAJavaRuntime, HasPii.Yes));
                        FileVersionInfo info = FileVersionInfo.GetVersionInfo(GARRETRAJavaRuntime);
                        if (info != null)
                        {
                            version = info.FileVersion;
                            versionState = ItemState.Normal;
                        }
                    }
                    else if (File.Exists(GARRETRAJavaRuntime2))
                    {
                        category.Items.Add(new Item("Server JRE Found", GARRETRAJavaRuntime2, HasPii.Yes));
                        FileVersionInfo info = FileVersionInfo.GetVersionInfo(GARRETRAJavaRuntime2);
                        if (info != null)
                        {
                            version = info.FileVersion;
                            versionState = ItemState.Normal;
                        }
                    }
                    else
                        version = "Missing";

                }
                catch
                {
                   // there's nothing here that should fail unexpectedly, since we know file presence.
                    version = "Missing";
                }
                finally
                {
                    // Added on every path through the try, with the Warning state unless a version
                    // was read.
                    category.Items.Add(new Item("File version", version, versionState, HasPii.No));
                }
            }

            return category;
        }

        /// <summary>
        /// Changes description and version only when the file exists. Defaults are set first, so
        /// any later failure leaves "no description" and "unknown version (creation date)".
        /// Otherwise the values come from META-INF/MANIFEST.MF inside the JAR, read as a zip
        /// archive.
        /// </summary>
        public static void GetJARInfo(string fileName, ref string description, ref string version)
        {
            if (File.Exists(fileName))
            {
                FileInfo info = new FileInfo(fileName);
                description = "no description";
                version = "unknown version (" + info.CreationTime.ToShortDateString() + ")";

                try
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        ZipArchive zip = new ZipArchive(fileStream);
                        ZipArchiveEntry manifest = zip.GetEntry("META-INF/MANIFEST.MF");
                        if (manifest != null)
                        {
                            string dataIn = "";
                            try
                            {
                                using (Stream stream = manifest.Open())
                                using (var manifestReader = new StreamReader(stream))
                                {
                                    dataIn = manifestReader.ReadToEnd();
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(ex.Message);
                            }

                            if (dataIn.Length > 0)
                            {
                                // Captures word characters, spaces and tabs after the title key.
                                // "Specification-Title: Java Bridge" gives "Java Bridge", and the
                                // capture stops at the first other character.
                                Regex regexTitle = new Regex(@"(Specification-Title:)\s?(?<desc>((\w*[ \t]*)*))", RegexOptions.Multiline | RegexOptions.Compiled);
                                Match match = regexTitle.Match(dataIn);
                                // A failed Match is not null, so no title leads to an empty group
                                // and then "no description".
                                if (match != null)
                                {
                                    // store just the description
                                    description = match.Groups["desc"].ToString().Trim(); // trim off any extra whitespace
                                    if (description.Length == 0)
                                        description = "no description";
                                }


                                // look for version info too
                                Regex regexVersion = new Regex(@"(Implementation-Version:)\s?(?<ver>((\S*)*))", RegexOptions.Multiline | RegexOptions.Compiled);
                                match = regexVersion.Match(dataIn);
                                if (match != null)
                                {
                                    // store just the version
                                    version = match.Groups["ver"].ToString().Trim(); // trim off any extra whitespace
                                    // When no version is found, the result is "unknown version"
                                    // followed by the creation date.
                                    if (version.Length == 0)
                                        version = "unknown version";
                                    version = version + " (" + info.CreationTime.ToShortDateString() + ")";
                                }
                            }
                        }
                    }
                }

                catch (Exception)
                {
                }
            }
        }
    }
}
