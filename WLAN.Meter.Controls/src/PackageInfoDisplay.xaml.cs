/*
 * Shows one frame analysis result as a list of labelled rows bound to otherInfoView, and lets the
 * user pick the averaging count. The rows live in m_normalValueList, a 13-entry collection built
 * once by InitItems on first load. Every later method addresses the rows by index, and
 * ResetItemForFramType relabels them into one of three layouts (11B, Bluetooth or the default)
 * whenever the frame type or tester model changes. DisplayResult then fills in values from the
 * averaged package result, while ResetValueOfItems writes the invalid-value text into the same
 * rows when no valid result exists, so the three switches must agree index for index. The
 * averaging combo box and VSAResult.AvgParameters are kept in step in both directions by two event
 * handlers, hooked in Reset and unhooked in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using WLAN.Meter.Common;
using WLAN.Meter.UnManagment;
using WLAN.Meter.LocalResource;
using WLAN.Meter.DeviceManager;
using System.ComponentModel;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for PackageInfoDisplay.xaml
    /// </summary>
    public partial class PackageInfoDisplay : VsaDisplayingControl
    {
        /// <summary>
        /// Rows bound to otherInfoView. InitItems fills it with exactly 13 entries, and every
        /// writer below indexes rows 0 to 12 directly, so the count and order cannot change without
        /// updating all three switch methods.
        /// </summary>
        ObservableCollection<VSAValueItem> m_normalValueList = new ObservableCollection<VSAValueItem>();
        /// <summary>
        /// Frame type whose layout is currently on screen. It starts as WT_DEMOD_UNKNOW, which
        /// every switch handles through its default branch, the same arrangement InitItems builds.
        /// </summary>
        private WT_DEMOD_ENUM m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
        /// <summary>
        /// Tester model the current layout was built for. In InitItems and in the default branches
        /// it decides whether row 10 carries a clock error. DisplayResult compares it, together
        /// with m_frameType, to detect when headers must be rebuilt.
        /// </summary>
        private TesterType m_deviceType = TesterType.WT208;
        public PackageInfoDisplay():base()
        {
            InitializeComponent();
        }

        #region VsaDisplayingControl Members
        /// <summary>
        /// Shows the board's current result when one is valid. Otherwise it puts the invalid text
        /// into the values of the layout already on screen, so the headers stay as they were and
        /// only the values change.
        /// </summary>
        protected override void StartDisplay()
        {
            if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
            {
                DisplayResult(m_mainBorad.TestVsaResult.PackageReslut, m_mainBorad.Device.DeviceType);
                return;
            }
            ResetValueOfItems(m_frameType, m_deviceType);
        }

        /// <summary>
        /// Removes the PropertyChanged handler that Reset adds; without this, the averaging
        /// parameters would keep a reference to this control through the handler. Removing a
        /// handler that was never added is a no-op in C#, so this is also harmless if Reset never
        /// ran.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            VSAResult.AvgParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(AvgParameters_PropertyChanged);
            this.m_menuItems.Clear();
            this.m_normalValueList.Clear();
        }

        /// <summary>
        /// Reset does its setup only while m_loaded is false, and it sets that flag itself. Later
        /// Loaded events, which WPF can raise again when the control re-enters the visual tree,
        /// therefore go straight on to LoadedExternalProcess.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            Reset();
            LoadedExternalProcess();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the 13 rows in the default (non-DSSS, non-BT) layout, and the order of the Add
        /// calls defines the indexes used everywhere else. Blank rows act as group separators. Row
        /// 10 depends on m_deviceType as it stands when this runs, which is WT208 unless a result
        /// has already changed it.
        /// </summary>
        private void InitItems()
        {
            VSAValueItem itemEVMAll = new VSAValueItem { Header = "EVM(All)", VIPValue = true };
            VSAValueItem itemEVMData = new VSAValueItem() { Header = "EVM(Data)" };
            VSAValueItem itemEVMPilots = new VSAValueItem() { Header = "EVM(Pilots)" };
            // A separator row has no Header and empty values, which gives a blank line between the
            // EVM group and the power group.
            VSAValueItem itemSpaceOne = new VSAValueItem() { Value1 = string.Empty,Value2=string.Empty};
            VSAValueItem itemPowerFrame = new VSAValueItem() { Header = "Power(Frame)", VIPValue = true };
            VSAValueItem itemPowerAll = new VSAValueItem() { Header = "Power(All)" };
            VSAValueItem itemPowerPeak = new VSAValueItem() { Header = "Power(Peak)" };
            VSAValueItem itemSpaceTwo = new VSAValueItem() { Value1 = string.Empty, Value2 = string.Empty }; ;
            VSAValueItem itemFreqError = new VSAValueItem() { Header = "Carrier Freq. Offset", VIPValue = true };
            // Rows marked SingleValue get an empty Value2 here, and the writers below only ever
            // set their Value1.
            VSAValueItem itemLOLeakage = new VSAValueItem() { Header = "Carrier Leakage", Value2 = string.Empty, SingleValue = true };
            VSAValueItem itemClockError;
            // On WT200, row 10 is created with no label and empty values. It is still added so
            // that rows 11 and 12 keep their indexes.
            if (m_deviceType == TesterType.WT200)
            {
                itemClockError = new VSAValueItem() { Value1=string.Empty,Value2 = string.Empty, SingleValue = true };
            }
            else
            {
                itemClockError = new VSAValueItem() { Header = "Symbol Clock Error", Value2 = string.Empty, SingleValue = true };
            }

            VSAValueItem itemGainImbalance = new VSAValueItem() { Header = "Gain Imbalance", Value2 = string.Empty, SingleValue = true };
            VSAValueItem itemPhaseILQuardErr = new VSAValueItem() { Header = "Phase Imbalance", Value2 = string.Empty, SingleValue = true };

            // The resulting indexes are: 0-2 EVM, 3 blank, 4-6 power, 7 blank, 8 frequency offset,
            // 9 leakage, 10 clock error, 11 gain and 12 phase. The default branches of the three
            // switch methods use exactly these.
            m_normalValueList.Add(itemEVMAll);
            m_normalValueList.Add(itemEVMData);
            m_normalValueList.Add(itemEVMPilots);
            m_normalValueList.Add(itemSpaceOne);
            m_normalValueList.Add(itemPowerFrame);
            m_normalValueList.Add(itemPowerAll);
            m_normalValueList.Add(itemPowerPeak);
            m_normalValueList.Add(itemSpaceTwo);
            m_normalValueList.Add(itemFreqError);
            m_normalValueList.Add(itemLOLeakage);
            m_normalValueList.Add(itemClockError);
            m_normalValueList.Add(itemGainImbalance);
            m_normalValueList.Add(itemPhaseILQuardErr);
        }

        /// <summary>
        /// Writes one result into the rows, first rebuilding the headers if the frame type or
        /// tester model differs from the layout on screen. Each branch writes only the rows its
        /// layout labels. When a validity flag (EvmValid, FramePowerValid, FeqValid or PilotsValid)
        /// is false, those rows show the invalid text instead of numbers. The frame type is read
        /// from m_mainBorad directly, so the caller must already have checked that m_mainBorad is
        /// not null, as StartDisplay does.
        /// </summary>
        private void DisplayResult(PackageInfo packageResult, TesterType devType)
        {
            // Shows AveragedTimes from the averaging parameters. This is a different property from
            // the AveragingTimes that the combo box selects.
            txtAveraging.Text = "Avged: " + VSAResult.AvgParameters.AveragedTimes.ToString();
            if (m_frameType != m_mainBorad.TestVsaResult.FrameType || m_deviceType != devType)
            {
                // ResetItemForFramType blanks every row the new layout leaves unlabelled, and the
                // switch below overwrites every labelled row, so no value from the previous layout
                // survives the change. The two fields are updated afterwards, so the next call
                // with the same frame type and model skips this step.
                ResetItemForFramType(m_mainBorad.TestVsaResult.FrameType, devType, packageResult.DataRate);
                m_frameType = m_mainBorad.TestVsaResult.FrameType;
                m_deviceType = devType;
            }

            // Switches on the same frame type the layout was just built for, so the indexes
            // written below match the headers on screen.
            switch (m_mainBorad.TestVsaResult.FrameType)
            {
                case WT_DEMOD_ENUM.WT_DEMOD_11B:
                    if (packageResult.AvgResult.EVM.EvmValid)
                    {
                        // In the 11B layout, row 0 holds RMS EVM and row 1 peak EVM. Values in dB
                        // get two decimals and percentages three, so -24.5 dB and 5.96 % print as
                        // "-24.50dB" and "5.960%".
                        m_normalValueList[0].Value1 = packageResult.AvgResult.EVM.EVM_All_RMS_dB.ToString("F2") + "dB";
                        m_normalValueList[0].Value2 = packageResult.AvgResult.EVM.EVM_All_RMS_percent.ToString("F3") + "%";
                        m_normalValueList[1].Value1 = packageResult.AvgResult.EVM.EVM_All_Peak_dB.ToString("F2") + "dB";
                        m_normalValueList[1].Value2 = packageResult.AvgResult.EVM.EVM_All_Peak_percent.ToString("F3") + "%";

                        // Only the peak row is flagged in this layout. Hint is true when peak EVM
                        // in dB is above the package's EvmSpecification: -20 against a spec of -22
                        // sets it, and -25 clears it.
                        m_normalValueList[1].Hint = packageResult.AvgResult.EVM.EVM_All_Peak_dB > packageResult.EvmSpecification;
                    }
                    else
                    {
                        m_normalValueList[0].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[0].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[1].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[1].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[1].Hint = false;
                    }

                    // Frame power sits at row 3 here, one row earlier than in the default layout,
                    // because the 11B layout has only two EVM rows.
                    if (packageResult.AvgResult.Power.FramePowerValid)
                    {
                        m_normalValueList[3].Value1 = packageResult.AvgResult.Power.Power_Frame_RMS_dBm.ToString("F2") + "dBm";
                        m_normalValueList[3].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_Frame_RMS_mw);
                    }
                    else
                    {
                        m_normalValueList[3].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[3].Value2 = Resource1.InvalidValueText;
                    }
                    // Total and peak power have no validity flag, so this branch writes them for
                    // every result.
                    m_normalValueList[4].Value1 = packageResult.AvgResult.Power.Power_All_RMS_dBm.ToString("F2") + "dBm";
                    m_normalValueList[4].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_RMS_mw);
                    m_normalValueList[5].Value1 = packageResult.AvgResult.Power.Power_All_Peak_dBm.ToString("F2") + "dBm";
                    m_normalValueList[5].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_Peak_mw);
                 
                    if (packageResult.AvgResult.FreqError.FeqValid)
                    {
                        // The offset in Hz is divided by 1000 for the second column, so 12345 Hz
                        // prints as "12.345KHz".
                        m_normalValueList[7].Value1 = packageResult.AvgResult.FreqError.CarrierFrqOffsetPpm.ToString("F2") + "ppm";
                        m_normalValueList[7].Value2 = (packageResult.AvgResult.FreqError.CarrierFrqOffsetHz / 1000d).ToString("F3") + "KHz";
                    }
                    else
                    {
                        m_normalValueList[7].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[7].Value2 = Resource1.InvalidValueText;
                    }
                    break;
                // The Bluetooth layout has no EVM rows. Power moves up to rows 0 to 2, and row 4
                // shows the data rate in the default numeric format with no validity check, so 3
                // prints as "3Mbps".
                case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                    if (packageResult.AvgResult.Power.FramePowerValid)
                    {
                        m_normalValueList[0].Value1 = packageResult.AvgResult.Power.Power_Frame_RMS_dBm.ToString("F2") + "dBm";
                        m_normalValueList[0].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_Frame_RMS_mw);
                    }else
                    {
                        m_normalValueList[0].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[0].Value2 = Resource1.InvalidValueText;
                    }
                    m_normalValueList[1].Value1 = packageResult.AvgResult.Power.Power_All_RMS_dBm.ToString("F2") + "dBm";
                    m_normalValueList[1].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_RMS_mw);
                    m_normalValueList[2].Value1 = packageResult.AvgResult.Power.Power_All_Peak_dBm.ToString("F2") + "dBm";
                    m_normalValueList[2].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_Peak_mw);
                    m_normalValueList[4].Value1 = packageResult.DataRate.ToString() + "Mbps";
                    break;
                // The default layout, used for every frame type other than 11B and Bluetooth,
                // including the unknown type.
                default:
                    if (packageResult.AvgResult.EVM.EvmValid)
                    {
                        m_normalValueList[0].Value1 = packageResult.AvgResult.EVM.EVM_All_RMS_dB.ToString("F2") + "dB";
                        m_normalValueList[0].Value2 = packageResult.AvgResult.EVM.EVM_All_RMS_percent.ToString("F3") + "%";
                        // Here the RMS row 0 carries the Hint. It is compared against
                        // EvmSpecification the same way the 11B branch compares its peak row.
                        m_normalValueList[0].Hint = packageResult.AvgResult.EVM.EVM_All_RMS_dB>packageResult.EvmSpecification;
                        m_normalValueList[1].Value1 = packageResult.AvgResult.EVM.EVM_Data_RMS_dB.ToString("F2") + "dB";
                        m_normalValueList[1].Value2 = packageResult.AvgResult.EVM.EVM_Data_RMS_percent.ToString("F3") + "%";
                        // Pilot EVM has its own flag. When that flag is false, only row 2 shows
                        // the invalid text, and rows 0 and 1 keep their numbers.
                        if (packageResult.AvgResult.EVM.PilotsValid)
                        {
                            m_normalValueList[2].Value1 = packageResult.AvgResult.EVM.EVM_Pilots_RMS_dB.ToString("F2") + "dB";
                            m_normalValueList[2].Value2 = packageResult.AvgResult.EVM.EVM_Pilots_RMS_percent.ToString("F3") + "%";
                        }
                        else
                        {
                            m_normalValueList[2].Value1 = Resource1.InvalidValueText;
                            m_normalValueList[2].Value2 = Resource1.InvalidValueText;
                        }
                        // Gain and phase imbalance are written only inside the EvmValid branch.
                        // The phase value goes through GetQuadErrorString, which chooses its unit.
                        m_normalValueList[11].Value1 = packageResult.AvgResult.EVM.Gain_Imbalance.ToString("F3") + "dB";
                        m_normalValueList[12].Value1 = GetQuadErrorString(packageResult.AvgResult.EVM.Quad_Error);
                    }
                    else
                    {
                        m_normalValueList[0].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[0].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[0].Hint = false;
                        m_normalValueList[1].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[1].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[2].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[2].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[11].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[12].Value1 = Resource1.InvalidValueText;

                    }
                    if (packageResult.AvgResult.Power.FramePowerValid)
                    {
                        m_normalValueList[4].Value1 = packageResult.AvgResult.Power.Power_Frame_RMS_dBm.ToString("F2") + "dBm";
                        m_normalValueList[4].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_Frame_RMS_mw);
                    }
                    else 
                    {
                        m_normalValueList[4].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[4].Value2 = Resource1.InvalidValueText;
                    }
                    m_normalValueList[5].Value1 = packageResult.AvgResult.Power.Power_All_RMS_dBm.ToString("F2") + "dBm";
                    m_normalValueList[5].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_RMS_mw);
                    m_normalValueList[6].Value1 = packageResult.AvgResult.Power.Power_All_Peak_dBm.ToString("F2") + "dBm";
                    m_normalValueList[6].Value2 = GetPowerString(packageResult.AvgResult.Power.Power_All_Peak_mw);

                    if (packageResult.AvgResult.FreqError.FeqValid)
                    {
                        m_normalValueList[8].Value1 = packageResult.AvgResult.FreqError.CarrierFrqOffsetPpm.ToString("F2") + "ppm";
                        m_normalValueList[8].Value2 = (packageResult.AvgResult.FreqError.CarrierFrqOffsetHz / 1000d).ToString("F3") + "KHz";
                        // Clock error comes from the same frequency result, so it shares FeqValid.
                        // It is skipped on WT200, where row 10 has no label.
                        if (devType!=TesterType.WT200)
                        {
                            m_normalValueList[10].Value1 = packageResult.AvgResult.FreqError.DACFrqOffset.ToString("F2") + "ppm";
                        }
                    }
                    else
                    {
                        m_normalValueList[8].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[8].Value2 = Resource1.InvalidValueText;
                        if (devType != TesterType.WT200)
                        {
                            m_normalValueList[10].Value1 = Resource1.InvalidValueText;
                        }
                    }
                    // Carrier leakage has no validity check in this branch and is written in dB
                    // with two decimals.
                    m_normalValueList[9].Value1 = packageResult.LOLeakage.ToString("F2") + "dB";
                    
                    break;
            }
        }

        /// <summary>
        /// Puts the invalid text into every value row of the given layout and clears the EVM Hint
        /// flags, leaving headers and separator rows untouched. The row sets match DisplayResult:
        /// 11B uses rows 0-1, 3-5 and 7; Bluetooth uses 0-2 and 4; the default uses 0-2, 4-6 and
        /// 8-12, skipping 10 on WT200. StartDisplay passes the stored layout, which is the one
        /// whose headers are on screen.
        /// </summary>
        private void ResetValueOfItems(WT_DEMOD_ENUM frameType,TesterType devType)
        {
            switch (frameType)
            {
                case WT_DEMOD_ENUM.WT_DEMOD_11B:
                    // The loop bounds are exclusive. i < 2 covers rows 0 and 1, and i < 6 in the
                    // next loop covers rows 3 to 5, skipping separator row 2.
                    for (int i = 0; i < 2; i++)
                    {
                        m_normalValueList[i].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[i].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[i].Hint = false;
                    }
                    for (int i = 3; i < 6; i++)
                    {
                        m_normalValueList[i].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[i].Value2 = Resource1.InvalidValueText;
                    }
                    m_normalValueList[7].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[7].Value2 = Resource1.InvalidValueText;

                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                    m_normalValueList[0].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[0].Value2 = Resource1.InvalidValueText;
                    m_normalValueList[1].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[1].Value2 = Resource1.InvalidValueText;
                    m_normalValueList[2].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[2].Value2 = Resource1.InvalidValueText;
                    // Only Value1 of the data-rate row is set, because that is the only field
                    // DisplayResult writes for it.
                    m_normalValueList[4].Value1 = Resource1.InvalidValueText;
                    break;
                default:
                    for (int i = 0; i < 3; i++)
                    {
                        m_normalValueList[i].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[i].Value2 = Resource1.InvalidValueText;
                        m_normalValueList[i].Hint = false;
                    }
                    for (int i = 4; i < 7; i++)
                    {
                        m_normalValueList[i].Value1 = Resource1.InvalidValueText;
                        m_normalValueList[i].Value2 = Resource1.InvalidValueText;
                    }
                    m_normalValueList[8].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[8].Value2 = Resource1.InvalidValueText;
                    m_normalValueList[9].Value1 = Resource1.InvalidValueText;
                    if (devType != TesterType.WT200)
                    {
                        m_normalValueList[10].Value1 = Resource1.InvalidValueText;
                    }
                    m_normalValueList[11].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[12].Value1 = Resource1.InvalidValueText;
                    break;
            }
        }

        /// <summary>
        /// Relabels the 13 rows for one layout. It sets each labelled row's Header, VIPValue and
        /// SingleValue, and it blanks the Header and both values of every row the layout leaves
        /// unused. Values of labelled rows are left as they were, except Bluetooth row 4 and
        /// default row 10, so the caller must write or reset them afterwards, as DisplayResult does
        /// straight away.
        /// </summary>
        private void ResetItemForFramType(WT_DEMOD_ENUM frameType,TesterType devType,double dataRate)
        {
            switch (frameType)
            {
                // The 11B layout has two EVM rows, with VIPValue on the peak row, then power at
                // rows 3-5, frequency offset at row 7, and rows 8-12 blank.
                case WT_DEMOD_ENUM.WT_DEMOD_11B:
                    m_normalValueList[0].Header = "EVM(All)";
                    m_normalValueList[0].VIPValue = false;
                    m_normalValueList[0].SingleValue = false;
                    m_normalValueList[0].Hint = false;

                    m_normalValueList[1].Header = "EVM(Peak)";
                    m_normalValueList[1].VIPValue = true;
                    m_normalValueList[1].SingleValue = false;
                    m_normalValueList[0].Hint = false;

                    m_normalValueList[2].Header = string.Empty;
                    m_normalValueList[2].Value1 = string.Empty;
                    m_normalValueList[2].Value2 = string.Empty;

                    m_normalValueList[3].Header = "Power(Frame)";
                    m_normalValueList[3].VIPValue = true;
                    m_normalValueList[3].SingleValue = false;

                    m_normalValueList[4].Header = "Power(All)";
                    m_normalValueList[4].VIPValue = false;
                    m_normalValueList[4].SingleValue = false;

                    m_normalValueList[5].Header = "Power(Peak)";
                    m_normalValueList[5].VIPValue = false;
                    m_normalValueList[5].SingleValue = false;

                    m_normalValueList[6].Header = string.Empty;
                    m_normalValueList[6].Value1 = string.Empty;
                    m_normalValueList[6].Value2 = string.Empty;

                    m_normalValueList[7].Header = "Carrier Freq. Offset";
                    m_normalValueList[7].VIPValue = true;
                    m_normalValueList[7].SingleValue = false;
                    // Rows 8 to 12 are cleared in one loop, because the 11B layout shows no
                    // leakage, clock or imbalance values.
                    for (int i = 8; i < 13; i++)
                    {
                        m_normalValueList[i].Header = string.Empty;
                        m_normalValueList[i].Value1 = string.Empty;
                        m_normalValueList[i].Value2 = string.Empty;
                    }
                    break;
                // The Bluetooth layout has power at rows 0-2 and the data rate at row 4. Row 4 is
                // a single-value row that starts at the invalid text, and rows 5 to 12 are blank.
                case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                    m_normalValueList[0].Header = "Power(Frame)";
                    m_normalValueList[0].VIPValue = true;
                    m_normalValueList[0].SingleValue = false;
                    m_normalValueList[0].Hint = false;

                    m_normalValueList[1].Header = "Power(All)";
                    m_normalValueList[1].VIPValue = false;
                    m_normalValueList[1].SingleValue = false;
                    m_normalValueList[1].Hint = false;

                    m_normalValueList[2].Header = "Power(Peak)";
                    m_normalValueList[2].VIPValue = false;
                    m_normalValueList[2].SingleValue = false;

                    m_normalValueList[3].Header = string.Empty;
                    m_normalValueList[3].Value1 = string.Empty;
                    m_normalValueList[3].Value2 = string.Empty;

                    m_normalValueList[4].Header = "Data Rate";
                    m_normalValueList[4].VIPValue = false;
                    m_normalValueList[4].SingleValue = true;
                    m_normalValueList[4].Value1 = Resource1.InvalidValueText;
                    m_normalValueList[4].Value2 = string.Empty;

                    for (int i = 5; i < 13; i++)
                    {
                        m_normalValueList[i].Header = string.Empty;
                        m_normalValueList[i].Value1 = string.Empty;
                        m_normalValueList[i].Value2 = string.Empty;
                    }
                    break;
                // The default layout, with the same arrangement InitItems builds; row 10 depends
                // on devType.
                default:
                    m_normalValueList[0].Header = "EVM(All)";
                    m_normalValueList[0].VIPValue = true;
                    m_normalValueList[0].SingleValue = false;
                    m_normalValueList[0].Hint = false;

                    m_normalValueList[1].Header = "EVM(Data)";
                    m_normalValueList[1].VIPValue = false;
                    m_normalValueList[1].SingleValue = false;
                    m_normalValueList[1].Hint = false;

                    m_normalValueList[2].Header = "EVM(Pilots)";
                    m_normalValueList[2].VIPValue = false;
                    m_normalValueList[2].SingleValue = false;

                    m_normalValueList[3].Header = string.Empty;
                    m_normalValueList[3].Value1 = string.Empty;
                    m_normalValueList[3].Value2 = string.Empty;

                    m_normalValueList[4].Header = "Power(Frame)";
                    m_normalValueList[4].VIPValue = true;
                    m_normalValueList[4].SingleValue = false;

                    m_normalValueList[5].Header = "Power(All)";
                    m_normalValueList[5].VIPValue = false;
                    m_normalValueList[5].SingleValue = false;

                    m_normalValueList[6].Header = "Power(Peak)";
                    m_normalValueList[6].VIPValue = false;
                    m_normalValueList[6].SingleValue = false;

                    m_normalValueList[7].Header = string.Empty;
                    m_normalValueList[7].Value1 = string.Empty;
                    m_normalValueList[7].Value2 = string.Empty;

                    m_normalValueList[8].Header = "Carrier Freq. Offset";
                    m_normalValueList[8].VIPValue = true;
                    m_normalValueList[8].SingleValue = false;

                    m_normalValueList[9].Header = "Carrier Leakage";
                    m_normalValueList[9].VIPValue = false;
                    m_normalValueList[9].SingleValue = true;

                    // On WT200 the clock error row stays blank. DisplayResult and
                    // ResetValueOfItems skip row 10 for that model, so it never gets a value.
                    m_normalValueList[10].SingleValue = true;
                    m_normalValueList[10].Value2 = string.Empty;
                    if (devType!=TesterType.WT200)
                    {
                        m_normalValueList[10].Header = "Symbol Clock Error";
                        m_normalValueList[10].Value1 = Resource1.InvalidValueText;
                    }
                    else
                    {
                        m_normalValueList[10].Header = string.Empty;
                        m_normalValueList[10].Value1 = string.Empty;
                    }

                    m_normalValueList[11].Header = "Gain Imbalance";
                    m_normalValueList[11].VIPValue = false;
                    m_normalValueList[11].SingleValue = true;

                    m_normalValueList[12].Header = "Phase Imbalance";
                    m_normalValueList[12].VIPValue = false;
                    m_normalValueList[12].SingleValue = true;
                    break;
            }
        }


        /// <summary>
        /// One-time setup, guarded by m_loaded. It builds the rows, binds them, fills the averaging
        /// combo box and hooks both sync handlers. Running it a second time would add another 13
        /// rows and a second handler to each event.
        /// </summary>
        private void Reset()
        {
            if (!m_loaded)
            {
                InitItems();
                otherInfoView.ItemsSource = m_normalValueList;

                cboxAvgTimes.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(AvgTimes));
                // The initial selection is set before SelectionChanged is hooked, so loading does
                // not write the current value straight back to AvgParameters. If no enum item
                // matches, Find returns null and the combo box starts with nothing selected.
                cboxAvgTimes.SelectedItem = ((List<ComboBoxItemFromEnum>)cboxAvgTimes.DataContext).Find(item => item.Value == VSAResult.AvgParameters.AveragingTimes);
                cboxAvgTimes.SelectionChanged+=new SelectionChangedEventHandler(cboxAvgTimes_SelectionChanged);
                // Hooked here and removed in Dispose, so the combo box follows AveragingTimes when
                // it is changed elsewhere.
                VSAResult.AvgParameters.PropertyChanged+=new PropertyChangedEventHandler(AvgParameters_PropertyChanged);
                m_loaded = true;
            }
        }

        /// <summary>
        /// When the selection actually changes, setting SelectedItem raises SelectionChanged, which
        /// writes the same value back into AveragingTimes. If no item matches, Find returns null,
        /// and the null check in cboxAvgTimes_SelectionChanged skips the write.
        /// </summary>
        void AvgParameters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AveragingTimes")
            {
                cboxAvgTimes.SelectedItem = ((List<ComboBoxItemFromEnum>)cboxAvgTimes.DataContext).Find(item => item.Value == VSAResult.AvgParameters.AveragingTimes);
            }
        }

        /// <summary>
        /// Picks the largest unit whose threshold the milliwatt value strictly exceeds and prints
        /// three decimals. For example, 0.5 mW passes the 0.001 test and becomes "500.000uW", while
        /// exactly 1000 mW fails the &gt; 1000 test and prints as "1000.000mW". Zero and negative
        /// values fall through to the last branch, so 0 prints as "0.000pW".
        /// </summary>
        private string GetPowerString(double powerInmW)
        {
            string ret = string.Empty;
            if (powerInmW > 1000d)
            {
                ret = (powerInmW / 1000d).ToString("F3") + "W";
            }else if (powerInmW>1)
            {
                ret = powerInmW.ToString("F3") + "mW";
            }
            else if (powerInmW>0.001)
            {
                ret = (powerInmW * 1000).ToString("F3") + "uW";
            }
            else if (powerInmW>0.000001)
            {
                ret = (powerInmW * 1000000).ToString("F3") + "nW";
            }
            else
            {
                ret = (powerInmW * 1000000000).ToString("F3") + "pW";
            }
            return ret;
        }

        /// <summary>
        /// Chooses the unit from the absolute value but scales the signed value, so negative values
        /// keep their sign: -0.25 has magnitude 0.25, passes the &gt;= 0.001 test and becomes
        /// "-250.000mdeg". The thresholds here are inclusive, unlike in GetPowerString, so exactly
        /// 1 prints as "1.000deg", and 0 reaches the last branch as "0.000ndeg".
        /// </summary>
        private string GetQuadErrorString(double quardErr)
        {
            string ret=string.Empty;
            double absQuardErr=Math.Abs(quardErr);
            if (absQuardErr>=1000)
            {
                ret = (quardErr / 1000).ToString("F3") + "Kdeg";
            }
            else if (absQuardErr>=1)
            {
                ret = quardErr.ToString("F3") + "deg";
            }
            else if (absQuardErr>=0.001)
            {
                ret = (quardErr * 1000).ToString("F3") + "mdeg";
            }else if (absQuardErr>=0.000001)
            {
                ret = (quardErr * 1000000).ToString("F3") + "udeg";
            }else
            {
                ret = (quardErr * 1000000000).ToString("F3") + "ndeg";
            }
            return ret;
        }
        #endregion

        #region Event Handle
        /// <summary>
        /// Opens the control's ContextMenu when the right button is pressed, unless an earlier
        /// handler has already marked the event handled. Because this is the tunnelling preview
        /// event, it runs before child elements see the press. The event is not marked handled
        /// here, so the press still reaches the children.
        /// </summary>
        private void VSABaseControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                ContextMenu menu = ContextMenu;
                if (e.ChangedButton == MouseButton.Right)
                {
                    if (menu != null)
                    {
                        menu.IsOpen = true;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes the chosen enum value into the averaging parameters. A null selection, such as
        /// when no item matched in Reset or AvgParameters_PropertyChanged, writes nothing.
        /// </summary>
        private void cboxAvgTimes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum item = cboxAvgTimes.SelectedItem as ComboBoxItemFromEnum;
            if(item!=null)
                VSAResult.AvgParameters.AveragingTimes=item.Value;
        }
    }
}
