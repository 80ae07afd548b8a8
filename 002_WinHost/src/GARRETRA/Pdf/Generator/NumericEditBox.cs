/*
 * A text box that keeps its text a non-negative number no greater than MaxValue, or a whole number
 * when PositiveIntOnly is set. Every change is checked against these rules. Accepted text and its
 * selection are saved. A rejected change is undone later on the dispatcher by restoring both.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace GARRETRA.Pdf.Generator
{
    public class NumericEditBox : TextBox
    {
		public NumericEditBox()
		{
			// A subclass doesn't pick up TextBox's implicit style by type, so the application's
			// TextBox style is fetched and set explicitly; FindResource throws if no such style
			// exists.
			this.Style = (Style)Application.Current.FindResource(typeof(TextBox));
			OverridesDefaultStyle = false; // So we don't blow away the user inheritance chain
			PositiveIntOnly = false;
			MaxValue = 5;
		}

		public bool PositiveIntOnly { get; set; }
		public double MaxValue { get; set; }

        private string lastGood = string.Empty;
        private int selectionLength;
        private int selectionStart;

        /// <summary>
        /// Set while fixText restores the text, so the selection changes that the restore causes
        /// don't overwrite the saved caret position.
        /// </summary>
        private bool fixingText;

        private void fixText()
        {
            fixingText = true;
            Text = lastGood;
            fixingText = false;
            SelectionStart = selectionStart;
            SelectionLength = selectionLength;
        }

        private bool invalidText()
        {
            int intData;
			if (PositiveIntOnly)
			{
				return Text.Length > 0 &&
                    ((!int.TryParse(Text, out intData)) ||
                    (intData < 0) || intData > MaxValue);
			}
			else
			{
				double doubleData;
				// Empty text and a lone "." are accepted, so typing can begin with a decimal
				// point; with MaxValue 5, typing "5.5" after "5." fails the check and reverts to
				// "5.".
				return Text.Length > 0
					   && (Text != ".")
					   && ((!Double.TryParse(Text, out doubleData)) ||
						   (doubleData < 0) || doubleData > MaxValue);
			}
        }

        /// <summary>
        /// React to text changes, reverting to the last valid text.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (invalidText())
            {
                // Queued rather than run here, so the revert happens after this text change has
                // finished processing.
                Dispatcher.BeginInvoke(
                    new Action(fixText), new object[] { });
            }
            else
            {
                lastGood = Text;
            }

            base.OnTextChanged(e);
        }

        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            if (!(invalidText() || fixingText))
            {
                selectionLength = SelectionLength;
                selectionStart = SelectionStart;
            }

            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Easy way to bind a double to the text
        /// </summary>
		public double NumberValue
		{
			get
			{
				double val;
				if (Double.TryParse(Text.Trim(), out val))
				{
					return val;
				}
				return 0.0;
			}
			set
			{
				// The assigned text goes through the same check: with MaxValue 5, assigning 7
				// gives "7.00", which is reverted. In PositiveIntOnly mode the value is written
				// with no decimals, so 3 gives "3", which passes the integer parse.
				Text = value.ToString(PositiveIntOnly ? "F0" : "F2", CultureInfo.CurrentCulture);
			}
		}
    }
}
