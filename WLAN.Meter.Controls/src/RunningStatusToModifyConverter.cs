/*
 * Inverts a boolean for bindings, so a true running flag yields false and false yields true.
 * Conversion runs one way only and needs a boxed bool.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class RunningStatusToModifyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
