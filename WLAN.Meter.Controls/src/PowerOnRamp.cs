/*
 * Draws a power-on ramp chart with four curves (filtered power, two markers and a peak) plus a
 * text overlay showing the ramp time, taken either from the main board's VSA result or from a
 * saved text file. StartDisplayChart and LoadDataFromFile refill the four point lists in place,
 * set m_rampTime and the overlay together, and then call UpdateCharts. GetCurrentDataString writes
 * a header, a ramp time line and four labelled point sections in the order LoadDataFromFile
 * expects. FitToView narrows the base fit horizontally to the configured chart area when the base
 * result is both wider and further left.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Media;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Power on ramp chart object[VSA]
    /// </summary>
    public class PowerOnRamp : ValueTimeDiagram
    {
        /// <summary>
        /// {0} is either "--" when no ramp time is known or the time with two decimals: for
        /// example, 1.234 gives "Ramp Time = 1.23 us".
        /// </summary>
        private static readonly String m_rampTimeFormatString = "Ramp Time = {0} us";

        /// <summary>
        /// Graphs for Marker2 and the peak. They are created in OnValueTimeDiagramLoaded and are
        /// null until then.
        /// </summary>
        private LineGraph m_mark2Line = null;
        private LineGraph m_peakLine = null;

        private List<Point> m_mark2DataSource = new List<Point>();
        private Double m_mark2LineThickness = 0.5;
        private Color m_mark2LineColor = Colors.Red;
        private String m_mark2Description = "Mark2";

        private List<Point> m_peakDataSource = new List<Point>();
        private Double m_peakLineThickness = 0.5;
        private Color m_peakLineColor = Colors.Orange;
        private String m_peakDescription = "peak";

        /// <summary>
        /// Overlay added to the plotter in the constructor, anchored top left with a margin of 10.
        /// It shows the latest ramp time, or "--" before any data arrives and after a failed load.
        /// </summary>
        private ExternalText m_rampTimeText = new ExternalText();

        /// <summary>
        /// Holds the ramp time that GetCurrentDataString writes, from the last live result or the
        /// last loaded file.
        /// </summary>
        private Double m_rampTime = 0;

        /// <summary>
        /// The main line is the filtered power and the special line is Marker1. The initial area
        /// spans x from -5.5 to 6.5 and y from -7 to 134. The viewport limits set x from -1000 to
        /// 9000 and y from -100 to 9900, with a maximum width and height of 10000.
        /// </summary>
        public PowerOnRamp()
        {
            this.VerticalTitle = "Rel Power Level(%)";
            this.HorizontalTitle = "Time(us)";
            this.m_mainDescription = "Filt.Power";
            this.m_specialDescription = "Mark1";
            this.m_rampTimeText.HorizontalAlignment = HorizontalAlignment.Left;
            this.m_rampTimeText.VerticalAlignment = VerticalAlignment.Top;
            this.m_rampTimeText.Foreground = Brushes.Black;
            this.m_rampTimeText.Margin = new Thickness(10);
            this.m_rampTimeText.Text = String.Format(m_rampTimeFormatString, "--");
            this.m_chartsArea = new Rect(-5.5, -7, 12, 141);
            this.plotter.Children.Add(this.m_rampTimeText);
            this.plotter.Viewport.VisbleMaxHeight = 10000;
            this.plotter.Viewport.VisbleMaxWidth = 10000;
            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -100;
            this.plotter.Viewport.VisbleMaxY = 9900;
        }

        /// <summary>
        /// Adds the four graphs over the same lists that later calls refill in place, then applies
        /// the initial area and the legend setting.
        /// </summary>
        protected override void OnValueTimeDiagramLoaded(Object sender, RoutedEventArgs e)
        {
            this.m_mainLine = plotter.AddLineGraphWithoutFilter(this.m_mainDataSource, m_mainLineColor, m_mainLineThickness, null, m_mainDescription);
            this.m_specialLine = plotter.AddLineGraphWithoutFilter(this.m_specialDataSource, m_specialLineColor, m_specialLineThickness, null, m_specialDescription);
            this.m_mark2Line = plotter.AddLineGraphWithoutFilter(this.m_mark2DataSource, m_mark2LineColor, m_mark2LineThickness, null, m_mark2Description);
            this.m_peakLine = plotter.AddLineGraphWithoutFilter(this.m_peakDataSource, m_peakLineColor, m_peakLineThickness, null, m_peakDescription);
            if (m_chartsArea != null)
            {
                this.plotter.Viewport.Visible = m_chartsArea;
            }
            this.plotter.LegendVisible = m_showLegend;
        }

        /// <summary>
        /// m_isDisplaying guards against re-entry. All four lists are cleared first, so an invalid
        /// result leaves empty curves, while m_rampTime and the overlay keep their last values.
        /// Only the first valid result calls FitToView.
        /// </summary>
        protected override void StartDisplayChart()
        {
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                this.m_mark2DataSource.Clear();
                this.m_peakDataSource.Clear();
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.RampOnValid)
                {
                    // Each count passed is twice the valid point count: for example, 100 valid
                    // filter points pass 200.
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampOnFilter,
                        m_mainBorad.TestVsaResult.ValidRampOnFilterPoints * 2,
                        0, 0, this.m_mainDataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampOnMarker1,
                        m_mainBorad.TestVsaResult.ValidRampOnMarker1Points * 2, 0, 0, this.m_specialDataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampOnMarker2,
                        m_mainBorad.TestVsaResult.ValidRampOnMarker2Points * 2, 0, 0, this.m_mark2DataSource);
                    MakePointsFromDataBuffer.GetPointsFromComplexBufferForRamp(m_mainBorad.TestVsaResult.RampOnPeak,
                        m_mainBorad.TestVsaResult.ValidRampOnPeakPoints * 2, 0, 0, this.m_peakDataSource);
                    // Stores the unrounded time for saving, while the overlay shows it rounded to
                    // two decimals.
                    this.m_rampTime = m_mainBorad.TestVsaResult.RampOnTime;
                    this.m_rampTimeText.Text = String.Format(m_rampTimeFormatString, m_mainBorad.TestVsaResult.RampOnTime.ToString("F2"));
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

        protected override String GetCurrentDataString()
        {
            var csv = new StringBuilder("Power On Ramp" + Environment.NewLine);
            csv.Append(String.Format("Ramp Time,{0}{1}", this.m_rampTime, Environment.NewLine));
            csv.Append("Filter");
            csv.Append(GetStringFromPoints(m_mainDataSource));
            csv.Append("Peak");
            csv.Append(GetStringFromPoints(m_peakDataSource));
            csv.Append("Marker1");
            csv.Append(GetStringFromPoints(m_specialDataSource));
            csv.Append("Marker2");
            csv.Append(GetStringFromPoints(m_mark2DataSource));
            return csv.ToString();
        }

        protected override void LoadDataFromFile(String fileName)
        {
            Int32 result = -1;
            try
            {
                var contents = System.IO.File.ReadAllLines(fileName);
                if (contents[0] == "Power On Ramp" && contents[1].Contains("Ramp Time"))
                {
                    var numberStr = contents[1].Split(',');
                    Double rampTime = 0;
                    if (Double.TryParse(numberStr[1], out rampTime))
                    {
                        this.m_mainDataSource.Clear();
                        this.m_specialDataSource.Clear();
                        this.m_mark2DataSource.Clear();
                        this.m_peakDataSource.Clear();
                        var length = contents.Length;
                        Double x, y;
                        String[] lineArr = null;
                        // Starts at Filter, because the Filter label is never matched. Its line
                        // still carries the first filter point.
                        RampReadOrder readOrder = RampReadOrder.Filter;
                        for (Int32 i = 2; i < length; i++)
                        {
                            lineArr = contents[i].Split(',');
                            // Label lines change the target and then fall through, because they
                            // also hold a point in fields 1 and 2.
                            if (lineArr[0] == "Peak")
                            {
                                readOrder = RampReadOrder.Peak;
                            }
                            else if (lineArr[0] == "Marker1")
                            {
                                readOrder = RampReadOrder.Marker1;
                            }
                            else if (lineArr[0] == "Marker2")
                            {
                                readOrder = RampReadOrder.Marker2;
                            }
                            // There is no field-count check here, so any line with fewer than
                            // three fields, such as a blank one, throws and the whole load fails.
                            x = Double.Parse(lineArr[1]);
                            y = Double.Parse(lineArr[2]);
                            switch (readOrder)
                            {
                                case RampReadOrder.Filter:
                                    this.m_mainDataSource.Add(new Point(x, y));
                                    break;
                                case RampReadOrder.Peak:
                                    this.m_peakDataSource.Add(new Point(x, y));
                                    break;
                                case RampReadOrder.Marker1:
                                    this.m_specialDataSource.Add(new Point(x, y));
                                    break;
                                case RampReadOrder.Marker2:
                                    this.m_mark2DataSource.Add(new Point(x, y));
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Set only after every point line has parsed, so a partly read file never
                        // changes m_rampTime or the overlay value.
                        this.m_rampTime = rampTime;
                        this.m_rampTimeText.Text = String.Format(m_rampTimeFormatString, rampTime.ToString("F2"));
                        result = 0;
                    }
                }
            }
            catch
            {

            }
            if (result == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, 
                    String.Format(Resource1.LoadPlotErrorFormatText, "Power On Ramp",fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                this.m_mark2DataSource.Clear();
                this.m_peakDataSource.Clear();
                this.m_rampTimeText.Text = String.Format(m_rampTimeFormatString, "--");
            }
            this.UpdateCharts();
        }

        /// <summary>
        /// For example, if the base fit gives x from -20 with width 40 and the chart area has left
        /// -5.5 and width 12, the result becomes left -5.5 with width 12, keeping the base top and
        /// height. If the base result is no wider than 12 or starts at or right of -5.5, it is kept
        /// unchanged.
        /// </summary>
        protected override void FitToView()
        {
            base.FitToView();
            var visible = this.plotter.Visible;
            if (visible.Width > this.m_chartsArea.Width && visible.Left < this.m_chartsArea.Left)
            {
                this.plotter.Visible = new Rect(this.m_chartsArea.Left, visible.Top, this.m_chartsArea.Width, visible.Height);
            }
        }
    }
}
