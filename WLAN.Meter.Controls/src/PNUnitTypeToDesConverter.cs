/*
 * Maps a PNUnitType to its localized caption from Resource1. The four known types each get their
 * own text, and any other value falls back to PNUnitNoneText. ConvertBack only throws, so bindings
 * that use this converter must be one-way.
 */
using System;
using System.Windows.Data;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    [ValueConversion(typeof(PNUnitType), typeof(string))]
    public class PNUnitTypeToDesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            PNUnitType type = (PNUnitType)value;
            // The fallback is assigned before the switch, so a value matching no case keeps the
            // "none" text.
            string r = Resource1.PNUnitNoneText;
            switch (type)
            {
                case PNUnitType.PNHeaderGap:
                    r = Resource1.PNHeaderGapText;
                    break;
                case PNUnitType.PNIFGap:
                    r = Resource1.PNIFGapText;
                    break;
                case PNUnitType.PNPGap:
                    r = Resource1.PNPGapText;
                    break;
                case PNUnitType.PNData:
                    r = Resource1.PNDataText;
                    break;
            }

            return r;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
