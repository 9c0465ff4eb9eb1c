/*
 * A borderless, centred TextBox that takes one number of up to three digits, such as one part of
 * an IP address or subnet mask. Key presses are filtered before they reach the box, and once three
 * characters are present the value is clamped to 254, or to 255 when IsSubmask is set.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace WT160Manager
{
    public class NumberPad : TextBox
    {
        public static readonly DependencyProperty IsSubmaskProperty =
            DependencyProperty.Register("IsSubmask", typeof(bool), typeof(NumberPad),
            new UIPropertyMetadata(false));

        public bool IsSubmask
        {
            get { return (bool)GetValue(IsSubmaskProperty); }
            set { SetValue(IsSubmaskProperty, value); }
        }

        /// <summary>
        /// Input 3 numbers
        /// </summary>
        private const int InputLength = 3;

        public NumberPad()
        {
            this.MaxLength = InputLength;
            this.BorderThickness = new Thickness(0);
            this.HorizontalContentAlignment = HorizontalAlignment.Center;
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Digit keys from the top row or number pad and Backspace/Delete pass through; any
            // other key except Tab and Enter is swallowed by marking it handled.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
            }
            else if (e.Key == Key.Back || e.Key == Key.Delete)
            {
            }
            else if (e.Key == Key.Tab || e.Key == Key.Enter)
            {
                // Leaving with Tab or Enter on an empty box fills in 0 so the part is never blank.
                if (this.Text.Length == 0)
                {
                    this.Text = "0";
                }               
            }    
            else
            {
                e.Handled = true;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!e.Handled)
            {
                // Only full three-character input is checked, e.g. "300" becomes "254", or "255"
                // with IsSubmask; setting Text re-enters this method, but the clamped text is in
                // range so it stops there.
                if (this.Text.Length == 3)
                {
                    int value;
                    try
                    {
                    value = Int32.Parse(this.Text);
                    if (!IsSubmask)
                    {
                        if (value > 254)
                        {
                            this.Text = "254";
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        if (value > 255)
                        {
                            this.Text = "255";
                            e.Handled = true;
                        }
                    }
                    }
                    catch
                    {
                        // Text that does not parse resets to 0.
                        this.Text = "0";
                        e.Handled = true;
                    }
                    // Puts the caret at the end after a clamp or a plain three-digit entry.
                    SelectionStart = 3;
                }
            }

            base.OnTextChanged(e);
        }
    }
}
