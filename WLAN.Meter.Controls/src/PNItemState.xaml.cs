/*
 * Shows one PN record as a row of four parts whose times are bound to a PNItemInformation, and
 * reports width changes so a container can adjust. Reset, run from the Loaded handler, creates the
 * bindings for the header gap, data, inter-frame gap and end gap times, the repeat-count text and
 * the visibility, then sets the control's width to the sum of the four parts. From then on each
 * property change of the item recomputes that sum on the UI thread and raises
 * ItemWidthChangedEvent with the difference. The two converters turn a repeat count into text and
 * a sample length into a time, the latter using the VSG data rate.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PNItemState.xaml 的交互逻辑
    /// </summary>
    public partial class PNItemState : UserControl
    {
        public delegate void WidthChangedEventHandler(PNItemState sender, double deltaWidth, string propertyName);

        public PNItemState(PNItemInformation pnItemInfo)
        {
            this.InitializeComponent();
            m_pnItemInfo = pnItemInfo;
        }

        public event WidthChangedEventHandler ItemWidthChangedEvent;

        /// <summary>
        /// 单位pn记录占用的时间，单位us
        /// </summary>
        public double TotalTime
        {
            get
            {
                // The header gap counts once, the inter-frame gap plus data time once per repeat,
                // then the end gap: with HeaderGap 2, IFGap 1, Length 160, DataRate 80,
                // RepeatCount 3 and PGap 4, the total is 2 + (1 + 2) × 3 + 4 = 15.
                return m_pnItemInfo.HeaderGap + (m_pnItemInfo.IFGap + m_pnItemInfo.Length / SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate) * m_pnItemInfo.RepeatCount + m_pnItemInfo.PGap;
            }
        }

        public PNItemInformation PNItem { get { return m_pnItemInfo; } }

        private void OtherInitializing()
        {
            this.Unloaded += PNItemState_Unloaded;
        }

        void PNItemState_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_loaded)
            {
                m_loaded = false;
            }
        }

        public void Reset()
        {
            if (!m_loaded)
            {
                OtherInitializing();//初始化一些其它的东西

                // Each binding uses the item itself as its source, so PropertyChanged on the
                // PNItemInformation drives the four times, the repeat text and the visibility.
                Binding dataBinding = new Binding(@"Length");
                dataBinding.Source = m_pnItemInfo;
                dataBinding.Converter = new DataLengthToTimeConverter();
                this.pnDataCtrl.SetBinding(PNUnitControl.TimeProperty, dataBinding);
                
                Binding header = new Binding(@"HeaderGap");
                header.Source = m_pnItemInfo;
                this.pnHeaderCtrl.SetBinding(PNUnitControl.TimeProperty, header);

                Binding ifg = new Binding(@"IFGap");
                ifg.Source = m_pnItemInfo;
                this.pnIfgCtrl.SetBinding(PNUnitControl.TimeProperty, ifg);

                Binding end = new Binding(@"PGap");
                end.Source = m_pnItemInfo;
                this.pnEndCtrl.SetBinding(PNUnitControl.TimeProperty, end);

                Binding description = new Binding("RepeatCount");
                description.Source = m_pnItemInfo;
                // statPanel is passed as the converter parameter so the converter can show or
                // collapse it while producing the text.
                description.ConverterParameter = this.statPanel;
                description.Converter = new RepeatCountToDescreptionConverter();
                this.txtPNDescreption.SetBinding(TextBlock.TextProperty, description);

                Binding visible = new Binding(@"Enable");
                visible.Source = m_pnItemInfo;
                // A false Enable collapses the whole control, so it takes no space in the row.
                visible.Converter = new BooleanToVisibilityConverter();
                this.SetBinding(UserControl.VisibilityProperty, visible);

                InitCtrlWidth();
            }
        }

        private void InitCtrlWidth()
        {
            // Runs after the bindings are set, so it reads the four parts' widths as they stand at
            // that moment.
            this.Width = this.pnHeaderCtrl.Width + this.pnDataCtrl.Width + this.pnIfgCtrl.Width + this.pnEndCtrl.Width;
            m_pnItemInfo.PropertyChanged += (o,e) => {
                // Dispatcher.Invoke runs the width update on the control's UI thread, so the
                // handler also works when the item is changed from another thread.
                this.Dispatcher.Invoke(new Action(()=>{
                var width = this.pnHeaderCtrl.Width + this.pnDataCtrl.Width + this.pnIfgCtrl.Width + this.pnEndCtrl.Width;
                if (ItemWidthChangedEvent != null)
                {
                    // The delta is taken against the old Width before it is replaced: parts
                    // growing from 100 to 130 report +30 along with the name of the changed
                    // property.
                    this.ItemWidthChangedEvent(this, width - this.Width, e.PropertyName);
                    this.Width = width;
                }
                }));
            };
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Reset();
        }

        private WLAN.Meter.Common.PNItemInformation m_pnItemInfo;
        private bool m_loaded;
    }

    [ValueConversion(typeof(int), typeof(string))]
    public class RepeatCountToDescreptionConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed as int, so the bound RepeatCount must be an int.
            int repeatCount = (int)value;
            // A count of 1 or less hides the panel passed in; a larger count shows it, so the
            // panel only appears when the record repeats.
            if (repeatCount <= 1)
            {
                if (parameter is StackPanel)
                {
                    (parameter as StackPanel).Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (parameter is StackPanel)
                {
                    (parameter as StackPanel).Visibility = Visibility.Visible;
                }
            }
            // Counts of 1000 or more get the current culture's group separator, so 12345 becomes
            // 12,345 where the separator is a comma.
            return string.Format(LocalResource.Resource1.PNRepeatCountFormatText, repeatCount >= 1000 ? repeatCount.ToString("0,000") : repeatCount.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// 数据长度与执行的时间换算
    /// </summary>
    [ValueConversion(typeof(int), typeof(double))]
    public class DataLengthToTimeConverter : IValueConverter
    {
        #region IValueConverter 成员
        /// <summary>
        /// sample->us
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int dataLength = (int)value;
            double time = 0;
            // Lengths of 3 or less give a time of 0; otherwise, for example, 800 with a DataRate
            // of 80 gives 10.
            if (dataLength > 3)
            {
                time = dataLength / SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate;
            }
            return time;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
