/*
 * Text box for one address part of up to three digits. Key filtering lets through only digits,
 * Backspace, Delete, Tab and Return, and Tab or Return on an empty box writes "0". Once three
 * characters are present, the value is clamped to 254, or to 255 when IsSubmask is true, and the
 * caret moves to the end.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace WLAN.Meter.Controls
{
    public class NumberPad : TextBox
    {
        public static readonly DependencyProperty IsSubmaskProperty
            = DependencyProperty.Register("IsSubmask", typeof(bool), typeof(NumberPad),
            new UIPropertyMetadata(false));
        public bool IsSubmask
        {
            set
            {
                this.SetValue(IsSubmaskProperty, value);
            }

            get
            {
                return (bool)this.GetValue(IsSubmaskProperty);
            }
        }
  
        private const int InputLength = 3;
        public NumberPad()
        {
            // The range check in OnTextChanged fires only when this length is reached.
            this.MaxLength = InputLength;
            this.BorderThickness = new Thickness(0);
            this.HorizontalContentAlignment = HorizontalAlignment.Center;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Any other key, arrows and letters included, is marked handled and never reaches the
            // text.
            if (!((e.Key >= Key.D0 && e.Key <= Key.D9) || 
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                e.Key == Key.Back || e.Key == Key.Delete))
            {
                if (e.Key == Key.Tab || e.Key == Key.Return)
                {
                    if (Text.Length == 0)
                    {
                        this.Text = "0";
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Only a full three-character entry is checked, since two digits cannot exceed 99.
            // Example: typing "300" becomes "254", or "255" in submask mode.
            if (!e.Handled && Text.Length == InputLength)
            {
                try
                {
                    int value = int.Parse(this.Text);
                    if (!IsSubmask)
                    {
                        if (value > 254)
                        {
                            // Assigning Text re-enters OnTextChanged; "254" is within the limit,
                            // so the second pass changes nothing.
                            Text = "254";
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (value > 255)
                        {
                            Text = "255";
                            e.Handled = true;
                        }
                    }
                }
                catch
                {
                    Text = "0";
                    e.Handled = true;
                }
                // Replacing Text moves the caret, so it is put back after the last digit.
                this.SelectionStart = InputLength;
            }

            base.OnTextChanged(e);
        }
    }
}
