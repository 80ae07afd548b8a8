/*
 * Reports where one fixed OLE Automation type library is registered, by reading the default value
 * of its win32 entry under HKEY_CLASSES_ROOT. The category joins the list before it is filled, and
 * later items still appear in it because the same object is shared.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;

namespace ELRORIA.InstallInfo
{
    static internal class OLEInfo
    {
        internal static void LoadInfo(Collection<Category> categories)
        {
            string catName = "OLE Automation";
            string ole32path = @"TypeLib\{DCD36DE0-78F8-11CF-9E68-0020AF24E9FE}\1.0\0\win32";

            Category cat = new Category(catName);
            categories.Add(cat);

            using (RegistryKey classesRoot = Registry.ClassesRoot)
            {
                using (RegistryKey ole32Key = classesRoot.OpenSubKey(ole32path))
                {
                    if (ole32Key != null)
                    {
                        string val = ole32Key.GetValue("", "", RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
                        cat.Items.Add(new Item("Type library", val, HasPii.Yes));
                    }
                }
            }

            // Only an absent key leaves the category empty. A present key adds its value even when
            // that value is empty.
            if (cat.Items.Count == 0)
                cat.Items.Add(new Item("Type library", "Not registered", ItemState.Warning, HasPii.No));
        }
    }
}
