/*
 * Draws a Bluetooth 20 dB bandwidth chart: a measured power curve against relative frequency, plus
 * a mask curve, with text overlays for the bandwidth and RBW. StartDisplayChart reads the main
 * board's latest result, fills both point sources and refreshes the overlays. GetCurrentDataString
 * exports the bandwidth and both point sets as text, and LoadDataFromFile reads that text back.
 * The two share the header and "Bandwidth," lines. FitToView narrows the vertical view around the
 * mask once the first valid data arrives.
 */
using System;
using System.Linq;
using System.Text;
using WLAN.Meter.DynamicDataDisplay;
using System.Windows.Controls;
using System.Windows;
using System.IO;

namespace WLAN.Meter.Controls
{
    public class BTBW20dB: ValueTimeDiagram
    {
        /// <summary>
        /// Overlay texts are built from these formats; "--" stands in the format slot whenever no
        /// valid result or file is available.
        /// </summary>
        private static readonly string m_bandwidthFormatString = "20dB bandwidth :  {0}";
        private static readonly string m_rbwFormatString = "RBW : {0}";
        private static readonly string m_invalidFrqString = "--";

        /// <summary>
        /// Last bandwidth value as received or loaded, unformatted; it is what the export writes
        /// and what a successful load restores.
        /// </summary>
        private double m_bandwidth;
        ExternalText m_extBWText = new ExternalText();//显示带宽的文字元素
        ExternalText m_rbwText = new ExternalText();//显示RBW的文字元素
        public BTBW20dB()
        {
            VerticalTitle = "Power Level(dBm)";
            HorizontalTitle = "Relative Frequency(MHz)";
            m_mainDescription = "Data";
            m_specialDescription = "Mask";
            m_extBWText.Text = string.Format(m_bandwidthFormatString, m_invalidFrqString);
            m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
            // Only the bandwidth text gets a 20-unit bottom margin; the RBW text keeps its
            // default.
            m_extBWText.Margin = new Thickness(0, 0, 0, 20);
            plotter.Children.Add(m_extBWText);//加入带宽文字元素
            plotter.Children.Add(m_rbwText);//加入RBW文字元素
            plotter.SameIncreaseInX = true;
            // Full chart area spans X from -3.6 to 3.6 and Y from -86 to 14; FitToView compares
            // its 7.2 width against the visible width.
            m_chartsArea = new Rect(-3.6, -86, 7.2, 100);
            //限制完整显示区域和可视高度
            plotter.Viewport.VisbleMinX = -85;
            plotter.Viewport.VisbleMaxX = 85;
            plotter.Viewport.VisbleMaxWidth = 170;
            plotter.Viewport.VisbleMinY = -300;
            plotter.Viewport.VisbleMaxY = 200;
            plotter.Viewport.VisbleMaxHeight = 500;
        }
        protected override void StartDisplayChart()
        {
            // Re-entry guard: a call that arrives while a refresh is already running returns
            // without doing anything.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
                // Data is drawn only when the main board exists, its result and BT info are both
                // valid, and at least one 20 dB point is present; otherwise the overlays fall back
                // to "--".
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid
                    && m_mainBorad.TestVsaResult.BtInfo != null
                    && m_mainBorad.TestVsaResult.BtInfo.Valid
                    && m_mainBorad.TestVsaResult.BtInfo.ValidBW20Points > 0)
                {
                    // Converts the first ValidBW20Points entries of BW20Data into the data curve
                    // and the mask curve.
                    MakePointsFromDataBuffer.GetPointsForBT20dB(m_mainBorad.TestVsaResult.BtInfo.BW20Data,                      
                        0, m_mainBorad.TestVsaResult.BtInfo.ValidBW20Points, m_mainDataSource, m_specialDataSource);
                    // Auto-fit happens once, on the first valid result, so later refreshes keep
                    // whatever view the user has set.
                    if (!m_gotFirstData)
                    {
                        FitToView();
                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                    m_bandwidth = m_mainBorad.TestVsaResult.BtInfo.Bandwidth20dB;
                    // The raw value goes through GetCenterFrequency for display only, e.g. 1050000
                    // becomes "1.050 MHz", while m_bandwidth keeps the raw number.
                    m_extBWText.Text = string.Format(m_bandwidthFormatString, GetCenterFrequency( m_bandwidth));
                    m_rbwText.Text = string.Format(m_rbwFormatString, GetCenterFrequency(m_mainBorad.TestVsaResult.BtInfo.Bandwidth20dBRBW));
                }
                else
                {
                    // Both sources were cleared above, so in this branch the chart also shows no
                    // curves.
                    m_extBWText.Text = string.Format(m_bandwidthFormatString, m_invalidFrqString);
                    m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
                }
                UpdateCharts();
                m_isDisplaying = false;
            }
        }
        protected override string GetCurrentDataString()
        {
            // The first two lines written here, the title and "Bandwidth,<value>", are exactly
            // what LoadDataFromFile checks in lines[0] and lines[1].
            StringBuilder strBld = new StringBuilder("BT 20 dB bandwidth" + Environment.NewLine);
            strBld.Append(string.Format("Bandwidth,{0}{1}", m_bandwidth, Environment.NewLine));
            strBld.Append("Data Points");
            strBld.Append(GetStringFromPoints(m_mainDataSource));
            strBld.Append("Mask Points");
            strBld.Append(GetStringFromPoints(m_specialDataSource));
            return strBld.ToString();
        }
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 unless every point line parses; any exception (missing file, short line,
            // bad number) is swallowed and takes the failure path below.
            int loadState = -1;
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                if ((lines[0] == "BT 20 dB bandwidth") && (lines[1].Contains("Bandwidth")))
                {
                    double bandwidth=0;
                    // The bandwidth is the text after the first comma of the second line; a value
                    // that does not parse leaves loadState at -1.
                    if (double.TryParse(lines[1].Split(new char[] { ',' })[1], out bandwidth))
                    {
                        m_mainDataSource.Clear();
                        m_specialDataSource.Clear();
                        double newX, newY;
                        string[] strs = null;
                        bool isSpecialLine = false;
                        // Point lines start at index 2. Fields 1 and 2 are X and Y. Every line
                        // from the first one whose field 0 is "Mask Points" onward goes to the
                        // mask source.
                        for (int i = 2; i < lines.Length; i++)
                        {
                            strs = lines[i].Split(new char[] { ',' });
                            if (strs[0] == "Mask Points")
                            {
                                isSpecialLine = true;
                            }
                            // A line with fewer than three fields or a non-numeric value throws
                            // here, aborting the whole load even if some points were already
                            // added.
                            newX = double.Parse(strs[1]);
                            newY = double.Parse(strs[2]);
                            if (isSpecialLine)
                            {
                                m_specialDataSource.Add(new Point(newX, newY));
                            }
                            else
                            {
                                m_mainDataSource.Add(new Point(newX, newY));
                            }
                        }
                        loadState = 0;
                        m_bandwidth = bandwidth;
                        // A loaded bandwidth is shown as the plain number, without the unit
                        // scaling used for live data, and the RBW text is left as it was.
                        m_extBWText.Text = string.Format(m_bandwidthFormatString, bandwidth);
                    }
                }
            }
            catch { }
            // On failure the load is logged, and both sources and the bandwidth text are reset so
            // no partial file data stays on screen.
            if (loadState == -1)
            {
                WLAN.Meter.Logging.LogProcess.WriteLogging(Logging.LoggingType.Exception,
                    string.Format(WLAN.Meter.LocalResource.Resource1.LoadPlotErrorFormatText, "BT 20 dB bandwidth", fileName));
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
                m_extBWText.Text = string.Format(m_bandwidthFormatString, m_invalidFrqString); 
            }
            UpdateCharts();
        }
        protected override void FitToView()
        {
            base.FitToView();
            //如果视口的宽度大于MASK的宽度
            if ((plotter.Visible.Width > 7.2) && m_specialDataSource.Count > 2)
            {
                plotter.Visible = new Rect(m_chartsArea.Left, m_specialDataSource[(m_specialDataSource.Count / 2)].Y - 30, m_chartsArea.Width, 40);
            }
        }

        /// <summary>
        /// Formats a frequency with a unit chosen by magnitude: 2.4e9 gives "2.400 GHz", 1.5e6
        /// gives "1.500 MHz", 2500 gives "2.500 KHz", and 12.6 gives "13 Hz". Negative input
        /// matches no branch and returns "--".
        /// </summary>
        private string GetCenterFrequency(double freq)
        {
            string frqString=m_invalidFrqString;
            if (freq >= 1e9)
            {
                double frq=(freq/1e9);
                frqString = frq.ToString("f3") + " GHz";
            }
            else if (freq >= 1e6)
            {
                double frq=(freq/1e6);
                frqString = frq.ToString("f3") + " MHz";
            }
            else if (freq >= 1e3)
            {
                frqString = (freq / 1e3).ToString("f3") + " KHz";
            }
            else if (freq >= 0)
            {
                frqString = freq.ToString("0") + " Hz";
            }
            return frqString;
        }
    }
}
