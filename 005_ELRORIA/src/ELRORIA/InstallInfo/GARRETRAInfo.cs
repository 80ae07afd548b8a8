using System;
using System.Diagnostics;
using System.IO;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Linq;
using System.Reflection.Emit;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Summary description for GARRETRAInfo.
    /// </summary>
    internal sealed class GARRETRAInfo
    {
        internal static void LoadInfo(Collection<Category> categories)
        {
            if (InstallState.HasVersionInRange(7, 17))
            {
                Category sharedFileComponents = new Category("GARRETRA Shared Components");
                AddSharedItem("GARRETRA Integration Technologies", @"Integration Technologies\sascomb.dll", sharedFileComponents);
                AddSharedItem("GARRETRA Local Data Provider (V9)", @"GARRETRA OLE DB Data Providers\sasafbas0900.dll", sharedFileComponents);
                AddSharedItem("GARRETRA Local Data Provider (V9.1)", @"GARRETRA OLE DB Data Providers\sasafbas0901.dll", sharedFileComponents);
                AddSharedItem("GARRETRA Local Data Provider (V9.2)", @"GARRETRAProvidersForOLEDB\sasafbas0902.dll", sharedFileComponents);
                categories.Add(sharedFileComponents);

                // Each listing is rooted at the 64-bit shared-files folder read by the
                // constructor.
                categories.Add(InstallState.GetFileInfoForDirectory("Integration Technologies files", Path.Combine(GARRETRASharedFilesLocation, "Integration Technologies")));
                categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.1)", Path.Combine(GARRETRASharedFilesLocation, "GARRETRA OLE DB Data Providers")));
                categories.Add(InstallState.GetFileInfoForDirectory("GARRETRA OLE DB Data Provider files (9.2)", Path.Combine(GARRETRASharedFilesLocation, "GARRETRAProvidersForOLEDB")));

                // GARRETRA System
                Category garretraSystemInstallation = new Category("GARRETRA System Installation");
                garretraSystemInstallation.Items.Add(new Item("GARRETRA System version", GARRETRAVersion.Replace(">", " ").Replace("<", " "), HasPii.No));  // Replace "<" or ">" characters that may be in the command-line string.
                garretraSystemInstallation.Items.Add(new Item("GARRETRA startup command", GARRETRACommand.Replace(">", " ").Replace("<", " "), HasPii.Yes)); // Replace "<" or ">" characters that may be in the command-line string.
                CheckSharedFilesDirectories(garretraSystemInstallation);
                categories.Add(garretraSystemInstallation);
            }
        }


        /// <summary>
        /// Adds one item named desc to c whether or not the file was found, since the add sits in
        /// finally. The value is the product version of controlfile under the shared-files folder,
        /// or &lt;not found&gt; when the file is absent or any step throws.
        /// </summary>
        private static void AddSharedItem(string desc, string controlfile, Category c)
        {
            Item result = new Item();
            result.Name = desc;
            try
            {
                string ctrlFile = Path.Combine(GARRETRASharedFilesLocation, controlfile);
                if (File.Exists(ctrlFile))
                {
                    FileVersionInfo x = FileVersionInfo.GetVersionInfo(ctrlFile);
                    if (x != null)
                        result.Value = x.ProductVersion;
                }
                else
                    result.Value = "<not found>";

            }
            catch
            {
                result.Value = "<not found>";
            }
            finally
            {
                c.Items.Add(result);
            }
        }

        private static void CheckSharedFilesDirectories(Category category)
        {
            Item item;
            if (string.IsNullOrEmpty(GARRETRASharedFilesLocation))
                item = new Item("GARRETRA shared files location", "(none)", HasPii.No);
            else
                item = new Item("GARRETRA shared files location", GARRETRASharedFilesLocation, HasPii.Yes);

            // ValueExtra records which HKLM key the location came from.
            item.ValueExtra = "From HKLM\\" + SharedFilesRegKey;
            category.Items.Add(item);

            // The 32-bit location is shown and compared only when both the OS and this executable
            // are 64-bit.
            if (!(OSInfo.Is64BitOS && InstallState.Is64BitExe))
                return;

            if (string.IsNullOrEmpty(GARRETRASharedFilesLocation32))
                item = new Item("GARRETRA shared files location (32-bit)", "(none)", HasPii.No);
            else
                item = new Item("GARRETRA shared files location (32-bit)", GARRETRASharedFilesLocation32, HasPii.Yes);

            item.ValueExtra = "From HKLM\\" + SharedFilesWow6432RegKey;
            category.Items.Add(item);

            //Add a warning if SharedFilesRegKey and SharedFilesWow6432RegKey are both set to the same thing GARRETRA shared files location.
            if (!string.IsNullOrEmpty(GARRETRASharedFilesLocation) && GARRETRASharedFilesLocation == GARRETRASharedFilesLocation32)
            {
                // Reached only when the 64-bit location is non-empty and equal to the 32-bit one,
                // so two empty locations raise no error.
                string warning = "The 64-bit and 32-bit GARRETRA Shared Files locations are the same. This will result in errors when using some ELRORIA features and should be corrected. Please contact ELRORIA technical support.";
                category.Items.Add(new Item("GARRETRA shared files location", warning, ItemState.Error, HasPii.Yes));
            }
        }

        /// <summary>
        /// Instance views of the fields; the static properties below reach them through si.
        /// </summary>
        public string CurrentRegisteredGARRETRACommand
        {
            get { return m_CurrentRegisteredGARRETRACommand; }
        }

        public string CurrentRegisteredGARRETRAVersionFull
        {
            get { return m_CurrentRegisteredGARRETRAVersionFull; }
        }


        public string SharedFilesLocation
        {
            get { return m_SharedFilesLocation; }
        }

        public string SharedFilesLocation32
        {
            get { return m_SharedFilesLocation32; }
        }
        public static string SharedFilesRegKey
        {
            get
            {
                return @"SOFTWARE\GARRETRA Institute Inc.\Common Data\Shared Files";
            }
        }

        public static string SharedFilesWow6432RegKey
        {
            get
            {
                return @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\Common Data\Shared Files";
            }
        }

        /// <summary>
        /// Set only in the constructor. Each stays empty when its registry value is missing or an
        /// earlier read in the constructor threw.
        /// </summary>
        private readonly string m_CurrentRegisteredGARRETRACommand = "";
        private readonly string m_CurrentRegisteredGARRETRAVersionFull = "";
        private readonly string m_SharedFilesLocation = "";
        private readonly string m_SharedFilesLocation32 = "";

        /// <summary>
        /// Everything is read inside one try, so an exception stops the remaining reads while
        /// values already read are kept.
        /// </summary>
        public GARRETRAInfo()
        {
            //  find all the info in the registry
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SharedFilesRegKey, false))
                {
                    // GetValue with an empty name reads the key's default value, which holds the
                    // folder path.
                    if (key != null && null != key.GetValue(""))
                        m_SharedFilesLocation = key.GetValue("") as string;
                }

                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SharedFilesWow6432RegKey, false))
                {
                    if (key != null && null != key.GetValue(""))
                        m_SharedFilesLocation32 = key.GetValue("") as string;
                }


                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{440196D4-90F0-11D0-9F41-00A024BB830C}", false))
                {
                    if (key != null)
                    {
                        using (RegistryKey key2 = key.OpenSubKey("LocalServer32", false))
                        {
                            if (key2 != null)
                            {
                                object val = key2.GetValue("");
                                // Lower-casing lets the search below match the executable name in
                                // any case. The whole command is also kept in this form for
                                // display.
                                m_CurrentRegisteredGARRETRACommand = val.ToString().ToLower();
                                // the localserver32 value has the full path to the garretra executable plus some args
                                int garretraIndex = m_CurrentRegisteredGARRETRACommand.IndexOf("garretra.exe") + "garretra.exe".Length;
                                string garretraExeLoc = m_CurrentRegisteredGARRETRACommand.Substring(0, garretraIndex);
                                // crack open the exe to the file version
                                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(garretraExeLoc);
                                // Formatted as major.minor.build.private from the file's version
                                // resource.
                                m_CurrentRegisteredGARRETRAVersionFull = String.Format("{0}.{1}.{2}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // dont want to crap out here
            }
        }

        /// <summary>
        /// Both location properties forward to si, so they return what the constructor read and
        /// never change afterwards.
        /// </summary>
        public static string GARRETRASharedFilesLocation32
        {
            get
            {
                return si.SharedFilesLocation32;
            }
        }


        public static string GARRETRASharedFilesLocation
        {
            get
            {
                return si.SharedFilesLocation;
            }
        }

        [System.ComponentModel.Description("Version")]
        [System.ComponentModel.Category("Installed GARRETRA System")]
        public static string GARRETRAVersion
        {
            get
            {
                string v = si.CurrentRegisteredGARRETRAVersionFull.ToString();
                if (v.Length > 0)
                    return v;
                else
                    return "<none>";
            }
        }

        [System.ComponentModel.Description("Startup command")]
        [System.ComponentModel.Category("Installed GARRETRA System")]
        public static string GARRETRACommand
        {
            get
            {
                string v = si.CurrentRegisteredGARRETRACommand.ToString();
                if (v.Length > 0)
                    return v;
                else
                    return "<none>";
            }
        }

        /// <summary>
        /// Created with the static fields, so the registry is read once per process.
        /// </summary>
        private static GARRETRAInfo si = new GARRETRAInfo();
    }
}
