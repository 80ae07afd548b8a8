/*
 * Turns a text box into a shortcut recorder. Key presses are intercepted before the text box acts
 * on them, turned into a gesture and stored in the KeyGesture dependency property. That property's
 * change callback writes the gesture's display name into Text, and every text change moves the
 * caret to the end. Ordinary key presses therefore replace the shown shortcut instead of editing
 * characters.
 */
using System.Windows;
using System;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;

namespace WinHost.CSharp
{
    public class AcceleratorEditBox: TextBox
    {
		#region Constructors

        /// <summary>
        /// The style is looked up by the TextBox type because an implicit style keyed on TextBox
        /// does not apply to this derived type. FindResource throws if no such resource can be
        /// found.
        /// </summary>
        public AcceleratorEditBox():this(Key.None, ModifierKeys.None)
		{
            Style = (Style)Application.Current.FindResource(typeof(TextBox));
        }

		public AcceleratorEditBox(Key key, ModifierKeys modKeys)
		{
			Style = (Style)Application.Current.FindResource(typeof(TextBox));
			KeyGesture	= new ELRORIAKeyGestureBase(key, modKeys);
        }
		#endregion

        public static readonly DependencyProperty KeyGestureProperty =
			DependencyProperty.Register("KeyGesture",
			typeof(ELRORIAKeyGestureBase), typeof(AcceleratorEditBox),
			new PropertyMetadata(OnKeyGestureChanged));

        /// <summary>
        /// Setting KeyGesture to null, as Backspace does, clears the text. Any other value shows
        /// its DisplayName, e.g. "Ctrl+Shift+K".
        /// </summary>
        private static void OnKeyGestureChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
            AcceleratorEditBox self = d as AcceleratorEditBox;
            ELRORIAKeyGestureBase newKeyGesture = e.NewValue as ELRORIAKeyGestureBase;
            if (newKeyGesture == null)
            {
                self.Text = String.Empty;
                return;
            }
            self.Text = newKeyGesture.DisplayName;
        }

        public ELRORIAKeyGestureBase KeyGesture
        {
            get
            {
                return (ELRORIAKeyGestureBase) GetValue(KeyGestureProperty);
            }
            set
            {
                SetValue(KeyGestureProperty, value);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Collapses the selection to the end so the caret never sits inside the shortcut text.
            Select(Text.Length, 0);
            base.OnTextChanged(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            // These keys return unhandled so the text box and window keep their usual behaviour,
            // such as Tab moving focus and Escape reaching a cancel button. A lone Ctrl, Alt or
            // Shift press also leaves the current gesture alone.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (new List<Key>
                {
                    Key.None, Key.Tab, Key.Escape,
                    Key.LeftAlt, Key.RightAlt,
                    Key.LeftCtrl, Key.RightCtrl,
                    Key.LeftShift, Key.RightShift,
                    Key.Print, Key.Snapshot, Key.Pause,
                    Key.LaunchApplication1, Key.LaunchApplication2,
                    Key.LaunchMail, Key.System
                }.Contains(key))
            {
                return;
            }

            // Keyboard.Modifiers reads the live modifier state, so Ctrl+Backspace skips this
            // branch and can be recorded as a shortcut.
            if (e.Key == Key.Back && Keyboard.Modifiers == ModifierKeys.None)
            {
                KeyGesture	= null;
                return;
            }

            // handled starts true, so every other key is swallowed even when nothing is stored.
            // This covers a plain Home press and a bare letter, which the gesture constructor
            // rejects.
            bool handled = true;
            ELRORIAKeyGestureBase gesture	= null;
            try
            {
                gesture = new ELRORIAKeyGestureBase(key, Keyboard.Modifiers);
            }
            catch (Exception)
            {
                // This means that certain things like stickeyfunctionkeys could produce an exception.
                // just ignore it and stay in 1 piece
            }
            if (gesture != null && gesture.Key != Key.None)
            {
                // Only function keys, or keys pressed with Ctrl or Alt, are stored; Shift+Home
                // alone is not.
                if (gesture.IsFunctionKey || gesture.HasCtrl || gesture.HasAlt)
                {
                    bool updateGesture	= true;
                    // Ctrl + Alt + Del is not a valid shortcut so don't allow it
                    if(gesture.HasCtrl && gesture.HasAlt && gesture.Key == Key.Delete)
                    {
                        updateGesture	= false;
                        handled			= false;
                    }
                    if(updateGesture == true)
                    {
                        KeyGesture	= gesture;
                    }
                }
            }

			// Prevent app from seeing keys, if we really took care of it (but not Delete), otherwise, we let app see keys
            if (handled == true)
            {
                e.Handled = true;
            }
        }
    }
}
