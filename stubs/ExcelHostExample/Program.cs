// Host example: a console program that plays Excel's part for the two add-ins. It builds the stand-in
// Excel with one workbook from the cells given on its command line, connects both add-ins through
// OnConnection, prints the ribbon XML, then runs each call named on the command line in order and
// prints what comes back and, at the end, what the ELRORIA stand-in was asked.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Interop.Excel;
using OfficeStandIn;

static class Program
{
    const string Usage = @"usage: xvfb-run -a mono ExcelHostExample.exe [book=NAME] [sheet=NAME] CELL=VALUE... [select=RANGE] CALL...
  CELL=VALUE   a cell of the sheet: a number, text, or a formula such as B2==A2*2+1
  select=RANGE the selection, e.g. A1:C4 (A1:A3,C1:C3 is a selection of two areas)
  CALL is one of
    a ribbon button id (toDT_btn, graphBuilder_btn, distrib_btn, fitybyx_btn, fitmodel_btn,
      timeseries_btn, controlchart_btn, defineModel_btn, runModel_btn, pref_btn): its callback
    define=MODEL,INPUTS,OUTPUTS  Define Model's save path with those cells, e.g. define=M1,B2,B4:B5
    an IAddInExports call, arguments after '=' and split by ',', rows of a table by '/',
      e.g. Initialize SetCurrentModel=M1 GetInputLabel=0 predictGroup=1/2/3";

    static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine(Usage);
            return 1;
        }
        var app = new ExcelApp();
        Book book = app.AddBook(Value(args, "book") ?? "Book1.xlsx", "/tmp");
        Sheet sheet = book.AddSheet(Value(args, "sheet") ?? "Sheet1");
        foreach (string arg in args.Where(a => Regex.IsMatch(a, "^[A-Za-z]{1,3}[0-9]+=")))
        {
            string text = arg.Substring(arg.IndexOf('=') + 1);
            sheet[arg.Substring(0, arg.IndexOf('='))] = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : text;
        }
        // A formula may name a cell given after it: work them out once all cells are in.
        app.Calculate();
        if (Value(args, "select") != null)
            book.Selection = sheet.At(Value(args, "select"));

        // Message boxes the add-ins raise are printed and closed, as nobody sits at the screen.
        var closer = new System.Windows.Forms.Timer { Interval = 200 };
        closer.Tick += (s, e) =>
        {
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
            {
                Console.WriteLine("  [message box closed: " + form.Text + "]");
                form.Close();
            }
        };
        closer.Start();

        Array custom = new object[0];
        var gui = new ELRORIAProfilerGUI.Connect();
        try
        {
            gui.OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, new AddInEntry(), ref custom);
        }
        catch (NotImplementedException e)
        {
            // Mono has no OLE pictures, so the ribbon icons stay unset; the add-in is connected.
            Console.WriteLine("003 OnConnection: ribbon icons not converted (" + e.Message + ")");
        }
        var entry = new AddInEntry();
        new PrileNo.Connect().OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, entry, ref custom);
        var exports = (PrileNo.IAddInExports)entry.Object;

        string ribbon = ((Microsoft.Office.Core.IRibbonExtensibility)gui).GetCustomUI("Microsoft.Excel.Workbook");
        Console.WriteLine(ribbon);
        foreach (string call in args.Where(a => !Regex.IsMatch(a, "^(book|sheet|select|[A-Za-z]{1,3}[0-9]+)=")))
        {
            Console.WriteLine("> " + call);
            try
            {
                Run(call, app, gui, exports, ribbon);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("  failed: " + inner.GetType().Name + ": " + inner.Message);
            }
        }
        Console.WriteLine("ELRORIA was asked:");
        foreach (string asked in gui.JMPapp?.Asked ?? Enumerable.Empty<string>())
            Console.WriteLine("  " + asked);
        return 0;
    }

    static string Value(string[] args, string key)
    {
        return args.Where(a => a.StartsWith(key + "=")).Select(a => a.Substring(key.Length + 1)).FirstOrDefault();
    }

    static void Run(string call, ExcelApp app, ELRORIAProfilerGUI.Connect gui, PrileNo.IAddInExports exports, string ribbon)
    {
        // A ribbon button runs the callback its onAction names, as Excel does.
        XElement button = XDocument.Parse(ribbon).Descendants().FirstOrDefault(x => (string)x.Attribute("id") == call && x.Attribute("onAction") != null);
        if (button != null)
        {
            try
            {
                // A callback that throws is reported by Main as failed, whereas Excel by default
                // shows no errors from ribbon callbacks.
                typeof(ELRORIAProfilerGUI.Connect).GetMethod((string)button.Attribute("onAction")).Invoke(gui, new object[] { new RibbonControl(call) });
                Console.WriteLine("  done");
            }
            catch (TargetInvocationException e) when (e.InnerException is System.IO.FileNotFoundException && (string)button.Attribute("onAction") == "toDT_btn_Click")
            {
                Console.WriteLine("  the callback names WPF, which Mono lacks (" + e.InnerException.Message + "); its transfer runs without it");
                Transfer(app, gui, call);
            }
            return;
        }
        string name = call.Split('=')[0];
        string[] parts = call.Contains("=") ? call.Substring(name.Length + 1).Split(',') : new string[0];
        if (name == "define")
        {
            Sheet sheet = app.Active.Current;
            var dialog = new ELRORIAProfilerGUI.DefineModel(app);
            // Each define is a new model, as when the user presses New.
            dialog.newModel();
            dialog.Controls.Find("mModelName", true)[0].Text = parts[0];
            dialog.chooseTerms(sheet.At(parts[1]), true);
            dialog.chooseTerms(sheet.At(parts[2]), false);
            Console.WriteLine("  saved: " + dialog.saveModel() + "; ELRORIA_Models = " + ELRORIAProfilerGUI.Utility.GetString(app.Active, "ELRORIA_Models"));
            return;
        }
        MethodInfo method = typeof(PrileNo.IAddInExports).GetMethod(name) ?? throw new ArgumentException("unknown call " + call);
        object[] arguments = method.GetParameters().Select((p, i) => Argument(p.ParameterType, call.Substring(name.Length + 1), parts[i])).ToArray();
        object result = method.Invoke(exports, arguments);
        if (result is double[,] table)
            result = string.Join(" / ", Enumerable.Range(0, table.GetLength(0)).Select(r => string.Join(", ", Enumerable.Range(0, table.GetLength(1)).Select(c => table[r, c].ToString(CultureInfo.InvariantCulture)))));
        Console.WriteLine("  = " + (result == null ? "null" : Convert.ToString(result, CultureInfo.InvariantCulture)));
    }

    /// <summary>What toDT_btn_Click does past its WPF message box: the workbook and sheet names, the
    /// used block when one cell is selected, and the button's script.</summary>
    static void Transfer(ExcelApp app, ELRORIAProfilerGUI.Connect gui, string id)
    {
        Book book = app.Active;
        Sheet sheet = book.Current;
        var transfer = new ELRORIAProfilerGUI.TransferPrefs(gui, app)
        {
            bookName = book.Name.LastIndexOf('.') > 0 ? book.Name.Substring(0, book.Name.LastIndexOf('.')) : book.Name,
            sheetName = sheet.Name
        };
        // The table file of an earlier transfer is not this one's: a refused transfer writes none.
        string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ELRORIAProfilerData.dsv");
        System.IO.File.Delete(file);
        var last = (CellRange)sheet.Cells.Find("*", null, null, null, XlSearchOrder.xlByRows, XlSearchDirection.xlPrevious, false, null, null);
        if (last != null)
        {
            int numRows = last.Row, numCols = sheet.Cells.Find("*", null, null, null, XlSearchOrder.xlByColumns, XlSearchDirection.xlPrevious, false, null, null).Column;
            Microsoft.Office.Interop.Excel.Range selection = book.Selection.Count <= 1 ? sheet.Range[sheet.Cells[1, 1], sheet.Cells[numRows, numCols]] : book.Selection;
            var scripts = new System.Collections.Generic.Dictionary<string, string>
            {
                { "graphBuilder_btn", "Graph Builder();" }, { "distrib_btn", "Distribution();" }, { "fitybyx_btn", "FitYbyX();" },
                { "fitmodel_btn", "FitModel();" }, { "timeseries_btn", "Time Series();" }, { "controlchart_btn", "Control Chart();" }
            };
            scripts.TryGetValue(id, out string script);
            transfer.transferToELRORIA(selection, numRows, numCols, book.Date1904, script, script != null && id != "graphBuilder_btn");
        }
        if (!System.IO.File.Exists(file))
        {
            Console.WriteLine("  nothing was sent");
            return;
        }
        Console.WriteLine("  sent " + file + ":");
        foreach (string line in System.IO.File.ReadAllLines(file))
            Console.WriteLine("    " + line.Replace("\t", " | "));
    }

    static object Argument(Type type, string all, string one)
    {
        if (type == typeof(double[,]))
        {
            string[][] rows = all.Split('/').Select(r => r.Split(',')).ToArray();
            var table = new double[rows.Length, rows[0].Length];
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[0].Length; c++)
                    table[r, c] = double.Parse(rows[r][c], CultureInfo.InvariantCulture);
            return table;
        }
        return Convert.ChangeType(one, type, CultureInfo.InvariantCulture);
    }
}
