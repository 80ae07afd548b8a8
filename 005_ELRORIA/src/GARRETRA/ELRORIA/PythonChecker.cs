/*
 * Builds a "Python Integration" category showing how Python is set up for this process. It adds
 * one row for each listed environment variable. It then reads the SOFTWARE\Python\PythonCore
 * registry subtree, first from HKCU and then from HKLM, dumps each to text with
 * Utilities.DumpRegistrySubtree, and shows each dump as a preformatted item. A missing key gives a
 * "Key Not Found" row instead. The category is added to the caller's collection exactly once,
 * either in the try block or in the catch.
 */
using Microsoft.Win32;
using GARRETRA.ELRORIA.InstallInfo;
using System;
using System.Collections.ObjectModel;

namespace GARRETRA.ELRORIA
{
    class PythonChecker
    {
        private PythonChecker()
        {
        }

        internal static void LoadInfo(Collection<Category> categories)
        {
            var cat = new Category("Python Integration");

            try
            {
                // Rows appear in the order of this array.
                var suspiciousVariables = new string[]
                {
                    "ELRORIA_LIB_PYTHON_PATH",
                    "ELRORIA_PYTHON_MODULE_PATH",
                    "PYTHONHOME",
                    "PYTHONPATH",
                    "PYTHONINSTALLPATH",
                };
                foreach (var sv in suspiciousVariables)
                {
                    var value = Environment.GetEnvironmentVariable(sv);
                    // GetEnvironmentVariable returns null for an unset variable, which is shown as
                    // <Not Set>.
                    if (value == null)
                        value = "<Not Set>";
                    cat.Items.Add(new Item(sv, value));
                }

                const string subKey = "SOFTWARE\\Python\\PythonCore";
                using (var regKeyHKCU = Registry.CurrentUser.OpenSubKey(subKey, false))
                {
                    if (regKeyHKCU != null)
                    {
                        var regDump = Utilities.DumpRegistrySubtree(regKeyHKCU);
                        // A key that exists but gives an empty dump adds no row, unlike a missing
                        // key, which adds "Key Not Found".
                        if (!string.IsNullOrEmpty(regDump))
                        {
                            var item = new Item("HKCU\\" + subKey, regDump)
                            {
                                IsPreformatted = true
                            };
                            cat.Items.Add(item);
                        }
                    }
                    else
                        cat.Items.Add(new Item("HKCU\\" + subKey, "Key Not Found"));
                }
                using (var regKeyHKLM = Registry.LocalMachine.OpenSubKey(subKey, false))
                {
                    if (regKeyHKLM != null)
                    {
                        var regDump = Utilities.DumpRegistrySubtree(regKeyHKLM);
                        if (!string.IsNullOrEmpty(regDump))
                        {
                            var item = new Item("HKLM\\" + subKey, regDump)
                            {
                                IsPreformatted = true
                            };
                            cat.Items.Add(item);
                        }
                    }
                    else
                        cat.Items.Add(new Item("HKLM\\" + subKey, "Key Not Found"));
                }
                // Added here when nothing throws; if anything fails, the catch below adds the
                // category holding the error item to the collection.
                categories.Add(cat);
            }
            catch (Exception e)
            {
                // Rows added before the failure stay in the category, followed by this error row.
                cat.Items.Add(new Item("Error", e.Message, ItemState.Error));
                categories.Add(cat);
            }
        }
    }
}
