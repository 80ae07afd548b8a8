namespace ELRORIAProfilerGUI
{
    partial class PreferencesDlg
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesDlg));
            this.mHelp = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.mDTName = new System.Windows.Forms.TextBox();
            this.mUseFirstRows = new System.Windows.Forms.CheckBox();
            this.mRows = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mOK = new System.Windows.Forms.Button();
            this.mCancel = new System.Windows.Forms.Button();
            this.mRows_panel = new System.Windows.Forms.Panel();
            this.mHiddenRows = new System.Windows.Forms.CheckBox();
            this.mHiddenCols = new System.Windows.Forms.CheckBox();
            this.mRows_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mHelp
            // 
            resources.ApplyResources(this.mHelp, "mHelp");
            this.mHelp.Name = "mHelp";
            this.mHelp.UseVisualStyleBackColor = true;
            this.mHelp.Click += new System.EventHandler(this.mHelp_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // mDTName
            // 
            resources.ApplyResources(this.mDTName, "mDTName");
            this.mDTName.Name = "mDTName";
            // 
            // mUseFirstRows
            // 
            resources.ApplyResources(this.mUseFirstRows, "mUseFirstRows");
            this.mUseFirstRows.Name = "mUseFirstRows";
            this.mUseFirstRows.UseVisualStyleBackColor = true;
            this.mUseFirstRows.CheckedChanged += new System.EventHandler(this.mUseFirstRows_CheckedChanged);
            // 
            // mRows
            // 
            resources.ApplyResources(this.mRows, "mRows");
            this.mRows.Name = "mRows";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // mOK
            // 
            resources.ApplyResources(this.mOK, "mOK");
            this.mOK.Name = "mOK";
            this.mOK.UseVisualStyleBackColor = true;
            this.mOK.Click += new System.EventHandler(this.mOK_Click);
            // 
            // mCancel
            // 
            resources.ApplyResources(this.mCancel, "mCancel");
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Name = "mCancel";
            this.mCancel.UseVisualStyleBackColor = true;
            this.mCancel.Click += new System.EventHandler(this.mCancel_Click);
            // 
            // mRows_panel
            // 
            resources.ApplyResources(this.mRows_panel, "mRows_panel");
            this.mRows_panel.Controls.Add(this.mRows);
            this.mRows_panel.Controls.Add(this.label3);
            this.mRows_panel.Name = "mRows_panel";
            // 
            // mHiddenRows
            // 
            resources.ApplyResources(this.mHiddenRows, "mHiddenRows");
            this.mHiddenRows.Name = "mHiddenRows";
            this.mHiddenRows.UseVisualStyleBackColor = true;
            // 
            // mHiddenCols
            // 
            resources.ApplyResources(this.mHiddenCols, "mHiddenCols");
            this.mHiddenCols.Name = "mHiddenCols";
            this.mHiddenCols.UseVisualStyleBackColor = true;
            // 
            // PreferencesDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.mCancel;
            this.Controls.Add(this.mHiddenCols);
            this.Controls.Add(this.mHiddenRows);
            this.Controls.Add(this.mRows_panel);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mOK);
            this.Controls.Add(this.mUseFirstRows);
            this.Controls.Add(this.mDTName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mHelp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesDlg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.mRows_panel.ResumeLayout(false);
            this.mRows_panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button mHelp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox mDTName;
        private System.Windows.Forms.CheckBox mUseFirstRows;
        private System.Windows.Forms.TextBox mRows;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button mOK;
        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Panel mRows_panel;
        private System.Windows.Forms.CheckBox mHiddenRows;
        private System.Windows.Forms.CheckBox mHiddenCols;
    }
}
