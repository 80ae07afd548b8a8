/*
 * Builds diagnostic report entries about an Excel add-in from files on disk and from Windows
 * registry keys. CheckForAddIn adds items to a caller's Category describing which add-in DLLs sit
 * in an "ExcelProfiler" folder and their file versions and bitness. LoadInfo builds its own "Excel
 * Add-In" category from the COM class registration, Excel's Addins keys and a COM interface
 * registration, then appends it to the caller's collection. Neither method throws on a failed
 * read: each failure becomes an Error item, so the report is still produced.
 */
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Web.UI.WebControls;
using System.Windows.Forms;


namespace ELRORIA.InstallInfo
{
    internal static class ExcelChecker
    {
        /// <summary>
        /// Table pairing each product version string with the expected file versions of the 32-bit
        /// and 64-bit profiler core builds, in ascending product order.
        /// </summary>
        internal static List<AddInVersionInfo> ProfilerVersions = new List<AddInVersionInfo>
        {
            new AddInVersionInfo{ElroriaVersion = "15.0", ProfilerCore32BitVersion = "1.0.7187.26199", ProfilerCore64BitVersion="1.0.7187.26203" },
            new AddInVersionInfo{ElroriaVersion = "15.1", ProfilerCore32BitVersion = "1.0.7326.36380", ProfilerCore64BitVersion="1.0.7326.36382" },
            new AddInVersionInfo{ElroriaVersion = "15.2", ProfilerCore32BitVersion = "1.0.7495.36313", ProfilerCore64BitVersion="1.0.7495.36316" },
            new AddInVersionInfo{ElroriaVersion = "15.2.1", ProfilerCore32BitVersion = "1.0.7559.15150", ProfilerCore64BitVersion="1.0.7559.15153" },
            new AddInVersionInfo{ElroriaVersion = "16.0", ProfilerCore32BitVersion = "1.0.7706.35188", ProfilerCore64BitVersion="1.0.7706.35197"},
            new AddInVersionInfo{ElroriaVersion = "17.0", ProfilerCore32BitVersion = "1.0.7772.34965", ProfilerCore64BitVersion="1.0.7772.34967"},

        };
        internal class AddInVersionInfo
        {
            public string ElroriaVersion;

            public string ProfilerCore32BitVersion;

            public string ProfilerCore64BitVersion;
        }

        /// <summary>
        /// Appends items to the given category, so several add-in checks can share one category;
        /// elroriaDir must be a path that Path.Combine accepts.
        /// </summary>
        internal static void CheckForAddIn(Category category, string elroriaDir)
        {
            // Is there an "ExcelProfiler" folder?
            var profilerDir = Path.Combine(elroriaDir, "ExcelProfiler");
            // A missing folder ends the check with a single "Not Installed" line and no per-file
            // detail.
            if (!Directory.Exists(profilerDir))
            {
                category.Items.Add(new Item("Excel Add-In", "Not Installed", ItemState.Normal, HasPii.No));
                return;
            }

            // Counts the shim files found; it decides both when to write the "Installed" header
            // and whether the install is partial.
            var foundCount = 0;

            var profileFiles = new []{"ELRORIAProfilerGUIAddinShim.dll", "PrileNo.dll"};

            foreach (var file in profileFiles)
            {
                var fullFilePath = Path.Combine(profilerDir, file);
                if (!File.Exists(fullFilePath))
                    continue;

                ++foundCount;

                // The header is written just before the first found file's version line, so it
                // appears only once and only when at least one file exists.
                if (foundCount == 1)
                    category.Items.Add(new Item("Excel Add-In", "Installed", ItemState.Normal, HasPii.No));

                var verStr = "cannot determine";
                var state = ItemState.Normal;
                // Any exception while reading the version or bitness downgrades only this file's
                // line to an Error; the loop continues with the next file.
                try
                {
                    var vInfo = FileVersionInfo.GetVersionInfo(fullFilePath);
                    if (vInfo != null)
                    {
                        verStr = vInfo.FileVersion.Trim();
                        var bitType = Utilities.GetFileBitness(fullFilePath);
                        // Bitness is appended only when the helper returns text, e.g.
                        // "1.0.7706.35188 (32-bit)"; otherwise the bare version is shown.
                        if (!string.IsNullOrWhiteSpace(bitType))
                            verStr = verStr + " (" + bitType + ")";
                    }
                }
                catch
                {
                    verStr = "Error determining version";
                    state = ItemState.Error;
                }
                finally
                {
                    // Runs on success and on failure, so each found file gets exactly one line,
                    // with an empty name so it reads as a sub-line under the header.
                    category.Items.Add(new Item("", file + " " + verStr, state, HasPii.No));
                }
            }

            // Reached when the folder exists but holds neither shim file; this still reports "Not
            // Installed".
            if (foundCount == 0)
            {
                category.Items.Add(new Item("Excel Add-In", "Not Installed", ItemState.Normal, HasPii.No));
                return;
            }

            // partially installed?

            if (foundCount != profileFiles.Length)
            {
                foreach (var file in profileFiles)
                {
                    var fullFilePath = Path.Combine(profilerDir, file);
                    if (!File.Exists(fullFilePath))
                    {
                        category.Items.Add(new Item("Missing File", file + " not found.", ItemState.Error,
                            HasPii.No));
                    }
                }
            }

            // does "ManagedAggregator" exist?
            foundCount = 0;

            var managedProfileFiles = new[] { "ELRORIAProfilerGUI.dll", "ManagedAggregator.dll" };

            foreach (var file in managedProfileFiles)
            {
                var fullFilePath = Path.Combine(profilerDir, file);
                if (!File.Exists(fullFilePath))
                {
                    // Managed-file items are flagged HasPii.Yes, while the shim items above use
                    // HasPii.No.
                    category.Items.Add(new Item("Missing File", file + " not found", ItemState.Error, HasPii.Yes));
                    continue;
                }

                foundCount++;

                var verStr = "cannot determine";
                var state = ItemState.Normal;
                try
                {
                    var vInfo = FileVersionInfo.GetVersionInfo(fullFilePath);
                    if (vInfo != null)
                    {
                        verStr = vInfo.FileVersion.Trim();
                        var bitType = Utilities.GetFileBitness(fullFilePath);
                        if (!string.IsNullOrWhiteSpace(bitType))
                            verStr = verStr + " (" + bitType + ")";
                    }
                }
                catch
                {
                    verStr = "Error determining version";
                    state = ItemState.Error;
                }
                finally
                {
                    category.Items.Add(new Item("", file + " " + verStr, state, HasPii.Yes));
                }
            }
        }

        /// <summary>
        /// Collects registration findings into a new category and appends it to categories at the
        /// end; each registry section catches its own exceptions, so a failed read becomes an Error
        /// item.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories)
        {
            var cat = new Category("Excel Add-In");

            const string clsIdKey1 = "ELRORIAProfilerGUI.Connect";
            const string clsIdKey2 = clsIdKey1 + @"\CLSID";

            try
            {
                // Reads the CLSID subkey of the ProgID under HKEY_CLASSES_ROOT; a null key means
                // the add-in class is not registered, which is reported as Normal.
                using (var clsIdSubKey = Registry.ClassesRoot.OpenSubKey(clsIdKey2, RegistryKeyPermissionCheck.ReadSubTree))
                {
                    if(clsIdSubKey == null)
                        cat.Items.Add(new Item(clsIdKey1, "Excel Add-in not registered", ItemState.Normal, HasPii.No));
                    else
                    {
                        cat.Items.Add(new Item(clsIdKey1, "Excel Add-in registered", ItemState.Normal, HasPii.No));

                        // The empty name reads the key's default value; a non-string or absent
                        // value falls to the "CLSID not set." error.
                        var clsid = clsIdSubKey.GetValue("") as string;
                        if (clsid != null)
                        {
                            cat.Items.Add(new Item("CLSID", clsid, ItemState.Normal, HasPii.No));

                            // Looks for the CLSID under both the native and the WOW6432Node class
                            // paths of HKEY_LOCAL_MACHINE.
                            var regKeys = new [] {
                                @"SOFTWARE\Classes\CLSID\" + clsid,
                                @"SOFTWARE\WOW6432Node\Classes\CLSID\" + clsid};

                            var count = 0;
                            foreach (var regPath in regKeys)
                            {
                                using (var key32 = Registry.LocalMachine.OpenSubKey(regPath))
                                {
                                    if (key32 == null)
                                    {
                                        continue;
                                    }
                                    // Counts only the paths where the CLSID key exists, even if
                                    // its InprocServer32 entry turns out to be missing.
                                    count++;
                                    using (var inprocSubkey32 = key32.OpenSubKey("InprocServer32"))
                                    {
                                        if (inprocSubkey32 != null)
                                        {
                                            var inprocServerPath32 = inprocSubkey32.GetValue("") as string;

                                            if (inprocServerPath32 != null)
                                            {
                                                cat.Items.Add(new Item("Add-in Path", inprocServerPath32, ItemState.Normal, HasPii.Yes));
                                                // Skips the error line below; leaving the using
                                                // blocks through continue still disposes both keys.
                                                continue;
                                            }
                                        }
                                        // Reached when the InprocServer32 subkey is missing or its
                                        // default value is not a string.
                                        cat.Items.Add(new Item(clsid, "InProcServer32 not set correctly.", ItemState.Error, HasPii.No));
                                    }
                                }
                            }

                            // Zero hits is an Error; finding the CLSID under both paths is only a
                            // Warning.
                            if (count == 0)
                                cat.Items.Add(new Item(clsid, "Not found in registry.", ItemState.Error, HasPii.No));
                            else if (count > 1)
                                cat.Items.Add(new Item(clsid, "Registered in 32-bit and 64-bit hives.", ItemState.Warning, HasPii.No));
                        }
                        else
                            cat.Items.Add(new Item(clsIdKey1, "CLSID not set.", ItemState.Error, HasPii.No));
                    }
                }
            }
            catch (Exception e)
            {
                cat.Items.Add(new Item(clsIdKey1, "Error reading registry. " + e.ToString(), ItemState.Error, HasPii.No));
            }

            const string addin32Key = @"SOFTWARE\WOW6432Node\Microsoft\Office\Excel\Addins\";
            const string addin64Key = @"SOFTWARE\Microsoft\Office\Excel\Addins\";
            // Each pair of path and add-in ID is checked on its own, so up to four lines can
            // result (two paths times two IDs).
            var regPaths = new[]{ addin32Key, addin64Key};
            var addinIds = new[] { "PrileNo.Connect", "ELRORIAProfilerGUI.Connect"};

            foreach (var regPath in regPaths)
            {
                foreach (var addinId in addinIds)
                {
                    try
                    {
                        // The parent Addins key is reopened for every add-in ID; a missing parent
                        // or a missing ID subkey is skipped without any item.
                        using (var addinKey = Registry.LocalMachine.OpenSubKey(regPath, RegistryKeyPermissionCheck.ReadSubTree))
                        {
                            if (addinKey == null)
                                continue;

                            using (var profilerKey = addinKey.OpenSubKey(addinId, RegistryKeyPermissionCheck.ReadSubTree))
                            {
                                if (profilerKey == null)
                                    continue;

                                var loadBehavior = profilerKey.GetValue("LoadBehavior");
                                // GetValue returns null for a missing value and a boxed object for
                                // other types; anything that is not a 32-bit integer, including a
                                // string "3", gives an Error.
                                if (loadBehavior is int lb)
                                {
                                    // Plain string equality on the path constant decides the
                                    // label, so only the WOW6432Node path is reported as 32-bit.
                                    var bits = (regPath.Equals(addin32Key)) ? "32-bit" : "64-bit";
                                    var state = ItemState.Normal;
                                    var lbStr = "Registered for " + bits + " Excel.";
                                    // Only LoadBehavior 3 counts as loading at Excel startup; any
                                    // other integer, such as 0 or 2, gives a Warning.
                                    if (lb == 3)
                                        lbStr += " Will load at Excel startup.";
                                    else
                                    {
                                        state = ItemState.Warning;
                                        lbStr += " Not registered to load at startup.";
                                    }

                                    cat.Items.Add(new Item(addinId, lbStr, state, HasPii.Yes));
                                }
                                else
                                {
                                    cat.Items.Add(new Item(addinId, "LoadBehavior value is incorrect.", ItemState.Error, HasPii.Yes));
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        cat.Items.Add(new Item(addinId, "Error reading registry. " + e.ToString(), ItemState.Error, HasPii.No));
                    }
                }
            }

            // checks COM\Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}
            var interfaceGuidSubKeyAndValue = new [] {
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}", "", "IAddInExports"),
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\ProxyStubClsid32", "", "{00020420-0000-0000-C000-000000000046}"),
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\TypeLib", "", @"{07AFE492-1834-4FFF-8C1F-3E0AA7C7D45D}"),
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\TypeLib", "Version", "1.0"),
            };

            foreach (var pair in interfaceGuidSubKeyAndValue)
            {
                try
                {
                    using (var comIntSubKey = Registry.ClassesRoot.OpenSubKey(pair.Item1, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        // A missing interface key is not reported; this section reports only
                        // values that exist but differ.
                        if(comIntSubKey == null)
                            continue;

                        var val = comIntSubKey.GetValue(pair.Item2) as string;
                        // A null value (absent or not a string) passes silently; the message shows
                        // the expected value, not the one found.
                        if(val != null && !val.Equals(pair.Item3))
                            cat.Items.Add(new Item(pair.Item1, pair.Item2 + " " + pair.Item3 + " value is incorrect.", ItemState.Warning, HasPii.Yes));
                    }
                }
                catch (Exception e)
                {
                    // The error text puts the subkey path first and the exception text after it.
                    cat.Items.Add(new Item("Error reading registry.", pair.Item1 + " " + e.ToString(), ItemState.Error, HasPii.Yes));
                }
            }

            // The category is added even when every check above failed or found nothing.
            categories.Add(cat);
        }
    }
}
