namespace ELRORIAProfilerGUI
{
    partial class DefineModel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label addLabel(string text, int x, int y)
        {
            System.Windows.Forms.Label label = new System.Windows.Forms.Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(x, y);
            label.Text = text;
            this.Controls.Add(label);
            return label;
        }

        private System.Windows.Forms.ListView addTermList(string name, int y)
        {
            System.Windows.Forms.ListView list = new System.Windows.Forms.ListView();
            list.Name = name;
            list.Location = new System.Drawing.Point(12, y);
            list.Size = new System.Drawing.Size(400, 110);
            list.View = System.Windows.Forms.View.Details;
            list.FullRowSelect = true;
            list.HideSelection = false;
            list.MultiSelect = false;
            list.Columns.Add("Name", 120);
            list.Columns.Add(Properties.Resources.Cell, 100);
            list.Columns.Add(Properties.Resources.MinValue, 55);
            list.Columns.Add(Properties.Resources.MaxValue, 55);
            list.Columns.Add(Properties.Resources.InitialValue, 65);
            list.SelectedIndexChanged += new System.EventHandler(this.mTerms_SelectedIndexChanged);
            list.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mTerms_KeyDown);
            this.Controls.Add(list);
            return list;
        }

        private System.Windows.Forms.Button addButton(string name, string text, int x, int y, int width, System.EventHandler click)
        {
            System.Windows.Forms.Button button = new System.Windows.Forms.Button();
            button.Name = name;
            button.Location = new System.Drawing.Point(x, y);
            button.Size = new System.Drawing.Size(width, width < 75 ? width : 23);
            button.Text = text;
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private System.Windows.Forms.TextBox addTextBox(string name, int x, int y, int width)
        {
            System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
            box.Name = name;
            box.Location = new System.Drawing.Point(x, y);
            box.Size = new System.Drawing.Size(width, 20);
            box.TextChanged += new System.EventHandler(this.mTerm_TextChanged);
            this.Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            addLabel(Properties.Resources.ModelName, 12, 15);
            this.mModelName = new System.Windows.Forms.ComboBox();
            this.mModelName.Name = "mModelName";
            this.mModelName.Location = new System.Drawing.Point(150, 12);
            this.mModelName.Size = new System.Drawing.Size(262, 21);
            this.mModelName.SelectedIndexChanged += new System.EventHandler(this.mModelName_SelectedIndexChanged);
            this.Controls.Add(this.mModelName);
            this.mNew = addButton("mNew", Properties.Resources.NewModel, 418, 11, 90, new System.EventHandler(this.mNew_Click));

            addLabel(Properties.Resources.Inputs, 12, 45);
            this.mInputs = addTermList("mInputs", 62);
            this.mChooseInputs = addButton("mChooseInputs", Properties.Resources.Choose, 418, 62, 90, new System.EventHandler(this.mChooseInputs_Click));
            this.mUp = addButton("mUp", "", 418, 160, 28, new System.EventHandler(this.mUp_Click));
            this.mUp.Image = Properties.Resources.ListItemUpIcon;
            this.mDown = addButton("mDown", "", 450, 160, 28, new System.EventHandler(this.mDown_Click));
            this.mDown.Image = Properties.Resources.ListItemDownIcon;

            addLabel(Properties.Resources.Outputs, 12, 180);
            this.mOutputs = addTermList("mOutputs", 197);
            this.mChooseOutputs = addButton("mChooseOutputs", Properties.Resources.Choose, 418, 197, 90, new System.EventHandler(this.mChooseOutputs_Click));

            addLabel("Name", 12, 318);
            this.mTermName = addTextBox("mTermName", 60, 315, 150);
            addLabel(Properties.Resources.Cell, 220, 318);
            this.mCellText = addLabel("", 255, 318);
            addLabel(Properties.Resources.MinValue, 12, 346);
            this.mMin = addTextBox("mMin", 60, 343, 80);
            addLabel(Properties.Resources.MaxValue, 150, 346);
            this.mMax = addTextBox("mMax", 190, 343, 80);
            addLabel(Properties.Resources.InitialValue, 280, 346);
            this.mInitial = addTextBox("mInitial", 360, 343, 80);

            addButton("mHelp", "Help", 12, 390, 75, new System.EventHandler(this.mHelp_Click));
            this.mOK = addButton("mOK", Properties.Resources.OK, 258, 390, 75, new System.EventHandler(this.mOK_Click));
            addButton("mApply", Properties.Resources.Apply, 339, 390, 75, new System.EventHandler(this.mApply_Click));
            this.mCancel = addButton("mCancel", Properties.Resources.Cancel, 420, 390, 75, new System.EventHandler(this.mCancel_Click));

            this.AcceptButton = this.mOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 425);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DefineModel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = Properties.Resources.DefineModel;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox mModelName;
        private System.Windows.Forms.Button mNew;
        private System.Windows.Forms.ListView mInputs;
        private System.Windows.Forms.ListView mOutputs;
        private System.Windows.Forms.Button mChooseInputs;
        private System.Windows.Forms.Button mChooseOutputs;
        private System.Windows.Forms.Button mUp;
        private System.Windows.Forms.Button mDown;
        private System.Windows.Forms.TextBox mTermName;
        private System.Windows.Forms.Label mCellText;
        private System.Windows.Forms.TextBox mMin;
        private System.Windows.Forms.TextBox mMax;
        private System.Windows.Forms.TextBox mInitial;
        private System.Windows.Forms.Button mOK;
        private System.Windows.Forms.Button mCancel;
    }
}
