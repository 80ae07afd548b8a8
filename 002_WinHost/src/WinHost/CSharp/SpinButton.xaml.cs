/*
 * Implements a spin control that holds no value of its own. It raises ValueChanged with a signed
 * Delta, using ClickChange for the template's repeat buttons and WheelChange for the mouse wheel.
 * The listener applies the delta.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WinHost.CSharp
{
    public class SpinButtonValueChangedEventArgs : EventArgs
    {
        public double Delta { get; set; }
    }

    public partial class SpinButton : UserControl
    {
        private RepeatButton increaseButton;
        private RepeatButton decreaseButton;

        public event EventHandler<SpinButtonValueChangedEventArgs> ValueChanged;
        public double ClickChange { get; set; } = 1.0;
        public double WheelChange { get; set; } = 5.0;

        public SpinButton()
        {
            InitializeComponent();
        }

        static SpinButton()
        {
            // Points default style lookup at SpinButton, so a theme style keyed by this type
            // supplies the template that contains the PART_ buttons.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinButton),
                new FrameworkPropertyMetadata(typeof(SpinButton)));
        }

        public override void OnApplyTemplate()
        {
            // Handlers on the previous template's buttons are removed first, so re-templating
            // doesn't leave an old button attached or a button firing twice.
            if (increaseButton != null)
            {
                increaseButton.Click -= IncreaseButton_Click;
            }
            if (GetTemplateChild("PART_IncreaseButton") is RepeatButton repeatButton)
            {
                increaseButton = repeatButton;
                increaseButton.Click += IncreaseButton_Click;
            }
            if (decreaseButton != null)
            {
                decreaseButton.Click -= DecreaseButton_Click;
            }
            if (GetTemplateChild("PART_DecreaseButton") is RepeatButton repeatDecreaseButton)
            {
                decreaseButton = repeatDecreaseButton;
                decreaseButton.Click += DecreaseButton_Click;
            }

            base.OnApplyTemplate();
        }

        private void IncreaseButton_Click(object sender, RoutedEventArgs e)
        {
            ValueChanged?.Invoke(this, new SpinButtonValueChangedEventArgs() { Delta = ClickChange });
        }

        private void DecreaseButton_Click(object sender, RoutedEventArgs e)
        {
            ValueChanged?.Invoke(this, new SpinButtonValueChangedEventArgs() { Delta = -ClickChange });
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Marked handled so an enclosing scroller doesn't also scroll. Only the sign of
            // e.Delta counts, so 120 and 240 both give +WheelChange.
            e.Handled = true;
            ValueChanged?.Invoke(this, new SpinButtonValueChangedEventArgs() { Delta = e.Delta > 0 ? WheelChange : -WheelChange });
        }
    }

}
