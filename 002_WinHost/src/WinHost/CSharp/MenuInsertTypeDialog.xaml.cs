using System;
using System.Windows;

namespace WinHost.CSharp
{
    /// <summary>
    /// Interaction logic for MenuInsertTypeDlg.xaml
    /// </summary>
    public class MenuInsertTypeDialog : Window, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.GroupBox m_grpType;
        internal System.Windows.Controls.RadioButton m_rbCommand;
        internal System.Windows.Controls.RadioButton m_rbSubMenu;
        internal System.Windows.Controls.RadioButton m_rbSeparator;
        internal System.Windows.Controls.Button m_btnOK;
        internal System.Windows.Controls.Button m_btnCancel;

        public MenuInsertTypeDialog(bool isToolBar)
        {
            InitializeComponent();
            if (isToolBar)
            {
                m_rbSubMenu.Visibility = Visibility.Collapsed;
            }
            m_btnOK.Click += OkButtonClick;
        }
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #region Public Properties
        public bool CommandSelected 
        {   get
            {
                if (m_rbCommand.IsChecked != null)
                {
                    return (bool)m_rbCommand.IsChecked;
                }
                return false;
            }
        }
        public bool SubmenuSelected 
        {   get
            {
                if (m_rbSubMenu.IsChecked != null)
                {
                    return (bool)m_rbSubMenu.IsChecked;
                }
                return false;
            }
        }
        public bool SeparatorSelected 
        { 
            get
            {
                if (m_rbSeparator.IsChecked != null)
                {
                    return (bool)m_rbSeparator.IsChecked;
                }
                return false;
            }
        }
        public String DialogTitle    {set {Title = value;}}
        public String TypeGroupText  {set {m_grpType.Header = value;}}
        public String CommandLabel   {set {m_rbCommand.Content = value;}}
        public String SubmenuLabel   {set {m_rbSubMenu.Content = value;}}
        public String SeparatorLabel {set {m_rbSeparator.Content = value;}}
        public String OKButtonText {set {m_btnOK.Content = value;}}
        public String CancelButtonText {set {m_btnCancel.Content = value;}}
        #endregion Public Properties

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/calrera;component/menuinserttypedlg.xaml", System.UriKind.Relative);
            
            Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.m_grpType = ((System.Windows.Controls.GroupBox)(target));
                return;
            case 2:
                this.m_rbCommand = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 3:
                this.m_rbSubMenu = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 4:
                this.m_rbSeparator = ((System.Windows.Controls.RadioButton)(target));
                return;
            case 5:
                this.m_btnOK = ((System.Windows.Controls.Button)(target));
                return;
            case 6:
                this.m_btnCancel = ((System.Windows.Controls.Button)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
