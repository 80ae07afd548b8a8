namespace ELRORIAProfilerGUI
{
    partial class HelpView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpView));
            this.mHelpBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // mHelpBrowser
            // 
            resources.ApplyResources(this.mHelpBrowser, "mHelpBrowser");
            this.mHelpBrowser.AllowNavigation = false;
            this.mHelpBrowser.AllowWebBrowserDrop = false;
            this.mHelpBrowser.Name = "mHelpBrowser";
            // 
            // HelpView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mHelpBrowser);
            this.Name = "HelpView";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser mHelpBrowser;
    }
}
