/*
 * Runs a modal page-setup window: its controls hold the margins, scale, paper size and
 * orientation, table-of-contents choice, six header and footer strings and the previewed page, and
 * the host reads and writes them through the public properties. Control changes become the events
 * PageSizeChangedEvent, PreviewSizeChangedEvent and PreviewChangedEvent. Most of these are
 * debounced by one-shot System.Threading.Timer instances that are reset to 150 ms on every change,
 * and the timer callbacks return to the UI thread through Dispatcher.Invoke. The host must call
 * setPreview to supply the preview canvas, then answer the events by redrawing it or by reporting
 * a page count through ScaleChangedEventArgs. OK is accepted only after the destination path has
 * been shown to be creatable.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinHost.CSharp;


namespace GARRETRA.Pdf.Generator
{
    /// <summary>
    /// Dialog window to get page setup information.
    /// </summary>
    public sealed partial class PdfPageSetup : IDisposable
    {
        /// <summary>
        /// Placeholder tokens that users may type into header and footer boxes; FixText swaps them
        /// for the page number, page count, date and window title.
        /// </summary>
        const string pageNumberSubstitute = "&pn;";
        const string pageCountSubstitute = "&pc;";
        const string dateSubstitute = "&d;";
        const string windowTitleSubstitute = "&wt;";

        /// <summary>
        /// Captured once when the dialog is built, so every page of one export shows the same date
        /// in the date placeholder.
        /// </summary>
        private readonly DateTime curDate = DateTime.Now;

        /// <summary>
        /// One-shot debounce timer shared by the preview panel and the preview area size handlers,
        /// so a burst of resizes from either source yields a single PreviewSizeChangedEvent.
        /// </summary>
        private System.Threading.Timer previewSizeChangedDelay;
        /// <summary>
        /// Set in OnClosing; timer callbacks that arrive after the window starts closing check it
        /// and raise nothing.
        /// </summary>
        private bool isClosed;

        /// <summary>
        /// Replaced in the constructor by a default in the user's Personal folder; OkButton_Click
        /// trims it before use.
        /// </summary>
        private string destFile = "";

        /// <summary>
        /// Debounce timer for PreviewChangedEvent, created lazily by UpdatePreview() and reset on
        /// each header, footer or page change.
        /// </summary>
        private System.Threading.Timer previewChangedDelay;

        /// <summary>
        /// Last page for which TextBox_TextChanged requested a preview; starting at -1 means the
        /// first valid page always triggers one.
        /// </summary>
        private int lastCurrentPage = -1;

        /// <summary>
        /// Upper bound for the arrow-key stepping in currentPage_PreviewKeyDown, kept in step with
        /// the slider maximum by MaxPreviewPage.
        /// </summary>
        private int maxPreviewPage = 1;
        
        /// <summary>Allow page preview delayed update</summary> 
        private System.Threading.Timer sizeChangedDelay;

        
        /// <summary>
        /// Initialize PdfPageSetup
        /// </summary>
        /// <param name="translatedText">List of translated text values.</param>
        /// <param name="paperSizes">Paper sizes</param>
        public PdfPageSetup(string[] translatedText, ReadOnlyCollection<PdfStandardPaperSizes> paperSizes)
        {
            // Both arguments are checked before InitializeComponent, so a null argument fails
            // before any window content is built.
            if (paperSizes == null)
            {
                throw new ArgumentNullException("paperSizes");
            }
            if (translatedText == null)
            {
                throw new ArgumentNullException("translatedText");
            }

            this.InitializeComponent();

            // Must follow InitializeComponent because it writes into the named controls; it also
            // fills the orientation combo box, which the XAML leaves empty.
            this.SetTranslatableStrings(translatedText);

            // Initialize default file path
            destFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Document.pdf");

            // Initialize default scale value
            scaleLabelValue.Content = scaleSlider.Value.ToString("F2", CultureInfo.CurrentCulture);

            // Add available paper sizes to combo box
            foreach (PdfStandardPaperSizes paper in paperSizes)
            {
                // Items are added as the objects themselves with no item template, so the combo
                // box shows each one's ToString, which is its display name.
                paperSize.Items.Add(paper);
            }
        }

        /// <summary>
        /// Set preview window panel to host in PdfPageSetup border
        /// </summary>
        /// <param name="previewPanel">Actual panel to host in the pageSetup</param>
        public void setPreview(Canvas previewPanel)
        {
            // Border has margins of 1 pixel each side
            previewPanel.Width = previewBorder.Width - 2;
            // With the default 300 x 400 border, the canvas becomes 298 x 398, leaving room for
            // the 1-pixel border on each side.
            previewPanel.Height = previewBorder.Height - 2;

            previewBorder.Child = previewPanel;
            // Resizes of the hosted canvas are debounced through the same timer as
            // ContentControl_SizeChanged.
            previewPanel.SizeChanged += this.PreviewPanel_SizeChanged;
        }

        /// <summary>
        /// Delayed update of preview size.
        /// </summary>
        private void delayedUpdatePreviewSize()
        {
            // The delegate is copied to a local before the null check so the test and the call see
            // the same subscriber list.
            EventHandler<EventArgs> handler = this.PreviewSizeChangedEvent;
            if (handler != null && !isClosed)
            {
                // Runs synchronously on the calling thread; the timer path reaches it through
                // UpdatePreviewSize, the pagination checkbox calls it directly.
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Update Preview's size in a threadsafe way.
        /// </summary>
        /// <param name="stateInfo">Unused object provided for threading</param>
        private void UpdatePreviewSize(object stateInfo)
        {
            // Timer callbacks run on a thread-pool thread, and WPF controls and event subscribers
            // expect the UI thread, so the call is marshalled there and blocks until it finishes.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.delayedUpdatePreviewSize();
            }));
        }

        /// <summary>
        /// Returns size available in preview area.
        /// </summary>
        /// <returns>Returns Size containing width and height in pixels.</returns>
        public Size getPreviewAreaSize()
        {
            // Border has margins of 1 pixel each side
            Size area = previewArea.RenderSize;
            // Inverse of setPreviewSize: a render size of 300 x 400 yields 298 x 398, and passing
            // that back gives a border that exactly fills the area.
            return new Size(area.Width - 2, area.Height - 2);
        }

        /// <summary>
        /// Set preview's size in pixels
        /// </summary>
        /// <param name="newSize">Size to set preview's image</param>
        public void setPreviewSize(Size newSize)
        {
            // Adds back the two border pixels per axis that getPreviewAreaSize removed, so the
            // Size passed in is the drawable content size.
            previewBorder.Width = newSize.Width + 2;
            previewBorder.Height = newSize.Height + 2;
        }

        /// <summary>
        /// Update our preview's margin masks to accurately reflect
        /// the drawable application and reserved areas for the
        /// rendered page.
        /// </summary>
        /// <param name="sender">Event's caller</param>
        /// <param name="e">Additional event information</param>
        private void PreviewPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The timer is created once, with no due time, and is only started by Change, so
            // creation alone never fires it.
            if (previewSizeChangedDelay == null)
            {
                previewSizeChangedDelay = new System.Threading.Timer(this.UpdatePreviewSize);
            }
            // Due time 150 ms with an infinite period makes it one-shot; each new size change
            // pushes the single callback back by another 150 ms.
            previewSizeChangedDelay.Change(150, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Set labels on the dialog with translated text.
        /// </summary>
        /// <param name="translatedText">List of translated text values.</param>
        public void SetTranslatableStrings(string[] translatedText)
        {
            if (translatedText == null)
            {
                throw new ArgumentNullException("translatedText");
            }

            // Do not attempt to set labels if the list is incomplete
            if (translatedText.Length != 39)
            {
                return;
            }

            this.marginGroupBox.Header = translatedText[1];
            this.leftLabel.Content = translatedText[2];
            this.rightLabel.Content = translatedText[3];
            this.topLabel.Content = translatedText[4];
            this.bottomLabel.Content = translatedText[5];
            this.pageScale.Header = translatedText[6];
            this.scaleLabel.Content = translatedText[7];
            this.pagesLabel.Content = translatedText[8];
            this.headerFootergroupBox.Header = translatedText[9]; // Header and Footer
            this.headerLabel.Content = translatedText[10];
            this.footerLabel.Content = translatedText[11];
            this.paperGroup.Header = translatedText[15];
            this.sizeLabel.Content = translatedText[16];
            this.orientationLabel.Content = translatedText[17];
            // Clearing and refilling means index 0 is portrait and index 1 is landscape, which the
            // Landscape and PageSize properties depend on.
            this.paperOrientation.Items.Clear();
            this.paperOrientation.Items.Add(translatedText[18]);
            this.paperOrientation.Items.Add(translatedText[19]);
            // No subscriber can exist during construction, so this selection raises no
            // PreviewSizeChangedEvent then; a later call does raise one.
            this.paperOrientation.SelectedIndex = 0;
            this.okButton.Content = translatedText[20];
            this.cancelButton.Content = translatedText[21];

            this.pageSetupDialog.Title = translatedText[22];

            this.headerVariableLabel1.Text = translatedText[23] + ": ";
            // Spaces inside each translated name and token are made non-breaking, so the wrapping
            // help text only breaks at the ", " separators between the four pairs.
            string space = "\u00A0"; // special character that is NOT for word wrapping, i.e. no-break-space
            // Entries 24 to 31 are taken as four name and token pairs; each pair is joined with no
            // separator of its own and the pairs are separated by commas.
            this.headerVariableLabel2.Text = translatedText[24].Replace(" ", space) + translatedText[25].Replace(" ", space) + ", " +
            translatedText[26].Replace(" ", space) + translatedText[27].Replace(" ", space) + ", " +
            translatedText[28].Replace(" ", space) + translatedText[29].Replace(" ", space) + ", " +
            translatedText[30].Replace(" ", space) + translatedText[31].Replace(" ", space);
            this.TableOfContentsLabel.Content = translatedText[32];
            this.TocAlways.Content = translatedText[33];
            this.TocNever.Content = translatedText[34];
            this.TocPref.Content = translatedText[35];
            this.PreviewGroup.Header = translatedText[36];
            this.PreviewPageLabel.Text = translatedText[37];
            this.paginatedOutput.Content = translatedText[38];
        }

        /// <summary>
        /// Replace substitute text in footer and header with dynamic values.
        /// </summary>
        /// <param name="text">Header or Footer text</param>
        /// <param name="currentPage">Current page number being built</param>
        /// <param name="pageCount">Total number of pages in document</param>
        /// <param name="windowTitle">Default document's window title</param>
        /// <returns>Text fixed if substitutions are available</returns>
        string FixText(string text, int currentPage, int pageCount, string windowTitle)
        {
            // Replacements run in order page number, page count, date, window title; for example
            // "Page &pn; of &pc;" with page 3 and count 10 gives "Page 3 of 10". Because the title
            // goes in last, placeholder tokens inside the title stay literal.
            return text.Replace(
                pageNumberSubstitute,
                currentPage.ToString(CultureInfo.CurrentCulture)).Replace(pageCountSubstitute,
                    pageCount.ToString(CultureInfo.CurrentCulture)).Replace(
                        dateSubstitute, curDate.ToLongDateString()).Replace(windowTitleSubstitute,
                            windowTitle);
        }

        /// <summary>
        /// Get header text for current page.
        /// </summary>
        /// <param name="currentPage">Page number this header text is for</param>
        /// <param name="pageCount">Total number of pages about to be generated</param>
        /// <param name="windowTitle">Window title that could be dynamically inserted into headers and footers.</param>
        /// <param name="whichHeader">Left, Center, or Right aligned header</param>
        /// <returns>String with placeholder variables substituted for dynamic values</returns>
        public string GetHeaderText(int currentPage, int pageCount, string windowTitle, TextAlignment whichHeader)
        {
            // Justify, or any other alignment value, has no header box and yields an empty string.
            switch (whichHeader)
            {
                case TextAlignment.Left:
                    return FixText(headerTextLeft.Text, currentPage, pageCount, windowTitle);
                case TextAlignment.Center:
                    return FixText(headerTextCenter.Text, currentPage, pageCount, windowTitle);
                case TextAlignment.Right:
                    return FixText(headerTextRight.Text, currentPage, pageCount, windowTitle);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get / Set Left Header text
        /// </summary>
        public string HeaderTextLeft
        {
            get
            {
                return headerTextLeft.Text;
            }

            set
            {
                headerTextLeft.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Center Header text
        /// </summary>
        public string HeaderTextCenter
        {
            get
            {
                return headerTextCenter.Text;
            }

            set
            {
                headerTextCenter.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Right Header text
        /// </summary>
        public string HeaderTextRight
        {
            get
            {
                return headerTextRight.Text;
            }

            set
            {
                headerTextRight.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Left Footer text
        /// </summary>
        public string FooterTextLeft
        {
            get
            {
                return footerTextLeft.Text;
            }

            set
            {
                footerTextLeft.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Center Footer text
        /// </summary>
        public string FooterTextCenter
        {
            get
            {
                return footerTextCenter.Text;
            }

            set
            {
                footerTextCenter.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Right Footer text
        /// </summary>
        public string FooterTextRight
        {
            get
            {
                return footerTextRight.Text;
            }

            set
            {
                footerTextRight.Text = value;
            }
        }

        /// <summary>
        /// Get / Set Page Orientation to landscape or portrait
        /// </summary>
        public bool Landscape
        {
            // When the orientation list was never filled, SelectedIndex is -1 and the page reads
            // as portrait.
            get
            {
                // value == true -> Landscape, false -> Portrait
                return paperOrientation.SelectedIndex == 1;
            }

            set
            {
                // Landscape is the second item int he list
                paperOrientation.SelectedIndex = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Get / Set the current Paper Size setting
        /// </summary>
        public PdfStandardPaperSizes PaperSize
        {
            // Yields null when nothing is selected, for example before the host sets a paper size.
            get
            {
                return paperSize.SelectedItem as PdfStandardPaperSizes;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The selection is made by matching dimensions through PageSize, so the selected
                // item is the first entry with the same size, not necessarily the object passed
                // in.
                this.PageSize = value.Size;
            }
        }

        /// <summary>
        /// Get / Set value for Table of Contents settings
        /// </summary>
        public PdfTableOfContents TableOfContents
        {
            // Combo index 0 is Always and 1 is Never; any other index, including -1 for no
            // selection, reads as Preferences.
            get
            {
                switch (tableOfContents.SelectedIndex)
                {
                    case 0:
                        return PdfTableOfContents.Always;
                    case 1:
                        return PdfTableOfContents.Never;
                    default:
                        return PdfTableOfContents.Preferences;
                }
            }

            // Any value other than Always or Never selects the third item, Preferences.
            set
            {
                switch (value)
                {
                    case PdfTableOfContents.Always:
                        tableOfContents.SelectedIndex = 0;
                        break;
                    case PdfTableOfContents.Never:
                        tableOfContents.SelectedIndex = 1;
                        break;
                    default:
                        tableOfContents.SelectedIndex = 2;
                        break;
                }
            }
        }

        /// <summary>
        /// Get footer text for current page.
        /// </summary>
        /// <param name="currentPage">Page number this footer text is for</param>
        /// <param name="pageCount">Total number of pages about to be generated</param>
        /// <param name="windowTitle">Window title that could be dynamically inserted into headers and footers.</param>
        /// <param name="whichHeader">Left, Center, or Right aligned header</param>
        /// <returns>String with placeholder variables substituted for dynamic values</returns>
        public string GetFooterText(int currentPage, int pageCount, string windowTitle, TextAlignment whichHeader)
        {
            // Justify, or any other alignment value, has no footer box and yields an empty string.
            switch (whichHeader)
            {
                case TextAlignment.Left:
                    return FixText(footerTextLeft.Text, currentPage, pageCount, windowTitle);
                case TextAlignment.Center:
                    return FixText(footerTextCenter.Text, currentPage, pageCount, windowTitle);
                case TextAlignment.Right:
                    return FixText(footerTextRight.Text, currentPage, pageCount, windowTitle);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Get / Set the output file destination.
        /// </summary>
        public string DestinationFile
        {
            // Stored without checks; the path is only tested when OK is pressed.
            get { return destFile; }
            set { destFile = value; }
        }

        /// <summary>
        /// Set output page count label.
        /// </summary>
        public string PageCount
        {
            // The label text is also read back by isValidPageNumber as the highest page number it
            // accepts.
            set
            {
                pageCountLabel.Content = value;
            }
        }

        /// <summary>
        /// Get / Set scaling information
        /// </summary>
        public double PageScale
        {
            // Math.Round with two decimals makes a slider value of 1.234 read as 1.23; the XAML
            // limits the slider to the range 0.1 to 2.
            get
            {
                // Restrict values returned to between 2 decimal places
                return Math.Round(scaleSlider.Value, 2);
            }

            set
            {
                // The Slider coerces values outside its Minimum and Maximum, so for example 5 is
                // stored as 2.
                scaleSlider.Value = value;
            }
        }

        /// <summary>
        /// Get / Set the width of the page's left margin.
        /// </summary>
        public double LeftMargin
        {
            get
            {
                return leftMarginSetting.NumberValue;
            }

            set
            {
                leftMarginSetting.NumberValue = value;
            }
        }

        /// <summary>
        /// Get / Set the width of the page's right margin.
        /// </summary>
        public double RightMargin
        {
            get
            {
                return rightMarginSetting.NumberValue;
            }

            set
            {
                rightMarginSetting.NumberValue = value;
            }
        }

        /// <summary>
        /// Get / Set the height of the page's top margin.
        /// </summary>
        public double TopMargin
        {
            get
            {
                return topMarginSetting.NumberValue;
            }

            set
            {
                topMarginSetting.NumberValue = value;
            }
        }

        /// <summary>
        /// Get / Set the height of the page's bottom margin.
        /// </summary>
        public double BottomMargin
        {
            get
            {
                return bottomMarginSetting.NumberValue;
            }

            set
            {
                bottomMarginSetting.NumberValue = value;
            }
        }

        /// <summary>
        /// Get / Set the width or height of the page to use. 
        /// Returned value is rotated Landscape / Portrait mode.
        /// </summary>
        public Size PageSize
        {
            // The stored paper sizes are portrait, with the smaller side as width; landscape swaps
            // them, so 612 x 792 reads as 792 x 612.
            get
            {
                // Adjust dimensions by page orientation
                if (paperOrientation.SelectedIndex == 1 && paperSize.SelectedItem != null)
                {
                    // Swap width / height for Landscape mode
                    var size = ((PdfStandardPaperSizes)paperSize.SelectedItem).Size;
                    return new Size(size.Height, size.Width);
                }

                // With no paper selected, a 1 x 1 size is returned instead of an empty size.
                return paperSize.SelectedItem != null
                           ? ((PdfStandardPaperSizes) paperSize.SelectedItem).Size
                           : new Size(1, 1);
            }

            // Items are compared in either orientation with DoubleUtil.AreClose, so 792 x 612
            // selects a 612 x 792 entry; the orientation combo is not changed, and if nothing
            // matches the selection stays as it was.
            set
            {
                foreach (object item in paperSize.Items)
                {
                    Size itemSize = ((PdfStandardPaperSizes)item).Size;
                    if ((DoubleUtil.AreClose(itemSize.Width, value.Width) && DoubleUtil.AreClose(itemSize.Height, value.Height)) ||
                            (DoubleUtil.AreClose(itemSize.Width, value.Height) && DoubleUtil.AreClose(itemSize.Height, value.Width)))
                    {
                        // Match if width : height or width : height
                        // match on either the width or the height as rotating the page is
                        // not enough of a change to determine the Paper size being selected
                        paperSize.SelectedItem = item;
                        // The first matching entry wins, so the order of the list given to the
                        // constructor decides between sizes that match.
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Event handler for scale change
        /// </summary>
        public event EventHandler<ScaleChangedEventArgs> PageSizeChangedEvent;

        /// <summary>
        /// Event handler for size change both paginated and non-paginated output
        /// </summary>
        public event EventHandler<System.EventArgs> PreviewSizeChangedEvent;

        /// <summary>
        /// Event handler for margin change
        /// </summary>
        public event EventHandler<EventArgs> PreviewChangedEvent;

        /// <summary>
        /// Cancel any delayed settings call to recalculate page settings
        /// </summary>
        /// <param name="e">Cancel close event arguments</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The flag is raised before the base call, so any timer callback queued from now on
            // sees it and raises no event.
            this.isClosed = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Callback from timer created/reset in <see cref="UpdatePreview()"/> to invoke update in user interface thread.
        /// </summary>
        private void DelayedPreviewUpdated()
        {
            // A callback already queued on the dispatcher can still run after OnClosing, so the
            // flag is checked again here on the UI thread.
            if (this.isClosed)
            {
                return;
            }

            EventHandler<System.EventArgs> handler = this.PreviewChangedEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Called from a timer callback to update the preview properties in a
        /// thread safe way back to the user interface thread.
        /// </summary>
        /// <param name="stateInfo">Unused object provided for threads</param>
        private void UpdatePreview(object stateInfo)
        {
            // Overload used as the timer callback; it runs on a thread-pool thread and passes the
            // work to the UI thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(this.DelayedPreviewUpdated));
        }

        /// <summary>
        /// Update the current page in the preview control.
        /// Allow at least 0.15 seconds to change for the mouse button repeat 
        /// to change the value.
        /// </summary>
        private void UpdatePreview()
        {
            // Typing in a header box or stepping pages resets this timer, so PreviewChangedEvent
            // fires once, 150 ms after the last change.
            if (this.previewChangedDelay == null)
            {
                this.previewChangedDelay = new System.Threading.Timer(this.UpdatePreview);
            }
            previewChangedDelay.Change(150, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Callback from timer created/reset in <see cref="UpdatePageCount()"/> to invoke update in user 
        /// interface thread.
        /// </summary>
        private void DelayedUpdate()
        {
            if (this.isClosed)
            {
                return;
            }

            // Without pagination there is no page count, so only a preview resize is requested.
            if (!this.Paginated)
            {
                this.delayedUpdatePreviewSize();
            }
            else
            {
                EventHandler<ScaleChangedEventArgs> handler = this.PageSizeChangedEvent;
                if (handler != null)
                {
                    // The event arguments start with PageCount -1; a subscriber reports the count
                    // by setting it.
                    var newEvent = new ScaleChangedEventArgs();
                    handler(this, newEvent);
                    // If no subscriber set a count, the label keeps its previous value.
                    if (newEvent.PageCount != -1)
                    {
                        // Invariant culture is used here, so the label always holds plain digits
                        // that int.TryParse in isValidPageNumber can read back.
                        this.PageCount = newEvent.PageCount.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Called from a timer callback to update the controls in a
        /// thread safe way back to the user interface thread.
        /// </summary>
        /// <param name="stateInfo">Unused object provided for threads</param>
        private void UpdatePageCount(object stateInfo)
        {
            // Timer callback for the page-count debounce; the UI thread runs DelayedUpdate and
            // this thread waits until it returns.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(this.DelayedUpdate));
        }

        /// <summary>
        /// Update the count of pages that the current settings would
        /// create as pages for output. Allow at least 0.15 seconds to change for the
        /// mouse button repeat to change the value.
        /// </summary>
        private void UpdatePageCount()
        {
            // Scale changes coalesce here into one DelayedUpdate call, 150 ms after the last
            // slider movement.
            if (this.sizeChangedDelay == null)
            {
                this.sizeChangedDelay = new System.Threading.Timer(this.UpdatePageCount);
            }
            sizeChangedDelay.Change(150, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Update the label for the value of the page scaling.
        /// </summary>
        /// <param name="sender">Event's caller.</param>
        /// <param name="e">Additional event parameters</param>
        private void ScaleSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // The check covers calls made while InitializeComponent is still applying the slider's
            // XAML values and the label field is not yet set.
            if (scaleLabelValue != null)
            {
                // Two fixed decimals, so a value of 0.5 shows as "0.50".
                scaleLabelValue.Content = scaleSlider.Value.ToString("F2", CultureInfo.InvariantCulture);
                UpdatePageCount();
            }
        }

        /// <summary>
        /// Confirm result value of True for OK.
        /// </summary>
        /// <param name="sender">Event's caller.</param>
        /// <param name="e">Additional event parameters</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The destination counts as usable only if it can be created and then removed; any of
            // the caught exception types shows the error box and leaves the dialog open.
            bool readyToSetResult = true;
            bool createFailed = false;
            try
            {
                // Verify destination available
                if (readyToSetResult)
                {
                    // The using block closes the handle before the delete that follows, which
                    // would fail while the file is still open.
                    using (FileStream fs = File.Create(destFile.Trim()))
                    {
                        if (fs == null)
                        {
                            readyToSetResult = false;
                            createFailed = true;
                        }
                    }
                }
                if (readyToSetResult)
                {
                    File.Delete(destFile.Trim());
                    // Setting DialogResult on a dialog shown with ShowDialog closes it and returns
                    // true to the caller.
                    DialogResult = true;
                }
            }
            catch (IOException)
            {
                createFailed = true;
            }
            catch (UnauthorizedAccessException)
            {
                createFailed = true;
            }
            catch (NotSupportedException)
            {
                createFailed = true;
            }
            catch (ArgumentException)
            {
                createFailed = true;
            }

            if (createFailed)
            {
                MessageBox.Show("Unable to create file: " + destFile.Trim(), "Error", MessageBoxButton.OK);
            }
        }
        
        /// <summary>
        /// Dispose of the background timers if possible.
        /// </summary>
        public void Dispose()
        {
            if (this.previewChangedDelay != null)
            {
                this.previewChangedDelay.Dispose();
                this.previewChangedDelay = null;
            }
            if (this.previewSizeChangedDelay != null)
            {
                this.previewSizeChangedDelay.Dispose();
                this.previewSizeChangedDelay = null;
            }
            // The timer is set to null after disposal, so a later UpdatePageCount call would
            // create a fresh one.
            if (this.sizeChangedDelay != null)
            {
                this.sizeChangedDelay.Dispose();
                this.sizeChangedDelay = null;
            }
        }

        /// <summary>
        /// Recalculate the page count or the preview size when a page size value changes.
        /// </summary>
        /// <param name="sender">Event's caller</param>
        /// <param name="e">Additional event parameters</param>
        private void PageSizeChanged(object sender, TextChangedEventArgs e)
        {
            // When paginated, a change alters the page count, so the debounced recount runs;
            // otherwise the preview size event is raised immediately.
            if (this.Paginated)
            {
                UpdatePageCount();
            }
            else
            {
                EventHandler<System.EventArgs> handler = this.PreviewSizeChangedEvent;
                if (handler != null && !this.isClosed)
                {
                    handler(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Calls PreviewSizeChangedEvent when paperOrientation comboBox item changes.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void PaperOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised at once, not debounced, with the selection arguments passed through as plain
            // EventArgs.
            EventHandler<EventArgs> handler = this.PreviewSizeChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Calls PreviewSizeChangedEvent when PaperSize comboBox item changes.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void PaperSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raised at once, not debounced, so the host can resize the preview for the new paper.
            EventHandler<EventArgs> handler = this.PreviewSizeChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Update page count/size when the Table of Contents control is changed.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void tableOfContents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs the update synchronously on the UI thread instead of through the 150 ms timer,
            // so the page count refreshes right away.
            DelayedUpdate();
        }

        /// <summary>
        /// When the content control is finished setting its size, update the preview
        /// size.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void ContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Shares previewSizeChangedDelay with PreviewPanel_SizeChanged, so a layout pass that
            // resizes both the area and the canvas produces one callback.
            if (previewSizeChangedDelay == null)
            {
                previewSizeChangedDelay = new System.Threading.Timer(this.UpdatePreviewSize);
            }
            previewSizeChangedDelay.Change(150, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Update the preview timer, any pending preview updating will be aborted.
        /// </summary>
        /// <param name="sender">Calling object</param> 
        /// <param name="e">Event arguments</param>
        private void headerText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // All six header and footer boxes share this handler, so every keystroke pushes the
            // single preview refresh back by 150 ms.
            this.UpdatePreview();
        }

        /// <summary>
        /// Validates textbox input:
        /// PreviewKeyDown reports back control key_down, ie the text box value has not changed yet.
        /// The return value is based on the value of the current text box with the possibly pending 
        /// character appended to the end of the text to determine if it's not a valid end character.
        /// </summary>
        /// <param name="text">the current text or the pending text</param>
        /// <returns>true if input is acceptable, false otherwise</returns>
        bool isValidPageNumber(string text)
        {
            // Stays 1 when the page count label is null or empty, so only "1" passes until a count
            // is known.
            int maxVal = 1;

            // If the pageCountLabel isn't loaded or hasn't been computed yet
            if (pageCountLabel != null && pageCountLabel.Content != null)
            {
                // Compare textbox value to current page count
                int.TryParse(pageCountLabel.Content.ToString(), out maxVal);
            }

            int val;
            // With a count of 5, "3" passes while "0", "6" and "abc" fail.
            if (int.TryParse(text, out val) && val > 0 && val <= maxVal)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get / Set value for current page number.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                // Text that is present but not numeric makes TryParse set page to 0; only empty
                // text falls back to the slider.
                int page = 1;

                // Get value in from control
                if (!String.IsNullOrEmpty(currentPageTextBox.Text))
                {
                    int.TryParse(currentPageTextBox.Text, out page);
                }
                else if (currentPageSlider != null)
                {
                    // The slider value is rounded, so 2.6 reads as page 3.
                    page = (int)Math.Round(currentPageSlider.Value);
                }
                return page;
            }

            set
            {
                // Only the text box is written here; the slider follows through the text-change
                // handling.
                currentPageTextBox.Text = value.ToString();
            }
        }

        /// <summary>
        /// If the character is non-number, we ignore it
        /// </summary>
        /// <param name="sender">the object generating this event</param>
        /// <param name="e">event details</param>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text before it reaches the box.
            TextBox box = sender as TextBox;
            string pending = box == null ? e.Text : box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, e.Text);
            e.Handled = !isValidPageNumber(pending);
        }

        /// <summary>
        /// Set value for max page number.
        /// </summary>
        public int MaxPreviewPage
        {
            set
            {
                maxPreviewPage = value;
                // The slider maximum, the page count label and the text box limit are all set from
                // one value, so slider range, typing validation and arrow stepping share one upper
                // bound.
                currentPageSlider.Maximum = maxPreviewPage;
                // Formatted with the current culture, so the label is what isValidPageNumber will
                // parse.
                this.PageCount = value.ToString();
                this.currentPageTextBox.MaxValue = value;
            }
        }

        /// <summary>
        /// If there is text in the text box, set the slider value to match the text value.
        /// </summary>
        /// <param name="sender">the object generating this event</param>
        /// <param name="e">event details</param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validate results returned from text box if its invalid, do nothing
            if (!isValidPageNumber(currentPageTextBox.Text))
            {
                // Invalid or partial text is left in the box without moving the slider or
                // refreshing the preview.
                e.Handled = false;
                return;
            }

            if (currentPageSlider != null)
            {
                // If the text box contains a valid value, update the slider position
                if (currentPageSlider.Value != this.CurrentPage)
                {
                    // Written only when different, so the slider's own ValueChanged handler, which
                    // writes back to the text, stops after one round.
                    currentPageSlider.Value = this.CurrentPage;
                }
                // Repeated text events for the same page request no further preview refresh.
                if (lastCurrentPage != this.CurrentPage)
                {
                    this.UpdatePreview();
                }
                lastCurrentPage = this.CurrentPage;
            }
        }

        /// <summary>
        /// Event handler for slider value changed event. If the slider value does
        /// not match the test box content, set the text box to the correct value.
        /// Since this could come from the text box, only do this if the new value
        /// does not match what's already there.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void currentPageSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Rounding maps a dragged value of 2.6 to page 3 before it is compared with the text.
            int page = (int)Math.Round(currentPageSlider.Value);

            // Only change the page if it's different or if the text box is empty
            if (this.CurrentPage != page || String.IsNullOrEmpty(currentPageTextBox.Text))
            {
                this.CurrentPage = page;
            }
        }

        /// <summary>
        /// Key press handler for the current page control.
        /// </summary>
        /// <param name="sender">Calling window event</param>
        /// <param name="e">Additional event parameters</param>
        private void currentPageKeyPress(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Adjust pageCurrent indicator when arrow keys are pressed
        /// instead of assigning value to keyboard shortcuts and then editing
        /// the current page slider control.
        /// </summary>
        /// <param name="sender">The object generating this event</param>
        /// <param name="e">Additional event information</param>
        private void currentPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up, PageUp and Right step one page forward, bounded by maxPreviewPage.
            if (e.Key == Key.Up || e.Key == Key.PageUp || e.Key == Key.Right)
            {
                if (CurrentPage < maxPreviewPage)
                {
                    // Reads the current page from the text box and writes the result back through
                    // the setter.
                    CurrentPage++;
                }
                // Marked handled even at the last page, so the slider never applies its own
                // keyboard step.
                e.Handled = true;
            }
            else if (e.Key == Key.Down || e.Key == Key.PageDown || e.Key == Key.Left)
            {
                // Down, PageDown and Left step one page back, never below 1.
                if (CurrentPage > 1)
                {
                    CurrentPage--;
                }
                e.Handled = true;
            }
            // Other keys cannot be handled in PreviewKeyDown event
        }

        private void currentPageTextBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Same check as TextBox_PreviewTextInput: typed text that fails isValidPageNumber is
            // discarded.
            e.Handled = !isValidPageNumber(e.Text);
        }

        /// <summary>
        /// Get / Set value for Paginated Output when Word choice is selected
        /// </summary>
        public bool Paginated { get; set; }

        /// <summary>
        /// Enable header and footer settings for paginated output.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void paginatedOutput_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is always updated, but controls are only touched once the window is
            // initialized, because this handler can run while the XAML is still being loaded.
            this.Paginated = true;
            if (this.IsInitialized)
            {
                this.headerFootergroupBox.IsEnabled = true;
                this.printOptions.IsEnabled = true;
                this.currentPageTextBox.IsEnabled = true;        
                this.pagesLabel.Visibility = Visibility.Visible;
                this.pageCountLabel.Visibility = Visibility.Visible;
                this.PreviewPageLabel.Visibility = Visibility.Visible;
                this.currentPageTextBox.Visibility = Visibility.Visible;
                this.currentPageSlider.Visibility = Visibility.Visible;
                // Called directly rather than through the timer, so the preview size updates
                // immediately after the switch.
                this.delayedUpdatePreviewSize();
            }
        }

        /// <summary>
        /// Disable header and footer settings and hide page controls for non-paginated output.
        /// </summary>
        /// <param name="sender">Calling object</param>
        /// <param name="e">Event arguments</param>
        private void paginatedOutput_Unchecked(object sender, RoutedEventArgs e)
        {
            // Records the mode first; DelayedUpdate and PageSizeChanged read this flag to choose
            // between a page recount and a preview resize.
            this.Paginated = false;
            if (this.IsInitialized)
            {
                this.headerFootergroupBox.IsEnabled = false;
                // Disables the paper options together with the header and footer box, and hides
                // the page count and page navigation controls.
                this.printOptions.IsEnabled = false;
                this.currentPageTextBox.IsEnabled = false;          
                this.pagesLabel.Visibility = Visibility.Hidden;
                this.pageCountLabel.Visibility = Visibility.Hidden;
                this.PreviewPageLabel.Visibility = Visibility.Hidden;
                this.currentPageTextBox.Visibility = Visibility.Hidden;
                this.currentPageSlider.Visibility = Visibility.Hidden;
                // Called directly so the preview switches to its non-paginated size without the
                // 150 ms delay.
                this.delayedUpdatePreviewSize();
            }
        }
    }

    /// <summary>
    /// Standard Paper Sizes and their extreme measurements in points
    /// </summary>
    [Serializable]
    public class PdfStandardPaperSizes
    {
        /// <summary>
        /// Only displayName is readonly; the name, width and height can be changed after
        /// construction.
        /// </summary>
        private string paperName;
        private readonly string displayName;
        private double height;
        private double width;

        /// <summary>
        /// Define Paper Size with name and extreme 
        /// measurements in points.
        /// </summary>
        /// <param name="paperName">Name of the paper class</param>
        /// <param name="displayName">Display name of the paper class</param>
        /// <param name="width">Maximum width in points of paper size</param>
        /// <param name="height">Maximum height in points of paper size</param>
        public PdfStandardPaperSizes(string paperName, string displayName, double width, double height)
        {
            // Values are stored as given, with no checks; the class comments describe width as the
            // smaller, portrait measurement.
            this.paperName = paperName;
            this.displayName = displayName;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Get current papersize name.
        /// </summary>
        public string PaperName
        {
            get
            {
                return paperName;
            }

            set
            {
                paperName = value;
            }
        }

        /// <summary>
        /// Get displayname representation
        /// </summary>
        /// <returns>Current object's display representation</returns>
        public override string ToString()
        {
            // The combo box shows this text, because the items are added as objects.
            return displayName;
        }

        /// <summary>
        /// Get Pagesize Width and Height as size variable.
        /// </summary>
        public Size Size
        {
            get
            {
                // Built fresh from Width and Height on each read, so later changes to either are
                // reflected.
                return new Size(Width, Height);
            }
        }

        /// <summary>
        /// Get maximum width of paper size.  The SelectedItem represents portrait 
        /// mode with the width being the smaller measurement.
        /// </summary>
        public double Width
        {
            get
            {
                return width;
            }

            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Get maximum height of paper size.  The SelectedItem represents portrait 
        /// mode with the height being the larger measurement.
        /// </summary>
        public double Height
        {
            get
            {
                return height;
            }

            set
            {
                height = value;
            }
        }
    }

    /// <summary>
    /// Class to pass output pageCount in PdfPageSetup.
    /// </summary>
    public class ScaleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// -1 marks that no subscriber has reported a count, and DelayedUpdate then leaves the page
        /// count label unchanged.
        /// </summary>
        private int pageCount = -1;

        /// <summary>
        /// Initializes a new instance of ScaleChangedEventArgs.
        /// </summary>
        public ScaleChangedEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets the pageCount value.
        /// </summary>
        public int PageCount
        {
            get
            {
                return pageCount;
            }

            set
            {
                pageCount = value;
            }
        }
    }
}
