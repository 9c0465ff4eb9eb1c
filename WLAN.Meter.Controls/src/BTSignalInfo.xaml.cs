/*
 * Shows a fixed list of Bluetooth measurement rows, each a header and a text value, and fills the
 * values from the latest analysis result. OnLoaded builds sixteen StringHeaderValueItem rows in a
 * fixed order, binds them to itemList and then marks the control as loaded. StartDisplay later
 * overwrites values by position, so the row order in InitItems and the indices used elsewhere must
 * stay in step. Which rows get numbers depends on the packet's data rate: 1M fills the drift and
 * delta-F rows, 2M and 3M fill the Omega and DEVM rows, and any other rate or an invalid result
 * shows the invalid text in every row. Frequencies pass through GetFrequencyDescription, which
 * picks a scaled unit.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using WLAN.Meter.Common;
using System.Collections.ObjectModel;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for BTSignalInfo.xaml
    /// </summary>
    public partial class BTSignalInfo : VsaDisplayingControl
    {
        #region construction function and destruction function

        /// <summary>
        /// Default construction function
        /// </summary>
        public BTSignalInfo()
        {
            InitializeComponent();
        }
        #endregion

        #region IDisplayPlotCharts Members

        /// <summary>
        /// StartDisplay
        /// </summary>
        protected override void StartDisplay()
        {
            // Every link in the chain must be present and flagged valid. A missing board, an
            // invalid result or an invalid Bluetooth block goes to ResetItemValues, so numbers
            // from an earlier packet never stay on screen. Every index below assumes the sixteen
            // rows built by InitItems already exist.
            if (this.m_mainBorad != null && this.m_mainBorad.TestVsaResult.ResultValid
                       && this.m_mainBorad.TestVsaResult.BtInfo != null && this.m_mainBorad.TestVsaResult.BtInfo.Valid)
            {
                // Row 0 is filled before the switch for every rate. The default branch then resets
                // it again, so for an unrecognised rate it also shows the invalid text.
                this.m_desItemList[0].Value = GetFrequencyDescription(
                    this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.Init_Freq_Error);
                switch (this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DataRate)
                {
                    // At the 1M rate the EDR rows 2-4 and 6-10 do not apply and are set to the
                    // invalid text. Only the basic-rate rows 12-15 may carry numbers.
                    case BluetoothDtaRate.enBT_DATARATE_1M:
                        this.m_desItemList[2].Value = m_invalidText;
                        this.m_desItemList[3].Value = m_invalidText;
                        this.m_desItemList[4].Value =m_invalidText;
                        this.m_desItemList[6].Value =m_invalidText;
                        this.m_desItemList[7].Value = m_invalidText;
                        this.m_desItemList[8].Value = m_invalidText;
                        this.m_desItemList[9].Value = m_invalidText;
                        this.m_desItemList[10].Value = m_invalidText;
                        // Each basic-rate group has its own valid flag. A flag of zero makes its
                        // rows show the invalid text instead of a number from the detail block.
                        if (this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Delta_F1_validflag != 0)
                        {
                            this.m_desItemList[13].Value = GetFrequencyDescription(
                                this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Delta_F1_Av);
                        }
                        else
                        {
                            this.m_desItemList[13].Value =m_invalidText;
                        }
                        // The Delta F2 flag also gates row 12, so frequency drift is shown only
                        // when that flag is nonzero.
                        if (this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Delta_F2_validflag != 0)
                        {
                            this.m_desItemList[12].Value = GetFrequencyDescription(
                                this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Freq_Drift);
                            this.m_desItemList[14].Value = GetFrequencyDescription(
                                this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Delta_F2_Max);
                            this.m_desItemList[15].Value = GetFrequencyDescription(
                                this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForBR.Delta_F2_Avg);
                            
                        }
                        else
                        {
                            this.m_desItemList[12].Value = m_invalidText;
                            this.m_desItemList[14].Value = m_invalidText;
                            this.m_desItemList[15].Value = m_invalidText;
                        }
                        break;
                    // The 2M and 3M rates set the basic-rate rows 12-15 to the invalid text and
                    // fill the EDR rows. The two branches differ only in the DEVM limit written
                    // into row 10's header.
                    case BluetoothDtaRate.enBT_DATARATE_2M:
                        this.m_desItemList[12].Value = m_invalidText;
                        this.m_desItemList[13].Value = m_invalidText;
                        this.m_desItemList[14].Value = m_invalidText;
                        this.m_desItemList[15].Value = m_invalidText;

                        this.m_desItemList[2].Value = GetFrequencyDescription(
                            this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Omega_i);
                        this.m_desItemList[3].Value = GetFrequencyDescription(
                            this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Max_Omega_io);
                        this.m_desItemList[4].Value = GetFrequencyDescription(
   this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Max_Omega_o);
                        // DEVM values are printed as stored, with two decimals and a percent sign
                        // appended. No scaling happens here.
                        this.m_desItemList[6].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM_Avg.ToString("f2") + "%";
                        this.m_desItemList[7].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM_Peak.ToString("f2") + "%";
                        this.m_desItemList[8].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_Diff_Power.ToString("f2") + "dB";
                        this.m_desItemList[9].Value = GetFrequencyDescription(
                            this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_Max_FreqVar);
                        // Row 10 is the only row whose header changes at run time. InitItems
                        // starts it at 20%, and it keeps whichever limit the last EDR packet set,
                        // because neither the 1M branch nor ResetItemValues rewrites headers.
                        this.m_desItemList[10].Header = "EDR DEVM < 30% : ";
                        this.m_desItemList[10].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM.ToString("f2") + "%";
                        break;
                    case BluetoothDtaRate.enBT_DATARATE_3M:
                        this.m_desItemList[12].Value = m_invalidText;
                        this.m_desItemList[13].Value = m_invalidText;
                        this.m_desItemList[14].Value = m_invalidText;
                        this.m_desItemList[15].Value = m_invalidText;

                        this.m_desItemList[2].Value = GetFrequencyDescription(
                              this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Omega_i);
                        this.m_desItemList[3].Value = GetFrequencyDescription(
                            this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Max_Omega_io);
                        this.m_desItemList[4].Value = GetFrequencyDescription(
   this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.Max_Omega_o);
                        this.m_desItemList[6].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM_Avg.ToString("f2") + "%";
                        this.m_desItemList[7].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM_Peak.ToString("f2") + "%";
                        this.m_desItemList[8].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_Diff_Power.ToString("f2") + "dB";
                        this.m_desItemList[9].Value = GetFrequencyDescription(
                            this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_Max_FreqVar);
                        this.m_desItemList[10].Header = "EDR DEVM < 20% : ";
                        this.m_desItemList[10].Value = this.m_mainBorad.TestVsaResult.BtInfo.BTPacketInfo.DetailForEDR.EDR_DEVM.ToString("f2") + "%";
                        break;
                    // Any other data rate is treated like an invalid result.
                    default:
                        this.ResetItemValues();

                        break;
                }

            }
            else
            {
                this.ResetItemValues();
            }

        }
        /// <summary>
        /// Remove handlers and release resources
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first and then both lists are emptied. After this, rows must not
            // be written again, since the list holds no items.
            base.Dispose();
            this.m_desItemList.Clear();
            this.m_menuItems.Clear();
        }

        #endregion

        #region private function

        /// <summary>
        /// Control loaded event
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">param</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Rows are created before binding, so itemList receives a populated collection. The
            // base handler runs next, and m_loaded is set last, so anything that checks it sees a
            // fully initialised control.
            this.InitItems();
            itemList.ItemsSource = m_desItemList;
            base.OnLoaded(sender, e);
            this.LoadedExternalProcess();
            this.m_loaded = true;
        }

        /// <summary>
        /// init item
        /// </summary>
        private void InitItems()
        {
            // The index order defines the layout: 0 is the init frequency error, 2-4 are the Omega
            // values, 6-10 are the EDR DEVM and power rows, and 12-15 are the drift and delta-F
            // rows. StartDisplay and ResetItemValues address rows by these numbers.
            StringHeaderValueItem reportItem = new StringHeaderValueItem() { Header = "Init Freq Error : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            // The default-constructed rows at 1, 5 and 11 are never written by StartDisplay or
            // ResetItemValues. They separate the three groups.
            this.m_desItemList.Add(new StringHeaderValueItem());
            reportItem = new StringHeaderValueItem() { Header = "Omega_i : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "Max(Omega_io) : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "Max(Omega_o) : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            this.m_desItemList.Add(new StringHeaderValueItem());
            reportItem = new StringHeaderValueItem() { Header = "EDR DEVM Avg : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "EDR DEVM Peak : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "EDR Diff. Power : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "EDR Max Freq Var : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            // StartDisplay replaces this header with the 30% or 20% text, depending on the EDR
            // rate.
            reportItem = new StringHeaderValueItem() { Header = "EDR DEVM < 20% : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            this.m_desItemList.Add(new StringHeaderValueItem());
            reportItem = new StringHeaderValueItem() { Header = "Freq. Drift : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "Delta F1 Avg : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "Delta F2 Max : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
            reportItem = new StringHeaderValueItem() { Header = "Delta F2 Avg : ", Value = m_invalidText };
            this.m_desItemList.Add(reportItem);
        }

        /// <summary>
        /// Reset item values
        /// </summary>
        private void ResetItemValues()
        {
            // Writes the invalid text to every value row and skips the three separator rows.
            // Headers are left unchanged.
            this.m_desItemList[0].Value = m_invalidText;
            this.m_desItemList[2].Value = m_invalidText;
            this.m_desItemList[3].Value = m_invalidText;
            this.m_desItemList[4].Value = m_invalidText;
            this.m_desItemList[6].Value = m_invalidText;
            this.m_desItemList[7].Value = m_invalidText;
            this.m_desItemList[8].Value = m_invalidText;
            this.m_desItemList[9].Value = m_invalidText;
            this.m_desItemList[10].Value = m_invalidText;
            this.m_desItemList[12].Value = m_invalidText;
            this.m_desItemList[13].Value = m_invalidText;
            this.m_desItemList[14].Value = m_invalidText;
            this.m_desItemList[15].Value = m_invalidText;
        }
        /// <summary>
        /// Get frequency description(With Unit)
        /// </summary>
        /// <param name="freq">frequency (Hz)</param>
        /// <returns>Frequency description</returns>
        private string GetFrequencyDescription(double freq)
        {
            // The sign is removed first so the unit thresholds compare the magnitude. For example,
            // -1,234,567 becomes "-" plus 1,234,567, which passes the MHz test and formats as
            // "-1.23 MHz".
            string sign = freq < 0 ? "-" : "";
            freq = Math.Abs(freq);
            // The thresholds run from largest to smallest, so the first match picks the biggest
            // unit the magnitude reaches. The product 1000 * 1000 * 1000 is an int and still fits
            // in Int32.
            if (freq >= 1000 * 1000 * 1000)
            {
                sign += ((double)(freq / (1000 * 1000 * 1000))).ToString("f2") + " GHz";
            }
            else if (freq >= 1000 * 1000)
            {
                sign += ((double)(freq / (1000 * 1000))).ToString("f2") + " MHz";
            }
            else if (freq >= 1000)
            {
                sign += ((double)(freq / 1000)).ToString("f2") + " KHz";
            }
            else
            {
                // Values under 1000 stay in hertz; for example, 512.3 becomes "512.30 Hz". NaN
                // fails every comparison and also lands here.
                sign += freq.ToString("f2") + " Hz";
            }
            return sign;
        }
        /// <summary>
        /// Invalid text
        /// </summary>
        private static readonly string m_invalidText = Resource1.InvalidValueText;
        /// <summary>
        /// desc item lists
        /// </summary>
        private ObservableCollection<StringHeaderValueItem> m_desItemList = new ObservableCollection<StringHeaderValueItem>();
        #endregion

        /// <summary>
        /// Opens the control's context menu on a right-button press that no earlier handler has
        /// handled. Nothing happens when no ContextMenu is set.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }
    }
}
