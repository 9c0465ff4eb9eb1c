/*
 * Plots error vector magnitude against carrier number. For each valid carrier it draws a segment
 * between the carrier's highest and lowest point, scatters the data and pilot points, and draws
 * two averaged lines in the main color. StartDisplayChart clears the previous frame, then
 * DisplayEvmVsCarrier fills the shared lists from the board's latest result before UpdateCharts
 * redraws. GetCurrentDataString writes these same lists as text and ReadEVMvsCarrierData reads
 * them back, so the two text layouts must stay in step. OnValueTimeDiagramLoaded must run before
 * any display, because it creates the carrier dictionary and the per-carrier lists that the other
 * methods index into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Logging;
using System.Windows.Input;
using WLAN.Meter.DynamicDataDisplay.Charts;

namespace WLAN.Meter.Controls
{
    public class EvmVsCarrier : ValueTimeDiagram
    {
        #region define and field
        /// <summary>
        /// 513 covers every index from MinCarrierIndex to MaxCarrierIndex inclusive: 256 negative
        /// indices, 256 positive ones and zero.
        /// </summary>
        static readonly int MaxCarrierCount = 513;
        static readonly int MinCarrierIndex = -256;
        static readonly int MaxCarrierIndex = 256;

        /// <summary>
        /// Smallest visible height that FitToView allows, in the chart's vertical units.
        /// </summary>
        private const double FitToViewMinHeight = 0.05;

        private LineGraph m_dataLine;
        private LineGraph m_pilotLine;

        /// <summary>
        /// Slot k holds the max and min point of the k-th valid carrier in dictionary order, not of
        /// the carrier numbered k. Each slot is bound to the line graph at the same position in
        /// m_carrierLines.
        /// </summary>
        private List<List<Point>> m_dataPointLists = new List<List<Point>>(MaxCarrierCount);
        private List<Point> m_dataPoints = new List<Point>();
        private List<Point> m_pilotPoints = new List<Point>();

        private List<LineGraph> m_carrierLines = new List<LineGraph>(MaxCarrierCount);

        /// <summary>
        /// The green fill tells data markers apart from pilot markers, which keep the default
        /// marker settings.
        /// </summary>
        private GDIShapeMarker m_dataMarker = new GDIShapeMarker() { FillColor = System.Drawing.Color.Green };
        private GDIShapeMarker m_pilotMarker = new GDIShapeMarker();

        /// <summary>
        /// Keyed by carrier number from -256 to 256. It is filled once on load and reused every
        /// frame by clearing Valid and Points.
        /// </summary>
        private Dictionary<int, Carrier> m_carrierDic = new Dictionary<int, Carrier>();

        /// <summary>
        /// Index 0 is the RMS Only item and index 1 the All Data item, in the order InitContextMenu
        /// adds them. The command handlers rely on these positions.
        /// </summary>
        private List<MenuItem> m_chartsObjects = new List<MenuItem>();
        #endregion

        #region 构造函数
        public EvmVsCarrier()
        {
            m_mainDescription = "RMS";

            VerticalTitle = "Error Vector Magnitude (%)";
            HorizontalTitle = "Carrier Number";

            // Removing and re-adding the title places it after the replaced axis among the
            // plotter's children.
            base.plotter.HorizontalAxis = new HorizontalIntegerAxis();
            base.plotter.Children.Remove(this.horTitle);
            this.plotter.Children.Add(this.horTitle);

            // The initial view spans carriers -27 to 27 and EVM -0.1 to 2.9. It is applied in
            // OnValueTimeDiagramLoaded.
            m_chartsArea = new Rect(-27, -0.1, 54, 3);

            plotter.SmoothingEnable = true;
            base.plotter.Viewport.VisbleMaxHeight = 110000;
            // Zoom-out limits: the width is 513 × 1.1 = 564.3, centred so that X runs from -282.15
            // to 282.15.
            base.plotter.Viewport.VisbleMaxWidth = MaxCarrierCount * 1.1;
            base.plotter.Viewport.VisbleMaxX = MaxCarrierCount * 0.55;
            base.plotter.Viewport.VisbleMinX = -MaxCarrierCount * 0.55;

            // MinY -109 and MaxY 109891 give the 110000 VisbleMaxHeight set above.
            base.plotter.Viewport.VisbleMinY = -109.0;
            base.plotter.Viewport.VisbleMaxY = 109891.0;

            base.plotter.Diagram.VerZoomIndex = 2.2;
        }

        #endregion

        #region 显示/刷新数据
        private void DisplayEvmVsCarrier(VSAResult vsaResult)
        {

            // The helper receives the raw signal and channel EVM arrays and every target
            // collection. The per-carrier ranges are built only when it returns true.
            if (MakePointsFromDataBuffer.GetPointsForEvmCarrier(vsaResult.SignalPoints, vsaResult.VaildSignalPointsCount, vsaResult.ChannelEvm, vsaResult.VaildChannelCount,
                m_carrierDic, m_dataPoints, m_pilotPoints, m_mainDataSource, m_specialDataSource))
            {
                int index = 0;
                Point maxPoint = new Point(0.0, 0.0);
                Point minPoint = new Point(0.0, 0.0);
                // Slots are filled in dictionary enumeration order, skipping invalid or empty
                // carriers, so index counts valid carriers only. GetCurrentDataString walks the
                // dictionary the same way to pair each slot with its carrier key.
                foreach (Carrier carrier in m_carrierDic.Values)
                {
                    if (carrier.Valid && carrier.GetMaxAndMinPoint(ref maxPoint, ref minPoint))
                    {
                        m_dataPointLists[index].Add(maxPoint);
                        m_dataPointLists[index].Add(minPoint);
                        index++;
                    }

                }
            }
        }

        /// <summary>
        /// Empties every collection the chart draws from. The carrier dictionary and the slot lists
        /// themselves stay allocated for reuse.
        /// </summary>
        private void RemoveOldData()
        {
            m_dataPoints.Clear();
            m_pilotPoints.Clear();
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            ClearDataSource();
        }


        private void ClearDataSource()
        {
            foreach (var list in m_dataPointLists)
            {
                list.Clear();
            }
            // Marking every carrier invalid makes it skipped until fresh data sets Valid again.
            foreach (Carrier carrier in m_carrierDic.Values)
            {
                carrier.Valid = false;
                carrier.Points.Clear();
            }
        }
        #endregion

        #region Load/Save Data

        /// <summary>
        /// Sections of the saved text, in the order GetCurrentDataString writes them.
        /// </summary>
        private enum ReadOrder { DataPoints, PilotsPoints, Avg1, Avg2, Carrier }

        private int ReadEVMvsCarrierData(string[] fileContent)
        {
            // index starts at 1 to skip the title line that LoadDataFromFile has already checked.
            int contentLength = fileContent.Length, index = 1;
            // lastCarrier holds the key of the carrier block being read. currentCarrier counts
            // blocks and starts at -1, so the first block lands in slot 0.
            double xValue, yValue, currentCarrier = -1, lastCarrier = -99;
            int carrierIndex = -26;
            string[] splitString = null;
            ReadOrder readOrder = ReadOrder.DataPoints;
            Point tempPoint;
            for (; index < contentLength; index++)
            {
                splitString = fileContent[index].Split(new char[] { ',' });

                // Lines with fewer than three comma-separated fields hold no point and are
                // skipped, blank lines included.
                if (splitString.Length < 3) continue;
                // A section label sits in the first field of the line that also holds that
                // section's first point. The order therefore switches here, and the same line's
                // point is still read below.
                switch (splitString[0])
                {
                    case "Pilots Points":
                        readOrder = ReadOrder.PilotsPoints;
                        break;
                    case "Average Points1":
                        readOrder = ReadOrder.Avg1;
                        break;
                    case "Average Points2":
                        readOrder = ReadOrder.Avg2;
                        break;
                    default:
                        if (splitString[0].Contains("Carrier"))
                        {
                            readOrder = ReadOrder.Carrier;
                        }
                        break;
                }
                // double.Parse throws on a malformed number. The exception escapes to
                // LoadDataFromFile, which treats it as a failed load.
                xValue = double.Parse(splitString[1]);
                yValue = double.Parse(splitString[2]);
                tempPoint = new Point(xValue, yValue);
                switch (readOrder)
                {
                    case ReadOrder.DataPoints:
                        m_dataPoints.Add(tempPoint);
                        break;
                    case ReadOrder.PilotsPoints:
                        m_pilotPoints.Add(tempPoint);
                        break;
                    case ReadOrder.Avg1:
                        m_mainDataSource.Add(tempPoint);
                        break;
                    case ReadOrder.Avg2:
                        m_specialDataSource.Add(tempPoint);
                        break;
                    case ReadOrder.Carrier:
                        // Each change of carrier key starts the next slot: keys -26, -26, -25 fill
                        // slots 0, 0, 1. A line without a "Carrier " label stays in the current
                        // slot.
                        if (splitString[0].Contains("Carrier "))
                        {
                            int.TryParse(splitString[0].Split(new char[] { ' ' })[1], out carrierIndex);
                            if (lastCarrier != carrierIndex)
                            {
                                lastCarrier = carrierIndex;
                                currentCarrier++;
                            }
                        }
                        m_dataPointLists[(int)currentCarrier].Add(tempPoint);
                        break;
                }
            }
            // Always 0 once the loop finishes, so only a thrown exception leaves the caller's
            // failure flag at -1.
            return 0;
        }
        #endregion

        #region 命令绑定
        private void OnlyDisplayRMSdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Disabled until the chart has loaded, and while a frame is being built.
            e.CanExecute = m_loaded && (!m_isDisplaying);
        }

        /// <summary>
        /// Clears ShowPointsFlag on every per-carrier line and on the data and pilot lines; the two
        /// averaged lines are not touched. It then checks item 0 and unchecks item 1, so the two
        /// menu items act as a pair.
        /// </summary>
        private void OnlyDisplayRMSdataExcute(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            foreach (LineGraph graph in m_carrierLines)
            {
                graph.ShowPointsFlag = false;
            }
            m_dataLine.ShowPointsFlag = false;
            m_pilotLine.ShowPointsFlag = false;
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            UpdateCharts();
            e.Handled = true;
        }
        private void DisplayAllCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && (!m_isDisplaying);
        }

        /// <summary>
        /// Reverse of OnlyDisplayRMSdataExcute: sets ShowPointsFlag on the same lines and moves the
        /// check mark to item 1.
        /// </summary>
        private void DisplayAllExcute(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            foreach (LineGraph graph in m_carrierLines)
            {
                graph.ShowPointsFlag = true;
            }
            m_dataLine.ShowPointsFlag = true;
            m_pilotLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            UpdateCharts();
            e.Handled = true;
        }
        #endregion
        #region overrides
        protected override void StartDisplayChart()
        {
            // m_isDisplaying guards against re-entry and also disables both menu commands while a
            // frame is built.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                RemoveOldData();
                // The old frame is cleared first, so a missing or invalid result leaves an empty
                // chart after UpdateCharts.
                if ((m_mainBorad != null) && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.EvmValid)
                {
                    DisplayEvmVsCarrier(m_mainBorad.TestVsaResult);
                    // Only the first valid result fits the view; later frames keep the user's
                    // zoom.
                    if (!m_gotFirstData)
                    {
                        FitToView();
                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                }
                UpdateCharts();
                m_isDisplaying = false;
            }
        }
        protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            int index = 0;
            // Dictionary.Add throws on an existing key, so this setup must run only once per
            // instance.
            for (index = MinCarrierIndex; index <= MaxCarrierIndex; index++)
            {
                m_carrierDic.Add(index, new Carrier());
            }
            List<Point> points = null;
            for (int i = 0; i < MaxCarrierCount; i++)
            {
                // Capacity 2 matches the max and min point that DisplayEvmVsCarrier adds to each
                // slot.
                points = new List<Point>(2);
                m_dataPointLists.Add(points);
                m_carrierLines.Add(plotter.AddLineGraph(points, Colors.Brown, 0.5, null, string.Empty));
            }
            // Thickness 0 with a marker draws the data and pilot points as scatter points only.
            m_dataLine = plotter.AddLineGraph(m_dataPoints, Colors.Brown, 0, m_dataMarker, "Data");
            m_pilotLine = plotter.AddLineGraph(m_pilotPoints, Colors.Brown, 0, m_pilotMarker, "Pilots");
            m_mainLine = plotter.AddLineGraph(m_mainDataSource, m_mainLineColor, 1.5, null, m_mainDescription);
            // The second averaged line shares the main color but has an empty description.
            m_specialLine = plotter.AddLineGraph(m_specialDataSource, m_mainLineColor, 1.5, null, string.Empty);

            base.plotter.Viewport.Visible = m_chartsArea;

            base.plotter.LegendVisible = m_showLegend;
        }


        protected override void ClearPoints()
        {
            base.ClearPoints();
            m_dataPoints.Clear();
            // Setting Capacity to 0 after Clear releases the backing arrays.
            m_dataPoints.Capacity = 0;
            m_pilotPoints.Clear();
            m_pilotPoints.Capacity = 0;
        }
        public override void Stop()
        {
            RemoveOldData();
        }

        /// <summary>
        /// Releases every point list, the per-carrier lines list and the carrier dictionary before
        /// the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            m_dataPoints.Clear();
            m_dataPoints.Capacity = 0;
            m_pilotPoints.Clear();
            m_pilotPoints.Capacity = 0;
            m_carrierLines.Clear();
            m_carrierLines.Capacity = 0;
            foreach (List<Point> points in m_dataPointLists)
            {
                points.Clear();
                points.Capacity = 0;
            }
            m_dataPointLists.Clear();
            foreach (Carrier item in m_carrierDic.Values)
            {
                item.Points.Clear();
                item.Points.Capacity = 0;
            }
            m_carrierDic.Clear();
            base.Dispose();
        }

        protected override string GetCurrentDataString()
        {
            // Layout read back by LoadDataFromFile: a title line, then each section label followed
            // by the GetStringFromPoints output. Carriers are written as "Carrier <key>", and only
            // valid carriers are written.
            StringBuilder sber = new StringBuilder("EVM vs Carrier" + Environment.NewLine);
            sber.Append("Data Points");
            sber.Append(GetStringFromPoints(m_dataPoints));
            sber.Append("Pilots Points");
            sber.Append(GetStringFromPoints(m_pilotPoints));

            sber.Append("Average Points1");
            sber.Append(GetStringFromPoints(m_mainDataSource));
            sber.Append("Average Points2");
            sber.Append(GetStringFromPoints(m_specialDataSource));
            // index counts valid carriers in the same order DisplayEvmVsCarrier used to fill the
            // slots, so slot k is written under the k-th valid carrier's key.
            int index = 0;
            foreach (KeyValuePair<int, Carrier> item in m_carrierDic)
            {
                if (item.Value.Valid)
                {
                    sber.Append(string.Format("Carrier {0}", item.Key));
                    sber.Append(GetStringFromPoints(m_dataPointLists[index]));
                    index++;
                }
            }
            return sber.ToString();
        }
        /// <summary>
        /// 数据载入
        /// </summary>
        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 unless the header matches and reading finishes without an exception.
            int loadFlag = -1;
            try
            {
                string[] lines = System.IO.File.ReadAllLines(fileName);
                // A file with fewer than two lines throws here, and the catch below treats it as a
                // failed load.
                if (lines[0] == "EVM vs Carrier" && lines[1].Contains("Data Points"))
                {
                    RemoveOldData();
                    loadFlag = ReadEVMvsCarrierData(lines);
                }
            }
            catch { }
            // On failure a warning is logged and any partly read points are discarded before the
            // redraw.
            if (loadFlag == -1)
            {

                LogProcess.WriteLogging(LoggingType.Warning, string.Format(LocalResource.Resource1.LoadPlotErrorFormatText, "EVM vs Carrier", fileName));
                RemoveOldData();
            }
            UpdateCharts();
        }
        /// <summary>
        /// Applies the base fit, then widens any view flatter than FitToViewMinHeight to exactly
        /// that height. Near zero the view starts at -0.0025; otherwise it starts 0.025 below the
        /// old bottom. Example: a view from Y 1.0 with height 0.01 becomes 0.975 to 1.025.
        /// </summary>
        protected override void FitToView()
        {
            base.FitToView();
            Rect viewRect = plotter.Visible;
            if (viewRect.Height < FitToViewMinHeight)
            {
                if (viewRect.Y < FitToViewMinHeight)
                {
                    plotter.Visible = new Rect(viewRect.X, -0.0025, viewRect.Width, FitToViewMinHeight);
                }
                else
                {
                    plotter.Visible = new Rect(viewRect.X, viewRect.Y - 0.025, viewRect.Width, FitToViewMinHeight);
                }
            }
        }
        /// <summary>
        /// Adds a "Plot Object" submenu holding the two checkable items from m_chartsObjects; All
        /// Data starts checked.
        /// </summary>
        protected override void InitContextMenu()
        {
            base.InitContextMenu();

            MenuItem chartOnlyDisplay = new MenuItem() { Header = "RMS Only", ToolTip = "Only display RMS in this plot", Command = ControlCommands.OnlyDisplayICommand, CommandTarget = this, IsCheckable = true };
            MenuItem chartDisplayAll = new MenuItem() { Header = "All Data", ToolTip = "Display all data in this plot", Command = ControlCommands.DisplayAllDataCommand, CommandTarget = this, IsCheckable = true, IsChecked = true };
            m_chartsObjects.Add(chartOnlyDisplay);
            m_chartsObjects.Add(chartDisplayAll);
            MenuItem chartObjectsMenuitem = new MenuItem() { Header = "Plot Object", IsSubmenuOpen = true, ItemsSource = m_chartsObjects };
            m_menuItems.Add(chartObjectsMenuitem);
        }

        /// <summary>
        /// Binds the two submenu commands to their handlers on this control, so items with
        /// CommandTarget = this reach them.
        /// </summary>
        protected override void InitCommands()
        {
            base.InitCommands();

            System.Windows.Input.CommandBinding onlyDisplayCM = new System.Windows.Input.CommandBinding(ControlCommands.OnlyDisplayICommand, OnlyDisplayRMSdataExcute, OnlyDisplayRMSdataCanExcute);
            this.CommandBindings.Add(onlyDisplayCM);

            System.Windows.Input.CommandBinding displayAllCM = new System.Windows.Input.CommandBinding(ControlCommands.DisplayAllDataCommand, DisplayAllExcute, DisplayAllCanExcute);
            this.CommandBindings.Add(displayAllCM);
        }
        #endregion

        /// <summary>
        /// One carrier's EVM points and whether the carrier holds data this frame. Its point list
        /// is reused across frames rather than replaced.
        /// </summary>
        public class Carrier
        {
            private List<Point> m_points = new List<Point>();
            public bool Valid { get; set; }
            public bool IsPilot { get; set; }
            public List<Point> Points { get { return m_points; } }


            /// <summary>
            /// Finds the points with the highest and lowest Y in one pass and returns true. With no
            /// points it returns false and leaves both refs unchanged. Example: Y values 2, 5, 1
            /// give max 5 and min 1. The else-if is enough because a point above the current max
            /// cannot also be below the current min. Ties keep the earlier point.
            /// </summary>
            public bool GetMaxAndMinPoint(ref Point maxPoint, ref Point minPoint)
            {
                bool succeed = false;
                int pointsCount = m_points.Count;
                if (pointsCount > 1)
                {
                    maxPoint = m_points[0];
                    minPoint = m_points[0];
                    for (int index = 1; index < pointsCount; index++)
                    {
                        if (maxPoint.Y < m_points[index].Y)
                        {
                            maxPoint = m_points[index];
                        }
                        else if (minPoint.Y > m_points[index].Y)
                        {
                            minPoint = m_points[index];
                        }
                    }
                    succeed = true;
                }
                else if (pointsCount == 1)
                {
                    maxPoint = m_points[0];
                    minPoint = m_points[0];
                    succeed = true;
                }
                return succeed;
            }
        }



    }
}
