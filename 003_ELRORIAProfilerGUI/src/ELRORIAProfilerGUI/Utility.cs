/*
 * Static helpers shared by the dialogs. UTF-8 conversion is used by the XML serializer and by the
 * checksum. An MD5 hex digest is made from a string. Text is read from and written to workbook
 * defined names, and long values can be split into numbered partition names. The ELRORIA
 * application object is started or reused and kept on the add-in. Workbook reads and writes
 * swallow every exception, so callers get an empty string or no effect instead of an error.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Microsoft.Office.Interop.Excel;

namespace ELRORIAProfilerGUI
{
    public class Utility
    {
        /// <summary>
        /// The default UTF8Encoding substitutes a replacement character for invalid bytes instead
        /// of throwing.
        /// </summary>
        public static string Utf8ByteArray2String(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] String2Utf8ByteArray(string xmlStr)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] characters = encoding.GetBytes(xmlStr);
            return (characters);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and formats each of the 16 bytes as two lowercase hex
        /// digits, giving 32 characters. The x2 format keeps the leading zero, so byte 0x0A becomes
        /// "0a".
        /// </summary>
        public static string rangeNameChecksum(string inMsg)
        {
            MD5 md5Hash = MD5.Create();
            byte[] inMsgByteArray = String2Utf8ByteArray(inMsg);
            byte[] data = md5Hash.ComputeHash(inMsgByteArray);

            // Create a new Stringbuilder to collect the bytes and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// Returns "" when the name is missing or any lookup throws. A stored value like ="'abc'"
        /// (8 characters) is cut with Substring(3, 3), giving abc, and doubled quotes are then
        /// collapsed to single ones.
        /// </summary>
        public static string GetString(Workbook wb, string key)
        {
            string r = "";
            string f = null;
            Name n = null;
            try
            {
                n = wb.Names.Item(key, Type.Missing, Type.Missing);
                if (n != null)
                {
                    f = n.Value;
                    n = null;
                    if (f != null)
                    {
                        // Marks a value split across names. Example: ="'Partitions:3'" leaves 3'"
                        // after the last colon, trimming gives 3, and parts key.0, key.1 and key.2
                        // are joined in order. Missing parts are skipped, and an unparseable count
                        // leaves the result "".
                        if (f.Contains("=\"'Partitions:"))
                        {
                            int lastColon = f.LastIndexOf(':');
                            int nPartitions;
                            char[] trimchars = new char[] { '=', '\'', '"' };
                            if (int.TryParse(f.Substring(lastColon + 1).TrimEnd(trimchars), out nPartitions))
                            {
                                for (int i = 0; i < nPartitions; ++i)
                                {
                                    string thisKey = key + "." + i.ToString();
                                    n = wb.Names.Item(thisKey, Type.Missing, Type.Missing);
                                    if (n != null)
                                    {
                                        f = n.Value;
                                        n = null;
                                        if (f != null)
                                        {
                                            r += f.Substring(3, f.Length - 5);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            r = f.Substring(3, f.Length - 5);
                        }
                        if (r != null)
                        {
                            r = r.Replace("\"\"", "\"");
                        }
                    }
                }
            }
            catch { }
            finally
            {
                if (n != null)
                {
                    n = null;
                }
            }
            return r;
        }

        /// <summary>
        /// Only string values are stored. Each is wrapped in single quotes, the form GetString
        /// strips when reading back, and added as a workbook name. The false passed as the third
        /// argument is the name's Visible setting. All errors are ignored.
        /// </summary>
        private static void _CreateRangeName(Microsoft.Office.Interop.Excel.Workbook workbook, string name, object val)
        {
            Names nDict = null;
            object vIgnore = false;
            try
            {
                string s = val as string;
                if (s != null)
                {
                    s = String.Format("'{0}'", s);
                    nDict = workbook.Names;
                    nDict.Add(name, s, vIgnore, Type.Missing, Type.Missing, XlCategoryType.xlAutomaticScale, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    nDict = null;
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (nDict != null)
                {
                    nDict = null;
                }
            }
        }

        /// <summary>
        /// Creates the ELRORIA application on first use. If an existing instance fails to activate,
        /// it is treated as dead and replaced. After that the instance is made visible and put in
        /// interactive mode. The startup-window and log calls may fail without stopping the launch.
        /// </summary>
        public static void elroriaStart(Connect thisAddin)
        {
            if (thisAddin.JMPapp == null)
            {
                thisAddin.JMPapp = new ELRORIA.Application();
            }
            else
            {
                try
                {
                    thisAddin.JMPapp.Activate();
                }
                catch
                {
                    thisAddin.JMPapp = new ELRORIA.Application();
                }
            }
            thisAddin.JMPapp.Visible = true;
            try
            {
                thisAddin.JMPapp.ShowStartupWindow();
                thisAddin.JMPapp.ShowLogHonorPreferences();
            }
            catch
            {
            }
            thisAddin.JMPapp.EnableInteractiveMode(true);
            try
            {
                // Adds a COM reference on the application object's IUnknown, and any failure is
                // ignored.
                System.Runtime.InteropServices.Marshal.AddRef(System.Runtime.InteropServices.Marshal.GetIUnknownForObject(thisAddin.JMPapp));
            }
            catch
            {
            }
        }
    }
}
