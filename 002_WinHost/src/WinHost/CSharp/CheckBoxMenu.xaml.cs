using System.Windows;

namespace WinHost.CSharp
{
    public class CheckBoxMenu : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
    {
        internal ELRORIAMenuItemBase m_TopLevelItem;
        internal System.Windows.Controls.CheckBox m_CheckBox;

        public CheckBoxMenu()
        {
            InitializeComponent();
        }

        public System.Windows.Controls.MenuItem TopLevelMenuItem
        {
            get
            {
                return m_TopLevelItem;
            }
        }

        public string CheckBoxToolTip
        {
            get
            {
                return m_CheckBox.ToolTip.ToString();
            }
            set
            {
                m_CheckBox.ToolTip = value;
            }
        }

        public System.Windows.Controls.CheckBox SelectCheckBox
        {
            get
            {
                return m_CheckBox;
            }
        }

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocator = new System.Uri("/calrera;component/checkboxmenu.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.m_TopLevelItem = ((WinHost.CSharp.ELRORIAMenuItemBase)(target));
                return;
            case 2:
                this.m_CheckBox = ((System.Windows.Controls.CheckBox)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
