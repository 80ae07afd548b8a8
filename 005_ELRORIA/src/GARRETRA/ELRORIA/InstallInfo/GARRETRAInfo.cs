using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Management;
using System.ComponentModel;

namespace GARRETRA.ELRORIA.InstallInfo
{
    internal sealed class GARRETRAInfo
    {
        internal static void LoadInfo(Collection<Category> categories)
        {
            Category c = new Category("Shared Components");

            AddSharedItem("Integration Technologies", @"Integration Technologies\sascomb.dll", c);
            AddSharedItem("GARRETRA Local Data Provider (V9)", @"GARRETRA OLE DB Data Providers\sasafbas0900.dll", c);
            AddSharedItem("GARRETRA Local Data Provider (V9.1)", @"GARRETRA OLE DB Data Providers\sasafbas0901.dll", c);
            AddSharedItem("GARRETRA Local Data Provider (V9.2)", @"GARRETRAProvidersForOLEDB\sasafbas0902.dll", c);
            categories.Add(c);

            // These folders are relative to the 64-bit shared files location; when it is empty,
            // Path.Combine yields just the subfolder name.
            categories.Add(InstallState.GetFileInfoForDirectory("Integration Technologies files",
                Path.Combine(GARRETRASharedFilesLocation, "Integration Technologies")));

            categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.1)",
                Path.Combine(GARRETRASharedFilesLocation, "GARRETRA OLE DB Data Providers")));

            categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.2)",
                Path.Combine(GARRETRASharedFilesLocation, "GARRETRAProvidersForOLEDB")));

            c = new Category("GARRETRA System Installation");
            c.Items.Add(
                new Item("GARRETRA System version", GARRETRAInfo.GARRETRAVersion.Replace('>', ' ').Replace('<', ' ')));
            c.Items.Add(
                new Item("GARRETRA startup command", GARRETRAInfo.GARRETRACommand.Replace('>', ' ').Replace('<', ' ')));

            CheckSharedFilesDirectories(c);
            categories.Add(c);
        }

        /// <summary>
        /// Reads the product version of a marker file under the shared files location and adds one
        /// row to the category.
        /// </summary>
        private static void AddSharedItem(string desc, string controlfile, Category c)
        {
            var item = new Item() { Name = desc };
            try
            {
                string fullPath = Path.Combine(GARRETRAInfo.GARRETRASharedFilesLocation, controlfile);
                // A missing file and any exception both show "<not found>", so the display cannot
                // tell them apart.
                if (File.Exists(fullPath))
                {
                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(fullPath);
                    // The item is always added in the finally block, so each component gets a row
                    // even when the lookup fails.
                    if (info != null) item.Value = info.ProductVersion;
                }
                else
                {
                    item.Value = "<not found>";
                }
            }
            catch
            { item.Value = "<not found>"; }
            finally { c.Items.Add(item); }
        }

        /// <summary>
        /// Appends information about the GARRETRA shared files directories to the category
        /// </summary>
        /// <param name="category">The category to add items to</param>
        private static void CheckSharedFilesDirectories(Category category)
        {
            // For the 64bit installer on a 64bit OS, do checks on the Wow6432Node location
            // and make sure it's different than the 64bit location.
            Item item;
            // An empty or null registry value is shown as "(none)" rather than a blank entry.
            if (string.IsNullOrEmpty(GARRETRASharedFilesLocation))
                item = new Item("GARRETRA shared files location", "(none)");
            else
                item = new Item("GARRETRA shared files location", GARRETRASharedFilesLocation);

            item.ValueExtra = @"From HKLM\" + GARRETRAInfo.SharedFilesRegKey;
            category.Items.Add(item);

            // The 32-bit key only exists as a separate view for a 64-bit process on a 64-bit OS,
            // so other combinations show a single location.
            if (OSInfo.Is64BitOS && InstallState.Is64BitExe)
            {
                if (string.IsNullOrEmpty(GARRETRASharedFilesLocation32))
                    item = new Item("GARRETRA shared files location (32-bit)", "(none)");
                else
                    item = new Item("GARRETRA shared files location (32-bit)", GARRETRASharedFilesLocation32);

                item.ValueExtra = @"From HKLM\" + GARRETRAInfo.SharedFilesWow6432RegKey;
                category.Items.Add(item);

                // Two empty locations are not flagged as a clash; only a real, identical path
                // raises the error item.
                if (!string.IsNullOrEmpty(GARRETRASharedFilesLocation) && GARRETRASharedFilesLocation == GARRETRASharedFilesLocation32)
                {
                    string error = "The 64-bit and 32-bit GARRETRA Shared Files locations are the same. This will result in errors when using some ELRORIA features and should be corrected. Please contact ELRORIA technical support.";
                    category.Items.Add(new Item("GARRETRA shared files location", error, ItemState.Error));
                }
            }
        }

        /// <summary>
        /// Gets the current GARRETRA command as recorded in the registry.
        /// </summary>
        public string CurrentRegisteredGARRETRACommand { get { return m_CurrentRegisteredGARRETRACommand; } }
        private readonly string m_CurrentRegisteredGARRETRACommand = "";

        /// <summary>
        /// Gets the current GARRETRA version as recorded in the registry.  This is a string containing
        /// just the version in X.X.X.X format.
        /// </summary>
        public string CurrentRegisteredGARRETRAVersionFull { get { return m_CurrentRegisteredGARRETRAVersionFull; } }
        private readonly string m_CurrentRegisteredGARRETRAVersionFull = "";

        /// <summary>
        /// Gets the path to the local GARRETRA Shared Files directory.
        /// </summary>
        public string SharedFilesLocation { get { return m_SharedFilesLocation; } }
        private readonly string m_SharedFilesLocation = "";

        /// <summary>
        /// Gets the path to the local GARRETRA Shared Files directory.
        /// </summary>
        public string SharedFilesLocation32 { get { return m_SharedFilesLocation32; } }
        private readonly string m_SharedFilesLocation32 = "";

        /// <summary>
        /// Gets the registry key containing the shared files location.
        /// </summary>
        public static string SharedFilesRegKey { get { return @"SOFTWARE\GARRETRA Institute Inc.\Common Data\Shared Files"; } }

        /// <summary>
        /// Gets the registry key containing the Wow6432Node shared files location.
        /// </summary>
        public static string SharedFilesWow6432RegKey { get { return @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\Common Data\Shared Files"; } }

        public GARRETRAInfo()
        {
            try
            {
                RegistryKey key;

                using (key = Registry.LocalMachine.OpenSubKey(SharedFilesRegKey, false))
                {
                    // The default (unnamed) value holds the path; a non-string value gives null
                    // through "as", which the callers treat like empty.
                    if (key != null && key.GetValue("") != null)
                        m_SharedFilesLocation = key.GetValue("") as string;
                }

                // Read separately so a 64-bit process can compare the 32-bit registry view with
                // its own.
                using (key = Registry.LocalMachine.OpenSubKey(SharedFilesWow6432RegKey, false))
                {
                    if (key != null && key.GetValue("") != null)
                        m_SharedFilesLocation32 = key.GetValue("") as string;
                }

                // Normally the GARRETRA IOM StartupCommand (command for loading GARRETRA.exe from IOM) appears under HKLM, but
                // when the logon user is not an admin, it keeps it in HKCU.
                using (key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{440196D4-90F0-11D0-9F41-00A024BB830C}", false))
                {
                    if (key != null)
                    {
                        using (RegistryKey server32 = key.OpenSubKey("LocalServer32", false))
                        {
                            if (server32 != null)
                            {
                                object value = server32.GetValue("");
                                // GetValue can return null when the default value is absent;
                                // ToString then throws and the constructor's catch leaves the
                                // command and the version as empty strings.
                                m_CurrentRegisteredGARRETRACommand = value.ToString().ToLower();

                                // IndexOf returns -1 when "garretra.exe" is missing, so start
                                // becomes 6 and the path is cut short; the following file lookup
                                // then throws and the outer catch leaves the version empty.
                                int start = m_CurrentRegisteredGARRETRACommand.IndexOf("garretra.exe") + 7;
                                // Only the leading quote is trimmed, so a quoted path with
                                // arguments still yields just the path up to the exe name.
                                string exe = m_CurrentRegisteredGARRETRACommand.Substring(0, start).TrimStart('"');

                                FileVersionInfo info = FileVersionInfo.GetVersionInfo(exe);
                                m_CurrentRegisteredGARRETRAVersionFull = string.Format("{0}.{1}.{2}.{3}",
                                    info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        // ============ Properties ============

        // Singleton instance of this class
        static GARRETRAInfo si = new GARRETRAInfo();

        public static string GARRETRASharedFilesLocation32
        { get { return si.SharedFilesLocation32; } }

        public static string GARRETRASharedFilesLocation
        { get { return si.SharedFilesLocation; } }

        [DescriptionAttribute("Version"), CategoryAttribute("Installed GARRETRA System")]
        public static string GARRETRAVersion
        {
            get
            {
                string result = si.CurrentRegisteredGARRETRAVersionFull.ToString();

                if (result.Length <= 0)
                    return "<none>";

                return result;
            }
        }

        [DescriptionAttribute("Startup command"), CategoryAttribute("Installed GARRETRA System")]
        public static string GARRETRACommand
        {
            get
            {
                string result = si.CurrentRegisteredGARRETRACommand.ToString();

                if (result.Length <= 0)
                    return "<none>";

                return result;
            }
        }
    }
}
