/*
 * Reports whether a fixed type library is registered, by reading the default value of its win32
 * key under HKCR. When the key is absent it adds a "Not registered" warning. The category is added
 * to the list first and filled afterwards.
 */
using System;
using Microsoft.Win32;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
    static class OLEInfo
    {
        internal static void LoadInfo(Collection<Category> categories)
        {
            string oleName = "OLE Automation";
            Category oleCategory = new Category(oleName);
            categories.Add(oleCategory);
            string registryPath = @"TypeLib\{DCD36DE0-78F8-11CF-9E68-0020AF24E9FE}\1.0\0\win32";

            using (RegistryKey backKey = Registry.ClassesRoot)
            {
                using (RegistryKey tlKey = backKey.OpenSubKey(registryPath))
                {
                    if (tlKey != null)
                    {
                        // The default value is read without expanding environment variables, so
                        // the path is shown as stored.
                        string type = tlKey.GetValue("", "", RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                        oleCategory.Items.Add(new Item("Type library", type, HasPii.Yes));
                    }
                }
            }

            if (oleCategory.Items.Count == 0)
                oleCategory.Items.Add(new Item("Type library", "Not registered", ItemState.Warning, HasPii.No));
        }
    }
}
