/*
 * Holds one machine report as an ordered list of categories, either gathered live or read back
 * from a saved XML benchmark. LoadFromThisMachine runs InitStateFromThisMachine, which calls each
 * info loader in a fixed order, prepends a checker-version category and then masks personal
 * strings. SaveToFile writes the categories as XML, and LoadFromBenchmarkFile rebuilds them
 * through Item.LoadFromXml. The static helpers for file versions, file searches and executable
 * format are shared by the per-release loaders. The static bitness flags steer which registry
 * branch those loaders read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Web;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Collections.ObjectModel;
using Microsoft.VisualBasic;

namespace GARRETRA.ELRORIA.InstallInfo
{
    /// <summary>
    /// Represents the installed state of ELRORIA on a specific machine.
    /// </summary>
    class InstallState
    {
        /// <summary>
        /// If this state describes a benchmark, the value is retrieved from this InstallState.xml file
        /// </summary>
        internal string StateFile { get; set; }
        /// <summary>
        /// Static flags for the checker's own build. On a 64-bit OS, Is32BitExe selects the
        /// Wow6432Node registry branches, and it also sets the bitness label in reports and saved
        /// files.
        /// </summary>
        internal static bool Is64BitExe = true;
        internal static bool Is32BitExe = false;
        internal bool AdvancedOutput { get; set; }

        /// <summary>
        /// The order of this collection is the report order; later steps either append or insert at
        /// index 0.
        /// </summary>
        internal Collection<Category> Categories { get; } = new Collection<Category>();

        /// <summary>
        /// advancedOutput is forwarded to the loaders that add extra categories in advanced mode;
        /// StateFile stays empty for a live report.
        /// </summary>
        internal InstallState(bool advancedOutput)
        {
            this.StateFile = "";
            this.AdvancedOutput = advancedOutput;
        }

        /// <summary>
        /// Each loader appends its own categories, so the call order here fixes their order in the
        /// report; the numbered release loaders run from 16 down to 04.
        /// </summary>
        internal void InitStateFromThisMachine()
        {
            OSInfo.LoadInfo(this.Categories, this.AdvancedOutput);
            UserInfo.LoadInfo(this.Categories);
            VideoInfo.LoadInfo(this.Categories);
            InstallState.LoadELRORIAFileAssociations(this.Categories);
            InstallState.LoadELRORIAInstallerEvidence(this.Categories);

            // Load each version of ELRORIA that is installed.
            ELRORIASubInstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA16InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA15InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA14InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA13InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA12InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA11InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA10InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA09InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA08InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA07InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA06InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA05InstallState.LoadInfo(this.Categories, this.AdvancedOutput);
            ELRORIA04InstallState.LoadInfo(this.Categories, this.AdvancedOutput);

            // General DLLs

            VCRedistChecker.LoadInfo(this.Categories);
            OLEInfo.LoadInfo(this.Categories);
            ODBCInfo.LoadInfo(this.Categories);

            JavaInfo.LoadInfo(this.Categories);
            GARRETRAInfo.LoadInfo(this.Categories);
            RChecker.LoadInfo(this.Categories);
            PythonChecker.LoadInfo(this.Categories);

            // Finally, prepend some information about the install checker.
            Category checkerInfoCategory = new Category("Install Checker");
            // The checker category is built last but inserted at index 0 so that it leads the
            // report.
            checkerInfoCategory.Items.Add(new Item("Version", InstallCheckerVersion + " " + (Is32BitExe ? "(32-bit)" : "(64-bit)")));
            Categories.Insert(0, checkerInfoCategory);

            // Masking runs after every category, including the inserted one, has been added.
            RemovePersonalInfo();
        }

        /// <summary>
        /// Replaces the profile path, user ID, user name and machine name in every item value with
        /// placeholders; item names are left as they are. Matching ignores case
        /// (CompareMethod.Text) and replaces all occurrences (start 1, count -1). The profile path
        /// goes first, so the profile path followed by \AppData\Local becomes "&lt;user profile
        /// path&gt;\AppData\Local" before the user name inside it could be replaced on its own.
        /// </summary>
        internal void RemovePersonalInfo()
        {
            foreach (Category cat in Categories) {
                foreach (Item item in cat.Items) {
                    item.Value = Strings.Replace(item.Value, OSInfo.UserProfilePath, "<user profile path>", 1, -1, CompareMethod.Text);
                    item.Value = Strings.Replace(item.Value, UserInfo.UserID, "<userid>", 1, -1, CompareMethod.Text);
                    item.Value = Strings.Replace(item.Value, UserInfo.UserName, "<username>", 1, -1, CompareMethod.Text);
                    item.Value = Strings.Replace(item.Value, OSInfo.MachineName, "<machine>", 1, -1, CompareMethod.Text);
                }
            }
        }

        internal static string InstallCheckerVersion
        {
            get {
                AssemblyName asmName = Assembly.GetExecutingAssembly().GetName(false);
                return String.Format("v{0}.{1}.{2}", asmName.Version.Major, asmName.Version.Minor, asmName.Version.Build);
            }
        }

        /// <summary>
        /// Returns the first category whose name matches exactly and case-sensitively, or null.
        /// </summary>
        internal Category FindCategory(string catName)
        {
            foreach (Category cat in this.Categories) {
                if (cat.Name.Equals(catName))
                    return cat;
            }
            return null;
        }

        /// <summary>
        /// Item names match case-insensitively through ToLower. An unknown category or item yields
        /// the string "not found" instead of null, so callers always receive a string.
        /// </summary>
        internal string FindItemValue(string categoryName, string itemName)
        {
            Category cat = this.FindCategory(categoryName);
            if (cat != null) {
                foreach (Item item in cat.Items) {
                    if (item.Name.ToLower().Equals(itemName.ToLower()))
                        return item.Value;
                }
            }
            return "not found";
        }

        /// <summary>
        /// Lists only the files directly in path, because GetFiles without a search option does not
        /// recurse. Executables, DLLs and OCX files come first, each with its version. JAR and ZIP
        /// files follow, with the version from GetJARInfo in the item name and its extra text as
        /// the value. A missing directory gives a single "Does not exist" item.
        /// </summary>
        internal static Category GetFileInfoForDirectory(string categoryName, string path)
        {

            Category cat = new Category(categoryName);

            if (Directory.Exists(path)) {

                string[] fileTypes = { "*.exe", "*.dll", "*.ocx" };

                foreach (string type in fileTypes) {
                    foreach (string fileName in Directory.GetFiles(path, type)) {
                        string fileVersion;
                        var fi = new FileInfo(fileName);
                        var vi = FileVersionInfo.GetVersionInfo(fileName);
                        if (vi != null) {
                            if ((vi.FileVersion == null) || (vi.FileVersion.Length == 0)) {
                                if (vi.FileMajorPart > 0) {
                                    fileVersion = String.Format("{0}.{1}.{2}.{3}", vi.FileMajorPart, vi.FileMinorPart, vi.FileBuildPart, vi.FilePrivatePart);
                                } else fileVersion = "no version info";
                            } else fileVersion = vi.FileVersion;
                        } else
                            fileVersion = "no version info";

                        cat.Items.Add(new Item(fi.Name, fileVersion));
                    }
                }

                foreach (var jarFile in Directory.GetFiles(path, "*.jar")) {
                    string version = "";
                    string extra = "";
                    JavaInfo.GetJARInfo(jarFile, ref version, ref extra);
                    cat.Items.Add(new Item(new FileInfo(jarFile).Name + " (" + version + ")", extra));
                }

                foreach (var zipFile in Directory.GetFiles(path, "*.zip")) {
                    string version = "";
                    string extra = "";
                    JavaInfo.GetJARInfo(zipFile, ref version, ref extra);
                    cat.Items.Add(new Item(new FileInfo(zipFile).Name + " (" + version + ")", extra));
                }
            } else {
                cat.Items.Add(new Item("Directory", "Does not exist"));
            }
            return cat;
        }

        /// <summary>
        /// Adds one item for each file directly in rootDir that matches the wildcard pattern; a
        /// missing folder adds nothing.
        /// </summary>
        internal static void SearchForSpecificFile(Category category, string rootDir,
            string itemDescription, string fileName)
        {
            if (Directory.Exists(rootDir)) {
                var files = Directory.GetFiles(rootDir, fileName);
                if (files.Length > 0) {
                    foreach (string file in files)
                        category.Items.Add(new Item(itemDescription, file));
                }
            }
        }

        /// <summary>
        /// Like SearchForSpecificFile but recursive and depth-first: a folder's own matches are
        /// added before those of its subfolders. Exceptions from unreadable folders are not caught
        /// here and reach the caller.
        /// </summary>
        internal static void DeepSearchForSpecificFile(Category category, string rootDir,
    string itemDescription, string fileName)
        {
            if (Directory.Exists(rootDir)) {
                var files = Directory.GetFiles(rootDir, fileName);
                if (files.Length > 0) {
                    foreach (string file in files)
                        category.Items.Add(new Item(itemDescription, file));
                }

                foreach (string dir in Directory.GetDirectories(rootDir))
                    DeepSearchForSpecificFile(category, dir, itemDescription, fileName);
            }
        }

        /// <summary>
        /// For each listed extension, reads the handler ID from the extension's default value under
        /// HKCR and reports that handler's shell open command. Only handlers in handledExts are
        /// then checked for a DDE application value, which is flagged when present and not exactly
        /// "ELRORIA". An extension with no HKCR key is reported as "File type not defined".
        /// </summary>
        internal static void LoadELRORIAFileAssociations(Collection<Category> categories)
        {
            Category cat = new Category("ELRORIA File Associations");

            string[] fileExts = { ".elroria", ".jsl", ".jrn", ".jrp", ".jmpprj", ".jmpmenu", ".jmpaddin", ".jmpaddindef" , ".pdf"};
            string[] handledExts = { "ELRORIA.DOCUMENT", "JSLFILE", "JMPJOURNAL", "JMPREPORT", "JMPPROJECT", "JMPADDIN", "JMPADDINDEF" };

            foreach (string fileExt in fileExts) {
                using (var regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(fileExt, false)) {
                    if (regKey != null) {
                        string handlerID = regKey.GetValue("") as string;
                        // A key without a default string value skips both the command check and
                        // the DDE check for that extension.
                        if (handlerID == null) {
                            cat.Items.Add(new Item(fileExt, "No default handler defined"));
                            continue;
                        }
                        string openCmd = handlerID + "\\shell\\open\\command";
                        using (var openKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(openCmd, false)) {
                            if (openKey != null) {
                                string cmdVal = openKey.GetValue("") as string;
                                if ((cmdVal == null) || (cmdVal.Length == 0))
                                    cmdVal = "No Open Command Defined";
                                cat.Items.Add(new Item(fileExt + " (" + handlerID + ")", cmdVal));
                            } else {
                                cat.Items.Add(new Item(fileExt + " (" + handlerID + ")", "No open command defined"));
                            }
                        }
                        bool handled = false;
                        foreach (string handledExt in handledExts) {
                            // The handler ID is upper-cased before the comparison, so the match
                            // ignores case; for example, "jslFile" matches JSLFILE.
                            if (handledExt.Equals(handlerID.ToUpperInvariant())) {
                                handled = true;
                                break;
                            }
                        }

                        if (!handled)
                            continue;

                        string ddeApp = handlerID + "\\shell\\open\\ddeexec\\application";
                        using (var ddeAppKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ddeApp, false)) {
                            if (ddeAppKey != null) {
                                string ddeAppVal = ddeAppKey.GetValue("") as string;
                                // An empty or absent DDE application value is not reported, and
                                // the comparison with "ELRORIA" is case-sensitive.
                                if (!String.IsNullOrEmpty(ddeAppVal) && !ddeAppVal.Equals(@"ELRORIA"))
                                    cat.Items.Add(new Item("File Association Problem Detected", "HKCR\\" + ddeApp + " has a default value of \"" + ddeAppVal + "\". This value should be \"ELRORIA\"", ItemState.Warning));
                            }

                        }

                    } else {
                        cat.Items.Add(new Item(fileExt, "File type not defined"));
                    }
                }
            }

            categories.Add(cat);
        }

        /// <summary>
        /// Checks each known installer GUID against two traces: a folder of that name under the x86
        /// Program Files installer-information folder, and an uninstall registry subkey of the same
        /// name. isKeysNoInfo collects only the folders that exist but lack setup.ilg.
        /// </summary>
        private static void LoadELRORIAInstallerEvidence(Collection<Category> categories)
        {
            var isDirs = new List<ISGuidAndDescr>();
            var isKeys = new List<ISGuidAndDescr>();
            var isKeysNoInfo = new List<ISGuidAndDescr>();

            String isInstallDir = Path.Combine(OSInfo.ProgramFilesx86(), "InstallShield Installation Information");

            foreach (ISGuidAndDescr idAndDescr in InstallShieldGuids.All) {
                string guidDir = Path.Combine(isInstallDir, idAndDescr.GUID);
                if (Directory.Exists(guidDir)) {
                    isDirs.Add(idAndDescr);
                    string ilgPath = Path.Combine(guidDir, "setup.ilg");
                    if (!File.Exists(ilgPath))
                        isKeysNoInfo.Add(idAndDescr);
                }
            }

            // On a 64-bit OS the Wow6432Node uninstall branch is read, whatever the checker's own
            // bitness.
            string uninstallPath = OSInfo.Is64BitOS
                ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
                : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            using (var localMachKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallPath, false)) {
                if (localMachKey != null) {
                    string[] subKeyNames;
                    try {
                        // If the subkey names cannot be read, an "ELRORIA Installers" category
                        // holding only the error is added and the method returns, so the normal
                        // category is never built.
                        subKeyNames = localMachKey.GetSubKeyNames();
                    } catch (Exception e) {
                        Category bad = new Category("ELRORIA Installers");
                        bad.Items.Add(new Item("Install Checker encountered a problem reading installer information:\n", e.ToString(), ItemState.Error));
                        categories.Add(bad);
                        return;
                    }
                    foreach (ISGuidAndDescr idAndDescr in InstallShieldGuids.All) {
                        foreach (string subKeyName in subKeyNames) {
                            // Subkey names are compared with the GUIDs using case-sensitive
                            // Equals.
                            if (idAndDescr.GUID.Equals(subKeyName))
                                isKeys.Add(idAndDescr);
                        }
                    }
                }
            }

            Category cat = new Category("ELRORIA Installers");

            // Files
            if (isDirs.Count == 0) {
                cat.Items.Add(new Item("File System", "None found in " + isInstallDir));
            } else {
                cat.Items.Add(new Item("File System Location", isInstallDir));
            }

            // Registry
            if (isKeys.Count == 0) {
                cat.Items.Add(new Item("Registry Location", @"None found in HKLM\" + uninstallPath));
            } else {
                cat.Items.Add(new Item("Registry Location", @"HKLM\" + uninstallPath));
            }

            // Each GUID folder gets one item. Only the case with both a registry key and setup.ilg
            // is Normal; the other three cases are Warnings that name what is missing.
            foreach (var idAndDescr in isDirs) {
                bool hasKey = isKeys.Contains(idAndDescr);
                bool hasSetupIlg = !isKeysNoInfo.Contains(idAndDescr);

                if (hasKey) {
                    if (hasSetupIlg) {
                        cat.Items.Add(new Item(idAndDescr.GUID, idAndDescr.Description));
                    } else {
                        string desc = idAndDescr.Description + Environment.NewLine + ". File System: SETUP.ILG Missing, Registry: Found";
                        cat.Items.Add(new Item(idAndDescr.GUID, desc, ItemState.Warning));
                    }
                } else {
                    if (hasSetupIlg) {
                        string desc = idAndDescr.Description + Environment.NewLine + ". File System: Found, Registry: Missing";
                        cat.Items.Add(new Item(idAndDescr.GUID, desc, ItemState.Warning));
                    } else {
                        string desc = idAndDescr.Description + Environment.NewLine + ". File System: SETUP.ILG Missing, Registry: Missing";
                        cat.Items.Add(new Item(idAndDescr.GUID, desc, ItemState.Warning));
                    }
                }
            }

            // Registry keys with no matching folder are reported last, also as Warnings.
            foreach (var idAndDescr in isKeys) {
                if (!isDirs.Contains(idAndDescr)) {
                    string desc = idAndDescr.Description + Environment.NewLine + "File System: Missing, Registry: Found";
                    cat.Items.Add(new Item(idAndDescr.GUID, desc, ItemState.Warning));
                }
            }

            categories.Add(cat);
        }

        /// <summary>
        /// Depth-first check that stops at the first file found; a missing path, or a tree holding
        /// only empty folders, returns false.
        /// </summary>
        internal static bool AnyFilesUnderDirectory(string path)
        {
            if (!Directory.Exists(path))
                return false;

            string[] files = Directory.GetFiles(path);

            if (files.Length > 0)
                return true;

            foreach (string dir in Directory.GetDirectories(path)) {
                if (AnyFilesUnderDirectory(dir))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Adds an "EXE Format" item only on a 64-bit OS. I386 is shown as "32-bit"; any other
        /// machine type is shown by its enum name, or by its number if undefined, as the "G" format
        /// gives. Any exception, for example from ExaminePE, leaves the category without the item.
        /// </summary>
        internal static void AddExeArchitecture(string elroriaExePath, Category category)
        {
            if (OSInfo.Is64BitOS) {
                try {
                    NativeMethods.MachineType machineType = GetExeArchitecture.ExaminePE(elroriaExePath);
                    string value = "";
                    if (machineType == NativeMethods.MachineType.I386)
                        value = "32-bit";
                    else
                        value = Enum.Format(typeof(NativeMethods.MachineType), machineType, "G");
                    category.Items.Add(new Item("EXE Format", value));
                } catch (Exception) {  // Ignore, can get if dll not present
                }
            }
        }

        /// <summary>
        /// Shorthand with no value prefix and with Warning as the state for a missing file.
        /// </summary>
        internal static void AddFileVersionItem(string label, string filename, Category category)
        {
            InstallState.AddFileVersionItem(label, string.Empty, filename, category, ItemState.Warning);
        }
        internal static void AddFileVersionItem(string label, string filename_prefix_label, string filename, Category category, ItemState missingState)
        {
            string value = "cannot determine";
            ItemState itemState = ItemState.Normal;

            try {
                if (System.IO.File.Exists(filename)) {
                    System.Diagnostics.FileVersionInfo fvi
                        = System.Diagnostics.FileVersionInfo.GetVersionInfo(filename);
                    if (fvi != null)
                        value = fvi.FileVersion;
                } else {
                    value = "Missing";
                    itemState = missingState;
                }
            } catch {
                value = "Missing";
                itemState = missingState;
            } finally {
                string prefix = String.Empty;
                if (!String.IsNullOrWhiteSpace(filename_prefix_label))
                    prefix = filename_prefix_label + " ";

                category.Items.Add(new Item(label, prefix + value, itemState));
            }
        }
        /// <summary>
        /// Deserialize the install state file to an InstallState.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>Non-null if read successful.</returns>
        internal static InstallState LoadFromBenchmarkFile(string fileName)
        {
            InstallState state = null;

            FileStream fst = null;

            // If the FileStream constructor throws, fst is still null and only the trace line
            // runs; if the reader constructor throws, the finally block disposes the stream.
            try {
                fst = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                using (XmlTextReader r = new XmlTextReader(fst)) {
                    // Once the reader owns the stream, fst is cleared, so the finally block does
                    // not dispose the stream a second time after the using block has closed the
                    // reader.
                    fst = null;
                    // DTDs are skipped and no external resources are resolved while reading.
                    r.DtdProcessing = DtdProcessing.Ignore;
                    r.XmlResolver = null;

                    state = new InstallState(false) { StateFile = fileName };

                    Category cat = null;
                    // Reads a flat stream of elements, and element names match in any case. Each
                    // category element closes the previous category and starts a new one, and item
                    // elements attach to the current category. Item elements before the first
                    // category are ignored. The last category is added after the loop because no
                    // later element closes it.
                    while (r.Read()) {
                        if ((r.NodeType == XmlNodeType.Element) && (!r.Name.ToLower().Equals("categories"))) {
                            if (r.Name.ToLower().Equals("category")) {
                                if (cat != null)
                                    state.Categories.Add(cat);
                                cat = new Category(r.GetAttribute("name"));
                            } else if ((r.Name.ToLower().Equals("item")) && (cat != null)) {
                                Item item = Item.LoadFromXml(r);
                                if (item != null)
                                    cat.Items.Add(item);
                            }
                        }
                    }

                    if (cat != null)
                        state.Categories.Add(cat);
                }
            } catch (Exception ex) {
                Trace.WriteLine("Could not read benchmark:  " + ex.Message + " " + ex.StackTrace, "InstallCheckerForm");
            } finally {
                if (fst != null)
                    fst.Dispose();
            }

            // After a parse error the state is still returned, with the categories completed so
            // far. Null comes back only when the failure happens before the state object is
            // created, for example when the file cannot be opened.
            return state;
        }

        internal static InstallState LoadFromThisMachine(bool advancedOutput)
        {
            // The guts of the installed state will be in categories.

            InstallState installState = new InstallState(advancedOutput);
            // An exception from any loader stops the gathering. The categories added so far are
            // kept, and an "Error" category with the exception text is appended after them.
            try {
                installState.InitStateFromThisMachine();
            } catch (Exception ex) {
                Category category = new Category("Error");
                installState.Categories.Add(category);
                category.Items.Add(new Item("Error Creating Report", ex.ToString(), ItemState.Error));
            }
            return installState;
        }

        /// <summary>
        /// Writes a header comment with the checker version, bitness and local time, then writes
        /// the categories' XML raw, so the writer does not escape it; a null encoding makes
        /// XmlTextWriter use UTF-8. Returns true only when the flush completes; any failure is
        /// traced and returns false.
        /// </summary>
        internal static bool SaveToFile(InstallState installState, string fileName)
        {
            bool success = false;

            try {
                using (XmlTextWriter writer = new XmlTextWriter(fileName, null)) {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;

                    writer.WriteComment(String.Format("ELRORIA Install Checker {0} {1} output : {2}",
                        InstallCheckerVersion,
                        Is32BitExe ? "(32-bit)" : "(64-bit)",
                        DateTime.Now.ToString()));

                    writer.WriteRaw(installState.Categories.ToXml());

                    writer.Flush();
                    success = true;
                }
            } catch (Exception ex) {
                Trace.WriteLine("Failed to serialize install report:  " + ex.Message + " " + ex.StackTrace, "InstallCheckerForm");
            }

            return success;
        }
    }
}
