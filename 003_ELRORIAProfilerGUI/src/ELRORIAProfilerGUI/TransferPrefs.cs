/*
 * Sets up an Excel selection for transfer to ELRORIA, keeps the transfer preferences in isolated
 * storage, and turns cell values and formats into text. The constructor records the active
 * workbook and sheet names. loadPreferences reads the stored or default preferences and puts those
 * names into the table-name pattern. transferToELRORIA calls loadPreferences first, then writes
 * the visible block as a tab-separated file and builds one script command that opens and names the
 * table. The header-row count is kept twice, as text (mNumRows) and as a number (mRowCount), and
 * the setters and loadPreferences keep the two in step. savePreferences writes the five-line
 * format that loadPreferences reads.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using Forms = System.Windows.Forms;

namespace ELRORIAProfilerGUI
{
    public class TransferPrefs
    {
        private string mName;
        private bool mUseRows;
        private int mFirstRow;
        /// <summary>
        /// Header-row count as the user typed it. This is the text that savePreferences stores.
        /// </summary>
        private string mNumRows;
        /// <summary>
        /// Parsed header-row count that transferToELRORIA reads. It is recomputed from mNumRows by
        /// the headerRowsText setter and by loadPreferences.
        /// </summary>
        private int mRowCount;
        private bool mTransferHiddenRows;
        private bool mTransferHiddenCols;
        private string mBookName;
        private string mSheetName;
        /// <summary>
        /// Add-in used by transferToELRORIA to start ELRORIA and to reach the object its script
        /// command is sent through.
        /// </summary>
        private Connect mAddin;

        public string name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }
        public bool useRowsAsHeader
        {
            get
            {
                return mUseRows;
            }
            set
            {
                mUseRows = value;
            }
        }

        public int firstRow
        {
            get
            {
                return mFirstRow;
            }
            set
            {
                mFirstRow = value;
            }
        }

        public string headerRowsText
        {
            get { return mNumRows; }
            // Stores the text, then parses it with the converter for mRowCount's type (int). Any
            // text that converter accepts is kept as is, including zero or a negative number.
            set
            {
                mNumRows = value;
                try
                {
                    object row = System.ComponentModel.TypeDescriptor.GetConverter(mRowCount).ConvertFrom(mNumRows);
                    mRowCount = (int)row;
                }
                catch
                {
                    // Text that cannot be parsed, such as "abc", resets both forms to one header
                    // row, so the text and the number never disagree after a set.
                    mRowCount = 1;
                    mNumRows = "1";
                }
            }
        }

        public int headerRows
        {
            get { return mRowCount; }
            set
            {
                // Values of zero or less are ignored and both fields keep their old values.
                // Otherwise the text is rewritten from the number, so 3 becomes "3".
                if (value > 0)
                {
                    mRowCount = value;
                    mNumRows = string.Format("{0}", mRowCount);
                }
            }
        }
        public bool transferHiddenRows
        {
            get { return mTransferHiddenRows; }
            set { mTransferHiddenRows = value; }
        }
        public bool transferHiddenCols
        {
            get { return mTransferHiddenCols; }
            set { mTransferHiddenCols = value; }
        }
        public string bookName
        {
            get { return mBookName; }
            set { mBookName = value; }
        }
        public string sheetName
        {
            get { return mSheetName; }
            set { mSheetName = value; }
        }

        /// <summary>
        /// Captures the workbook and sheet names now, so that loadPreferences can later put them
        /// into the table-name pattern.
        /// </summary>
        public TransferPrefs(Connect thisAddin, Microsoft.Office.Interop.Excel.Application app)
        {
            mAddin = thisAddin;

            if (app != null && app.ActiveWorkbook != null)
            {
                mBookName = app.ActiveWorkbook.Name;
                // Only names that end in .xlsx or .xls are cut. The cut is made at the first
                // ".xls", so "Sales.xlsx" gives "Sales" and "a.xls.xlsx" gives "a".
                if (mBookName.EndsWith(".xlsx") || mBookName.EndsWith(".xls"))
                {
                    int dotLoc = mBookName.IndexOf(".xls");
                    if (dotLoc > 0)
                        mBookName = mBookName.Substring(0, dotLoc);
                }

                if (app.ActiveWorkbook.ActiveSheet != null)
                    mSheetName = app.ActiveWorkbook.ActiveSheet.Name;
            }
            else
            {
                // Without an active workbook the placeholder tokens are stored as the names.
                // Substituting them in loadPreferences then leaves the tokens in the table name
                // unchanged.
                mBookName = "&[File]";
                mSheetName = "&[Tab]";
            }
        }

        // read in preferences from preference file. Uses default values if it doesn't exist...
        public void loadPreferences()
        {
            // fileAvailable stays false when the file is missing; in that case setDefaultPrefs has
            // already filled every field and the read step is skipped.
            bool fileAvailable = false;
            IsolatedStorageFileStream fileStream = null;
            IsolatedStorageFile store = null;

            try
            {
                try
                {
                    store = IsolatedStorageFile.GetUserStoreForAssembly();
                    fileStream = new IsolatedStorageFileStream("ELRORIA_Plugin_Prefs.txt", FileMode.Open, store);
                    fileAvailable = true;
                }
                catch (FileNotFoundException)
                {
                    // Prefs file doesn't exist so use the default values
                    setDefaultPrefs();
                }

                if (fileAvailable && store != null && fileStream != null)
                {
                    StreamReader fileReader = null;

                    try
                    {
                        fileReader = new StreamReader(fileStream);

                        // File layout, one value per line: the name pattern, the header flag as
                        // T/F, the header-count text, the hidden-rows flag as T/F, and the
                        // hidden-columns flag as T/F.
                        mName = fileReader.ReadLine();
                        string boolTemp = fileReader.ReadLine();
                        mUseRows = (boolTemp == "T");
                        mNumRows = fileReader.ReadLine();

                        boolTemp = fileReader.ReadLine();
                        // A file that stops after three lines makes ReadLine return null here.
                        // Both hidden flags then default to true, matching setDefaultPrefs.
                        if (string.IsNullOrEmpty(boolTemp))
                        {
                            mTransferHiddenRows = true;
                        }
                        else
                        {
                            mTransferHiddenRows = (boolTemp == "T");
                        }

                        boolTemp = fileReader.ReadLine();
                        if (string.IsNullOrEmpty(boolTemp))
                        {
                            mTransferHiddenCols = true;
                        }
                        else
                        {
                            mTransferHiddenCols = (boolTemp == "T");
                        }
                    }
                    catch (Exception)
                    {
                        // Prefs file was in some unknown/unsupported format/version so sleep well knowing that we revert
                        // to using the default preferences.
                    }
                    finally
                    {
                        fileReader.Close();
                    }
                }

                // The placeholders are replaced in mName itself, so after loading, the name
                // property returns the resolved table name, not the stored pattern.
                if (mName != null)
                {
                    if (mBookName != null)
                    {
                        // The search ignores case, but Replace is then called with the exact
                        // spelling found first. For "&[file]_&[file]" both tokens are replaced,
                        // because they match that spelling.
                        int bookLoc = mName.IndexOf("&[File]", StringComparison.CurrentCultureIgnoreCase);
                        if (bookLoc >= 0)
                        {
                            string origStr = mName.Substring(bookLoc, "&[File]".Length);
                            mName = mName.Replace(origStr, mBookName);
                        }
                    }
                    if (mSheetName != null)
                    {
                        int sheetLoc = mName.IndexOf("&[Tab]", StringComparison.CurrentCultureIgnoreCase);
                        if (sheetLoc >= 0)
                        {
                            string origStr = mName.Substring(sheetLoc, "&[Tab]".Length);
                            mName = mName.Replace(origStr, mSheetName);
                        }
                    }

                    // remove bad file-ish characters (/ \ : * ? < > | )
                    mName = Regex.Replace(mName, @"[\\\/\:\*\?\<\>\|]", "_");
                }
            }
            catch (IsolatedStorageException)
            {
                // no access to the preference store so use the default values
                setDefaultPrefs();
                // Same substitution as the normal path, but case-sensitive, applied to the default
                // pattern. With book "Q1/Q2" and sheet "Data" the result is "Q1/Q2_Data", which
                // the next line turns into "Q1_Q2_Data".
                if (mBookName != null)
                    mName = mName.Replace("&[File]", mBookName);
                if (mSheetName != null)
                    mName = mName.Replace("&[Tab]", mSheetName);
                mName = Regex.Replace(mName, @"[\\\/\:\*\?\<\>\|]", "_");
            }
            finally
            {
                if (store != null)
                    store.Close();
            }

            // mRowCount is rebuilt from the loaded text only when header rows are used. Text that
            // will not parse gives 0, which makes transferToELRORIA take no header rows.
            if (mUseRows)
            {
                try
                {
                    object row = System.ComponentModel.TypeDescriptor.GetConverter(mRowCount).ConvertFrom(mNumRows);
                    mRowCount = (int)row;
                }
                catch
                {
                    mRowCount = 0;
                }
            }
        }

        /// <summary>
        /// Defaults: the name pattern made from the book and sheet tokens, one header row, and
        /// hidden rows and columns sent.
        /// </summary>
        private void setDefaultPrefs()
        {
            mName = "&[File]_&[Tab]";
            mUseRows = true;
            mNumRows = "1";
            mTransferHiddenRows = true;
            mTransferHiddenCols = true;
        }

        /// <summary>
        /// Returns false only when isolated storage throws IsolatedStorageException; other
        /// exceptions reach the caller.
        /// </summary>
        public bool savePreferences()
        {
            bool success = true;
            StreamWriter fileWriter = null;
            IsolatedStorageFile store = null;

            try
            {
                store = IsolatedStorageFile.GetUserStoreForAssembly();
                // FileMode.Create replaces any earlier file, so the stored values are always
                // exactly the five lines written below.
                fileWriter = new StreamWriter(new IsolatedStorageFileStream("ELRORIA_Plugin_Prefs.txt", FileMode.Create, store));

                fileWriter.WriteLine(mName);
                fileWriter.WriteLine(mUseRows ? "T" : "F");
                fileWriter.WriteLine(mNumRows);
                fileWriter.WriteLine(mTransferHiddenRows ? "T" : "F");
                fileWriter.WriteLine(mTransferHiddenCols ? "T" : "F");
            }
            catch (IsolatedStorageException)
            {
                // could not save preference file, probably no write privileges/not enough space
                success = false;
            }
            finally
            {
                // The writer is closed before the store so the buffered lines reach the file
                // first.
                if (fileWriter != null)
                    fileWriter.Close();
                if (store != null)
                {
                    store.Dispose();
                    store.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// Sends the selection to ELRORIA as a data table. The block is cut at the sheet's last used
        /// row and column (numRows, numCols), so whole selected columns send only the filled part.
        /// With header rows in the preferences, those rows give the column names, joined by spaces;
        /// otherwise the columns are named "Column 1", "Column 2" and so on. Hidden rows and columns
        /// are left out unless the preferences send them. The table goes to ELRORIAProfilerData.dsv
        /// in the temp folder as tab-separated text, one line of names first; ELRORIA then opens it,
        /// names it after the preferences, gives currency columns their currency format, and runs
        /// the script, if any. With runOnTable the script runs on the new table as the current one,
        /// which the analysis platforms need.
        /// </summary>
        public void transferToELRORIA(Range selection, int numRows, int numCols, bool date1904, string script, bool runOnTable)
        {
            // Reloads the preferences on every transfer, so values set through the properties
            // without a save are replaced by the stored or default ones.
            loadPreferences();
            if (selection.Areas.Count > 1)
            {
                Forms.MessageBox.Show(Properties.Resources.TransferPrefs_MultiAreaSelect, Properties.Resources.TransferPrefs_Error, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                return;
            }
            // Cuts the selection at the last used row, counted from the selection's first row. A
            // selection starting at row 3 with 100 rows, and numRows = 10, gives min(100, 10 − 3 +
            // 1) = 8.
            int rows = Math.Min(selection.Rows.Count, numRows - selection.Row + 1);
            int cols = Math.Min(selection.Columns.Count, numCols - selection.Column + 1);
            if (rows < 1 || cols < 1)
            {
                Forms.MessageBox.Show(Properties.Resources.TransferPrefs_Error, Properties.Resources.Transfer2ELRORIA, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                return;
            }
            // The product is taken as long so that a whole-sheet selection cannot overflow int
            // before it is compared with 10000.
            if ((long)rows * cols > 10000 && Forms.MessageBox.Show(Properties.Resources.TransferPrefs_Over10K_msg, Properties.Resources.TransferPrefs_Over10K, Forms.MessageBoxButtons.YesNo, Forms.MessageBoxIcon.Warning) != Forms.DialogResult.Yes)
                return;

            // The header can never be larger than the block. With 2 header rows and rows = 8, data
            // starts at selection row 3, leaving 6 rows before the hidden-row filter.
            int header = mUseRows ? Math.Min(mRowCount, rows) : 0;
            List<string> lines = new List<string>();
            string formats = "";
            try
            {
                // A column's hidden state is read from its cell in the first selected row. Header
                // rows are never filtered, only data rows are.
                List<int> keptCols = Enumerable.Range(1, cols).Where(c => mTransferHiddenCols || !(bool)((Range)selection[1, c]).EntireColumn.Hidden).ToList();
                List<int> keptRows = Enumerable.Range(header + 1, rows - header).Where(r => mTransferHiddenRows || !(bool)((Range)selection[r, 1]).EntireRow.Hidden).ToList();
                lines.Add(string.Join("\t", keptCols.Select(c =>
                {
                    // Non-empty header cells of one column are joined with spaces. "Total" above
                    // "Sales" gives "Total Sales"; all blank gives "Column c", where c is the
                    // column's index in the selection, not its place among the kept columns.
                    string colName = string.Join(" ", Enumerable.Range(1, header).Select(r => cellText((Range)selection[r, c], date1904)).Where(t => t != ""));
                    return colName != "" ? colName : string.Format("Column {0}", c);
                })));
                foreach (int r in keptRows)
                    lines.Add(string.Join("\t", keptCols.Select(c => cellText((Range)selection[r, c], date1904))));
                // Currency formats are taken from the first kept data row only. No data rows means
                // no format commands.
                for (int i = 0; i < keptCols.Count && keptRows.Count > 0; i++)
                {
                    string format = ((Range)selection[keptRows[0], keptCols[i]]).NumberFormat as string;
                    // Only number formats that contain "[$" are checked;
                    // findELRORIACurrencyConstant returns -1 when none of its codes match, and
                    // then no format command is added.
                    int currency = (format != null && format.Contains("[$")) ? findELRORIACurrencyConstant(format) : -1;
                    if (currency >= 0)
                        formats += string.Format(" Column( dt, {0} ) << Format( \"Currency\", {1} );", i + 1, currency);
                }
            }
            catch (Exception)
            {
                // Any failure while reading cells ends the transfer before the file is written.
                Forms.MessageBox.Show(Properties.Resources.TransferPrefs_RowAllocationError, Properties.Resources.Transfer2ELRORIA, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                return;
            }

            string file = Path.Combine(Path.GetTempPath(), "ELRORIAProfilerData.dsv");
            try
            {
                File.WriteAllLines(file, lines);
            }
            catch (Exception)
            {
                Forms.MessageBox.Show(Properties.Resources.TransferPrefs_IncompleteXFER, Properties.Resources.Transfer2ELRORIA, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
                return;
            }

            string tableName = string.IsNullOrEmpty(mName) ? Properties.Resources.DTDefaultTableName : mName;
            try
            {
                Utility.elroriaStart(mAddin);
                // The path uses forward slashes and both quoted strings are escaped. For example,
                // a table name such as Q"1 is sent as Set Name( "Q\!"1" ).
                mAddin.JMPapp.RunCommand("dt = Open( \"" + escapeScriptText(file.Replace('\\', '/')) + "\" ); dt << Set Name( \"" + escapeScriptText(tableName) + "\" );"
                    + formats + (script != null && runOnTable ? " Current Data Table( dt );" : "") + (script != null ? " " + script : ""));
            }
            catch (Exception)
            {
                Forms.MessageBox.Show(Properties.Resources.TransferPrefs_UnableToJSL, Properties.Resources.Transfer2ELRORIA, Forms.MessageBoxButtons.OK, Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A cell as text for the table file: dates in the workbook's date system as
        /// yyyy-MM-dd HH:mm:ss, numbers in full precision, tabs or line breaks in text as spaces, and an
        /// error (which Excel hands back as an Int32 error code) as an empty, missing value.
        /// </summary>
        private static string cellText(Range cell, bool date1904)
        {
            // get_Value gives DateTime, double, string or bool for ordinary cells, so each type
            // gets its own conversion below.
            object value = cell.get_Value(Type.Missing);
            if (value is int)
                return "";
            if (value is DateTime)
                return ConvertExcelDateToDate(value, date1904).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // "R" with the invariant culture gives text that parses back to the same double and
            // always uses '.' as the decimal point.
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            // Tabs and line breaks would split a field or a row in the tab-separated file, so each
            // becomes a space. A null value becomes an empty string.
            return Regex.Replace(Convert.ToString(value, CultureInfo.InvariantCulture), "[\t\r\n]", " ");
        }

        /// <summary>
        /// Quoted script text uses the \!\ and \!" escapes, backslashes first, as RunModel does.
        /// </summary>
        private static string escapeScriptText(string s)
        {
            // Backslashes are escaped before quotes, so the backslashes added for quotes are not
            // escaped again: a"b\c becomes a\!"b\!\c.
            return s.Replace("\\", "\\!\\").Replace("\"", "\\!\"");
        }

        // 1/1/1904 = zero for workbooks in 1904 format.  NOTE: Excel incorrectly assumes 1900 was a leap year
        private static readonly DateTime march1st1900 = new DateTime(1900, 3, 1);
        private static readonly System.TimeSpan date1904adjustment = new TimeSpan(1462,0,0,0,0);
        /// <summary>
        /// One day, added to dates before march1st1900 to line them up with Excel's day count
        /// there.
        /// </summary>
        private static readonly System.TimeSpan before1stMarchAdj = new System.TimeSpan(1, 0, 0, 0, 0);
        /// <summary>
        /// The argument must be a boxed DateTime, because the cast throws otherwise. For example,
        /// 15 February 1900 is returned as 16 February 1900, while dates from 1 March 1900 on are
        /// returned unchanged.
        /// </summary>
        public static DateTime ConvertExcelDateToDate(object excelDate, bool date1904)
        {
            DateTime dt = (DateTime)excelDate;
            if (dt < march1st1900)
            {
                dt += before1stMarchAdj;
            }
            return dt;
        }

        /// <summary>
        /// Maps a currency number format to an ELRORIA currency constant by searching the format
        /// for a code. The first match in the order below wins.
        /// </summary>
        public int findELRORIACurrencyConstant(string formatStr)
        {
            int rv = -1;
            // "1409" is tested before "409" because any format that contains "1409" also contains
            // "409" and would otherwise get 0.
            if (formatStr.Contains("1409"))
            {
                rv = 7;
            }
            else if(formatStr.Contains("409"))
            {
                rv = 0;
            }
            else if (formatStr.Contains("411"))
            {
                rv = 2;
            }
            else if (formatStr.Contains("C09"))
            {
                rv = 6;
            }
            else if (formatStr.Contains("1009"))
            {
                rv = 5;
            }
            else if (formatStr.Contains("1004"))
            {
                rv = 8;
            }
            else if (formatStr.Contains("240A"))
            {
                rv = 12;
            }
            else if (formatStr.Contains("804"))
            {
                rv = 3;
            }
            else if (formatStr.Contains("809"))
            {
                rv = 4;
            }
            else if (formatStr.Contains("100C"))
            {
                rv = 10;
            }
            else if (formatStr.Contains("-2"))
            {
                rv = 1;
            }
            else if (formatStr.Contains("416"))
            {
                rv = 9;
            }
            else if (formatStr.Contains("412"))
            {
                rv = 11;
            }

            // -1 means that none of the codes were found in the format.
            return rv;
        }
    }
}
