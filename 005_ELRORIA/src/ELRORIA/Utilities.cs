/*
 * Small shared helpers for the report. FormatMB turns byte counts into whole megabytes.
 * StripQuotes removes one pair of enclosing double quotes. GetLongPathName expands a path through
 * the native call and otherwise keeps the input. RegistryTraverse recursively writes a registry
 * subtree as indented text, which DumpRegistrySubtree returns as a string. GetFileBitness maps a
 * PE file's machine type to a label.
 */
using System;
using System.IO.Compression;
using System.Text;
using Microsoft.Win32;
using System.Management;
using System.Xml.Xsl;
using System.Linq;
using ELRORIA.InstallInfo;

namespace ELRORIA
{
public static class Utilities
{
  public static string FormatMB(ulong value)
  {
    // Integer division truncates: 3221225472 bytes gives "3072 MB", and 1572864 gives "1 MB".
    return string.Format("{0} MB", value/1048576); // 1048576 = 2^20
  }

  public static string FormatMB(UInt32? value)
  {
    // A null value gives "Unavailable" instead of a number.
    if (value != null)
    {
      return string.Format("{0} MB", value / 1048576); // 1048576 = 2^20
    }
	else
	{
      return "Unavailable";
	}
  }

  public static string StripQuotes(this string value)
  {
    if (String.IsNullOrWhiteSpace(value))
      return value;

    int n = value.Length;
    // needs 2 chars 
    if (n < 2)
      return value;

    // Strips quotes only when both ends are quotes, so "\"abc\"" becomes abc. A string with a
    // quote at one end only, or a single character, is returned unchanged.
    if (value[0] == '\"' && value[n-1] == '\"')
      return value.Substring(1, n-2);

    return value;
  }

  internal static string GetLongPathName(string path)
  {
    if ( String.IsNullOrWhiteSpace(path))
      return path;

    System.Text.StringBuilder sb = new System.Text.StringBuilder(260);
    int success = InstallInfo.NativeMethods.GetLongPathName(path,sb,sb.Capacity);
    // A zero result means the native call failed, so the original path is returned unchanged.
    if (0 == success)
    {
      return path;
    }
    return sb.ToString();
  }

  /// <summary>
  /// Values are written as "name: value" at the current indent, each subkey as "name\", and that
  /// subkey's contents 3 spaces deeper. A value error or subkey error appends its message and
  /// returns false, ending this level. A nested call's false result does not stop its parent, which
  /// goes on with the next subkey.
  /// </summary>
  public static bool RegistryTraverse(RegistryKey root, int indent, StringBuilder registryContents)
  {
    if (registryContents == null)
      return false;

    if (root == null)
      return true;

    string offset = new string(' ', indent);
    foreach (string valName in root.GetValueNames())
    {
      try
      {
        // The unnamed default value comes back with an empty or whitespace name, so it is labelled
        // "(Default)".
        string name = String.IsNullOrWhiteSpace(valName) ? "(Default)" : valName; // handle default value
        registryContents.Append(String.Format("{0}{1}: {2}\n", offset, name, root.GetValue(valName)));
      }
      catch (Exception x)
      {
        registryContents.Append(Environment.NewLine + "Error while checking the rgistry: " + x.Message);
        return false;
      }
    }

    foreach (string keyname in root.GetSubKeyNames())
    {
      try
      {
        registryContents.Append(offset + keyname + @"\" + "\n");
        Utilities.RegistryTraverse(root.OpenSubKey(keyname), indent + 3, registryContents);
      }
      catch (Exception x)
      {
        registryContents.Append(Environment.NewLine + "Error while checking the rgistry: " + x.Message);
        return false;
      }
    }

    return true;

  }//end recursive RegistryTraverse

  internal static string DumpRegistrySubtree(RegistryKey root)
  {
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    // The boolean result is not returned. Failures show up only as error text inside the returned
    // dump.
    Utilities.RegistryTraverse(root, 0, sb);
    return sb.ToString();
  }//end DumpRegistrySubtree

  internal static string GetFileBitness(string PEPath)
  {
    string bitness = "";
    try
    {
      // An exception from reading the file leaves the result as "".
      NativeMethods.MachineType machineType = InstallInfo.GetExeArchitecture.ExaminePE(PEPath);
      if (machineType == NativeMethods.MachineType.I386)
      {
        bitness = "32-bit";
      }
      else if (machineType == NativeMethods.MachineType.x64)
      {
        bitness = "64-bit";
      }
      else
      {
        // Other machine types are shown by their enum name, or by their number if the value has no
        // named member.
        bitness = Enum.Format(typeof(NativeMethods.MachineType), machineType, "G");
      }
    }
    catch (Exception)
    {
      // ignore exceptions
    }
    return bitness;
  }// GetFileBitness

}// end class Utilities

}//end namespace
