/*
 * Edits the shared VSA parameter set and starts or stops capture on the current test device. The
 * combo lists are filled from enum items at construction. On first load the tab sets its bindings,
 * subscribes to parameter and external-setting changes, and pushes the full parameter set to the
 * device. Selections cascade downward: a standard rebuilds the bandwidth list, a bandwidth
 * rebuilds the channel list, and a channel writes back into the parameters. Parameter change
 * notifications flow the other way: they reselect combo items on the UI thread, may copy standard,
 * bandwidth and channel into the VSG parameters, and resend the parameters to the device. Device
 * switches, connection changes and run-mode changes rebuild the standard list from the device's
 * specification.
 */
namespace WLAN.Meter.Controls
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using WLAN.Meter.Common;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Windows.Data;
    using System.Windows.Shapes;
    using WLAN.Meter.DeviceManager;
    using WLAN.Meter.LocalResource;
    using System.Windows.Media.Animation;
    #endregion

    /// <summary>
    /// VSATab.xaml 的交互逻辑
    /// </summary>
    public partial class VSATab : DeviceUserControlBase, IExeInforControl
    {


        /// <summary>
        /// Text of the extra entry appended to each rebuilt channel list. Its value is
        /// int.MinValue, which the channel handlers treat as "user defined" instead of a real
        /// channel number.
        /// </summary>
        readonly string m_userDefineMask = "User Defined";

        #region private variables

        /// <summary>
        /// Guards the one-time setup in UserControl_Loaded, because WPF can raise Loaded again each
        /// time the control re-enters the visual tree. Without it, the change handlers would be
        /// attached more than once.
        /// </summary>
        bool m_loaded;
        /// <summary>
        /// Assigned in the constructor from the global run setting's VsaParameters. Every handler
        /// here reads and writes this object, and it is what ModifyVSAParameters sends to the
        /// device.
        /// </summary>
        Common.VSAParameters m_parameters;
        /// <summary>
        /// True until a channel list has been built with a bandwidth selected. ReBindParameter sets
        /// it to true again. While it is true, a stored channel that is missing from the new list
        /// is kept as a user-defined value instead of falling back to the first channel.
        /// </summary>
        bool m_firstSelectChannel = true;
        #endregion


        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VSATab"/> class.
        /// </summary>
        public VSATab()
        {
            this.InitializeComponent();
            // The combo item lists must exist before any selection lookup, since BindFromParameter
            // and the change handlers cast each DataContext to a list.
            this.InitComboBoxBinding();
            this.m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters;
        }

        #endregion

        #region event hander

        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.m_loaded)
            {
                // InitUIBinding ends in BindFromParameter, whose selections run the standard,
                // bandwidth and channel cascade. That cascade writes to m_parameters before the
                // change handler below is attached, so those writes do not each reach the device.
                // The single ModifyVSAParameters call afterwards sends the settled set once.
                this.InitUIBinding();
                this.m_parameters.PropertyChanged += new PropertyChangedEventHandler(m_paramters_PropertyChanged);
                SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.PropertyChanged += new PropertyChangedEventHandler(ExternalSetting_PropertyChanged);
                // The second argument is false here and in every other call except the RFPort
                // change in m_paramters_PropertyChanged, which passes true.
                this.m_device.ModifyVSAParameters(this.m_parameters, false);
                this.m_loaded = true;
            }
        }

        /// <summary>
        /// Keeps the auto-match combo in step when ChannelAutoMatch is changed outside this tab.
        /// Selecting the item fires ComboBox_SelectionChanged, which writes that same value back to
        /// the setting.
        /// </summary>
        private void ExternalSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChannelAutoMatch")
            {
                // If no item has the value, Find returns null and the combo is left with no
                // selection.
                this.cboxAutoMatchChannel.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxAutoMatchChannel.DataContext)
                   .Find((item) => (item.Value == SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch));
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cboxStd control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cboxStd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum item = this.cboxStd.SelectedItem as ComboBoxItemFromEnum;
            if (item != null)
            {
                // The standard decides which RFBandWidth items the bandwidth combo offers. The two
                // numbers passed to GetItemsFromEnumType bound that set, and the bound widens from
                // 40 to 80 to 160 across the cases. A standard with no case here, such as
                // ContinuousWaves, keeps whatever bandwidth list the previous standard left.
                switch ((WLAN.Meter.Common.Standard)item.Value)
                {
                    case Standard.IEEE802_11_a_g_OFDM:
                    case Standard.IEEE802_11_b_g_DSSS:
                    case Standard.Bluetooth:
                        {
                            this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.RFBandWidth), 20, 40);
                        }
                        break;
                    case Standard.IEEE802_11_n:
                        {
                            this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.RFBandWidth), 20, 80);
                        }
                        break;
                    case Standard.IEEE802_11_ac:
                        {
                            this.cboxBW.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.RFBandWidth), 20, 160);
                        }
                        break;
                }
                // Writing StandIndex raises m_paramters_PropertyChanged. That handler reselects
                // this same item, may copy the standard into the VSG parameters, and may resend
                // the parameters to the device.
                this.m_parameters.StandIndex = item.Value;
                // Clearing the selection first makes the assignment below a real change, even when
                // the list object was not replaced. cboxBW_SelectionChanged therefore always
                // rebuilds the channel list. The clearing itself fires that handler with a null
                // bandwidth, which it ignores.
                this.cboxBW.SelectedItem = null;
                bool hasSelectItem = false;
                // The stored bandwidth survives a standard change when the new list contains it.
                // Otherwise the first bandwidth in the list is chosen, and that write then
                // replaces the stored value in cboxBW_SelectionChanged.
                foreach (ComboBoxItemFromEnum content in (List<ComboBoxItemFromEnum>)this.cboxBW.DataContext)
                {
                    if (content.Value == this.m_parameters.Bandwidth)
                    {
                        this.cboxBW.SelectedItem = content;
                        hasSelectItem = true;
                        break;
                    }
                }
                if (!hasSelectItem)
                {
                    this.cboxBW.SelectedIndex = 0;
                }
            }
            else
            {
                // A null selection happens when the item list is replaced. The stored standard, or
                // the first one if the list lacks it, is then picked so the bandwidth and channel
                // lists are rebuilt.
                if ((this.cboxStd.HasItems))
                {
                    ComboBoxItemFromEnum stored = ((List<ComboBoxItemFromEnum>)this.cboxStd.DataContext).Find((std) => std.Value == this.m_parameters.StandIndex);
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
        /// Handles the SelectionChanged event of the cboxchnl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cboxchnl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum item = this.cboxchnl.SelectedItem as ComboBoxItemFromEnum;
            if (item == null)
            {
                return;
            }
            // The user-defined entry shows the panel holding txtUserDefine and leaves Channel
            // unchanged. The channel then comes from txtUserDefine, which InitUIBinding binds
            // two-way to Channel.
            if (item.Value == int.MinValue)
            {
                this.userDefinePanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.userDefinePanel.Visibility = Visibility.Collapsed;
                this.m_parameters.Channel = item.Value;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the cboxBW control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void cboxBW_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The standard is read from its combo, not from m_parameters. Both selections must be
            // present, so the null bandwidth produced while cboxStd_SelectionChanged swaps lists
            // causes no rebuild.
            ComboBoxItemFromEnum item = this.cboxStd.SelectedItem as ComboBoxItemFromEnum;
            ComboBoxItemFromEnum itembw = this.cboxBW.SelectedItem as ComboBoxItemFromEnum;
            if (item != null && itembw != null)
            {
                List<ComboBoxItemFromEnum> items = null;
                // Each case builds the channel list from channel enums chosen by standard and
                // bandwidth. The FrequncyFor5_ items are appended only when
                // Specifications.Suport5G is set. For example, 802.11n at Signal40M on a device
                // with 5G support gets the FrequncyFor24_40M items followed by the
                // FrequncyFor5_40M items. Without 5G support it gets only the first group.
                switch ((WLAN.Meter.Common.Standard)item.Value)
                {
                    case Standard.IEEE802_11_a_g_OFDM:
                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_20M));
                        if (this.m_parameters.Specifications.Suport5G)
                        {
                            items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M)));
                        }
                        break;
                    case Standard.IEEE802_11_b_g_DSSS:
                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_20M));
                        break;
                    case Standard.IEEE802_11_n:
                        {
                            RFBandWidth bw = (RFBandWidth)itembw.Value;
                            if (bw == RFBandWidth.Signal40M)
                            {
                                items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_40M));
                                if (this.m_parameters.Specifications.Suport5G)
                                {
                                    items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_40M)));
                                }

                            }
                            else
                            {
                                items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_20M));
                                if (this.m_parameters.Specifications.Suport5G)
                                {
                                    items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M)));
                                }
                            }

                        }
                        break;
                    case Standard.IEEE802_11_ac:
                        {
                            // 802.11ac lists contain only FrequncyFor5_ items and skip the
                            // Suport5G check. ReBindParameter removes 802.11ac from the standard
                            // list when the specification lacks 5G or AC support.
                            switch ((RFBandWidth)itembw.Value)
                            {
                                case RFBandWidth.Signal20M:
                                    {
                                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M));
                                    }
                                    break;
                                case RFBandWidth.Signal40M:
                                    {
                                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_40M));
                                    }
                                    break;
                                case RFBandWidth.Signal80M:
                                    {
                                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_80M));
                                    }
                                    break;
                                case RFBandWidth.Signal160M:
                                    {
                                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M));
                                        break;
                                    }
                                default:
                                    {
                                        items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M));
                                    }
                                    break;
                            }
                        }
                        break;
                    case Standard.Bluetooth:
                        { items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_20M)); }
                        break;
                    case WLAN.Meter.Common.Standard.ContinuousWaves:
                        {
                            items = WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor24_20M));
                            if (m_parameters.Specifications.Suport5G)
                            {
                                items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(Common.FrequncyFor5_20M)));
                            }
                        }
                        break;
                }
                // The user-defined entry is always added last. The first-selection branch below
                // relies on that position by selecting Count - 1.
                items.Add(new ComboBoxItemFromEnum() { Text = m_userDefineMask, Value = int.MinValue });
                this.cboxchnl.DataContext = items;
                // Written after the new channel list is in place. The Bandwidth change handler can
                // then resend parameters and copy them to the VSG side while the channel combo
                // already matches the new bandwidth.
                this.m_parameters.Bandwidth = itembw.Value;
                bool hasSelectItem = false;
                // A stored channel that is present in the new list stays selected. Selecting it
                // fires cboxchnl_SelectionChanged, which writes the same channel back.
                foreach (ComboBoxItemFromEnum content in items)
                {
                    if (content.Value == this.m_parameters.Channel)
                    {
                        this.cboxchnl.SelectedItem = content;
                        hasSelectItem = true;
                        break;
                    }
                }
                if (!hasSelectItem)
                {
                    // On the first rebuild after load or after ReBindParameter, an unlisted stored
                    // channel is treated as a typed value. The user-defined entry is selected and
                    // the number is shown in txtUserDefine, so the device value is kept. On later
                    // rebuilds caused by user changes, an unlisted channel falls back to the first
                    // entry, and its handler then overwrites Channel.
                    if (m_firstSelectChannel)
                    {
                        this.cboxchnl.SelectedIndex = items.Count - 1;
                        this.txtUserDefine.Text = this.m_parameters.Channel.ToString();
                    }
                    else
                    {
                        this.cboxchnl.SelectedIndex = 0;
                    }
                }
                // Cleared after each complete rebuild. From then on, only ReBindParameter turns
                // the keep-unlisted-channel behaviour back on.
                m_firstSelectChannel = false;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAction control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled and the wait cursor shown while the start or stop calls run
            // synchronously. Both are restored at the end on every path, including the
            // no-connection and demo-message paths.
            this.btnAction.IsEnabled = false;
            this.Cursor = Cursors.Wait;
            // The same button toggles the capture: it stops a running capture and otherwise tries
            // to start one.
            if (m_parameters.IsRunning)
            {
                // Marks the auto-range state as stopped from outside before the capture is
                // stopped. btnAuto_Click clears this flag again before it starts a new power-range
                // search.
                SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.ExternalStop = true;
                m_device.StopCapture();
                m_parameters.IsRunning = false;
            }
            else
            {
                // With no device connected nothing starts, and IsRunning stays false. The tip text
                // depends on the run mode: Slave gets its own message and every other mode gets
                // the no-connection text.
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
                    this.txtTip.Visibility = Visibility.Visible;
                }
                else
                {
                    this.txtTip.Visibility = Visibility.Collapsed;
                    if (m_device.RunMode == RunMode.Demo)
                    {
                        // Demo mode needs a loaded wave file. If CurrentWaveFile is empty, a
                        // message is reported and the tab stays stopped.
                        if (StaticVariables.DefaultTester.CurrentWaveFile == string.Empty)
                        {
                            ReportHelper.ReportMessages(Resource1.LoadSignalForDemoText);

                        }
                        else
                        {
                            // IsRunning is set before the capture call and reset if the call
                            // returns false, so a failed start leaves the tab in the stopped
                            // state. IsRunning changes are not resent to the device, and when it
                            // turns false the change handler re-enables btnAction.
                            this.m_parameters.IsRunning = true;
                            // IsSingleCapturing chooses a single DataCapture call or
                            // StartContionusDataCapture. Both paths handle failure the same way.
                            if (this.m_parameters.IsSingleCapturing)
                            {
                                if (!m_device.DataCapture())
                                {
                                    this.m_parameters.IsRunning = false;
                                }
                            }
                            else
                            {
                                if (!m_device.StartContionusDataCapture())
                                {
                                    this.m_parameters.IsRunning = false;
                                }
                            }
                        }
                    }
                    else
                    {

                        // Modes other than Demo start the same way but skip the wave-file check.
                        this.m_parameters.IsRunning = true;
                        if (this.m_parameters.IsSingleCapturing)
                        {
                            if (!m_device.DataCapture())
                            {
                                this.m_parameters.IsRunning = false;
                            }
                        }
                        else
                        {
                            if (!m_device.StartContionusDataCapture())
                            {
                                this.m_parameters.IsRunning = false;
                            }
                        }


                    }
                }

            }
            this.Cursor = null;
            this.btnAction.IsEnabled = true;
        }

        /// <summary>
        /// Handles the SelectionChanged event of the ComboBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // One handler serves several combos, and the sender decides which setting receives the
            // selected item's value. A null selection, for example after a Find that matched
            // nothing, is ignored so the stored value is kept.
            var cbx = sender as ComboBox;
            if (cbx != null)
            {
                var enumItem = cbx.SelectedItem as ComboBoxItemFromEnum;
                if (enumItem != null)
                {
                    if (sender == this.cboxTriggerScr)
                    {
                        this.m_parameters.TriggerSource = enumItem.Value;
                    }
                    else if (sender == this.cboxTtimeout)
                    {
                        this.m_parameters.TriggerTimeOut = enumItem.Value;
                    }
                    else if (sender == this.cboxBufferSize)
                    {
                        this.m_parameters.BaseBandBufferSize = enumItem.Value;
                    }
                    else if (sender == this.cboxCapturMode)
                    {
                        // CaptureMode.Single means single capture and any other value means
                        // continuous. The reverse mapping is in the IsSingleCapturing branch and
                        // in BindFromParameter.
                        this.m_parameters.IsSingleCapturing = enumItem.Value == (int)WLAN.Meter.Common.CaptureMode.Single;
                    }
                    else if (sender == this.cboxAutoMatchChannel)
                    {
                        // This combo writes to the global external setting rather than to
                        // m_parameters. ExternalSetting_PropertyChanged reacts to that write
                        // instead of the parameter handler, and no device update is sent from
                        // here.
                        SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch = ((ComboBoxItemFromEnum)cboxAutoMatchChannel.SelectedItem).Value;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAuto control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnAuto_Click(object sender, RoutedEventArgs e)
        {
            // Auto range only acts when a device is connected and the run mode is Normal. When
            // connected in Demo or Slave mode, the tip is hidden and nothing else happens.
            this.Cursor = Cursors.Wait;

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
            }
            else
            {
                txtTip.Visibility = Visibility.Collapsed;
                if (m_device.RunMode == RunMode.Normal)
                {
                    // During a running capture, the request is registered with the device and
                    // recorded in AutoRangeRegidit. Changes to AutoRangeRegidit are excluded from
                    // the device resend in m_paramters_PropertyChanged.
                    if (this.m_parameters.IsRunning)
                    {
                        this.m_device.AutoRangeRegist();
                        this.m_parameters.AutoRangeRegidit = true;
                    }
                    else
                    {
                        // When stopped, the shared auto-range state is reset before the search.
                        // Both counters are set to 0, the backup and current reference are set to
                        // the present InputPowerLevel, and the stop, complete, success,
                        // out-of-range and trigger-failed flags are cleared.
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.CurrentTimes = 0;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.OutOfRangeTimes = 0;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.BackupReferenceLevel = this.m_parameters.InputPowerLevel;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.CurrentReference = this.m_parameters.InputPowerLevel;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.ExternalStop = false;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.Complete = false;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.Success = false;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.BeyondRange = OutOfRangeType.Normal;
                        SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.TriggerFailed = false;
      
                        // The trigger level goes back to the default before the search. This write
                        // raises the change handler, which resends parameters only if IsAutoRange
                        // is false at that moment.
                        this.m_parameters.TriggerLevel = VSAParameters.DefaultTriggerLevel;
                        // The bool result of GetPoweRange becomes IsAutoRange. The change handler
                        // disables btnAction while it is true and enables it when it is false, and
                        // btnAuto's IsEnabled follows it through its binding.
                        this.m_parameters.IsAutoRange = this.m_device.GetPoweRange(this.m_parameters, this.m_parameters.InputPowerLevel, false, false);
                    }
                }
            }
            this.Cursor = null;
        }

        /// <summary>
        /// Handles the MouseDown event of the controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ControlsMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-down, wheel and key-down on the controls mark the VSA tab as the change source
            // before the selection they cause. With that mark and auto match on, the parameter
            // handler copies standard, bandwidth and channel to the VSG parameters instead of
            // following them.
            this.MarkChangeSource();
        }

        /// <summary>
        /// Handles the MouseWheel event of the controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseWheelEventArgs"/> instance containing the event data.</param>
        private void ControlsMouseWheel(object sender, MouseWheelEventArgs e)
        {
            this.MarkChangeSource();
        }

        /// <summary>
        /// Handles the KeyDown event of the controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        private void ControlsKeyDown(object sender, KeyEventArgs e)
        {
            this.MarkChangeSource();
        }
        #endregion

        /// <summary>
        /// Runs for every VsaParameters property change, possibly on a thread other than the UI
        /// thread. The combo updates are therefore marshalled with Dispatcher.Invoke, which blocks
        /// until they finish. The device update after the dispatched block runs on the thread that
        /// raised the change.
        /// </summary>
        void m_paramters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch reselects the combo item that matches the new value. Setting
            // SelectedItem fires that combo's SelectionChanged handler, which writes the same
            // value back, so the two directions settle on one value.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (e.PropertyName == "TriggerSource")
                {
                    this.cboxTriggerScr.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxTriggerScr.DataContext).Find((item) => { return item.Value == this.m_parameters.TriggerSource; });
                }
                else if (e.PropertyName == "TriggerTimeOut")
                {
                    this.cboxTtimeout.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxTtimeout.DataContext).Find((item) => { return item.Value == this.m_parameters.TriggerTimeOut; });
                }
                else if (e.PropertyName == "IsSingleCapturing")
                {
                    this.cboxCapturMode.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxCapturMode.DataContext).Find((item) => { return item.Value == (this.m_parameters.IsSingleCapturing ? (int)WLAN.Meter.Common.CaptureMode.Single : (int)WLAN.Meter.Common.CaptureMode.Continuous); });
                }
                else if (e.PropertyName == "Channel")
                {
                    // In Slave mode the channel combo always follows the parameter. A channel
                    // missing from the list selects the user-defined entry, and its handler then
                    // shows the panel with the number.
                    if (m_device.RunMode == RunMode.Slave)
                    {
                        this.cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxchnl.DataContext).Find((item) => { return item.Value == this.m_parameters.Channel; });
                        if (this.cboxchnl.SelectedItem == null)
                        {
                            this.cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxchnl.DataContext).Find((item) => { return item.Value == int.MinValue; });
                        }
                    }
                    else if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON)
                    {
                        if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource != (int)ChannelChangedSource.VSA)
                        {
                            this.cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxchnl.DataContext).Find((item) => { return item.Value == this.m_parameters.Channel; });
                            if (this.cboxchnl.SelectedItem == null)
                            {
                                this.cboxchnl.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxchnl.DataContext).Find((item) => { return item.Value == int.MinValue; });
                            }
                        }
                        else
                        {
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.StandIndex = this.m_parameters.StandIndex;
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Bandwidth = this.m_parameters.Bandwidth;
                            SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Channel = this.m_parameters.Channel;
                        }
                    }
                }
                else if (e.PropertyName == "StandIndex")
                {
                    // Reselecting the standard fires cboxStd_SelectionChanged when the item
                    // differs, which rebuilds the bandwidth and channel lists.
                    this.cboxStd.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxStd.DataContext).Find((item) => { return item.Value == this.m_parameters.StandIndex; });

                    // Outside Slave mode, a standard change made from this tab is copied to the
                    // VSG parameters together with the current bandwidth and channel. This uses
                    // the same conditions as the Bandwidth branch below.
                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON
                     && SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource == (int)ChannelChangedSource.VSA
                     && m_device.RunMode != RunMode.Slave)
                    {
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.StandIndex = this.m_parameters.StandIndex;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Bandwidth = this.m_parameters.Bandwidth;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Channel = this.m_parameters.Channel;
                    }
                }
                else if (e.PropertyName == "Bandwidth")
                {
                    // Reselecting the bandwidth fires cboxBW_SelectionChanged when the item
                    // differs, which rebuilds the channel list.
                    this.cboxBW.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxBW.DataContext).Find((item) => { return item.Value == this.m_parameters.Bandwidth; });

                    if (SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch == (int)ControlFlag.ON
                      && SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource == (int)ChannelChangedSource.VSA
                      && m_device.RunMode != RunMode.Slave)
                    {
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.StandIndex = this.m_parameters.StandIndex;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Bandwidth = this.m_parameters.Bandwidth;
                        SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.Channel = this.m_parameters.Channel;
                    }

                }
                else if (e.PropertyName == "BaseBandBufferSize")
                {
                    this.cboxBufferSize.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxBufferSize.DataContext).Find((item) => { return item.Value == this.m_parameters.BaseBandBufferSize; });
                }
                else if (e.PropertyName == "IsRunning")
                {
                    // Only the stop transition re-enables btnAction. Starting leaves the button as
                    // btnAction_Click set it.
                    if (!this.m_parameters.IsRunning)
                    {
                        this.btnAction.IsEnabled = true;
                    }
                }
                else if (e.PropertyName == "IsAutoRange")
                {
                    // btnAction is locked while an auto-range search is flagged, so a capture
                    // cannot be toggled during it.
                    if (this.m_parameters.IsAutoRange)
                    {
                        this.btnAction.IsEnabled = false;
                    }
                    else
                    {
                        this.btnAction.IsEnabled = true;
                    }
                }

            }));

            // The device receives the parameters after most changes, but not after IsRunning,
            // IsAutoRange or AutoRangeRegidit changes, and nothing is sent while IsAutoRange is
            // true. RFPort takes its own call with true. For example, a TriggerLevel change with
            // IsAutoRange false sends with false, and the same change with IsAutoRange true sends
            // nothing. An RFPort change is sent with true either way.
            if ((e.PropertyName != "IsRunning") && (e.PropertyName != "RFPort") && (e.PropertyName != "IsAutoRange") && (e.PropertyName != "AutoRangeRegidit") && (!this.m_parameters.IsAutoRange))
            {
                m_device.ModifyVSAParameters(this.m_parameters, false);
            }
            else if (e.PropertyName == "RFPort")
            {
                m_device.ModifyVSAParameters(this.m_parameters, true);
            }

        }


        #region private methods

        /// <summary>
        /// Inits the UI binding.
        /// </summary>
        private void InitUIBinding()
        {
            // The status bindings are OneWay and read IsAutoRange or IsRunning through converters.
            // The field bindings below are TwoWay, so user edits write into m_parameters and go
            // through the change handler to the device.
            Binding bind = new Binding("IsAutoRange");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.OneWay;
            bind.Converter = new RunningStatusToModifyConverter();
            this.btnAuto.SetBinding(IsEnabledProperty, bind);

            bind = new Binding("IsRunning");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.OneWay;
            bind.Converter = new RunningStatusToDescreptionConverter();
            this.btnText.SetBinding(TextBlock.TextProperty, bind);

            bind = new Binding("IsRunning");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.OneWay;
            bind.Converter = new RunningStatusToImageStyleConverter();
            this.btnImage.SetBinding(StyleProperty, bind);

            bind = new Binding("IsRunning");
            bind.Source = this.m_parameters;
            // rectIndi is passed to its own converter as ConverterParameter.
            bind.ConverterParameter = this.rectIndi;
            bind.Converter = new RunningStatusToIndicatorConverter();
            bind.Mode = BindingMode.OneWay;
            this.rectIndi.SetBinding(Shape.FillProperty, bind);

            bind = new Binding("InputPowerLevel");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.TwoWay;
            this.txtPowerLvl.SetBinding(EditableNumberControl.ValueProperty, bind);


            bind = new Binding("TriggerLevel");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.TwoWay;
            this.triggerLv.SetBinding(EditableNumberControl.ValueProperty, bind);

            // This two-way binding is how a user-defined channel reaches the parameters, because
            // cboxchnl_SelectionChanged does not write Channel for the user-defined entry.
            bind = new Binding("Channel");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.TwoWay;
            this.txtUserDefine.SetBinding(TextBoxWithUnitUserControl.TextProperty, bind);

            bind = new Binding("ExternalAtt");
            bind.Source = this.m_parameters;
            bind.Mode = BindingMode.TwoWay;
            this.txtExternalAtten.SetBinding(TextBoxWithUnitUserControl.TextProperty, bind);

            // Called last, after the bindings are set, so the selection cascade runs against a
            // fully bound tab.
            BindFromParameter();
        }

        /// <summary>
        /// Inits the combo box binding.
        /// </summary>
        private void InitComboBoxBinding()
        {
            // The standard list at construction spans 0 to 5. ReBindParameter replaces it with a
            // list that depends on the specification whenever the device specification differs.
            this.cboxStd.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(Standard), 0, 5);
            this.cboxTriggerScr.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(TriggerSource));
            this.cboxTtimeout.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(TriggerTimeOut));
            this.cboxBufferSize.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(ADCSampleBufferSize));
            this.cboxCapturMode.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WLAN.Meter.Common.CaptureMode));
            this.cboxAutoMatchChannel.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(ControlFlag));
        }

        /// <summary>
        /// Reads the parameters.
        /// </summary>
        /// <param name="newOne">The device.</param>
        public void ReadParameters(TestDevice newOne)
        {
            // Nothing happens if either the device or the parameters are null. ReadHandlData fills
            // m_parameters, with a new VSGParameters passed as the second argument. The combos are
            // then rebound exactly once: by ReBindParameter when the specification changed, or
            // directly otherwise.
            if ((newOne != null) && (this.m_parameters != null))
            {
                newOne.ReadHandlData(this.m_parameters, new VSGParameters());
                if (!this.ReBindParameter(newOne.GetCurrentSpecification()))
                {
                    this.BindFromParameter();
                }

            }
        }

        /// <summary>
        /// Binds from parameter.
        /// </summary>
        private void BindFromParameter()
        {
            // If a standard was selected, setting -1 fires cboxStd_SelectionChanged with no item.
            // Its null branch selects the stored standard, or index 0, and runs the bandwidth and
            // channel rebuild, so the assignment below normally finds that item already selected.
            // If nothing was selected, no event fires here, and the assignment below starts the
            // cascade instead.
            this.cboxStd.SelectedIndex = -1;
            this.cboxStd.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxStd.DataContext).Find((item) =>
            {
                return item.Value == this.m_parameters.StandIndex;
            }
            );

            this.cboxTriggerScr.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxTriggerScr.DataContext).Find((item) =>
            {
                return item.Value == this.m_parameters.TriggerSource;
            }
           );

            this.cboxTtimeout.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxTtimeout.DataContext).Find((item) =>
            {
                return item.Value == this.m_parameters.TriggerTimeOut;
            }
          );

            this.cboxBufferSize.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxBufferSize.DataContext).Find((item) =>
            {
                return item.Value == this.m_parameters.BaseBandBufferSize;
            }
         );

            // The bool is mapped back to a CaptureMode value for the lookup: true gives Single and
            // false gives Continuous.
            this.cboxCapturMode.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxCapturMode.DataContext).Find((item) =>
            {
                return item.Value == (this.m_parameters.IsSingleCapturing ? (int)WLAN.Meter.Common.CaptureMode.Single : (int)WLAN.Meter.Common.CaptureMode.Continuous);
            }
        );

            // This reads from the global external setting, unlike the other combos, which read
            // from m_parameters.
            cboxAutoMatchChannel.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxAutoMatchChannel.DataContext)
                .Find((item) => (item.Value == SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelAutoMatch));
        }

        /// <summary>
        /// Returns true only when the specification differed, in which case the standard list was
        /// rebuilt and all selections rebound. False means nothing was rebound and the caller must
        /// rebind itself. The first-selection flag is set in both cases, so the next channel
        /// rebuild keeps an unlisted stored channel as a user-defined value.
        /// </summary>
        private bool ReBindParameter(Specification newSpecification)
        {
            m_firstSelectChannel = true;
            if (!this.m_parameters.Specifications.Equals(newSpecification))
            {
                // Copied into the parameters' own Specifications, which the channel-list code
                // checks for Suport5G and a later call compares against.
                this.m_parameters.Specifications.CopyFrom(newSpecification);
                List<ComboBoxItemFromEnum> list = null;
                // Without 5G or without AC support, an 802.11ac selection is reset to index 0
                // before the shorter standard list is bound. That way the selection always exists
                // in the list.
                if (!newSpecification.Suport5G)
                {
                    WLAN.Meter.Common.Standard cur = (WLAN.Meter.Common.Standard)this.m_parameters.StandIndex;
                    if (cur == WLAN.Meter.Common.Standard.IEEE802_11_ac)
                    {
                        // Writing StandIndex here raises the parameter change handler, so the
                        // reset standard is sent to the device before the list is rebound.
                        this.m_parameters.StandIndex = 0;
                    }
                    list = WLANTesterTheme.GetItemsFromEnumType(typeof(WLAN.Meter.Common.Standard), 0, 3);
                }
                else
                {
                    if (!newSpecification.SuportAC)
                    {
                        WLAN.Meter.Common.Standard cur = (WLAN.Meter.Common.Standard)this.m_parameters.StandIndex;
                        if (cur == WLAN.Meter.Common.Standard.IEEE802_11_ac)
                        {
                            this.m_parameters.StandIndex = 0;
                        }
                        list = WLANTesterTheme.GetItemsFromEnumType(typeof(WLAN.Meter.Common.Standard), 0, 3);
                    }
                    else
                    {
                        // Only a specification with both 5G and AC support gets the wider range, 0
                        // to 4.
                        list = WLANTesterTheme.GetItemsFromEnumType(typeof(WLAN.Meter.Common.Standard), 0, 4);
                    }

                }

                // Bluetooth entries are appended only when supported. Without them, a Bluetooth
                // selection is reset to index 0.
                if (newSpecification.SuportBT)
                {
                    list.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(WLAN.Meter.Common.Standard), 4, 5));
                }
                else
                {
                    WLAN.Meter.Common.Standard cur = (WLAN.Meter.Common.Standard)this.m_parameters.StandIndex;
                    if (cur == WLAN.Meter.Common.Standard.Bluetooth)
                    {
                        this.m_parameters.StandIndex = 0;
                    }
                }
                // BindFromParameter then reselects every combo against the new list and runs the
                // bandwidth and channel cascade.
                this.cboxStd.DataContext = list;
                this.BindFromParameter();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Compares the and change parameter value.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private void CompareAndChangeParameterValue(VSAParameters parameters)
        {
        }

        /// <summary>
        /// Testers the connect state changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="newStataus">The new stataus.</param>
        private void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            // Only events from the device this tab currently uses are handled, and connection
            // changes are ignored in Demo mode.
            if (sender != null)
            {
                if (sender == m_device)
                {
                    if (sender.RunMode != RunMode.Demo)
                    {
                        switch (newStataus)
                        {
                            case ConnectState.DisConnected:
                                {
                                    // On disconnect IsRunning is cleared on the raising thread.
                                    // The change handler then re-enables btnAction through the
                                    // dispatcher.
                                    this.m_parameters.IsRunning = false;
                                }
                                break;
                            case ConnectState.NetConnected:
                                {
                                    // On a network connection the tip is hidden on the UI thread.
                                    // The tab is rebound to the device's current specification,
                                    // and the full parameter set is sent so the device matches the
                                    // tab.
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        this.txtTip.Visibility = Visibility.Collapsed;
                                        ReBindParameter(sender.GetCurrentSpecification());
                                        m_device.ModifyVSAParameters(this.m_parameters, false);
                                    }));
                                }
                                break;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Moves the tab's event subscriptions from the old device to the new one. Reading
        /// parameters from the new device is queued with BeginInvoke, so it runs after this method
        /// returns. When there is no old device, no read is queued. newOne is used without a null
        /// check, so it must be non-null.
        /// </summary>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= this.TesterConnectStateChangedEvent;
                oldOne.RunModeChanged -= this.TesterRunModeChanged;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReadParameters(newOne);
                }));
            }
            m_parameters.IsRunning = false;
            newOne.TesterConnectStateChangedEvent += this.TesterConnectStateChangedEvent;
            newOne.RunModeChanged += this.TesterRunModeChanged;
        }

        /// <summary>
        /// A run-mode change rebinds the tab against the device's default specification, not its
        /// current one, and hides the tip.
        /// </summary>
        private void TesterRunModeChanged(TestDevice sender, RunMode oldMode, RunMode newMode)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                this.txtTip.Visibility = Visibility.Collapsed;
                ReBindParameter(sender.GetDefaultSpecification());
            }));
        }

        /// <summary>
        /// mark the change sourece from which device
        /// this is used when sync same parameter for multi-tester cooperation
        /// </summary>
        private void MarkChangeSource()
        {
            // Stored in the global external setting. m_paramters_PropertyChanged compares it with
            // ChannelChangedSource.VSA to decide whether this tab's standard, bandwidth and
            // channel are copied to the VSG parameters.
            SoftWareSetting.SoftWareRunSetting.RunSetting.ExternalSetting.ChannelChangedSource = (int)ChannelChangedSource.VSA;
        }

        #region IExeInforControl Members
        /// <summary>
        /// Sets the version.
        /// </summary>
        /// <param name="version">The version.</param>
        public void SetVersion(string version)
        {
            this.txtVer.Text = version;
        }

        /// <summary>
        /// Sets the name of the company.
        /// </summary>
        /// <param name="companyName">Name of the company.</param>
        public void SetCompanyName(string companyName)
        {

        }
        #endregion


        #endregion






    }
}
