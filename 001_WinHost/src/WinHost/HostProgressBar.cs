using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Input;

namespace WinHost
{
    internal sealed class HostProgressBar : Window, IDisposable
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        private StackPanel m_ContentStackPanel;
        private TextBlock m_TopCaptionText;
        private TextBlock m_TopMessageText;
        private TextBlock m_TopTimerText;
        private ProgressBar m_TopProgressBar;
        private Button m_TopCancelButton;
        private TextBlock m_CaptionText;
        private TextBlock m_MessageText;
        private TextBlock m_TimerText;
        private ProgressBar m_ProgressBar;
        private Button m_CancelButton;
        private bool m_Created;
        private bool m_AllowCreate;
        private Cursor m_SavedOverrideCursor;
        private DateTime m_StartTime;
        private DateTime m_LastUpdate;
        private bool bUserClosed;
        private bool mCancelClicked;
        private bool mTopCancelClicked;
        private bool mIncludeTop;
        private bool mConfirmCancel;
        private static EventHandler mProgressDialogCLICreated;

        /// <summary>
        /// Builds the rows into m_ContentStackPanel: with includeTop, the top row (the whole
        /// process) above the main row (the current step). Each row is a caption, a message, and a
        /// line with the bar, the elapsed time and a Cancel button. The taskbar button shows the
        /// progress, and ProgressDialogCLICreated is raised once the dialog is built.
        /// </summary>
        public HostProgressBar(bool includeTop)
        {
            mIncludeTop = includeTop;
            m_StartTime = DateTime.Now;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            m_ContentStackPanel = new StackPanel();
            m_ContentStackPanel.Margin = new Thickness(10);
            if (includeTop == true)
            {
                buildRow(out m_TopCaptionText, out m_TopMessageText, out m_TopTimerText, out m_TopProgressBar, out m_TopCancelButton);
                m_TopCancelButton.Click += m_TopCancelButton_Click;
            }
            buildRow(out m_CaptionText, out m_MessageText, out m_TimerText, out m_ProgressBar, out m_CancelButton);
            m_CancelButton.Click += m_CancelButton_Click;
            m_CancelButton.MouseEnter += m_CancelButton_MouseEnter;
            m_CancelButton.MouseLeave += m_CancelButton_MouseLeave;
            Content = m_ContentStackPanel;

            TaskbarItemInfo = new TaskbarItemInfo();
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;

            EventHandler created = mProgressDialogCLICreated;
            if (created != null)
            {
                created(this, EventArgs.Empty);
            }
        }

        // Adds one row: the caption, the message, then the bar with the elapsed time and the
        // Cancel button to its right. The bar runs from 0 to 100.
        private void buildRow(out TextBlock caption, out TextBlock message, out TextBlock timer, out ProgressBar bar, out Button cancel)
        {
            caption = new TextBlock();
            caption.FontWeight = FontWeights.Bold;
            message = new TextBlock();
            message.TextWrapping = TextWrapping.Wrap;
            message.Margin = new Thickness(0, 4, 0, 4);
            bar = new ProgressBar();
            bar.Height = 18;
            bar.Maximum = 100.0;
            timer = new TextBlock();
            timer.Margin = new Thickness(8, 0, 8, 0);
            timer.VerticalAlignment = VerticalAlignment.Center;
            cancel = new Button();
            cancel.Content = "Cancel";
            cancel.MinWidth = 75;

            DockPanel line = new DockPanel();
            line.Margin = new Thickness(0, 0, 0, 10);
            DockPanel.SetDock(cancel, Dock.Right);
            DockPanel.SetDock(timer, Dock.Right);
            line.Children.Add(cancel);
            line.Children.Add(timer);
            line.Children.Add(bar);

            m_ContentStackPanel.Children.Add(caption);
            m_ContentStackPanel.Children.Add(message);
            m_ContentStackPanel.Children.Add(line);
        }

        private void updateElapsedTime()
        {
            string timerString;

            // Update the timer text with the elapsed time...
            DateTime endTime = DateTime.Now;
            // Elapsed time is measured from m_StartTime and refreshed only when a message or an
            // update arrives, not on a timer.
            TimeSpan elapsed = endTime.Subtract(m_StartTime);
            // The format grows with the elapsed time. 75 seconds shows "01:15", 1 hour 2 minutes 3
            // seconds shows "01:02:03", and 1 day 2 hours shows "01:02:00:00". Days never roll
            // into hours.
            if (elapsed.Days > 0)
            {
                timerString = String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", elapsed.Days, elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
            }
            else if (elapsed.Hours > 0)
            {
                timerString = String.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
            }
            else
            {
                timerString = String.Format("{0:D2}:{1:D2}", elapsed.Minutes, elapsed.Seconds);
            }
            m_TimerText.Text = timerString;
            if (m_TopTimerText != null)
            {
                m_TopTimerText.Text = timerString;
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// When confirmation is required, closing from the 'X' is turned into a cancel request and
        /// the window stays open. e.Cancel keeps it on screen, so the host decides when it really
        /// goes away.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (mConfirmCancel == true)
            {
                Module1.setCancel();
                Module1.cpp_cancelProcess(true);
                mTopCancelClicked = true;
                Module1.canceled(true);

                // Leaving this out would let the window close while the host is still handling the
                // cancel it was just sent.
                e.Cancel = true;

                // So we don't get a 'unreachable code'.
                GC.KeepAlive(this);
            }
            else
            {
                // Just in case
                if (TaskbarItemInfo != null)
                {
                    TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                }

                // The cursor is restored here only if the mouse left the window while over the
                // cancel button and the host still shows the hourglass. Otherwise the arrow set in
                // MouseEnter would outlast the dialog.
                if (Mouse.OverrideCursor == null && m_SavedOverrideCursor != null)
                {
                    if (Module1.isHourglassShowing() == true)
                    {
                        Mouse.OverrideCursor = m_SavedOverrideCursor;
                    }
                }

                // These handlers are detached before base closing so that nothing re-enters the
                // cursor logic during teardown.
                m_CancelButton.MouseEnter -= m_CancelButton_MouseEnter;
                m_CancelButton.MouseLeave -= m_CancelButton_MouseLeave;

                // A close that the host marks as user initiated counts as a cancel of the whole
                // process, so the top cancel flag is set along with the native cancel calls.
                if (bUserClosed == true)
                {
                    Module1.setCancel();
                    Module1.cpp_cancelProcess(true);
                    mTopCancelClicked = true;
                    Module1.canceled(true);
                }

                base.OnClosing(e);
            }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Escape sends the same native cancel sequence as the cancel button, but does not set
            // either clicked flag.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;

                Module1.setCancel();
                Module1.cpp_cancelProcess(true);
                Module1.canceled(true);
            }

            base.OnKeyDown(e);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            // The style is switched to ToolWindow only after the first render. The re-measure
            // makes the layout account for the smaller caption bar.
            if (WindowStyle != WindowStyle.ToolWindow)
            {
                WindowStyle = WindowStyle.ToolWindow;

                InvalidateMeasure();
            }
        }

        // Called when the Top Cancel button has been clicked
        protected void m_TopCancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The order is to set the cancel state, then tell the native process, then report the
            // cancellation. The same order is used on every cancel path.
            Module1.setCancel();
            Module1.cpp_cancelProcess(true);
            Module1.canceled(true);

            mTopCancelClicked = true;
        }

        // Called when the Cancel button has been clicked
        protected void m_CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Module1.setCancel();
            Module1.cpp_cancelProcess(true);
            Module1.canceled(true);

            mCancelClicked = true;
        }

        // Called when the mouse enters the cancel button
        protected void m_CancelButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Restore the normal arrow cursor
            if (Mouse.OverrideCursor != null)
            {
                // The first override cursor seen is kept. Repeated enters without a matching leave
                // do not replace the saved hourglass with null or another cursor.
                if (m_SavedOverrideCursor == null)
                {
                    m_SavedOverrideCursor = Mouse.OverrideCursor;
                }

                Mouse.OverrideCursor = null;
            }

            GC.KeepAlive(this);
        }

        // Called when the mouse leaves the cancel button
        protected void m_CancelButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restore the overridden cursor if we had overridden it mouse enter event.
            if (Mouse.OverrideCursor == null && m_SavedOverrideCursor != null)
            {
                // The saved cursor is put back only while the host still shows the hourglass. If
                // the host has already cleared it, the saved value is kept rather than bringing
                // back a busy cursor.
                if (Module1.isHourglassShowing() == true)
                {
                    Mouse.OverrideCursor = m_SavedOverrideCursor;
                    m_SavedOverrideCursor = null;
                }
            }
        }

        private void releaseManagedResources()
        {
        }

         // Public functions

        // Sets whether the user has closed the process using the 'X' at the top-right of the form
        public void setUserClosed(bool val)
        {
            bUserClosed = val;
        }

        // Sets the title of the dialog
        public void setTitle(string desc)
        {
            m_CaptionText.Text = desc;
            GC.KeepAlive(this);
        }

        // Sets the message text of the dialog
        public void setMessage(string caption)
        {
            m_MessageText.Text = caption;
            updateElapsedTime();
        }

        // Set the cancel button text
        public void setCancelText(string cancelText)
        {
            m_CancelButton.Content = cancelText;

            GC.KeepAlive(this);
        }

        // Enable and disable the cancel button
        public void enableCancel(bool enabled)
        {
            m_CancelButton.IsEnabled = enabled;

            // Clearing WS_SYSMENU removes the title bar system menu and its close button, so the
            // user cannot close from the 'X' while cancel is disabled. Setting the bit again
            // brings them back.
            unsafe
            {
                // The handle is zero until the window has been shown, so this is meant to be
                // called after the window exists.
                IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                int ws = Module1.GetWindowLongW((WindowHandle*)hwnd.ToPointer(), GWL_STYLE);
                if (enabled == true)
                {
                    ws |= WS_SYSMENU;         // Set the system menu bit
                }
                else
                {
                    ws &= ~WS_SYSMENU;        // Remove the system menu bit
                }

                Module1.SetWindowLongW((WindowHandle*)hwnd.ToPointer(), GWL_STYLE, ws);

                GC.KeepAlive(this);
            }
        }

        // Set the progress bar indeterminate state
        public void setIndeterminate(bool isIndeterminate)
        {
            m_ProgressBar.IsIndeterminate = isIndeterminate;
            GC.KeepAlive(this);
        }

        // Update the main progress bar
        public void update(double percentDone)
        {
            // The same rule as topUpdate: values outside 0..1 only refresh the timer. The taskbar
            // follows this bar unless a top row carries the whole process.
            if (percentDone >= 0.0 && percentDone <= 1.0)
            {
                m_ProgressBar.Value = m_ProgressBar.Maximum * percentDone;
                if (TaskbarItemInfo != null && mIncludeTop == false)
                {
                    TaskbarItemInfo.ProgressValue = percentDone;
                }
            }
            updateElapsedTime();
        }

        // Update the top progress bar
        public void topUpdate(double percentDone)
        {
            ProgressBar topProgressBar = m_TopProgressBar;
            // Values outside 0..1 are ignored apart from refreshing the timer. For example, 0.25
            // with Maximum 100 gives a bar value of 25 and a taskbar value of 0.25.
            if (percentDone >= 0.0 && percentDone <= 1.0)
            {
                if (topProgressBar != null)
                {
                    topProgressBar.Value = topProgressBar.Maximum * percentDone;

                    // Update taskbar icon when val changes
                    if (TaskbarItemInfo != null)
                    {
                        // The guard avoids dividing by zero when the bar's Maximum is 0, and
                        // reports no progress instead.
                        if (m_TopProgressBar.Maximum > 0.0)
                        {
                            TaskbarItemInfo.ProgressValue = m_TopProgressBar.Value / m_TopProgressBar.Maximum;
                        }
                        else
                        {
                            TaskbarItemInfo.ProgressValue = 0.0;
                        }
                    }
                }
            }
            updateElapsedTime();
        }

        // Sets the title of the top dialog
        public void setTopTitle(string desc)
        {
            TextBlock topTitle = m_TopCaptionText;
            if (topTitle != null && mIncludeTop == true)
            {
                topTitle.Text = desc;
            }
            GC.KeepAlive(this);
        }

        // Sets the message of the top dialog
        public void setTopMessage(string caption)
        {
            TextBlock topMessage = m_TopMessageText;
            if (topMessage != null && mIncludeTop == true)
            {
                topMessage.Text = caption;
            }
            updateElapsedTime();
        }

        // Set the top cancel button text
        public void setTopCancelText(string cancelText)
        {
            Button topCancelButton = m_TopCancelButton;
            if (topCancelButton != null && mIncludeTop == true)
            {
                topCancelButton.Content = cancelText;
            }

            GC.KeepAlive(this);
        }

        // Enable and disable the top cancel button
        public void enableTopCancel(bool enabled)
        {
            Button topCancelButton = m_TopCancelButton;
            // The top row's controls are touched only when the dialog was built with the top
            // level. Otherwise the call changes nothing, apart from the system menu style it
            // shares with the main cancel button.
            if (topCancelButton != null && mIncludeTop == true)
            {
                topCancelButton.IsEnabled = enabled;

                unsafe
                {
                    IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                    int ws = Module1.GetWindowLongW((WindowHandle*)hwnd.ToPointer(), GWL_STYLE);
                    if (enabled == true)
                    {
                        ws |= WS_SYSMENU;         // Set the system menu bit
                    }
                    else
                    {
                        ws &= ~WS_SYSMENU;        // Remove the system menu bit
                    }

                    Module1.SetWindowLongW((WindowHandle*)hwnd.ToPointer(), GWL_STYLE, ws);
                }
            }

            GC.KeepAlive(this);
        }

        // Set the top progress bar indeterminate state
        public void setTopIndeterminate(bool isIndeterminate)
        {
            ProgressBar topProgressBar = m_TopProgressBar;
            if (topProgressBar != null && mIncludeTop == true)
            {
                topProgressBar.IsIndeterminate = isIndeterminate;
            }
            GC.KeepAlive(this);
        }

        public void setConfirmCancel(bool confirm)
        {
            mConfirmCancel = confirm;
        }

        public bool cancelClicked()
        {
            return mCancelClicked;
        }

        public bool topCancelClicked()
        {
            return mTopCancelClicked;
        }

        // This method is used to allow a user to dismiss the ProgressDialog and we will not cancel anything at all.
        public void resetCancel()
        {
            // Clearing both flags lets the caller dismiss the dialog without later checks treating
            // it as cancelled.
            mCancelClicked = false;
            mTopCancelClicked = false;
        }

        /// <summary>
        /// The add and remove accessors are synchronized because the delegate is static and may be
        /// changed from several threads.
        /// </summary>
        public static event EventHandler ProgressDialogCLICreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mProgressDialogCLICreated = (EventHandler)Delegate.Combine(mProgressDialogCLICreated, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mProgressDialogCLICreated = (EventHandler)Delegate.Remove(mProgressDialogCLICreated, value);
            }
        }

        // Build Microsoft implementation of Dispose paradigm...
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources...
                releaseManagedResources();
            }
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
