using System;
using System.IO;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ComponentModel;


namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Encapsulates information about a native GARRETRA installation, based on registry keys.
    /// </summary>
    internal sealed class GARRETRAInfo
    {
        /// <summary>
        /// Adds five categories in a fixed order: shared component versions, the three directory
        /// listings, then the system installation category. When the version range check fails,
        /// nothing is added.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories)
        {
            if (InstallState.HasVersionInRange(7, 17)) {

                Category sharedFilesInfo = new Category("GARRETRA Shared Components");
                // Each call adds one item, so this category ends with four items, each holding a
                // product version or "<not found>".
                AddSharedItem("GARRETRA Integration Technologies", @"Integration Technologies\sascomb.dll", sharedFilesInfo);
                AddSharedItem("GARRETRA Local Data Provider (V9)", @"GARRETRA OLE DB Data Providers\sasafbas0900.dll", sharedFilesInfo);
                AddSharedItem("GARRETRA Local Data Provider (V9.1)", @"GARRETRA OLE DB Data Providers\sasafbas0901.dll", sharedFilesInfo);
                AddSharedItem("GARRETRA Local Data Provider (V9.2)", @"GARRETRAProvidersForOLEDB\sasafbas0902.dll", sharedFilesInfo);
                
                categories.Add(sharedFilesInfo);

                // These directory paths are built from the same shared files location that the DLL
                // checks above use.
                categories.Add(InstallState.GetFileInfoForDirectory("Integration Technologies files", Path.Combine(GARRETRASharedFilesLocation, "Integration Technologies")));
                categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.1)", Path.Combine(GARRETRASharedFilesLocation, "GARRETRA OLE DB Data Providers")));
                categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.2)", Path.Combine(GARRETRASharedFilesLocation, "GARRETRAProvidersForOLEDB")));

                Category garretraSystemInfo = new Category("GARRETRA System Installation");
                garretraSystemInfo.Items.Add(new Item("GARRETRA System version", GARRETRAVersion.Replace('>',' ').Replace('<',' '), HasPii.No));
                garretraSystemInfo.Items.Add(new Item("GARRETRA startup command", GARRETRACommand.Replace('>', ' ').Replace('<', ' '), HasPii.Yes));
                CheckSharedFilesDirectories(garretraSystemInfo);
                categories.Add(garretraSystemInfo);
            }
        }

        /// <summary>
        /// Looks up controlfile relative to the shared files location and records its
        /// ProductVersion under desc. A missing file, or any exception while combining the path or
        /// reading version data, gives "&lt;not found&gt;". The finally block adds the item on
        /// every path, so each call adds exactly one item to c.
        /// </summary>
        private static void AddSharedItem(string desc, string controlfile, Category c)
        {
            Item item = new Item();
            item.Name = desc;
            try
            {
                string file = Path.Combine(GARRETRASharedFilesLocation, controlfile);
                if (File.Exists(file))
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(file);
                    if (fvi != null)
                        item.Value = fvi.ProductVersion;
                }
                else
                    item.Value = "<not found>";
            }
            catch
            {
                item.Value = "<not found>";
            }
            finally
            {
                c.Items.Add(item);
            }
        }

        // Reports the shared files directories for both 32 and 64 bit
        // platforms. The Common Data "Shared Files" directory is where most
        // required DLL files are stored.
        private static void CheckSharedFilesDirectories(Category category)
        {
            Item item;
            // IsNullOrEmpty covers both the empty default and the null that the "as string" read
            // gives when the registry default value is not a string.
            if (String.IsNullOrEmpty(GARRETRASharedFilesLocation))
                item = new Item("GARRETRA shared files location", "(none)", HasPii.No);
            else
                item = new Item("GARRETRA shared files location", GARRETRASharedFilesLocation, HasPii.Yes);
            item.ValueExtra = "From HKLM\\" + SharedFilesRegKey;
            category.Items.Add(item);

            // The 32-bit location and the clash check apply only to a 64-bit executable on a
            // 64-bit OS; otherwise the category gets just the single location item above.
            if (OSInfo.Is64BitOS && InstallState.Is64BitExe) {
                if (String.IsNullOrEmpty(GARRETRASharedFilesLocation32))
                    item = new Item("GARRETRA shared files location (32-bit)", "(none)", HasPii.No);
                else
                    item = new Item("GARRETRA shared files location (32-bit)", GARRETRASharedFilesLocation32, HasPii.Yes);
                item.ValueExtra = "From HKLM\\" + SharedFilesWow6432RegKey;
                category.Items.Add(item);

                if (!String.IsNullOrEmpty(GARRETRASharedFilesLocation)) {
                    // The comparison is exact and case-sensitive, so paths that differ only in
                    // letter case or a trailing backslash do not match. The error item is added
                    // only when the native location is non-empty.
                    if (GARRETRASharedFilesLocation == GARRETRASharedFilesLocation32) {
                        string msg = "The 64-bit and 32-bit GARRETRA Shared Files locations are the same. This will result in errors when using some ELRORIA features and should be corrected. Please contact ELRORIA technical support.";
                        category.Items.Add(new Item("GARRETRA shared files location", msg, ItemState.Error, HasPii.Yes));
                    }
                }
            }
        }

        /// <summary>
        /// Instance accessors over values captured once by the constructor; the static properties
        /// below reach them through si.
        /// </summary>
        public string CurrentRegisteredGARRETRACommand { get { return m_CurrentRegisteredGARRETRACommand; } }
        public string CurrentRegisteredGARRETRAVersionFull { get { return m_CurrentRegisteredGARRETRAVersionFull; } }
        public string SharedFilesLocation { get { return m_SharedFilesLocation; } }
        public string SharedFilesLocation32 { get { return m_SharedFilesLocation32; } }

        /// <summary>
        /// Initialized to empty so that the static properties can call ToString and test Length
        /// even when the registry reads fail before assignment.
        /// </summary>
        private readonly string m_CurrentRegisteredGARRETRACommand = "";
        private readonly string m_CurrentRegisteredGARRETRAVersionFull = "";
        private readonly string m_SharedFilesLocation = "";
        private readonly string m_SharedFilesLocation32 = "";

        /// <summary>
        /// Both keys are opened under HKLM, and their unnamed default value holds the path; the
        /// second key is the 32-bit registry view on a 64-bit system.
        /// </summary>
        static public string SharedFilesRegKey { get { return @"SOFTWARE\GARRETRA Institute Inc.\Common Data\Shared Files"; } }
        static public string SharedFilesWow6432RegKey { get { return @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\Common Data\Shared Files"; } }

        /// <summary>
        /// Reads all values in one try block, so the first exception ends the remaining reads and
        /// leaves those fields at their empty defaults. For the two shared files keys, the null
        /// tests skip a missing key or a missing default value without an exception.
        /// </summary>
        public GARRETRAInfo()
        {
            try
            {
                RegistryKey key;
                using (key = Registry.LocalMachine.OpenSubKey(SharedFilesRegKey, false))
                {
                    if ((key != null) && (key.GetValue("") != null)) m_SharedFilesLocation = key.GetValue("") as string;
                }
                using (key = Registry.LocalMachine.OpenSubKey(SharedFilesWow6432RegKey, false))
                {
                    if ((key != null) && (key.GetValue("") != null)) m_SharedFilesLocation32 = key.GetValue("") as string;
                }

                // The LocalServer32 subkey of this CLSID names the executable that serves the COM
                // class; its default value is taken as the startup command.
                using (key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{440196D4-90F0-11D0-9F41-00A024BB830C}",false ))
                {
                    if (key != null)
                    {
                        using (RegistryKey subkey = key.OpenSubKey(@"LocalServer32"))
                        {
                            if (subkey != null)
                            {
                                // If the default value is absent, o is null and ToString throws,
                                // so both the command and the version stay empty.
                                object o = subkey.GetValue("");
                                // Lowercased so that "garretra.exe" can be located regardless of case.
                                m_CurrentRegisteredGARRETRACommand = o.ToString().ToLower();
                                // Keeps the text up to and including "garretra.exe" and drops any
                                // arguments. For example, "c:\\garretra\\garretra.exe -regserver" gives
                                // "c:\\garretra\\garretra.exe". If "garretra.exe" is absent, IndexOf returns -1
                                // and the length is 6, so only the first six characters are kept.
                                string fileName = m_CurrentRegisteredGARRETRACommand.Substring(0, m_CurrentRegisteredGARRETRACommand.IndexOf("garretra.exe") + 7);
                                // If the file cannot be found, GetVersionInfo throws, which leaves
                                // the version empty while the command has already been stored.
                                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(fileName);
                                m_CurrentRegisteredGARRETRAVersionFull = String.Format("{0}.{1}.{2}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { } //	do nothing, expected failure if class not registered

        }

        /// <summary>
        /// Created during type initialization, so the registry is read once per process and later
        /// changes are not seen.
        /// </summary>
        private static GARRETRAInfo si = new GARRETRAInfo();

        public static string GARRETRASharedFilesLocation32
        {
            get { return si.SharedFilesLocation32; }
        }

        public static string GARRETRASharedFilesLocation
        {
            get { return si.SharedFilesLocation; }
        }
        [System.ComponentModel.Description("Version")]
        [System.ComponentModel.Category("Installed GARRETRA System")]
        public static string GARRETRAVersion
        {
            get
            {
                string s = si.CurrentRegisteredGARRETRAVersionFull.ToString();
                if (s.Length > 0) return s;
                return "<none>";
            }
        }
        [System.ComponentModel.Description("Startup command")]
        [System.ComponentModel.Category("Installed GARRETRA System")]
        public static string GARRETRACommand
        {
            get
            {
                string s = si.CurrentRegisteredGARRETRACommand.ToString();
                if (s.Length > 0) return s;
                return "<none>";
            }
        }

    }
    }
