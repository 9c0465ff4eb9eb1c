using System;
using System.Linq;
using System.Text;
using System.Windows;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay.Charts.Navigation;
using System.IO;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// BTFMDemod
    /// </summary>
    public class BTFmDemod : ValueTimeDiagram
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BTFmDemod"/> class.
        /// </summary>
        public BTFmDemod()
            : base()
        {
            this.VerticalTitle = "Relative Frequency (MHz)";
            this.HorizontalTitle = "Time (us)";

            m_mainDescription = "Freq";

            //disable mouse visible range
            this.m_chartsArea = new Rect(-9, -0.1, 3000, 3);

            //overwrite plotter default property
            this.plotter.Viewport.VisbleMaxHeight = 20;
            this.plotter.Viewport.VisbleMaxWidth = 10000;
            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -10;
            // Y runs from -10 to 10, a span of 20 equal to the max height, while X keeps a
            // 10000-wide range from -1000 to 9000.
            this.plotter.Viewport.VisbleMaxY = 10;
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
                // Only the main source is cleared before refilling.
                this.m_mainDataSource.Clear();

                ////////////////////////////////////////////////////////////////////////////
                ///fm demod
                if (m_mainBorad != null &&
                    m_mainBorad.TestVsaResult.ResultValid &&
                    m_mainBorad.TestVsaResult.BtInfo != null &&
                    m_mainBorad.TestVsaResult.BtInfo.Valid &&
                    m_mainBorad.TestVsaResult.BtInfo.ValidfmDemodPoints > 0)
                {
                    // Converts the first ValidfmDemodPoints entries of FMDemodData into points.
                    MakePointsFromDataBuffer.GetPointsForBTFMDemodulator(
                        m_mainBorad.TestVsaResult.BtInfo.FMDemodData,
                        0, m_mainBorad.TestVsaResult.BtInfo.ValidfmDemodPoints, this.m_mainDataSource, m_specialDataSource);

                    // Fits the view only on the first valid data, leaving later user zoom alone.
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
            StringBuilder strBuilder = new StringBuilder("FM Demodulator" + Environment.NewLine);
            strBuilder.Append(GetStringFromPoints(this.m_mainDataSource));

            return strBuilder.ToString();
        }

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 on a wrong header or on any exception caught below.
            int resultFlag = -1;
            try
            {
                string[] fileAllLines = File.ReadAllLines(fileName);

                // Only the first line is checked; every later line, including a blank one, must
                // parse, or the whole load fails.
                if (fileAllLines[0] == "FM Demodulator")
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

            // On failure both sources are cleared, dropping points parsed before the exception.
            if (resultFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "FM Demodulator", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
            }
            this.UpdateCharts();
        }
    }
}
