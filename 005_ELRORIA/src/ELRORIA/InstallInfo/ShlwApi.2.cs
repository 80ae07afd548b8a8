/*
 * Wraps shell association lookups. AssocQueryString turns a failing HRESULT into a COMException.
 * GetFriendlyAppNameByExtension finds the program that opens an extension by creating an empty
 * temporary file, asking FindExecutable about it, deleting the file and returning that program's
 * file description.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ELRORIA.InstallInfo
{
    public static class ShlwApi
    {
        /// <summary>
        /// Uses a 1024-character buffer; pcchOut is passed by reference so the native call can
        /// report the length.
        /// </summary>
        internal static string AssocQueryString(NativeMethods.ASSOCF flags, NativeMethods.ASSOCSTR str, string assoc, string extra)
        {
            int pcchOut = 1024;
            StringBuilder pszOut = new StringBuilder(pcchOut);
            int hr = NativeMethods.AssocQueryString(flags, str, assoc, extra, pszOut, ref pcchOut);
            if (FAILED(hr))
                throw new COMException(string.Empty, hr);
            return pszOut.ToString();
        }

        internal static string GetFriendlyAppNameByExtension(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");

            try
            {
                var dotExtension = extension;
                // "html" becomes ".html", so the temporary file carries the extension that
                // FindExecutable looks up.
                if (!dotExtension.StartsWith("."))
                    dotExtension = "." + dotExtension;

                var executablePath = new StringBuilder(260);
                string tempFile = null;
                var tempFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
                tempFileName += dotExtension;

                System.IO.File.Create(tempFileName).Close();

                var returnValue = NativeMethods.FindExecutable(tempFileName, null, executablePath);

                System.IO.File.Delete(tempFileName);

                // FindExecutable returns a value above 32 on success; otherwise tempFile stays
                // null, GetVersionInfo throws and the catch returns null.
                if (returnValue.ToInt64() > 32L)
                    tempFile = executablePath.ToString();
                System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(tempFile);
                string s = fvi.FileDescription;
                return s;
            }
            catch (Exception)
            {
                return (null);
            }
        }

        public static bool FAILED(int hr)
        {
            return hr < 0;
        }

    }
}
