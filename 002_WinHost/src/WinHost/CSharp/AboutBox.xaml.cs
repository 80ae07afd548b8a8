/*
 * Fills an About window from properties that the host sets before the window loads, then handles
 * its buttons. The constructor raises the static AboutBoxCreated event and hooks Loaded. On load,
 * the service pack string is added to UserInfo, and FillDialog copies captions, version, user
 * details, the patent paragraph, Release.txt from beside the assembly and the embedded Credits.rtf
 * into the window. UserInfo feeds three places: the on-screen list, the clipboard text and the
 * support email body. Button handlers open web pages, a mailto link or the install checker through
 * the shell, and ignore the launch errors they expect.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Markup;
using System.Reflection;
using System.Collections.ObjectModel;

namespace WinHost.CSharp
{
	/// <summary>
	/// Interaction logic for AboutBox.xaml
	/// </summary>
    public partial class AboutBox : Window
    {
        //------------------------------------------------------------
        private EventHandler mCheckUpdatesHandler = null;

        //------------------------------------------------------------
        public static event EventHandler AboutBoxCreated;
        /// <summary>
        /// Raised only by the notice button; with no subscriber the click does nothing.
        /// </summary>
        public event EventHandler ShowGovtNoticeDialog;

        //------------------------------------------------------------
        public bool Customized
        {
            get; set;
        }

        //------------------------------------------------------------
        public EventHandler CheckUpdates
        {
            // If this is still null when the window loads, the update button is hidden, so the
            // click handler can call it without a null check.
            get
            {
                return mCheckUpdatesHandler;
            }
            set
            {
                mCheckUpdatesHandler = value;
            }
        }

        //------------------------------------------------------------
        public String ELRORIAWebsite
        {
            // Bound as the caption of the website button and also handed to shell execution on
            // click, so the same string is both shown and opened.
            get; set;
        }

        //------------------------------------------------------------
        public String Version
        {
            get; set;
        }

        //------------------------------------------------------------
        public String Copyright
        {
            get; set;
        }

        //------------------------------------------------------------
        public Paragraph PatentParagraph
        {
            // Added as the first block of the lower document; PatentLink only gets its click
            // handler when this is also set.
            get; set;
        }

        //------------------------------------------------------------
        public Hyperlink PatentLink
        {
            get; set;
        }

        // These end up getting put together in the
        // EmailTechSupport_Click because the body
        // of the email needs information that we don't
        // otherwise set up for the AboutBox anyway and we don't
        // want to have to analyze to see what kind
        // of system we're on, so we leave it to us
        //------------------------------------------------------------
        public String EmailTechSupport_Text
        {
            // Used only as the caption of the email button.
            get; set;
        }

        //------------------------------------------------------------
        public String TechSupportEmail
        {
            get; set;
        }

        //------------------------------------------------------------
        public String TechSupportEmail_Subject
        {
            get; set;
        }

        //------------------------------------------------------------
        public String TechSupportEmail_Body
        {
            // FillDialog appends every UserInfo line to this, each followed by a newline, before
            // the whole body is escaped into the mailto link.
            get; set;
        }

        //------------------------------------------------------------
        public String GovernmentNoticeButtonText
        {
            get; set;
        }

        //------------------------------------------------------------
        public Collection<string> UserInfo
        {
            // Must be non-null before the window loads: the Loaded handler adds to it, and
            // FillDialog and the copy button enumerate it.
            get; set;
        }

        //------------------------------------------------------------
        public String UpdateText
        {
            get; set;
        }

        //------------------------------------------------------------
        public String OkText
        {
            get; set;
        }

        //------------------------------------------------------------
        public String CopyText
        {
            get; set;
        }

        //------------------------------------------------------------
        public String SysInfoText
        {
            get; set;
        }

        //------------------------------------------------------------
        public String UnknownOSText
        {
            get; set;
        }

        //------------------------------------------------------------
        public String InstallCheckerErrorMessage
        {
            // Shown by the system info button when the checker executable is not found at click
            // time.
            get; set;
        }

        //------------------------------------------------------------
        public Uri HeaderImageSource
        {
            // Read only in Customized mode; a file that cannot be found leaves the header image
            // empty.
            get; set;
        }

        //------------------------------------------------------------
        public AboutBox()
        {
            InitializeComponent();
            Loaded += AboutBox_Loaded;
            // Raised after InitializeComponent but before Loaded, so subscribers can still set the
            // properties that FillDialog reads; the event is static, so one subscription covers
            // every AboutBox.
            AboutBoxCreated?.Invoke(this, new EventArgs());
        }

        //------------------------------------------------------------
        void AboutBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The service pack string becomes one more UserInfo line, so it also reaches the
            // copied text and the support email. Adding it on load, not in the constructor, lets
            // the host assign UserInfo first.
            if (!String.IsNullOrEmpty(System.Environment.OSVersion.ServicePack))
            {
                UserInfo.Add(Environment.OSVersion.ServicePack);
            }

            FillDialog();
        }

        //------------------------------------------------------------
        private void FillDialog()
        {
            // Captions are assigned from the text properties each time the dialog is filled, so
            // those properties must be set before the window is shown.
            okButton.Content = OkText;
            copyButton.Content = CopyText;
            emailTechSupportButton.Content = EmailTechSupport_Text;
            sysInfoButton.Content = SysInfoText;
            govtButton.Content = GovernmentNoticeButtonText;

            if (Customized)
            {
                versionTextBlock.Visibility = Visibility.Collapsed;
                copyrightTextBlock.Visibility = Visibility.Collapsed;
                updateButton.Visibility = Visibility.Collapsed;

                // NOTE: The exception handling is to protect against bogus image URIs
                if (HeaderImageSource != null)
                {
                    try
                    {
                        BitmapImage myBitmapImage = new BitmapImage(HeaderImageSource);
                        header.Source = myBitmapImage;
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }
            else
            {
                versionTextBlock.Text = Version;
                copyrightTextBlock.Text = Copyright;
                updateButton.Content = UpdateText;
            }

            // Each UserInfo entry becomes its own TextBlock and one newline-terminated line of
            // text; the stack is cleared first so it holds only this list.
            var userInfoString = new StringBuilder();
            userInfoStack.Children.Clear();
            foreach (var s in UserInfo)
            {
                userInfoString.Append(s);
                userInfoString.Append(System.Environment.NewLine);
                var tb = new TextBlock(new Run(s));
                userInfoStack.Children.Add(tb);
            }
            // Appends rather than replaces, so the body is whatever the host set, followed by the
            // user details.
            TechSupportEmail_Body += userInfoString.ToString();


            // The lower document is rebuilt in a fixed order: patent paragraph, then release
            // notes, then credits.
            thirdPartyFlowDoc.Blocks.Clear();

            if (null != PatentParagraph)
            {
                thirdPartyFlowDoc.Blocks.Add(PatentParagraph);

                if (null != PatentLink)
                {
                    // Patent_Click takes RoutedEventArgs, which RequestNavigateEventArgs derives
                    // from, so it can serve as this handler; it ignores the link's own target and
                    // opens its fixed patents page.
                    PatentLink.RequestNavigate += Patent_Click;
                }
            }

            // Directory of the executing assembly; both Release.txt and the install checker are
            // looked up here.
            string thisExeDirectory = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

            // Any failure while reading the release notes is ignored, so the dialog still opens
            // without them.
            try
            {
                var lastTextRange = new TextRange(thirdPartyFlowDoc.ContentStart, thirdPartyFlowDoc.ContentEnd);

                if (thisExeDirectory != null)
                {
                    var releaseFilename = Path.Combine(thisExeDirectory, "Release.txt");
                    if (releaseFilename != null && File.Exists(releaseFilename))
                    {
                        using (StreamReader sr = File.OpenText(releaseFilename))
                        {
                            var p = new Paragraph();
                            // The whole file goes into one paragraph as a single run of plain
                            // text.
                            p.Inlines.Add(sr.ReadToEnd());
                            thirdPartyFlowDoc.Blocks.Add(p);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // An empty range at the very end of the document, so the loaded RTF lands after the
            // release notes instead of replacing them.
            var newTextRange = new TextRange(thirdPartyFlowDoc.ContentEnd, thirdPartyFlowDoc.ContentEnd);
            // Don't forget to include the assembly name here in case of shared components
            using (var rtfStream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/calrera;Component/Credits.rtf", UriKind.Absolute)).Stream)
            {
                // The Credits.rtf resource must exist in the named assembly; nothing here catches
                // a failure to get or load it.
                newTextRange.Load(rtfStream, DataFormats.Rtf);
            }

            // Hyperlinks inside the loaded RTF get CreditLink_Click, so clicking one opens its
            // target through the shell.
            HookLinkEvents(newTextRange);
            // The system info button stays only when the checker sits next to the assembly; it is
            // disabled and collapsed, so it neither shows nor takes clicks.
            if (!File.Exists(Path.Combine(thisExeDirectory, "ELRORIAInstallChecker.exe")))
            {
                sysInfoButton.IsEnabled = false;
                sysInfoButton.Visibility = Visibility.Collapsed;
            }

            if (CheckUpdates == null)
            {
                updateButton.IsEnabled = false;
                updateButton.Visibility = Visibility.Collapsed;
            }

            Utilities.CheckSnapToDefaultButton(this, okButton);
        }

        //------------------------------------------------------------
        private void HookLinkEvents(TextRange textRange)
        {
            // Steps through every context boundary of the range. A pointer just before an element
            // end whose parent is a Hyperlink marks one closing tag, so each link gets the handler
            // exactly once. The loop stops after the range end or when no further position exists.
            TextPointer navigator = textRange.Start;
            while (navigator != null && navigator.CompareTo(textRange.End) <= 0)
            {
                TextPointerContext type = navigator.GetPointerContext(LogicalDirection.Forward);
                if (type == TextPointerContext.ElementEnd && navigator.Parent is Hyperlink)
                {
                    (navigator.Parent as Hyperlink).RequestNavigate += CreditLink_Click;
                }

                navigator = navigator.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

        //------------------------------------------------------------
        void CreditLink_Click(object sender, System.Windows.Navigation.RequestNavigateEventArgs args)
        {
            try
            {
                // Opens the link's URI with shell execution, which passes it to the default handler
                // for its scheme.
                Process.Start(new ProcessStartInfo { FileName = args.Uri.ToString(), UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception) { }
            catch (ObjectDisposedException) { }
            catch (FileNotFoundException) { }
        }

        //------------------------------------------------------------
        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        //------------------------------------------------------------
        private void UrlButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The website string is run through the shell. The three caught exception types
                // are ignored, so a target that cannot be opened leaves the dialog open with no
                // message.
                Process.Start(new ProcessStartInfo { FileName = ELRORIAWebsite, UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (ObjectDisposedException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (FileNotFoundException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
        }

        //------------------------------------------------------------
        private void UpdateButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Passes this AboutBox as the sender.
            CheckUpdates(this, new EventArgs());
        }

        //------------------------------------------------------------
        private void GovtNotice_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ShowGovtNoticeDialog?.Invoke(this, new EventArgs());
        }

        //------------------------------------------------------------
        private void Patent_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Always the same fixed page, whatever link raised the event.
                Process.Start(new ProcessStartInfo { FileName = @"https://www.vendor.example/patents", UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (ObjectDisposedException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (FileNotFoundException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
        }

        //------------------------------------------------------------
        private void EmailTechSupport_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                ProcessStartInfo sInfo = new ProcessStartInfo();
                // Subject and body are percent-escaped so spaces, ampersands and newlines survive
                // in the URI, for example "A&B" becomes "A%26B"; the address is inserted as given.
                sInfo.FileName = "mailto:" + TechSupportEmail + "?subject=" + Uri.EscapeDataString(TechSupportEmail_Subject) + "&body=" + Uri.EscapeDataString(TechSupportEmail_Body);
                sInfo.UseShellExecute = true;
                Process.Start(sInfo);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (ObjectDisposedException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
            catch (FileNotFoundException)
            {
                // these are thrown when you can't find the URL given to Process.Start
            }
        }

        //------------------------------------------------------------
        private void CopyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Cleared first, so if SetText fails the clipboard is left empty rather than
                // holding older content.
                Clipboard.Clear();
                var temptext = new StringBuilder();
                // The text is the version followed by each UserInfo line; a version and two
                // entries give three lines.
                temptext.AppendLine(Version);
                foreach (var s in UserInfo)
                {
                    temptext.AppendLine(s);
                }
                Clipboard.SetText(temptext.ToString());
            }
            catch (ArgumentOutOfRangeException)
            {
                //thrown when the Clipboard userdata size exceeds 128 kb;
            }
            catch (ArgumentNullException)
            {
                // Clipboard.SetText was passed a null or empty string
            }
            catch (COMException)
            {
                // If the Windows OleSetClipboard function fails.
            }
        }

        //------------------------------------------------------------
        private void SysInfoButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Existence is checked again at click time, because the file may have been removed
                // after FillDialog ran.
                var InstallCheckerPath = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, "ELRORIAInstallChecker.exe");
                if (File.Exists(InstallCheckerPath))
                {
                    // Starts the checker directly by its path, without a ProcessStartInfo.
                    Process.Start(InstallCheckerPath);
                }
                else
                {
                    MessageBox.Show(InstallCheckerErrorMessage);
                }
            }
            catch (ArgumentNullException)
            {
                // If Process is invalid; should not happen
            }
            catch (System.Security.SecurityException)
            {
                // If there was an error concerning a component object model (COM) security setting when retrieving the associated file name for the resource. 
            }
            catch (ArgumentException)
            {
                // If the operation was not successful because the file was shorter than 4 bytes.
            }
            catch (UnauthorizedAccessException)
            {
                // If the caller does not have the required permissions to read the executable file associated with the resource.
            }
            catch (NotSupportedException)
            {
                // If the OS was a 64-bit file and ELRORIA is a 32-bit process but WOW64 is not enabled on the OS.
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // If the checker could not be started, for example when elevation is declined.
            }
        }
    }
}
