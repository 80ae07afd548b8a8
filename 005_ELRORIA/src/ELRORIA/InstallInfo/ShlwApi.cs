/*
 * Wraps two shell lookups for file associations. GetFriendlyAppNameByExtension needs an existing
 * file for FindExecutable, so it creates an empty temporary file with the extension, then returns
 * the found executable's file description. AssocQueryString returns an association string or
 * throws COMException on a failed HRESULT.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Summary description for ShlwApi.
    /// </summary>
    public static class ShlwApi
    {
        internal static string AssocQueryString(NativeMethods.ASSOCF flags, NativeMethods.ASSOCSTR str, string assoc, string extra)
        {
            int length = 1024;
            StringBuilder sb = new StringBuilder(length);
            // length goes in as the buffer size in characters, matching the builder's capacity.
            int hr = NativeMethods.AssocQueryString(flags, str, assoc, extra, sb, ref length);
            if (FAILED(hr))
                throw new COMException(string.Empty, hr);

            return sb.ToString();
        }

        internal static string GetFriendlyAppNameByExtension(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");

            try
            {
                string toUse = extension;
                if (!toUse.StartsWith("."))
                    toUse = "." + toUse;

                // need a valid file
                StringBuilder sb = new StringBuilder(260);

                string fName = null;
                // A GUID name keeps the temporary file from colliding with an existing one. The
                // extension, e.g. .html, is appended next.
                string temppath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
                temppath = temppath + toUse;

                // create the file that we need;
                System.IO.FileStream file = System.IO.File.Create(temppath);
                file.Close();

                IntPtr result = NativeMethods.FindExecutable(temppath, null, sb);
                System.IO.File.Delete(temppath);
                // FindExecutable signals success with a value above 32. Otherwise fName stays
                // null, the version lookup throws, and the catch makes the method return null.
                if (result.ToInt64() > 32)
                    fName = sb.ToString();
                string desc = FileVersionInfo.GetVersionInfo(fName).FileDescription;
                return desc;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// An HRESULT with the high bit set is negative as an int and means failure.
        /// </summary>
        public static bool FAILED(int hr)
        {
            return hr < 0;
        }
    }
}
