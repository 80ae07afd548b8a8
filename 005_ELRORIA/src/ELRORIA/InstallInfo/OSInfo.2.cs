/*
 * Collects operating system, memory, environment and reboot details into an "Operating System"
 * category. A private constructor runs InitInfo once for the static instance oi, created at type
 * initialization. InitInfo caches the service pack, MDAC and Internet Explorer versions, the
 * processor architecture and the release id, and LoadInfo and Is64BitOS read those cached values.
 * Other values are fetched fresh each time LoadInfo runs, among them the memory figures from
 * ComputerInfo, the client session kind, the last reboot time and the pending reboot state. Native
 * calls go through NativeMethods, apart from NetApiBufferFree, which is declared here.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;
using System.Windows.Forms;

namespace ELRORIA.InstallInfo
{
    internal class OSInfo
    {

        private OSInfo()
        {
            InitInfo();
        }

        /// <summary>
        /// Builds one category, adding items in the order they are listed, and appends it to
        /// categories at the end.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories, bool advancedOutput)
        {
            // ComputerInfo supplies the OS name, the version and the four memory figures.
            ComputerInfo cinfo = new ComputerInfo();
            
            Category osinfo = new Category("Operating System");
            osinfo.Items.Add(new Item("Machine name", MachineName,HasPii.Yes));
            osinfo.Items.Add(new Item("Date/Time", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(),HasPii.No));
            osinfo.Items.Add(new Item("OS", cinfo.OSFullName,HasPii.No));
            
            string OsVersion = cinfo.OSVersion;
            // The release id is appended only when it is non-blank; for example, OSVersion
            // "10.0.18363.0" with ReleaseId "1909" gives "10.0.18363.0 (1909)". InitInfo sets
            // ReleaseId to empty when the registry value cannot be read.
            if(System.String.IsNullOrWhiteSpace(ReleaseId) == false)
                OsVersion += " (" + ReleaseId + ")";
            osinfo.Items.Add(new Item("Version", OsVersion, HasPii.No));

            // The service pack, architecture, MDAC and IE versions come from values cached by
            // InitInfo when oi was created.
            osinfo.Items.Add(new Item("Service pack", oi.ServicePack, HasPii.No));
            osinfo.Items.Add(new Item("Architecture", oi.Architecture, HasPii.No));
            osinfo.Items.Add(new Item("Processor Count", System.Environment.ProcessorCount.ToString(), HasPii.No));
            osinfo.Items.Add(new Item("Total Physical Memory", Utilities.FormatMB(cinfo.TotalPhysicalMemory), HasPii.No));
            osinfo.Items.Add(new Item("Avail Physical Memory", Utilities.FormatMB(cinfo.AvailablePhysicalMemory), HasPii.No));
            osinfo.Items.Add(new Item("Total Virtual Memory", Utilities.FormatMB(cinfo.TotalVirtualMemory), HasPii.No));
            osinfo.Items.Add(new Item("Avail Virtual Memory", Utilities.FormatMB(cinfo.AvailableVirtualMemory), HasPii.No));
            osinfo.Items.Add(new Item("Windows system directory", SystemDirectory,HasPii.Yes));
            // DotNetInfo.LoadInfo receives this same category, so whatever it adds appears between
            // the system directory and MDAC version items.
            DotNetInfo.LoadInfo(osinfo);
            osinfo.Items.Add(new Item("MDAC version", oi.MDACVersion, HasPii.No));
            osinfo.Items.Add(new Item("Default web browser", DefaultWebBrowser, HasPii.No));
            osinfo.Items.Add(new Item("Internet Explorer version", oi.IEVersion, HasPii.No));
            // TMP and TEMP are read from this process's environment at call time.
            osinfo.Items.Add(new Item("Temp File location (TMP)", Utilities.GetLongPathName(System.Environment.GetEnvironmentVariable("TMP")),HasPii.Yes));
            osinfo.Items.Add(new Item("Temp File location (TEMP)", Utilities.GetLongPathName(System.Environment.GetEnvironmentVariable("TEMP")),HasPii.Yes));
            osinfo.Items.Add(new Item("Client session", ClientSessionInfo(),HasPii.No));
            osinfo.Items.Add(new Item("Regional Language Setting", RegionalLanguageSetting,HasPii.No));
            osinfo.Items.Add(new Item("Last Reboot", LastRebootDateTime.ToString(), HasPii.No));
            // Appends exactly one "Pending Reboot" item, whether the check succeeds or throws,
            // before the category is added.
            CheckForPendingReboot(osinfo);

            categories.Add(osinfo);
        }

        //***************************************************************************
        internal static bool Is64BitOS
        {
            // Reads the architecture that GetNativeSystemInfo reported, so a 32-bit process on a
            // 64-bit OS still gets true. Only AMD64 and IA64 count as 64-bit; any other value,
            // including the zero left when InitInfo could not read it, gives false.
            get
            {
                // eg. AMD guest on Intel host has the flag
                if (OSInfo.oi.ProcessorArchitecture == NativeMethods.PROCESSOR_ARCHITECTURE_AMD64)
                    return true;

                // Some Intel processors also have this processor flag
                if (OSInfo.oi.ProcessorArchitecture == NativeMethods.PROCESSOR_ARCHITECTURE_IA64)
                    return true;

                return false;
            }
        }

        //***************************************************************************
        internal static string ProgramFilesx86()
        {
            // On a 32-bit OS the plain Program Files folder is the 32-bit one, so that folder is
            // returned instead.
            return OSInfo.Is64BitOS
                ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86)
                : System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        //***************************************************************************
        internal static string MachineName
        {
            get
            {
                return System.Environment.MachineName;
            }
        }
        internal static string UserProfilePath
        {
            get
            {
                // DoNotVerify returns the path without checking that the folder exists.
                return System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile
                    , Environment.SpecialFolderOption.DoNotVerify);
            }
        }
        //***************************************************************************
        private static string ClientSessionInfo()
        {
            // A non-zero SM_REMOTESESSION metric means the process runs in a remote desktop
            // session.
            return NativeMethods.GetSystemMetrics(NativeMethods.SM_REMOTESESSION) == 0 ? "Running on console" : "Terminal services client";
        }

        //***************************************************************************
        private static void CheckForPendingReboot(Category cat)
        {
            // valueFound both selects the Warning state and skips the second check once the first
            // one succeeds.
            bool valueFound = false;
            string value = "No";
            try
            {
                using (RegistryKey session = Registry.LocalMachine.OpenSubKey("SYSTEM\\\\CurrentControlSet\\\\Control\\\\Session Manager", false ))
                {
                    if ( session != null )
                    {
                        using (RegistryKey renFiles = session.OpenSubKey("FileRenameOperations", false))
                        {
                            if (renFiles != null)
                            {
                                // Any value under FileRenameOperations that is a non-empty string
                                // counts as pending; values of other types become null through the
                                // "as" cast and are ignored.
                                string[] names = renFiles.GetValueNames();
                                foreach (var pendingFileRenameOpName in names)
                                {
                                    var op = renFiles.GetValue(pendingFileRenameOpName) as string;
                                    if (op != null && op.Length > 0)
                                    {
                                        valueFound = true;
                                        value = @"Yes: HKLM\SYSTEM\CurrentControlSet\Control\Session Manager\FileRenameOperations contains pending operations.";
                                        break;
                                    }
                                }
                            }
                            // This fallback runs whenever the first check found nothing, including
                            // when the FileRenameOperations subkey is absent.
                            if (!valueFound)
                            {
                                // PendingFileRenameOperations is read as a multi-string; a value
                                // of another type, or an empty array, leaves the answer "No".
                                string[] values = session.GetValue("PendingFileRenameOperations") as string[];
                                if (values != null)
                                {
                                    valueFound = values.Length > 0;
                                    if (valueFound)
                                        value = @"Yes: HKLM\SYSTEM\CurrentControlSet\Control\Session Manager has a PendingFileRenameOperations value.";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // When an exception occurs, only this error item is added for "Pending Reboot".
                cat.Items.Add(new Item("Pending Reboot", "An error occurred processing this item.", ItemState.Error, HasPii.No));
                return;
            }
            
            // The item is Warning when a pending operation was found and Normal with "No"
            // otherwise.
            cat.Items.Add(new Item("Pending Reboot", value, valueFound ? ItemState.Warning : ItemState.Normal, HasPii.No));
        }

        //***************************************************************************
        internal static string GetServicePack()
        {
            // dwOSVersionInfoSize must hold the structure size before GetVersionEx is called,
            // because the call uses it to tell which structure it was given.
            NativeMethods.OSVERSIONINFO osinfo = new NativeMethods.OSVERSIONINFO();
            osinfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(NativeMethods.OSVERSIONINFO));
            NativeMethods.GetVersionEx(ref osinfo);
            // An empty service pack string is reported as "No Service Pack Installed".
            if (string.IsNullOrEmpty(osinfo.szCSDVersion))
                return "No Service Pack Installed";
            return osinfo.szCSDVersion;
        }

        /// <summary>
        /// Set by InitInfo. It is empty after a failed registry read, and null only if InitInfo
        /// stopped before reaching that step.
        /// </summary>
        private static string ReleaseId { get; set; }


        internal string MDACVersion
        {
            get
            {
                return mMDACVersion;
            }
        }
        internal string IEVersion
        {

            get
            {
                return mIEVersion;
            }
        }
        internal string ServicePack
        {
            get
            {
                return mServicePack;
            }
        }
        internal string Architecture
        {
            get
            {
                return mArchitecture;
            }
        }
        internal ushort ProcessorArchitecture
        {
            get
            {
                return mProcessorArchitecture;
            }
        }

        /// <summary>
        /// Filled once by InitInfo; a field stays null if InitInfo stopped before reaching it.
        /// </summary>
        protected string mServicePack;
        protected string mMDACVersion;
        protected string mIEVersion;
        protected string mArchitecture;
        protected ushort mProcessorArchitecture;



        /// <summary>
        /// Each lookup after the service pack has its own try, so a failure there sets only that
        /// field to "unknown" (or empty for ReleaseId) and the rest still run. A missing key makes
        /// OpenSubKey return null and a missing value makes GetValue return null; either way the
        /// next call throws and lands in that catch. The outer catch sees only a failure from
        /// GetServicePack, which skips all later steps and writes the message to trace output.
        /// </summary>
        protected void InitInfo()
        {
            try
            {
                mServicePack = GetServicePack();
                try
                {
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\DataAccess", false))
                    {
                        object o = reg.GetValue("FullInstallVer");
                        mMDACVersion = o.ToString();
                    }
                }
                catch
                {

                    mMDACVersion = "unknown";
                }
   
                try
                {
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Internet Explorer", false))
                {
                    object o = reg.GetValue("Version");
                    mIEVersion = o.ToString();
                }
                }
                catch
                {
                    mIEVersion = "unknown";
                }

                try
                {
                    // GetNativeSystemInfo reports the machine's own architecture even to a 32-bit
                    // process running under WOW64.
                    NativeMethods.SYSTEM_INFO si = new NativeMethods.SYSTEM_INFO();
                    NativeMethods.GetNativeSystemInfo(ref si);
                    mProcessorArchitecture = si.uProcessorInfo.wProcessorArchitecture;
                    string arch = "";
                    // A value not matched below leaves Architecture as an empty string rather than
                    // "unknown".
                    switch (mProcessorArchitecture)
                    {
                        case NativeMethods.PROCESSOR_ARCHITECTURE_AMD64:
                            arch = "x64 (AMD or Intel)";
                            break;
                        case NativeMethods.PROCESSOR_ARCHITECTURE_IA64:
                            arch = "IA64";
                            break;
                        case NativeMethods.PROCESSOR_ARCHITECTURE_INTEL:
                            arch = "x86 (32-bit)";
                            break;
                        case NativeMethods.PROCESSOR_ARCHITECTURE_UNKNOWN:
                            arch = "Unknown processor";
                            break;

                    }
                    mArchitecture = arch;
                }
                catch
                {
                    mArchitecture = "unknown";
                }
                
                try
                {
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", false))
                    {
                        object o = reg.GetValue("ReleaseID");
                        ReleaseId = o.ToString();
                    }
                }
                catch
                {
                    ReleaseId = "";
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Frees the buffer that NetStatisticsGet allocates.
        /// </summary>
        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr Buffer);

        /// <summary>
        /// Uses StatisticsStartTime from the LanmanWorkstation statistics, a file time, as the last
        /// reboot time.
        /// </summary>
        internal static DateTime LastRebootDateTime
        {
            get
            {
                IntPtr bufResult = IntPtr.Zero;
                int result = NativeMethods.NetStatisticsGet(null, "LanmanWorkstation", 0, 0, out bufResult);

                NativeMethods.STAT_WORKSTATION_0 stats = new NativeMethods.STAT_WORKSTATION_0();
                // If the call fails, stats stays zeroed and FromFileTime(0) yields 1 January 1601
                // converted to local time. The buffer returned by the call is freed after reading.
                if(result == 0)
                    stats = (NativeMethods.STAT_WORKSTATION_0)Marshal.PtrToStructure(bufResult, typeof(NativeMethods.STAT_WORKSTATION_0));
                if (bufResult != IntPtr.Zero)
                    NetApiBufferFree(bufResult);

                return DateTime.FromFileTime(stats.StatisticsStartTime);
            }
        }

        /// <summary>
        /// Static instance whose constructor runs InitInfo when OSInfo is first used; Is64BitOS and
        /// LoadInfo depend on it.
        /// </summary>
        private static OSInfo oi = new OSInfo();

        
        [System.ComponentModel.Description("Default Web Browser")]
        [System.ComponentModel.Category("Operating System")]
        internal static string DefaultWebBrowser
        {
            // Gets the description of the program that opens .html files; a COMException and a
            // null result both give an empty string.
            get
            {
                string strProgId;
                try
                {
                    strProgId = ShlwApi.GetFriendlyAppNameByExtension(".html");
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    strProgId = string.Empty;
                }
                return strProgId ?? String.Empty;
            }
        }

        internal static string RegionalLanguageSetting
        {
            get
            {
                // Uses the EnglishName of the current thread's culture, for example "English
                // (United States)".
                return System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName;
            }
        }

        [System.ComponentModel.Description("Windows System Directory")]
        [System.ComponentModel.Category("Operating System")]
        internal static string SystemDirectory
        {
            get
            {
                return System.Environment.SystemDirectory.ToString();
            }
        }
    }
}
