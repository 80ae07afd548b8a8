/*
 * Holds back typed text and commits it, with a Search event, only at moments chosen by
 * TextChangeDelay. With Infinite the text commits on Enter, focus loss or a search icon click;
 * with zero it commits on every change; with a positive delay it commits after a typing pause,
 * timed by a one-shot DispatcherTimer. committedText is the shared state: HasTextChange and
 * CanClear are both measured against it, and RaiseSearchEvent is the single path that updates it.
 * The OnTextChanged override does not call its base, so the TextChanged event is raised only from
 * RaiseSearchEvent. OnApplyTemplate hooks the named icon border and drop-down button, which turn
 * clicks into Search, clearing or ShowMenu.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace WinHost.CSharp
{
    /// <summary>
    /// Both parts are looked up by name with "as", so a template without one of them leaves the
    /// matching feature inert instead of failing.
    /// </summary>
    [TemplatePart(Name = "PART_SearchIconBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_SearchDropDownBorder", Type = typeof(Button))]
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Sentinel delay meaning no live filtering, and also the default of TextChangeDelay, so a
        /// new box starts in the commit-on-demand mode.
        /// </summary>
        public static readonly TimeSpan Infinite = TimeSpan.MaxValue;

        /// <summary>
        /// AllowClear affects CanClear only while live filtering, and its change callback
        /// recomputes CanClear at once.
        /// </summary>
        public static readonly DependencyProperty AllowClearProperty = DependencyProperty.Register("AllowClear",
            typeof(bool), typeof(SearchTextBox),
            new FrameworkPropertyMetadata(true, OnAllowClearChanged));

        /// <summary>
        /// CanClear is written only by SetCanClear, which runs after every text change, commit,
        /// delay change and AllowClear change.
        /// </summary>
        public static readonly DependencyPropertyKey CanClearPropertyKey =
            DependencyProperty.RegisterReadOnly("CanClear",
                typeof(bool), typeof(SearchTextBox),
                new FrameworkPropertyMetadata(false));

        static SearchTextBox()
        {
            // Points the default style key at this type, so the theme style for SearchTextBox,
            // with its named parts, replaces the plain TextBox template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox),
                new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        // HintText property backs the hint that will be displayed in the SearchTextBox when there is no content.
        private static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(string),
                typeof(SearchTextBox));

        // HintTextColor property backs the hint color that will be displayed when there is no content in the 
        // SearchTextBox along with the HintText.
        private static readonly DependencyProperty HintTextColorProperty =
            DependencyProperty.Register("HintTextColor", typeof(Brush),
                typeof(SearchTextBox));

        // HasText is a read only property that returns true if the user has entered anytext in the SearchTextBox.
        private static readonly DependencyPropertyKey HasTextPropertyKey =
            DependencyProperty.RegisterReadOnly("HasText", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata());

        private static readonly DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;

        /// <summary>
        /// Identifies the HasTextChange dependency property.
        /// </summary>
        public static readonly DependencyPropertyKey HasTextChangePropertyKey =
            DependencyProperty.RegisterReadOnly("HasTextChange", typeof(bool),
                typeof(SearchTextBox), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty HasTextChangeProperty = HasTextChangePropertyKey.DependencyProperty;


        // HasDropDown is a read only property that returns true if the drop down command button should be displayed.
        private static readonly DependencyPropertyKey HasDropDownPropertyKey =
            DependencyProperty.RegisterReadOnly("HasDropDown", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata());

        private static readonly DependencyProperty HasDropDownProperty = HasDropDownPropertyKey.DependencyProperty;

        // HasSearchIcon is a read only property that returns true if the search icon should be displayed.
        private static readonly DependencyPropertyKey HasSearchIconPropertyKey =
            DependencyProperty.RegisterReadOnly("HasSearchIcon", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata(true));

        private static readonly DependencyProperty HasSearchIconProperty = HasSearchIconPropertyKey.DependencyProperty;

        // IsMouseLeftButtonDown is a read only property that returns true when the mouse left button down event
        // on SearchIconImage.
        private static readonly DependencyPropertyKey IsMouseLeftButtonDownPropertyKey =
            DependencyProperty.RegisterReadOnly("IsMouseLeftButtonDown", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata());

        private static readonly DependencyProperty IsMouseLeftButtonDownProperty =
            IsMouseLeftButtonDownPropertyKey.DependencyProperty;

        // Timer that is used to fire the Search event.
        private DispatcherTimer textChangeTimer;
        /// <summary>
        /// Text as of the last commit or the last TextChangeDelay change. It starts null, so until
        /// either happens any Text, even an empty one, counts as a pending change.
        /// </summary>
        private string committedText;

        /// <summary>
        /// The default value never runs the change callback, so IsLiveFiltering stays false until
        /// TextChangeDelay is actually set.
        /// </summary>
        public static readonly DependencyProperty TextChangeDelayProperty =
            DependencyProperty.Register("TextChangeDelay", typeof(TimeSpan),
                typeof(SearchTextBox), new FrameworkPropertyMetadata(Infinite, OnTextChangeDelayChanged));

        // Called when the text change delay is changed.
        private static void OnTextChangeDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var searchTextBox = d as SearchTextBox;
            if (searchTextBox != null)
            {
                // Any value other than Infinite, including zero or a negative span, turns live
                // filtering on.
                searchTextBox.IsLiveFiltering = (TimeSpan)e.NewValue != Infinite;
                // Rebasing on the current Text means that switching modes leaves no pending
                // change, so HasTextChange is false right after.
                searchTextBox.committedText = searchTextBox.Text;
                searchTextBox.SetHasTextChange();
            }
        }

        /// <summary>
        /// Set only from OnTextChangeDelayChanged, so it always reflects whether the last assigned
        /// delay differs from Infinite.
        /// </summary>
        private static readonly DependencyPropertyKey IsLiveFilteringPropertyKey =
            DependencyProperty.RegisterReadOnly("IsLiveFiltering", typeof(bool),
                typeof(SearchTextBox), new PropertyMetadata());

        private static readonly DependencyProperty IsLiveFilteringProperty =
            IsLiveFilteringPropertyKey.DependencyProperty;

        // Read only property backing the SubtleUI flag that controls whether or not the search UI is displayed
        // embedded in the appropriate toolbar etc.
        private static readonly DependencyPropertyKey SubtleUIPropertyKey =
            DependencyProperty.RegisterReadOnly("SubtleUI", typeof(bool), typeof(SearchTextBox),
                new PropertyMetadata(false));

        private static readonly DependencyProperty SubtleUIProperty = SubtleUIPropertyKey.DependencyProperty;

        // Backing property for the StretchIcon flag - when this flag is true then the icon will stretch to the height of the TextBox
        // rather than having the size set on it
        private static readonly DependencyProperty StretchIconProperty =
            DependencyProperty.Register("StretchIcon", typeof(bool), typeof(SearchTextBox),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the Search routed event.
        /// </summary>
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        /// <summary>
        /// Occurs when search functionality should be performed.
        /// </summary>
        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        /// <summary>
        /// Identifies the ShowMenu routed event.
        /// </summary>
        public static readonly RoutedEvent ShowMenuEvent = EventManager.RegisterRoutedEvent("ShowMenu",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        /// <summary>
        /// Occurs when search menu should be shown.
        /// </summary>
        public event RoutedEventHandler ShowMenu
        {
            add { AddHandler(ShowMenuEvent, value); }
            remove { RemoveHandler(ShowMenuEvent, value); }
        }

        /// <summary>
        /// Identifies the EscapeOnEmpty routed event.
        /// </summary>
        public static readonly RoutedEvent EscapeOnEmptyEvent = EventManager.RegisterRoutedEvent("EscapeOnEmpty",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        /// <summary>
        /// Occurs when Text Is Empty and Escape is pressed
        /// </summary>
        public event RoutedEventHandler EscapeOnEmpty
        {
            add { AddHandler(EscapeOnEmptyEvent, value); }
            remove { RemoveHandler(EscapeOnEmptyEvent, value); }
        }

        /// <summary>
        /// Identifies the Navigate routed event.
        /// </summary>
        public static readonly RoutedEvent NavigateEvent = EventManager.RegisterRoutedEvent("Navigate",
            RoutingStrategy.Bubble, typeof(EventHandler<NavigateEventArgs>), typeof(SearchTextBox));

        /// <summary>
        /// Occurs when a navigation key is pressed in the search box.
        /// </summary>
        public event EventHandler<NavigateEventArgs> Navigate
        {
            add { AddHandler(NavigateEvent, value); }
            remove { RemoveHandler(NavigateEvent, value); }
        }

        /// <summary>
        /// Template parts from the most recent OnApplyTemplate, kept so their handlers can be
        /// removed when the template is replaced; null when the template lacks them.
        /// </summary>
        private Border iconBorder;

        private Button dropDownButton;
        private bool IsInOnTextInput;

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // A call that arrives while base.OnTextInput is still running is dropped. The finally
            // block clears the flag even if the base call throws, so later input is not blocked
            // for good.
            if (IsInOnTextInput) return;
            try
            {
                IsInOnTextInput = true;
                base.OnTextInput(e);
            }
            finally
            {
                IsInOnTextInput = false;
            }
        }

        private static void OnAllowClearChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((SearchTextBox)sender).SetCanClear();
        }

        /// <summary>
        /// Debounces typing. An existing timer is stopped and started again, which restarts its
        /// interval; otherwise the four-argument DispatcherTimer constructor creates and starts a
        /// new one. For example, with 300 ms, typing "a" and then "b" 200 ms later pushes the tick
        /// to 300 ms after "b". The interval is read only at creation, so a changed delay applies
        /// from the next timer.
        /// </summary>
        private void StartOrResetTextChangeTimer()
        {
            if (textChangeTimer != null)
            {
                textChangeTimer.Stop();
                textChangeTimer.Start();
                return;
            }
            textChangeTimer = new DispatcherTimer(TextChangeDelay,
                DispatcherPriority.Input,
                OnSearchEventDelayTimerTick,
                Dispatcher.CurrentDispatcher);
        }


        // Stops and discards any pending text change timer.
        public void StopAnyTextChangeTimer()
        {
            // Nulling the field, not just stopping it, makes IsTextChangedTimerRunning false and
            // makes the next restart build a timer with the current delay.
            if (textChangeTimer == null)
                return;
            textChangeTimer.Stop();
            textChangeTimer = null;
        }

        private void OnSearchEventDelayTimerTick(object o, EventArgs e)
        {
            // The timer is discarded before Search is raised, so a handler that edits Text starts
            // a fresh timer instead of restarting this one.
            StopAnyTextChangeTimer();
            RaiseSearchEvent();
        }

        private void SetHasTextChange()
        {
            // CanClear depends on HasTextChange, so it has to be recomputed after this value is
            // written.
            SetValue(HasTextChangePropertyKey, Text != committedText);
            SetCanClear();
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // base.OnTextChanged is not called in this method, so typing alone never raises
            // TextChanged.
            SetHasTextChange();
            // Before initialization only HasTextChange and CanClear are updated, so text set
            // during construction raises no Search and leaves HasText alone.
            if (!IsInitialized) return;
            HasText = Text.Length != 0;
            if (IsLiveFiltering)
            {
                string bound = this.GetBindingSourceValue<string>(TextProperty, null);
                // Search is raised at once when the delay is zero, or when Text already equals the
                // value GetBindingSourceValue returns for TextProperty. Otherwise a positive delay
                // restarts the debounce, and a negative delay does neither.
                if (TextChangeDelay == TimeSpan.Zero || Text == bound)
                {
                    RaiseSearchEvent();
                }
                else if (IsTextChangeDelayed)
                {
                    StartOrResetTextChangeTimer();
                }
            }
        }

        /// <summary>
        /// Removes the handlers from the parts of the previous template, so elements discarded by a
        /// new template keep no handlers into this control.
        /// </summary>
        private void UnregisterEvents()
        {
            if (iconBorder != null)
            {
                iconBorder.MouseLeftButtonDown -= IconBorder_MouseLeftButtonDown;
                iconBorder.MouseLeftButtonUp -= IconBorder_MouseLeftButtonUp;
                iconBorder.MouseLeave -= IconBorder_MouseLeave;
            }

            if (dropDownButton != null)
            {
                dropDownButton.Click -= DropDownButton_Click;
            }
        }

        private void RegisterEvents()
        {
            iconBorder = GetTemplateChild("PART_SearchIconBorder") as Border;
            if (iconBorder != null)
            {
                iconBorder.MouseLeftButtonDown += IconBorder_MouseLeftButtonDown;
                iconBorder.MouseLeftButtonUp += IconBorder_MouseLeftButtonUp;
                iconBorder.MouseLeave += IconBorder_MouseLeave;
            }

            dropDownButton = GetTemplateChild("PART_SearchDropDownBorder") as Button;
            if (dropDownButton != null)
                dropDownButton.Click += DropDownButton_Click;
        }

        public override void OnApplyTemplate()
        {
            // Unhooking has to come before base.OnApplyTemplate, which replaces the parts; the new
            // parts are then looked up and hooked.
            UnregisterEvents();

            base.OnApplyTemplate();

            RegisterEvents();
        }

        private void DropDownButton_Click(object sender, RoutedEventArgs e)
        {
            // Raises ShowMenu; TrackMenuPoint gives a point below this button for placing a menu.
            RaiseShowMenuEvent();
        }

        #region icon mouse in/out

        // Handle the mouse left button down event for SearchIconImage.
        private void IconBorder_MouseLeftButtonDown(object obj, MouseButtonEventArgs e)
        {
            // Records that the press started on the icon, so that only a press and release both on
            // the icon act.
            IsMouseLeftButtonDown = true;
        }

        // Handle the mouse left button up event for SearchIconImage.
        private void IconBorder_MouseLeftButtonUp(object obj, MouseButtonEventArgs e)
        {
            // A release with no recorded press, for example after a press elsewhere followed by a
            // drag onto the icon, is ignored.
            if (!IsMouseLeftButtonDown)
                return;
            // The pending debounce is cancelled first, so it cannot raise a second Search after
            // this click.
            bool wasTimerRunning = IsTextChangedTimerRunning;
            StopAnyTextChangeTimer();
            if (HasText)
            {
                if (IsLiveFiltering)
                {
                    if (IsTextChangeDelayed && wasTimerRunning)
                    {
                        RaiseSearchEvent();
                    }
                    else
                    {
                        ClearText();
                    }
                }
                else
                {
                    // Without live filtering, a click commits a pending edit, or clears text that
                    // is already committed. This matches CanClear, which in this mode is true
                    // exactly when Text equals committedText. Example: committed "abc" and Text
                    // "abcd": the first click searches for "abcd", the second clears.
                    if (HasTextChange)
                    {
                        RaiseSearchEvent();
                    }
                    else
                    {
                        ClearText();
                    }
                }
            }
            // The flag is reset whether or not the click did anything, including when the text is
            // empty.
            IsMouseLeftButtonDown = false;
        }

        private void ClearText()
        {
            // Setting Text runs OnTextChanged, which with a zero delay already commits and raises
            // Search. The later RaiseSearchEvent call is skipped in that case and would have
            // nothing to commit anyway.
            Text = string.Empty;
            // In delayed mode this cancels the timer that OnTextChanged may just have started, so
            // the empty text is committed now rather than after the pause.
            StopAnyTextChangeTimer();
            if (TextChangeDelay != TimeSpan.Zero)
                RaiseSearchEvent();
        }

        // Handle the mouse leave event for SearchIconImage.
        private void IconBorder_MouseLeave(object obj, MouseEventArgs e)
        {
            IsMouseLeftButtonDown = false;
        }

        #endregion icon mouse in/out

        #region Keyboard support

        /// <summary>
        /// Handles these keys at the preview stage and marks them handled, so the TextBox's own key
        /// handling skips them.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (null == e)
            {
                base.OnKeyDown(e);
                return;
            }
            // Prior and Next are the Page Up and Page Down keys.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Prior || e.Key == Key.Next)
            {
                RaiseNavigateEvent(e.Key);
                e.Handled = true;
                return;
            }
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // this branch catches Alt+Down and raises ShowMenu.
            if (e.Key == Key.System && e.SystemKey == Key.Down)
            {
                RaiseShowMenuEvent();
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (null == e)
            {
                base.OnKeyDown(e);
                return;
            }
            if (e.Key == Key.Escape)
            {
                // EscapeOnEmpty fires only for empty or whitespace-only text. The clear still runs
                // after it in every case, so whitespace is replaced and committed as empty text.
                // Example: with "ab", the first Escape clears and raises Search; the second raises
                // EscapeOnEmpty.
                if (string.IsNullOrWhiteSpace(this.Text))
                {
                    RaiseEscapeOnEmptyEvent();
                }
                ClearText();
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Enter commits only in the modes where committing is not automatic, Infinite or a
                // positive delay. With no pending change there, and always with a zero or negative
                // delay, Enter becomes a Navigate event carrying the key.
                if (IsTextChangeDelayed || !IsLiveFiltering)
                {
                    if (HasTextChange)
                    {
                        RaiseSearchEvent();
                    }
                    else
                    {
                        RaiseNavigateEvent(e.Key);
                    }
                }
                else
                {
                    RaiseNavigateEvent(e.Key);
                }
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Prior || e.Key == Key.Next)
            {
                if (e.Key == Key.Down)
                {
                    // Alt is read from the current keyboard state, so Alt+Down raises ShowMenu
                    // instead of Navigate.
                    if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                    {
                        RaiseShowMenuEvent();
                        return;
                    }
                }
                RaiseNavigateEvent(e.Key);
                return;
            }
            base.OnKeyDown(e);
        }

        #endregion Keyboard support

        #region Methods

        /// <summary>
        /// Raise the Navigate event.
        /// </summary>
        private void RaiseNavigateEvent(Key key)
        {
            if (NavigateEvent != null)
            {
                // The routed event and the pressed key go into NavigateEventArgs, so handlers
                // receive the key that caused the navigation.
                var ev = new NavigateEventArgs(NavigateEvent, key);
                RaiseEvent(ev);
            }
        }

        private void RaiseEscapeOnEmptyEvent()
        {
            if (EscapeOnEmptyEvent != null)
            {
                RaiseEvent(new RoutedEventArgs(EscapeOnEmptyEvent));
            }
        }

        private void RaiseSearchEvent()
        {
            // With no pending change nothing happens, so the timer, Enter, focus loss and the icon
            // together raise Search at most once for the same text.
            if (!HasTextChange)
                return;
            // The commit happens before any event is raised, so handlers already see HasTextChange
            // as false and CanClear updated.
            committedText = Text;
            SetHasTextChange();
            // UpdateAnyBindingSource is called for TextProperty before TextChanged and Search are
            // raised.
            this.UpdateAnyBindingSource(TextProperty);
            // The only place TextChanged is raised, with a synthesized argument that carries
            // UndoAction.None.
            base.OnTextChanged(new TextChangedEventArgs(TextBoxBase.TextChangedEvent, UndoAction.None));
            if (SearchEvent != null)
            {
                RaiseEvent(new RoutedEventArgs(SearchEvent));
            }
        }

        private void RaiseShowMenuEvent()
        {
            if (ShowMenuEvent != null)
            {
                RaiseEvent(new RoutedEventArgs(ShowMenuEvent));
            }
        }


        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets or sets the hint that will be displayed in the SearchTextBox when there is no content.
        /// </summary>
        public string HintText
        {
            get { return (string)GetValue(HintTextProperty); }
            set { SetValue(HintTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hint color that will be displayed when there is no content in the SearchTextBox 
        /// along with the HintText.
        /// </summary>
        public Brush HintTextColor
        {
            get { return (Brush)GetValue(HintTextColorProperty); }
            set { SetValue(HintTextColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow user to clear the text.
        /// </summary>
        public bool AllowClear
        {
            get { return (bool)GetValue(AllowClearProperty); }
            set { SetValue(AllowClearProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether user has entered any text in the SearchTextBox.
        /// </summary>
        public bool HasText
        {
            get { return (bool)GetValue(HasTextProperty); }
            private set { SetValue(HasTextPropertyKey, value); }
        }


        /// <summary>
        /// Gets a value indicating whether any text has been changed in the search textbox
        /// </summary>
        public bool HasTextChange => (bool)GetValue(HasTextChangeProperty);

        /// <summary>
        /// Gets a value indicating whether to show the drop down button
        /// </summary>
        public bool HasDropDown
        {
            get { return (bool)GetValue(HasDropDownProperty); }
            set { SetValue(HasDropDownPropertyKey, value); }
        }

        /// <summary>
        /// Gets a value indicating whether to  show search icon
        /// </summary>
        public bool HasSearchIcon
        {
            get { return (bool)GetValue(HasSearchIconProperty); }
            set { SetValue(HasSearchIconPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets the text change delay.The delay after which the TextChanged event will fire after
        /// after the user enters any text in the search box.
        /// </summary>
        public TimeSpan TextChangeDelay
        {
            get { return (TimeSpan)GetValue(TextChangeDelayProperty); }
            set { SetValue(TextChangeDelayProperty, value); }
        }

        /// <summary>
        /// Gets whether the search is raised while the user types.
        /// </summary>
        public bool IsLiveFiltering
        {
            get { return (bool)GetValue(IsLiveFilteringProperty); }
            private set { SetValue(IsLiveFilteringPropertyKey, value); }
        }

        /// <summary>
        /// Gets a value indicating whether interactive elements of search UI should be displayed.
        /// </summary>
        public bool SubtleUI
        {
            get { return (bool)GetValue(SubtleUIProperty); }
            set { SetValue(SubtleUIPropertyKey, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the icon stretches to the height of the TextBox
        /// </summary>
        public bool StretchIcon
        {
            get { return (bool)GetValue(StretchIconProperty); }
            set { SetValue(StretchIconProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether text change delay ( time delay after the user enters the text and before the TextChanged event is fired) is enabled or not.
        /// </summary>
        public bool IsTextChangeDelayed => TextChangeDelay != Infinite && TextChangeDelay > TimeSpan.Zero;

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // On focus loss, Infinite mode commits the pending edit, and the live modes discard it
            // by restoring committedText. The restore runs OnTextChanged with HasTextChange
            // already false, so any Search it triggers has nothing to commit.
            if (HasTextChange)
            {
                if (TextChangeDelay == Infinite)
                {
                    RaiseSearchEvent();
                }
                else
                {
                    Text = committedText;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a mouse left button down occurred on the search image.
        /// </summary>
        public bool IsMouseLeftButtonDown
        {
            get { return (bool)GetValue(IsMouseLeftButtonDownProperty); }
            private set { SetValue(IsMouseLeftButtonDownPropertyKey, value); }
        }

        public bool CanClear => (bool)GetValue(CanClearPropertyKey.DependencyProperty);

        private void SetCanClear()
        {
            // In live mode clearing needs AllowClear together with either a pending change or
            // non-empty text.
            if (IsLiveFiltering)
            {
                SetValue(CanClearPropertyKey, AllowClear && (HasTextChange || !string.IsNullOrEmpty(Text)));
            }
            else
            {
                // Without live filtering CanClear ignores AllowClear and is true exactly when
                // nothing is pending, even for empty text.
                bool canClear = (Text == committedText);
                SetValue(CanClearPropertyKey, canClear);
            }
        }

        public Point TrackMenuPoint
        {
            get
            {
                // Returns the bottom-left corner of the drop-down button's descendant bounds,
                // shifted by the button's offset within its visual parent, so the point is in that
                // parent's coordinates. Example: bounds 16x20 at the origin and offset (120,2)
                // give (120,22). It returns (0,0) when the template lacks the part.
                if (GetTemplateChild("PART_SearchDropDownBorder") is Button f)
                {
                    var b = VisualTreeHelper.GetDescendantBounds(f);
                    Vector v = VisualTreeHelper.GetOffset(f);
                    b.Offset(v);
                    return b.BottomLeft;
                }
                else
                {
                    return new Point(0, 0);
                }
            }
        }

        public bool IsTextChangedTimerRunning
        {
            // True only while a debounce is pending; the field is nulled when the timer ticks,
            // when it is stopped and when the icon is clicked.
            get { return textChangeTimer != null && textChangeTimer.IsEnabled; }
        }

        #endregion Properties
    }
}
