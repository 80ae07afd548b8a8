/*
 * Collects operating system facts into one Operating System category. Values that need registry
 * reads or native calls are held by a single private instance, oi, created with the static fields.
 * Its constructor runs InitInfo, which fills the service pack, data access and browser version
 * fields and the static ReleaseId; the instance also queries WMI for the processor. LoadInfo mixes
 * those cached values with live ones from ComputerInfo, Environment, native calls and the
 * registry. It lets DotNetInfo add its items into the same category and finishes with the pending
 * reboot check.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Management;

namespace ELRORIA.InstallInfo
{
    class OSInfo
    {
        /// <summary>
        /// Set once by InitInfo and exposed read-only through the properties below.
        /// </summary>
        protected string mServicePack;
        protected string mMDACVersion;
        protected string mIEVersion;
        protected string mArchitecture;
        protected ushort mProcessorArchitecture;
        /// <summary>
        /// Initialized per instance by a WMI query. Since oi is the only instance, the query runs
        /// once.
        /// </summary>
        private string ProcessorArchitecture { get; set; } = RetrieveProcessorArchitecture();

        /// <summary>
        /// Private so that oi stays the only instance.
        /// </summary>
        private OSInfo()
        {
            InitInfo();
        }

        /// <summary>
        /// Builds the category in a fixed order, which is the order the items sit in. Static fields
        /// are initialized before their first use, so oi has already run InitInfo and set ReleaseId
        /// by the time they are read here.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories, bool advancedOutput)
        {
            Microsoft.VisualBasic.Devices.ComputerInfo ci =
                new Microsoft.VisualBasic.Devices.ComputerInfo();

            Category cat = new Category("Operating System");
            cat.Items.Add(new Item("Machine name", MachineName, HasPii.Yes));
            cat.Items.Add(new Item("Date/Time", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString(), HasPii.No));
            cat.Items.Add(new Item("OS", ci.OSFullName, HasPii.No));
            string ver = ci.OSVersion;
            // For example, version text V with ReleaseId R reads V (R). An empty or blank
            // ReleaseId leaves the version bare.
            if (!string.IsNullOrWhiteSpace(ReleaseId))
                ver = ver + " (" + ReleaseId + ")";
            cat.Items.Add(new Item("Version", ver, HasPii.No));
            cat.Items.Add(new Item("Service pack", oi.ServicePack, HasPii.No));
            cat.Items.Add(new Item("Architecture", oi.Architecture, HasPii.No));
            cat.Items.Add(new Item("Processor", oi.ProcessorArchitecture, HasPii.No));
            cat.Items.Add(new Item("Processor Count", Environment.ProcessorCount.ToString(), HasPii.No));
            // Utilities.FormatMB turns the byte counts from ComputerInfo into display text.
            cat.Items.Add(new Item("Total Physical Memory", Utilities.FormatMB(ci.TotalPhysicalMemory), HasPii.No));
            cat.Items.Add(new Item("Avail Physical Memory", Utilities.FormatMB(ci.AvailablePhysicalMemory), HasPii.No));
            cat.Items.Add(new Item("Total Virtual Memory", Utilities.FormatMB(ci.TotalVirtualMemory), HasPii.No));
            cat.Items.Add(new Item("Avail Virtual Memory", Utilities.FormatMB(ci.AvailableVirtualMemory), HasPii.No));
            cat.Items.Add(new Item("Windows system directory", SystemDirectory, HasPii.Yes));
            // DotNetInfo appends its own items here, right after the system directory entry.
            DotNetInfo.LoadInfo(cat);

            cat.Items.Add(new Item("MDAC version", oi.MDACVersion, HasPii.No));
            cat.Items.Add(new Item("Default web browser", DefaultWebBrowser, HasPii.No));
            cat.Items.Add(new Item("Internet Explorer version", oi.IEVersion, HasPii.No));

            cat.Items.Add(new Item("Temp File location (TMP)", Utilities.GetLongPathName(Environment.GetEnvironmentVariable("TMP")), HasPii.Yes));
            cat.Items.Add(new Item("Temp File location (TEMP)", Utilities.GetLongPathName(Environment.GetEnvironmentVariable("TEMP")), HasPii.Yes));

            cat.Items.Add(new Item("Client session", ClientSessionInfo(), HasPii.No));
            cat.Items.Add(new Item("Regional Language Setting", RegionalLanguageSetting, HasPii.No));

            cat.Items.Add(new Item("Last Reboot", LastRebootDateTime.ToString(), HasPii.No));

            CheckForPendingReboot(cat);

            categories.Add(cat);
        }

        internal static bool Is64BitOS
        {
            // Reads the native architecture that GetNativeSystemInfo reported, so a 32-bit process
            // on a 64-bit OS still returns true.
            get
            {
                // eg. AMD guest on Intel host has the flag
                if (OSInfo.oi.mProcessorArchitecture == NativeMethods.PROCESSOR_ARCHITECTURE_AMD64)
                    return true;

                // Some Intel processors also have this processor flag
                if (OSInfo.oi.mProcessorArchitecture == NativeMethods.PROCESSOR_ARCHITECTURE_IA64)
                    return true;

                return false;
            }
        }

        internal static string ProgramFilesx86()
        {
            // On a 32-bit OS there is no separate x86 folder, so the ordinary Program Files path
            // is returned instead.
            return OSInfo.Is64BitOS
                ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
                : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }

        internal static string MachineName
        {
            get
            {
                return Environment.MachineName;
            }
        }

        internal static string UserProfilePath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify);
            }
        }

        /// <summary>
        /// GetSystemMetrics with SM_REMOTESESSION is nonzero inside a remote desktop session and
        /// zero at the local console.
        /// </summary>
        private static string ClientSessionInfo()
        {
            int nSessionType = NativeMethods.GetSystemMetrics(NativeMethods.SM_REMOTESESSION);
            if (nSessionType == 0)
                return "Running on console";

            return "Terminal services client";
        }

        /// <summary>
        /// Looks for queued file rename operations, which Windows applies at the next restart. It
        /// first looks for any non-empty string value under the FileRenameOperations subkey. Only
        /// when that finds nothing does it look for a non-empty PendingFileRenameOperations
        /// multi-string on the Session Manager key. A hit gives a Warning item naming where it was
        /// found.
        /// </summary>
        private static void CheckForPendingReboot(Category cat)
        {
            bool thereIsAPendingReboot = false;
            string thereIsAPendingReboot_String = "No";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\\CurrentControlSet\\Control\\Session Manager", false))
                {
                    if (key != null)
                    {
                        // New locarion - HKLM\SYSTEM\CurrentControlSet\Control\Session Manager\FileRenameOperations
                        using (RegistryKey key2 = key.OpenSubKey("FileRenameOperations", false))
                        {
                            if (null != key2)
                            {
                                foreach (string name in key2.GetValueNames())
                                {
                                    string value = key2.GetValue(name) as string;
                                    if (value != null && value.Length > 0)
                                    {
                                        thereIsAPendingReboot = true;
                                        thereIsAPendingReboot_String = "Yes: HKLM\\SYSTEM\\CurrentControlSet\\Control\\Session Manager\\FileRenameOperations contains pending operations.";
                                        break;
                                    }
                                }
                            }

                            // Original - HKLM\SYSTEM\CurrentControlSet\Control\Session Manager\PendingFileRenameOperations
                            if (!thereIsAPendingReboot)
                            {
                                // The as cast leaves names null when the value is missing or not a
                                // multi-string, so such a value counts as no pending reboot.
                                string[] names = key.GetValue("PendingFileRenameOperations") as string[];
                                if (null != names)
                                {
                                    thereIsAPendingReboot = (names.Length > 0) ? true : false;
                                    if (thereIsAPendingReboot == true)
                                        thereIsAPendingReboot_String = "Yes: HKLM\\SYSTEM\\CurrentControlSet\\Control\\Session Manager has a PendingFileRenameOperations value.";
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception e)
            {
                cat.Items.Add(new Item("Pending Reboot", "An error occurred processing this item.", ItemState.Error, HasPii.No));
                return;
            }


            cat.Items.Add(new Item("Pending Reboot", thereIsAPendingReboot_String,
                thereIsAPendingReboot ? ItemState.Warning : ItemState.Normal, HasPii.No));
        }


        /// <summary>
        /// GetVersionEx needs dwOSVersionInfoSize set to the struct size before the call.
        /// szCSDVersion then holds the service pack text, and an empty value gives the fixed
        /// no-service-pack text.
        /// </summary>
        internal static string GetServicePack()
        {
            NativeMethods.OSVERSIONINFO osInfo = new NativeMethods.OSVERSIONINFO();

            osInfo.dwOSVersionInfoSize = Marshal.SizeOf(typeof(NativeMethods.OSVERSIONINFO));
            NativeMethods.GetVersionEx(ref osInfo);
            if (string.IsNullOrEmpty(osInfo.szCSDVersion))
                return "No Service Pack Installed";

            return osInfo.szCSDVersion;
        }

        /// <summary>
        /// Written by InitInfo while oi is constructed and read by LoadInfo; empty when the value
        /// could not be read.
        /// </summary>
        private static string ReleaseId { get; set; }

        internal string MDACVersion
        {
            get { return mMDACVersion; }
        }

        internal string IEVersion
        {
            get { return mIEVersion; }
        }

        internal string ServicePack
        {
            get { return mServicePack; }
        }

        internal string Architecture
        {
            get { return mArchitecture; }
        }

        /// <summary>
        /// Reads only the first Win32_Processor instance. Architecture code 9 gives the model name
        /// with (x64), and 12 gives it with (ARM64). Any other code, a missing or non-numeric code,
        /// no instances or a WMI failure all give Unknown, without the model name.
        /// </summary>
        internal static string RetrieveProcessorArchitecture()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor"))
                {
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        // ----------------------------------------------------------------------
                        // Get Processor Model (Name)
                        // ----------------------------------------------------------------------
                        string model = obj["Name"] != null ? obj["Name"].ToString() : "Unknown Processor";

                        // ----------------------------------------------------------------------
                        // Get Architecture
                        // ----------------------------------------------------------------------
                        object archObj = obj["Architecture"];
                        if (archObj != null && int.TryParse(archObj.ToString(), out int archInt))
                        {
                            switch (archInt)
                            {
                                case 9:
                                    return $"{model} (x64)";
                                case 12:
                                    return $"{model} (ARM64)";
                                default:
                                    return "Unknown";
                            }
                        }
                        break; // Only check first processor
                    }
                }
            }
            catch
            {
                // ignore if not supported
            }

            return "Unknown";
        }

        /// <summary>
        /// Each registry read sits in its own try, so one failure does not spoil the others. A
        /// missing key or value makes the GetValue or ToString call throw, which the inner catch
        /// turns into unknown, or into an empty ReleaseId.
        /// </summary>
        protected void InitInfo()
        {
            try
            {
                mServicePack = GetServicePack();
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\DataAccess", false))
                    {
                        object version = key.GetValue("FullInstallVer");
                        mMDACVersion = version.ToString();
                    }
                }
                catch
                {
                    mMDACVersion = "unknown";
                }

                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer", false))
                    {
                        object version = key.GetValue("Version");
                        mIEVersion = version.ToString();
                    }
                }
                catch
                {
                    mIEVersion = "unknown";
                }

                try
                {
                    NativeMethods.SYSTEM_INFO si = new NativeMethods.SYSTEM_INFO();
                    NativeMethods.GetNativeSystemInfo(ref si);
                    mProcessorArchitecture = si.uProcessorInfo.wProcessorArchitecture;
                    string arch = "";
                    // Architecture values not listed here leave arch as an empty string.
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
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", false))
                    {
                        object version = key.GetValue("ReleaseID");
                        ReleaseId = version.ToString();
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
        /// Reports when the workstation service began collecting statistics, used here as the last
        /// restart time. NetStatisticsGet returns 0 on success. On any other result the zeroed
        /// struct is used, so the time shown is the FILETIME epoch converted to local time.
        /// </summary>
        internal static DateTime LastRebootDateTime
        {
            get
            {
                IntPtr ptInfo = IntPtr.Zero;

                int n = NativeMethods.NetStatisticsGet(null, "LanmanWorkstation", 0, 0, out ptInfo);

                NativeMethods.STAT_WORKSTATION_0 result = new NativeMethods.STAT_WORKSTATION_0();
                if (n == 0)
                    result = (NativeMethods.STAT_WORKSTATION_0)Marshal.PtrToStructure(
                        ptInfo, typeof(NativeMethods.STAT_WORKSTATION_0));
                if (ptInfo != IntPtr.Zero)
                    NetApiBufferFree(ptInfo);

                return DateTime.FromFileTime(result.StatisticsStartTime);
            }
        }

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// The friendly name of the program that opens .html files, found through ShlwApi. A null
        /// result or a COMException becomes an empty string.
        /// </summary>
        [System.ComponentModel.Description("Default Web Browser")]
        [System.ComponentModel.Category("Operating System")]
        internal static string DefaultWebBrowser
        {
            get
            {
                string ret;

                try
                {
                    ret = ShlwApi.GetFriendlyAppNameByExtension(".html");

                }
                catch (COMException)
                {
                    ret = string.Empty;
                }

                if (ret == null)
                    ret = string.Empty;
                return ret;
            }
        }

        internal static string RegionalLanguageSetting
        {
            get
            {
                // EnglishName gives, for example, English (United States) for the en-US culture.
                return System.Threading.Thread.CurrentThread.CurrentCulture.EnglishName;
            }
        }

        [System.ComponentModel.Description("Windows System Directory")]
        [System.ComponentModel.Category("Operating System")]
        internal static string SystemDirectory
        {
            get
            {
                return Environment.SystemDirectory.ToString();
            }
        }

        /// <summary>
        /// Its constructor runs InitInfo, so the registry and WMI reads happen once per process.
        /// </summary>
        private static OSInfo oi = new OSInfo();
    }
}
