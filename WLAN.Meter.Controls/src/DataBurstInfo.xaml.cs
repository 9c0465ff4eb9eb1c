/*
 * Shows per-burst details and signal-field status for the latest analysis result. A list holds
 * named data bursts with modulation, symbol length, power and EVM, and text fields show the HT-SIG
 * CRC state, the frame format and the L-SIG state. StartDisplay rebuilds the observable row
 * collection and sets the text fields from m_mainBorad.TestVsaResult, or resets everything when
 * the result is invalid. OnLoaded binds the collection to the list view once, so later Clear and
 * Add calls update the display without rebinding.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.Common;
using System.Collections.ObjectModel;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// DataBurstInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DataBurstInfo : VsaDisplayingControl
    {
        /// <summary>
        /// Placeholder texts shown when a field has no valid data.
        /// </summary>
        private static readonly string m_noneText = "None";
        private static readonly string m_invalidText = Resource1.InvalidValueText;
        private static readonly string m_unknownText = "Unknown";

        /// <summary>
        /// Set as the list view's ItemsSource on first load; StartDisplay clears and refills it in
        /// place, which keeps that binding live.
        /// </summary>
        private ObservableCollection<DataBurstItem> m_gridValueList = new ObservableCollection<DataBurstItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBurstInfo"/> class.
        /// </summary>
        public DataBurstInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the context menu on a right-button press that has not already been handled.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Starts the display.
        /// </summary>
        protected override void StartDisplay()
        {
            // Everything below needs a valid result; otherwise all fields are reset.
            if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
            {
                //Data burst information
                this.m_gridValueList.Clear();

                if (m_mainBorad.TestVsaResult.DataBurstValid)
                {
                    int burstItemCount = m_mainBorad.TestVsaResult.DataBurst.Length;

                    StructuresDefinition.st11N_DataBurstInfo itemData;
                    for (int i = 0; i < burstItemCount; i++)
                    {
                        // Entries with validflag 0 are skipped, so there can be fewer rows than
                        // array entries.
                        if (m_mainBorad.TestVsaResult.DataBurst[i].validflag != 0)
                        {
                            itemData = m_mainBorad.TestVsaResult.DataBurst[i];

                            // The name is ASCII bytes with NUL padding removed; each measured
                            // value shows the invalid text when its own flag is 0, while symbol
                            // length is always shown.
                            this.m_gridValueList.Add
                                (
                                    new DataBurstItem()
                                    {

                                        Header = System.Text.Encoding.ASCII.GetString(itemData.name).Replace("\0", ""),

                                        Value1 = itemData.ModFmtflag != 0 ? ResultParamters.GetEnumerationDescription(itemData.ModFmt) : m_invalidText,

                                        Value2 = itemData.Len_sym.ToString(),

                                        Value3 = itemData.pwrflag != 0 ? itemData.Pwr_dBm.ToString() : m_invalidText,

                                        Value4 = itemData.EVMflag != 0 ? itemData.EVM_dB.ToString() : m_invalidText
                                    }
                                );
                        }
                    }
                }


                //Format
                if (m_mainBorad.TestVsaResult.HTSignalValid && (m_mainBorad.TestVsaResult.HTSignal.validflag != 0))
                {
                    // HT-SIG shows only whether its CRC passed.
                    this.txtHTSig.Text = (m_mainBorad.TestVsaResult.HTSignal.crc_passed != 0) ? "CRCPassed" : "CRCFailed";

                    // A format is named only for a positive bandwidth and frame type 1 or 2; for
                    // example, CBW 20 with type 2 gives "20MHz HT-GF 1 stream", where the stream
                    // count is the literal 1.
                    if (m_mainBorad.TestVsaResult.FrameN.CBW > 0)
                    {
                        //MF mode or GF mode
                        if (m_mainBorad.TestVsaResult.FrameN.type_frm == 1 ||
                            m_mainBorad.TestVsaResult.FrameN.type_frm == 2)
                        {
                            this.txtFormat.Text = string.Format
                            (
                                "{0}MHz {1} {2} stream",
                                m_mainBorad.TestVsaResult.FrameN.CBW,
                                (m_mainBorad.TestVsaResult.FrameN.type_frm == 1) ? "HT-MF" : "HT-GF",
                                1
                            );
                        }
                        else
                        {
                            this.txtFormat.Text = m_unknownText;
                        }
                    }
                    else
                    {
                        this.txtFormat.Text = m_unknownText;
                    }
                }
                else
                {
                    // Without a valid HT-SIG, the format is also reported as unknown.
                    this.txtHTSig.Text = m_noneText;
                    this.txtFormat.Text = m_unknownText;
                }


                //L-SIG Information
                if (m_mainBorad.TestVsaResult.LSignalValid && (m_mainBorad.TestVsaResult.LSignal.validflag != 0))
                {
                    //Always display parity OK.
                    this.txtLSig.Text = "ParityOK";
                }
                else
                {
                    this.txtLSig.Text = m_noneText;
                }
            }
            else //all invalid
            {
                // A missing or invalid result clears the rows and resets all three text fields.
                ResetAllValue();
            }
        }

        private void ResetAllValue()
        {
            this.m_gridValueList.Clear();

            this.txtFormat.Text = m_unknownText;
            this.txtHTSig.Text = m_noneText;
            this.txtLSig.Text = m_noneText;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first, then the menu items and rows are emptied.
            base.Dispose();
            this.m_menuItems.Clear();
            this.m_gridValueList.Clear();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Loaded"/> event.
        /// </summary>
        /// <param name="sender">Object that fires the event.</param>
        /// <param name="e">State information and event data associated with the routed event.</param>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);

            // m_loaded makes the binding happen only once even if Loaded fires again;
            // LoadedExternalProcess still runs on every load.
            if (!m_loaded)
            {
                this.lstview.ItemsSource = this.m_gridValueList;
                this.m_loaded = true;
            }

            this.LoadedExternalProcess();
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the divider as wide as the panel plus the scrolled-off part, minus 2: a width
            // of 400 and an offset of 50 give 448.
            this.txtDivider.Width = containerPanle.ActualWidth + e.HorizontalOffset - 2;
        }
    }
}
