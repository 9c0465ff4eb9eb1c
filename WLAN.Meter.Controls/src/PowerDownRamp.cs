/*
 * Plots the power-down ramp of an analyzed burst against time: the filtered power, Marker1,
 * Marker2 and a peak trace, with a ramp-time text overlay. The filter and Marker1 traces use the
 * inherited main and special lists, while Marker2 and peak have their own lists.
 * OnValueTimeDiagramLoaded creates one line graph per list. StartDisplayChart refills all four
 * lists from the board's latest result, and GetCurrentDataString writes them as text in the layout
 * that LoadDataFromFile reads back. FitToView narrows the fitted view to the horizontal range of
 * the chart area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.IO;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    public class PowerDownRamp : ValueTimeDiagram
    {
        /// <summary>
        /// The value is filled in with two decimals, or with "--" when there is no valid ramp time.
        /// </summary>
        private static readonly string m_rampTimeFormatString = "Ramp Time = {0} us";
        private LineGraph m_mark2Line;
        private LineGraph m_peakLine;
        private List<Point> m_mark2DataSource = new List<Point>();
        private double m_mark2LineThickness = 0.5;
        private Color m_mark2LineColor = Colors.Red;
        private string m_mark2Description = "Mark2";
        private List<Point> m_peakDataSource = new List<Point>();
        private double m_peakLineThickness = 0.5;
        private Color m_peakLineColor = Colors.Orange;
        private string m_peakDescription = "peak";
        private double m_rampTime;
        private ExternalText m_rampTimeText = new ExternalText();

        public PowerDownRamp()
        {
            this.VerticalTitle = "Rel Power Level(%)";
            this.HorizontalTitle = "Time(us)";
            this.m_mainDescription = "Filt.Power";
            this.m_specialDescription = "Mark1";
            m_rampTimeText.HorizontalAlignment = HorizontalAlignment.Left;
            m_rampTimeText.VerticalAlignment = VerticalAlignment.Top;
            m_rampTimeText.Foreground = Brushes.Black;
            m_rampTimeText.Margin = new Thickness(10);
            m_rampTimeText.Text = string.Format(m_rampTimeFormatString, "--");
            // Rect takes x, y, width and height, so the area spans x from -5.5 to 6.5 and y from
            // -7 to 134. It is applied on load and used as the horizontal limit in FitToView.
            this.m_chartsArea = new Rect(-5.5, -7, 12, 141);
            plotter.Children.Add(m_rampTimeText);
            this.plotter.Viewport.VisbleMaxHeight = 10000;
            this.plotter.Viewport.VisbleMaxWidth = 10000;
            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -100;
            this.plotter.Viewport.VisbleMaxY = 9900;
        }
        protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            // Each graph is created from its list. Later updates clear and refill those same lists
            // in place, then call UpdateCharts.
            m_mainLine = plotter.AddLineGraphWithoutFilter(m_mainDataSource, m_mainLineColor, m_mainLineThickness, null, m_mainDescription);
            m_specialLine = plotter.AddLineGraphWithoutFilter(m_specialDataSource, m_specialLineColor, m_specialLineThickness, null, m_specialDescription);
            m_mark2Line = plotter.AddLineGraphWithoutFilter(m_mark2DataSource, m_mark2LineColor, m_mark2LineThickness, null, m_mark2Description);
            m_peakLine = plotter.AddLineGraphWithoutFilter(m_peakDataSource, m_peakLineColor, m_peakLineThickness, null, m_peakDescription);
            if(m_chartsArea!=null)
            {
                plotter.Viewport.Visible = m_chartsArea;
            }
            plotter.LegendVisible = this.m_showLegend;
        }
        protected override void StartDisplayChart()
        {
            // m_isDisplaying stops re-entry: a call made while a refresh is running returns at
            // once.
            if (!m_isDisplaying)
            {
                this.m_isDisplaying = true;
                // The lists are cleared before the validity check. If the result is invalid or has
                // no ramp-down data, the charts are therefore left empty rather than showing the
                // old traces.
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                this.m_mark2DataSource.Clear();
                m_peakDataSource.Clear();
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.RampDownValid)
                {
                    // Each trace is read with its own valid-point count, so the four traces can
                    // differ in length.
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampDownFilter, m_mainBorad.TestVsaResult.ValidRampDownFilterPoints * 2,
                        0, 0, this.m_mainDataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampDownMarker1, m_mainBorad.TestVsaResult.ValidRampDownMarker1Points * 2,
                        0, 0, this.m_specialDataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampDownMarker2, m_mainBorad.TestVsaResult.ValidRampDownMarker2Points * 2,
                        0, 0, this.m_mark2DataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampDownPeak, m_mainBorad.TestVsaResult.ValidRampDownPeakPoints * 2,
                       0, 0, this.m_peakDataSource);
                    m_rampTime = m_mainBorad.TestVsaResult.RampDownTime;
                    m_rampTimeText.Text = string.Format(m_rampTimeFormatString, m_mainBorad.TestVsaResult.RampDownTime.ToString("F2"));
                    // Only the first valid result fits the view and sets m_completeFlag. Later
                    // results keep whatever zoom the user has set.
                    if (!m_gotFirstData)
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
        /// <summary>
        /// The layout is a title line, then "Ramp Time,&lt;value&gt;", then the labels Filter,
        /// Peak, Marker1 and Marker2, each followed by its points. LoadDataFromFile parses fields 1
        /// and 2 of a label's own line as a point, so reading this back works only if
        /// GetStringFromPoints continues each label's line with x and y fields.
        /// </summary>
        protected override string GetCurrentDataString()
        {
            StringBuilder currentData = new StringBuilder("Power Down Ramp" + Environment.NewLine);
            currentData.Append(string.Format("Ramp Time,{0}{1}", m_rampTime, Environment.NewLine));
            currentData.Append("Filter");
            currentData.Append(GetStringFromPoints(m_mainDataSource));
            currentData.Append("Peak");
            currentData.Append(GetStringFromPoints(m_peakDataSource));
            currentData.Append("Marker1");
            currentData.Append(GetStringFromPoints(m_specialDataSource));
            currentData.Append("Marker2");
            currentData.Append(GetStringFromPoints(m_mark2DataSource));
            return currentData.ToString();
        }
        /// <summary>
        /// result stays -1 unless the whole file parses. Any exception is swallowed and treated the
        /// same as a file in the wrong format.
        /// </summary>
        protected override void LoadDataFromFile(string fileName)
        {
            int result = -1;

            try
            {
                string[] data = File.ReadAllLines(fileName);
                if (data[0] == "Power Down Ramp"
                    && data[1].Contains("Ramp Time"))
                {
                    double rampTime = 0;
                    if (double.TryParse(data[1].Split(',')[1], out rampTime))
                    {
                        this.m_mainDataSource.Clear();
                        this.m_specialDataSource.Clear();
                        this.m_mark2DataSource.Clear();
                        this.m_peakDataSource.Clear();
                        // Lines that come before any label go to the filter trace. Each label
                        // switches the target list until the next label. For example,
                        // "Marker1,1.5,40" switches to Marker1 and adds the point (1.5, 40) to it.
                        RampReadOrder readOrder = RampReadOrder.Filter;
                        double tempX, tempY;
                        string[] splittedData = null;
                        for (int i = 2, k = data.Length; i < k; i++)
                        {
                            splittedData = data[i].Split(',');
                            if (splittedData[0] == "Peak")
                            {
                                readOrder = RampReadOrder.Peak;
                            }
                            else if (splittedData[0] == "Marker1")
                            {
                                readOrder = RampReadOrder.Marker1;
                            }
                            else if (splittedData[0] == "Marker2")
                            {
                                readOrder = RampReadOrder.Marker2;
                            }
                            // A short or non-numeric line throws here. The catch then turns it
                            // into a failed load, and the whole file is discarded.
                            tempX = double.Parse(splittedData[1]);
                            tempY = double.Parse(splittedData[2]);
                            switch (readOrder)
                            {
                                case RampReadOrder.Filter:
                                    this.m_mainDataSource.Add(new Point(tempX, tempY));
                                    break;
                                case RampReadOrder.Peak:
                                    this.m_peakDataSource.Add(new Point(tempX, tempY));
                                    break;
                                case RampReadOrder.Marker1:
                                    this.m_specialDataSource.Add(new Point(tempX, tempY));
                                    break;
                                case RampReadOrder.Marker2:
                                    this.m_mark2DataSource.Add(new Point(tempX, tempY));
                                    break;
                                default:
                                    break;
                            }
                        }
                        m_rampTime = rampTime;
                        m_rampTimeText.Text = string.Format(m_rampTimeFormatString, rampTime.ToString("F2"));
                        result = 0;
                    }
                }
            }
            catch
            {
            }
            // On a failed load, the error is logged, all four lists are emptied and the text goes
            // back to "--". UpdateCharts runs in both cases.
            if (result == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "Power Down Ramp", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                this.m_mark2DataSource.Clear();
                this.m_peakDataSource.Clear();
                m_rampTimeText.Text = string.Format(m_rampTimeFormatString, "--");
            }
            this.UpdateCharts();
        }
        /// <summary>
        /// After the base fit, a view that is wider than the chart area and starts left of it gets
        /// the chart area's horizontal range, from -5.5 with width 12. The fitted vertical range is
        /// kept.
        /// </summary>
        protected override void FitToView()
        {
            base.FitToView();
            Rect currentView = plotter.Visible;
            if (currentView.Width > m_chartsArea.Width
                && currentView.Left < m_chartsArea.Left)
            {
                this.plotter.Visible = new Rect(m_chartsArea.Left, currentView.Top, m_chartsArea.Width,
                    currentView.Height);
            }
        }
    }
}
