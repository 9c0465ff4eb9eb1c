/*
 * Lists the lines of the board's VSG test result description once the control has loaded. When the
 * result is invalid it shows the failure reason instead. A tip is shown when the run settings
 * define a signal type. The list is bound to the items control once, in OnLoaded, and each call to
 * ShowVsgResult rebuilds its contents.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using WLAN.Meter.DynamicDataDisplay;
using static WLAN.Meter.Controls.SoftWareSetting;
using System.ComponentModel;
using WLAN.Meter.Common;
using System.Windows.Threading;



namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PNFileDetailInfo.xaml 的交互逻辑
    /// </summary>
    public partial class PNFileDetailInfo : VSGBaseControl
    {
        public PNFileDetailInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing until OnLoaded has run. After that, each call starts from an empty list.
        /// </summary>
        public override void ShowVsgResult()
        {
            if (m_loaded)
            {
                // Cleared before the validity check, so an invalid result or a missing board
                // leaves no stale lines.
                m_desItemList.Clear();
                if (null != m_mainBorad && null!= m_mainBorad.TestVsgResult )
                {
                    if (m_mainBorad.TestVsgResult.Valid)
                    {
                        txtError.Visibility = Visibility.Hidden;
                        // Empty lines are dropped. "A\r\nB\r\n\r\n" gives two items, "A" and "B".
                        // A line ending of "\n" alone does not split.
                        string[] strResult = m_mainBorad.TestVsgResult.Description.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < strResult.Length; i++)
                        {
                            m_desItemList.Add(new StringHeaderValueItem(strResult[i]));
                        }
                    }
                    else
                    {
                        txtError.Text = m_mainBorad.TestVsgResult.FailedReason;
                        txtError.Visibility = Visibility.Visible;
                    }

                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.SignalTypeDefined)
                        txtTip.Visibility = Visibility.Visible;
                    else
                        txtTip.Visibility = Visibility.Hidden;
                }
               
            }
        }
        /// <summary>
        /// Kept as one collection for the control's lifetime, so the bound list updates as items
        /// are added or removed.
        /// </summary>
        private ObservableCollection<StringHeaderValueItem> m_desItemList = new ObservableCollection<StringHeaderValueItem>();

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!m_loaded)
            { 
                // The guard lets binding and the base load logic run only on the first load.
                base.OnLoaded(sender, e);
                itemList.ItemsSource = m_desItemList;
                m_loaded = true;
            }
        }
    }
}
