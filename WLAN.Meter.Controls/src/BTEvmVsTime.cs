/*
 * Plots differential EVM against time as two series, taken either from the latest bluetooth
 * analysis result on m_mainBorad or from a text file saved earlier. The first series holds the
 * per-symbol points and the second holds the points labelled as averages. StartDisplayChart
 * refills both point sources from the result buffer, fits the view once on the first valid data
 * and redraws. GetCurrentDataString writes both series under section labels, and LoadDataFromFile
 * reads that layout back, sending points to the main source until the average label appears.
 * FitToView widens a nearly flat vertical range to a minimum height.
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
    /// BT EVM Vs Time
    /// </summary>
    public class BTEvmVsTime : ValueTimeDiagram
    {
        /// <summary>
        /// Smallest vertical span, in chart units, that FitToView leaves visible; a flatter trace
        /// is padded out to this height.
        /// </summary>
        private const double FitToViewMinHeight = 0.05;
        /// <summary>
        /// Initializes a new instance of the <see cref="BTEvmVsTime"/> class.
        /// </summary>
        public BTEvmVsTime()
            : base()
        {
            this.VerticalTitle = "Differential EVM (%)";
            this.HorizontalTitle = "Time (us)";

            m_mainDescription = "EVM";

            //disable mouse visible range
            this.m_chartsArea = new Rect(-9, -0.1, 3000, 3);

            //overwrite plotter default property
            this.plotter.Viewport.VisbleMaxHeight = 10000;
            // These limits replace the plotter defaults: X runs from -1000 to 9000 and Y from -100
            // to 9900, each a span of 10000, equal to the max width and height.
            this.plotter.Viewport.VisbleMaxWidth = 10000;
            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -100;
            this.plotter.Viewport.VisbleMaxY = 9900;

            this.plotter.Diagram.VerZoomIndex = 2.2;
        }

        /// <summary>
        /// Starts the display chart.
        /// </summary>
        protected override void StartDisplayChart()
        {
            // Re-entry guard: a call that arrives while a pass is still running returns without
            // touching the sources.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                // Both series are cleared first, so a missing or invalid result redraws an empty
                // chart instead of stale points.
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();

                ////////////////////////////////////////////////////////////////////////////
                ///devm vs time
                if (m_mainBorad != null &&
                    m_mainBorad.TestVsaResult.ResultValid &&
                    m_mainBorad.TestVsaResult.BtInfo != null &&
                    m_mainBorad.TestVsaResult.BtInfo.Valid &&
                    m_mainBorad.TestVsaResult.BtInfo.ValidEvmVsSymbolPoints > 0)
                {
                    // Converts ValidEvmVsSymbolPoints entries of EvmVsSymbolData, starting at
                    // index 0, into the main and special point sources.
                    MakePointsFromDataBuffer.GetPointsForBTDevmVsTime(
                        m_mainBorad.TestVsaResult.BtInfo.EvmVsSymbolData,
                        0, m_mainBorad.TestVsaResult.BtInfo.ValidEvmVsSymbolPoints, m_mainDataSource, m_specialDataSource);

                    // Only the first successful data set triggers an automatic fit; later
                    // refreshes keep the zoom the user has set.
                    if (!m_gotFirstData)
                    {
                        this.FitToView();

                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                }

                // Redraw runs on every pass, including when no data was added.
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
            StringBuilder strBuilder = new StringBuilder("DEVM vs Time" + Environment.NewLine);
            strBuilder.Append("DEVM Points");
            strBuilder.Append(GetStringFromPoints(this.m_mainDataSource));
            strBuilder.Append("Average Points");
            strBuilder.Append(GetStringFromPoints(this.m_specialDataSource));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 unless the whole load succeeds; any exception, such as a short file or a
            // line without a comma or colon, is swallowed and leaves it -1.
            int resultFlag = -1;
            try
            {
                string[] fileAllLines = File.ReadAllLines(fileName);

                if (fileAllLines[0] == "DEVM vs Time" && fileAllLines[1].Contains("DEVM Points"))
                {
                    double pointXLength = 0;
                    double modFormat = 0;
                    if (double.TryParse(fileAllLines[1].Split(new char[] { ':' })[1], out pointXLength))
                    {
                        if (double.TryParse(fileAllLines[2].Split(new char[] { ':' })[1], out modFormat))
                        {
                            this.m_mainDataSource.Clear();
                            this.m_specialDataSource.Clear();

                            // Mask lines are switched off for data loaded from a file.
                            this.DisplayHorizontalMaskLine = false;
                            this.DisplayVerticalMaskLine = false;

                            double pointX, pointY;
                            string[] splitedLine = null;
                            int nLines = fileAllLines.Length;
                            bool specialPart = false;

                            for (int i = 3; i < nLines; i++)
                            {
                                splitedLine = fileAllLines[i].Split(new char[] { ',' });

                                // Once the average label is seen, that line's own point and every
                                // later one go to the special source; the flag never switches
                                // back.
                                if (splitedLine[0] == "Average Points")
                                {
                                    specialPart = true;
                                }

                                pointX = double.Parse(splitedLine[1]);
                                pointY = double.Parse(splitedLine[2]);

                                if (specialPart)
                                {
                                    this.m_specialDataSource.Add(new Point(pointX, pointY));
                                }
                                else
                                {
                                    this.m_mainDataSource.Add(new Point(pointX, pointY));
                                }
                            }

                            resultFlag = 0;
                        }
                    }
                }
            }
            catch
            {
            }

            // On failure both sources are emptied, dropping any points parsed before the
            // exception, so a partial load never stays on screen.
            if (resultFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "DEVM vs Time", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
            }

            this.UpdateCharts();
        }

        protected override void FitToView()
        {
            // Lets the base fit the data first, then widens the vertical range if it is thinner
            // than FitToViewMinHeight.
            base.FitToView();
            Rect plotterArea = this.plotter.Visible;
            if (plotterArea.Height < FitToViewMinHeight)
            {
                // Near zero the view is pinned just below 0: Y 0.01 with height 0.02 becomes Y
                // -0.0025 with height 0.05, spanning -0.0025 to 0.0475.
                if (plotterArea.Y < FitToViewMinHeight)
                {
                    this.plotter.Visible = new Rect(plotterArea.X, -0.0025, plotterArea.Width, FitToViewMinHeight);
                }
                else
                {
                    // Otherwise the bottom drops by 0.025: Y 1.0 with height 0.01 becomes 0.975 to
                    // 1.025, which still covers the old 1.0 to 1.01.
                    this.plotter.Visible = new Rect(plotterArea.X, plotterArea.Y - 0.025, plotterArea.Width, FitToViewMinHeight);
                }
            }
        }
    }
}
