/*
 * Preferences dialog for the transfer settings. The constructor loads stored TransferPrefs and
 * copies them into the controls. OK reads the controls back, saves them, and closes; Cancel just
 * closes. The row-count box accepts only digit and backspace keys: KeyDown classifies each key
 * into a shared flag, and the KeyPress that follows reads the flag to drop the character. On first
 * show the dialog centres itself over the Excel window, converting Excel's point-based position to
 * pixels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELRORIAProfilerGUI
{
    public partial class PreferencesDlg : Form
    {
        private Connect mAddin;
        private TransferPrefs mPrefs;
        private Microsoft.Office.Interop.Excel.Application mApp;
        private HelpView mHelpView;
        private string mHelpString;
        /// <summary>
        /// A negative value means no paint has recorded the screen DPI yet, so OnShown falls back
        /// to 96 DPI.
        /// </summary>
        float mDpiX = -2000;
        float mDpiY = -2000;
        /// <summary>
        /// Set in KeyDown and read in the KeyPress for the same keystroke. Only KeyPress can stop
        /// the character by setting Handled.
        /// </summary>
        private bool nonNumberEntered;
        public PreferencesDlg(Connect thisAddin, Microsoft.Office.Interop.Excel.Application app)
        {
            mApp = app;
            InitializeComponent();

            mAddin = thisAddin;

            mHelpString = Properties.Resources.PreferencesHelp_str;
            mRows.KeyDown += new KeyEventHandler(mRows_KeyDown);
            mRows.KeyPress += new KeyPressEventHandler(mRows_KeyPress);

            if (mPrefs == null)
            {
                mPrefs = new TransferPrefs(mAddin, mApp);
            }
            // Preferences must be loaded before the controls are filled from them below.
            mPrefs.loadPreferences();

            mRows.Text = mPrefs.headerRowsText;
            // The chained assignment ties the row-count panel's enabled state to the checkbox from
            // the start, as mUseFirstRows_CheckedChanged does afterward.
            mUseFirstRows.Checked = mRows_panel.Enabled = mPrefs.useRowsAsHeader;
            mDTName.Text = mPrefs.name;

            mHiddenRows.Checked = mPrefs.transferHiddenRows;
            mHiddenCols.Checked = mPrefs.transferHiddenCols;
        }

        /// <summary>
        /// Reuses one help window and recreates it if the user closed it. A visible window is
        /// brought to the front instead of being opened again.
        /// </summary>
        private void mHelp_Click(object sender, EventArgs e)
        {
            if (mHelpView == null || mHelpView.IsDisposed)
            {
                mHelpView = new HelpView();
            }
            mHelpView.HelpHtml = mHelpString;
            if (mHelpView.Visible)
            {
                mHelpView.Activate();
            }
            else
            {
                mHelpView.Show();
            }
        }

        /// <summary>
        /// Excel reports its position and size in points, 72 to the inch, so they are scaled by
        /// DPI/72. Example: at 96 DPI, Left 720 becomes 960 pixels. The dialog is then offset by
        /// half the size difference; that difference is halved in integer arithmetic before
        /// conversion to double.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            int w = 0;
            int h = 0;
            int x = 0;
            int y = 0;
            if (mDpiX > 0)
            {
                x = (int)((mApp.Left * mDpiX / 72.0));
                y = (int)((mApp.Top * mDpiY / 72.0));
                h = (int)((mApp.Height * mDpiY / 72.0));
                w = (int)((mApp.Width * mDpiX / 72.0));
            }
            else
            {
                x = (int)((mApp.Left * 96.0 / 72.0));
                y = (int)((mApp.Top * 96.0 / 72.0));
                h = (int)((mApp.Height * 96.0 / 72.0));
                w = (int)((mApp.Width * 96.0 / 72.0));
            }
            // get new x and y
            double newx = x + (w - this.Width) / 2;
            double newy = y + (h - this.Height) / 2;

            this.Left = (int)newx;
            this.Top = (int)newy;

        }

        /// <summary>
        /// Records the actual screen DPI from the paint Graphics so that later centring does not
        /// have to assume 96.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            mDpiX = e.Graphics.DpiX;
            mDpiY = e.Graphics.DpiY;
        }

        private void mUseFirstRows_CheckedChanged(object sender, EventArgs e)
        {
            mRows_panel.Enabled = mUseFirstRows.Checked;
        }

        /// <summary>
        /// TypeDescriptor's Int32 converter parses the text. If it fails, Rows becomes 1 but the
        /// text is left as typed. Only a parsed value of zero or below rewrites the text to "1",
        /// and the text, not Rows, is what gets saved.
        /// </summary>
        private void mOK_Click(object sender, EventArgs e)
        {
            string s = mRows.Text;
            int Rows = 1;
            try
            {
                Rows = (int)TypeDescriptor.GetConverter(Rows).ConvertFrom(mRows.Text);
            }
            catch (Exception)
            {
                Rows = 1;
            }
            if (Rows <= 0)
            {
                mRows.Text = "1";
            }

            mPrefs.headerRowsText = mRows.Text;
            mPrefs.useRowsAsHeader = mUseFirstRows.Checked;
            mPrefs.name = mDTName.Text;
            mPrefs.transferHiddenRows = mHiddenRows.Checked;
            mPrefs.transferHiddenCols = mHiddenCols.Checked;
            mPrefs.savePreferences();
            Close();
        }

        private void mCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void mRows_KeyDown(object sender, KeyEventArgs e)
        {
            // Determine whether the keystroke is a number from the top of the keyboard.
            nonNumberEntered = false;
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    // Determine whether the keystroke is a backspace.
                    if (e.KeyCode != Keys.Back)
                    {
                        // A non-numerical keystroke was pressed.
                        // Set the flag to true and evaluate in KeyPress event.
                        nonNumberEntered = true;
                    }
                }
            }
        }
        private void mRows_KeyPress(object sender, KeyPressEventArgs e)
        {
            // If a non-number key was entered we cancel the key press.

            if (nonNumberEntered == true)
            {
                // Stop the character from being entered into the control since it is non-numerical.
                e.Handled = true;
            }
        }
    }
}
