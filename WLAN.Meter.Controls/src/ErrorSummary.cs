/*
 * Shows a fixed table of modulation-quality readings for the latest analyzed packet: EVM,
 * frequency error and IQ impairments. On the first load, OnLoaded builds 16 rows, three of them
 * blank separators, and binds them to lstview. The rows start out holding placeholder numbers.
 * When the board's result is valid, StartDisplay hands the packet to DisplayResult, which
 * overwrites rows by position, so the row order in OnLoaded and the indices in DisplayResult must
 * change together. A right-button press opens the control's context menu, and Dispose empties the
 * row list and the menu items.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// ErrorSummary.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorSummary : VsaDisplayingControl
    {
        /// <summary>
        /// Rows are addressed by position: 0–3 are the EVM rows, 4, 8 and 13 are blank, 5–7 are
        /// FreqErr, SymClkErr and CPE, 9–12 are the IQ rows, 14 is CrossPwr and 15 is SyncCorr.
        /// </summary>
        private ObservableCollection<ErrorSummaryItem> m_gridValueList = new ObservableCollection<ErrorSummaryItem>();
        public ErrorSummary()
        {
            InitializeComponent();
        }
        #region Mouse Event
        /// <summary>
        /// Events that an earlier handler already marked handled are ignored. A right press opens
        /// the context menu directly, if one is set, and any other button passes through untouched.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            if (e.ChangedButton == MouseButton.Right)
            {
                if (this.ContextMenu != null)
                {
                    this.ContextMenu.IsOpen = true;
                }
            }            
        }
        #endregion
        /// <summary>
        /// Only a valid result is written. Otherwise every row keeps the values it showed before.
        /// </summary>
        protected override void StartDisplay()
        {
            if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
            {
                PackageInfo packageInfo = m_mainBorad.TestVsaResult.PackageReslut;
                DisplayResult(packageInfo);
            }
        }
        /// <summary>
        /// Writes the packet's readings into the rows built in OnLoaded, at their fixed indices.
        /// A reading whose valid flag is off, and CPE, IQTimeSkew and SyncCorr, which the packet
        /// result does not hold, show the invalid-value text. The units stay in Value6.
        /// </summary>
        private void DisplayResult(PackageInfo packageResult)
        {
            string invalidText = Resource1.InvalidValueText;
            AveragebleInfo.EvmInfo evm = packageResult.AvgResult.EVM;
            AveragebleInfo.FreqErrorInfo freqError = packageResult.AvgResult.FreqError;

            // EVM, EVMPeak and DataEVM depend on EvmValid, and PilotEVM depends on PilotsValid. F3
            // keeps three decimals, so -29.1774 is shown as "-29.177".
            SetRowValue(0, evm.EvmValid ? evm.EVM_All_RMS_dB.ToString("F3") : invalidText);
            SetRowValue(1, evm.EvmValid ? evm.EVM_All_Peak_dB.ToString("F3") : invalidText);
            SetRowValue(2, evm.PilotsValid ? evm.EVM_Pilots_RMS_dB.ToString("F3") : invalidText);
            SetRowValue(3, evm.EvmValid ? evm.EVM_Data_RMS_dB.ToString("F3") : invalidText);
            // The frequency rows were built with Value5 only. Hz is shown in kHz.
            m_gridValueList[5].Value5 = freqError.FeqValid ? (freqError.CarrierFrqOffsetHz / 1000d).ToString("F3") : invalidText;
            // Row 6 is the SymClkErr row, in ppm. It takes DACFrqOffset as it stands, with no
            // scaling.
            m_gridValueList[6].Value5 = freqError.FeqValid ? freqError.DACFrqOffset.ToString("F3") : invalidText;
            m_gridValueList[7].Value5 = invalidText;
            // Row 9 is IQOffset. It has no validity check, so LOLeakage is always written. Row 14,
            // CrossPwr, is never written here.
            SetRowValue(9, packageResult.LOLeakage.ToString("F3"));
            SetRowValue(10, evm.EvmValid ? evm.Quad_Error.ToString("F3") : invalidText);
            SetRowValue(11, evm.EvmValid ? evm.Gain_Imbalance.ToString("F3") : invalidText);
            SetRowValue(12, invalidText);
            SetRowValue(15, invalidText);
        }
        /// <summary>
        /// Rows built with both Value1 and Value5 show the same reading in each.
        /// </summary>
        private void SetRowValue(int index, string value)
        {
            m_gridValueList[index].Value1 = value;
            m_gridValueList[index].Value5 = value;
        }
        /// <summary>
        /// Puts "--" into Value1 to Value4 of rows 0 to 4, including the blank row 4. The rows must
        /// exist first, which means OnLoaded has run; on an empty list the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private void ResetValueOfItems()
        {
            m_gridValueList[0].Value1 = "--";
            m_gridValueList[0].Value2 = "--";
            m_gridValueList[0].Value3 = "--";
            m_gridValueList[0].Value4 = "--";

            m_gridValueList[1].Value1 = "--";
            m_gridValueList[1].Value2 = "--";
            m_gridValueList[1].Value3 = "--";
            m_gridValueList[1].Value4 = "--";

            m_gridValueList[2].Value1 = "--";
            m_gridValueList[2].Value2 = "--";
            m_gridValueList[2].Value3 = "--";
            m_gridValueList[2].Value4 = "--";

            m_gridValueList[3].Value1 = "--";
            m_gridValueList[3].Value2 = "--";
            m_gridValueList[3].Value3 = "--";
            m_gridValueList[3].Value4 = "--";

            m_gridValueList[4].Value1 = "--";
            m_gridValueList[4].Value2 = "--";
            m_gridValueList[4].Value3 = "--";
            m_gridValueList[4].Value4 = "--"; 
        }

        #region IDisposable Members

        /// <summary>
        /// The base cleanup runs first. After that, the menu items and the bound rows are emptied.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_menuItems.Clear();
            m_gridValueList.Clear();
        }
        #endregion

        /// <summary>
        /// base.OnLoaded always runs first. The m_loaded guard builds the rows only once, so a
        /// later Loaded event does not append another 16 rows. LoadedExternalProcess runs on every
        /// load.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            if (!m_loaded)
            {
                // The numbers given here are placeholders. They stay visible until the first valid
                // result replaces them.
                ErrorSummaryItem evmLine = new ErrorSummaryItem() { Header = "EVM", Value1 = "29.177", Value5 = "29.177", Value6 = "dB" };
                ErrorSummaryItem evmPkLine = new ErrorSummaryItem() { Header = "EVMPeak", Value1 = "61.817", Value5 = "61.817", Value6 = "dB" };
                ErrorSummaryItem pilotLine = new ErrorSummaryItem() { Header = "PilotEVM", Value1 = "28.695", Value5 = "28.695", Value6 = "dB" };
                ErrorSummaryItem dataLine = new ErrorSummaryItem() { Header = "DataEVM", Value1 = "29.203", Value5 = "29.203", Value6 = "dB" };
                ErrorSummaryItem nullLine = new ErrorSummaryItem() { Header = string.Empty, Value1 = string.Empty, Value2 = string.Empty, Value3 = string.Empty, Value4 = string.Empty, Value5 = string.Empty, Value6 = string.Empty };
                ErrorSummaryItem freqErrLine = new ErrorSummaryItem() { Header = "FreqErr", Value5 = "-119.49", Value6 = "kHz" };
                ErrorSummaryItem symClkerrLine = new ErrorSummaryItem() { Header = "SymClkErr", Value5 = "-4.537", Value6 = "ppm" };
                ErrorSummaryItem cpeLine = new ErrorSummaryItem() { Header = "CPE", Value5 = "33.085", Value6 = "%ms" };
                ErrorSummaryItem nulllLine = new ErrorSummaryItem() { Header = string.Empty, Value1 = string.Empty, Value2 = string.Empty, Value3 = string.Empty, Value4 = string.Empty, Value5 = string.Empty, Value6 = string.Empty };
                ErrorSummaryItem ioffsetLine = new ErrorSummaryItem() { Header = "IQOffset", Value1 = "-42.967", Value5 = "-42.967", Value6 = "dB" };
                ErrorSummaryItem iquadLine = new ErrorSummaryItem() { Header = "IQQuadErr", Value1 = "-5.3807", Value5 = "-5.3807", Value6 = "deg" };
                ErrorSummaryItem iqgainLine = new ErrorSummaryItem() { Header = "IQGainlmb", Value1 = "-13.798", Value5 = "-13.798", Value6 = "dB" };
                ErrorSummaryItem iqskewLine = new ErrorSummaryItem() { Header = "IQTimeSkew", Value1 = "0.78062", Value5 = "0.78062", Value6 = "ns" };
                ErrorSummaryItem nullrLine = new ErrorSummaryItem() { Header = string.Empty, Value1 = string.Empty, Value2 = string.Empty, Value3 = string.Empty, Value4 = string.Empty, Value5 = string.Empty, Value6 = string.Empty };
                // Only Header and Value6 are set here, so no value columns are filled for this
                // row.
                ErrorSummaryItem cpowerLine = new ErrorSummaryItem() { Header = "CrossPwr", Value6 = string.Empty };
                ErrorSummaryItem syncCorrLine = new ErrorSummaryItem() { Header = "SyncCorr", Value1 = "0.07485", Value5 = "0.07485", Value6 = string.Empty };

               
                // The order of these Add calls fixes the indices that DisplayResult and
                // ResetValueOfItems write to.
                m_gridValueList.Add(evmLine);
                m_gridValueList.Add(evmPkLine);
                m_gridValueList.Add(pilotLine);
                m_gridValueList.Add(dataLine);
                m_gridValueList.Add(nullLine);
                m_gridValueList.Add(freqErrLine);
                m_gridValueList.Add(symClkerrLine);
                m_gridValueList.Add(cpeLine);
                m_gridValueList.Add(nulllLine);
                m_gridValueList.Add(ioffsetLine);
                m_gridValueList.Add(iquadLine);
                m_gridValueList.Add(iqgainLine);
                m_gridValueList.Add(iqskewLine);
                m_gridValueList.Add(nullrLine);
                m_gridValueList.Add(cpowerLine);
                m_gridValueList.Add(syncCorrLine);
                this.lstview.ItemsSource = m_gridValueList;
                m_loaded = true;
            }
            LoadedExternalProcess();
        }

    }
}
