/*
 * Draws one PN unit whose background brush follows UnitType and whose width follows Time. A Time
 * value is first coerced to be non-negative and then clamped into a width between 25 and 200. Zero
 * is the one exception and keeps a width of zero. The constructor binds txtTime to the control's
 * own Time. It passes the control as the converter parameter, so PNTimeToDesConverter can read
 * UnitType and format the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PNUnitControl.xaml 的交互逻辑
    /// </summary>
    public partial class PNUnitControl : UserControl
    {
        public const double UnitMaxWidth = 200.0;
        public const double UnitMinWidth = 25.0;

        /// <summary>
        /// The default is PNHeaderGap, and property-changed callbacks do not run for a default
        /// value, so the constructor sets the matching brush itself.
        /// </summary>
        public static readonly DependencyProperty UnitTypeProperty = DependencyProperty.Register("UnitType", typeof(PNUnitType),
             typeof(PNUnitControl), new UIPropertyMetadata(PNUnitType.PNHeaderGap, OnUnitTypeChanged));
        public PNUnitType UnitType
        {
            get { return (PNUnitType)GetValue(UnitTypeProperty); }
            set { SetValue(UnitTypeProperty, value); }
        }
        private static void OnUnitTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PNUnitControl ctrl = d as PNUnitControl;
            PNUnitType type = (PNUnitType)e.NewValue;

            Brush brush = null;
            switch (type)
            {
                case PNUnitType.PNHeaderGap:
                    brush = WLANTesterTheme.HeaderGapBrushOfPN();
                    break;
                case PNUnitType.PNIFGap:
                    brush = WLANTesterTheme.IFGapBrushOfPN();
                    break;
                case PNUnitType.PNPGap:
                    brush = WLANTesterTheme.PGapBrushOfPN();
                    break;
                case PNUnitType.PNData:
                    brush = WLANTesterTheme.DataBrushOfPN();
                    break;
            }
            // A value outside the four cases leaves brush null, which clears the background.
            ctrl.Background = brush;
        }

        public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(double),
          typeof(PNUnitControl), new UIPropertyMetadata(25.0, OnSendTimeChanged, OnCoerceTime));
        public double Time
        {
            get { return (double)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }
        private static void OnSendTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PNUnitControl ctrl = d as PNUnitControl;
            double time = (double)e.NewValue;
            // Only the width is clamped and Time keeps its value. For example, 10 gives width 25,
            // 300 gives 200, 80 stays 80, and 0 (also the result of any negative input) gives 0.
            if (time != 0.0)
            {
                if (time < UnitMinWidth)
                {
                    time = UnitMinWidth;
                }
                else if (time > UnitMaxWidth)
                {
                    time = UnitMaxWidth;
                }
            }
            ctrl.Width = time;
        }
        private static object OnCoerceTime(DependencyObject d, object newValue)
        {
            double v = (double)newValue;
            if (v < 0)
            {
                return 0.0;
            }
            return v;
        }

        public PNUnitControl()
        {
            InitializeComponent();

            // The binding source and the converter parameter are both this control, so the
            // converter picks its format from this control's current UnitType.
            txtTime.SetBinding(TextBlock.TextProperty, new Binding("Time")
            {
                Source = this,
                Converter = new PNTimeToDesConverter(),
                ConverterParameter = this
            });
            this.Background = WLANTesterTheme.HeaderGapBrushOfPN();
        }
    }
}
