/*
 * Lets the user edit fourteen analysis-algorithm options through combo boxes and send them to the
 * tester. InitComboBoxBinding gives each combo box an option list built from an enum.
 * BindFromParameters selects the entry that matches the shared AnalyzeParameters, on load and
 * after Cancel. ComboBox_SelectionChanged writes each choice back into that same object. Apply
 * snapshots the values into m_backupValue before sending them, and Cancel copies that snapshot
 * back; Reset subscribes to PropertyChanged so that any edit marks the accept control as changed,
 * which Accept uses to decide whether to resend and re-analyze.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Logging;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.DataSources;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for AlgorithmDetailSetting.xaml
    /// </summary>
    public partial class AlgorithmDetailSetting : BaseDeviceMenuControl
    {
        /// <summary>
        /// Holds the object returned by the run settings in the constructor; combo edits, Cancel,
        /// BackupConfiguration and ActAnalyseParameters all read and write this one field's object.
        /// </summary>
        private AnalyzeParameters m_parameters = null;
        /// <summary>
        /// Snapshot that Cancel restores from; until BackupConfiguration first runs it holds the
        /// values of a freshly constructed AnalyzeParameters, so a Cancel before that restores
        /// those.
        /// </summary>
        private AnalyzeParameters m_backupValue = new AnalyzeParameters();

        public AlgorithmDetailSetting()
            : base()
        {
            InitializeComponent();
            // Must run before BindFromParameters, which casts each DataContext to
            // List<ComboBoxItemFromEnum> to find the item to select.
            InitComboBoxBinding();
            this.panelIQReversion.Visibility = Visibility.Collapsed;
            this.panelFreqSyn.Visibility = Visibility.Collapsed;

            m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.AnalyzeParameters;
            // Sends the stored parameters to the tester once when the control is built, before any
            // user change.
            TesterManager.ModifyAnalyzeParamters(m_parameters);

            m_title = Resource1.AnalyzeDetailSettingText;
        }

        void m_parameters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only flags the change, and nothing reaches the device until Accept or Apply runs;
            // the null check covers edits made while no accept control is attached.
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var senderControl = sender as ComboBox;
            if (senderControl == null)
                return;
            // A null selection, such as BindFromParameters setting SelectedItem to null when no
            // item matches, is ignored and leaves the stored value unchanged.
            var comboBoxItemFromEnum = senderControl.SelectedItem as ComboBoxItemFromEnum;
            if (comboBoxItemFromEnum == null)
                return;

            // Each combo box maps to one AnalyzeParameters property, and a sender that matches
            // none is ignored; a new option needs a branch here and entries in
            // InitComboBoxBinding, BindFromParameters, BackupConfiguration and Cancel.
            if (sender == cboxDCRemove)
                m_parameters.DcRemoveEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxIQSwap)
                m_parameters.IqSwapEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxChnlEstimate)
                m_parameters.ChannelestEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxPhaseTracking)
                m_parameters.PhaseTrackingEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxAmplitudeTracking)
                m_parameters.AmpTrackingEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxIQReversion)
                m_parameters.IQReversion = comboBoxItemFromEnum.Value;
            else if (sender == cboxSymbolTimingTracking)
                m_parameters.SymbolTimeTrackingEnable = comboBoxItemFromEnum.Value;
            else if (sender == cboxEqualizerTaps)
                m_parameters.EqualizerTaps = comboBoxItemFromEnum.Value;
            else if (sender == cbox11bPhaseTrac)
                m_parameters.PhaseTrackingEnable11b = comboBoxItemFromEnum.Value;
            else if (sender == cboxFreSync)
                m_parameters.FrequencySync = comboBoxItemFromEnum.Value;
            else if (sender == cbox11bEvmMethod)
                m_parameters.Method11b = comboBoxItemFromEnum.Value;
            else if (sender == cboxBandwidthAutoDetect)
                m_parameters.BandwidthDetectMethod = comboBoxItemFromEnum.Value;
            else if (sender == cboxBTDataRate)
                m_parameters.BTDataRate = comboBoxItemFromEnum.Value;
            else if (sender == cboxFilterFromatTime)
                m_parameters.FilterFromatTime = comboBoxItemFromEnum.Value;
        }

        private void ActAnalyseParameters()
        {
            // 分析参数
            LogProcess.WriteLogging(LoggingType.Record, Resource1.ModifyAnalyseSettingText);
            // The analysis parameters are handed to TesterManager and the VSA parameters reapplied
            // before ReAnalyze is requested.
            TesterManager.ModifyAnalyzeParamters(m_parameters);
            m_desDevice.ModifyVSAParameters(SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters, false);
            m_desDevice.ReAnalyze();
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load, so the combo boxes show the parameters as they are when the
            // control appears, not as they were when it was built.
            BindFromParameters();
        }

        /// <summary>
        /// 初始化combobox
        /// </summary>
        private void InitComboBoxBinding()
        {
            // Items are later matched by their Value against the AnalyzeParameters property that
            // the same combo box edits.
            cboxDCRemove.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_DC_REMOVAL_ENUM));
            cboxIQReversion.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(IQReversionType));
            cboxIQSwap.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(ControlFlag));
            cboxChnlEstimate.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_CH_EST_ENUM));
            cboxPhaseTracking.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PH_CORR_ENUM));
            cboxAmplitudeTracking.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(IQV_AMPL_TRACK_ENUM));
            cboxSymbolTimingTracking.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(IQV_SYM_TIM_ENUM));
            cbox11bEvmMethod.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(EVMCalculation));
            cboxEqualizerTaps.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(EqualizerTaps));
            cbox11bPhaseTrac.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PH_CORR_11b_ENUM));
            cboxFreSync.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequencySync));
            cboxBandwidthAutoDetect.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(BandwidthDetect));
            cboxBTDataRate.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_BT_DATARATE));
            cboxFilterFromatTime.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(TimeToIgnore));
        }

        void BindFromParameters()
        {
            // Find returns null when no item's Value equals the stored value, which leaves that
            // combo box with no selection. Setting SelectedItem can raise
            // ComboBox_SelectionChanged, which writes the matching value back.
            this.cboxDCRemove.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxDCRemove.DataContext)
                .Find(item => item.Value == m_parameters.DcRemoveEnable);

            this.cboxIQReversion.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxIQReversion.DataContext)
                .Find(item => item.Value == m_parameters.IQReversion);

            this.cboxIQSwap.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxIQSwap.DataContext)
                .Find(item => item.Value == m_parameters.IqSwapEnable);

            this.cboxChnlEstimate.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxChnlEstimate.DataContext)
                .Find(item => item.Value == m_parameters.ChannelestEnable);

            this.cboxPhaseTracking.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxPhaseTracking.DataContext)
                .Find(item => item.Value == m_parameters.PhaseTrackingEnable);

            this.cboxAmplitudeTracking.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxAmplitudeTracking.DataContext)
                .Find(item => item.Value == m_parameters.AmpTrackingEnable);

            this.cboxSymbolTimingTracking.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxSymbolTimingTracking.DataContext)
                .Find(item => item.Value == m_parameters.SymbolTimeTrackingEnable);

            this.cbox11bEvmMethod.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cbox11bEvmMethod.DataContext)
                .Find(item => item.Value == m_parameters.Method11b);

            this.cboxEqualizerTaps.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxEqualizerTaps.DataContext)
                .Find(item => item.Value == m_parameters.EqualizerTaps);

            this.cbox11bPhaseTrac.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cbox11bPhaseTrac.DataContext)
                .Find(item => item.Value == m_parameters.PhaseTrackingEnable11b);

            this.cboxFreSync.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxFreSync.DataContext)
                .Find(item => item.Value == m_parameters.FrequencySync);

            this.cboxBandwidthAutoDetect.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxBandwidthAutoDetect.DataContext)
                .Find(item => item.Value == m_parameters.BandwidthDetectMethod);

            this.cboxBTDataRate.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxBTDataRate.DataContext)
                .Find(item => item.Value == m_parameters.BTDataRate);

            this.cboxFilterFromatTime.SelectedItem = ((List<ComboBoxItemFromEnum>)this.cboxFilterFromatTime.DataContext)
                .Find(item => item.Value == m_parameters.FilterFromatTime);
        }

        #region BaseSettingControl的方法
        /// <summary>
        /// Resends and re-analyzes only when IsChildChanged is set, which
        /// m_parameters_PropertyChanged does on any parameter change; otherwise it just returns
        /// true. Unlike the change handler, this dereferences m_acceptCtrl without a null check.
        /// </summary>
        public override  bool  Accept()
        {
            if (m_acceptCtrl.IsChildChanged)
                ActAnalyseParameters();
            return true;
        }

        /// <summary>
        /// The snapshot is taken before sending, so a later Cancel returns to exactly the values
        /// applied here. For example, if Apply runs with one equalizer-taps value, the user then
        /// picks another, and Cancel follows, the applied value comes back.
        /// </summary>
        public override bool Apply()
        {
            // 备份
            BackupConfiguration();
            ActAnalyseParameters();
            return true;
        }

        /// <summary>
        /// Copies every snapshot field back and then rebinds, because otherwise the combo boxes
        /// would keep showing the cancelled choices; nothing is resent to the device.
        /// </summary>
        public override void Cancel()
        {
            // 恢复
            m_parameters.AmpTrackingEnable = m_backupValue.AmpTrackingEnable;
            m_parameters.ChannelestEnable = m_backupValue.ChannelestEnable;
            m_parameters.DcRemoveEnable = m_backupValue.DcRemoveEnable;
            m_parameters.EqualizerTaps = m_backupValue.EqualizerTaps;
            m_parameters.PhaseTrackingEnable11b = m_backupValue.PhaseTrackingEnable11b;
            m_parameters.FrequencySync = m_backupValue.FrequencySync;
            m_parameters.IqSwapEnable = m_backupValue.IqSwapEnable;
            m_parameters.IQReversion = m_backupValue.IQReversion;
            m_parameters.Method11b = m_backupValue.Method11b;
            m_parameters.PhaseTrackingEnable = m_backupValue.PhaseTrackingEnable;
            m_parameters.SymbolTimeTrackingEnable = m_backupValue.SymbolTimeTrackingEnable;
            m_parameters.BandwidthDetectMethod = m_backupValue.BandwidthDetectMethod;
            m_parameters.BTDataRate = m_backupValue.BTDataRate;
            m_parameters.FilterFromatTime = m_backupValue.FilterFromatTime;
            BindFromParameters();
        }

        public override void Reset()
        {
            // Pairs with OnAcceptCtrlDetaching. Each call adds one more subscription, so two Reset
            // calls without a detach make the handler run twice per change.
            m_parameters.PropertyChanged += new PropertyChangedEventHandler(m_parameters_PropertyChanged);
        }

        public override void OnAcceptCtrlDetaching(AcceptControl acceptCtrl)
        {
            // Removing a newly created delegate works because delegates to the same method on the
            // same instance compare equal; each call removes one subscription added by Reset.
            m_parameters.PropertyChanged -= new PropertyChangedEventHandler(m_parameters_PropertyChanged);
            base.OnAcceptCtrlDetaching(acceptCtrl);
        }

        public override void BackupConfiguration()
        {
            // Copies the same fourteen properties that Cancel restores; the two lists must stay
            // identical, or a field will not be undone.
            m_backupValue.AmpTrackingEnable = m_parameters.AmpTrackingEnable;
            m_backupValue.ChannelestEnable = m_parameters.ChannelestEnable;
            m_backupValue.DcRemoveEnable = m_parameters.DcRemoveEnable;
            m_backupValue.EqualizerTaps = m_parameters.EqualizerTaps;
            m_backupValue.PhaseTrackingEnable11b = m_parameters.PhaseTrackingEnable11b;
            m_backupValue.FrequencySync = m_parameters.FrequencySync;
            m_backupValue.IqSwapEnable = m_parameters.IqSwapEnable;
            m_backupValue.IQReversion = m_parameters.IQReversion;
            m_backupValue.Method11b = m_parameters.Method11b;
            m_backupValue.PhaseTrackingEnable = m_parameters.PhaseTrackingEnable;
            m_backupValue.SymbolTimeTrackingEnable = m_parameters.SymbolTimeTrackingEnable;
            m_backupValue.BandwidthDetectMethod = m_parameters.BandwidthDetectMethod;
            m_backupValue.BTDataRate = m_parameters.BTDataRate;
            m_backupValue.FilterFromatTime = m_parameters.FilterFromatTime;
        }
        #endregion
    }
}
