/*
 * WPF window that runs a stored profiler model. At construction it reads two strings from defined
 * names in the active workbook: a semicolon-separated list of model names, which fills the combo
 * box, and XML that deserializes to ModelData. Choosing an entry sets mCurrentModelName. OK then
 * starts ELRORIA, builds the workbook's full path, and sends a command naming that workbook and
 * model. Any failing step shows a message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace ELRORIAProfilerGUI
{
    public partial class RunModel : Window
    {

        private Microsoft.Office.Interop.Excel.Application mApp;
        private Microsoft.Office.Interop.Excel.Workbook mWb;
        private Connect mAddin;
        private int mSelectedIndex;
        string mModelStrList;
        string mCurrentModelName;
        private ModelParams mCurrentModel;
        private ModelData mModelData;

        public RunModel(Microsoft.Office.Interop.Excel.Application app, Connect thisAddin)
        {
            InitializeComponent();
            mAddin = thisAddin;
            mApp = app;
            mCurrentModel = new ModelParams();
            mWb = mApp.ActiveWorkbook;

            // The names are swapped: w holds the left edge and x holds the width, both converted
            // from points to pixels at a fixed 96 DPI. Example: Left 72 and Width 720 give w=96
            // and x=960.
            int w = (int)((mApp.Left * 96.0 / 72.0));
            int y = (int)((mApp.Top * 96.0 / 72.0));
            int h = (int)((mApp.Height * 96.0 / 72.0));
            int x = (int)((mApp.Width * 96.0 / 72.0));
            double newx = w + (x - this.Width) / 2.0;
            double newy = y + (h - this.Height) / 2.0;

            this.Left = (int)newx;
            this.Top = (int)newy;

            mModelStrList = Utility.GetString(mWb, "ELRORIA_Models");
            string pm = Utility.GetString(mWb, "ELRORIA_ModelData");
            // Bad or empty XML makes deserialization throw. The catch turns that into null, which
            // is replaced below by an empty ModelData.
            try
            {
                mModelData = xmlSerialization<ModelData>.DeserializeObject(pm);

            }
            catch
            {
                mModelData = null;
            }

            if (mModelData == null)
            {
                // new model data will be given back; the list will be discarded.
                mModelData = new ModelData();
            }

            populateModels();

            // mCurrentModelName is set only in mModels_SelectionChanged, so the command OK sends
            // names whichever entry was last selected there.
            if (mModelListCbo.Items.Count > 0)
            {
                mSelectedIndex = mModelListCbo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// With no stored models, the current model is left unchanged. Otherwise locate may set it
        /// to null when the name is not found.
        /// </summary>
        private void loadModel(string model)
        {
            if (mModelData.Count > 0)
            {
                mCurrentModel = mModelData.locate(model);
            }
        }

        /// <summary>
        /// Combo entries come from the name list, not from mModelData, so the two can differ. An
        /// empty string still yields one empty entry, because splitting "" returns one element. OK
        /// is enabled only when the deserialized data holds at least one model.
        /// </summary>
        private void populateModels()
        {
            string s = mModelStrList;
            if (s == null)
            {
                return;
            }
            foreach (string ss in s.Split(';'))
            {
                System.Windows.Controls.ComboBoxItem i = new System.Windows.Controls.ComboBoxItem();
                i.Content = ss;
                mModelListCbo.Items.Add(i);
            }
            if (mModelData.Count > 0)
            {
                mCurrentModel = mModelData.modelData[0] as ModelParams;
            }
            else
            {
                mCurrentModel = null;
            }
            m_OK.IsEnabled = (mModelData.Count > 0);
        }

        private void mModels_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count <= 0) return;

            var s = (e.AddedItems[0] as System.Windows.Controls.ComboBoxItem).Content.ToString();
            ComboBoxItem selectedItem = mModelListCbo.SelectedItem as ComboBoxItem;
            if (selectedItem != null)
            {
                mSelectedIndex = mModelListCbo.Items.IndexOf(selectedItem);
            }
            mCurrentModelName = s;
            loadModel(s);
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Backslashes are replaced first. If quotes were escaped first, the backslashes added for
        /// them would be escaped again. Example: a\b becomes a\!\b, and "x" becomes \!"x\!".
        /// </summary>
        private static string escapeJsl(string s)
        {
            if (s == null)
            {
                return s;
            }
            return s.Replace("\\", "\\!\\").Replace("\"", "\\!\"");
        }

        /// <summary>
        /// Each step has its own failure message. A failure to start ELRORIA or to read the
        /// workbook name stops before any command is sent. The window closes whether or not the
        /// command succeeds.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utility.elroriaStart(mAddin);
            }
            catch
            {
                System.Windows.MessageBox.Show(Properties.Resources.RunModel_UnableToLanuchELRORIA);
                return;
            }
            string inFile;
            try
            {
                // Example: path C:\Data and name Book.xlsx give C:/Data/Book.xlsx, which becomes
                // Excel Profiler( Workbook( "C:/Data/Book.xlsx") , Model( "M1" ) ); for model M1.
                inFile = mWb.Path.Replace('\\', '/');
                inFile += "/";
                inFile += mWb.Name;

            }
            catch
            {
                System.Windows.MessageBox.Show(Properties.Resources.RunModel_UnableToGetWorkbookName);
                return;
            }
            try
            {
                string expr = "Excel Profiler( Workbook( \"";
                expr += escapeJsl(inFile);
                expr += "\") , Model( \"";
                expr += escapeJsl(mCurrentModelName);
                expr += "\" ) );";
                mAddin.JMPapp.RunCommand(expr);
            }
            catch
            {
                System.Windows.MessageBox.Show(Properties.Resources.RunModel_UnableToProfile);
            }
            this.Close();
        }
    }
}
