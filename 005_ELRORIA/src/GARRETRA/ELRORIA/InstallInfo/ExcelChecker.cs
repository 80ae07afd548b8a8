/*
 * Inspects the spreadsheet add-in in two ways. LoadInfo builds a standalone "Excel Add-In"
 * category from the registry. CheckForAddIn appends file and version items to a category the
 * caller supplies for one install folder. LoadInfo makes three independent passes: ProgID to CLSID
 * to InprocServer32 path, LoadBehavior for two ProgIDs under both registry views, and expected
 * values under one interface key. Each pass catches its own exceptions and turns them into error
 * items, so the next pass still runs. ProfilerVersions holds the expected core module versions for
 * each release.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace GARRETRA.ELRORIA.InstallInfo
{
    internal static class ExcelChecker
    {
        /// <summary>
        /// The category is always added, even when every pass finds nothing. In that case it may
        /// hold only the registration line.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories)
        {
            Category excelAddInCategory = new Category("Excel Add-In");

            var idProgID = "ELRORIAProfilerGUI.Connect";

            // Check CLSID is register 
            var subkeyPath = idProgID + "\\CLSID";
            try
            {
                // Reading HKCR\ELRORIAProfilerGUI.Connect\CLSID checks whether the ProgID is
                // registered at all. The default value of that key names the class id, which is
                // then looked up machine-wide.
                using (RegistryKey parent = Registry.ClassesRoot.OpenSubKey(subkeyPath, false))
                {
                    if (parent == null)
                    {
                        // An unregistered ProgID is reported as Normal rather than as an error.
                        // The load-setting and interface passes still run afterwards.
                        excelAddInCategory.Items.Add(new Item(idProgID, "Excel Add-in not registered", ItemState.Normal));
                    }
                    else
                    {
                        excelAddInCategory.Items.Add(new Item(idProgID, "Excel Add-in registered", ItemState.Normal));
                        // An empty value name reads the key's default value. A missing or
                        // non-string default leads to the "CLSID not set." error.
                        var clsid = parent.GetValue("") as string;

                        if (clsid != null)
                        {
                            excelAddInCategory.Items.Add(new Item("CLSID", clsid, ItemState.Normal));

                            // Check if $CLSID is registered in Local Machine\Software
                            var candidateRegPaths = new List<string>()
                            {
                                "SOFTWARE\\Classes\\CLSID\\" + clsid,
                                "SOFTWARE\\WOW6432Node\\Classes\\CLSID\\" + clsid,
                            };

                            // Counts how many of the two machine-wide class paths, native and
                            // WOW6432Node, hold the CLSID. A count of 0 is an error, 2 is a
                            // warning that both views have it, and 1 adds nothing extra.
                            var regisrations = 0;
                            foreach (var regPath in candidateRegPaths)
                            {
                                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regPath))
                                {
                                    if (regKey == null)
                                    {
                                        continue;
                                    }

                                    regisrations++;

                                    // Each registration found adds one item. It is either the
                                    // default path under InprocServer32 or an error when that
                                    // subkey or its default value is missing.
                                    using (RegistryKey inProcSub = regKey.OpenSubKey("InprocServer32"))
                                    {
                                        if (inProcSub != null)
                                        {
                                            var inProcPath = inProcSub.GetValue("") as string;
                                            if (inProcPath != null)
                                            {
                                                excelAddInCategory.Items.Add(new Item("Add-in Path", inProcPath, ItemState.Normal));
                                                // continue skips the error item below. Because it
                                                // leaves from inside the using blocks, both keys are
                                                // still disposed.
                                                continue;
                                            }
                                        }
                                        excelAddInCategory.Items.Add(new Item(clsid, @"InProcServer32 not set correctly.", ItemState.Error));
                                    }
                                }
                            }
                            if (regisrations == 0)
                            {
                                excelAddInCategory.Items.Add(new Item(clsid, @"Not found in registry.", ItemState.Error));
                            }
                            else if (regisrations > 1)
                            {
                                excelAddInCategory.Items.Add(new Item(clsid, @"Registered in 32-bit and 64-bit hives.", ItemState.Warning));
                            }
                        }
                        else
                        {
                            excelAddInCategory.Items.Add(new Item(idProgID, "CLSID not set.", ItemState.Error));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into the item
                // text shown to support staff.
                excelAddInCategory.Items.Add(new Item(idProgID, "Error reading registry. " + ex.ToString(), ItemState.Error));
            }

            // Check Excel load settings
            var loadPath32 = @"SOFTWARE\WOW6432Node\Microsoft\Office\Excel\Addins\";
            // The 32-bit path is listed first, so its items come before the native ones. Which
            // view a path belongs to is later decided by comparing it with loadPath32.
            var loadPath64 = @"SOFTWARE\Microsoft\Office\Excel\Addins\";
            var loadPaths = new string[]{ loadPath32, loadPath64 };
            var excelConnectProgIDs = new string[]{ "PrileNo.Connect", "ELRORIAProfilerGUI.Connect" };
            // Two views times two ProgIDs give up to four items. A missing Addins key or ProgID
            // subkey adds nothing. The Addins key is reopened for every ProgID, so a failure is
            // reported against that one ProgID only.
            foreach (var lp in loadPaths)
            {
                foreach (var progID in excelConnectProgIDs)
                {
                    try
                    {
                        using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(lp, false))
                        {
                            if (regKey == null)
                            {
                                continue;
                            }

                            using (RegistryKey ProgIDKey = regKey.OpenSubKey(progID, false))
                            {
                                if (ProgIDKey == null)
                                {
                                    continue;
                                }
                                int loadBehavior;
                                object loadValue = ProgIDKey.GetValue("LoadBehavior");
                                // A DWORD value comes back from the registry as a boxed int. A
                                // string or any other type is reported as incorrect rather than
                                // parsed.
                                if (loadValue is int)
                                {
                                    loadBehavior = (int)loadValue;

                                    var bitness = lp.Equals(loadPath32) ? "32-bit" : "64-bit";
                                    var state = ItemState.Normal;
                                    var msg = "Registered for " + bitness + " Excel.";

                                    // A value of 3 means load at startup. Any other integer, for
                                    // example 2 or 0, gives a warning that the add-in will not
                                    // load when the spreadsheet application starts.
                                    if (loadBehavior == 3)
                                    {
                                        msg += " Will load at Excel startup.";
                                    }
                                    else
                                    {
                                        state = ItemState.Warning;
                                        msg += " Not registered to load at startup.";
                                    } 
                                    excelAddInCategory.Items.Add(new Item(progID, msg, state));
                                }
                                else
                                {
                                    excelAddInCategory.Items.Add(new Item(progID, "LoadBehavior value is incorrect.", ItemState.Error));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        excelAddInCategory.Items.Add(new Item(progID, "Error reading registry. " + ex.ToString(), ItemState.Error));
                    }
                }
            }

            //check IAddInExports
            var exportListing = new Tuple<string, string, string>[]
            {
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}", "", "IAddInExports"), 
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\ProxyStubClsid32", "", "{00020420-0000-0000-C000-000000000046}"),
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\TypeLib", "", "{07AFE492-1834-4FFF-8C1F-3E0AA7C7D45D}"),
                new Tuple<string, string, string>(@"Interface\{971F25D0-A43A-4BB5-8428-0075076B0BC7}\TypeLib", "Version", "1.0")
            };
            // Each tuple holds the key under HKCR, the value name ("" means the default value) and
            // the expected text. A missing key or value is skipped silently. Only a present string
            // value that differs adds a warning.
            foreach (var export in exportListing)
            {

                try
                {
                    using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(export.Item1, false))
                    {
                        if (regKey == null)
                        {
                            continue;
                        }

                        var val = regKey.GetValue(export.Item2) as string;
                        // string.Equals compares ordinally and case-sensitively. For example, the
                        // expected GUID written in lower case would still be flagged as incorrect.
                        if (val != null && !val.Equals(export.Item3))
                        {
                            excelAddInCategory.Items.Add(new Item(export.Item1, export.Item2 + " " + export.Item3 + " value is incorrect.", ItemState.Warning));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Each tuple's failure is caught separately, so the remaining interface
                    // entries are still checked.
                    excelAddInCategory.Items.Add(new Item("Error reading registry.", export.Item1 + " " + ex.ToString(), ItemState.Error));
                }
            }

            categories.Add(excelAddInCategory);
        }


        /// <summary>
        /// Holds one release's expected version strings for the 32-bit and 64-bit core module,
        /// keyed by release number.
        /// </summary>
        internal class AddInVersionInfo
        {
            public string ElroriaVersion;
            public string ProfilerCore32BitVersion;
            public string ProfilerCore64BitVersion;
        };

        /// <summary>
        /// Releases are listed in ascending order from 15.0 to 17.0. Each version string is held as
        /// text, not parsed.
        /// </summary>
        internal static List<AddInVersionInfo> ProfilerVersions = new List<AddInVersionInfo>()
        {
            new AddInVersionInfo()
            {
                ElroriaVersion = "15.0",
                ProfilerCore32BitVersion ="1.0.7187.26199",
                ProfilerCore64BitVersion = "1.0.7187.26203"
            },
            new AddInVersionInfo()
            {
                ElroriaVersion = "15.1",
                ProfilerCore32BitVersion ="1.0.7326.36380",
                ProfilerCore64BitVersion = "1.0.7326.36382"
            },
            new AddInVersionInfo()
            {
                ElroriaVersion = "15.2",
                ProfilerCore32BitVersion ="1.0.7495.36313",
                ProfilerCore64BitVersion = "1.0.7495.36316"
            },
            new AddInVersionInfo()
            {
                ElroriaVersion = "15.2.1",
                ProfilerCore32BitVersion ="1.0.7559.15150",
                ProfilerCore64BitVersion = "1.0.7559.15153"
            },
             new AddInVersionInfo()
            {
                ElroriaVersion = "16.0",
                ProfilerCore32BitVersion ="1.0.7706.35188",
                ProfilerCore64BitVersion = "1.0.7706.35197"
            },
            new AddInVersionInfo()
            {
                ElroriaVersion = "17.0",
                ProfilerCore32BitVersion ="1.0.7772.34965",
                ProfilerCore64BitVersion = "1.0.7772.34967"
            }

        };

        /// <summary>
        /// Looks in the ExcelProfiler subfolder of elroriaDir. A missing folder, or a folder with
        /// neither essential file, yields one Normal "Not Installed" item. Otherwise the method
        /// adds "Installed" once and a version line for each essential file present. It then adds
        /// an error for each missing essential file, and a version or error line for each optional
        /// file.
        /// </summary>
        internal static void CheckForAddIn(Category category, string elroriaDir)
        {
            string APD = Path.Combine(elroriaDir, "ExcelProfiler");

            if (!Directory.Exists(APD))
            {
                category.Items.Add(new Item(
                                        "Excel Add-In",
                                        "Not Installed",
                                        ItemState.Normal));
                return;
            }

            int foundFiles = 0;

            // Only the essential files decide whether the add-in counts as installed. The optional
            // files are checked after that and never change the result.
            string[] essentialFiles = new string[] { "ELRORIAProfilerGUIAddinShim.dll", "PrileNo.dll" };
            string[] optionalFiles = new string[] { "ELRORIAProfilerGUI.dll", "ManagedAggregator.dll" };

            List<string> MissingessentialFiles = new List<string>();

            foreach (string essentialFile in essentialFiles)
            {
                string filename = Path.Combine(APD, essentialFile);
                if (!File.Exists(filename))
                {
                    MissingessentialFiles.Add(essentialFile);
                    continue;
                }

                foundFiles++;
                // The heading is added when the first essential file is found. It therefore comes
                // before that file's version line and is added only once.
                if (foundFiles == 1)
                {
                    category.Items.Add(new Item(
                                                    "Excel Add-In",
                                                    "Installed",
                                                    ItemState.Normal));
                }

                string fileVersion = "cannot determine";
                ItemState fileVersionState = ItemState.Normal;

                try
                {
                    FileVersionInfo exeInfo = FileVersionInfo.GetVersionInfo(filename);
                    if (exeInfo != null)
                    {
                        // A file without a version resource has a null FileVersion, so Trim throws
                        // and the catch reports "Error determining version". When GetFileBitness
                        // returns non-blank text, it is appended in parentheses.
                        fileVersion = exeInfo.FileVersion.Trim();

                        string fileBitsness = Utilities.GetFileBitness(filename);
                        if (!String.IsNullOrWhiteSpace(fileBitsness))
                        {
                            fileVersion = fileVersion + " (" + fileBitsness + ")";
                        }
                    }
                }
                catch
                {
                    fileVersion = "Error determining version";
                    fileVersionState = ItemState.Error;
                }
                finally
                {
                    // finally guarantees one line per present file, holding either its version or
                    // the error text.
                    category.Items.Add(new Item(
                                                    "", essentialFile + " " + fileVersion,
                                                    fileVersionState));
                }
            }

            // Both essential files are missing. The method returns before any missing-file errors
            // or optional checks are reported.
            if (foundFiles == 0)
            {
                category.Items.Add(new Item(
                                                "Excel Add-In",
                                                "Not Installed",
                                                ItemState.Normal));
                return;
            }

            // For example, with only PrileNo.dll present, foundFiles is 1 of 2 and
            // the shim DLL is listed as missing.
            if (foundFiles != essentialFiles.Length && MissingessentialFiles.Count > 0)
            {
                foreach (string essentialFile in MissingessentialFiles)
                {
                    category.Items.Add(new Item(
                                                    "Missing File",
                                                    essentialFile + " not found.",
                                                    ItemState.Error));
                }
            }

            foundFiles = 0;
            foreach (string optionalFile in optionalFiles)
            {
                string filename = Path.Combine(APD, optionalFile);
                // Optional files are checked only when at least one essential file exists. A
                // missing optional file is still reported with Error state.
                if (!File.Exists(filename))
                {
                    category.Items.Add(new Item(
                                                    "Missing File",
                                                    optionalFile + " not found",
                                                    ItemState.Error));
                    continue;
                }
                else
                {
                    foundFiles++;
                    string fileVersion = "cannot determine";
                    ItemState fileVersionState = ItemState.Normal;

                    try
                    {
                        // The same version and bitness steps as for the essential files are
                        // applied. A null FileVersion again falls to the catch.
                        FileVersionInfo exeInfo = FileVersionInfo.GetVersionInfo(filename);
                        if (exeInfo != null)
                        {
                            fileVersion = exeInfo.FileVersion.Trim();

                            string fileBitsness = Utilities.GetFileBitness(filename);
                            if (!String.IsNullOrWhiteSpace(fileBitsness))
                            {
                                fileVersion = fileVersion + " (" + fileBitsness + ")";
                            }
                        }
                    }
                    catch
                    {
                        fileVersion = "Error determining version";
                        fileVersionState = ItemState.Error;
                    }
                    finally
                    {
                        category.Items.Add(new Item(
                                                        "", optionalFile + " " + fileVersion,
                                                        fileVersionState));
                    }
                }
            }
        }
    }
}
