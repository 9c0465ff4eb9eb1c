using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// A converter that takes a bool where true is running and false is stopped and returns a image style
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Style))]
    public class RunningStatusToImageStyleConverter : IValueConverter
    {
        /// <summary>
        /// Convert from bool to image style
        /// </summary>
        /// <param name="value">boolean of display running status</param>
        /// <param name="targetType">param not used</param>
        /// <param name="parameter">param not used</param>
        /// <param name="culture">param not used</param>
        /// <returns>Start button image style</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast requires a bool. A null or non-bool binding value throws here.
            bool isStarted = (bool)value;
            //  Return the stop or start image depending on running status
            if (!isStarted)
            {
                // A stopped display shows the start image, so the button always offers the
                // opposite of the current state.
                return WLANTesterTheme.GetStyle("StartStyle");
            }
            else
            {
                return WLANTesterTheme.GetStyle("StopStyle");
            }
        }

        /// <summary>
        /// Only used in two way bindings, throws a NotSupportedException if called.
        /// </summary>
        /// <param name="value">Not used</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Not used</param>
        /// <returns>Throws a NotSupportedException always</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bind one way only, because writing a value back always throws.
            throw new NotSupportedException();
        }
    }
}
