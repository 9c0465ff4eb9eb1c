/*
 * Draws a channel response chart with an upper and a lower mask and up to two areas each of
 * amplitude and phase curves, taken either from the main board's VSA result or from a saved text
 * file. StartDisplayChart and LoadDataFromFile both fill, in place, the same point lists that
 * OnValueTimeDiagramLoaded handed to the plotter's line graphs, and both then call UpdateCharts.
 * GetCurrentDataString writes those lists in the labelled comma-separated layout that
 * LoadDataFromFile parses back. The amplitude and phase lists exist only once
 * OnValueTimeDiagramLoaded has run, so before that the clear loops do nothing and the loader has
 * no area to fill. The two commands set ShowPointsFlag on one kind of curve, clear it on the other
 * and tick the matching menu item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Channel response chart object[VSA]
    /// </summary>
    public class ChannelResponse : ValueTimeDiagram
    {
        /// <summary>
        /// MaxCarrierCount sizes the mask lists and sets the horizontal viewport bounds, and its
        /// half (250) sizes each area's list. MaxAreas is the number of amplitude graphs and of
        /// phase graphs created on load.
        /// </summary>
        private static readonly Int32 MaxCarrierCount = 500;
        private static readonly Int32 MaxAreas = 2;

        /// <summary>
        /// Section the loader is reading, advanced by the labels it meets in the file, in the same
        /// order as GetCurrentDataString writes them.
        /// </summary>
        private enum ChannelProgress
        {
            UpMask,
            LowMask,
            Amplitude,
            Phase,
        }

        /// <summary>
        /// Menu items whose check marks the display commands set: index 0 for amplitude and index 1
        /// for phase. The list must hold at least two items before either command runs.
        /// </summary>
        private List<MenuItem> m_chartsObjects = new List<MenuItem>();

        /// <summary>
        /// One point list per amplitude area. The list at index i was handed to the graph at index
        /// i in m_ampLineList, so it is only cleared and refilled, never replaced.
        /// </summary>
        private List<List<Point>> m_ampDataList = new List<List<Point>>(MaxAreas);
        private Double m_amplitudeLineThickness = 0.5;
        private Color m_amplitudeLineColor = Colors.Blue;
        private String m_amplitudeDescription = "Amplitude";
        private List<LineGraph> m_ampLineList = new List<LineGraph>(MaxAreas);

        /// <summary>
        /// Phase counterpart of m_ampDataList, paired by index with m_phaseLineList. Its
        /// description is String.Empty, so every phase graph gets an empty description.
        /// </summary>
        private List<List<Point>> m_phaseDataList = new List<List<Point>>(MaxAreas);
        private Double m_phaseLineThickness = 0.5;
        private Color m_phaseLineColor = Colors.BlueViolet;
        private String m_phaseDescription = String.Empty;
        private List<LineGraph> m_phaseLineList = new List<LineGraph>(MaxAreas);

        /// <summary>
        /// The main line holds the upper mask and the special line the lower mask. With
        /// MaxCarrierCount at 500, VisbleMaxWidth is 550 and VisbleMinX and VisbleMaxX are -275 and
        /// 275, while the initial area spans x from -27 to 27 and y from -6.4 to 6.4.
        /// </summary>
        public ChannelResponse()
        {
            this.VerticalTitle = "Channel Estimate(dB)";
            this.HorizontalTitle = "Carrier Number";
            this.m_mainDescription = "Mask";
            this.m_mainLineColor = Colors.Red;
            this.m_mainDataSource = new List<Point>(MaxCarrierCount);
            this.m_specialDataSource = new List<Point>(MaxCarrierCount);
            this.plotter.SameIncreaseInX = true;
            this.plotter.HorizontalAxis = new HorizontalIntegerAxis();
            // Removing and re-adding horTitle places it after the integer axis assigned on the
            // line above in plotter.Children.
            this.plotter.Children.Remove(this.horTitle);
            this.plotter.Children.Add(this.horTitle);
            this.m_chartsArea = new Rect(-27, -6.4, 54, 12.8);
            this.plotter.Viewport.VisbleMaxWidth = MaxCarrierCount * 1.1;
            this.plotter.Viewport.VisbleMaxX = MaxCarrierCount * .55;
            this.plotter.Viewport.VisbleMinX = -MaxCarrierCount * .55;
            this.plotter.Diagram.VerOffsetIndex = -.25;
            this.plotter.Diagram.VerZoomIndex = 1.5;
        }

        /// <summary>
        /// m_isDisplaying stops re-entry and also disables both display commands while this runs.
        /// Every list is cleared first, so a missing or invalid result leaves empty curves instead
        /// of the previous data. Only the first valid result calls FitToView, and later results
        /// keep whatever view is current.
        /// </summary>
        protected override void StartDisplayChart()
        {
            if (!this.m_isDisplaying)
            {
                this.m_isDisplaying = true;
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                foreach (var data in m_ampDataList)
                {
                    data.Clear();
                }
                foreach (var data in m_phaseDataList)
                {
                    data.Clear();
                }
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.ChannelResponseValid)
                {
                    // Fills the four targets in place from the up mask, down mask, amplitude and
                    // phase buffers. The amplitude and phase targets are the per-area lists
                    // created on load.
                    MakePointsFromDataBuffer.GetPointsForChannelResponse(m_mainBorad.TestVsaResult.ChannelResponseMaskUp, this.m_mainDataSource,
                        m_mainBorad.TestVsaResult.ChannelResponseMaskDown, this.m_specialDataSource,
                        m_mainBorad.TestVsaResult.ChannelResponseAmp, this.m_ampDataList,
                        m_mainBorad.TestVsaResult.ChannelResponsePhase, this.m_phaseDataList);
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
        /// Writes a header line and then each section label straight before its points, so
        /// UpMaskPoints and LowMaskPoints share a line with the first thing GetStringFromPoints
        /// writes, which is where the loader reads them. Amplitude and phase rows carry a counter
        /// in that place instead, and the counter counts only non-empty areas: if area 0 is empty
        /// and area 1 is filled, area 1 is written as 0 and loads back into slot 0.
        /// </summary>
        protected override String GetCurrentDataString()
        {
            var csv = new System.Text.StringBuilder("Channel Response" + Environment.NewLine);
            csv.Append("UpMaskPoints");
            csv.Append(GetStringFromPoints(m_mainDataSource));
            csv.Append("LowMaskPoints");
            csv.Append(GetStringFromPoints(m_specialDataSource));
            UInt16 i = 0;
            // Ends with its own newline, so it is a single field, which the loader reads as a
            // section label.
            csv.Append("AmplitudePoints" + Environment.NewLine);
            foreach (var data in m_ampDataList)
            {
                if (data.Count > 0)
                {
                    // The loader never reads this number's value. It starts a new area whenever
                    // the first field is non-empty, so each area's first row has to carry
                    // something here.
                    csv.Append(i);
                    csv.Append(GetStringFromPoints(data));
                    i++;
                }
            }
            // Restarts the counter so the phase areas are numbered from 0 as well.
            i = 0;
            csv.Append("PhasePoints" + Environment.NewLine);
            foreach (var data in m_phaseDataList)
            {
                if (data.Count > 0)
                {
                    csv.Append(i);
                    csv.Append(GetStringFromPoints(data));
                    i++;
                }
            }
            return csv.ToString();
        }

        /// <summary>
        /// Any exception leaves result at -1 and is swallowed, whether from a missing or empty
        /// file, a field that Double.Parse rejects or an area index outside the lists. A header
        /// other than "Channel Response" also leaves result at -1. In both cases every curve is
        /// cleared and an error is logged, and UpdateCharts runs either way.
        /// </summary>
        protected override void LoadDataFromFile(String fileName)
        {
            var result = -1;
            try
            {
                var contents = System.IO.File.ReadAllLines(fileName);
                if (contents[0] == "Channel Response")
                {
                    this.m_mainDataSource.Clear();
                    this.m_specialDataSource.Clear();
                    foreach (var data in m_ampDataList)
                    {
                        data.Clear();
                    }
                    foreach (var data in m_phaseDataList)
                    {
                        data.Clear();
                    }
                    var length = contents.Length;
                    Double x, y;
                    String[] lineArr = null;
                    ChannelProgress progress = ChannelProgress.UpMask;
                    Point point;
                    // Current area, which stays -1 until the first numbered row of a section. If a
                    // section's first row has an empty first field, index -1 is used, which throws
                    // and takes the failure path.
                    Int32 index = -1;
                    for (Int32 i = 1; i < length; i++)
                    {
                        lineArr = contents[i].Split(',');
                        // Lines with fewer than three comma fields are skipped, except the
                        // amplitude and phase labels, which stand alone and change the section.
                        if (lineArr.Length >= 3 || lineArr[0] == "AmplitudePoints" || lineArr[0] == "PhasePoints")
                        {
                            // The LowMaskPoints line switches the section and then falls through,
                            // because it also holds the first lower-mask point in fields 1 and 2.
                            // UpMaskPoints needs no match, since progress already starts at
                            // UpMask.
                            if (lineArr[0] == "LowMaskPoints")
                            {
                                progress = ChannelProgress.LowMask;
                            }
                            else if (lineArr[0] == "AmplitudePoints")
                            {
                                // The amplitude and phase labels stand alone on their lines, so
                                // index resets and the loop moves on without parsing a point.
                                index = -1;
                                progress = ChannelProgress.Amplitude;
                                continue;
                            }
                            else if (lineArr[0] == "PhasePoints")
                            {
                                index = -1;
                                progress = ChannelProgress.Phase;
                                continue;
                            }
                            x = Double.Parse(lineArr[1]);
                            y = Double.Parse(lineArr[2]);
                            point = new Point(x, y);
                            switch (progress)
                            {
                                case ChannelProgress.UpMask:
                                    m_mainDataSource.Add(point);
                                    break;
                                case ChannelProgress.LowMask:
                                    m_specialDataSource.Add(point);
                                    break;
                                case ChannelProgress.Amplitude:
                                    // A non-empty first field starts the next area, and rows with
                                    // an empty first field continue the current one. A third
                                    // numbered area would index past MaxAreas and throw.
                                    if (lineArr[0] != String.Empty)
                                    {
                                        index++;
                                    }
                                    // m_ampDataList holds MaxAreas entries only after
                                    // OnValueTimeDiagramLoaded, so any amplitude row loaded before
                                    // that throws.
                                    m_ampDataList[index].Add(point);
                                    break;
                                case ChannelProgress.Phase:
                                    if (lineArr[0] != String.Empty)
                                    {
                                        index++;
                                    }
                                    m_phaseDataList[index].Add(point);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Reached only after every line parsed, so any exception above keeps result at
                    // -1.
                    result = 0;
                }
            }
            catch
            {

            }
            // Clears whatever part was read before the failure, so a failed load shows empty
            // curves.
            if (result == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error,
                    String.Format(Resource1.LoadPlotErrorFormatText, "Channel Response", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                foreach (var data in m_ampDataList)
                {
                    data.Clear();
                }
                foreach (var data in m_phaseDataList)
                {
                    data.Clear();
                }
            }
            this.UpdateCharts();
        }

        #region 继承自ValueTimeDiagram
        /// <summary>
        /// Creates the graphs once the control is loaded: the two mask graphs first, then for each
        /// area one amplitude list and one phase list, each with its own graph and room for 250
        /// points. Only the first area of each kind gets its description, because descriptionsAdded
        /// makes the second pass use String.Empty.
        /// </summary>
        protected override void OnValueTimeDiagramLoaded(Object sender, RoutedEventArgs e)
        {
            m_mainLine = plotter.AddLineGraphWithoutFilter(this.m_mainDataSource, m_mainLineColor, m_mainLineThickness, null, m_mainDescription);
            m_specialLine = plotter.AddLineGraphWithoutFilter(this.m_specialDataSource, m_specialLineColor, m_specialLineThickness, null, m_specialDescription);
            List<Point> data = null;
            Boolean descriptionsAdded = false;
            for (Int32 i = 0; i < MaxAreas; i++)
            {
                data = new List<Point>(MaxCarrierCount / 2);
                this.m_ampDataList.Add(data);
                this.m_ampLineList.Add(this.plotter.AddLineGraphWithoutFilter(data, this.m_amplitudeLineColor, this.m_amplitudeLineThickness, null, descriptionsAdded ? String.Empty : this.m_amplitudeDescription));
                data = new List<Point>(MaxCarrierCount / 2);
                this.m_phaseDataList.Add(data);
                this.m_phaseLineList.Add(this.plotter.AddLineGraphWithoutFilter(data, this.m_phaseLineColor, this.m_phaseLineThickness, null, descriptionsAdded ? String.Empty : this.m_phaseDescription));
                descriptionsAdded = true;
            }
            if (m_chartsArea != null)
            {
                this.plotter.Viewport.Visible = m_chartsArea;
            }
            this.plotter.LegendVisible = m_showLegend;
        }
        #endregion

        #region 命令处理
        /// <summary>
        /// Both commands stay disabled until the control has loaded and while StartDisplayChart is
        /// running.
        /// </summary>
        private void OnlyDisplayAmplitudeDataCanExcute(Object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }

        /// <summary>
        /// Sets ShowPointsFlag on every amplitude graph and clears it on every phase graph. It then
        /// ticks menu item 0, unticks item 1 and redraws.
        /// </summary>
        private void OnlyDisplayAmplitudeDataExcute(Object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            foreach (var line in this.m_ampLineList)
            {
                line.ShowPointsFlag = true;
            }
            foreach (var line in this.m_phaseLineList)
            {
                line.ShowPointsFlag = false;
            }
            this.m_chartsObjects[0].IsChecked = true;
            this.m_chartsObjects[1].IsChecked = false;
            this.UpdateCharts();
            e.Handled = true;
        }

        private void OnlyDisplayPhaseDataCanExcute(Object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }

        /// <summary>
        /// Mirror of OnlyDisplayAmplitudeDataExcute: the phase graphs are flagged and menu item 1
        /// is ticked.
        /// </summary>
        private void OnlyDisplayPhaseDataExcute(Object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            foreach (var line in this.m_ampLineList)
            {
                line.ShowPointsFlag = false;
            }
            foreach (var line in this.m_phaseLineList)
            {
                line.ShowPointsFlag = true;
            }
            this.m_chartsObjects[0].IsChecked = false;
            this.m_chartsObjects[1].IsChecked = true;
            this.UpdateCharts();
            e.Handled = true;
        }
        #endregion
    }
}
