/*
 * A numeric entry control whose Text property is checked against the type chosen in WLANDataType.
 * Coercion parses each new Text with that type and swaps unparsable input for the invalid-value
 * text. The change callback then restores the previous text when it sees that marker and turns
 * empty text into "0". Pressing Enter commits the inner box's text to Text, and focusing the inner
 * box selects all of it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    public partial class TextBoxWithUnitUserControl : UserControl
    {
        #region Field
        public static readonly DependencyProperty UnitStringProperty = DependencyProperty.Register("UnitString", typeof(string), typeof(TextBoxWithUnitUserControl),
                                                                                                                                                        new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Default of 10 characters; MaxLength and UnitString are only stored, with no callbacks.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(TextBoxWithUnitUserControl), new UIPropertyMetadata(10));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBoxWithUnitUserControl),new UIPropertyMetadata(string.Empty,new PropertyChangedCallback(OnTextChanged),new CoerceValueCallback(OnCoecrceValue)));

        /// <summary>
        /// Int32 by default, so a fresh control checks text as whole numbers unless set to AnyType
        /// or another type.
        /// </summary>
        public static readonly DependencyProperty WLANDataTypeProperty = DependencyProperty.Register("WLANDataType", typeof(TextDataType), typeof(TextBoxWithUnitUserControl), new UIPropertyMetadata(TextDataType.Int32));
        #endregion

        #region Dependency Property Call Back
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBoxWithUnitUserControl control = d as TextBoxWithUnitUserControl;

            // roll back
            if(control != null && control.WLANDataType != TextDataType.AnyType)
            {
                try
                {
                    if((string)e.NewValue == Resource1.InvalidValueText)
                    {
                        control.Text = (string)e.OldValue;
                    }
                    else if((string)e.NewValue == string.Empty)
                    {
                        // Empty text is let through by coercion, and this turns it into 0, which
                        // parses for every numeric type.
                        control.Text = "0";
                    }
                }
                catch
                {
                }
            }

        }

        private static object OnCoecrceValue(DependencyObject element ,object value)
        {
            TextBoxWithUnitUserControl control = element as TextBoxWithUnitUserControl;
            if(control != null)
            {
                try
                {
                    // Parse results are discarded; the calls only test the string. Float, Double
                    // and Decimal parsing use the current culture, so whether "1.5" passes depends
                    // on the thread's decimal separator.
                    switch(control.WLANDataType)
                    {
                        case TextDataType.Int32:
                            int.Parse((string)value);
                            break;
                        case TextDataType.Float:
                            float.Parse((string)value);
                            break;
                        case TextDataType.Double:
                            double.Parse((string)value);
                            break;
                        case TextDataType.Decimal:
                            decimal.Parse((string)value);
                            break;
                        default:
                            break;
                    }
                    return value;
                }
                catch
                {
                    // A failed parse of an empty string keeps it empty for the change callback;
                    // any other failure, including a null value, becomes the invalid-value text,
                    // so "12a" under Int32 turns into the marker.
                    if((string)value == string.Empty)
                    {
                        return value;
                    }
                    else
                    {
                        return Resource1.InvalidValueText;
                    }
                }
            }
            else
            {
                return value;
            }
        }
        #endregion

        #region Construct &Dectruct
        public TextBoxWithUnitUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Member
        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextDataType WLANDataType
        {
            get { return (TextDataType)GetValue(WLANDataTypeProperty); }
            set { SetValue(WLANDataTypeProperty, value); }
        }
        #endregion

        #region Private

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                var box = sender as TextBox;

                // Only Enter pushes the typed text into Text, which triggers coercion; marking the
                // key handled stops it from routing further.
                Text = box.Text;
                
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting everything on focus lets new typing replace the current value rather than
        /// append to it.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }
     
        #endregion
    }
    
}
