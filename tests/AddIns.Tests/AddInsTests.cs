/*
 * Drives the PrileNo engine and the ELRORIAProfilerGUI dialogs, transfer code and ribbon against
 * an ExcelApp, checking results in the workbook's names, the preferences store, a temp file and
 * the commands recorded on gui.JMPapp. Models that DefineModel saves as workbook names are read
 * back both through Utility and by a freshly connected PrileNo engine, so both add-ins are held to
 * one stored format. Calls that may raise a message box run inside ClosingBoxes, so a modal box
 * cannot stall a test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ELRORIAProfilerGUI;
using Extensibility;
using OfficeStandIn;
using Xunit;
using Gui = ELRORIAProfilerGUI.Properties.Resources;

/// <summary>
/// The two Excel add-ins run against the stand-in Excel in stubs/. One class, so the tests that
/// share the preferences file and the transfer file run one after another.
/// </summary>
public class AddInsTests
{
    static Sheet NewSheet(ExcelApp app)
    {
        return app.AddBook("Sales.xlsx", "/data").AddSheet("Q1");
    }

    /// <summary>
    /// Each call builds a new PrileNo.Connect, so the returned engine starts empty and knows a
    /// model only from the workbook. Its exports come back through the Object property of the
    /// AddInEntry handed to OnConnection.
    /// </summary>
    static PrileNo.IAddInExports ConnectPrileNo(ExcelApp app)
    {
        var entry = new AddInEntry();
        Array custom = new object[0];
        new PrileNo.Connect().OnConnection(app, ext_ConnectMode.ext_cm_AfterStartup, entry, ref custom);
        return (PrileNo.IAddInExports)entry.Object;
    }

    /// <summary>Closes the message boxes the action raises, returning their captions.</summary>
    static string[] ClosingBoxes(Action action)
    {
        var captions = new System.Collections.Generic.List<string>();
        // A Windows Forms timer ticks only while the thread pumps messages, so during action it
        // fires when a modal box runs its loop. Each tick closes every open form and keeps its
        // caption.
        using (var timer = new Timer { Interval = 100 })
        {
            // ToList copies the list first, since closing a form removes it from
            // Application.OpenForms.
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(f => { captions.Add(f.Text); f.Close(); });
            timer.Start();
            action();
        }
        return captions.ToArray();
    }

    [Fact]
    public void PrileNo_answers_the_engine_on_a_model_in_the_workbook()
    {
        var app = new ExcelApp();
        Sheet sheet = NewSheet(app);
        // B1 = 2 gives B2 = 2*3+1 = 7 and B3 = 2*2 = 4.
        sheet["B1"] = 2.0;
        sheet["B2"] = "=B1*3+1";
        sheet["B3"] = "=B1*B1";
        var names = new PrileNo.WorkbookRangeName(sheet.Book);
        names.AddRange("_AMO_x", sheet.At("B1"));
        names.AddRange("_AMO_y", sheet.At("B2"));
        names.AddRange("_AMO_z", sheet.At("B3"));
        names.AddString("ELRORIA_ModelData", "<ModelData><ProfilerModels><Models><Inputs><Parameters name=\"x\" cellStorage=\"_AMO_x\" minimum=\"0\" maximum=\"10\" initial=\"2\" /></Inputs>"
            + "<Outputs><Parameters name=\"y\" cellStorage=\"_AMO_y\" minimum=\"7\" maximum=\"7\" initial=\"7\" /><Parameters name=\"z\" cellStorage=\"_AMO_z\" /></Outputs><name>M1</name></Models></ProfilerModels></ModelData>");
        names.AddString("ELRORIA_Models", "M1");

        PrileNo.IAddInExports engine = ConnectPrileNo(app);
        Assert.Empty(ClosingBoxes(() =>
        {
        Assert.True(engine.Initialize());
        Assert.Equal(1, engine.GetModelCount());
        Assert.True(engine.SetCurrentModel("M1"));
        Assert.Equal("x", engine.GetInputLabel(0));
        Assert.Equal("_AMO_x", engine.GetInputRangeName(0));
        Assert.Equal("_AMO_y", engine.GetResponseRangeName(0));
        // Each row sets x and recalculates: x = 1 gives y = 4 and z = 1, and x = 2 gives 7 and 4.
        // The result has one row per input row and one column per output.
        Assert.Equal(new double[,] { { 4, 1 }, { 7, 4 } }, engine.predictGroup(new double[,] { { 1 }, { 2 } }));
        // A call with more rows than the last one gets a result of its own size.
        Assert.Equal(new double[,] { { 1, 0 }, { 4, 1 }, { 7, 4 }, { 10, 9 } }, engine.predictGroup(new double[,] { { 0 }, { 1 }, { 2 }, { 3 } }));
        // 1 and 10 are the smallest and largest y of the last group (x = 0 and x = 3), not the 7
        // that the model XML declares.
        Assert.Equal(1, engine.GetResponseMin(0));
        Assert.Equal(10, engine.GetResponseMax(0));
        Assert.True(engine.SetInputValue(0, 5) && engine.CalculateResponse());
        Assert.Equal(16, engine.GetResponseValue(0));
        }));

        // SetConstraints saves the workbook once, and the second engine shares no state with the
        // first, so it finds the constraint only there.
        Assert.True(engine.SetConstraints("<Constraint/>"));
        Assert.Equal(1, sheet.Book.SaveCount);
        PrileNo.IAddInExports again = ConnectPrileNo(app);
        Assert.True(again.Initialize() && again.SetCurrentModel("M1"));
        Assert.Equal("<Constraint/>", again.GetConstraints());
    }

    [Fact]
    public void PrileNo_range_names_report_what_is_missing()
    {
        var app = new ExcelApp();
        Sheet sheet = NewSheet(app);
        // Input x lacks a cellStorage, and y names _AMO_gone, which is never defined.
        // ELRORIA_Models is not added here, yet the engine still finds M1.
        new PrileNo.WorkbookRangeName(sheet.Book).AddString("ELRORIA_ModelData", "<ModelData><ProfilerModels><Models><Inputs><Parameters name=\"x\" /></Inputs>"
            + "<Outputs><Parameters name=\"y\" cellStorage=\"_AMO_gone\" /></Outputs><name>M1</name></Models></ProfilerModels></ModelData>");
        PrileNo.IAddInExports engine = ConnectPrileNo(app);
        Assert.True(engine.Initialize() && engine.SetCurrentModel("M1"));

        // Each failed lookup returns null and leaves its own text for GetLastError, so the error
        // is read right after each call.
        Assert.Null(engine.GetInputRangeName(0));
        Assert.Equal("Input range name is null or invalid.", engine.GetLastError());
        Assert.Null(engine.GetResponseRangeName(0));
        Assert.Equal("Output Range is null.", engine.GetLastError());
        Assert.Null(engine.GetInputRangeName(1));
    }

    [Fact]
    public void DefineModel_saves_a_model_that_PrileNo_and_RunModel_read()
    {
        var app = new ExcelApp();
        Sheet sheet = NewSheet(app);
        // chooseTerms takes a term's label from column A and an input's minimum and maximum from
        // columns C and D, with the chosen cell as the initial value, as the checks on price show.
        sheet["A1"] = "Price"; sheet["B1"] = 10.0; sheet["C1"] = 5.0; sheet["D1"] = 20.0;
        sheet["A2"] = "Units"; sheet["B2"] = "=100-3*B1";

        var dialog = new DefineModel(app);
        dialog.Controls.Find("mModelName", true)[0].Text = "M1";
        dialog.chooseTerms(sheet.At("B1"), true);
        dialog.chooseTerms(sheet.At("B2"), false);
        Assert.Empty(ClosingBoxes(() => Assert.True(dialog.saveModel())));

        // What RunModel reads: the model list and the model itself.
        Assert.Equal("M1", Utility.GetString(sheet.Book, "ELRORIA_Models"));
        Parameters price = (Parameters)xmlSerialization<ModelData>.DeserializeObject(Utility.GetString(sheet.Book, "ELRORIA_ModelData")).locate("M1").inputs[0];
        Assert.Equal(new object[] { "Price", "Q1!$B$1", 5.0, 20.0, 10.0 }, new object[] { price.name, price.cell, price.minimum, price.maximum, price.initial });

        PrileNo.IAddInExports engine = ConnectPrileNo(app);
        Assert.True(engine.Initialize() && engine.SetCurrentModel("M1"));
        Assert.Equal("Units", engine.GetResponseLabel(0));
        // x = 8 gives Units = 100-3*8 = 76.
        Assert.Equal(new double[,] { { 76 } }, engine.predictGroup(new double[,] { { 8 } }));

        // New starts a second model; the first keeps its name and cells.
        dialog.newModel();
        dialog.Controls.Find("mModelName", true)[0].Text = "M2";
        dialog.chooseTerms(sheet.At("C1"), true);
        dialog.chooseTerms(sheet.At("B2"), false);
        Assert.Empty(ClosingBoxes(() => Assert.True(dialog.saveModel())));
        // Model names are kept as one semicolon-separated string, in save order.
        Assert.Equal("M1;M2", Utility.GetString(sheet.Book, "ELRORIA_Models"));
        Assert.Equal("Q1!$B$1", ((Parameters)xmlSerialization<ModelData>.DeserializeObject(Utility.GetString(sheet.Book, "ELRORIA_ModelData")).locate("M1").inputs[0]).cell);
    }

    [Theory]
    [InlineData("Price", 10.0, 5.0, 20.0, null)]
    [InlineData("Price", 10.0, 20.0, 5.0, "DefineModel_InvalidRange")]
    [InlineData("Price", 30.0, 5.0, 20.0, "DefineModel_InitialValueValidationError")]
    [InlineData("Units", 10.0, 5.0, 20.0, "DuplicateTermError")]
    public void DefineModel_checks_terms_before_saving(string label, double initial, double low, double high, string message)
    {
        var app = new ExcelApp();
        Sheet sheet = NewSheet(app);
        // In order: valid terms give null; a minimum of 20 above a maximum of 5 gives the range
        // error; an initial 30 outside 5 to 20 gives the initial-value error; an input labelled
        // Units, like the response in A2, gives the duplicate-term error.
        sheet["A1"] = label; sheet["B1"] = initial; sheet["C1"] = low; sheet["D1"] = high;
        sheet["A2"] = "Units"; sheet["B2"] = "=B1*2";
        var dialog = new DefineModel(app);
        dialog.chooseTerms(sheet.At("B1"), true);
        dialog.chooseTerms(sheet.At("B2"), false);
        Assert.Equal(message == null ? null : Gui.ResourceManager.GetString(message), dialog.validate());
    }

    [Fact]
    public void Preferences_saved_by_the_dialog_are_loaded_for_the_workbook()
    {
        var app = new ExcelApp();
        NewSheet(app);
        using (var dialog = new PreferencesDlg(new Connect(), app))
        {
            // PerformClick raises Click only on a button that can be selected, which needs the
            // dialog to be shown.
            dialog.Show();
            dialog.Controls.Find("mDTName", true)[0].Text = "&[file] / &[Tab]";
            ((CheckBox)dialog.Controls.Find("mUseFirstRows", true)[0]).Checked = true;
            dialog.Controls.Find("mRows", true)[0].Text = "2";
            ((CheckBox)dialog.Controls.Find("mHiddenRows", true)[0]).Checked = false;
            ((Button)dialog.Controls.Find("mOK", true)[0]).PerformClick();
        }
        var prefs = new TransferPrefs(null, app);
        prefs.loadPreferences();
        // "&[file] / &[Tab]" for Sales.xlsx and Q1 yields "Sales _ Q1": the book name without its
        // extension, the slash turned into an underscore, then the sheet. Hidden columns were not
        // touched in the dialog and load as true.
        Assert.Equal(new object[] { "Sales _ Q1", 2, false, true }, new object[] { prefs.name, prefs.headerRows, prefs.transferHiddenRows, prefs.transferHiddenCols });
    }

    static ExcelApp TransferBook(out Connect gui, out TransferPrefs transfer)
    {
        var app = new ExcelApp();
        Sheet sheet = NewSheet(app);
        var prefs = new TransferPrefs(null, null) { name = "&[File]_&[Tab]", useRowsAsHeader = true, headerRowsText = "1", transferHiddenRows = false, transferHiddenCols = true };
        prefs.savePreferences();
        sheet["A1"] = "x"; sheet["B1"] = "when"; sheet["C1"] = "price";
        sheet["A2"] = 1.0; sheet["B2"] = 45000.0; sheet["C2"] = 9.5;
        // Row 3 holds only x = 2 and is hidden below, so with hidden rows excluded it never
        // reaches the file. The text in C4 is what makes B4 an error.
        sheet["A3"] = 2.0; sheet["A4"] = 3.0; sheet["C4"] = "n/a";
        sheet["B4"] = "=C4*2"; // an error cell, sent as a missing value
        // B2's date format turns its number into a date-time string in the file, and C2's currency
        // format becomes the Format command for column 3 in the script.
        sheet.SetFormat("B2", "yyyy-mm-dd");
        sheet.SetFormat("C2", "[$$-1409]#,##0.00");
        sheet.HiddenRows.Add(3);
        gui = new Connect();
        // bookName and sheetName fill the saved name's &[File] and &[Tab], giving "Sales_Q1" in
        // the script.
        transfer = new TransferPrefs(gui, app) { bookName = "Sales", sheetName = "Q1" };
        return app;
    }

    [Fact]
    public void Send_to_ELRORIA_writes_the_table_and_runs_the_script()
    {
        ExcelApp app = TransferBook(out Connect gui, out TransferPrefs transfer);
        // The range reaches row 9, yet the file stops after row 4.
        Assert.Empty(ClosingBoxes(() => transfer.transferToELRORIA(app.Active.Current.At("A1:C9"), 4, 3, false, "Distribution();", true)));

        string file = Path.Combine(Path.GetTempPath(), "ELRORIAProfilerData.dsv");
        Assert.Equal(new[] { "x\twhen\tprice", "1\t2023-03-15 00:00:00\t9.5", "3\t\tn/a" }, File.ReadAllLines(file));
        // The recorded commands show the app, then run one RunCommand. It opens the temp file by
        // its forward-slash path, names the table, formats column 3, makes it current and appends
        // the given script.
        Assert.Equal(new[] { "Visible = True", "ShowStartupWindow()", "ShowLogHonorPreferences()", "EnableInteractiveMode(True)",
            "RunCommand(dt = Open( \"" + file.Replace('\\', '/') + "\" ); dt << Set Name( \"Sales_Q1\" ); Column( dt, 3 ) << Format( \"Currency\", 7 ); Current Data Table( dt ); Distribution();)" },
            gui.JMPapp.Asked);
    }

    [Fact]
    public void Send_to_ELRORIA_refuses_a_selection_of_several_areas()
    {
        ExcelApp app = TransferBook(out Connect gui, out TransferPrefs transfer);
        // A two-area selection is refused with one box captioned TransferPrefs_Error. gui.JMPapp
        // stays null, so no connection to the app is made.
        string[] boxes = ClosingBoxes(() => transfer.transferToELRORIA(app.Active.Current.At("A1:A4,C1:C4"), 4, 3, false, null, false));
        Assert.Equal(new[] { Gui.TransferPrefs_Error }, boxes);
        Assert.Null(gui.JMPapp);
    }

    [Fact]
    public void Ribbon_binds_the_add_in_callbacks_and_images()
    {
        XDocument ribbon = XDocument.Parse(((Microsoft.Office.Core.IRibbonExtensibility)new Connect()).GetCustomUI("Microsoft.Excel.Workbook"));
        Assert.Equal("GetImage", (string)ribbon.Root.Attribute("loadImage"));
        var buttons = ribbon.Descendants().Where(x => x.Name.LocalName == "button").ToList();
        Assert.Equal(10, buttons.Count);
        foreach (XElement button in buttons)
        {
            // GetMethod returns null for a missing public method, which then fails the test at
            // GetParameters. Each callback must take exactly one IRibbonControl, and each image
            // must name a Bitmap resource.
            MethodInfo callback = typeof(Connect).GetMethod((string)button.Attribute("onAction"));
            Assert.Equal(typeof(Microsoft.Office.Core.IRibbonControl), callback.GetParameters().Single().ParameterType);
            Assert.IsType<System.Drawing.Bitmap>(Gui.ResourceManager.GetObject((string)button.Attribute("image")));
        }
    }
}
