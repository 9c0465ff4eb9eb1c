/*
 * Converts a double time into display text for a PN unit. The format depends on the UnitType of
 * the PNUnitControl passed as the converter parameter: the three gap types are rounded to one
 * decimal place, PNData uses the "n" number format, and any other case gives an empty string.
 * ConvertBack only throws.
 */
using System;
using System.Windows.Data;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(double), typeof(string))]
    public class PNTimeToDesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double time = (double)value;
            string r = string.Empty;
            PNUnitControl ctrl = parameter as PNUnitControl;
            if (ctrl != null)
            {
                switch (ctrl.UnitType)
                {
                    case PNUnitType.PNHeaderGap:
                    case PNUnitType.PNIFGap:
                    case PNUnitType.PNPGap:
                        // Decimal.Round defaults to rounding half to even, so 12.25 shows as
                        // "12.2" and 12.35 shows as "12.4".
                        r = Decimal.Round(System.Convert.ToDecimal(time), 1).ToString();
                        break;
                    case PNUnitType.PNData:
                        r = time.ToString("n");
                        break;
                }
            }

            return r;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
