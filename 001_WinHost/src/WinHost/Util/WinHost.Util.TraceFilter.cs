using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;
using static WinHost.Global;

namespace WinHost.Util
{
    internal sealed partial class TraceFilter
    {
        private static Dictionary<string, object> s_Hashtable;

        private static bool s_Verbose;

        private TraceFilter() { }

        static TraceFilter()
        {
            s_Verbose = false;
            s_Hashtable = new Dictionary<string, object>();
            // With bDebugOnly false, the categories are loaded from the "TraceFilter" setting.
            loadDictionary(s_Hashtable, "TraceFilter", false);
        }

        /// <summary>
        /// Return whether the specified category will pass the filter
        /// </summary>
        public static bool Key(string category)
        {
            if (s_Verbose)
            {
                return true;
            }
            else if (s_Hashtable != null)
            {
                // The category is upper-cased with the current culture before lookup, and a null
                // category throws.
                string cat = category.ToUpper();
                return s_Hashtable.ContainsKey(cat);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Write the specified message, prefixed with the address of the native object, if the filter allows
        /// </summary>
        /// <param name="key">Category filter to test</param>
        /// <param name="msg">Message to write</param>
        /// <param name="nativeObj">Native object whose address prefixes the message</param>
        /// <remarks>
        /// Search the msgs for '[address]' to identify all trace msgs for said object
        /// </remarks>
        public unsafe static void WriteLine(string key, string msg, void* nativeObj)
        {
            // The address is written in hex, so an object at 0x1A2B produces "[1A2B] msg".
            // Formatting happens even when the filter rejects the key.
            string trace_msg = string.Format("[{0:X}] {1}", (nint)nativeObj, msg);
            Trace.WriteLineIf(Key(key), trace_msg);
        }

        public static void WriteLine(string key, string msg)
        {
            Trace.WriteLineIf(Key(key), msg);
        }

        public static void WriteLine(string key, object obj)
        {
            Trace.WriteLineIf(Key(key), obj);
        }

        public static void WriteLine(string key, string msg, string category)
        {
            Trace.WriteLineIf(Key(key), msg, category);
        }

        public static void WriteLine(string key, object obj, string category)
        {
            Trace.WriteLineIf(Key(key), obj, category);
        }

        /// <summary>
        /// Write trace message saying not implemented
        /// </summary>
        /// <param name="msg">Need message for trace</param>
        /// <param name="bQuiet">true = use 'verbose' if specified, false = 'true' or 'verbose' see output</param>
        public static void NotImplemented(string msg, bool bQuiet)
        {
            bool output = true;
            string value = get_AppSettings("ShowWPFNOTIMP");
            // Without bQuiet, any value except "false" writes, including a missing key, which
            // reads as an empty string. With bQuiet, only "verbose" writes.
            output = value != "false";

            if (bQuiet)
            {
                output = value == "verbose";
            }

            if (output)
            {
                Trace.WriteLine(string.Format("WPF NOT IMPLEMENTED: {0}", msg));
            }
        }

        /// <summary>
        /// Load the enabled categories for the settings key into the dictionary,
        /// unless the filter is debug only
        /// </summary>
        public static void loadDictionary(Dictionary<string, object> d, string settingsKey, bool bDebugOnly)
        {
            // When bDebugOnly is true the dictionary stays empty.
            if (!bDebugOnly)
            {
                loadDictionaryInternal(d, settingsKey);
            }
        }
    }
}
