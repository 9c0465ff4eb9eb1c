/*
 * Plots frequency error in kHz against time as a single series, taken either from the latest
 * bluetooth analysis result or from a text file saved earlier. StartDisplayChart rebuilds the main
 * point source from FreqErrorData, fits the view on the first valid data and redraws.
 * GetCurrentDataString writes a header and the points, and LoadDataFromFile reads back files that
 * start with that header, taking X and Y from fields 1 and 2. FitToView widens a nearly flat
 * vertical range to a minimum height.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay.Charts.Navigation;
using WLAN.Meter.LocalResource;
using System.IO;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// BT Freq Error
    /// </summary>
    public class BTFreqError : ValueTimeDiagram
    {
        /// <summary>
        /// Minimum vertical span that FitToView keeps visible after fitting.
        /// </summary>
        private const double FitToViewMinHeight = 0.05;
        /// <summary>
        /// Initializes a new instance of the <see cref="BTFreqError"/> class.
        /// </summary>
        public BTFreqError()
            : base()
        {
            this.VerticalTitle = "Freq Error (KHz)";
            this.HorizontalTitle = "Time (us)";

            m_mainDescription = "Freq Error";

            //disable mouse visible range
            this.m_chartsArea = new Rect(-9, -0.1, 3000, 3);

            //overwrite plotter default property
            this.plotter.Viewport.VisbleMaxHeight = 20000;
            this.plotter.Viewport.VisbleMaxWidth = 10000;
            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -10000;
            // Y runs from -10000 to 10000, a span of 20000 equal to the max height; X spans 10000
            // from -1000 to 9000.
            this.plotter.Viewport.VisbleMaxY = 10000;

            this.plotter.Diagram.VerOffsetIndex = -0.2;
            this.plotter.Diagram.VerZoomIndex = 1.8;
        }

        /// <summary>
        /// Starts the display chart.
        /// </summary>
        protected override void StartDisplayChart()
        {
            // Re-entry guard: a call made during a running pass does nothing.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                // The main source is emptied so that an invalid result draws no stale points.
                this.m_mainDataSource.Clear();

                ////////////////////////////////////////////////////////////////////////////
                ///freq err
                if (m_mainBorad != null &&
                    m_mainBorad.TestVsaResult.ResultValid &&
                    m_mainBorad.TestVsaResult.BtInfo != null &&
                    m_mainBorad.TestVsaResult.BtInfo.Valid &&
                    m_mainBorad.TestVsaResult.BtInfo.ValidFreqErrorPoints > 0)
                {
                    // Converts ValidFreqErrorPoints entries of FreqErrorData, starting at 0, into
                    // points.
                    MakePointsFromDataBuffer.GetPointsForBTFreqError(
                        m_mainBorad.TestVsaResult.BtInfo.FreqErrorData,
                        0, m_mainBorad.TestVsaResult.BtInfo.ValidFreqErrorPoints,
                        this.m_mainDataSource, m_specialDataSource);

                    // The automatic fit runs once, on the first valid data; later passes keep the
                    // current zoom.
                    if (!m_gotFirstData)
                    {
                        this.FitToView();

                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                }

                this.UpdateCharts();

                m_isDisplaying = false;
            }
        }

        /// <summary>
        /// Gets the current data string.
        /// </summary>
        /// <returns></returns>
        protected override string GetCurrentDataString()
        {
            StringBuilder strBuilder = new StringBuilder("BT Freq Error" + Environment.NewLine);
            strBuilder.Append(GetStringFromPoints(this.m_mainDataSource));

            return strBuilder.ToString();
        }

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 on a wrong header or on any exception swallowed by the catch.
            int resultFlag = -1;
            try
            {
                string[] fileAllLines = File.ReadAllLines(fileName);

                if (fileAllLines[0] == "BT Freq Error")
                {
                    this.m_mainDataSource.Clear();

                    double pointX, pointY;
                    string[] splitedLine = null;
                    int nLines = fileAllLines.Length;

                    for (int i = 1; i < nLines; i++)
                    {
                        splitedLine = fileAllLines[i].Split(new char[] { ',' });

                        // Field 0 is ignored; fields 1 and 2 are X and Y.
                        pointX = double.Parse(splitedLine[1]);
                        pointY = double.Parse(splitedLine[2]);

                        this.m_mainDataSource.Add(new Point(pointX, pointY));
                    }

                    resultFlag = 0;

                }
            }
            catch
            {
            }

            // On failure only the main source is cleared, removing any points parsed before the
            // exception.
            if (resultFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "BT Freq Error", fileName));
                this.m_mainDataSource.Clear();
            }
            this.UpdateCharts();
        }

        
        protected override void FitToView()
        {
            // The base fits the data, then the vertical range is widened if it is under
            // FitToViewMinHeight.
            base.FitToView();
            Rect plotterArea = this.plotter.Visible;
            if (plotterArea.Height < FitToViewMinHeight)
            {
                // For a view starting near zero, Y 0.02 with height 0.01 becomes -0.0025 to
                // 0.0475.
                if (plotterArea.Y < FitToViewMinHeight)
                {
                    this.plotter.Visible = new Rect(plotterArea.X, -0.0025, plotterArea.Width, FitToViewMinHeight);
                }
                else
                {
                    // Elsewhere the bottom moves down 0.025: Y 3.0 with height 0.02 becomes 2.975
                    // to 3.025.
                    this.plotter.Visible = new Rect(plotterArea.X, plotterArea.Y - 0.025, plotterArea.Width, FitToViewMinHeight);
                }
            }
        }
    }
}
