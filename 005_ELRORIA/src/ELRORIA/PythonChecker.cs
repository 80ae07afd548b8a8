/*
 * Collects Python-related environment variables and registry settings into a "Python Integration"
 * category. What is read depends on version checks in InstallState. PYTHONHOME, PYTHONPATH and
 * PYTHONINSTALLPATH are read when the version check at 14 passes. The product's own Python path
 * variables and a dump of the PythonCore registry tree from HKCU and HKLM are read when the
 * 14-to-17 range check passes. The category is added only when it ended up with at least one item.
 */
using System;
using System.Collections.ObjectModel;

using ELRORIA.InstallInfo;

namespace ELRORIA {
  class PythonChecker {
    private PythonChecker() { }

        /// <summary>
        /// Any exception stops the remaining reads but keeps the items already added, then appends
        /// an Error item. Because of that item, the category is still added.
        /// </summary>
        internal static void LoadInfo(Collection<Category> categories) {

            Category itemsPythonIntegration = new Category("Python Integration");
            try
            {
                if (InstallState.HasVersionOrNewer(14)) {
                    String[] allStringVars = { "PYTHONHOME", "PYTHONPATH", "PYTHONINSTALLPATH" };
                    foreach (String varName in allStringVars)
                    {
                        // An unset variable is shown as "<Not Set>" rather than left out, so each
                        // name in the list always gets an item.
                        String value = System.Environment.GetEnvironmentVariable(varName) ?? "<Not Set>";
                        itemsPythonIntegration.Items.Add(new Item(varName, value, HasPii.Yes));
                    }
                }
                if (InstallState.HasVersionInRange(14, 17)) {
                    String[] allStringVars = { "ELRORIA_LIB_PYTHON_PATH", "ELRORIA_PYTHON_MODULE_PATH" };
                    foreach (String varName in allStringVars)
                    {
                        String value = System.Environment.GetEnvironmentVariable(varName) ?? "<Not Set>";
                        itemsPythonIntegration.Items.Add(new Item(varName, value, HasPii.Yes));
                    }

                    // get User's Python configuration
                    string registrySubKey = @"SOFTWARE\Python\PythonCore";

                    // HKCU is dumped before HKLM. A present key with an empty dump adds nothing,
                    // while an absent key adds "Key Not Found".
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registrySubKey, false))
                    {
                        if (null != key)
                        {

                            string registryContents = Utilities.DumpRegistrySubtree(key);
                            if (!string.IsNullOrEmpty(registryContents))
                            {
                                // IsPreformatted marks the multi-line indented dump, so its layout
                                // can be kept when the report is rendered.
                                Item item = new Item(String.Format(@"HKCU\{0}", registrySubKey), registryContents, HasPii.Yes) { IsPreformatted = true };
                                itemsPythonIntegration.Items.Add(item);
                            }
                        }
                        else
                        {
                            itemsPythonIntegration.Items.Add(new Item(String.Format(@"HKCU\{0}", registrySubKey), "Key Not Found", HasPii.Yes));
                        }
                    }

                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registrySubKey, false))
                    {
                        if (null != key)
                        {
                            string registryContents = Utilities.DumpRegistrySubtree(key);
                            if (!string.IsNullOrEmpty(registryContents))
                            {
                                Item item = new Item(String.Format(@"HKLM\{0}", registrySubKey), registryContents, HasPii.Yes) { IsPreformatted = true };
                                itemsPythonIntegration.Items.Add(item);
                            }
                        }
                        else
                        {
                            itemsPythonIntegration.Items.Add(new Item(String.Format(@"HKLM\{0}", registrySubKey), "Key Not Found", HasPii.Yes));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                itemsPythonIntegration.Items.Add(new Item("Error", ex.Message, ItemState.Error, HasPii.Yes));
            }
            // With no version check passing and no error, the category stays empty and is not
            // added.
            if (itemsPythonIntegration.Items.Count > 0) {
                categories.Add(itemsPythonIntegration);
            }

        }//end LoadInfo

  }
}
