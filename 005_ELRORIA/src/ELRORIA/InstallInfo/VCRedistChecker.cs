/*
 * Lists installed Visual C++ Redistributables from the registry's Uninstall keys and notes which
 * ELRORIA releases shipped each version. BuildVCRedistInstallList collects the name and version of
 * every matching uninstall entry under one HKLM key. LoadInfo calls it for one or two keys, sorts
 * the entries by name, splits them on "x86" in the name and looks up each DisplayVersion in one of
 * two fixed usage maps. A 64-bit executable on a 64-bit OS adds an x86 and an x64 category;
 * otherwise only an x86 category is added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Win32;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// One uninstall entry; DisplayVersion is null when the entry has no string version value.
    /// </summary>
    internal struct InstallInfo
    {
        public string DisplayName;
        public string DisplayVersion;
    }

    public static class VCRedistChecker
    {
        /// <summary>
        /// Opens rootKeyName under HKLM read-only and keeps each subkey whose DisplayName starts
        /// with "Microsoft Visual C++" and contains "Redistributable", both tested
        /// case-sensitively. A missing root key gives an empty list, and subkeys without a string
        /// DisplayName are skipped. Entries are kept as found, with no deduplication.
        /// </summary>
        internal static List<InstallInfo> BuildVCRedistInstallList(string rootKeyName)
        {
            var result = new List<InstallInfo>();
            using (RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(rootKeyName, false))
            {
                if (uninstall != null)
                {
                    var subkeynames = uninstall.GetSubKeyNames();
                    foreach (var subkeyname in subkeynames)
                    {
                        using (RegistryKey prod = uninstall.OpenSubKey(subkeyname))
                        {
                            if (prod != null)
                            {
                                string displayName = prod.GetValue("DisplayName") as string;
                                if (displayName != null)
                                {
                                    if (displayName.StartsWith("Microsoft Visual C++") && displayName.Contains("Redistributable"))
                                    {
                                        string displayVersion = prod.GetValue("DisplayVersion") as string;
                                        result.Add(new InstallInfo { DisplayName = displayName, DisplayVersion = displayVersion });
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an exact DisplayVersion string to the ELRORIA releases that delivered it; a version
        /// not listed gets no text. The x86 map matches this one except that 14.0.24210.0 maps to
        /// "13.0" instead of "13.x".
        /// </summary>
        private static Dictionary<string, List<string>> ELRORIAUsageMap_x64 = new Dictionary<string, List<string>>() {
            {"9.0.30411.00",   new List<string>() { "8.0.0", "8.0.1" } },
            {"9.0.30729.4148", new List<string>() { "8.0.2", "9.x", "10.x" } },
            {"10.0.30319.1",   new List<string>() { "9.x", "10.x", "11.x", "12.x", "13.0" } },
            {"11.0.51106.1",   new List<string>() { "11.x", "12.x", "13.0" } },
            {"12.0.21005.1",   new List<string>() { "12.x" } },
            {"14.0.24210.0",   new List<string>() { "13.x"} },
            {"14.11.25325.0",   new List<string>() { "14.x", "15.x" } },
            {"14.21.27702.2",   new List<string>() { "16.0" } },


        };

        private static Dictionary<string, List<string>> ELRORIAUsageMap_x86 = new Dictionary<string, List<string>>() {
            {"9.0.30411.00",   new List<string>() { "8.0.0", "8.0.1" } },
            {"9.0.30729.4148", new List<string>() { "8.0.2", "9.x", "10.x" } },
            {"10.0.30319.1",   new List<string>() { "9.x", "10.x", "11.x", "12.x", "13.0" } },
            {"11.0.51106.1",   new List<string>() { "11.x", "12.x", "13.0" } },
            {"12.0.21005.1",   new List<string>() { "12.x" } },
            {"14.0.24210.0",   new List<string>() { "13.0"} },
            {"14.11.25325.0",   new List<string>() { "14.x", "15.x" } },
            {"14.21.27702.2",   new List<string>() { "16.0" } },
        };

        internal static void LoadInfo(Collection<Category> categories)
        {
            // Both the native key and its Wow6432Node counterpart are read only in this branch.
            // Their lists are merged with the Wow6432Node entries first, but the sort then orders
            // all of them by DisplayName.
            if (OSInfo.Is64BitOS && InstallState.Is64BitExe)
            {
                string rootKeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                var installL = BuildVCRedistInstallList(rootKeyName);

                rootKeyName = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                var installR = BuildVCRedistInstallList(rootKeyName);

                var installAll = installR.Concat(installL).ToList();
                installAll.Sort((a, b) => a.DisplayName.CompareTo(b.DisplayName));

                var cat64 = new Category("Visual C++ Redistributables (x64)");
                var cat32 = new Category("Visual C++ Redistributables (x86)");

                foreach(var rec in installAll)
                {
                    // A name containing "x86" goes to the x86 category; every other entry,
                    // including one naming neither architecture, goes to x64.
                    if(rec.DisplayName.Contains("x86"))
                    {
                        string key = rec.DisplayVersion;
                        string value = "";
                        ItemState state = ItemState.Normal;
                        // An entry without DisplayVersion gets no usage text.
                        if (key != null && ELRORIAUsageMap_x86.ContainsKey(key))
                        {
                            state = ItemState.Normal;
                            // For example, DisplayVersion "14.21.27702.2" yields "Delivered with
                            // ELRORIA 16.0"; when several releases are listed they are joined with
                            // ", ".
                            value = $"Delivered with ELRORIA {string.Join(", ", ELRORIAUsageMap_x86[key])}";
                        }

                        cat32.Items.Add(new Item(rec.DisplayName, value, state, HasPii.No));
                    }
                    else
                    {
                        string key = rec.DisplayVersion;
                        string value = "";
                        ItemState state = ItemState.Normal;
                        if (key != null && ELRORIAUsageMap_x64.ContainsKey(key))
                        {
                            state = ItemState.Normal;
                            value = $"Delivered with ELRORIA {string.Join(", ", ELRORIAUsageMap_x64[key])}";
                        }

                        cat64.Items.Add(new Item(rec.DisplayName, value, state, HasPii.No));
                    }
                }

                // The x86 category is added before the x64 one.
                categories.Add(cat32);
                categories.Add(cat64);
            }
            else
            {
                // Only the native Uninstall key is read here, and only entries whose name contains
                // "x86" are shown; the rest are dropped.
                string rootKeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                var install = BuildVCRedistInstallList(rootKeyName);

                install.Sort((a, b) => a.DisplayName.CompareTo(b.DisplayName));
                var categoryx86 = new Category("Visual C++ Redistributables (x86)");

                foreach (var rec in install)
                {
                    if (rec.DisplayName.Contains("x86"))
                    {
                        string key = rec.DisplayVersion;
                        string value = "";
                        ItemState state = ItemState.Normal;
                        if (key != null && ELRORIAUsageMap_x86.ContainsKey(key))
                        {
                            state = ItemState.Normal;
                            value = $"Delivered with ELRORIA {string.Join(", ", ELRORIAUsageMap_x86[key])}";
                        }

                        categoryx86.Items.Add(new Item(rec.DisplayName, value, state, HasPii.No));
                    }
                }
                categories.Add(categoryx86);
            }
        }
    }
}
