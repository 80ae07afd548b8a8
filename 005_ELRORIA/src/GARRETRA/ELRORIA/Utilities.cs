/*
 * Static helpers for the report. They turn byte counts into whole megabytes, trim surrounding
 * double quotes, pass paths through NativeMethods.GetLongPathName, and render a registry key with
 * all its subkeys as indented text. DumpRegistrySubtree starts RegistryTraverse at indent 0. Each
 * call writes the key's values, then writes each subkey name followed by a backslash and recurses
 * into that subkey.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Text;
using Microsoft.Win32;

namespace GARRETRA.ELRORIA
{
    public static class Utilities
    {
        public static string FormatMB(UInt64 value)
        {
            // Integer division by 1048576 (2^20) truncates, so 1,572,864 bytes gives "1 MB".
            return string.Format("{0} MB", value / 1048576);
        }

        public static string FormatMB(UInt32? value)
        {
            // A null value gives "Unavailable" instead of a number.
            return value.HasValue
                ? string.Format("{0} MB", value / 1048576)
                : "Unavailable";
        }

        public static string StripQuotes(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return value;
            int len = value.Length;
            // A single character cannot carry both quotes, so shorter strings come back unchanged;
            // a value wrapped as "abc" becomes abc, while a string quoted at only one end is kept
            // as it is.
            if (len < 2)
                return value;
            if (value[0] == '"' && value[len - 1] == '"')
                return value.Substring(1, len - 2);
            return value;
        }

        internal static string GetLongPathName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;
            var buffer = new System.Text.StringBuilder(260);
            int ret = NativeMethods.GetLongPathName(path, buffer, buffer.Capacity);
            // A zero return from the native call counts as failure, and the input path is returned
            // unchanged.
            if (ret == 0)
                return path;
            return buffer.ToString();
        }

        public static bool RegistryTraverse(RegistryKey root, int indent,
            System.Text.StringBuilder registryContents)
        {
            // Returns false when there is no builder to write to or when a read fails; a null key
            // counts as success and writes nothing.
            if (registryContents == null)
                return false;

            if (root == null)
                return true;

            var indentation = new string(' ', indent);
            var valueNames = root.GetValueNames();
            foreach (var valueName in valueNames)
            {
                try
                {
                    // An empty name stands for the key's default value and is printed as
                    // (Default).
                    var valueName2 = string.IsNullOrWhiteSpace(valueName) ? "(Default)" : valueName;
                    registryContents.Append(string.Format("{0}{1}: {2}\n", indentation,
                        valueName2, root.GetValue(valueName)));
                }
                catch (Exception e)
                {
                    registryContents.Append(Environment.NewLine
                        + "Error while checking the rgistry: " + e.Message);
                    return false;
                }
            }

            var names = root.GetSubKeyNames();
            foreach (var subKeyName in names)
            {
                try
                {
                    registryContents.Append(indentation + subKeyName + "\\\n");
                    // Each level adds three spaces, so values two levels below the root get six.
                    RegistryTraverse(root.OpenSubKey(subKeyName), checked(indent + 3), registryContents);
                }
                catch (Exception e)
                {
                    registryContents.Append(Environment.NewLine
                        + "Error while checking the rgistry: " + e.Message);
                    return false;
                }
            }

            return true;
        }

        public static string DumpRegistrySubtree(RegistryKey root)
        {
            var registryContents = new System.Text.StringBuilder();
            // The bool result is not checked here, so an error shows up as message text inside the
            // dump.
            RegistryTraverse(root, 0, registryContents);
            return registryContents.ToString();
        }
    }
}
