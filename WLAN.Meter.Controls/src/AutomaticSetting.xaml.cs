/*
 * A settings menu page titled with the automatic-setting text, and a one-way converter that maps a
 * nullable auto flag to whether manual editing is enabled. Reset hides the accept control's button
 * strip when an accept control is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// AutomaticSetting.xaml 的交互逻辑
    /// </summary>
    public partial class AutomaticSetting : BaseDeviceMenuControl
    {
        public AutomaticSetting()
        {
            InitializeComponent();
            m_title = Resource1.AutoSettingText;
        }

        public override void Reset()
        {
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.DisplayButtonStrip = false;
            }
        }
    }

    /// <summary>  
    /// Converts a nullable Boolean "auto" state to whether manual modification is enabled.
    /// </summary>  
    [ValueConversion(typeof(bool?), typeof(bool))]
    public class AutoEnableToModifyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast accepts a boxed bool or null; any other type throws
            // InvalidCastException. Only true disables editing: false and null (an indeterminate
            // check box) both return true.
            var enable = (bool?)value;

            if ((enable.HasValue && enable.Value))
            {
                return false;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
