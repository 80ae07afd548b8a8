/*
 * Offers a category filter whose static setup reads no settings, because it calls
 * TraceFilter.loadDictionary with bDebugOnly true. Its dictionary therefore starts and stays
 * empty, and Key returns false unless s_Verbose is set. It also tracks an indent level that is
 * clamped at zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;

namespace WinHost.Util
{
    internal sealed class DebugFilter
    {
        private static int s_IndentLevel;

        private static string s_IndentString;

        private static Dictionary<string, object> s_Hashtable;

        private static bool s_Verbose;

        private DebugFilter() { }

        static DebugFilter()
        {
            s_IndentLevel = 0;
            s_Verbose = false;
            s_Hashtable = new Dictionary<string, object>();
            TraceFilter.loadDictionary(s_Hashtable, "DebugFilter", true);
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
                // Categories are upper-cased before lookup, so dictionary keys are matched in
                // upper case; a null category throws here.
                string cat = category.ToUpper();
                return s_Hashtable.ContainsKey(cat);
            }
            else
            {
                return false;
            }
        }

        public unsafe static void WriteLine(string key, string msg, void* nativeObj)
        {
        }

        public static void WriteLine(string key, string msg)
        {
        }

        public static void WriteLine(string key, object obj)
        {
        }

        public static void WriteLine(string key, string msg, string category)
        {
        }

        public static void WriteLine(string key, object obj, string category)
        {
        }

        public static void Write(string key, string msg)
        {
        }

        public static void Indent(int amt)
        {
            // The level never drops below zero: at level 2, Indent(-5) gives -3, which is clamped
            // to 0 and leaves s_IndentString empty.
            s_IndentLevel += amt;
            s_IndentLevel = Math.Max(0, s_IndentLevel);
            s_IndentString = new string(' ', s_IndentLevel);
        }
    }
}
