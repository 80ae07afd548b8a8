using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Text;
using Microsoft.Win32;


namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Instance state is the category list plus two flags. The code that reads or writes the
    /// machine is static, so per-version loaders such as ELRORIA10InstallState can call helpers
    /// like AddFileVersionItem, DeepSearchForSpecificFile and AnyFilesUnderDirectory without an
    /// instance. Categories appear in a report in the order they were added.
    /// </summary>
    class InstallState
    {
        internal static bool Is64BitExe = true;

        /// <summary>
        /// Read by SaveToFile to label the header comment as 32-bit or 64-bit.
        /// ELRORIA10InstallState combines it with OSInfo.Is64BitOS to decide whether to read the
        /// Wow6432Node registry branch.
        /// </summary>
        internal static bool Is32BitExe = false;

        /// <summary>
        /// Empty for a report built from this machine. LoadFromBenchmarkFile sets it to the path
        /// the report was read from.
        /// </summary>
        internal string StateFile
        {
            get;
            set;
        }

        /// <summary>
        /// Passed through to the OS and per-version loaders. In ELRORIA10InstallState.LoadInfo it
        /// adds three extra ElroriaToJava categories when an install directory was found.
        /// </summary>
        internal bool AdvancedOutput
        {
            get;
            set;
        }

        /// <summary>
        /// Only the reference is read-only. The loaders, the benchmark reader and the error path in
        /// LoadFromThisMachine all add to this same collection.
        /// </summary>
        internal Collection<Category> Categories { get; } = new Collection<Category>();

        /// <summary>
        /// StateFile starts empty here. A benchmark load assigns the path afterwards, so an empty
        /// value marks a live scan.
        /// </summary>
        internal InstallState(bool advancedOutput)
        {
            this.StateFile = "";
            this.AdvancedOutput = advancedOutput;
        }

        /// <summary>
        /// Each loader appends to Categories, so the report order is the call order below.
        /// InstalledVersions is assigned before the version loaders run, so any HasVersion check
        /// made from that point on sees this machine's InstallShield findings. An exception from
        /// any loader stops the sequence and is handled by LoadFromThisMachine; the categories
        /// already added remain.
        /// </summary>
        internal void InitStateFromThisMachine()
        {
            // Load the operating system info
            OSInfo.LoadInfo(Categories, this.AdvancedOutput);

            // Load the user info
            UserInfo.LoadInfo(Categories);

            // Load the video info
            VideoInfo.LoadInfo(Categories);

            // Load ELRORIA File type associations
            LoadELRORIAFileAssociations(Categories);

            // Load ELRORIA URL protocol handlers
            LoadELRORIAProtocolHandlers(Categories);

            // Load the installShield installer evidence
            InstalledVersions = LoadELRORIAInstallerEvidence(Categories);

            // Load the latest ELRORIA install states
            ELRORIASubInstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA19InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA18InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA17InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA16InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA15InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA14InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA13InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA12InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA11InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA10InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA09InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA08InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA07InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA06InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA05InstallState.LoadInfo(Categories, this.AdvancedOutput);
            ELRORIA04InstallState.LoadInfo(Categories, this.AdvancedOutput);

            // Load the common misc data sources checkers
            ExcelChecker.LoadInfo(Categories);
            VCRedistChecker.LoadInfo(Categories);
            ODBCInfo.LoadInfo(Categories);
            JavaInfo.LoadInfo(Categories);
            OLEInfo.LoadInfo(Categories);
            GARRETRAInfo.LoadInfo(Categories);

            // Load ELRORIA integration discovery related info
            RChecker.LoadInfo(Categories);
            PythonChecker.LoadInfo(Categories);


            // Extra info about install checker
            Category category = new Category("Install Checker");
            category.Items.Add(new Item("Version", InstallCheckerVersion ?? "", HasPii.No));
            Categories.Add(category);

            // Runs last so that masking reaches every category above, including the Install
            // Checker category added just before.
            RemovePersonalInfo();
        }

        /// <summary>
        /// Only items whose Pii is not HasPii.No are changed. In those items, every occurrence of
        /// each of the four machine or user strings in Value is replaced. Name, NameExtra and
        /// ValueExtra are left as they are.
        /// </summary>
        internal void RemovePersonalInfo()
        {
            foreach (Category cat in this.Categories)
            {
                foreach (Item item in cat.Items)
                {
                    if (item.Pii != HasPii.No)
                    {
                        // Strings.Replace is called with start 1 and count -1, so all occurrences
                        // are replaced, and CompareMethod.Text makes the match case-insensitive.
                        // The profile path is replaced before the user ID and name. A value such
                        // as C:\Users\abc\data.per therefore becomes <user profile path>\data.per
                        // as a whole, before any shorter strings inside it are looked for.
                        item.Value = Microsoft.VisualBasic.Strings.Replace(item.Value, OSInfo.UserProfilePath, "<user profile path>", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                        item.Value = Microsoft.VisualBasic.Strings.Replace(item.Value, UserInfo.UserID, "<userid>", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                        item.Value = Microsoft.VisualBasic.Strings.Replace(item.Value, UserInfo.UserName, "<username>", 1, -1, Microsoft.VisualBasic.CompareMethod.Text);
                        // Don't display machine name:
                        item.Value = Microsoft.VisualBasic.Strings.Replace(item.Value, OSInfo.MachineName, "<machine>", 1, -1, Microsoft.VisualBasic.CompareMethod.Text); // Don't expose machine names.
                    }
                }
            }
        }

        internal static string InstallCheckerVersion
        {
            get
            {
                AssemblyName name = System.Reflection.Assembly.GetExecutingAssembly().GetName(false);
                return String.Format("v{0}.{1}.{2}", name.Version.Major, name.Version.Minor, name.Version.Build);
            }
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive name match. Returns the first category with
        /// that name, or null when none matches.
        /// </summary>
        internal Category FindCategory(string catName)
        {
            foreach (Category category in this.Categories)
            {
                if (category.Name.Equals(catName))
                {
                    return category;
                }
            }
            return null;
        }

        /// <summary>
        /// The category lookup is case-sensitive through FindCategory, but the item name is matched
        /// case-insensitively by lower-casing both sides, and the first matching item wins. The
        /// same string "not found" is returned whether the category or the item is missing.
        /// </summary>
        internal string FindItemValue(string categoryName, string itemName)
        {
            Category cat = FindCategory(categoryName);
            if (cat != null)
            {
                foreach (Item item in cat.Items)
                {
                    if (item.Name.ToLower().Equals(itemName.ToLower()))
                    {
                        return item.Value;
                    }
                }
            }
            return "not found";
        }

        /// <summary>
        /// Lists only the top level of path, because Directory.GetFiles without a search option
        /// does not recurse. Executables and libraries come first with their file version, then jar
        /// and zip archives with vendor and version from JavaInfo.GetJARInfo. Every file item is
        /// flagged HasPii.Yes. A missing directory yields a category with a single Directory item
        /// rather than an empty category.
        /// </summary>
        internal static Category GetFileInfoForDirectory(string categoryName, string path)
        {
            Category category = new Category(categoryName);

            if (Directory.Exists(path))
            {
                // exe, dll, ocx
                string[] searchPatterns = { "*.exe", "*.dll", "*.ocx" };
                foreach (string searchPattern in searchPatterns)
                {
                    string[] files = Directory.GetFiles(path, searchPattern);
                    foreach (string file in files)
                    {
                        FileInfo fileInfo = new FileInfo(file);

                        string version;
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
                        if (versionInfo != null
                        && (versionInfo.FileVersion == null || versionInfo.FileVersion.Length == 0))
                        {
                            version = versionInfo.FileMajorPart > 0
                                ? String.Format("{0}.{1}.{2}.{3}", versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart)
                                : "no version info";
                        }
                        else if (versionInfo != null)
                        {
                            version = versionInfo.FileVersion;
                        }
                        else
                        {
                            version = "no version info";
                        }
                        category.Items.Add(new Item(fileInfo.Name, version, HasPii.Yes));
                    }
                }
                // also get file version from jar and zip files
                string[] jarPatterns = { "*.jar", "*.zip" };
                foreach (string jarPattern in jarPatterns)
                {
                    string[] files = Directory.GetFiles(path, jarPattern);
                    foreach (string file in files)
                    {
                        string manifestVendor = "";
                        string manifestVersion = "";
                        JavaInfo.GetJARInfo(file, ref manifestVendor, ref manifestVersion);
                        // The item name is the archive file name plus the manifest vendor in
                        // parentheses. Vendor and version both start as empty strings, so unless
                        // GetJARInfo fills them the item shows "x.jar ()" with an empty value.
                        category.Items.Add(new Item(new FileInfo(file).Name + " (" + manifestVendor + ")", manifestVersion, HasPii.Yes));
                    }
                }
                return category;
            }
            // else
            category.Items.Add(new Item("Directory", "Does not exist", HasPii.No));
            return category;
        }

        /// <summary>
        /// Matches fileName as a Directory.GetFiles pattern in rootDir only. Each match adds one
        /// item named itemDescription, with the full path as its value. A missing directory or no
        /// match adds nothing.
        /// </summary>
        internal static void SearchForSpecificFile(Category category, string rootDir, string itemDescription, string fileName)
        {
            if (Directory.Exists(rootDir))
            {
                string[] files = Directory.GetFiles(rootDir, fileName);
                if (files.Length > 0)
                {
                    foreach (string file in files)
                    {
                        category.Items.Add(new Item(itemDescription, file, HasPii.Yes));
                    }
                }
            }
        }

        /// <summary>
        /// Works like SearchForSpecificFile but recurses depth-first into every subdirectory.
        /// Matches in a folder are added before those in its subfolders, all under the same
        /// itemDescription.
        /// </summary>
        internal static void DeepSearchForSpecificFile(Category category, string rootDir, string itemDescription, string fileName)
        {
            if (Directory.Exists(rootDir))
            {
                string[] files = Directory.GetFiles(rootDir, fileName);
                if (files.Length > 0)
                {
                    foreach (string file in files)
                    {
                        category.Items.Add(new Item(itemDescription, file, HasPii.Yes));
                    }
                }
                string[] dirs = Directory.GetDirectories(rootDir);
                foreach (string subDir in dirs)
                {
                    DeepSearchForSpecificFile(category, subDir, itemDescription, fileName);
                }
            }
        }

        /// <summary>
        /// Assumes all InstallShield UUIDs map to $DIGITS.2 versions of ELRORIA.
        /// I.e. 13.2.0 -> 13
        /// </summary>
        /// <param name="minimumVersion">inclusive minimum</param>
        /// <param name="maximumVersion">inclusive maximum</param>
        /// <returns>any of the InstalledVersions fall into the range</returns>
        internal static bool HasVersionInRange(int minimumVersion, int maximumVersion)
        {
            // Reads the shared static InstalledVersions, which starts as an empty list and is
            // filled by InitStateFromThisMachine, so with an empty list every HasVersion variant
            // returns false. Both bounds are inclusive: with versions 13 and 15 installed, the
            // range 14 to 16 is true because of 15, while 14 to 14 is false.
            foreach (ISGuidAndDescr isGuid in InstalledVersions)
            {
                if (isGuid.MajorVersion >= minimumVersion && isGuid.MajorVersion <= maximumVersion)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Assumes all InstallShield UUIDs map to $DIGITS.2 versions of ELRORIA.
        /// I.e. 13.2.0 -> 13
        /// </summary>
        /// <param name="minimumVersion">inclusive minimum</param>
        /// <returns>any of the InstalledVersions is equal to or newer than the minimum</returns>
        internal static bool HasVersionOrNewer(int minimumVersion)
        {
            // Open-ended check on MajorVersion: with only 12 installed, a minimum of 12 gives true
            // and 13 gives false.
            foreach (ISGuidAndDescr isGuid in InstalledVersions)
            {
                if (isGuid.MajorVersion >= minimumVersion)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Assumes all InstallShield UUIDs map to $DIGITS.2 versions of ELRORIA.
        /// I.e. 13.2.0 -> 13
        /// </summary>
        /// <returns>any of the Installed Versions is equal to the specified majorVersion</returns>
        internal static bool HasVersion(int majorVersion)
        {
            // Exact match on MajorVersion; one matching entry is enough.
            foreach (ISGuidAndDescr isGuid in InstalledVersions)
            {
                if (isGuid.MajorVersion == majorVersion)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// For each listed extension the report shows the ProgID and its open command from the
        /// merged HKEY_CLASSES_ROOT view. ProgIDs on the known list are also checked for a DDE
        /// application value. Every extension adds at least one item, so this category is never
        /// empty.
        /// </summary>
        internal static void LoadELRORIAFileAssociations(Collection<Category> categories)
        {
            Category category = new Category("ELRORIA File Associations");
            // Extensions whose ProgID is not in elroriaProgIds are still listed with their open
            // command, but they skip the DDE check below.
            string[] ELRORIAFileExtensions = { ".elroria", ".jsl", ".jrn", ".jrp", ".jmpprj", ".jmpprjarchive",
                                             ".jmpaddin", ".jmpaddindef", ".jmpquery", ".jmpapp", ".jmpappsource",
                                             ".jmpdoe", ".jmpflow", ".pdf" };
            string[] elroriaProgIds = { "ELRORIA.DOCUMENT", "JSLFILE", "JMPJOURNAL", "JMPREPORT", "JMPPROJECT", "JMPPROJECTARCHIVE", "JMPADDIN", "JMPADDINDEF",
                                        "JMPQUERY", "JMPAPP", "JMPAPPSOURCE", "JMPEASYDOE", "JMPFLOW" };
            foreach (string ext in ELRORIAFileExtensions)
            {
                // Each key is opened read-only inside using, so the continue statements below
                // still dispose it. A missing extension key means the type is not registered at
                // all.
                using (RegistryKey root = Registry.ClassesRoot.OpenSubKey(ext, false))
                {
                    if (root == null)
                    {
                        category.Items.Add(new Item(ext, "File type not defined", HasPii.No));
                        continue;
                    }
                    // The default value of the extension key is the ProgID. When it is missing,
                    // the extension is listed as having no default handler.
                    string progid = root.GetValue("") as string;
                    if (progid == null)
                    {
                        category.Items.Add(new Item(ext, "No default handler defined", HasPii.No));
                        continue;
                    }
                    // The open command is the default value of the ProgID's shell\open\command
                    // key. A missing key and an empty value are reported with slightly different
                    // texts.
                    string openkey = progid + "\\shell\\open\\command";
                    using (RegistryKey keyOpen = Registry.ClassesRoot.OpenSubKey(openkey, false))
                    {
                        if (keyOpen != null)
                        {
                            string openValue = keyOpen.GetValue("") as string;
                            if (openValue == null || openValue.Length == 0)
                            {
                                openValue = "No Open Command Defined";
                            }
                            category.Items.Add(new Item(ext + " (" + progid + ")", openValue, HasPii.Yes));
                        }
                        else
                        {
                            category.Items.Add(new Item(ext + " (" + progid + ")", "No open command defined", HasPii.Yes));
                        }
                    }

                    bool isELRORIAProgId = false;
                    // Try to screen out non-ELRORIA jsl and elroria files
                    foreach (string elroriaProg in elroriaProgIds)
                    {
                        // The registered ProgID is upper-cased before comparison, so "JslFile"
                        // matches JSLFILE. Entries in the known list therefore have to stay
                        // upper-case to match anything.
                        if (elroriaProg.Equals(progid.ToUpperInvariant())) { isELRORIAProgId = true; break; }
                    }
                    if (!isELRORIAProgId) continue;

                    // additionally require DDE verb Application==ELRORIA (ELRORIA-12316)
                    string ddekey = progid + "\\shell\\open\\ddeexec\\application";
                    using (RegistryKey keyDde = Registry.ClassesRoot.OpenSubKey(ddekey, false))
                    {
                        if (keyDde != null)
                        {
                            string ddeValue = keyDde.GetValue("") as string;
                            // A warning is raised only when the DDE application value exists, is
                            // non-empty and is not exactly "ELRORIA". The comparison is
                            // case-sensitive. A missing or empty value adds no warning.
                            if (!String.IsNullOrEmpty(ddeValue) && !ddeValue.Equals("ELRORIA"))
                                category.Items.Add(new Item("File Association Problem Detected",
                                                            @"HKCR\" + ddekey + @" has a default value of """ + ddeValue + @""". This value should be ""ELRORIA""",
                                                            ItemState.Warning, HasPii.Yes));
                        }
                    }
                }
            }
            categories.Add(category);
        }

        /// <summary>
        /// Checks each custom URL scheme under HKEY_CLASSES_ROOT. A scheme counts as registered
        /// only when its key has a "URL Protocol" value, and only then is its shell\open\command
        /// default value reported. Each scheme adds exactly one item.
        /// </summary>
        internal static void LoadELRORIAProtocolHandlers(Collection<Category> categories)
        {
            Category category = new Category("ELRORIA URL Scheme Handlers");
            string[] ELRORIAProtocolSchemeVerbs = new string[]
            {
                "com.elroria.live"
            };

            foreach (string scheme in ELRORIAProtocolSchemeVerbs)
            {
                using (RegistryKey keyScheme = Registry.ClassesRoot.OpenSubKey(scheme, false))
                {
                    if (keyScheme != null)
                    {
                        // Require the "URL Protocol" value to exist. ELRORIA-16412
                        if (keyScheme.GetValue("URL Protocol") != null)
                        {
                            string openkey = scheme + "\\shell\\open\\command";
                            using (RegistryKey keyOpen = Registry.ClassesRoot.OpenSubKey(openkey, false))
                            {
                                if (keyOpen != null)
                                {
                                    string openValue = keyOpen.GetValue("") as string;
                                    if (openValue == null || openValue.Length == 0)
                                    {
                                        openValue = "No Open Command Defined";
                                    }
                                    category.Items.Add(new Item(scheme, openValue, HasPii.Yes));
                                }
                                else
                                {
                                    category.Items.Add(new Item(scheme, "No open command defined", HasPii.No));
                                    // Moves on to the next scheme. Nothing follows in the loop
                                    // body, so this only ends the current pass early, and the
                                    // using blocks still dispose their keys.
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            category.Items.Add(new Item(scheme, "URL Protocol not defined", HasPii.No));
                        }
                    }
                    else
                    {
                        category.Items.Add(new Item(scheme, "URL Protocol not defined", HasPii.No));
                    }
                }
            }
            categories.Add(category);
        }

        /// <summary>
        /// Reads the presence of known GUIDs that represent registered ELRORIA products in ProgramFilesx86, and
        /// in the registry under HKLM at either Wow6432Node or Normal.
        /// </summary>
        /// <param name="categories">output sink information gathered from the machine</param>
        /// <returns>the known list of installed product versions</returns>
        private static List<ISGuidAndDescr> LoadELRORIAInstallerEvidence(Collection<Category> categories)
        {
            // guids collects products whose InstallShield folder exists, and registered collects
            // those found among the Uninstall subkeys. no_setupilg is the subset of guids whose
            // folder lacks setup.ilg. All three lists hold entries taken from
            // InstallShieldGuids.All.
            List<ISGuidAndDescr> guids = new List<ISGuidAndDescr>();
            List<ISGuidAndDescr> registered = new List<ISGuidAndDescr>();
            List<ISGuidAndDescr> no_setupilg = new List<ISGuidAndDescr>();

            string programFilesx86 = OSInfo.ProgramFilesx86();
            string pfx86GuidPath = Path.Combine(programFilesx86, @"InstallShield Installation Information");
            foreach (ISGuidAndDescr isg in InstallShieldGuids.All.Values)
            {
                string pathToGuid = Path.Combine(pfx86GuidPath, isg.GUID);
                // The folder alone makes a product count as found on disk. A missing setup.ilg is
                // recorded but does not remove the product from guids.
                if (Directory.Exists(pathToGuid))
                {
                    guids.Add(isg);
                    string ispath = Path.Combine(pathToGuid, "setup.ilg");
                    if (!File.Exists(ispath)) no_setupilg.Add(isg);
                }
            }

            // On a 64-bit OS the 32-bit Uninstall branch under Wow6432Node is read, otherwise the
            // plain branch. A missing key leaves registered empty, which the summary reports as
            // none found.
            string rootUninstallPath = (OSInfo.Is64BitOS) ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall" :
                                                              @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (RegistryKey softwareLocalMachine = Registry.LocalMachine.OpenSubKey(rootUninstallPath, false))
            {
                if (softwareLocalMachine != null)
                {
                    string[] subkeyNames = null;
                    try
                    {
                        subkeyNames = softwareLocalMachine.GetSubKeyNames();
                    }
                    catch (Exception e)
                    {
                        Category exceptionCategory = new Category("ELRORIA Installers");
                        exceptionCategory.Items.Add(new Item("Install Checker encountered a problem reading installer information:\n", e.ToString(), ItemState.Error, HasPii.Yes));
                        categories.Add(exceptionCategory);
                        // If the subkey names cannot be read, an error category is added and the
                        // method returns early. The file-system findings are returned, but no
                        // "ELRORIA Installers" summary is added.
                        return guids;
                    }

                    // Each known GUID is compared against every subkey name with ordinal,
                    // case-sensitive string equality, so a subkey that differs only in letter case
                    // is not counted.
                    foreach (ISGuidAndDescr isg in InstallShieldGuids.All.Values)
                    {
                        foreach (string registryGUID in subkeyNames)
                        {
                            if (isg.GUID.Equals(registryGUID))
                                registered.Add(isg);
                        }
                    }
                }
            }


            // Summary items name where the search looked. They are followed by one item per
            // product found on disk, then one per product found only in the registry.
            Category category = new Category("ELRORIA Installers");
            if (guids.Count == 0)
                category.Items.Add(new Item("File System", "None found in " + pfx86GuidPath, HasPii.Yes));
            else
                category.Items.Add(new Item("File System Location", pfx86GuidPath, HasPii.Yes));

            if (registered.Count == 0)
                category.Items.Add(new Item("Registry Location", @"None found in HKLM\" + rootUninstallPath, HasPii.Yes));
            else
                category.Items.Add(new Item("Registry Location", @"HKLM\" + rootUninstallPath, HasPii.Yes));

            // Each product found on disk has four possible outcomes. Registered with setup.ilg
            // present is normal. The other three are warnings that name what is missing: for
            // example, registered but without setup.ilg gives "SETUP.ILG Missing, Registry:
            // Found".
            foreach (ISGuidAndDescr isguid in guids)
            {
                bool wasRegistered = registered.Contains(isguid);
                bool noSetupIlg = no_setupilg.Contains(isguid);
                if (wasRegistered && noSetupIlg == false)
                    category.Items.Add(new Item(isguid.GUID, isguid.Description, HasPii.Yes)); // normal path
                else if (wasRegistered)
                {
                    string desc = isguid.Description + Environment.NewLine + ". File System: SETUP.ILG Missing, Registry: Found";
                    category.Items.Add(new Item(isguid.GUID, desc, ItemState.Warning, HasPii.Yes));
                }
                else if (noSetupIlg == false)
                {
                    string desc = isguid.Description + Environment.NewLine + ". File System: Found, Registry: Missing";
                    category.Items.Add(new Item(isguid.GUID, desc, ItemState.Warning, HasPii.Yes));
                }
                else
                {
                    string desc = isguid.Description + Environment.NewLine + ". File System: SETUP.ILG Missing, Registry: Missing";
                    category.Items.Add(new Item(isguid.GUID, desc, ItemState.Warning, HasPii.Yes));
                }
            }
            // Products that are registered but have no folder are added here as warnings. They are
            // not part of the returned list.
            foreach (ISGuidAndDescr isguid in registered)
            {
                if (!guids.Contains(isguid))
                {
                    string desc = isguid.Description + Environment.NewLine + "File System: Missing, Registry: Found";
                    category.Items.Add(new Item(isguid.GUID, desc, ItemState.Warning, HasPii.Yes));
                }
            }
            categories.Add(category);
            // Only folder-based findings are returned and become InstalledVersions, so a product
            // found only in the registry does not satisfy HasVersion.
            return guids;
        }

        /// <summary>
        /// Depth-first search that returns true at the first directory holding any file, checking a
        /// folder's own files before its subfolders. A missing path, or a tree of only empty
        /// folders, gives false.
        /// </summary>
        internal static bool AnyFilesUnderDirectory(string path)
        {
            if (!Directory.Exists(path)) return false;
            string[] results = Directory.GetFiles(path);
            if (results.Length > 0) return true;

            foreach (string directory in Directory.GetDirectories(path))
                if (AnyFilesUnderDirectory(directory))
                    return true;

            return false;
        }

        // helper to print File Architecture for exe's
        internal static void AddExeArchitecture(string elroriaExePath, Category category)
        {
            category.Items.Add(new Item("EXE Format", Utilities.GetFileBitness(elroriaExePath), HasPii.No));
        }

        /// <summary>
        /// Shorthand with no value prefix that reports a missing file as a Warning.
        /// </summary>
        internal static void AddFileVersionItem(string label, string filename, Category category)
        {
            AddFileVersionItem(label, string.Empty, filename, category, ItemState.Warning);
        }

        internal static void AddFileVersionItem(string label, string filename_prefix_label, string filename, Category category, ItemState missingState)
        {
            string version = "cannot determine";
            ItemState state = ItemState.Normal;
            try
            {
                if (File.Exists(filename))
                {
                    FileVersionInfo version_info = FileVersionInfo.GetVersionInfo(filename);
                    if (version_info != null)
                        version = version_info.FileVersion;
                }
                else
                {
                    version = "Missing";
                    state = missingState;
                }
            }
            catch
            {
                version = "Missing";
                state = missingState;
            }
            finally
            {
                string prefix = string.Empty;
                if (!string.IsNullOrWhiteSpace(filename_prefix_label)) prefix = filename_prefix_label + " ";
                category.Items.Add(new Item(label, prefix + version, state, HasPii.Yes));
            }
        }

        /// <summary>
        /// Loads an install report from the specified benchmark file.
        /// </summary>
        internal static InstallState LoadFromBenchmarkFile(string fileName)
        {
            // Returns null only when the failure comes before the InstallState is created, for
            // example when the file cannot be opened. A failure while reading returns the
            // categories completed so far and drops the one being read. Failures are written to
            // Trace, not thrown.
            InstallState InstallState = null;
            FileStream st = null;
            try
            {
                st = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                using (XmlTextReader reader = new XmlTextReader(st))
                {
                    // From here the reader owns the stream and its using block disposes it.
                    // Clearing st keeps the finally block from disposing the stream a second time,
                    // while a failure before this line still lets finally release it.
                    st = null;
                    // A document containing a DTD makes the reader throw when the DTD is reached,
                    // and the catch below turns that into a Trace message.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    InstallState = new InstallState(false) { StateFile = fileName };
                    Category currentCategory = null;

                    while (reader.Read())
                    {
                        // Parsing is flat. Element names are compared lower-cased, the categories
                        // wrapper is skipped, each category element starts a new category, and
                        // item elements attach to the current category. Items before the first
                        // category, and elements with any other name, are ignored.
                        if (reader.NodeType == XmlNodeType.Element &&
                            !reader.Name.ToLower().Equals("categories"))
                        {
                            if (reader.Name.ToLower().Equals("category"))
                            {
                                // A category joins the report only when the next one starts, or
                                // after the loop for the last one.
                                if (currentCategory != null) InstallState.Categories.Add(currentCategory);
                                currentCategory = new Category(reader.GetAttribute("name"));
                            }
                            else if (reader.Name.ToLower().Equals("item") &&
                                currentCategory != null)
                            {
                                Item item = Item.LoadFromXml(reader);
                                if (item != null) currentCategory.Items.Add(item);
                            }
                        }
                    }
                    if (currentCategory != null) InstallState.Categories.Add(currentCategory);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Could not read benchmark:  " + ex.Message + " " + ex.StackTrace, "InstallCheckerForm");
            }
            finally
            {
                if (st != null) st.Dispose();
            }
            return InstallState;
        }

        /// <summary>
        /// Loads an install report from this machine.
        /// </summary>
        internal static InstallState LoadFromThisMachine(bool advancedOutput)
        {
            // Returns an instance even when the scan fails.
            InstallState InstallState = new InstallState(advancedOutput);
            try
            {
                // An exception partway through leaves the categories gathered so far, plus an
                // Error category. RemovePersonalInfo is then run from the catch below, because it
                // is the last step of InitStateFromThisMachine. The error item is marked HasPii.No.
                InstallState.InitStateFromThisMachine();
            }
            catch (Exception ex)
            {
                Category errorCategory = new Category("Error");
                InstallState.Categories.Add(errorCategory);
                errorCategory.Items.Add(new Item("Error Creating Report", ex.ToString(), ItemState.Error, HasPii.No));
                InstallState.RemovePersonalInfo();
            }
            return InstallState;
        }

        /// <summary>
        /// Takes an install state and serializes the publicly available serialization-supported
        /// properties of the Item class in Item.cs using as XML with category and item nodes.
        /// </summary>
        /// <returns>true on success. false on error</returns>
        internal static bool SaveToFile(InstallState installState, string fileName)
        {
            // Writes a header comment with the checker version, bitness and local time, then
            // passes the categories' XML through WriteRaw unchanged. Any exception is traced and
            // reported as false.
            bool success = false;
            try
            {
                // A null encoding makes XmlTextWriter write UTF-8.
                using (XmlTextWriter writer = new XmlTextWriter(fileName, null))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                    writer.WriteComment(String.Format("ELRORIA Install Checker {0} {1} output : {2}",
                        InstallCheckerVersion, (Is32BitExe) ? "(32-bit)" : "(64-bit)", DateTime.Now.ToString()));
                    // WriteRaw does no escaping, so the text must already be well-formed XML;
                    // Item.ToXml encodes each attribute value for this reason.
                    writer.WriteRaw(installState.Categories.ToXml());
                    writer.Flush();
                    success = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Failed to serialize install report:  " + e.Message + " " + e.StackTrace, "InstallCheckerForm");
            }
            return success;
        }

        /// <summary>
        /// Static and shared by every InstallState, including ones loaded from a benchmark file.
        /// InitStateFromThisMachine replaces it, while LoadFromBenchmarkFile leaves it alone, so
        /// after a benchmark load the version checks still describe the last machine scan, if there
        /// was one.
        /// </summary>
        static internal List<ISGuidAndDescr> InstalledVersions = new List<ISGuidAndDescr>();
    }

    /// <summary>
    /// One line of the report. State can be set only through a constructor, while the other
    /// properties are settable. Pii decides whether RemovePersonalInfo masks Value, and ToXml does
    /// not write it.
    /// </summary>
    public class Item
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public ItemState State { get; private set; }

        public string NameExtra { get; set; }

        public string ValueExtra { get; set; }

        public bool IsNormal { get { return State == ItemState.Normal; } }

        public bool IsError { get { return State == ItemState.Error; } }

        public bool IsWarning { get { return State == ItemState.Warning; } }

        public bool IsInformation { get { return State == ItemState.Information; } }

        public bool IsPreformatted { get; set; }

        public HasPii Pii { get; set; }

        /// <summary>
        /// Sets State to Normal explicitly. The two-argument constructor does not assign State, so
        /// there it keeps the enum's default value.
        /// </summary>
        public Item()
        {
            this.State = ItemState.Normal;
        }

        public Item(string name, string value, HasPii pii = HasPii.Yes)
        {
            this.Name = name;
            this.Value = value;
            this.Pii = pii;
        }

        public Item(string name, string value, ItemState state, HasPii pii = HasPii.Yes)
        {
            this.Name = name;
            this.Value = value;
            this.State = state;
            this.Pii = pii;
        }

        /// <summary>
        /// Emits a self-closing item element. Optional attributes are left out when they hold their
        /// default: state when Normal, nameextra and valueextra when null or empty, and pre unless
        /// true. LoadFromXml's defaults restore them, except that an empty extra comes back as
        /// null.
        /// </summary>
        public string ToXml()
        {
            StringBuilder builder = new StringBuilder();
            // HtmlEncode escapes quotes and angle brackets, so the value stays a valid XML
            // attribute. The XML reader reverses this on load.
            builder.Append("<item name=\"" + System.Web.HttpUtility.HtmlEncode(Name) + "\" value=\"" + System.Web.HttpUtility.HtmlEncode(Value) + "\"");
            if (!IsNormal)
            {
                builder.Append(" state=\"");
                builder.Append(System.Web.HttpUtility.HtmlEncode(Enum.Format(typeof(ItemState), State, "G")));
                builder.Append("\"");
            }
            if (!String.IsNullOrEmpty(NameExtra))
            {
                builder.Append(" nameextra=\"");
                builder.Append(System.Web.HttpUtility.HtmlEncode(NameExtra));
                builder.Append("\"");
            }
            if (!String.IsNullOrEmpty(ValueExtra))
            {
                builder.Append(" valueextra=\"");
                builder.Append(System.Web.HttpUtility.HtmlEncode(ValueExtra));
                builder.Append("\"");
            }
            if (IsPreformatted)
                builder.Append(" pre=\"true\"");
            builder.Append("/>");
            return builder.ToString();
        }

        /// <summary>
        /// Reads the attributes of the reader's current item element without moving the reader, so
        /// the caller's read loop goes on from the same position.
        /// </summary>
        internal static Item LoadFromXml(XmlTextReader reader)
        {
            ItemState state = ItemState.Normal;
            string attr = reader.GetAttribute("state");
            if (attr != null)
            {
                try
                {
                    // Enum.Parse is case-sensitive, so a name such as "warning" fails. That
                    // failure, like any unknown name, is ignored and the item loads as Normal.
                    state = (ItemState)Enum.Parse(typeof(ItemState), System.Web.HttpUtility.HtmlDecode(attr));
                }
                catch (Exception) { }
            }

            // Every loaded item is marked HasPii.Yes, because the saved file does not record Pii.
            // The name, value, nameextra and valueextra are kept as the reader returns them.
            Item item = new Item(reader.GetAttribute("name"), reader.GetAttribute("value"), state, HasPii.Yes);
            string nameExtra = reader.GetAttribute("nameextra");
            if (nameExtra != null) item.NameExtra = nameExtra;
            string valueExtra = reader.GetAttribute("valueextra");
            if (valueExtra != null) item.ValueExtra = valueExtra;

            bool preformatted;
            // TryParse fails on a missing attribute (null) or on text other than true or false in
            // any letter case, and IsPreformatted then stays false.
            if (Boolean.TryParse(reader.GetAttribute("pre"), out preformatted))
                item.IsPreformatted = preformatted;

            return item;
        }
    }

    /// <remarks>
    /// Installed subdirectory is for 10.4-11.0 where it wasn't always 'ELRORIA11'.
    /// </remarks>
    class ELRORIA10InstallState
    {
        /// <summary>
        /// Private constructor: the class is used only through its static members.
        /// </summary>
        private ELRORIA10InstallState()
        {
        }

        /// <summary>
        /// Uses the short AddFileVersionItem overload, so a missing previewer executable shows as a
        /// Warning item.
        /// </summary>
        static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Previewer", Path.Combine(elroriaDir, @"Resources\Previewer\jmppreviewer.exe"), category);
        }

        /// <summary>
        /// Reports up to three PER file locations in a fixed order: the path stored in the HKCU
        /// Options key, the per-user LocalApplicationData folder when checkUserLocation is set, and
        /// the install directory. Each location adds a numbered location item, then a "PER
        /// filename" item, then AddPerFileDetails output when the file exists. Any exception ends
        /// the check silently and keeps the items already added.
        /// </summary>
        static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
        {

            // used to prevent exceptions from mucking things up
            try
            {
                // Numbers run across the locations actually checked. With checkUserLocation set,
                // the registry, user folder and install directory are labeled (1), (2) and (3);
                // without it the install directory becomes (2).
                int perTracker = 1; // This is used to keep track of which PER # we are at in case multiple are found
                string perFullPath = "";

                string elroriaPerKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
                category.Items.Add(new Item(String.Format("PER File Location ({0})", perTracker++), @"HKCU\" + elroriaPerKey, HasPii.Yes));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(elroriaPerKey, false))
                {
                    if (key == null)
                    {
                        category.Items.Add(new Item("PER filename", "Options registry key not found", HasPii.No));
                    }
                    else
                    {
                        // GetValue returns null for a missing value, and the as cast also gives
                        // null for a non-string value, so both read as "value not found". An
                        // existing empty string is a separate warning case.
                        perFullPath = key.GetValue("ELRORIAPerPath") as string;
                        if (perFullPath == null)
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found", HasPii.Yes));
                        }
                        else if (String.IsNullOrEmpty(perFullPath))
                        {
                            category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));
                        }
                        else if (File.Exists(perFullPath))
                        {
                            category.Items.Add(new Item("PER filename", perFullPath + " exists", HasPii.Yes));
                            ELRORIAAnyVersion.AddPerFileDetails(category, perFullPath, false);
                        }
                        else
                        {
                            category.Items.Add(new Item("PER filename", perFullPath + " not found", HasPii.Yes));
                        }
                    }
                }

                if (checkUserLocation)
                {
                    string perUserDir;
                    // The per-user file is
                    // LocalApplicationData\GARRETRA\ELRORIA\<intVersion>\ELRORIA.PER, so an
                    // intVersion of "10" gives ...\GARRETRA\ELRORIA\10\ELRORIA.PER.
                    perUserDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
                    perUserDir = Path.Combine(perUserDir, intVersion);
                    perFullPath = Path.Combine(perUserDir, "ELRORIA.PER");

                    category.Items.Add(new Item(String.Format("PER File Location ({0})", perTracker++), perUserDir, HasPii.Yes));
                    if (File.Exists(perFullPath))
                    {
                        category.Items.Add(new Item("PER filename", perFullPath + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFullPath, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perFullPath + " not found", HasPii.Yes));
                    }

                }

                // The install directory is checked last. When it is missing, the PER item names
                // the directory rather than the file.
                category.Items.Add(new Item(String.Format("PER File Location ({0})", perTracker++), elroriaDir, HasPii.Yes));
                if (Directory.Exists(elroriaDir))
                {
                    perFullPath = Path.Combine(elroriaDir, "ELRORIA.PER");
                    if (File.Exists(perFullPath))
                    {
                        category.Items.Add(new Item("PER filename", perFullPath + " exists", HasPii.Yes));
                        ELRORIAAnyVersion.AddPerFileDetails(category, perFullPath, false);
                    }
                    else
                    {
                        category.Items.Add(new Item("PER filename", perFullPath + " not found", HasPii.Yes));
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
        /// Returns an empty array when path does not exist. Otherwise English comes first, followed
        /// by one culture for each immediate subfolder whose name the CultureInfo constructor
        /// accepts, in the order Directory.GetDirectories returns them. A folder named de, for
        /// example, adds German.
        /// </summary>
        internal static System.Globalization.CultureInfo[] GetInstalledLanguages(string path)
        {
            System.Collections.ArrayList languages = new System.Collections.ArrayList();
            if (Directory.Exists(path))
            {
                languages.Add(new System.Globalization.CultureInfo("en"));
                string[] folders = Directory.GetDirectories(path);
                foreach (string folder in folders)
                {
                    char[] delims = { '\\' };
                    string[] folderTokens = folder.Split(delims);
                    if (folderTokens.Length > 0)
                    {
                        string folderName = folderTokens[folderTokens.Length - 1];
                        try
                        {
                            // An unrecognized culture name throws CultureNotFoundException, a
                            // subclass of ArgumentException, so such folders are skipped.
                            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(folderName);
                            languages.Add(culture);
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
            System.Globalization.CultureInfo[] ret = new System.Globalization.CultureInfo[languages.Count];
            languages.CopyTo(ret);
            return ret;
        }

        /// <summary>
        /// Adds the ELRORIA 10 category only when LoadELRORIA10Info returns one. The extra
        /// ElroriaToJava categories for 9.1.3, 9.2 and 9.3 also need AdvancedOutput and a non-empty
        /// install directory.
        /// </summary>
        public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
        {
            string elroriaExeDir;

            // Load ELRORIA 10 info
            Category category = LoadELRORIA10Info(out elroriaExeDir);
            if (category != null)
            {
                categories.Add(category);
                if (AdvancedOutput && elroriaExeDir != null && elroriaExeDir.Length > 0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo(@"ELRORIA 10 ElroriaToJava Files (9.1.3)", elroriaExeDir, "9.1.3", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo(@"ELRORIA 10 ElroriaToJava Files (9.2)", elroriaExeDir, "9.2", true));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo(@"ELRORIA 10 ElroriaToJava Files (9.3)", elroriaExeDir, "9.3", true));
                }
            }
        }

        /// <summary>
        /// outExeDir stays empty unless an InstallDir value was read, so callers can use it as the
        /// installed signal. Returns null when the category ends up with one item or none.
        /// </summary>
        private static Category LoadELRORIA10Info(out string outExeDir)
        {
            outExeDir = "";
            string exeDir = "";
            string ElroriaExe = "elroria.exe";

            // Initialize the Category
            Category category = new Category("ELRORIA 10");

            /****  Get InstallDir of ELRORIA  ****/
            if (OSInfo.Is64BitOS && InstallState.Is32BitExe)
            {
                try
                {
                    // The Wow6432Node branch is read only when the OS is 64-bit and Is32BitExe is
                    // set; otherwise the plain SOFTWARE branch is used. A key without InstallDir
                    // adds a warning. Registry exceptions are ignored and leave exeDir empty.
                    string softwareElroria10 = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\10.0";
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(softwareElroria10, false))
                    {
                        if (key != null)
                            if (key.GetValue("InstallDir") != null)
                                exeDir = key.GetValue("InstallDir") as string;
                            else
                                category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + softwareElroria10 + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    string softwareElroria10 = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\10.0";
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(softwareElroria10, false))
                    {
                        if (key != null)
                            if (key.GetValue("InstallDir") != null)
                                exeDir = key.GetValue("InstallDir") as string;
                            else
                                category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + softwareElroria10 + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
                    }
                }
                catch (Exception)
                {
                }
            }

            /**** Get elroria.exe version from exe itself  ****/
            bool FoundElroria10Exe;
            // The as cast can leave exeDir null for a non-string InstallDir, so both null and
            // empty count as not installed.
            FoundElroria10Exe = (exeDir != null && exeDir.Length > 0);
            if (!FoundElroria10Exe)
            {
                category.Items.Add(new Item("Location", "Not installed", HasPii.No));
            }
            else
            {
                string elroriaExePath = Path.Combine(exeDir, ElroriaExe);
                outExeDir = exeDir;
                category.Items.Add(new Item("Installed location", elroriaExePath, HasPii.Yes));

                string versionElroria10Exe = "Cannot determine";
                string assumeLastUpdateDate = "Cannot determine";
                ItemState updateStatus = ItemState.Warning;

                // Version, date and architecture items are added only when this block completes.
                // If GetVersionInfo throws, for example because elroria.exe is missing, the
                // version reads "Missing elroria.exe" and updateStatus stays Warning. The finally
                // block adds the Service pack level item in every case.
                try
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(elroriaExePath);
                    if (versionInfo != null)
                    {
                        versionElroria10Exe = versionInfo.FileVersion;

                        updateStatus = ItemState.Normal;

                        assumeLastUpdateDate = File.GetLastWriteTime(elroriaExePath).ToString();
                    }

                    InstallState.AddExeArchitecture(elroriaExePath, category);

                    category.Items.Add(new Item("File Date", assumeLastUpdateDate, updateStatus, HasPii.Yes));
                }
                catch
                {
                    versionElroria10Exe = String.Format("Missing {0}", ElroriaExe);
                }
                finally
                {
                    category.Items.Add(new Item("Service pack level", versionElroria10Exe, updateStatus, HasPii.Yes));
                }

                // Add additional language information
                System.Text.StringBuilder languagesInstalled = new System.Text.StringBuilder("");
                // first turns true after the first language, so separators go only between names:
                // English then German gives "English; German". An empty list gives an empty value.
                bool first = false;
                foreach (System.Globalization.CultureInfo culture in GetInstalledLanguages(exeDir))
                {
                    string language = culture.EnglishName;
                    if (first) languagesInstalled.Append("; ");
                    else first = true;
                    languagesInstalled.Append(language);
                }
                category.Items.Add(new Item("Installed Support Files", languagesInstalled.ToString(), HasPii.Yes));


                // Add loader version
                ELRORIAAnyVersion.CheckForElroriaStartJSL(category, exeDir);
                CheckForElroriaPreviewer(category, exeDir);
            }

            /****  Get serial number  ****/
            try
            {
                // The license key is read from HKCU, with the same Wow6432Node rule as the install
                // directory. Only a non-empty SerialNumber string is reported; a missing key or
                // value adds nothing.
                string licenseElroria10 = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\10.0\License";
                if (OSInfo.Is64BitOS && InstallState.Is32BitExe)
                {
                    licenseElroria10 = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\10.0\License";
                }
                using (RegistryKey keyLicense = Registry.CurrentUser.OpenSubKey(licenseElroria10, false))
                {
                    if (keyLicense != null)
                    {
                        string serno = "";
                        if (keyLicense.GetValue("SerialNumber") != null)
                            serno = keyLicense.GetValue("SerialNumber") as string;
                        if (serno.Length != 0)
                            category.Items.Add(new Item("Serial Number", serno, HasPii.Yes));
                    }
                }
            }
            catch (Exception)
            {
                // Reached on registry errors, or when SerialNumber is not a string, because the as
                // cast gives null before Length is read. The warning is added only when the
                // executable was found.
                if (FoundElroria10Exe)
                    category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.Yes));
            }

            /****  Look for user settings  ****/
            string userPrefsElroria10 = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA\10");
            // User files are searched only when the per-version LocalApplicationData folder holds
            // at least one file somewhere below it. Each of the three searches then recurses
            // through the whole tree.
            if (InstallState.AnyFilesUnderDirectory(userPrefsElroria10))
            {
                category.Items.Add(new Item("User Files Detected", userPrefsElroria10, HasPii.Yes));
                InstallState.DeepSearchForSpecificFile(category, userPrefsElroria10, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                InstallState.DeepSearchForSpecificFile(category, userPrefsElroria10, "Preferences", "elroria.pfs");
                InstallState.DeepSearchForSpecificFile(category, userPrefsElroria10, "Home Window Layout", "homelayout.xml");
            }

            /****  Get per file info  ****/
            if (FoundElroria10Exe)
                CheckForPerFile(category, "10.0", "10", exeDir, true);

            // The not-installed path adds a single Location item, so a machine without ELRORIA 10
            // returns null and LoadInfo adds nothing. A registry warning plus that Location item,
            // or leftover user files, still return the category.
            if (category.Items.Count > 1)
                return category;
            return null;
        }

    }
}
