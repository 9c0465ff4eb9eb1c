/*
 * Colors a status shape from a running flag: lime when true, gray when false. If the converter
 * parameter is a shape, its tooltip is also set to the localized running or idle text as a side
 * effect. Conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Shapes;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(Boolean), typeof(System.Windows.Media.Brush))]
    public class RunningStatusToIndicatorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Shape targetShape;
            bool running = (bool)value;
            // Any other parameter, including null, is ignored, and only the brush is returned.
            targetShape = parameter as Shape;
            if (targetShape != null)
            {
                targetShape.ToolTip = running ? Resource1.RunningText : Resource1.IdleText;
            }

            if (running == false)
            {
                return Brushes.Gray;
            }
            else
            {
                return Brushes.Lime;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
