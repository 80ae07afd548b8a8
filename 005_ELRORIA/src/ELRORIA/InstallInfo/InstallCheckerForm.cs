/*
 * Builds an HTML install report and shows it in a WinForms window, either for this machine or from
 * saved XML state files, optionally compared side by side with a second saved state. The
 * constructor creates a WebBrowser whose HandleCreated handler moves it into the placeholder
 * panel's place and calls LoadReportInBrowser. That method shows a waiting page and runs DoReport
 * on a background thread. DoReport picks its data source from benchmarkFile and compareWithFile
 * and calls CreateAndShowReport, which builds the HTML and hands it back to the UI thread for
 * display. The installState and htmlReport fields keep the latest result for the Open, Save, Load
 * and menu actions.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using HtmlDocument=System.Windows.Forms.HtmlDocument;
namespace ELRORIA.InstallInfo {
  public class InstallCheckerForm : Form {
    /// <summary>
    /// Chains through this(false), so the Load button is hidden and the first report reads this
    /// machine.
    /// </summary>
    public InstallCheckerForm() : this(false) {
      IncludeAdvancedOutput = false;
    }
    /// <summary>
    /// Chains to this("", ""), so DoReport collects live state, then sets the Load button's
    /// visibility after InitializeComponent has created it.
    /// </summary>
    public InstallCheckerForm(bool showBenchmarkButtons) : this("", "") {
      btnLoad.Visible = showBenchmarkButtons;
      IncludeAdvancedOutput = false;
    }
    /// <summary>
    /// With bench alone, that saved file is shown as a report. With both names, compare is reported
    /// against bench. With two empty strings, this machine is read (see DoReport).
    /// </summary>
    public InstallCheckerForm(string bench, string compare) {
      IncludeAdvancedOutput = false;
      htmlReport = "";
      benchmarkFile = "";
      compareWithFile = "";
      components = null;
      InitializeComponent();
      // The browser is built in code, and panelPlaceholder only supplies its layout once the
      // handle exists.
      webPreview = new WebBrowser();
      webPreview.Parent = this;
      webPreview.HandleCreated += WebBrowserCreated;
      benchmarkFile = bench;
      compareWithFile = compare;
      // Creating the handle raises HandleCreated, and WebBrowserCreated then puts the browser in
      // the placeholder's spot and starts the first report, which reads the two file names.
      webPreview.CreateControl();
      string platform=InstallState.Is32BitExe? "(32-bit)": "(64-bit)";
      this.Text = "ELRORIA Install Checker - " + InstallState.InstallCheckerVersion+" "+platform;
    }
    public bool IncludeAdvancedOutput { get; set; }
    private void BtnClose_Click(object sender, EventArgs e) {
      Close();
    }
    private void BtnLoad_Click(object sender, EventArgs e) {
      using (OpenFileDialog fileDlg = new OpenFileDialog()) {
        fileDlg.DefaultExt = "XML";
        fileDlg.Filter = "XML files (*.xml)|*.xml";
        if (fileDlg.ShowDialog(this) == DialogResult.OK) {
          InstallState benchSt;
          // The loaded file becomes the benchmark column. Its heading is bench.StateFile, or
          // benchmarkName when that is empty.
          benchSt = InstallState.LoadFromBenchmarkFile(fileDlg.FileName);
          CreateAndShowReport(installState,  benchSt);
        }
      }
    }
    private void BtnOpen_Click(object sender, EventArgs e) {
      // Writes the report currently shown to a temp .htm file and passes the path to
      // Process.Start, so the system's associated program opens it.
      string fileName = CreateHtmlReportFile(htmlReport, installState);
      System.Diagnostics.Process.Start(fileName);
    }
    private void BtnSave_Click(object sender, EventArgs e) {
      using (SaveFileDialog fileDlg = new SaveFileDialog()) {
        fileDlg.DefaultExt = "XML";
        fileDlg.Filter = "XML files (*.xml)|*.xml";
        fileDlg.OverwritePrompt = true;
        if (fileDlg.ShowDialog(this) == DialogResult.OK) {
          // Saves installState, the state last loaded or collected, not the HTML that is shown.
          InstallState.SaveToFile(installState, fileDlg.FileName);
        }
      }
    }
    /// <summary>
    /// Builds one table per category of state, with columns for item name, benchmark value and this
    /// state's value. A row appears only when both values are non-null, and it is marked itemdiff
    /// when they differ ignoring case. Bench items that state lacks follow as "not found" rows.
    /// Categories that exist only in bench produce nothing.
    /// </summary>
    internal static string BuildComparisonReportBody(InstallState state, InstallState bench) {
      if (state == null) {
        throw new ArgumentNullException("state");
      }
      if (bench == null) {
        throw new ArgumentNullException("bench");
      }
      StringBuilder bld = new StringBuilder();
      foreach (Category cat in state.Categories) {
        bld.Append("<p class='catname'>" + HttpUtility.HtmlEncode(cat.Name) + "</p>\r\n");
        // Names are stored lower-cased so the "not found" check below ignores case.
        StringCollection doneNames = new StringCollection();
        if (cat.Items.Count > 0) {
          // An empty StateFile means the state was collected live, so a generic label replaces the
          // file name.
          string myMachine = (state.StateFile.Length == 0 ? "this machine" : state.StateFile);
          string theirMachine = (bench.StateFile.Length == 0 ? benchmarkName : bench.StateFile);
          bld.Append("<table>\r\n");
          bld.Append("<td width='50%'  class='itemdesc'></td> <td width='25%' align=center  class='itemdesc'><b>" + HttpUtility.HtmlEncode(theirMachine) + "</b></td> <td width='25%' align=center  class='itemdesc'><b>" + HttpUtility.HtmlEncode(myMachine) + "</b></td></tr>\r\n");
          foreach (Item itm in cat.Items) {
            doneNames.Add(itm.Name.ToLower());
            string bvalue = bench.FindItemValue(cat.Name, itm.Name);
            // A null benchmark value gives no row, and because the name is already in doneNames it
            // is not reported as missing either.
            if (bvalue != null) {
              if (itm.Value != null) {
                string clsname = "itemdesc";
                // Case-insensitive compare: "ON" against "on" stays itemdesc, while "1.0" against
                // "2.0" becomes itemdiff.
                if (!bvalue.ToLower().Equals(itm.Value.ToLower())) {
                  clsname = "itemdiff";
                }
                bld.Append("<tr> <td width='50%' class='" + clsname + "'>" + HttpUtility.HtmlEncode(itm.Name) + "</td> <td width='25%' class='itemdesc'>" + HttpUtility.HtmlEncode(bvalue) + "</td> <td width='25%' class='" + clsname + "'>" + HttpUtility.HtmlEncode(itm.Value) + "</td></tr>\r\n");
              }
            } // FindItemValue
          } // each itm in cat
          // now find outstanding items that had better be in their category
          Category theircat = bench.FindCategory(cat.Name);
          // Without a matching benchmark category, no "not found" rows are added.
          if (theircat != null) {
            foreach (Item itm2 in theircat.Items) {
              if (!doneNames.Contains(itm2.Name.ToLower())) {
                bld.Append("<tr> <td width='50%' class='itemdiff'>" + HttpUtility.HtmlEncode(itm2.Name) + "</td> <td width='25%' class='itemdiff'>" + HttpUtility.HtmlEncode(itm2.Value) + "</td> <td width='25%' class='itemdesc'>not found</td></tr>\r\n");
              }
            }
          }
          bld.Append("</table>\r\n");
        }
      }
      return bld.ToString();
    }
    /// <summary>
    /// Works in two passes over the same items in the same order. The first counts errors and
    /// warnings and builds link tables pointing to #E1, #E2… and #W1…. The second renders every
    /// category and gives the matching rows ids E1… and W1…, so the links only resolve while both
    /// passes number items identically.
    /// </summary>
    internal static string BuildReportBody(System.Collections.ObjectModel.Collection<Category> cats) {
      if (cats== null) {
        throw new ArgumentNullException("cats");
      }
      int numWarnings = 0; int numFailures = 0;
      StringBuilder warnings = new StringBuilder();
      StringBuilder failures = new StringBuilder();
      foreach (Category cat in cats) {
        if (cat.Items.Count > 0) {
          foreach (Item itm in cat.Items) {
            if (itm.IsError) {
              numFailures++;
              failures.Append(string.Format("<tr> <td><a href=\"#E{0}\">{1} - {2}</a></td></tr>", numFailures, HttpUtility.HtmlEncode(cat.Name), HttpUtility.HtmlEncode(itm.Name)));
            } else if (itm.IsWarning) {
              numWarnings++;
              warnings.Append(string.Format("<tr> <td><a href=\"#W{0}\">{1} - {2}</a></td></tr>", numWarnings, HttpUtility.HtmlEncode(cat.Name), HttpUtility.HtmlEncode(itm.Name)));
            }
          }
        }
      }
      StringBuilder builder = new StringBuilder();
      if (numFailures > 0) {
        // Singular or plural label: 1 gives "1 error found", 3 gives "3 errors found".
        string errorMsg = (numFailures == 1 ? "error" : "errors");
        // The header row is inserted at the front because the count is known only after the loop.
        failures.Insert(0, string.Format("<table>\r\n<tr><td class='erroritem'>{0} {1} found</td></tr>", numFailures, errorMsg));
        failures.Append("</table>\r\n");
        builder.Append(failures.ToString());
        // A paragraph break separates the two summary tables only when both exist.
        if (numWarnings > 0) {
          builder.Append("<p>");
        }
      }
      if (numWarnings > 0) {
        string warningMsg = (numWarnings == 1 ? "warning" : "warnings");
        warnings.Insert(0, string.Format("<table>\r\n<tr><td class='warnitem'>{0} {1} found</td></tr>", numWarnings, warningMsg));
        warnings.Append("</table>\r\n");
        builder.Append(warnings.ToString());
      }
      // Counters restart so the second pass reproduces the numbers used in the links.
      numFailures = 0;
      numWarnings = 0;
      foreach (Category cat2 in cats) {
        builder.Append("<p class='catname'>" + HttpUtility.HtmlEncode(cat2.Name) + "</p>\r\n");
        if (cat2.Items.Count > 0) {
          builder.Append("<table>\r\n");
          foreach (Item itm3 in cat2.Items) {
            string cls = "itemname";
            string Extra = "";
            // Later checks overwrite cls and Extra, so an item with several flags takes the class
            // of the last one that matches.
            if (itm3.IsError) {
              numFailures++;
              cls = "erroritem";
              Extra = string.Format("id='E{0}'", numFailures);
            }
            if (itm3.IsWarning) {
              numWarnings++;
              cls = "warnitem";
              Extra = string.Format("id = 'W{0}'", numWarnings);
            }
            if (itm3.IsInformation) {
              cls = "infoitem";
            }
            builder.Append("<tr>");
            builder.Append("<td class='" + cls + "' " + Extra + ">");
            builder.Append(HttpUtility.HtmlEncode(itm3.Name));
            // NameExtra is appended without HtmlEncode, so any markup in it is rendered;
            // ValueExtra below works the same way.
            if (!string.IsNullOrEmpty(itm3.NameExtra)) {
              builder.Append("<br>");
              builder.Append(itm3.NameExtra);
            }
            builder.Append("</td>");
            builder.Append("<td class='" + cls + "'>");
            // Preformatted values keep their whitespace and line breaks inside <pre>.
            if (itm3.IsPreformatted) {
              builder.Append("<pre>" + HttpUtility.HtmlEncode(itm3.Value) + "</pre>");
            } else {
              builder.Append(HttpUtility.HtmlEncode(itm3.Value));
            }
            if (!string.IsNullOrEmpty(itm3.ValueExtra)) {
              builder.Append("<br>");
              builder.Append(itm3.ValueExtra);
            }
            builder.Append("</td>");
            builder.Append("</tr>\r\n");
          }
          builder.Append("</table>\r\n");
        }
      }
      return builder.ToString();
    }
    private void CreateAndShowReport(InstallState state) {
      CreateAndShowReport(state, null);
    }
    /// <summary>
    /// A null bench gives the plain report, otherwise a comparison. This runs on the worker thread
    /// from DoReport or on the UI thread from menu handlers, so display is posted with BeginInvoke
    /// when needed.
    /// </summary>
    private void CreateAndShowReport(InstallState state, InstallState bench) {
      if (bench == null) {
        htmlReport = CreateHtmlFromCategories(state);
      } else {
        htmlReport = CreateHtmlComparison(state, bench);
      }
      if (InvokeRequired) {
        BeginInvoke(new DisplayHTMLReportDelegate(DisplayHTMLReport), new object[] { htmlReport });
      } else {
        DisplayHTMLReport(htmlReport);
      }
    }
    /// <summary>
    /// Shows file names in the heading only when both states came from files. Otherwise it uses the
    /// machine name and the current time.
    /// </summary>
    internal static string CreateHtmlComparison(InstallState state, InstallState benchmark) {
      {
        if (state == null) {
          throw new ArgumentNullException("state");
        }
        if (benchmark == null) {
          throw new ArgumentNullException("benchmark");
        }
        string machine;
        string date;
        string fileName;
        if (state.StateFile.Length > 0 && benchmark.StateFile.Length > 0) {
          machine = state.StateFile + " (vs. <font color='navy'>" + benchmark.StateFile + "</font> benchmark)";
          // The date shown is the creation time of the state file, not the time it was written.
          date = (new FileInfo(state.StateFile)).CreationTime.ToShortDateString();
        } else {
          machine = Environment.MachineName + " (vs. <font color='navy'>" + benchmarkName + "</font> benchmark)";
          date = DateTime.Now.ToShortDateString() + " at " + DateTime.Now.ToShortTimeString();
        }
        fileName = "ELRORIA.InstallReport.htm";
        string inhtml = ReadFileFromAssembly(fileName);
        inhtml = inhtml.Replace("{machine}", machine).Replace("{date}", date).Replace("{date}", DateTime.Now.ToShortDateString() + " at " + DateTime.Now.ToShortTimeString());
        string body = BuildComparisonReportBody(state, benchmark);
        // The template is left open, so the body and closing tags are appended after it.
        inhtml = inhtml + body + "\t</body></html>";
        return inhtml;
      }
    }
    /// <summary>
    /// The file name includes the process id, so each run reuses one file. For example, process
    /// 4321 writes InstallCheck4321.htm in the temp folder. A failed write shows a message box but
    /// still returns the path.
    /// </summary>
    internal static string CreateHtmlReportFile(string htmlContent, InstallState installState) {
      if (htmlContent == null) {
        throw new ArgumentNullException("htmlContent");
      }
      if (installState == null) {
        throw new ArgumentNullException("installState");
      }
      string dir = Path.GetTempPath();
      string name = string.Format("InstallCheck{0}.htm", System.Diagnostics.Process.GetCurrentProcess().Id);
      string fname = Path.Combine(dir, name);
      try {
        using (StreamWriter sw = File.CreateText(fname)) {
          sw.Write(htmlContent);
        }
      } catch (Exception eX) {
        MessageBox.Show("Could not write output to " + fname + ".  Reason: " + eX.Message);
      }
      return fname;
    }
    internal static string CreateHtmlFromCategories(InstallState installState) {
      if (installState == null) {
        throw new ArgumentNullException("installState");
      }
      string machine; string date;
      System.Collections.ObjectModel.Collection<Category> cats = installState.Categories;
      string inhtml = ReadFileFromAssembly("ELRORIA.InstallReport.htm");
      // A non-empty StateFile means the state was loaded from a file, so that path and its
      // creation date head the report.
      if (installState.StateFile.Length > 0) {
        machine = installState.StateFile;
        date = (new FileInfo(installState.StateFile)).CreationTime.ToShortDateString();
      } else {
        machine = Environment.MachineName;
        date = DateTime.Now.ToShortDateString() + " at " + DateTime.Now.ToShortTimeString();
      }
      inhtml = inhtml.Replace("{machine}", machine).Replace("{date}", date);
      // create the report story
      string text = BuildReportBody(cats);
      inhtml = inhtml + text + "\t</body></html>";
      return inhtml;
    }
    private static string CreatePleaseWaitHtml() {
      return ReadFileFromAssembly("ELRORIA.PleaseWait.htm");
    }
    /// <summary>
    /// Throws on a null name. A failure during deletion is ignored.
    /// </summary>
    public static void DeleteIfExists(string fileName) {
      if (fileName == null) {
        throw new ArgumentNullException("fileName");
      }
      if (File.Exists(fileName)) {
        try {
          File.Delete(fileName);
        } catch (Exception) {
        }
      }
    }
    /// <summary>
    /// Must run on the UI thread. It re-enables the buttons that LoadReportInBrowser disabled.
    /// </summary>
    private void DisplayHTMLReport(string reportText) {
      webPreview.Navigate("about:blank");
      HtmlDocument doc = webPreview.Document;
      doc.Write(string.Empty);
      webPreview.DocumentText = reportText;
      webPreview.AllowNavigation = true;
      btnOpen.Enabled = true; btnSave.Enabled = true; btnLoad.Enabled = true;
    }
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Runs on the worker thread. Only benchmarkFile shows that file. Both names make
    /// compareWithFile the state and benchmarkFile the bench, leaving installState holding the
    /// bench. No names collects this machine's state using IncludeAdvancedOutput.
    /// </summary>
    public void DoReport() {
      if (benchmarkFile.Length > 0 && compareWithFile.Length == 0) {
        installState = InstallState.LoadFromBenchmarkFile(benchmarkFile);
        CreateAndShowReport(installState);
      } else if (benchmarkFile.Length > 0 && compareWithFile.Length > 0) {
        installState = InstallState.LoadFromBenchmarkFile(benchmarkFile);
        InstallState other = InstallState.LoadFromBenchmarkFile(compareWithFile);
        CreateAndShowReport(other, installState);
      } else {
        installState = InstallState.LoadFromThisMachine(IncludeAdvancedOutput);
        CreateAndShowReport(installState);
      }
    }
    /// <summary>
    /// Every layout value comes from the form's resources. The context menu is built last, from the
    /// current IncludeAdvancedOutput.
    /// </summary>
    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (InstallCheckerForm));
      this.panelPlaceholder = new System.Windows.Forms.Panel();
      this.btnOpen = new System.Windows.Forms.Button();
      this.btnSave = new System.Windows.Forms.Button();
      this.btnLoad = new System.Windows.Forms.Button();
      this.btnClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // panelPlaceholder
      // 
      this.panelPlaceholder.AccessibleDescription = resources.GetString("panelPlaceholder.AccessibleDescription");
      this.panelPlaceholder.AccessibleName = resources.GetString("panelPlaceholder.AccessibleName");
      this.panelPlaceholder.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("panelPlaceholder.Anchor")));
      this.panelPlaceholder.AutoScroll = ((bool) (resources.GetObject("panelPlaceholder.AutoScroll")));
      this.panelPlaceholder.AutoScrollMargin = ((System.Drawing.Size) (resources.GetObject("panelPlaceholder.AutoScrollMargin")));
      this.panelPlaceholder.AutoScrollMinSize = ((System.Drawing.Size) (resources.GetObject("panelPlaceholder.AutoScrollMinSize")));
      this.panelPlaceholder.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("panelPlaceholder.BackgroundImage")));
      this.panelPlaceholder.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("panelPlaceholder.Dock")));
      this.panelPlaceholder.Enabled = ((bool) (resources.GetObject("panelPlaceholder.Enabled")));
      this.panelPlaceholder.Font = ((System.Drawing.Font) (resources.GetObject("panelPlaceholder.Font")));
      this.panelPlaceholder.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("panelPlaceholder.ImeMode")));
      this.panelPlaceholder.Location = ((System.Drawing.Point) (resources.GetObject("panelPlaceholder.Location")));
      this.panelPlaceholder.Name = "panelPlaceholder";
      this.panelPlaceholder.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("panelPlaceholder.RightToLeft")));
      this.panelPlaceholder.Size = ((System.Drawing.Size) (resources.GetObject("panelPlaceholder.Size")));
      this.panelPlaceholder.TabIndex = ((int) (resources.GetObject("panelPlaceholder.TabIndex")));
      this.panelPlaceholder.Text = resources.GetString("panelPlaceholder.Text");
      this.panelPlaceholder.Visible = ((bool) (resources.GetObject("panelPlaceholder.Visible")));
      // 
      // btnOpen
      // 
      this.btnOpen.AccessibleDescription = resources.GetString("btnOpen.AccessibleDescription");
      this.btnOpen.AccessibleName = resources.GetString("btnOpen.AccessibleName");
      this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("btnOpen.Anchor")));
      this.btnOpen.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("btnOpen.BackgroundImage")));
      this.btnOpen.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("btnOpen.Dock")));
      this.btnOpen.Enabled = ((bool) (resources.GetObject("btnOpen.Enabled")));
      this.btnOpen.FlatStyle = ((System.Windows.Forms.FlatStyle) (resources.GetObject("btnOpen.FlatStyle")));
      this.btnOpen.Font = ((System.Drawing.Font) (resources.GetObject("btnOpen.Font")));
      this.btnOpen.Image = ((System.Drawing.Image) (resources.GetObject("btnOpen.Image")));
      this.btnOpen.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnOpen.ImageAlign")));
      this.btnOpen.ImageIndex = ((int) (resources.GetObject("btnOpen.ImageIndex")));
      this.btnOpen.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("btnOpen.ImeMode")));
      this.btnOpen.Location = ((System.Drawing.Point) (resources.GetObject("btnOpen.Location")));
      this.btnOpen.Name = "btnOpen";
      this.btnOpen.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("btnOpen.RightToLeft")));
      this.btnOpen.Size = ((System.Drawing.Size) (resources.GetObject("btnOpen.Size")));
      this.btnOpen.TabIndex = ((int) (resources.GetObject("btnOpen.TabIndex")));
      this.btnOpen.Text = resources.GetString("btnOpen.Text");
      this.btnOpen.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnOpen.TextAlign")));
      this.btnOpen.Visible = ((bool) (resources.GetObject("btnOpen.Visible")));
      this.btnOpen.Click += new System.EventHandler(this.BtnOpen_Click);
      // 
      // btnSave
      // 
      this.btnSave.AccessibleDescription = resources.GetString("btnSave.AccessibleDescription");
      this.btnSave.AccessibleName = resources.GetString("btnSave.AccessibleName");
      this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("btnSave.Anchor")));
      this.btnSave.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("btnSave.BackgroundImage")));
      this.btnSave.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("btnSave.Dock")));
      this.btnSave.Enabled = ((bool) (resources.GetObject("btnSave.Enabled")));
      this.btnSave.FlatStyle = ((System.Windows.Forms.FlatStyle) (resources.GetObject("btnSave.FlatStyle")));
      this.btnSave.Font = ((System.Drawing.Font) (resources.GetObject("btnSave.Font")));
      this.btnSave.Image = ((System.Drawing.Image) (resources.GetObject("btnSave.Image")));
      this.btnSave.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnSave.ImageAlign")));
      this.btnSave.ImageIndex = ((int) (resources.GetObject("btnSave.ImageIndex")));
      this.btnSave.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("btnSave.ImeMode")));
      this.btnSave.Location = ((System.Drawing.Point) (resources.GetObject("btnSave.Location")));
      this.btnSave.Name = "btnSave";
      this.btnSave.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("btnSave.RightToLeft")));
      this.btnSave.Size = ((System.Drawing.Size) (resources.GetObject("btnSave.Size")));
      this.btnSave.TabIndex = ((int) (resources.GetObject("btnSave.TabIndex")));
      this.btnSave.Text = resources.GetString("btnSave.Text");
      this.btnSave.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnSave.TextAlign")));
      this.btnSave.Visible = ((bool) (resources.GetObject("btnSave.Visible")));
      this.btnSave.Click += new System.EventHandler(this.BtnSave_Click);
      // 
      // btnLoad
      // 
      this.btnLoad.AccessibleDescription = resources.GetString("btnLoad.AccessibleDescription");
      this.btnLoad.AccessibleName = resources.GetString("btnLoad.AccessibleName");
      this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("btnLoad.Anchor")));
      this.btnLoad.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("btnLoad.BackgroundImage")));
      this.btnLoad.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("btnLoad.Dock")));
      this.btnLoad.Enabled = ((bool) (resources.GetObject("btnLoad.Enabled")));
      this.btnLoad.FlatStyle = ((System.Windows.Forms.FlatStyle) (resources.GetObject("btnLoad.FlatStyle")));
      this.btnLoad.Font = ((System.Drawing.Font) (resources.GetObject("btnLoad.Font")));
      this.btnLoad.Image = ((System.Drawing.Image) (resources.GetObject("btnLoad.Image")));
      this.btnLoad.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnLoad.ImageAlign")));
      this.btnLoad.ImageIndex = ((int) (resources.GetObject("btnLoad.ImageIndex")));
      this.btnLoad.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("btnLoad.ImeMode")));
      this.btnLoad.Location = ((System.Drawing.Point) (resources.GetObject("btnLoad.Location")));
      this.btnLoad.Name = "btnLoad";
      this.btnLoad.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("btnLoad.RightToLeft")));
      this.btnLoad.Size = ((System.Drawing.Size) (resources.GetObject("btnLoad.Size")));
      this.btnLoad.TabIndex = ((int) (resources.GetObject("btnLoad.TabIndex")));
      this.btnLoad.Text = resources.GetString("btnLoad.Text");
      this.btnLoad.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnLoad.TextAlign")));
      this.btnLoad.Visible = ((bool) (resources.GetObject("btnLoad.Visible")));
      this.btnLoad.Click += new System.EventHandler(this.BtnLoad_Click);
      // 
      // btnClose
      // 
      this.btnClose.AccessibleDescription = resources.GetString("btnClose.AccessibleDescription");
      this.btnClose.AccessibleName = resources.GetString("btnClose.AccessibleName");
      this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles) (resources.GetObject("btnClose.Anchor")));
      this.btnClose.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("btnClose.BackgroundImage")));
      this.btnClose.Dock = ((System.Windows.Forms.DockStyle) (resources.GetObject("btnClose.Dock")));
      this.btnClose.Enabled = ((bool) (resources.GetObject("btnClose.Enabled")));
      this.btnClose.FlatStyle = ((System.Windows.Forms.FlatStyle) (resources.GetObject("btnClose.FlatStyle")));
      this.btnClose.Font = ((System.Drawing.Font) (resources.GetObject("btnClose.Font")));
      this.btnClose.Image = ((System.Drawing.Image) (resources.GetObject("btnClose.Image")));
      this.btnClose.ImageAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnClose.ImageAlign")));
      this.btnClose.ImageIndex = ((int) (resources.GetObject("btnClose.ImageIndex")));
      this.btnClose.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("btnClose.ImeMode")));
      this.btnClose.Location = ((System.Drawing.Point) (resources.GetObject("btnClose.Location")));
      this.btnClose.Name = "btnClose";
      this.btnClose.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("btnClose.RightToLeft")));
      this.btnClose.Size = ((System.Drawing.Size) (resources.GetObject("btnClose.Size")));
      this.btnClose.TabIndex = ((int) (resources.GetObject("btnClose.TabIndex")));
      this.btnClose.Text = resources.GetString("btnClose.Text");
      this.btnClose.TextAlign = ((System.Drawing.ContentAlignment) (resources.GetObject("btnClose.TextAlign")));
      this.btnClose.Visible = ((bool) (resources.GetObject("btnClose.Visible")));
      this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
      // 
      // InstallCheckerForm
      // 
      this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
      this.AccessibleName = resources.GetString("$this.AccessibleName");
      this.AutoScaleBaseSize = ((System.Drawing.Size) (resources.GetObject("$this.AutoScaleBaseSize")));
      this.AutoScroll = ((bool) (resources.GetObject("$this.AutoScroll")));
      this.AutoScrollMargin = ((System.Drawing.Size) (resources.GetObject("$this.AutoScrollMargin")));
      this.AutoScrollMinSize = ((System.Drawing.Size) (resources.GetObject("$this.AutoScrollMinSize")));
      this.BackgroundImage = ((System.Drawing.Image) (resources.GetObject("$this.BackgroundImage")));
      this.ClientSize = ((System.Drawing.Size) (resources.GetObject("$this.ClientSize")));
      this.Controls.Add(this.btnClose);
      this.Controls.Add(this.btnLoad);
      this.Controls.Add(this.btnSave);
      this.Controls.Add(this.btnOpen);
      this.Controls.Add(this.panelPlaceholder);
      this.Enabled = ((bool) (resources.GetObject("$this.Enabled")));
      this.Font = ((System.Drawing.Font) (resources.GetObject("$this.Font")));
      this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
      this.ImeMode = ((System.Windows.Forms.ImeMode) (resources.GetObject("$this.ImeMode")));
      this.Location = ((System.Drawing.Point) (resources.GetObject("$this.Location")));
      this.MaximumSize = ((System.Drawing.Size) (resources.GetObject("$this.MaximumSize")));
      this.MinimumSize = ((System.Drawing.Size) (resources.GetObject("$this.MinimumSize")));
      this.Name = "InstallCheckerForm";
      this.RightToLeft = ((System.Windows.Forms.RightToLeft) (resources.GetObject("$this.RightToLeft")));
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.StartPosition = ((System.Windows.Forms.FormStartPosition) (resources.GetObject("$this.StartPosition")));
      this.Text = resources.GetString("$this.Text");
      this.ContextMenu = BuildContextMenu();
      this.ResumeLayout(false);
    }
    /// <summary>
    /// The first item's label names the mode a click switches to. Its text is fixed at creation, so
    /// the menu is rebuilt after each toggle.
    /// </summary>
    private ContextMenu BuildContextMenu() {
      ContextMenu ctxm = new ContextMenu();
      MenuItem advOut = new MenuItem(IncludeAdvancedOutput ? "Create &Standard Report" : "Create &Advanced Report");
      advOut.Click += AdvancedOutputItem_Click;
      MenuItem openSaved = new MenuItem("&Open Saved Report...");
      openSaved.Click += OpenSavedReportItem_Click;
      MenuItem compareReport = new MenuItem("&Compare with Saved Report...");
      compareReport.Click += CompareReportItem_Click;
      MenuItem exitItem = new MenuItem("E&xit");
      exitItem.Click += ExitItem_Click;
      ctxm.MenuItems.Add(advOut);
      ctxm.MenuItems.Add(new MenuItem("-"));
      ctxm.MenuItems.Add(openSaved);
      ctxm.MenuItems.Add(compareReport);
      ctxm.MenuItems.Add(new MenuItem("-"));
      ctxm.MenuItems.Add(exitItem);
      return ctxm;
    }
    /// <summary>
    /// Rerunning DoReport reads this machine only when benchmarkFile is empty. After a saved report
    /// has been opened, toggling reloads that file instead.
    /// </summary>
    private void AdvancedOutputItem_Click(object sender, EventArgs e) {
      IncludeAdvancedOutput = !IncludeAdvancedOutput;
      ContextMenu = BuildContextMenu();
      LoadReportInBrowser();
    }
    private void CompareReportItem_Click(object sender, EventArgs e) {
      using (OpenFileDialog openFile = new OpenFileDialog()) {
        openFile.DefaultExt = "XML";
        openFile.Filter = "XML files (*.xml)|*.xml";
        if (DialogResult.OK == openFile.ShowDialog(this)) {
          InstallState other = InstallState.LoadFromBenchmarkFile(openFile.FileName);
          // The field is static, so the chosen name is kept for later reports in this process and
          // used in headings whenever StateFile is empty.
          benchmarkName = System.IO.Path.GetFileNameWithoutExtension(openFile.FileName);
          CreateAndShowReport(installState, other);
        }
      }
    }
    private void OpenSavedReportItem_Click(object sender, EventArgs e) {
      OpenFileDialog openFile = null;
      try {
        openFile = new OpenFileDialog {DefaultExt = "XML", Filter = "XML files (*.xml)|*.xml"};
        if (DialogResult.OK == openFile.ShowDialog(this)) {
          // Stored so a later rerun reloads this file. If compareWithFile is set, that rerun
          // becomes a comparison.
          benchmarkFile = openFile.FileName;
          installState = InstallState.LoadFromBenchmarkFile(benchmarkFile);
          CreateAndShowReport(installState);
        }
      }
      finally {
        if(openFile!=null)openFile.Dispose();
      }
    }
    private void ExitItem_Click(object sender, EventArgs e) {
      // force the window closed
      Close();
    }
    /// <summary>
    /// Reads an embedded resource from the assembly that calls this method. Clearing stream once
    /// the StreamReader owns it stops the finally block from disposing it again. The finally block
    /// disposes it only if the reader could not be created.
    /// </summary>
    public static string ReadFileFromAssembly(string fileName) {
      var retval = string.Empty;
      Stream stream = null;
      try {
        stream = Assembly.GetCallingAssembly().GetManifestResourceStream(fileName);
        using (var sr = new StreamReader(stream)) {
          stream = null;
          retval = sr.ReadToEnd();
        }
      } finally {
        if(stream!=null)stream.Dispose();
      }
      return retval;
    }
    /// <summary>
    /// Disables every button except Close while the report is built, then starts DoReport on a
    /// background thread. Being a background thread, it does not keep the process alive once the
    /// form closes.
    /// </summary>
    private void LoadReportInBrowser() {
      webPreview.Navigate("about:blank");
      HtmlDocument doc = webPreview.Document;
      doc.Write(string.Empty);
      webPreview.DocumentText = CreatePleaseWaitHtml();
      webPreview.AllowNavigation = true;
      btnOpen.Enabled = false; btnSave.Enabled = false; btnLoad.Enabled = false; btnClose.Enabled = true;
      ThreadStart start = DoReport;
      workerThread = new Thread(start) { Name = "InstallCheck", IsBackground = true };
      workerThread.Start();
    }
    /// <summary>
    /// Takes over the placeholder's position, size, anchoring and tab order, then removes the
    /// placeholder and starts the first report.
    /// </summary>
    private void WebBrowserCreated(object sender, EventArgs e) {
      Controls.Add(webPreview);
      webPreview.Location = panelPlaceholder.Location;
      webPreview.Size = panelPlaceholder.Size;
      webPreview.Anchor = panelPlaceholder.Anchor;
      webPreview.Dock = panelPlaceholder.Dock;
      webPreview.TabStop = panelPlaceholder.TabStop;
      webPreview.TabIndex = panelPlaceholder.TabIndex;
      Controls.Remove(panelPlaceholder);
      webPreview.Visible = true;
      LoadReportInBrowser();
    }
    private string benchmarkFile;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.Button btnLoad;
    private System.Windows.Forms.Button btnOpen;
    private System.Windows.Forms.Button btnSave;
    private string compareWithFile;
    private System.ComponentModel.Container components;
    /// <summary>
    /// The last HTML built, written out by the Open button.
    /// </summary>
    private string htmlReport;
    /// <summary>
    /// The state last loaded or collected, used by Save, Load and Compare.
    /// </summary>
    private InstallState installState;
    private System.Windows.Forms.Panel panelPlaceholder;
    private System.Windows.Forms.WebBrowser webPreview;
    private Thread workerThread;
    /// <summary>
    /// Heading used for a benchmark whose StateFile is empty, and replaced by the file name chosen
    /// in Compare.
    /// </summary>
    private static string benchmarkName = "benchmark";
    private delegate void DisplayHTMLReportDelegate(string file);
  } // end of class
} // end of namespace
