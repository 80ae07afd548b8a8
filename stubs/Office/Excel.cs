// Stand-in: the Excel object model as the two add-ins call it (called members only, plain interfaces,
// parameter names as the callers use them). OfficeStandIn.ExcelApp implements it in memory.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSearchOrder { xlByRows = 1, xlByColumns = 2 }
    /// <summary>
    /// Excel's enumeration also has xlNext, which is 1; only xlPrevious is declared here.
    /// </summary>
    public enum XlSearchDirection { xlPrevious = 2 }
    /// <summary>
    /// Excel's enumeration also has xlCategoryScale and xlTimeScale; only xlAutomaticScale is
    /// declared here.
    /// </summary>
    public enum XlCategoryType { xlAutomaticScale = -4105 }

    public interface Application
    {
        Workbook ActiveWorkbook { get; }
        Window ActiveWindow { get; }
        double Left { get; }
        double Top { get; }
        double Width { get; }
        double Height { get; }
        void Calculate();
    }

    public interface Workbook
    {
        Application Application { get; }
        dynamic ActiveSheet { get; }
        bool Date1904 { get; }
        string Name { get; }
        string Path { get; }
        Names Names { get; }
        void Save();
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface Window
    {
        Range RangeSelection { get; }
    }

    public interface Worksheet
    {
        string Name { get; }
        Range Cells { get; }
        /// <summary>Excel's Range[Cell1, Cell2]: the block between two corner cells.</summary>
        RangeIndexer Range { get; }
        Names Names { get; }
    }

    public interface RangeIndexer
    {
        Range this[object Cell1, object Cell2] { get; }
    }

    public interface Range
    {
        int Row { get; }
        int Column { get; }
        Range Rows { get; }
        Range Columns { get; }
        int Count { get; }
        Areas Areas { get; }
        Range EntireRow { get; }
        Range EntireColumn { get; }
        object Hidden { get; }
        object NumberFormat { get; }
        Worksheet Worksheet { get; }
        /// <summary>The cell at a 1-based row and column counted from this range's top left cell.</summary>
        object this[object RowIndex, object ColumnIndex] { get; }
        object Value2 { get; set; }
        object get_Value(object RangeValueDataType);
        void set_Value(object RangeValueDataType, object value);
        string get_Address(object RowAbsolute, object ColumnAbsolute, object ReferenceStyle, object External, object RelativeTo);
        Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat);
    }

    public interface Areas
    {
        int Count { get; }
    }

    public interface Name
    {
        string Name { get; }
        string Value { get; }
        Range RefersToRange { get; }
        void Delete();
    }

    public interface Names
    {
        Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category, object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local);
        Name Item(object Index, object IndexLocal, object RefersTo);
        int Count { get; }
    }
}
