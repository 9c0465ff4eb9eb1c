/*
 * Plots the complementary cumulative distribution of signal power against dB above average power,
 * with a data curve and an optional mask curve on a logarithmic vertical axis. StartDisplayChart
 * clears both series, fills them from the board's current result through DisplayCCDF and redraws.
 * The first valid result also triggers FitToView once. LoadDataFromFile reads back the text layout
 * that GetCurrentDataString writes, and an average-power label on the plot is kept in step with
 * the displayed data.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System;
using System.Text;
using WLAN.Meter.Logging;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.LocalResource;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// CCDF
    /// </summary>
    public class CCDF : ValueTimeDiagram
    {
        #region constants and fields
        
        /// <summary>
        /// MinY is the bottom of the viewport on the log axis. DisplayCCDF also passes it to the
        /// buffer conversion in its linear form, 10^MinY, which is about 6.3e-6.
        /// </summary>
        private const double MinY = -5.2;
        private const double MaxX = 20.5;

        /// <summary>
        /// Overlay text showing the average power. It starts as "Avg : -- dBm" and is rewritten on
        /// every DisplayCCDF call.
        /// </summary>
        private ExternalText m_extText = new ExternalText();
        #endregion

        #region public construction 

        public CCDF()
            : base()
        {
            this.VerticalTitle = "CCDF (%)";
            this.HorizontalTitle = "dB above average power";
            this.m_mainDescription = "Data";
            this.m_specialDescription = "AGWN";
            this.plotter.VerticalAxis = new VerticalLogarithmicAxis();
            // The vertical title is removed and added again, so it becomes the last entry in the
            // plotter's children after the axis is replaced.
            this.plotter.Children.Remove(this.verTitle);
            this.plotter.Children.Add(this.verTitle);
            this.m_extText.Text = string.Format(m_avgPowerFormatString,m_invalidPowerString);
            this.plotter.SameIncreaseInX = true;

            this.plotter.Children.Add(this.m_extText);

            // Fallback view spanning x -0.4 to 15.5 and y -4.9 to 0.1. FitToView uses it when the
            // fitted view equals Rect(0, -0.8, 1, 1).
            this.m_chartsArea = new Rect(-0.4, -4.9, 15.9, 5);
            this.plotter.Viewport.VisbleMaxHeight = 5.4;
            this.plotter.Viewport.VisbleMaxWidth = 20.9;
            this.plotter.Viewport.VisbleMaxX = MaxX;
            this.plotter.Viewport.VisbleMinX = -0.4;
            this.plotter.Viewport.VisbleMinY = MinY;
            this.plotter.Viewport.VisbleMaxY = 0.2;
        }

        /// <summary>
        /// start display plot
        /// </summary>
        protected override void StartDisplayChart()
        {
            // The flag stops a nested call from clearing the series while a redraw is in progress.
            if (!this.m_isDisplaying)
            {
                this.m_isDisplaying = true;
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
          
                // When the board or result is missing, the cleared series are still drawn, so the
                // plot empties instead of keeping old curves.
                if (this.m_mainBorad !=null && this.m_mainBorad.TestVsaResult.ResultValid)
                {

                        this.DisplayCCDF(this.m_mainBorad.TestVsaResult);
                        // Auto-fit happens only for the first valid result. Later updates keep the
                        // current view.
                        if (!this.m_gotFirstData)
                        {
                            this.FitToView();
                            this.m_completeFlag = true;
                            this.m_gotFirstData = true;
                        }
                }
                this.UpdateCharts();
                this.m_isDisplaying = false;
            }
        }

        private static readonly string m_avgPowerFormatString = "Avg : {0} dBm";
        private static readonly string m_invalidPowerString = "--";
        /// <summary>
        /// Display CCDF diagram
        /// </summary>
        /// <param name="vsaResult">VSA result</param>
        private void DisplayCCDF(VSAResult vsaResult)
        {
            // An invalid CCDF leaves both series empty, since StartDisplayChart already cleared
            // them, and shows "--" as the average.
            if (vsaResult.CCDFValid)
            {
                MakePointsFromDataBuffer.GetDBPointsFromBuffer(vsaResult.CCDFData,
                    0, vsaResult.VaildCCDFDataLength, vsaResult.CCDFScale, vsaResult.CCDFStart, 0.0, Math.Pow(10.0, MinY), this.m_mainDataSource);
                // Bluetooth and unknown frames get no mask curve. The special series then stays
                // empty, and FitToView narrows the width on that basis.
                if (vsaResult.FrameType != WT_DEMOD_ENUM.WT_DEMOD_Bluetooth 
                    && vsaResult.FrameType != WT_DEMOD_ENUM.WT_DEMOD_UNKNOW)
                {
                    MakePointsFromDataBuffer.GetDBPointsFromBuffer(vsaResult.CCDFMaskData, 0,
                        vsaResult.VaildCCDFMaskDataLength, vsaResult.CCDFScale, vsaResult.CCDFStart, 0.0, Math.Pow(10.0, MinY), this.m_specialDataSource);
                }

                // The average uses default number formatting, not a fixed number of decimals.
                this.m_extText.Text = string.Format(m_avgPowerFormatString,vsaResult.CCDFAvgPower);
            }
            else
            {
                this.m_extText.Text = string.Format(m_avgPowerFormatString, m_invalidPowerString);
            }
            
        }

        /// <summary>
        /// Get Current Data String
        /// </summary>
        /// <returns>Current Data String</returns>
        protected override string GetCurrentDataString()
        {
            // The output is a "CCDF" line, then "CCDF Points" followed by the data points, then
            // "Mask Points" followed by the mask points. LoadDataFromFile expects the first data
            // point on the same line as the "CCDF Points" label.
            var ccdfString = new StringBuilder("CCDF" + Environment.NewLine);
            ccdfString.Append("CCDF Points");
            ccdfString.Append(this.GetStringFromPoints(this.m_mainDataSource));
            ccdfString.Append("Mask Points");
            ccdfString.Append(this.GetStringFromPoints(this.m_specialDataSource));
            return ccdfString.ToString();
        }

        /// <summary>
        /// Load data from file
        /// </summary>
        /// <param name="fileName">file name</param>
        protected override void LoadDataFromFile(string fileName)
        {
            var loadFlag = -1;
            try
            {
                string[] allLines = File.ReadAllLines(fileName);

                // Any failure, including an empty file, a wrong first line or a bad number, leaves
                // loadFlag at -1. The exception is swallowed, and the log entry below is the only
                // report.
                if (allLines[0] == "CCDF")
                {
                    this.m_mainDataSource.Clear();
                    this.m_specialDataSource.Clear();
                    double xvalue, yvalue;
                    string[] splitString = null;
                    splitString = allLines[1].Split(new char[] { ',' });
                    if (splitString[0] == "CCDF Points")
                    {
                        bool isSpecial = false;
                        // Every line from index 1 onward, except a bare mask label, must carry x
                        // and y in fields 1 and 2. Any line that fails to parse aborts the load,
                        // and both series are then cleared.
                        for(var i=1;i<allLines.Length;i++)
                        {
                            splitString = allLines[i].Split(new char[] { ',' });
                            // Once the mask label is seen, every later line goes to the mask
                            // series. A label line that carries x and y also adds its own point.
                            if (splitString[0] == "Mask Points")
                            {
                                isSpecial = true;
                                if (splitString.Length < 3)
                                {
                                    continue;
                                }
                            }
                            xvalue = Double.Parse(splitString[1]);
                            yvalue = Double.Parse(splitString[2]);
                            if (isSpecial)
                            {
                                this.m_specialDataSource.Add(new Point(xvalue, yvalue));                                
                            }
                            else
                            {
                                this.m_mainDataSource.Add(new Point(xvalue, yvalue));
                            }
                        }
                        loadFlag = 0;
                    }
                }

            }
            catch
            {
            }

            if (loadFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "CCDF", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
            }

            this.UpdateCharts();
        }

        protected override void FitToView()
        {
            this.plotter.FitToView();
            // After fitting, a view equal to Rect(0, -0.8, 1, 1) is replaced by the fixed area set
            // in the constructor.
            if (this.plotter.Viewport.Visible == new Rect(0, -0.8, 1, 1))
            {
                this.plotter.Visible = this.m_chartsArea;
            }
            else
            {
                var currentVisible = this.plotter.Visible;
                // Without a mask, the width is cut to 6.1 from the current left edge. For example,
                // a fit starting at -0.4 shows -0.4 to 5.7.
                if (this.m_specialDataSource.Count == 0)
                {
                    this.plotter.Visible = new Rect(currentVisible.Location,new Size(6.1,currentVisible.Height));
                }
                else
                {
                    // With a mask, a right edge past 15.5 is pulled in by 5. For example, a view
                    // from -0.4 with width 21 ends at 20.6 and becomes width 16, ending at 15.6.
                    if (currentVisible.Right > 15.5)
                    {
                        this.plotter.Visible = new Rect(currentVisible.Location, new Size(currentVisible.Width - 5.0, currentVisible.Height));
                    }
                }
            }
        }
        #endregion

    }
}
