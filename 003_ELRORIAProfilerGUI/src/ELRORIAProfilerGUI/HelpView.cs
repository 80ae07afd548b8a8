/*
 * Wraps the designer-built help window so a caller can push an HTML string into its embedded
 * browser or reach the browser control directly.
 */
using System.Windows.Forms;

namespace ELRORIAProfilerGUI
{
    public partial class HelpView : Form
    {
        public HelpView()
        {
            InitializeComponent();
        }

        public WebBrowser Browser
        {
            get { return mHelpBrowser; }
        }
        public string HelpHtml
        {
            set
            {
                mHelpBrowser.DocumentText = value;
            }
        }
    }
}
