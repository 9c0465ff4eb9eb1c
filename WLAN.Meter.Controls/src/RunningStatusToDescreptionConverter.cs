/*
 * Picks the localized label for a start/stop control from a running flag: true gives the stop text
 * and false the start text. Conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(Boolean), typeof(String))]
    public class RunningStatusToDescreptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool, or the cast throws.
            if ((bool)value)
            {
                return Resource1.StopText;
            }
            else
            {
                return Resource1.StartText;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
