/*
 * Stores strings and ranges in a workbook as hidden defined names, each under a caller-chosen key.
 * A string is saved as quoted name text, and Excel returns it as a formula with its quotes
 * doubled, which _GetStringValue takes back off. A string too long for one name is split over the
 * subkeys "key.0", "key.1" and so on, and the key itself then holds "Partitions:N"; GetString and
 * Delete read that count to find the pieces. Each public method gets the workbook through
 * CreateWorkbook, which throws when no workbook was given, and passes it to ReleaseWorkbook when
 * done.
 */
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;

namespace ELRORIAProfilerGUI
{
    /// <remarks>
    /// Because some properties may exceed the 255-character limit of range names, the long
    /// strings are partitioned across multiple names.  There can be any number of partitions.
    /// The first name is the key, the remaining names are the partition index.
    /// </remarks>
    public class WorkbookRangeName
    {
        /// <summary>
        /// Largest piece stored under one name, counting each double quote twice because Excel
        /// doubles it.
        /// </summary>
        private static readonly int MAXSIZE = 251;
        private static readonly string PARTITION_HEADER = "Partitions:";
        /// <summary>
        /// The length of PARTITION_HEADER; the partition count is parsed from the text after it.
        /// </summary>
        private static readonly int PARTITION_HEADER_LEN = 11;
        private Excel.Workbook m_AmoWorkbook;

        /// <summary>
        /// Passed for every optional COM argument that is left unset.
        /// </summary>
        private object mv = Missing.Value;

        public WorkbookRangeName(Excel.Workbook book)
        {
            m_AmoWorkbook = book;
        }

        public void AddString(string key, string val)
        {
            if (val == null)
            {
                return;
            }

            Excel.Workbook workbook = CreateWorkbook();
            try
            {
                // check whether we need to partition the string
                bool partition = false;
                // Each quote counts twice, so a 240-character string with 12 quotes (252) is also
                // split.
                if (val.Length > MAXSIZE)
                {
                    partition = true;
                }
                else
                {
                    int quoteCount = CountQuotes(val);
                    if (val.Length + quoteCount > MAXSIZE)
                    {
                        partition = true;
                    }
                }

                if (partition)
                {
                    // In both branches a new name with the same key is added over any earlier
                    // value; any subkeys from an earlier, longer value are left as they were.
                    CreatePartitions(workbook, key, val);
                }
                else
                {
                    _CreateRangeName(workbook, key, val);
                }
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
        }

        public void Delete(string key)
        {
            Excel.Workbook workbook = CreateWorkbook();
            try
            {
                Delete(key, workbook);
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
        }

        private void Delete(string key, Excel.Workbook workbook)
        {
            // The count must be read before the key is deleted, because the key holds the
            // "Partitions:N" index.
            int partitionCount = CountPartitions(workbook, key);
            for (int i = 0; i < partitionCount; i++)
            {
                string subkey = CreateSubKeyName(key, i);
                _DeleteRangeName(workbook, subkey);
            }

            _DeleteRangeName(workbook, key);
        }

        public string GetString(string key)
        {
            Excel.Workbook workbook = CreateWorkbook();
            try
            {
                return GetString(key, workbook);
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
        }

        private string GetString(string key, Excel.Workbook workbook)
        {
            System.Diagnostics.Debug.Assert(workbook != null);

            string rv = _GetStringValue(workbook, key);
            // Any stored value that begins with PARTITION_HEADER is read as a partition index, and
            // its pieces are joined.
            if (rv.StartsWith(PARTITION_HEADER))
            {
                return ParsePartitions(workbook, key);
            }
            else
            {
                return rv;
            }
        }

        public void AddRange(string key, Excel.Range range)
        {
            Excel.Workbook workbook = CreateWorkbook();
            try
            {
                _CreateRangeName(workbook, key, range);
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
        }

        public Excel.Range GetRange(string key)
        {
            Excel.Workbook workbook = CreateWorkbook();
            try
            {
                return _GetRangeValue(workbook, key);
            }
            catch (COMException)
            {
                // A missing name, or one that does not refer to a range, yields null instead of an
                // exception.
                return null;
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
        }

        public List<string> GetAllRanges(bool bAMORanges, bool bExcelRanges)
        {
            Excel.Workbook workbook = CreateWorkbook();
            List<string> rangeList = new List<string>();
            try
            {
                Excel.Names names = workbook.Names;
                // COM collections are 1-based, so the loop runs from 1 to Count.
                for (int i = 1; i <= names.Count; i++)
                {
                    Excel.Name name = names.Item(i, Type.Missing, Type.Missing);
                    try
                    {
                        // Names whose RefersToRange throws COMException are skipped by the catch
                        // below.
                        if (name.RefersToRange != null)
                        {
                            // The "_AMO_" prefix splits names into the two groups that the two
                            // flags select.
                            bool isAmoName = name.Name.StartsWith("_AMO_");
                            if ((isAmoName && bAMORanges) || (!isAmoName && bExcelRanges))
                            {
                                rangeList.Add(name.Name);
                            }
                        }
                    }
                    catch (COMException)
                    {
                        continue;
                    }
                }
            }
            finally
            {
                ReleaseWorkbook(workbook);
            }
            return rangeList;
        }
        public static List<Excel.Name> GetRangesForWorksheet(Excel.Worksheet sheet, bool bAMORanges, bool bExcelRanges)
        {
            // A null sheet throws at once, before sheet.Names is read.
            if( sheet == null )
            {
                throw new NullReferenceException();
            }

            List<Excel.Name> rangeList = new List<Excel.Name>();

            // Reads the names held by the worksheet, and returns Name objects, not name strings as
            // GetAllRanges does.
            Excel.Names names = sheet.Names;
            for (int i = 1; i <= names.Count; i++)
            {
                Excel.Name name = names.Item(i, Type.Missing, Type.Missing);
                try
                {
                    if (name.RefersToRange != null)
                    {
                        bool isAmoName = name.Name.StartsWith("_AMO_");
                        if ((isAmoName && bAMORanges) || (!isAmoName && bExcelRanges))
                        {
                            rangeList.Add(name);
                        }
                    }
                }
                catch (COMException)
                {
                    continue;
                }
            }
            return rangeList;
        }

        /// <summary>
        /// Returns the workbook given to the constructor. It throws NullReferenceException when
        /// that was null, so every public instance method fails the same way.
        /// </summary>
        private Excel.Workbook CreateWorkbook()
        {
            Excel.Workbook workbook = m_AmoWorkbook;
            if (workbook == null)
            {
                throw new NullReferenceException();
            }
            return workbook;
        }

        private void ReleaseWorkbook(Excel.Workbook workbook)
        {
        }

        /// <returns>The partition count</returns>
        private int CountPartitions(Excel.Workbook workbook, string key)
        {
            string partitions = _GetStringValue(workbook, key);
            int partitionCount = 0;
            if (partitions.StartsWith(PARTITION_HEADER))
            {
                try
                {
                    // A non-numeric count after the header is read as 0, so GetString returns an
                    // empty string and Delete removes only the key.
                    partitionCount = int.Parse(partitions.Substring(PARTITION_HEADER_LEN));
                }
                catch (System.FormatException)
                {
                }
            }
            return partitionCount;
        }

        private string ParsePartitions(Excel.Workbook workbook, string key)
        {
            int partitionCount = CountPartitions(workbook, key);
            StringBuilder rv = new StringBuilder();
            // Pieces are joined in index order, 0 to count − 1, which is the order
            // CreatePartitions wrote them in.
            for (int i = 0; i < partitionCount; i++)
            {
                string subkey = CreateSubKeyName(key, i);
                string substring = _GetStringValue(workbook, subkey);
                rv.Append(substring);
            }
            return rv.ToString();
        }

        private void CreatePartitions(Excel.Workbook workbook, string key, string val)
        {
            int partitionCount = 0;
            // A 600-character string without quotes gives pieces of 251, 251 and 98 under key.0,
            // key.1 and key.2, and then "Partitions:3" under key.
            for (int i = 0; i < val.Length; )
            {
                int substrLen = Math.Min(MAXSIZE, val.Length - i);
                int quoteCount = CountQuotes(val.Substring(i, substrLen));
                // Removing quoteCount characters from the end cannot add quotes, so the shortened
                // piece still stays within MAXSIZE once its quotes are doubled.
                if (substrLen + quoteCount > MAXSIZE)
                {
                    substrLen -= quoteCount;
                }
                string subkey = CreateSubKeyName(key, partitionCount);
                _CreateRangeName(workbook, subkey, val.Substring(i, substrLen));
                partitionCount++;
                i += substrLen;
            }

            string partitionList = PARTITION_HEADER + partitionCount.ToString();
            _CreateRangeName(workbook, key, partitionList);
        }

        private string CreateSubKeyName(string name, int partition)
        {
            // For example, "settings" and 2 give "settings.2".
            return string.Format("{0}.{1}", name, partition.ToString());
        }

        private int CountQuotes(string s)
        {
            int count = 0;

            // Counts every double quote: for a"b"c, the searches find indices 1 and 3, and the
            // count is 2. The loop ends when no quote is left or the last quote ends the string.
            for (int i = 0, iLast = 0; ; )
            {
                i = s.IndexOf('"', iLast);
                if (i >= 0)
                {
                    count++;
                    iLast = i + 1;
                }
                if (!(i >= 0 && iLast < s.Length))
                {
                    break;
                }
            }

            return count;
        }

        private void _CreateRangeName(Excel.Workbook workbook, string name, object val)
        {
            bool visible = false; // Visible = true will create a range name in the name dialog box
            try
            {
                string sval = val as string;
                if (sval != null)
                {
                    // Text is stored wrapped in single quotes, which _GetStringValue strips again
                    // on read.
                    sval = string.Format("'{0}'", sval);
                    workbook.Names.Add(name, sval, visible, mv, mv, Excel.XlCategoryType.xlAutomaticScale, mv, mv, mv, mv, mv);
                }
                else if (val != null)
                {
                    // A value that is not a string, such as a Range, is passed to Names.Add as it
                    // is; a null value adds nothing.
                    workbook.Names.Add(name, val, visible, mv, mv, Excel.XlCategoryType.xlAutomaticScale, mv, mv, mv, mv, mv);
                }
            }
            catch (Exception)
            {
                // probably invalid reference error in an obsolete range
                return;
            }
        }

        private void _DeleteRangeName(Excel.Workbook workbook, string name)
        {
            this._GetNameObject(workbook, name).Delete();
        }

        private string _GetStringValue(Excel.Workbook workbook, string name)
        {
            // Excel returns stored strings wrapped as a formula, so strip the wrapping
            string rv = _GetNameObject(workbook, name).Value;
            // A stored 'ab"c' comes back as ="'ab""c'"; cutting 3 leading and 2 trailing
            // characters leaves ab""c.
            if (rv.StartsWith("=\"'") && rv.EndsWith("'\""))
            {
                rv = rv.Substring(3, rv.Length - 5);
            }

            // Excel doubles every double quote when a string is stored.  Undo that for all occurrences.
            // Will there always be an even number of double quotes? I'm assuming so coz otherwise
            // it would store an invalid double-quoted string.
            for (int i = 0; (i = rv.IndexOf("\"\"", i)) >= 0; rv = rv.Remove(i++, 1))
            {
            }

            // Each doubled quote has now been cut to one. The search restarts past the quote that
            // was kept, so """" becomes "" and not ".
            return rv;
        }

        private Excel.Range _GetRangeValue(Excel.Workbook workbook, string name)
        {
            return this._GetNameObject(workbook, name).RefersToRange;
        }

        private Excel.Name _GetNameObject(Excel.Workbook workbook, string name)
        {
            Excel.Name rv = null;
            rv = workbook.Names.Item(name, mv, mv);
            // The name found by Item is used only when its Name matches the key exactly. Otherwise
            // the whole list is searched, and if that also finds no exact match, the first result
            // is kept.
            if (rv.Name != name)
            {
                // iterate through the name list to find a match
                for (int i = 1; i <= workbook.Names.Count; i++)
                {
                    Excel.Name r = workbook.Names.Item(i, mv, mv);
                    if (r.Name == name)
                    {
                        rv = r;
                        break;
                    }
                }
            }

            return rv;
        }
    }
}
