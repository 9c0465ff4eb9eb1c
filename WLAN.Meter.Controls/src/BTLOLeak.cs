/*
 * Plots LO leakage power in dBc against frequency in MHz as a single series, taken either from the
 * latest bluetooth analysis result or from a text file saved earlier. StartDisplayChart converts
 * LOLeakData into the main point source, fits the view on the first valid data and redraws.
 * GetCurrentDataString writes a header and the points, and LoadDataFromFile reads files that start
 * with that header. Unlike the time charts, it only sets a chart area and keeps the plotter's
 * viewport defaults.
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
    /// BTLOLeak
    /// </summary>
    public class BTLOLeak : ValueTimeDiagram
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BTLOLeak"/> class.
        /// </summary>
        public BTLOLeak()
            : base()
        {
            VerticalTitle = "Power Level(dBc)";
            HorizontalTitle = "Frequency(MHz)";

            m_mainDescription = "LO Leak";

            // The default area spans X from -5.2 to 5.2 and Y from -31 to 1.
            m_chartsArea = new Rect(-5.2, -31, 10.4, 32);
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
                this.m_mainDataSource.Clear();

                ////////////////////////////////////////////////////////////////////////////
                ///lo leakage
                if (m_mainBorad != null &&
                    m_mainBorad.TestVsaResult.ResultValid &&
                    m_mainBorad.TestVsaResult.BtInfo != null &&
                    m_mainBorad.TestVsaResult.BtInfo.Valid &&
                    m_mainBorad.TestVsaResult.BtInfo.ValidfmDemodPoints > 0)
                {
                    // The point count comes from ValidfmDemodPoints, the same field the gate above
                    // tests, and is applied to LOLeakData.
                    MakePointsFromDataBuffer.GetPointsForBTLOLeakage(
                        m_mainBorad.TestVsaResult.BtInfo.LOLeakData,
                        0, m_mainBorad.TestVsaResult.BtInfo.ValidfmDemodPoints, m_mainDataSource, m_specialDataSource);

                    // Fits the view only once, on the first valid data.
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
            // The header must match the line-0 check in LoadDataFromFile.
            StringBuilder strBuilder = new StringBuilder("BT LO Leakage" + Environment.NewLine);
            strBuilder.Append(GetStringFromPoints(this.m_mainDataSource));

            return strBuilder.ToString();
        }

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 on a wrong header or on any exception swallowed below.
            int resultFlag = -1;
            try
            {
                string[] fileAllLines = File.ReadAllLines(fileName);

                if (fileAllLines[0] == "BT LO Leakage")
                {
                    this.m_mainDataSource.Clear();

                    double pointX, pointY;
                    string[] splitedLine = null;
                    int nLines = fileAllLines.Length;

                    // Each line after the header gives X and Y in fields 1 and 2; a line that
                    // fails to parse aborts the whole load.
                    for (int i = 1; i < nLines; i++)
                    {
                        splitedLine = fileAllLines[i].Split(new char[] { ',' });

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

            // On failure both sources are cleared, so a partial load is not shown.
            if (resultFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "BT LO Leakage", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
            }
            this.UpdateCharts();
        }
    }
}
