/*
 * Converts between an int source and a decimal target for WPF bindings, clamping and truncating on
 * the way back.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(Int32), typeof(Decimal))]
    public class Int32ToDecimalConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes directly, so a value that is not a boxed int throws instead of converting.
            return System.Convert.ToDecimal((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays int.MaxValue when decimal.ToInt32 overflows: 3000000000.5 logs the exception
            // and returns 2147483647, while -2.5 returns 0 and 7.9 truncates to 7.
            int result = int.MaxValue;

            if((decimal)value < 0)
            {
                result = 0;
            }
            else
            {
                try
                {
                    result = decimal.ToInt32((decimal)value);
                }
                catch(Exception exception)
                {
                    LogProcess.WriteErrorLogging(LoggingType.Exception, exception);
                }
            }

            return result;
        }
        #endregion
    }
}
