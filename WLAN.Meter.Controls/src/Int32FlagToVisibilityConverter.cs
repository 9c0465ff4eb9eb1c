/*
 * Turns an integer flag into a visibility for bindings: zero collapses the element and any other
 * value shows it. Conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(int), typeof(Visibility))]
    public class Int32FlagToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes the cast throw.
            int flag = (int)value;

            return (flag == 0) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
