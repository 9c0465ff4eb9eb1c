/*
 * Builds the signal generator tab and keeps three things in step: the shared VSG parameters, the
 * first PN wave item, and the combo boxes on screen. The constructor fills the combo lists and
 * bindings. Loaded selects the stored values once, which sets off the standard, then bandwidth,
 * then channel and signal type cascade. Changes to m_parameters reach the device through
 * m_paramters_PropertyChanged. When channel auto match is on, that handler also copies the changes
 * to the VSA parameters or takes them from there. SwitchTesterEvent moves the connect, progress,
 * run mode and information subscriptions to the new device, and their handlers rebind the
 * specification, re-upload the wave file and drive the run indicator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// VSGTab.xaml 的交互逻辑
    /// </summary>
    public partial class VSGTab : DeviceUserControlBase, IExeInforControl
    {
        /// <summary>
        /// Shared VSG parameter object taken from the run settings in InitUIBinding. The handlers
        /// read and write it, and its PropertyChanged is what sends every edit to the device.
        /// </summary>
        private VSGParameters m_parameters;
        /// <summary>
        /// First entry of CurrentPNControlSetting, created with a default wave path when the list
        /// is empty. Its Text holds the path of the wave file that is decoded and uploaded.
        /// </summary>
        private PNItemInformation m_pnItem;
        /// <summary>
        /// Lets UserControl_Loaded bind and subscribe only once. Loaded can fire again when the
        /// control is re-hosted, and a second subscription would send each change to the device
        /// twice.
        /// </summary>
        private bool m_loaded;
        /// <summary>
        /// Text of the extra item added at the end of every channel list. Its Value,
        /// Int32.MinValue, is how the user-defined entry is recognised.
        /// </summary>
        private readonly string m_userDefineMask = "User Defined";
        /// <summary>
        /// True until the first channel list is built, and set again by ReadParameters. While true,
        /// a stored channel that is not in the list selects the user-defined item and shows the
        /// value, instead of falling back to the first channel.
        /// </summary>
        private bool m_firstSelectChannel = true;
        /// <summary>
        /// Taken from the Complete flag of the last valid ActionTx event.
        /// </summary>
        private bool m_txAccuracy = true;
        
        public VSGTab()
        {
            // Must run before InitUIBinding, which sets bindings and data contexts on the named
            // controls that this call creates.
            InitializeComponent();
            InitUIBinding();
        }
       
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!m_loaded)
            {
                // Selections are restored before PropertyChanged is subscribed. The values the
                // cascade writes into m_parameters therefore do not each trigger a device update.
                BindFromParameters();
                m_parameters.PropertyChanged += m_paramters_PropertyChanged;
                m_pnItem.PropertyChanged += m_pnItem_PropertyChanged;
                SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.PropertyChanged += ExternalSetting_PropertyChanged;
                // A single push of the whole parameter set, because the changes made by
                // BindFromParameters above happened before the handler was attached.
                m_device.ModifyVSGParameters(m_parameters);
                m_loaded = true;
            }
        }

        #region UI相关
        /// <summary>
        /// Keeps the auto-match combo in step when ChannelAutoMatch is changed elsewhere. Setting
        /// the item fires cboxAutoMatchChannel_SelectionChanged, which writes the same value back,
        /// so the loop ends there. Any other property name is ignored.
        /// </summary>
        private void ExternalSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChannelAutoMatch")
            {
                this.cboxAutoMatchChannel.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxAutoMatchChannel.DataContext).Find(item => item.Value == SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch);
            }
        }
        /// <summary>
        /// 选择标准改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxStd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The bandwidth list is rebuilt from RFBandWidth using the bounds passed for each
            // standard. 802.11n gets a higher upper bound than the a/g, b/g, Bluetooth and CW
            // group, and 802.11ac gets the highest.
            var item = this.cboxStd.SelectedItem as ComboBoxItemFromEnum;
            if (item!=null)
            {
                var standard = (Standard)item.Value;
                switch (standard)
                {
                    case Standard.IEEE802_11_a_g_OFDM:
                    case Standard.IEEE802_11_b_g_DSSS:
                    case Standard.Bluetooth:
                    case Standard.ContinuousWaves:
                        this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(RFBandWidth), 20,40);
                        break;
                    case Standard.IEEE802_11_n:
                        this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(RFBandWidth), 20,80);
                        break;
                    case Standard.IEEE802_11_ac:
                        this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(RFBandWidth), 20, 160);
                        break;
                    default:
                        break;
                }
                // StandIndex is stored before bandwidth is reselected. cboxBW_SelectionChanged
                // reads the standard from the combo, not from this field.
                m_parameters.StandIndex = item.Value;
                // Clearing first makes the next assignment a real change, so
                // cboxBW_SelectionChanged rebuilds the channel and signal lists even when the same
                // bandwidth value is kept. The clear itself fires that handler with no bandwidth,
                // and the handler ignores it.
                this.cboxBW.SelectedItem = null;
                // The stored bandwidth is kept if the new list offers it. For example, moving from
                // 802.11ac at its widest bandwidth to b/g finds no match, and index 0 is chosen.
                var bFind = false;
                foreach (ComboBoxItemFromEnum cmbItem in (List<ComboBoxItemFromEnum>)this.cboxBW.DataContext)
                {
                    if (cmbItem.Value == m_parameters.Bandwidth)
                    {
                        this.cboxBW.SelectedItem = cmbItem;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    cboxBW.SelectedIndex = 0;
                }
            }
            else
            {
                // A cleared selection is replaced by the stored standard, or the first one if the
                // list lacks it, so the cascade never stays empty while items exist.
                if (this.cboxStd.HasItems)
                {
                    var stored = ((List<ComboBoxItemFromEnum>)this.cboxStd.DataContext).Find(std => std.Value == m_parameters.StandIndex);
                    if (stored != null)
                    {
                        this.cboxStd.SelectedItem = stored;
                    }
                    else
                    {
                        this.cboxStd.SelectedIndex = 0;
                    }
                }
            }
        }
       
        /// <summary>
        /// 选择带宽改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxBW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only when both a standard and a bandwidth are selected. Calls made while either
            // combo is cleared, as in the cascade above, do nothing.
            var std = this.cboxStd.SelectedItem as ComboBoxItemFromEnum;
            var bw = this.cboxBW.SelectedItem as ComboBoxItemFromEnum;
            if (std != null && bw != null)
            {
                List<ComboBoxItemFromEnum> rateList = null;
                List<ComboBoxItemFromEnum> chnlList = null;
                var standard = ((Standard)std.Value);
                switch (standard)
                {
                    case Standard.IEEE802_11_a_g_OFDM:
                        // FrequncyFor24_20M items, with FrequncyFor5_20M items added only when the
                        // device specification sets Suport5G. The same pattern is used for 802.11n
                        // and CW below.
                        chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                        if (this.m_parameters.Specifications.Suport5G)
                        {
                            chnlList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M)));
                        }
                        rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11a));
                        break;
                    case Standard.IEEE802_11_b_g_DSSS:
                        chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                        rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11b));
                        break;
                    case Standard.IEEE802_11_n:
                        // 802.11n uses the 40M channel and rate sets only for Signal40M. Every
                        // other bandwidth gets the 20M sets.
                        var htBandwidth = (RFBandWidth)bw.Value;
                        switch (htBandwidth)
                        {
                            case RFBandWidth.Signal40M:
                                chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_40M));
                                if (this.m_parameters.Specifications.Suport5G)
                                {
                                    chnlList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_40M)));
                                }
                                rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11n40));
                                break;
                            default:
                                chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                                if (this.m_parameters.Specifications.Suport5G)
                                {
                                    chnlList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M)));
                                }
                                rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11n20));
                                break;
                        }
                        break;
                    case Standard.IEEE802_11_ac:
                        // 802.11ac channels come only from the FrequncyFor5 enums. Signal160M and
                        // any unlisted bandwidth get the FrequncyFor5_20M channels and an empty
                        // signal type list.
                        var vhtBandwidth =(RFBandWidth)bw.Value;
                        switch (vhtBandwidth)
                        {
                            case RFBandWidth.Signal20M:
                                chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M));
                                rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11ac20));
                                break;
                            case RFBandWidth.Signal40M:
                               chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_40M));
                               rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11ac40));
                                break;
                             case RFBandWidth.Signal80M:
                                chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_80M));
                                rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRate11ac80));
                                break;
                            case RFBandWidth.Signal160M:
                                chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M));
                                rateList = new List<ComboBoxItemFromEnum>();
                                break;
                            default:
                               chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M));
                               rateList = new List<ComboBoxItemFromEnum>();
                                break;
                        }
                        break;
                    case Standard.Bluetooth:
                        chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                        rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRateBluetooth));
                        break;
                    case Standard.ContinuousWaves:
                         chnlList = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                        if (this.m_parameters.Specifications.Suport5G)
                        {
                            chnlList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M)));
                        }
                        rateList = WLANTesterTheme.GetSinalTypeList(typeof(DataRateCW));
                        break;
                      default:
                        break;
                }
                // The user-defined item is always last, at index Count - 1, which the
                // first-selection branch below relies on.
                chnlList.Add(new ComboBoxItemFromEnum { Text = this.m_userDefineMask, Value = Int32.MinValue });
                this.cboxchnl.DataContext = chnlList;
                this.cboxSignalType.DataContext = rateList;
                // Bandwidth is written only after both lists are swapped in. Once subscribed, its
                // change reaches the device through m_paramters_PropertyChanged.
                this.m_parameters.Bandwidth = bw.Value;
                // Reselects the stored channel by value. If it is missing, the first pass picks
                // the user-defined item and later passes pick the first channel.
                var bFind = false;
                foreach (ComboBoxItemFromEnum item in chnlList)
                {
                    if (item.Value == this.m_parameters.Channel)
                    {
                        this.cboxchnl.SelectedItem = item;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    if (m_firstSelectChannel)
                    {
                        this.cboxchnl.SelectedIndex = chnlList.Count - 1;
                        // txtUserDefine is bound TwoWay to Channel. cboxchnl_SelectionChanged does
                        // not overwrite Channel for the user-defined item, so the stored value
                        // survives.
                        this.txtUserDefine.Text = this.m_parameters.Channel.ToString();
                    }
                    else
                    {
                        this.cboxchnl.SelectedIndex = 0;
                    }
                }
                // Signal type is matched by the stored SignalType. Without a match, index 0 is
                // chosen, and selecting it runs cboxSignalType_SelectionChanged to load that wave
                // file.
                bFind = false;
                foreach (var item in rateList)
                {
                    if (item.Value == m_parameters.SignalType)
                    {
                        this.cboxSignalType.SelectedItem = item;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind)
                {
                    this.cboxSignalType.SelectedIndex = 0;
                }
                // From now on, a channel missing from a rebuilt list falls back to the first entry
                // rather than to the user-defined item.
                m_firstSelectChannel = false;
            }
        }
        
        /// <summary>
        /// 频点选择改变时，若信道定义ITEM可见则显示文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxchnl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var chnl = this.cboxchnl.SelectedItem as ComboBoxItemFromEnum;
            // A cleared selection, as happens when the list is replaced, changes nothing.
            if (chnl == null)
            {
                return;
            }
            // The user-defined item only shows the text box. Channel keeps its value until the
            // user types one, which the TwoWay binding on txtUserDefine writes into Channel.
            if (chnl.Value == Int32.MinValue)
            {
                userDefinePanel.Visibility = Visibility.Visible;
            }
            else
            {
                // A listed channel's Value becomes Channel directly and hides the text box.
                m_parameters.Channel = chnl.Value;
                userDefinePanel.Visibility = Visibility.Collapsed;
            }
        }
     
        /// <summary>
        /// Control Begin/endTest
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // Without a connection nothing is sent. The tip uses the slave wording when RunMode is
            // Slave and the no-connection wording otherwise.
            if (!m_device.DeviceConnected())
            {
                if (m_device.RunMode == RunMode.Slave)
                {
                    txtTip.Text = Resource1.SlaveOperationTipText;
                }
                else
                {
                    txtTip.Text = Resource1.NoConnectionText;
                }
                txtTip.Visibility = Visibility.Visible;
                return;
            }
            // Hides a tip left from an earlier failed click once a connection exists.
            txtTip.Visibility = Visibility.Collapsed; 
            // Toggles on the current IsRunning. The button image and text follow only after the
            // device reports back, through their OneWay bindings on IsRunning.
            if (m_parameters.IsRunning)
            {
                m_device.StopTx();
            }
            else
            {
                m_device.ActionTx();
            }
        }
        /// <summary>
        /// 信号类型改变时 ，读取配置文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxSignalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection leaves the current wave file in place.
            var signalType = this.cboxSignalType.SelectedItem as ComboBoxItemFromEnum;
            if (signalType == null)
            {
                return;
            }
            // The path is ExePath\wave\<DataRate>M\<signal type text>.<VsgDefaultExt>. For
            // example, DataRate 40 and signal text A with extension w give ExePath\wave\40M\A.w.
            var pnFileName = string.Format(@"{0}\wave\{1}M\{2}.{3}",
                SoftWareSetting.ExePath, m_parameters.DataRate, signalType.Text,
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsgDefaultExt);
            // A missing file is reported, and both SignalType and m_pnItem.Text are left
            // unchanged. The combo then shows the new type while the old file stays active.
            if (!File.Exists(pnFileName))
            {
                ReportHelper.ReportMessages(string.Format(Resource1.PNFileNotFoundFormatText, pnFileName));
                return;
            }
            m_parameters.SignalType = signalType.Value;
            // m_pnItem_PropertyChanged handles a Text change by decoding this file and uploading
            // it to the device.
            m_pnItem.Text = pnFileName;
        }
        /// <summary>
        /// 当重复次数选择改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxRepeatCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = this.cboxRepeatCount.SelectedItem as ComboBoxItemFromEnum;
            if (item != null)
            {
                // InfinityRepeat also drives panelRepeat's visibility through
                // Int32FlagToVisibilityConverter, as bound in InitUIBinding.
                this.m_pnItem.InfinityRepeat = item.Value;
            }
        }
        /// <summary>
        /// 当自动切换通道选择改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxAutoMatchChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the global flag that the VSG/VSA mirroring in m_paramters_PropertyChanged
            // checks against ControlFlag.ON.
            SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch = ((ComboBoxItemFromEnum)this.cboxAutoMatchChannel.SelectedItem).Value;
        }

        /// <summary>
        /// Mouse, wheel and key input on the controls all mark this tab as the channel change
        /// source. The next Channel, StandIndex or Bandwidth change is then copied to VsaParameters
        /// instead of the combos following it.
        /// </summary>
        private void ControlsMouseDown(object sender, MouseButtonEventArgs e)
        {
            MarkChangeSource();
        }
        private void ControlsMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MarkChangeSource();
        }
        private void ControlsKeyDown(object sender, KeyEventArgs e)
        {
            MarkChangeSource();
        }
        #endregion

        #region 相应参数改变事件
        private void m_paramters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Marshalled to the UI thread with a blocking Invoke because it touches controls, and
            // the notification may be raised from device callbacks.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // IsRunning is handled alone and returns early, so it never triggers the general
                // ModifyVSGParameters push below.
                if (e.PropertyName == "IsRunning")
                {
                    if (m_parameters.IsRunning)
                    {
                        // m_txAccuracy was set by VSGProgressEvent before IsRunning became true,
                        // so the colour matches the latest ActionTx result.
                        if (m_txAccuracy)
                        {
                            rectIndi.Fill = Brushes.Lime;
                            rectIndi.ToolTip = Resource1.RunningText;
                        }
                        else
                        {
                            rectIndi.Fill = Brushes.OrangeRed;
                            rectIndi.ToolTip = Resource1.TxInaccuracyText;
                            // When a start is reported inaccurate, the full parameter set is sent
                            // to the device again.
                            m_device.ModifyVSGParameters(m_parameters);
                        }
                        // The center frequency is Channel times 1e6. For example, a Channel of
                        // 2412 gives 2.412e9.
                        SoftWareSetting.SoftWareRunSetting.CurrentVsgResult.SpectralCenterFreq =
                            m_parameters.Channel*1e6;
                    }
                    else
                    {
                        rectIndi.Fill = Brushes.Gray;
                        rectIndi.ToolTip = Resource1.IdleText;
                    }
                    return;
                }
                if (e.PropertyName == "RFPort")
                {
                    // Only an RFPort change uses the overload with the extra true argument.
                    m_device.ModifyVSGParameters(m_parameters, true);
                    return;
                }
                // NeedUpdatePnInfo and SignalTypeDefined return without a device update. Every
                // other remaining property, including Power and ExternalAtt, is pushed first and
                // then checked below for mirroring.
                if (e.PropertyName != "NeedUpdatePnInfo" && e.PropertyName != "SignalTypeDefined")
                {
                    m_device.ModifyVSGParameters(m_parameters);
                }
                else
                {
                    return;
                }
                if (e.PropertyName == "Channel")
                {
                    // With auto match on, the source flag set by MarkChangeSource decides the
                    // direction. A change from outside this tab moves the channel combo. A change
                    // made on this tab copies standard, bandwidth and channel to VsaParameters.
                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON)
                    {
                        var source = SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource;
                        if (source != (int)ChannelChangedSource.VSG)
                        {
                            // Selecting the item runs cboxchnl_SelectionChanged, which writes the
                            // same channel back. A channel missing from the list selects the
                            // user-defined item and so shows the text box.
                            this.cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxchnl.DataContext).Find(item => item.Value == this.m_parameters.Channel);
                            if (cboxchnl.SelectedItem == null)
                            {
                                cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)cboxchnl.DataContext).Find(item => item.Value == Int32.MinValue);
                            }
                        }
                        else
                        {
                            // A ContinuousWaves standard is not copied, so VSA keeps its own
                            // standard while bandwidth and channel still follow.
                            if (((ComboBoxItemFromEnum)cboxStd.SelectedItem).Value != (int)Standard.ContinuousWaves)
                            {
                                SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex = m_parameters.StandIndex;
                            }
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Bandwidth = m_parameters.Bandwidth;
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Channel = m_parameters.Channel;
                        }
                    }
                    // The center frequency is refreshed only while running. When idle, it is set
                    // at the next IsRunning true.
                    if (m_parameters.IsRunning)
                    {
                        SoftWareSetting.SoftWareRunSetting.CurrentVsgResult.SpectralCenterFreq = m_parameters.Channel * 1e6;
                    }
                }
                else if (e.PropertyName == "StandIndex")
                {
                    // A StandIndex change made in code, such as an 802.11a/g fallback, is reflected in
                    // the combo.
                    this.cboxStd.SelectedItem =
                        ((List<ComboBoxItemFromEnum>) this.cboxStd.DataContext).Find(
                            item => item.Value == m_parameters.StandIndex);
                    // Same copy to VsaParameters as in the Channel branch, for changes that
                    // started on this tab.
                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON &&
                        SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource == (int) ChannelChangedSource.VSG)
                    {
                        if (((ComboBoxItemFromEnum)cboxStd.SelectedItem).Value != (int)Standard.ContinuousWaves)
                        {
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex = m_parameters.StandIndex;
                        }
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Bandwidth = m_parameters.Bandwidth;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Channel = m_parameters.Channel;
                    }
                }
                else if (e.PropertyName == "Bandwidth")
                {
                    // Reselecting the bandwidth runs cboxBW_SelectionChanged, which rebuilds the
                    // channel and signal type lists for it.
                    this.cboxBW.SelectedItem =
                        ((List<ComboBoxItemFromEnum>) this.cboxBW.DataContext).Find(
                            item => item.Value == m_parameters.Bandwidth);
                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON &&
                        SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource == (int) ChannelChangedSource.VSG)
                    {
                        if (((ComboBoxItemFromEnum)cboxStd.SelectedItem).Value != (int)Standard.ContinuousWaves)
                        {
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex = m_parameters.StandIndex;
                        }
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Bandwidth = m_parameters.Bandwidth;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.Channel = m_parameters.Channel;
                    }
                }
            }));
        }
        private void m_pnItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Length, repeat count and gap changes resend only the PN configuration. A non-empty
            // Text triggers a full decode and upload.
            if (e.PropertyName == "Length" || e.PropertyName == "RepeatCount" || e.PropertyName == "IFGap")
            {
                m_device.TryToSetPnConfig(m_pnItem);
            }
            else if (e.PropertyName == "Text" && m_pnItem.Text!=string.Empty)
            {
                var pnFile = m_device.DecodePnFile(m_pnItem.Text);
                if (pnFile!=null)
                {
                    // Only a file whose DataLength is above 32 is uploaded. Anything shorter is
                    // treated like a failed decode and becomes null.
                    if (pnFile.DataLength >32)
                    {
                        m_device.TryToUploadPnFiles(pnFile.DataBuffer, pnFile.FrameStart, pnFile.FrameEnd );
                        // The data length is reset before Length is assigned. Length is the buffer
                        // size divided by 16, so a 4096-byte buffer gives 256.
                        m_pnItem.ResetDataLenth();
                        m_pnItem.Length = pnFile.DataBuffer.Length / 16;
                    }
                    else
                    {
                        pnFile = null;
                    }
                }
                // The decoded file, or null, is copied into the current VSG result only when
                // NeedUpdatePnInfo is false, and the flag is then raised.
                // m_paramters_PropertyChanged ignores that flag, so no device push follows.
                if (!m_parameters.NeedUpdatePnInfo)
                {
                    SoftWareSetting.SoftWareRunSetting.CurrentVsgResult.CopyResult(pnFile);
                    m_parameters.NeedUpdatePnInfo = true;
                }
            }
        }
        #endregion

        #region 数据结构与UI绑定交互
        private void InitUIBinding()
        {
            // The parameter object is shared with the run settings, so edits made here persist
            // there and are visible to other code that reads them.
            m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters;
            // An empty PN list gets a default item built from DefaultSignalString, so index 0
            // below always exists.
            if (SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting.Count == 0)
            {
                var defaultPnItem = new PNItemInformation
                {
                    Text = string.Format(@"{0}\wave\{1}M\{2}.{3}",
                SoftWareSetting.ExePath, m_parameters.DataRate, m_parameters.DefaultSignalString,
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsgDefaultExt)
                };
                SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting.Add(defaultPnItem);
            }
            m_pnItem = SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting[0];
            // The IsRunning bindings are OneWay and use converters to switch the button's image
            // style and text.
            var binding = new Binding("IsRunning") { Source = m_parameters, Mode = BindingMode.OneWay, Converter = new RunningStatusToImageStyleConverter() };
            this.btnImage.SetBinding(FrameworkElement.StyleProperty, binding);
            binding = new Binding("IsRunning") { Source = m_parameters, Mode = BindingMode.OneWay, Converter = new RunningStatusToDescreptionConverter() };
            this.btnText.SetBinding(TextBlock.TextProperty, binding);
            // Power, Channel and ExternalAtt are TwoWay, so text edits write into m_parameters and
            // are then pushed to the device by m_paramters_PropertyChanged.
            binding = new Binding("Power") { Source = m_parameters, Mode = BindingMode.TwoWay };
            this.txtVsgPower.SetBinding(EditableNumberControl.ValueProperty, binding);
            binding = new Binding("Channel") { Source = m_parameters, Mode = BindingMode.TwoWay };
            this.txtUserDefine.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);
            binding = new Binding("RepeatCount") { Source = m_pnItem, Mode = BindingMode.TwoWay };
            this.txtFrames.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);
            binding = new Binding("IFGap") { Source = m_pnItem, Mode = BindingMode.TwoWay };
            this.txtIfg.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);
            binding = new Binding("InfinityRepeat") { Source = m_pnItem, Converter = new Int32FlagToVisibilityConverter(), Mode = BindingMode.OneWay };
            this.panelRepeat.SetBinding(Control.VisibilityProperty, binding);
            binding = new Binding("ExternalAtt") { Source = m_parameters, Mode = BindingMode.TwoWay };
            this.txtExternalAtten.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);
            // The handlers cast each DataContext to List<ComboBoxItemFromEnum>, so these must stay
            // lists. The standard list is replaced later by ReBindParameter according to the
            // device specification.
            this.cboxStd.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(Standard),0,6);
            this.cboxRepeatCount.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(RepeatCount));
            this.cboxAutoMatchChannel.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(ControlFlag));
        }
        private void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            // Reacts only to the current device, and never in Demo mode.
            if (m_device != null && m_device == sender && sender.RunMode != RunMode.Demo)
            {
                switch (newStataus)
                {
                    case ConnectState.NetConnected:
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            var channelUpdate = false;
                            // The specification is rebound before the push, so any standard
                            // fallback is already in m_parameters.
                            ReBindParameter(sender.GetCurrentSpecification());
                            m_device.ModifyVSGParameters(m_parameters);
                            // When the device's data rate cannot be changed, its current rate is
                            // read back. The fresh VSAParameters only receives the VSA side and is
                            // then discarded.
                            if (!m_device.DataRateChangeAble)
                            {
                                var currentParameters = new VSGParameters();
                                currentParameters.DataRate = m_parameters.DataRate;
                                m_device.ReadHandlData(new VSAParameters(), currentParameters);
                                if (m_parameters.DataRate != currentParameters.DataRate)
                                {
                                    // The device's rate is adopted and the wave path is rebuilt
                                    // from the selected signal type. channelUpdate then skips the
                                    // decode below, because the Text change is handled by
                                    // m_pnItem_PropertyChanged.
                                    m_parameters.DataRate = currentParameters.DataRate;
                                    m_pnItem.Text = string.Format(@"{0}\wave\{1}M\{2}.{3}",
                                    SoftWareSetting.ExePath, m_parameters.DataRate, (cboxSignalType.SelectedItem as ComboBoxItemFromEnum).Text,
                                    SoftWareSetting.SoftWareRunSetting.RunSetting.VsgDefaultExt);
                                    channelUpdate = true;
                                }
                            }
                            // Otherwise the current wave file is decoded and uploaded again after
                            // reconnecting, with the same length rule and result copy as
                            // m_pnItem_PropertyChanged.
                            if (!channelUpdate && m_pnItem.Text != string.Empty)
                            {
                                var pnFile = m_device.DecodePnFile(m_pnItem.Text);
                                if (pnFile != null)
                                {
                                    if (pnFile.DataLength > 32)
                                    {
                                        m_device.TryToUploadPnFiles(pnFile.DataBuffer, pnFile.FrameStart,
                                            pnFile.FrameEnd);
                                        m_pnItem.ResetDataLenth();
                                        m_pnItem.Length = pnFile.DataBuffer.Length / 16;
                                    }
                                    else
                                    {
                                        pnFile = null;
                                    }
                                }
                                if (!m_parameters.NeedUpdatePnInfo)
                                {
                                    SoftWareSetting.SoftWareRunSetting.CurrentVsgResult.CopyResult(pnFile);
                                    m_parameters.NeedUpdatePnInfo = true;
                                }
                            }
                            txtTip.Visibility = Visibility.Collapsed; 
                        }));
                        break;
                    case ConnectState.DisConnected:
                        // On disconnect, IsRunning is cleared directly, which turns the indicator
                        // gray through m_paramters_PropertyChanged.
                        m_parameters.IsRunning = false;
                        break;
                    case ConnectState.NetConnecting:
                        break;
                    default:
                        break;
                }
            }
        }
        public void ReadParameters(TestDevice newOne)
        {
            // Reset so that, for the new device, a stored channel missing from the list selects
            // the user-defined item.
            m_firstSelectChannel = true;
            if (newOne != null)
            {
                // Fills m_parameters from the device. If the specification is unchanged,
                // ReBindParameter does not rebind, so BindFromParameters refreshes the combos from
                // the new values.
                newOne.ReadHandlData(new VSAParameters(), m_parameters);
                if (!ReBindParameter(newOne.GetCurrentSpecification()))
                {
                    BindFromParameters();
                }
            }
        }
        private void BindFromParameters()
        {
            // Clearing fires cboxStd_SelectionChanged with no item. Its else branch reselects the
            // stored standard, or the first one, which runs the full cascade even when the
            // standard is the same as before.
            this.cboxStd.SelectedIndex = -1;
            this.cboxStd.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxStd.DataContext).Find(item => item.Value == m_parameters.StandIndex);
            // Repeat mode comes from the PN item, and auto match from the global external setting.
            this.cboxRepeatCount.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxRepeatCount.DataContext).Find(item => item.Value == m_pnItem.InfinityRepeat);
            this.cboxAutoMatchChannel.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxAutoMatchChannel.DataContext).Find(item => item.Value == SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch);
        }
        /// <summary>
        /// Acts only when the specification differs, and returns true when it rebinds. The
        /// specification is copied first, because cboxBW_SelectionChanged reads Suport5G. A
        /// standard the device no longer offers falls back to 802.11a/g before BindFromParameters
        /// looks it up.
        /// </summary>
        private bool ReBindParameter(Specification newSpecification)
        {
            if (!m_parameters.Specifications.Equals(newSpecification))
            {
                m_parameters.Specifications.CopyFrom(newSpecification);
                List<ComboBoxItemFromEnum> enumList = null;
                // Without 5G or without AC, 802.11ac falls back to a/g and the standard list uses
                // bounds 0 to 3. With both, the bounds are 0 to 4.
                if (!newSpecification.Suport5G)
                {
                    var currentStandard = (Standard)m_parameters.StandIndex;
                    if (currentStandard == Standard.IEEE802_11_ac)
                    {
                        m_parameters.StandIndex = (int)Standard.IEEE802_11_a_g_OFDM;
                    }
                    enumList = WLANTesterTheme.GetItemsFromEnumType(typeof (Standard), 0, 3);
                }
                else
                {
                    if (!newSpecification.SuportAC)
                    {
                        var currentStandard = (Standard)m_parameters.StandIndex;
                        if (currentStandard == Standard.IEEE802_11_ac)
                        {
                            m_parameters.StandIndex = (int)Standard.IEEE802_11_a_g_OFDM;
                        }
                        enumList = WLANTesterTheme.GetItemsFromEnumType(typeof (Standard), 0, 3);
                    }
                    else
                    {
                        enumList = WLANTesterTheme.GetItemsFromEnumType(typeof (Standard), 0, 4);
                    }
                }
                // The Bluetooth range 4 to 5 is added only when SuportBT is set. Otherwise a
                // stored Bluetooth standard falls back to a/g. For example, a device with 5G and
                // AC but no BT gets the ranges 0 to 4 and 5 to 6.
                if (newSpecification.SuportBT)
                {
                    enumList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Standard), 4,5));
                }
                else
                {
                    var currentStandard = (Standard) m_parameters.StandIndex;
                    if (currentStandard == Standard.Bluetooth)
                    {
                        m_parameters.StandIndex = (int) Standard.IEEE802_11_a_g_OFDM;
                    }
                }
                // The range 5 to 6 is always appended last, whatever the specification.
                enumList.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Standard), 5, 6));
                // The new list is set before BindFromParameters, which looks up StandIndex in it.
                this.cboxStd.DataContext = enumList;
                BindFromParameters();
                return true;
            }
            return false;
        }
        private void OnDeviceNewInformation(object sender, StatusEventArgs e)
        {
            // Only the current device is handled. While idle, accuracy reports are ignored. While
            // running, only the two listed statuses change the indicator, and any other status
            // leaves it as it was.
            if (sender == m_device)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_parameters.IsRunning)
                    {
                        switch (m_device.VsgAccuracyStataus)
                        {
                            case TxAccuracyStataus.TxInaccuracy:
                                rectIndi.Fill = Brushes.OrangeRed;
                                rectIndi.ToolTip = Resource1.TxInaccuracyText;
                                break;
                            case TxAccuracyStataus.TxAccuracy:
                                rectIndi.Fill = Brushes.Lime;
                                rectIndi.ToolTip = Resource1.RunningText;
                                break;
                            default:
                                break;
                        }
                    }
                }));
            }
        }
        #endregion
        #region 设置vsg事件
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            // The old device's handlers are removed. ReadParameters is queued with BeginInvoke, so
            // it runs on the dispatcher after this switch returns. The first device, with no old
            // one, is not read here.
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= TesterConnectStateChangedEvent;
                oldOne.VSGProgressEvent -= VSGProgressEvent;
                oldOne.RaiseNewInformation -= OnDeviceNewInformation;
                oldOne.RunModeChanged -= TesterRunModeChanged;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReadParameters(newOne);
                }));
            }
            // newOne is dereferenced without a check and must not be null. IsRunning is cleared
            // before the new handlers are attached.
            m_parameters.IsRunning = false;
            newOne.TesterConnectStateChangedEvent += TesterConnectStateChangedEvent;
            newOne.VSGProgressEvent += VSGProgressEvent;
            newOne.RunModeChanged += TesterRunModeChanged;
            newOne.RaiseNewInformation += OnDeviceNewInformation;
        }
        void TesterRunModeChanged(TestDevice sender, RunMode oldMode, RunMode newMode)
        {
            // On a run mode change, the combos are rebound to the device's default specification
            // rather than its current one. ReBindParameter acts only if that specification
            // differs.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.txtTip.Visibility = Visibility.Collapsed;
                ReBindParameter(sender.GetDefaultSpecification());
            }));
        }
        /// <summary>
        /// IsRunning changes only here and on disconnect or device switch: true on a valid
        /// ActionTx, false on a valid StopTx. btnAction_Click never sets it.
        /// </summary>
        private void VSGProgressEvent(TestDevice sender, VSGEventArgs e)
        {
            // Events from other devices, or with null arguments, are ignored. PN upload and config
            // events change nothing here, and invalid ActionTx or StopTx events leave IsRunning as
            // it is.
            if (sender != null && m_device == sender && e != null)
            {
                switch (e.OperatorType)
                {
                    case TesterPNOperatorType.UploadPNFiles:
                        break;
                    case TesterPNOperatorType.PNConfig:
                        break;
                    case TesterPNOperatorType.ActionTx:
                        if (e.Valid)
                        {
                            // Stored before IsRunning is set, because the IsRunning handler reads
                            // this flag to choose the indicator colour.
                            this.m_txAccuracy = e.Complete;
                            m_parameters.IsRunning = true;
                        }
                        break;
                    case TesterPNOperatorType.StopTx:
                        if (e.Valid)
                        {
                            m_parameters.IsRunning = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Nothing in this class sets the source back. Once the user touches these controls, VSG
        /// remains the source until other code changes it.
        /// </summary>
        private void MarkChangeSource()
        {
            SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource = (int)ChannelChangedSource.VSG;
        }

        /// <summary>
        /// Part of IExeInforControl. Shows the given text in txtVer.
        /// </summary>
        public void SetVersion(string version)
        {
            this.txtVer.Text = version;
        }

        public void SetCompanyName(string companyName)
        {
            
        }
    }
}
