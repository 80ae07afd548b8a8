using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GARRETRA.ELRORIA.InstallInfo
{
    /* Need this because Win7/8 do not set the DescriptionFromExe field for even some important 
     * applications like javaw.exe (javaw.exe is a non-user-visible launcher for Java on Windows), so
     * AssocQueryString fails. we can use FindExacutable which appears to do the right thing, but in a roundabout way.
     * cf. http://msdn.microsoft.com/en-us/library/windows/desktop/bb762153(v=vs.85).aspx
    */
    public static class ShlwApi
    {
        internal static string AssocQueryString(NativeMethods.ASSOCF flags, NativeMethods.ASSOCSTR str, string assoc, string extra)
        {
            var capacity = 1024;
            var builder = new StringBuilder(capacity);
            // On return, capacity holds the needed or written length; a buffer over 1024
            // characters makes the call fail and throw.
            var hr = NativeMethods.AssocQueryString(flags, str, assoc, extra, builder, ref capacity);
            // HRESULTs with the high bit set are negative, which is what FAILED tests.
            if (FAILED(hr))
                throw new COMException(string.Empty, hr);
            return builder.ToString();
        }

        internal static string GetFriendlyAppNameByExtension(string extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");

            try
            {
                // first make sure the @extension begins with "."
                var ext = extension;
                // An extension given as "txt" is treated the same as ".txt".
                if (!ext.StartsWith("."))
                    ext = "." + ext;

                // create the function declaration and stringbuilder
                var builder = new StringBuilder(260);
                string filename = null;

                // get a file with extension specified in @extension
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                file += ext;
                File.Create(file).Close();

                // get the executable associated with that extension
                var returnValue = NativeMethods.FindExecutable(file, null, builder);
                // Deleted right after the lookup; if FindExecutable throws, the file stays in the
                // temp folder.
                File.Delete(file);

                // if we successfully got out the filename
                if (returnValue.ToInt64() > 32)
                    filename = builder.ToString();

                // get the File Description from the executable's File Version info
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(filename);
                return versionInfo.FileDescription;
            }
            catch (Exception)
            {
                return null; // return null so some can skip a null check instead of try catch
            }
        }

        // if it's failed, returns true.
        public static bool FAILED(int hr) => hr < 0;
    }
}
