// Stand-in: a plain in-memory Excel, so the add-ins run off Office. It holds workbooks with defined
// names, sheets with cell values, number formats, hidden rows and columns and simple formulas
// (numbers, cell references, + - * / ^ and parentheses) that are worked out when set and on Calculate,
// the selection of each workbook window, Find, and the add-in entry and ribbon control a host hands in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Excel = Microsoft.Office.Interop.Excel;

namespace OfficeStandIn
{
    public class ExcelApp : Excel.Application
    {
        public readonly List<Book> Books = new List<Book>();
        public Book Active;
        public Excel.Workbook ActiveWorkbook => Active;
        public Excel.Window ActiveWindow => Active;
        /// <summary>
        /// These are fixed at 0, 0, 720 and 540 here; Excel reports where its main window really is
        /// and how big it is.
        /// </summary>
        public double Left => 0;
        public double Top => 0;
        public double Width => 720;
        public double Height => 540;

        public Book AddBook(string name, string path = "")
        {
            Active = new Book(this, name, path);
            Books.Add(Active);
            return Active;
        }

        public void Calculate()
        {
            foreach (Book b in Books)
                foreach (Sheet s in b.Sheets)
                    s.Calculate();
        }
    }

    public class Book : Excel.Workbook, Excel.Window
    {
        readonly ExcelApp app;
        public readonly List<Sheet> Sheets = new List<Sheet>();
        public Sheet Current;
        public Excel.Range Selection;
        public int SaveCount;
        public bool Closed;

        public Book(ExcelApp app, string name, string path)
        {
            this.app = app;
            Name = name;
            Path = path;
            Names = new NameList();
        }

        public Excel.Application Application => app;
        public dynamic ActiveSheet => Current;
        public bool Date1904 { get; set; }
        public string Name { get; }
        public string Path { get; }
        public Excel.Names Names { get; }
        public Excel.Range RangeSelection => Selection;

        public Sheet AddSheet(string name)
        {
            Current = new Sheet(this, name);
            Sheets.Add(Current);
            Selection = Current.At("A1");
            return Current;
        }

        public void Save()
        {
            if (Closed)
                throw new COMException("The workbook is closed.");
            // Nothing is written to disk here; a save only raises SaveCount, where Excel writes
            // the file.
            SaveCount++;
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            // Only a SaveChanges of true saves here; Filename and RouteWorkbook are ignored and
            // nothing is asked, while Excel saves under Filename and prompts when SaveChanges is
            // omitted.
            if (SaveChanges is bool save && save)
                Save();
            Closed = true;
            app.Books.Remove(this);
            if (app.Active == this)
                app.Active = app.Books.LastOrDefault();
        }
    }

    public class Sheet : Excel.Worksheet, Excel.RangeIndexer
    {
        public const int MaxRow = 1048576, MaxCol = 16384;
        internal readonly Dictionary<(int, int), object> values = new Dictionary<(int, int), object>();
        readonly Dictionary<(int, int), string> formulas = new Dictionary<(int, int), string>();
        readonly Dictionary<(int, int), string> formats = new Dictionary<(int, int), string>();
        public readonly HashSet<int> HiddenRows = new HashSet<int>(), HiddenCols = new HashSet<int>();
        public readonly Book Book;

        public Sheet(Book book, string name)
        {
            Book = book;
            Name = name;
            Names = new NameList();
        }

        public string Name { get; }
        public Excel.Names Names { get; }
        public Excel.Range Cells => new CellRange(this, 1, 1, MaxRow, MaxCol);
        public Excel.RangeIndexer Range => this;

        public Excel.Range this[object Cell1, object Cell2]
        {
            get
            {
                // Cell2 can't be omitted here and names aren't looked up, both of which Excel's
                // Range allows.
                CellRange a = Cell1 as CellRange ?? At((string)Cell1), b = Cell2 as CellRange ?? At((string)Cell2);
                return new CellRange(this, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2));
            }
        }

        /// <summary>Value of a cell by address; a text starting with "=" sets a formula.</summary>
        public object this[string address]
        {
            get { CellRange r = At(address); return Get(r.R1, r.C1); }
            set { CellRange r = At(address); Set(r.R1, r.C1, value); }
        }

        public void SetFormat(string address, string format)
        {
            CellRange r = At(address);
            formats[(r.R1, r.C1)] = format;
        }

        /// <summary>A range from an address such as "B2", "A1:C4" or "A1:A3,C1:C3" (several areas).</summary>
        public CellRange At(string address)
        {
            string[] parts = address.Split(',');
            if (parts.Length > 1)
            {
                CellRange first = At(parts[0]);
                first.AreaList = parts.Select(At).ToList();
                return first;
            }
            string[] corners = address.Split(':');
            var a = ParseCell(corners[0]);
            var b = corners.Length > 1 ? ParseCell(corners[1]) : a;
            return new CellRange(this, Math.Min(a.Item1, b.Item1), Math.Min(a.Item2, b.Item2), Math.Max(a.Item1, b.Item1), Math.Max(a.Item2, b.Item2));
        }

        internal static (int, int) ParseCell(string cell)
        {
            Match m = Regex.Match(cell.Trim(), @"^\$?([A-Za-z]{1,3})\$?([0-9]+)$");
            if (!m.Success)
                throw new COMException("Not a cell address: " + cell);
            int col = 0;
            foreach (char ch in m.Groups[1].Value.ToUpperInvariant())
                col = col * 26 + (ch - 'A' + 1);
            return (int.Parse(m.Groups[2].Value), col);
        }

        public static string ColumnName(int col)
        {
            string s = "";
            for (; col > 0; col = (col - 1) / 26)
                s = (char)('A' + (col - 1) % 26) + s;
            return s;
        }

        internal object Get(int r, int c) => values.TryGetValue((r, c), out object v) ? v : null;

        internal string Format(int r, int c) => formats.TryGetValue((r, c), out string f) ? f : "General";

        internal void Set(int r, int c, object v)
        {
            var key = (r, c);
            if (v is string s && s.StartsWith("="))
            {
                formulas[key] = s.Substring(1);
                values[key] = Evaluate(key, 0);
                return;
            }
            formulas.Remove(key);
            if (v == null || v as string == "")
                values.Remove(key);
            else
                values[key] = v is IConvertible && !(v is string) && !(v is bool) && !(v is DateTime) ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : v;
        }

        public void Calculate()
        {
            foreach (var key in formulas.Keys.ToList())
                values[key] = Evaluate(key, 0);
        }

        /// <summary>Excel's #VALUE! error as Value2 gives it.</summary>
        public const int ErrorValue = -2146826273;

        object Evaluate((int, int) key, int depth)
        {
            try
            {
                return new Formula(formulas[key], (r, c) =>
                {
                    object v = depth < 100 && formulas.ContainsKey((r, c)) ? Evaluate((r, c), depth + 1) : Get(r, c);
                    if (v == null) return 0.0;
                    if (v is bool b) return b ? 1 : 0;
                    if (v is double d) return d;
                    if (v is string t && double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
                    throw new FormatException();
                }).Value();
            }
            catch (Exception)
            {
                return ErrorValue;
            }
        }
    }

    /// <summary>Recursive-descent reader of a formula's text: sums of products of powers of numbers,
    /// cell references and parenthesised parts.</summary>
    class Formula
    {
        readonly string text;
        readonly Func<int, int, double> cell;
        int pos;

        public Formula(string text, Func<int, int, double> cell)
        {
            this.text = text.Replace(" ", "");
            this.cell = cell;
        }

        public double Value()
        {
            double v = Sum();
            if (pos != text.Length)
                throw new FormatException();
            return v;
        }

        bool Next(char ch)
        {
            if (pos < text.Length && text[pos] == ch) { pos++; return true; }
            return false;
        }

        double Sum()
        {
            double v = Product();
            while (true)
            {
                if (Next('+')) v += Product();
                else if (Next('-')) v -= Product();
                else return v;
            }
        }

        double Product()
        {
            double v = Power();
            while (true)
            {
                // Dividing by zero gives an infinite double here, not Excel's #DIV/0! error.
                if (Next('*')) v *= Power();
                else if (Next('/')) v /= Power();
                else return v;
            }
        }

        double Power()
        {
            double v = Unit();
            // Recursing on the right groups ^ right to left, so 2^3^2 is 512 here, while Excel
            // groups left to right and gives 64.
            return Next('^') ? Math.Pow(v, Power()) : v;
        }

        double Unit()
        {
            if (Next('-')) return -Unit();
            if (Next('+')) return Unit();
            if (Next('('))
            {
                double v = Sum();
                if (!Next(')')) throw new FormatException();
                return v;
            }
            // Functions, ranges, text and comparisons fail here with a FormatException, so the
            // cell gets ErrorValue where Excel would work them out.
            Match m = Regex.Match(text.Substring(pos), @"^(\$?([A-Za-z]{1,3})\$?([0-9]+)|[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?)");
            if (!m.Success) throw new FormatException();
            pos += m.Length;
            if (m.Groups[2].Success)
            {
                var (row, col) = Sheet.ParseCell(m.Value);
                return cell(row, col);
            }
            return double.Parse(m.Value, CultureInfo.InvariantCulture);
        }
    }

    public class CellRange : Excel.Range
    {
        public readonly Sheet Sheet;
        public readonly int R1, C1, R2, C2;
        /// <summary>0: counts cells; 1: counts rows (from Rows); 2: counts columns (from Columns).</summary>
        readonly int kind;
        public List<CellRange> AreaList;

        public CellRange(Sheet sheet, int r1, int c1, int r2, int c2, int kind = 0)
        {
            Sheet = sheet; R1 = r1; C1 = c1; R2 = r2; C2 = c2; this.kind = kind;
        }

        public int Row => R1;
        public int Column => C1;
        public Excel.Range Rows => new CellRange(Sheet, R1, C1, R2, C2, 1);
        public Excel.Range Columns => new CellRange(Sheet, R1, C1, R2, C2, 2);
        public int Count => kind == 1 ? R2 - R1 + 1 : kind == 2 ? C2 - C1 + 1 : (R2 - R1 + 1) * (C2 - C1 + 1);
        public Excel.Areas Areas => new AreaCount { Count = AreaList?.Count ?? 1 };
        public Excel.Range EntireRow => new CellRange(Sheet, R1, 1, R2, Sheet.MaxCol);
        public Excel.Range EntireColumn => new CellRange(Sheet, 1, C1, Sheet.MaxRow, C2);
        public Excel.Worksheet Worksheet => Sheet;

        /// <summary>Only whole rows or whole columns answer; they are hidden when all of them are.</summary>
        public object Hidden
        {
            get
            {
                if (C1 == 1 && C2 == Sheet.MaxCol)
                    return Enumerable.Range(R1, R2 - R1 + 1).All(Sheet.HiddenRows.Contains);
                if (R1 == 1 && R2 == Sheet.MaxRow)
                    return Enumerable.Range(C1, C2 - C1 + 1).All(Sheet.HiddenCols.Contains);
                throw new COMException("Hidden is read from whole rows or columns only.");
            }
        }

        /// <summary>
        /// Only the top left cell's format is read; Excel gives null when the cells' formats
        /// differ.
        /// </summary>
        public object NumberFormat => Sheet.Format(R1, C1);

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                // Both indexes must be numbers here; Excel also takes a column letter such as "B"
                // as ColumnIndex.
                int r = R1 + Convert.ToInt32(RowIndex) - 1, c = C1 + Convert.ToInt32(ColumnIndex) - 1;
                return new CellRange(Sheet, r, c, r, c);
            }
        }

        public object Value2
        {
            get { return Read(false); }
            set
            {
                // Only a two-dimensional array is spread over the cells, and one smaller than the
                // range throws here; Excel fills the cells it doesn't reach with #N/A.
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        Sheet.Set(r, c, value is object[,] a ? a.GetValue(r - R1 + a.GetLowerBound(0), c - C1 + a.GetLowerBound(1)) : value);
            }
        }

        public object get_Value(object RangeValueDataType) => Read(true);

        public void set_Value(object RangeValueDataType, object value) => Value2 = value;

        object Read(bool dates)
        {
            if (R1 == R2 && C1 == C2)
                return ReadCell(R1, C1, dates);
            var a = Array.CreateInstance(typeof(object), new[] { R2 - R1 + 1, C2 - C1 + 1 }, new[] { 1, 1 });
            for (int r = R1; r <= R2; r++)
                for (int c = C1; c <= C2; c++)
                    a.SetValue(ReadCell(r, c, dates), r - R1 + 1, c - C1 + 1);
            return a;
        }

        /// <summary>With dates, a number in a date format comes back as a DateTime, counted from the
        /// workbook's date system.</summary>
        object ReadCell(int r, int c, bool dates)
        {
            object v = Sheet.Get(r, c);
            if (dates && v is double d && Regex.IsMatch(Regex.Replace(Sheet.Format(r, c), "\\[[^]]*\\]|\"[^\"]*\"", ""), "[dmyhs]", RegexOptions.IgnoreCase))
                return DateTime.FromOADate(d + (Sheet.Book.Date1904 ? 1462 : 0));
            return v;
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, object ReferenceStyle, object External, object RelativeTo)
        {
            if (AreaList != null)
                return string.Join(",", AreaList.Select(a => a.get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo)));
            // ReferenceStyle and RelativeTo are ignored, so addresses are always in A1 style,
            // unlike Excel's R1C1 option.
            string rowMark = RowAbsolute as bool? == false ? "" : "$", colMark = ColumnAbsolute as bool? == false ? "" : "$";
            string address = colMark + Sheet.ColumnName(C1) + rowMark + R1;
            if (R2 != R1 || C2 != C1)
                address += ":" + colMark + Sheet.ColumnName(C2) + rowMark + R2;
            return External as bool? == true ? "[" + Sheet.Book.Name + "]" + Sheet.Name + "!" + address : address;
        }

        /// <summary>Finds the first or, with xlPrevious, the last filled cell, row by row or column by
        /// column, whose text holds What; "*" matches any filled cell. Nothing found gives null.</summary>
        public Excel.Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, Excel.XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat)
        {
            // After, LookIn, LookAt, MatchByte and SearchFormat are ignored, a match is always
            // part of the stored value's text, and "*" works only as the whole of What; Excel
            // starts after the top left cell, so it finds that cell last.
            string what = What.ToString();
            var comparison = MatchCase as bool? == true ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            var hits = Sheet.values
                .Where(kv => kv.Key.Item1 >= R1 && kv.Key.Item1 <= R2 && kv.Key.Item2 >= C1 && kv.Key.Item2 <= C2)
                .Where(kv => what == "*" || Convert.ToString(kv.Value, CultureInfo.InvariantCulture).IndexOf(what, comparison) >= 0)
                .Select(kv => kv.Key);
            hits = SearchOrder as Excel.XlSearchOrder? == Excel.XlSearchOrder.xlByColumns
                ? hits.OrderBy(k => k.Item2).ThenBy(k => k.Item1)
                : hits.OrderBy(k => k.Item1).ThenBy(k => k.Item2);
            var found = SearchDirection == Excel.XlSearchDirection.xlPrevious ? hits.LastOrDefault() : hits.FirstOrDefault();
            return found.Item1 == 0 ? null : new CellRange(Sheet, found.Item1, found.Item2, found.Item1, found.Item2);
        }
    }

    class AreaCount : Excel.Areas
    {
        public int Count { get; set; }
    }

    /// <summary>Defined names of a workbook or sheet. Lookup ignores case, as in Excel; a text
    /// constant longer than Excel's 255 characters (quotes counted twice) is refused.</summary>
    public class NameList : Excel.Names
    {
        readonly List<DefinedName> list = new List<DefinedName>();
        const int ExcelError = unchecked((int)0x800A03EC);

        public int Count => list.Count;

        public Excel.Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category, object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local)
        {
            string name = Name as string;
            // Excel also refuses names that read as cell references, such as A1, which pass here.
            if (string.IsNullOrEmpty(name) || name.Contains(" ") || char.IsDigit(name[0]))
                throw new COMException("The name is not valid.", ExcelError);
            // Anything other than a range is kept as a text constant, so "=Sheet1!$A$1" becomes
            // that text here, where Excel would read it as a reference.
            var n = new DefinedName(list, name, RefersTo as CellRange, RefersTo as CellRange == null ? Convert.ToString(RefersTo, CultureInfo.InvariantCulture) : null);
            if (n.Text != null && n.Text.Replace("\"", "\"\"").Length > 255)
                throw new COMException("Text values in formulas are limited to 255 characters.", ExcelError);
            int at = list.FindIndex(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (at >= 0)
                list[at] = n;
            else
                list.Add(n);
            return n;
        }

        public Excel.Name Item(object Index, object IndexLocal, object RefersTo)
        {
            DefinedName n = Index is string s
                ? list.FirstOrDefault(x => string.Equals(x.Name, s, StringComparison.OrdinalIgnoreCase))
                : Convert.ToInt32(Index) >= 1 && Convert.ToInt32(Index) <= list.Count ? list[Convert.ToInt32(Index) - 1] : null;
            return n ?? throw new COMException("No such name: " + Index, ExcelError);
        }
    }

    public class DefinedName : Excel.Name
    {
        readonly List<DefinedName> owner;
        public readonly CellRange Target;
        public readonly string Text;

        public DefinedName(List<DefinedName> owner, string name, CellRange target, string text)
        {
            this.owner = owner;
            Name = name;
            Target = target;
            Text = text;
        }

        public string Name { get; }

        /// <summary>As Excel shows it: =Sheet!$A$1 for a range, ="text" with quotes doubled for text.</summary>
        public string Value => Target != null
            ? "=" + (Target.Sheet.Name.Contains(" ") ? "'" + Target.Sheet.Name + "'" : Target.Sheet.Name) + "!" + Target.get_Address(true, true, null, false, null)
            : "=\"" + Text.Replace("\"", "\"\"") + "\"";

        public Excel.Range RefersToRange => Target ?? throw new COMException("The name does not refer to a range.");

        public void Delete() => owner.Remove(this);
    }

    public class AddInEntry : Microsoft.Office.Core.COMAddIn
    {
        public object Object { get; set; }
    }

    public class RibbonControl : Microsoft.Office.Core.IRibbonControl
    {
        public RibbonControl(string id) { Id = id; }
        public string Id { get; }
    }
}
