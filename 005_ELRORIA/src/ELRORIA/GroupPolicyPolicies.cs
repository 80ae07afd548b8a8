/*
 * Reports which of the product's policy registry values are set, machine-wide under HKLM and per
 * user under HKCU. AllPolicies lists each value's subkey, expected type and the inclusive
 * product-version range in which it applies. CheckGroupPolicies reads only the policies whose
 * range contains the given version, first from HKLM and then from HKCU. It collects one detail
 * item per value found and finally adds a summary count followed by the details. Every entry
 * currently spans version 18 only, so other versions always report no policies.
 */
using ELRORIA.InstallInfo;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Linq;

namespace ELRORIA {
    internal class PolicyInfo {
        public String Name;      // The key/value name
        public String Subkey;    // The subkey this value can be found in
        public Type PolicyType;  // The type of this value
        /// <summary>
        /// Inclusive lower bound of the product versions that read this policy. It is compared with
        /// the version passed to CheckGroupPolicies.
        /// </summary>
        public int MinVersion;
        /// <summary>
        /// Inclusive upper bound. With MinVersion=18 and MaxVersion=18, only version 18 matches.
        /// </summary>
        public int MaxVersion;
    }
    
    static class Policies {
        public static PolicyInfo[] AllPolicies =
        {
            new PolicyInfo{Name="AllowTelemetry", Subkey="Privacy", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
            new PolicyInfo{Name="AllowCrashReports", Subkey="Privacy", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
            new PolicyInfo{Name="DisableQuarantine", Subkey="Security", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
            new PolicyInfo{Name="DisablePython", Subkey="Security", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
            new PolicyInfo{Name="DisableLoadDll", Subkey="Security", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
            new PolicyInfo{Name="DisableRunProgram", Subkey="Security", PolicyType = typeof(System.Int32), MinVersion=18, MaxVersion=18},
        };

        /// <summary>
        /// Example: at version 18, an HKLM Security\DisablePython DWORD of 1 and an HKCU
        /// Privacy\AllowTelemetry DWORD of 0 give "2 policies configured", then "Computer -
        /// DisablePython: 1" and "User - AllowTelemetry: 0". Any exception ends the method before
        /// the summary is written, so no policy items appear at all.
        /// </summary>
        public static void CheckGroupPolicies( Category category, int version) {
            try {
                int nmbrPolicies = 0;
                String elroriaPolicies = "Software\\Policies\\ELRORIA";
                // Details are held back here so the summary line can come before them in the
                // category.
                ArrayList exceptions = new ArrayList();
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(elroriaPolicies, false)) {
                    if (rkey != null) {
                        foreach (PolicyInfo p in Policies.AllPolicies.Where(p => version >= p.MinVersion && version <= p.MaxVersion)) {
                            using (RegistryKey rkey2 = rkey.OpenSubKey(p.Subkey, false)) {
                                if (rkey2 != null) {
                                    if ((p.PolicyType) == typeof(System.Int32)) {
                                        object obj = rkey2.GetValue(p.Name);
                                        // Only a boxed int, as returned for a REG_DWORD, counts. A
                                        // string such as "1" or a QWORD value stored under an
                                        // Int32 policy is skipped and not counted.
                                        if (obj is int) {
                                            int value = (int)obj;
                                            exceptions.Add(new Item("", $"Computer - {p.Name}: {value}", ItemState.Normal, HasPii.No));
                                            nmbrPolicies++;
                                        }
                                    }
                                    else if (p.PolicyType == typeof(System.String)) {
                                        string value = rkey2.GetValue(p.Name) as string;
                                        if (value != null) {
                                            exceptions.Add(new Item("", $"Computer - {p.Name}: {value}", ItemState.Normal, HasPii.No));
                                            nmbrPolicies++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Same pass as the machine branch, run separately so HKCU values are labelled
                // "User" and added to the same running count.
                using (RegistryKey rkey = Registry.CurrentUser.OpenSubKey(elroriaPolicies, false)) {
                    if (rkey != null) {
                        foreach (PolicyInfo p in Policies.AllPolicies.Where(p => version >= p.MinVersion && version <= p.MaxVersion)) {
                            using (RegistryKey rkey2 = rkey.OpenSubKey(p.Subkey, false)) {
                                if (rkey2 != null) {
                                    if (p.PolicyType == typeof(System.Int32)) {
                                        object obj = rkey2.GetValue(p.Name);
                                        if (obj is int) {
                                            int value = (int)obj;
                                            exceptions.Add(new Item("", $"User - {p.Name}: {value}", ItemState.Normal, HasPii.No));
                                            nmbrPolicies++;
                                        }
                                    }
                                    else if (p.PolicyType == typeof(System.String)) {
                                        string value = rkey2.GetValue(p.Name) as string;
                                        if (value != null) {
                                            exceptions.Add(new Item("", $"User - {p.Name}: {value}", ItemState.Normal, HasPii.No));
                                            nmbrPolicies++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The count covers both hives, so one value set in each gives 2.
                if (nmbrPolicies == 0) {
                    category.Items.Add(new Item("Group Policy", "No policies configured", HasPii.Yes));
                }
                else {
                    category.Items.Add(new Item("Group Policy", $"{nmbrPolicies} policies configured", HasPii.Yes));
                    category.Items.AddRange(exceptions);
                }
            }
            catch (Exception) { }
        }
    }
}
