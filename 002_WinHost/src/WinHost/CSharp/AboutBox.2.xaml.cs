/*
 * Shows an about dialog whose captions, texts, links and optional header image all come from
 * public properties that the caller fills before the window loads. On Loaded it adds the OS
 * service pack to the user info lines and calls FillDialog. FillDialog sets the captions and
 * builds a flow document from the patent paragraph, then Release.txt from the assembly folder,
 * then the embedded Credits.rtf, and attaches link handlers that open URLs through Process.Start.
 * The system info and update buttons are hidden when the checker executable is absent or no
 * CheckUpdates handler is set. The static AboutBoxCreated event fires from every constructor,
 * before the window loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Documents;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Text;
using System.Security;

namespace WinHost.CSharp
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        // define a static event (member exposed by a class)
        public static event EventHandler AboutBoxCreated;

        /// <summary>
        /// Backing field for CheckUpdates. Null hides the update button in FillDialog, and
        /// UpdateButton_Click calls it without a null check, so the button is only usable when this
        /// is set.
        /// </summary>
        private EventHandler mCheckUpdatesHandler;

        public bool Customized { get; set; }
        public EventHandler CheckUpdates {
            get
            {
                return mCheckUpdatesHandler;
            }
            set
            {
                mCheckUpdatesHandler = value;
            }
        }
        public string ELRORIAWebsite { get; set; }
        public string Version { get; set; }
        public string Copyright { get; set; }
        public Paragraph PatentParagraph { get; set; }
        public Hyperlink PatentLink { get; set; }
        public Collection<string> GovernmentNotice { get; set; }
        public string GovernmentNoticeButtonText { get; set; }
        /// <summary>
        /// Must be non-null before the window loads, because AboutBox_Loaded adds to it and both
        /// FillDialog and CopyButton_Click enumerate it.
        /// </summary>
        public Collection<string> UserInfo { get; set; }
        public string UpdateText { get; set; }
        public string OkText { get; set; }
        public string CopyText { get; set; }
        public string SysInfoText { get; set; }
        public string UnknownOSText { get; set; }
        public string InstallCheckerErrorMessage { get; set; }
        public Uri HeaderImageSource { get; set; }

        public AboutBox()
        {
            InitializeComponent();
            Loaded += AboutBox_Loaded;
            // Raised after InitializeComponent, so subscribers get an instance whose named
            // controls exist. The properties are only read on Loaded, so values a subscriber sets
            // here still take effect.
            AboutBoxCreated?.Invoke(this, new EventArgs());    // raising the event
        }

        private void AboutBox_Loaded(object sender, RoutedEventArgs e)
        {
            // A non-empty service pack string becomes one more user info line, so it appears both
            // in the dialog and in the clipboard copy.
            if (!String.IsNullOrEmpty(Environment.OSVersion.ServicePack))
            {
                UserInfo.Add(Environment.OSVersion.ServicePack);
            }

            FillDialog();
        }

        private void FillDialog()
        {
            okButton.Content = OkText;
            copyButton.Content = CopyText;
            sysInfoButton.Content = SysInfoText;
            govtButton.Content = GovernmentNoticeButtonText;

            if (Customized)
            {
                versionTextBlock.Visibility = Visibility.Hidden;
                copyrightTextBlock.Visibility = Visibility.Hidden;
                updateButton.Visibility = Visibility.Hidden;
                if (HeaderImageSource != null)
                {
                    try
                    {
                        // If the image file is missing, the FileNotFoundException is swallowed and
                        // the header keeps whatever source it already had.
                        BitmapImage bitmap = new BitmapImage(HeaderImageSource);
                        header.Source = bitmap;
                    }
                    catch (FileNotFoundException) { }
                }
            }
            else
            {
                versionTextBlock.Text = Version;
                copyrightTextBlock.Text = Copyright;
                updateButton.Content = UpdateText;
            }

            // Clearing first means a repeated FillDialog call replaces the lines instead of adding
            // a second copy.
            userInfoStack.Children.Clear();
            foreach (string line in UserInfo)
            {
                TextBlock textBlock = new TextBlock(new Run(line));
                userInfoStack.Children.Add(textBlock);
            }

            // This should be blanked out before loading the rtf, regardless of how the dialog was built
            thirdPartyFlowDoc.Blocks.Clear();

            // We print the generic patent info here
            if (PatentParagraph != null)
            {
                // The caller's Paragraph instance is added as is, and a WPF Block can belong to
                // only one document at a time.
                thirdPartyFlowDoc.Blocks.Add(PatentParagraph);
                if (PatentLink != null)
                {
                    // The patent link gets Patent_Click, which opens a fixed address and ignores
                    // the link's own target.
                    PatentLink.RequestNavigate += Patent_Click;
                }
            }

            // The directory of the running assembly is the base path for both Release.txt and the
            // install checker executable.
            string codeBase = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

            // Load the data from Release.txt located in the same dir as the exe
            try
            {
                TextRange range = new TextRange(thirdPartyFlowDoc.ContentStart,thirdPartyFlowDoc.ContentEnd);
                if (codeBase != null)
                {
                    string filename = System.IO.Path.Combine(new string[]{codeBase, "Release.txt"});
                    if (filename != null && File.Exists(filename))
                    {
                        using (StreamReader re = File.OpenText(filename))
                        {
                            Paragraph par = new Paragraph();
                            // The whole file goes in as one paragraph. Any failure to read it is
                            // swallowed by the catch below, so the dialog still opens without
                            // release notes.
                            par.Inlines.Add(re.ReadToEnd());
                            thirdPartyFlowDoc.Blocks.Add(par);
                        }
                    }
                }
            }
            // Cannot read the file.
            catch (Exception)
            {
            }

            // Append the credits text at the end of the document.
            TextRange TR = new TextRange(thirdPartyFlowDoc.ContentEnd, thirdPartyFlowDoc.ContentEnd);
            // Need to load from stream rather than letting WPF do it from a file path, since the Credits.rtf file lives
            // within calrera.dll or calrera.exe rather than a standalone file.
            using (Stream stream = Application.GetResourceStream(new Uri(@"pack://application:,,,/calrera;Component/Credits.rtf", UriKind.Absolute)).Stream)
            {
                // TR is an empty range at the end of the document, so loading the RTF into it
                // appends the credits after the patent and release text instead of replacing them.
                TR.Load(stream, DataFormats.Rtf);
            }
            // Only hyperlinks inside the appended credits range get CreditLink_Click.
            HookLinkEvents(TR);

            // Disable the sysinfo button if the install checker is missing.
            if (!File.Exists(Path.Combine(new string[]{codeBase, "ELRORIAInstallChecker.exe"})))
            {
                // The button is both disabled and hidden. SysInfoButton_Click still checks for the
                // file again when clicked.
                sysInfoButton.IsEnabled = false;
                sysInfoButton.Visibility = Visibility.Hidden;
            }

            // Disable update button if the hook is not set
            if (null == CheckUpdates)
            {
                // Hidden whenever no handler is set, because UpdateButton_Click invokes
                // CheckUpdates directly.
                updateButton.IsEnabled = false;
                updateButton.Visibility = Visibility.Hidden;
            }

            Utilities.CheckSnapToDefaultButton(this, okButton);
        }

        /// <summary>
        /// Hooks the navigation event of every hyperlink in the given text range.
        /// </summary>
        private void HookLinkEvents(TextRange textRange)
        {
            // Walks every context position from start to end of the range. A position whose next
            // symbol is an element end has that element as its Parent, so each Hyperlink is
            // matched once, at its closing tag, and receives one handler per call.
            for (TextPointer textPointer = textRange.Start; textPointer != null && textPointer.CompareTo(textRange.End) <= 0;
                   textPointer = textPointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (textPointer.GetPointerContext(LogicalDirection.Forward) ==
                            TextPointerContext.ElementEnd)
                {
                    if (textPointer.Parent is Hyperlink)
                    {
                        (textPointer.Parent as Hyperlink).RequestNavigate += CreditLink_Click;
                    }
                }
            }
        }
        /// <summary>
        /// This function handles the Credits.rtf file's (hyper)links to URLs.
        /// </summary>
        private void CreditLink_Click(Object sender, RequestNavigateEventArgs args)
        {
            try
            {
                // Opens the link target through the shell. If the target cannot be started, the
                // listed exceptions are swallowed and nothing happens.
                Process.Start(args.Uri.ToString());
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (ObjectDisposedException) { }
            catch (FileNotFoundException) { }
        }

        private void OkButton_Click(Object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UrlButton_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(ELRORIAWebsite);
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (ObjectDisposedException) { }
            catch (FileNotFoundException) { }
        }

        private void UpdateButton_Click(Object sender, RoutedEventArgs e)
        {
            // The dialog itself is passed as the sender to the caller's update handler.
            this.CheckUpdates(this, new EventArgs());
        }

        private void GovtNotice_Click(object sender, RoutedEventArgs e)
        {
            // Shows the notice lines modally, using the same OK caption as this dialog.
            GovernmentNotice govtNoticeDlg = new GovernmentNotice();
            govtNoticeDlg.OkText = this.OkText;
            govtNoticeDlg.Lines = this.GovernmentNotice;

            govtNoticeDlg.ShowDialog();
        }

        private void Patent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("https://www.vendor.example/patents");
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (ObjectDisposedException) { }
            catch (FileNotFoundException) { }
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Clipboard.Clear();
                // Builds the version followed by each user info line, one per line. For example,
                // Version "1.2" with UserInfo {"line A", "Service Pack 1"} gives "1.2\r\nline
                // A\r\nService Pack 1\r\n". A busy clipboard raises COMException, which is
                // swallowed.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Version);
                foreach (string line in UserInfo)
                {
                    sb.AppendLine(line);
                }
                Clipboard.SetText(sb.ToString());
            }
            catch (ArgumentOutOfRangeException) { }
            catch (ArgumentNullException) { }
            catch (COMException) { }
        }

        private void SysInfoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string codeBase = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

                // Check that the install checker exists before attempting to start it
                string checkerPath = Path.Combine(new string[] { codeBase, "ELRORIAInstallChecker.exe" });
                // Checked again at click time. If the file is missing now, the caller's
                // InstallCheckerErrorMessage is shown instead.
                if (File.Exists(checkerPath))
                {
                    Process.Start(checkerPath);
                }
                else
                {
                    MessageBox.Show(this.InstallCheckerErrorMessage);
                }
            }
            catch (ArgumentNullException) { }
            catch (SecurityException) { }
            catch (ArgumentException) { }
            catch (UnauthorizedAccessException) { }
            catch (NotSupportedException) { }
            catch (System.ComponentModel.Win32Exception) { }
        }
    }
}
