using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;

namespace PrileNo
{
    /// <summary>
    /// Manage range names available at the Workbook level.  This is primarily
    /// provided as a convenience class to avoid repetitive chores related to
    /// storing and reading values and ranges through Excel range names.
    /// </summary>
    public class WorkbookRangeName
    {
        #region Constants

        // Maximum number of characters stored in a single range name.
        private static readonly int MAXSIZE = 251;

        // Keyword at the beginning of a string that marks it as a container
        // for references to "partitioned" keys - primarily a stopgap for strings that
        // are too long to store in a single range name.
        private static readonly string PARTITION_HEADER = "Partitions:";

        // Length of PARTITION_HEADER.
        private static readonly int PARTITION_HEADER_LEN
             = 11; // == PARTITION_HEADER.Length;

        #endregion

        #region Member Data

        // The Excel Workbook whose range names are read and written.
        // Strings that are too long for a single range name are broken into
        // smaller chunks ('partitions'), each of which is stored in its own range name.

        private Excel.Workbook m_AmoWorkbook;
        /// <summary>
        /// Missing.Value fills the optional COM parameters of Names.Add and Names.Item.
        /// </summary>
        private object mv = Missing.Value;

        #endregion

        public WorkbookRangeName(Excel.Workbook book)
        {
            m_AmoWorkbook = book;
        }

        // String operations...just passing straight strings wouldn't work
        // because a range name can only hold a max of 251 characters.

        // <procedure>
        // get workbook, call internal logic to deal with long string, release workbook

        // add string (params: KEY, VALUE), where KEY is string of value set

        // if special string is null, simply return
        // </procedure>
        public void AddString(string key, string val)
        {
            // A null value returns without writing anything, so an existing name keeps its old
            // value.
            if ( val == null )
                return;

            Excel.Workbook amo = CreateWorkbook();
            try
            {
                bool partitionNeeded = false;

                // Estimate if string needs partitioning:
                if ( ( val.Length > MAXSIZE ) )
                {
                    partitionNeeded = true;
                }
                else
                {
                    int numQuotes = CountQuotes( val );
                    // Quotes count twice here because Excel stores each one as "". So 240
                    // characters holding 12 quotes (252 in total) already need partitioning.
                    if ( ( val.Length + numQuotes ) > MAXSIZE )
                    {
                        partitionNeeded = true;
                    }
                }

                if ( partitionNeeded )
                {
                    CreatePartitions( amo, key, val );                   
                }
                else
                {
                    _CreateRangeName( amo, key, val );
                }
            }
            finally
            {
                ReleaseWorkbook( amo );
            }
        }

        /// <procedure>
        /// deletes the range name and all of its partitions
        /// </procedure>
        public void Delete(string key)
        {
            Excel.Workbook amo = CreateWorkbook();
            try
            {
                Delete(key, amo);
            }
            finally
            {
                ReleaseWorkbook(amo);
            }
        }

        private void Delete(string key, Excel.Workbook workbook)
        {
            // The part count is read from the header under key, so the sub keys must be removed
            // before that header name is deleted.
            int partitions = CountPartitions(workbook, key);

            for (int i = 0; i < partitions; i++)
            {
                string subKeyName = CreateSubKeyName(key, i);
                _DeleteRangeName(workbook, subKeyName);
            }

            _DeleteRangeName(workbook, key);
        }

        /// <procedure>
        /// get workbook, get string (param: KEY), release workbook.
        /// </procedure>
        public string GetString(string key)
        {
            Excel.Workbook amo = CreateWorkbook();
            try
            {
                return GetString(key, amo);
            }
            finally
            {
                ReleaseWorkbook(amo);
            }
        }

        private string GetString(string key, Excel.Workbook workbook)
        {
            string returnStr = _GetStringValue(workbook, key);
            // A value that begins with the header is never returned as it stands; its parts are
            // joined in its place.
            if (returnStr.StartsWith(PARTITION_HEADER))
            {
                return ParsePartitions(workbook, key);
            }

            // if returned string is not partitioned, returns result from _GetStringValue
            return returnStr;
        }

        // Range operations.
        //
        // <procedure>
        // add range (params: KEY, RANGE)
        // </procedure>
        public void AddRange(string key, Excel.Range range)
        {
            Excel.Workbook amo = CreateWorkbook();
            try
            {
                _CreateRangeName(amo, key, range);
            }
            finally
            {
                ReleaseWorkbook(amo);
            }
        }

        public Excel.Range GetRange(string key)
        {
            Excel.Workbook amo = CreateWorkbook();
            try
            {
                // A name that is missing or not a range comes back as null here, whereas GetString
                // and Delete let lookup failures through.
                return _GetRangeValue(amo, key);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // COMExceptions are overly broad; we use them just a
                // crude mechanism to see if the Excel Range is there.
                return null;
            }
            finally
            {
                ReleaseWorkbook(amo);
            }
        }

        // Generic methods for retrieving varying collections of the range
        // variables.
        public List<String> GetAllRanges(bool bAMORanges, bool bExcelRanges)
        {
            Excel.Workbook amo = CreateWorkbook();
            List<String> ranges = new List<String>();

            try
            {
                // Walk and check each range name...
                Excel.Names names = amo.Names;
                // Excel collections are 1-based, so the loop runs from 1 to Count inclusive.
                for ( int i = 1; i <= names.Count; ++i )
                {
                    Excel.Name name = names.Item( i, Missing.Value, Missing.Value );
                    try
                    {
                        // Names that do not refer to a cell range raise COMException on
                        // RefersToRange, which is caught below. This means names holding text are
                        // left out of the list.
                        if ( name.RefersToRange != null )
                        {
                            // Deal with the two sets of range names Excel makes available...
                            bool bAMOName = name.Name.StartsWith( "_AMO_" );
                            // The "_AMO_" prefix separates the add-in's names from all others.
                            // With both flags false, the list is empty.
                            if ( ( bAMOName && bAMORanges ) || ( !bAMOName && bExcelRanges ) )
                            {
                                ranges.Add( name.Name );
                            }
                        }
                    }
                    catch ( System.Runtime.InteropServices.COMException )
                    {
                    }
                }
            }
            finally
            {
                ReleaseWorkbook( amo );
            }


            return ranges;
        }

        // Range names defined at the worksheet level, as opposed to GetAllRanges()
        // which works on the workbook level.
        public static List<Excel.Name> GetRangesForWorksheet( Excel.Worksheet sheet, bool bAMORanges, bool bExcelRanges )
        {
            // A null sheet is rejected at once rather than failing on sheet.Names.
            if ( sheet == null )
                throw new NullReferenceException();

            List<Excel.Name> ranges = new List<Excel.Name>();

            // Walk and check each range name...
            Excel.Names names = sheet.Names;
            for ( int i = 1; i <= names.Count; ++i )
            {
                Excel.Name name = names.Item( i, Missing.Value, Missing.Value );
                try
                {
                    if ( name.RefersToRange != null )
                    {
                        // Deal with the two kinds of range names Excel makes available...
                        bool bAMOName = name.Name.StartsWith( "_AMO_" );
                        if ( ( bAMOName && bAMORanges ) || ( !bAMOName && bExcelRanges ) )
                        {
                            // Name objects are returned here, not strings as in GetAllRanges.
                            ranges.Add( name );
                        }
                    }
                }
                catch ( System.Runtime.InteropServices.COMException )
                {
                }
            }
            
            return ranges;
        }

        #region Helpers

        private Excel.Workbook CreateWorkbook()
        {
            // Returns the workbook given to the constructor; nothing new is opened. A null
            // workbook throws on first use.
            Excel.Workbook amo = m_AmoWorkbook;
            if (amo == null)
                throw new NullReferenceException();
            return amo;
        }

        /// <summary>
        /// Does nothing, but every public method still calls it in a finally block after
        /// CreateWorkbook.
        /// </summary>
        private void ReleaseWorkbook(Excel.Workbook workbook)
        {
        }

        private int CountPartitions(Excel.Workbook workbook, string key)
        {
            string sz = _GetStringValue(workbook, key);

            int numPartitions = 0;
            if (sz.StartsWith(PARTITION_HEADER))
            {
                try
                {
                    // Parses the count that follows the 11-character header. A malformed count
                    // gives 0, so such a key is treated as having no parts.
                    numPartitions = int.Parse(sz.Substring(PARTITION_HEADER_LEN));
                }
                catch (FormatException)
                {
                }
            }

            return numPartitions;
        }
        
        /// <procedure>
        /// get total number of partitions using CountPartitions method, declare key as a key with the number 
        /// of the current partition (example: "key.0") and get value of the key, appending it to a string. 
        /// The partitions are read in order, from "key.0" to "key.count - 1". Finally, returns a string containg
        /// the requested value of the keys.
        /// </procedure>
        private string ParsePartitions(Excel.Workbook workbook, string key)
        {
            string partitionKey;
            StringBuilder sb = new StringBuilder();

            int numPartitions = CountPartitions(workbook, key);
            // Parts are appended in order from 0 up to the header count. A header of Partitions:0
            // yields the empty string.
            for (int i = 0; i < numPartitions; i++)
            {
                partitionKey = CreateSubKeyName(key, i);
                string val = _GetStringValue(workbook, partitionKey);
                sb.Append(val);
            }

            return sb.ToString();
        }

        /// <procedure>
        /// count the number of partitions (starting at 0).
        /// while not all of the special string has been stored:
        ///     get the smallest amount of characters (either 251 or less)
        ///     ... but if the chunk plus its quotes exceeds the maximum size...
        ///         remove as many characters as there are quotes from the current chunk.
        ///     declare current key in partitioning
        ///     add current chunk
        ///     increment number of partitions
        /// create the key that will define all partitions and add it with the information of number of partitions
        /// </procedure>
        private void CreatePartitions(Excel.Workbook workbook, string key, string val)
        {
            // Count partitions so the header can record how many there are
            int partition = 0;

            // indexVal is also the index of the beginning of the current chunk
            int indexVal = 0;

            // For example, 600 characters without quotes become key.0 (251), key.1 (251) and key.2
            // (98), and key itself then holds Partitions:3.
            while (indexVal < val.Length)
            {
                // chunkSize has the size of the current special string chunk
                int chunkSize = Math.Min(MAXSIZE, val.Length - indexVal);

                // Check for quotes.
                // They can mess up where we break things to shoehorn long
                // strings into the names.
                int numQuotes = CountQuotes(val.Substring(indexVal, chunkSize));
                // Excel doubles each quote when it stores a value, so a chunk's stored size is its
                // length plus its quote count. Trimming by that count keeps it within 251; for
                // example, 251 characters holding 4 quotes are cut to 247.
                if ((chunkSize + numQuotes) > MAXSIZE)
                {
                    chunkSize -= numQuotes;
                }

                // assembles the subkey with the number of the current partition
                string partitionKey = CreateSubKeyName(key, partition);

                // adds the current chunk with details of partitioning
                _CreateRangeName(workbook, partitionKey, val.Substring(indexVal, chunkSize));

                // Increment....
                partition++;
                indexVal += chunkSize;
            }

            // declare the header string holding the number of partitions
            string headerStr = PARTITION_HEADER + partition.ToString();
            // declare the specified key as a multi-partitioning key and add the number of partitions
            _CreateRangeName(workbook, key, headerStr);
        }

        private string CreateSubKeyName( string name, int partition )
        {
            // Sub keys are named "<name>.<partition>".
            return string.Format( "{0}.{1}", name, partition.ToString() );
        }

        private int CountQuotes( string s )
        {
            int foundQuotes = 0;
            int idx = 0;
            do
            {
                // Counts '"' characters. Each hit advances one past the match, and an empty string
                // gives 0.
                idx = s.IndexOf( '\"', idx );
                if ( idx >= 0 )
                {
                    foundQuotes++;
                    idx++;
                }
            }
            while ( ( idx >= 0 ) && ( idx < s.Length ) );
            return foundQuotes;
        }

        // Name Add():
        //   string Name,
        //   string RefersTo,
        //   bool Visible = true,
        //   object MacroType = Missing.Value.        OPTIONAL: Pass null or Missing.Value if not needed
        //   object ShortcutKey = Missing.Value,      OPTIONAL: Pass null or Missing.Value if not needed
        //   object Category = Missing.Value,         OPTIONAL: Pass null or Missing.Value if not needed
        //   object NameLocal = Missing.Value,        OPTIONAL: Pass null or Missing.Value if not needed
        //   object RefersToLocal = Missing.Value,    OPTIONAL: Pass null or Missing.Value if not needed
        //   object CategoryLocal = Missing.Value,    OPTIONAL: Pass null or Missing.Value if not needed
        //   object RefersToR1C1 = Missing.Value,     OPTIONAL: Pass null or Missing.Value if not needed
        //   object RefersToR1C1LocaL = Missing.Value OPTIONAL: Pass null or Missing.Value if not needed
        //

        // <procedure>
        // parameters:  workbook, name, val
        //
        // set name visibility as false
        //
        // try
        //   check if val is a string (if so):
        //     * wrap the string in single quotes
        //     * create new range name in workbook, through the Names interface, with parameters:
        //           name: name of the key that will refer to the value
        //           val: the string that the name refers to
        //           visible: name visibility
        //   check if val is not null (if so):
        //     * create new range name in workbook, through the Names interface, with the same parameters
        //
        //
        // pass any exceptions that may have occurred on to the caller
        // </procedure>
        private void _CreateRangeName(Excel.Workbook workbook, string name, object val)
        {
            bool macroAllow = false;
            // Any exception during Add is passed on, so a write that fails is reported. A null val
            // writes nothing.
            try
            {
                string stringVal = val as string;
                if (stringVal != null)
                {
                    // _GetStringValue strips exactly this single-quote wrapping when reading, so
                    // the two must change together.
                    stringVal = string.Format("\'{0}\'", stringVal);

                    // Names are added with Visible false, so they are hidden names.
                    workbook.Names.Add(
                       Name: name,
                       RefersTo: stringVal,
                       Visible: macroAllow,
                       MacroType: mv,
                       ShortcutKey: mv,
                       Category: Excel.XlCategoryType.xlAutomaticScale,
                       NameLocal: mv,
                       RefersToLocal: mv,
                       CategoryLocal: mv,
                       RefersToR1C1: mv,
                       RefersToR1C1Local: mv);
                }
                else if (val != null)
                {
                    // Values that are not strings, such as an Excel.Range, are passed straight
                    // through as RefersTo.
                    workbook.Names.Add(
                       Name: name,
                       RefersTo: val,
                       Visible: macroAllow,
                       MacroType: mv,
                       ShortcutKey: mv,
                       Category: Excel.XlCategoryType.xlAutomaticScale,
                       NameLocal: mv,
                       RefersToLocal: mv,
                       CategoryLocal: mv,
                       RefersToR1C1: mv,
                       RefersToR1C1Local: mv);
                }
            }
            catch (Exception)
            {
                // Exceptions are passed on to the caller.
                throw;
            }
        }

        /// <procedure>
        /// Gets the name object for the given name and deletes it
        /// </procedure>
        private void _DeleteRangeName(Excel.Workbook workbook, string name)
        {
            _GetNameObject(workbook, name).Delete();
        }
        

        private string _GetStringValue(Excel.Workbook workbook, string name)
        {
            Excel.Name nameObj = _GetNameObject(workbook, name);
            string result = nameObj.Value;
            // Excel returns the stored text as ="'text'", so three characters are cut from the
            // front and two from the back. For example, ="'abc'" (8 characters) becomes abc.
            if (result.StartsWith("=\"\'") && result.EndsWith("\'\""))
                result = result.Substring(3, result.Length - 5);

            // Excel stores the value with any " becoming "", so
            // convert double "s back to singles.
            int offset = 0;
            // Removing the first quote of each pair and stepping past the second keeps runs
            // intact. For example, a""""b becomes a""b, which is the two quotes that were stored.
            while ((offset = result.IndexOf("\"\"", offset)) >= 0)
            {
                result = result.Remove(offset++, 1);
            }

            return result;
        }

        private Excel.Range _GetRangeValue(Excel.Workbook workbook, string name)
        {
            return _GetNameObject(workbook, name).RefersToRange;
        }

        /// <procedure>
        /// Search and return a range name as a Name object. 
        /// </procedure> 
        private Excel.Name _GetNameObject(Excel.Workbook workbook, string name)
        {
            Excel.Name result = null;
            // Look the name up directly first; if the item found does not carry
            // the requested name, iterate through the collection of range names
            // and examine them exhaustively.

            result = workbook.Names.Item(name, mv, mv);
            // If the direct lookup yields a Name whose Name differs from the key, a 1-based scan
            // looks for an exact match. When none is found, the first lookup's result is still
            // returned.
            if ( result.Name != name )
            {
                for (int i = 1; i <= workbook.Names.Count; ++i)
                {
                    Excel.Name possible = workbook.Names.Item( i, mv, mv );
                    if (possible.Name == name)
                    {
                        result = possible;
                        break;
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
