using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace ELRORIAProfilerGUI
{
    /// <summary>
    /// Defines a profiler model in the active workbook: a name, input cells with their limits and
    /// initial values, and output cells, taken from the Excel selection. Saving keeps each cell
    /// under an "_AMO_" range name, every model as ModelData XML in ELRORIA_ModelData and the model
    /// names, joined by ';', in ELRORIA_Models, which is where RunModel and the PrileNo add-in read
    /// them.
    /// </summary>
    public partial class DefineModel : Form
    {
        private Excel.Application mApp;
        private Excel.Workbook mWb;
        private WorkbookRangeName mWrn;
        private ModelData mModelData;
        /// <summary>
        /// A copy of the model being edited, so edits reach mModelData only when saved.
        /// </summary>
        private ModelParams mModel;
        /// <summary>
        /// The name the edited model was saved under; null for a new model.
        /// </summary>
        private string mLoadedName;
        private Parameters mTerm;
        private ListView mTermList;
        private HelpView mHelpView;
        private bool mDirty;
        private bool mFilling;

        public DefineModel(Excel.Application app)
        {
            InitializeComponent();
            mApp = app;
            mWb = mApp.ActiveWorkbook;
            mWrn = new WorkbookRangeName(mWb);
            try
            {
                mModelData = xmlSerialization<ModelData>.DeserializeObject(Utility.GetString(mWb, "ELRORIA_ModelData"));
            }
            catch
            {
                mModelData = null;
            }
            // Missing or unreadable model XML starts an empty set.
            if (mModelData == null)
            {
                mModelData = new ModelData();
            }
            fillModelNames();
            if (mModelData.Count > 0)
            {
                loadModel((mModelData.modelData[0] as ModelParams).name);
            }
            else
            {
                newModel();
            }
        }

        /// <summary>
        /// Adds a term for each cell of the selection that the list does not hold yet. Its name is
        /// the text in the cell to the left, or else the cell's address; its initial value is the
        /// cell's number. For an input, numbers in the two cells to the right are its low and high
        /// limits; without them both stay 0, a relative range. An output starts with the cell's
        /// number as its minimum and maximum.
        /// </summary>
        internal void chooseTerms(Excel.Range selection, bool input)
        {
            if (selection == null)
            {
                MessageBox.Show(Properties.Resources.DefineModel_SelectError, Properties.Resources.DefineModel, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ArrayList terms = input ? mModel.inputs : mModel.outputs;
            for (int r = 1; r <= selection.Rows.Count; r++)
            {
                for (int c = 1; c <= selection.Columns.Count; c++)
                {
                    Excel.Range cell = (Excel.Range)selection[r, c];
                    string display = cell.Worksheet.Name + "!" + cell.get_Address(true, true, Type.Missing, false, Type.Missing);
                    if (terms.Cast<Parameters>().Any(p => p.cell == display))
                        continue;

                    Parameters term = new Parameters();
                    string left = cell.Column > 1 ? ((Excel.Range)cell[1, 0]).Value2 as string : null;
                    term.name = string.IsNullOrEmpty(left) ? display : left;
                    term.initial = number(cell.Value2);
                    if (!input)
                    {
                        term.minimum = term.maximum = term.initial;
                    }
                    else if (((Excel.Range)cell[1, 2]).Value2 is double && ((Excel.Range)cell[1, 3]).Value2 is double)
                    {
                        term.minimum = number(((Excel.Range)cell[1, 2]).Value2);
                        term.maximum = number(((Excel.Range)cell[1, 3]).Value2);
                    }
                    term.cell = term.cellUpdate = display;
                    term.pendingRange = cell;
                    terms.Add(term);
                    mDirty = true;
                }
            }
            fillTerms();
        }

        private static double number(object value)
        {
            return value is double ? (double)value : 0.0;
        }

        /// <summary>
        /// Returns the message for the first rule the model breaks, or null. Term names must be
        /// unique over inputs and outputs; the minimum may not exceed the maximum; and when they
        /// differ, the initial value must lie between them.
        /// </summary>
        internal string validate()
        {
            Parameters[] all = mModel.inputs.Cast<Parameters>().Concat(mModel.outputs.Cast<Parameters>()).ToArray();
            if (all.Select(p => p.name).Distinct().Count() != all.Length)
                return Properties.Resources.DuplicateTermError;
            foreach (Parameters p in all)
            {
                if (!(p.minimum <= p.maximum))
                    return Properties.Resources.DefineModel_InvalidRange;
                if (double.IsNaN(p.initial) || (p.minimum < p.maximum && (p.initial < p.minimum || p.initial > p.maximum)))
                    return Properties.Resources.DefineModel_InitialValueValidationError;
            }
            return null;
        }

        /// <summary>
        /// Saves the model under the name typed (a free "Model N" when none is). A name that
        /// another model has asks whether to overwrite that model. Each newly chosen cell gets its
        /// range name "_AMO_" plus the checksum of its address; then ELRORIA_ModelData and
        /// ELRORIA_Models are written anew and read back to check them.
        /// </summary>
        internal bool saveModel()
        {
            string error = validate();
            if (error != null)
            {
                MessageBox.Show(error, Properties.Resources.DefineModel_ModelSaveError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            string name = mModelName.Text.Trim();
            for (int n = 1; name == ""; n++)
            {
                if (mModelData.locate("Model " + n) == null)
                    name = "Model " + n;
            }
            int index = mLoadedName == null ? -1 : mModelData.locateIndex(mLoadedName);
            int other = mModelData.locateIndex(name);
            if (other >= 0 && other != index)
            {
                if (MessageBox.Show(Properties.Resources.DM_DuplicateModelMsg, Properties.Resources.DM_DuplicateModelCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return false;
                mModelData.modelData.RemoveAt(other);
                if (index > other)
                    index--;
            }

            foreach (Parameters p in mModel.inputs.Cast<Parameters>().Concat(mModel.outputs.Cast<Parameters>()).Where(p => p.pendingRange != null))
            {
                p.cell = p.cellUpdate;
                p.cellStorage = "_AMO_" + Utility.rangeNameChecksum(p.cell);
                mWrn.AddRange(p.cellStorage, p.pendingRange);
                p.pendingRange = null;
                p.cellUpdate = null;
            }
            mModel.name = name;
            if (index >= 0)
                mModelData.modelData[index] = copy(mModel);
            else
                mModelData.modelData.Add(copy(mModel));

            string xml = xmlSerialization<ModelData>.SerializeObject(mModelData);
            if (xml == null)
            {
                MessageBox.Show(Properties.Resources.DefineModel_UnableToSaveModel, Properties.Resources.DefineModel_ModelSaveError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            string names = string.Join(";", mModelData.modelData.Cast<ModelParams>().Select(m => m.name));
            replaceString("ELRORIA_ModelData", xml);
            replaceString("ELRORIA_Models", names);
            if (Utility.GetString(mWb, "ELRORIA_ModelData") != xml || Utility.GetString(mWb, "ELRORIA_Models") != names)
            {
                MessageBox.Show(Properties.Resources.DefineModel_UnableToSaveWorkbook, Properties.Resources.DefineModel_UnableToSave, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            mLoadedName = name;
            mDirty = false;
            fillModelNames();
            return true;
        }

        /// <summary>
        /// Deleting a name that does not exist throws, which only means there is nothing to replace.
        /// </summary>
        private void replaceString(string key, string value)
        {
            try
            {
                mWrn.Delete(key);
            }
            catch
            {
            }
            mWrn.AddString(key, value);
        }

        private static ModelParams copy(ModelParams model)
        {
            return xmlSerialization<ModelParams>.DeserializeObject(xmlSerialization<ModelParams>.SerializeObject(model));
        }

        private void fillModelNames()
        {
            mFilling = true;
            mModelName.Items.Clear();
            foreach (ModelParams m in mModelData.modelData)
            {
                mModelName.Items.Add(m.name);
            }
            mModelName.Text = mLoadedName ?? "";
            mFilling = false;
        }

        private void loadModel(string name)
        {
            mModel = copy(mModelData.locate(name));
            mLoadedName = name;
            mDirty = false;
            mFilling = true;
            mModelName.Text = name;
            mFilling = false;
            fillTerms();
        }

        internal void newModel()
        {
            mModel = new ModelParams();
            mLoadedName = null;
            mDirty = false;
            mFilling = true;
            mModelName.Text = "";
            mFilling = false;
            fillTerms();
        }

        private bool confirmDiscard()
        {
            return MessageBox.Show(Properties.Resources.DefineModel_DiscardChanges_msg, Properties.Resources.DefineModel_DiscardChanges, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        private static string[] termText(Parameters p)
        {
            return new string[] { p.name, p.cell, p.minimum.ToString("G", CultureInfo.CurrentCulture), p.maximum.ToString("G", CultureInfo.CurrentCulture), p.initial.ToString("G", CultureInfo.CurrentCulture) };
        }

        private void fillTerms()
        {
            mFilling = true;
            foreach (ListView list in new ListView[] { mInputs, mOutputs })
            {
                list.Items.Clear();
                foreach (Parameters p in (list == mInputs ? mModel.inputs : mModel.outputs))
                {
                    list.Items.Add(new ListViewItem(termText(p)) { Tag = p });
                }
            }
            mFilling = false;
            showTerm(null, null);
        }

        private void showTerm(ListView list, Parameters term)
        {
            mTermList = list;
            mTerm = term;
            mFilling = true;
            mTermName.Text = term == null ? "" : term.name;
            mCellText.Text = term == null ? "" : term.cell;
            mMin.Text = term == null ? "" : term.minimum.ToString(CultureInfo.CurrentCulture);
            mMax.Text = term == null ? "" : term.maximum.ToString(CultureInfo.CurrentCulture);
            mInitial.Text = term == null ? "" : term.initial.ToString(CultureInfo.CurrentCulture);
            mTermName.Enabled = mMin.Enabled = mMax.Enabled = mInitial.Enabled = (term != null);
            mFilling = false;
        }

        private void mTerms_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView list = (ListView)sender;
            if (mFilling || list.SelectedItems.Count == 0)
                return;
            mFilling = true;
            (list == mInputs ? mOutputs : mInputs).SelectedItems.Clear();
            mFilling = false;
            showTerm(list, (Parameters)list.SelectedItems[0].Tag);
        }

        /// <summary>
        /// Text that is not a number leaves NaN, which validate reports.
        /// </summary>
        private void mTerm_TextChanged(object sender, EventArgs e)
        {
            if (mFilling || mTerm == null)
                return;
            double v;
            mTerm.name = mTermName.Text;
            mTerm.minimum = double.TryParse(mMin.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v) ? v : double.NaN;
            mTerm.maximum = double.TryParse(mMax.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v) ? v : double.NaN;
            mTerm.initial = double.TryParse(mInitial.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out v) ? v : double.NaN;
            ListViewItem item = mTermList.Items.Cast<ListViewItem>().First(i => i.Tag == mTerm);
            string[] text = termText(mTerm);
            for (int i = 0; i < text.Length; i++)
                item.SubItems[i].Text = text[i];
            mDirty = true;
        }

        private void mTerms_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete || mTerm == null)
                return;
            if (MessageBox.Show(Properties.Resources.DefineModel_AreYouSure, Properties.Resources.DefineModel, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                (mTermList == mInputs ? mModel.inputs : mModel.outputs).Remove(mTerm);
                mDirty = true;
                fillTerms();
            }
        }

        private void moveTerm(bool up)
        {
            if (mTerm == null)
                return;
            ListView list = mTermList;
            Parameters term = mTerm;
            mModel.moveItem(term.name, list == mInputs, up);
            mDirty = true;
            fillTerms();
            list.Items.Cast<ListViewItem>().First(i => i.Tag == term).Selected = true;
        }

        private void mUp_Click(object sender, EventArgs e)
        {
            moveTerm(true);
        }

        private void mDown_Click(object sender, EventArgs e)
        {
            moveTerm(false);
        }

        private void mChooseInputs_Click(object sender, EventArgs e)
        {
            chooseTerms(mApp.ActiveWindow.RangeSelection, true);
        }

        private void mChooseOutputs_Click(object sender, EventArgs e)
        {
            chooseTerms(mApp.ActiveWindow.RangeSelection, false);
        }

        private void mModelName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mFilling || mModelName.SelectedIndex < 0)
                return;
            string name = (string)mModelName.SelectedItem;
            if (name == mLoadedName)
                return;
            if (mDirty && !confirmDiscard())
            {
                mFilling = true;
                mModelName.Text = mLoadedName ?? "";
                mFilling = false;
                return;
            }
            loadModel(name);
        }

        private void mNew_Click(object sender, EventArgs e)
        {
            if (!mDirty || confirmDiscard())
                newModel();
        }

        private void mHelp_Click(object sender, EventArgs e)
        {
            if (mHelpView == null || mHelpView.IsDisposed)
            {
                mHelpView = new HelpView();
            }
            mHelpView.HelpHtml = Properties.Resources.DefineModelHelp_str;
            mHelpView.Text = Properties.Resources.DefineModel + Properties.Resources.HelpTitleModelDlg;
            mHelpView.Show();
            mHelpView.Activate();
        }

        private void mOK_Click(object sender, EventArgs e)
        {
            if (saveModel())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void mApply_Click(object sender, EventArgs e)
        {
            saveModel();
        }

        private void mCancel_Click(object sender, EventArgs e)
        {
            if (!mDirty || confirmDiscard())
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
