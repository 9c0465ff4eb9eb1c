/*
 * Shows spectrum mask margin results as an eight-row list of frequency and power pairs, four lower
 * rows followed by four upper rows. On first load the rows are created once and bound to the list
 * view. StartDisplay blanks every row with the invalid-value text and then, when the board's VSA
 * result and spectral data are valid, fills rows from the margin arrays. How many margin entries
 * are flagged valid decides which rows the negative indices land in. Dispose empties both the base
 * menu items and the rows.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// MainBoard Sepectrum Margin
    /// </summary>
    public partial class SpectrumMaskMargins : VsaDisplayingControl
    {
        /// <summary>
        /// Backing collection for the list view; StartDisplay writes rows by position, so it must
        /// already hold the eight items added by InitItems or the indexing throws.
        /// </summary>
        private ObservableCollection<VSAValueItem> m_normalValueList = new ObservableCollection<VSAValueItem>();
        public SpectrumMaskMargins()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Rebuilds the displayed text from the board's latest VSA result; it only changes strings
        /// on existing rows and never adds or removes them.
        /// </summary>
        protected override void StartDisplay()
        {
            // Reset first so any row not refilled below, or every row when the result is invalid,
            // shows the invalid-value text instead of the previous measurement.
            foreach(var item in m_normalValueList)
            {
                item.Value1 = Resource1.InvalidValueText;
                item.Value2 = Resource1.InvalidValueText;
            }

            // All three checks must pass; with m_mainBorad null the condition short-circuits
            // before TestVsaResult is read.
            if(m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.SpectralValid)
            {
                // Counts entries whose valid flag is nonzero; only totals of 8, 6 or 4 fill any
                // rows, so any other count, such as 5 or 0, leaves every row at the invalid-value
                // text.
                int nValidCount = 0;

                for(int i = 0; i < m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild.Length; ++i)
                {
                    if(m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild[i] != 0)
                    {
                        nValidCount++;
                    }
                }

                // With eight valid entries the negative indices -1 to -4 go to rows 0 to 3 and the
                // positive indices 1 to 4 to rows 4 to 7; any other index value is ignored.
                if(nValidCount == 8)
                {
                    for(int i = 0; i < m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild.Length; ++i)
                    {
                        if(m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild[i] != 0)
                        {
                            // The row is chosen from margin_index, not from the array position i,
                            // so valid entries may appear in any order in the arrays.
                            switch(m_mainBorad.TestVsaResult.SpectrumStruct.margin_index[i])
                            {
                                case -1:
                                    // Frequency is divided by 1e6 and shown with one decimal, so
                                    // 2437000000 becomes 2437.0; power keeps two decimals, so
                                    // -35.456 becomes -35.46.
                                    m_normalValueList[0].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[0].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -2:
                                    m_normalValueList[1].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[1].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -3:
                                    m_normalValueList[2].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[2].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -4:
                                    m_normalValueList[3].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[3].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                // Positive indices start at row 4 in all three branches, because
                                // the first four rows hold the lower side.
                                case 1:
                                    m_normalValueList[4].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[4].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 2:
                                    m_normalValueList[5].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[5].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 3:
                                    m_normalValueList[6].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[6].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 4:
                                    m_normalValueList[7].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[7].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                else if(nValidCount == 6)
                {
                    for(int i = 0; i < m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild.Length; ++i)
                    {
                        if(m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild[i] != 0)
                        {
                            switch(m_mainBorad.TestVsaResult.SpectrumStruct.margin_index[i])
                            {
                                case -1:
                                    m_normalValueList[1].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[1].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -2:
                                    m_normalValueList[2].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[2].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -3:
                                    m_normalValueList[3].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[3].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 1:
                                    m_normalValueList[4].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[4].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 2:
                                    m_normalValueList[5].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[5].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 3:
                                    m_normalValueList[6].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[6].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                else if(nValidCount == 4)
                {
                    for(int i = 0; i < m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild.Length; ++i)
                    {
                        if(m_mainBorad.TestVsaResult.SpectrumStruct.margin_vaild[i] != 0)
                        {
                            switch(m_mainBorad.TestVsaResult.SpectrumStruct.margin_index[i])
                            {
                                // Example: index values -2, -1, 1 and 2 fill the Lower2 row from
                                // -1 and the Lower1 row from -2, then Upper1 and Upper2.
                                case -1:
                                    m_normalValueList[2].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[2].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case -2:
                                    m_normalValueList[3].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[3].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 1:
                                    m_normalValueList[4].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[4].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                case 2:
                                    m_normalValueList[5].Value1 = (m_mainBorad.TestVsaResult.SpectrumStruct.margin_freq[i] / 1e6).ToString("F1");
                                    m_normalValueList[5].Value2 = m_mainBorad.TestVsaResult.SpectrumStruct.margin_pwr[i].ToString("F2");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Base disposal runs first; clearing the ObservableCollection afterwards raises a
            // reset notification, so the bound list view empties too.
            base.Dispose();
            m_menuItems.Clear();
            m_normalValueList.Clear();
        }

        #region Override
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            // Loaded can be raised again when the control re-enters the visual tree, so the flag
            // keeps InitItems from adding a second set of eight rows.
            if(!m_loaded)
            {
                InitItems();
                m_loaded = true;
            }

            // Runs on every load, unlike InitItems.
            LoadedExternalProcess();
        }

        /// <summary>
        /// The add order is Lower4, Lower3, Lower2, Lower1, Upper1, Upper2, Upper3, Upper4. The row
        /// numbers in StartDisplay depend on this order.
        /// </summary>
        private void InitItems()
        {
            VSAValueItem lower4 = new VSAValueItem() { Header = "Lower4" };
            VSAValueItem lower3 = new VSAValueItem() { Header = "Lower3" };
            VSAValueItem lower2 = new VSAValueItem() { Header = "Lower2" };
            VSAValueItem lower1 = new VSAValueItem() { Header = "Lower1" };
            VSAValueItem upper4 = new VSAValueItem() { Header = "Upper4" };
            VSAValueItem upper3 = new VSAValueItem() { Header = "Upper3" };
            VSAValueItem upper2 = new VSAValueItem() { Header = "Upper2" };
            VSAValueItem upper1 = new VSAValueItem() { Header = "Upper1" };
            // The add order, not the declaration order of the variables, fixes the rows: Lower4 is
            // row 0, Lower1 row 3, Upper1 row 4 and Upper4 row 7.
            m_normalValueList.Add(lower4);
            m_normalValueList.Add(lower3);
            m_normalValueList.Add(lower2);
            m_normalValueList.Add(lower1);
            m_normalValueList.Add(upper1);
            m_normalValueList.Add(upper2);
            m_normalValueList.Add(upper3);
            m_normalValueList.Add(upper4);
            // Assigned once here; StartDisplay then edits items in place rather than replacing the
            // source.
            lstview.ItemsSource = m_normalValueList;
        }
        #endregion

        #region Private
        private void VSABaseControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Skips events already handled by a child and opens the control's context menu on a
            // right button press, only when one is assigned.
            if(!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu!= null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        #endregion

    }
}
