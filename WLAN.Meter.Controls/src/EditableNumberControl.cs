/*
 * A TextBox that takes no typed text. A digit key, a minus key when negatives are allowed, or a
 * left double-click opens a NumberEditor dialog, and a confirmed result becomes Value. Value is
 * rounded to DecimalPlaces by coercion, and its change callback writes the formatted number into
 * Text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WLAN.Meter.Controls
{
	public class EditableNumberControl : TextBox
	{
		public EditableNumberControl()
		{
			Cursor = Cursors.Pen;
		}

		private void EditNumber(decimal num)
		{
			// Only a dialog result of true commits; cancel or close leaves Value untouched. The
			// dialog's text box takes this control's MaxLength.
			NumberEditor theEditor = new NumberEditor(num, AllowNegative);
			theEditor.txtValue.MaxLength = MaxLength;
			if (theEditor.ShowDialog() == true)
			{
				Value = theEditor.Value;
			}
		}

		private void EditNumber(decimal num, bool fromNegative)
		{
			// Same as the other overload, but also tells the dialog that editing started from a
			// minus key.
			NumberEditor theEditor = new NumberEditor(num, AllowNegative, fromNegative);
			theEditor.txtValue.MaxLength = MaxLength;
			if (theEditor.ShowDialog() == true)
			{
				Value = theEditor.Value;
			}
		}

		public bool AllowNegative
		{
			get { return (bool)GetValue(AllowNegativeProperty); }
			set { SetValue(AllowNegativeProperty, value); }
		}

		public static readonly DependencyProperty AllowNegativeProperty =
			DependencyProperty.Register("AllowNegative", typeof(bool), typeof(EditableNumberControl), new UIPropertyMetadata(false));

		public int DecimalPlaces
		{
			get
			{
				return (int)GetValue(DecimalPlacesProperty);
			}
			set
			{
				SetValue(DecimalPlacesProperty, value);
			}
		}

		public static readonly DependencyProperty DecimalPlacesProperty =
			DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(EditableNumberControl), new UIPropertyMetadata(0, OnDecimalPlacesChanged, CoerceDecimalPlaces));

		private static void OnDecimalPlacesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
		}

		/// <summary>
		/// Negative counts are clamped to 0, so DecimalPlaces is never below zero.
		/// </summary>
		private static object CoerceDecimalPlaces(DependencyObject element, object value)
		{
			int nValue = (int)value;
			if (nValue < 0) nValue = 0;
			return nValue;
		}

		public decimal Value
		{
			get
			{
				return (decimal)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(decimal), typeof(EditableNumberControl), new UIPropertyMetadata(DefaultValue, OnValueChanged, CoerceValue));

		private const decimal DefaultValue = 0;

		private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			EditableNumberControl theControl = (EditableNumberControl)obj;
			decimal nArg = (decimal)args.NewValue;

			//Add a Comma when the Number is Greater than 1000
			if (nArg >= 1000)
			{
				int nPlaceHolder = theControl.DecimalPlaces;
				if (0 == nPlaceHolder)
				{
					theControl.Text = nArg.ToString("0,000");
				}
				else
				{
					// The pattern gets one 0 per decimal place: with DecimalPlaces 2, 12345.6 is
					// formatted with "0,000.00" and shows as 12,345.60. Separator characters
					// follow the current culture.
					string strFormat = "0,000.";
					for (int i = 0; i < nPlaceHolder; i++)
					{
						strFormat += '0';
					}
					theControl.Text = nArg.ToString(strFormat);
				}
			}
			else
			{
				// Below 1000 the default ToString is used, so there is no grouping and no padding
				// of decimal places.
				theControl.Text = nArg.ToString();
			}
		}

		private static object CoerceValue(DependencyObject element, object value)
		{
			decimal nValue = (decimal)value;
			EditableNumberControl theControl = (EditableNumberControl)element;
			// decimal.Round defaults to rounding halves to even, so with 2 places 2.345 becomes
			// 2.34 and 2.355 becomes 2.36.
			nValue = decimal.Round(nValue, theControl.DecimalPlaces);
			return nValue;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)))
			{
				// NumPad keys sit a multiple of ten after D0 in the Key enumeration, so the
				// remainder yields the digit: NumPad3 minus D0 is 43, giving 3. The editor opens
				// seeded with that digit.
				EditNumber(((int)e.Key - (int)Key.D0) % 10);
			}
			else if (AllowNegative)
			{
				if ((e.Key == Key.OemMinus) || (e.Key == Key.Subtract))
				{
					EditNumber(0, true);
				}
			}
			// Every key except Tab is marked handled, so nothing reaches the TextBox as typed
			// input, while focus can still move on.
			if (e.Key != System.Windows.Input.Key.Tab)
			{
				e.Handled = true;
			}
		}

		protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
		{
			// Only a left double-click opens the editor, but every double-click is marked handled.
			if (e.ChangedButton == MouseButton.Left)
			{
				EditNumber(Value);
			}
			e.Handled = true;
		}
	}
}
