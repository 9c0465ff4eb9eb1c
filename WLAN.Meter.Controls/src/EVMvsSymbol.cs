/*
 * Plots error vector magnitude per symbol as green data points, red pilot points, an RMS average
 * line and, for each valid symbol, a two-point vertical line from its highest to its lowest Y
 * value. The load handler builds a fixed set of MaxSymbolCount SymbolPoints entries and
 * MaxSymbolCount line graphs, each bound to one list in m_pointLists. Later updates only clear and
 * refill those lists, so the load handler must run before any display, file load or command.
 * StartDisplayChart fills the lists from the board's VSA result. LoadDataFromFile parses text in
 * the layout that GetCurrentDataString writes. Two context-menu commands turn point markers on or
 * off on every graph except the average line.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    public class EvmVsSymbol : ValueTimeDiagram
    {
        /// <summary>
        /// Smallest vertical span, in percent, that FitToView leaves visible, so a flat trace is
        /// not stretched over the whole height.
        /// </summary>
        const double FitToViewMinHeight = 0.05;

        LineGraph m_dataLine, m_pilotLine;
        /// <summary>
        /// Capacity is reserved here but the list stays empty until the load handler adds one list
        /// per symbol. The lists are filled in packed order: the nth list holds the nth valid
        /// symbol, not symbol n.
        /// </summary>
        List<List<Point>> m_pointLists = new List<List<Point>>(VSAResult.MaxSymbolCount);
        List<Point> m_dataPoints = new List<Point>();
        List<Point> m_pilotPoints = new List<Point>();
        List<LineGraph> m_symbolLines = new List<LineGraph>(VSAResult.MaxSymbolCount);
        GDIShapeMarker m_dataMarker = new GDIShapeMarker() { FillColor = System.Drawing.Color.Green }, m_pilotMarker=new GDIShapeMarker();
        /// <summary>
        /// Keys 0 to MaxSymbolCount - 1 are added by the load handler.
        /// </summary>
        Dictionary<int, SymbolPoints> m_symbolDataDic = new Dictionary<int, SymbolPoints>();
        /// <summary>
        /// Index 0 is the "RMS Only" item and index 1 is "All Data"; the two command handlers
        /// depend on this order.
        /// </summary>
        List<System.Windows.Controls.MenuItem> m_chartsObjects = new List<System.Windows.Controls.MenuItem>();
        public EvmVsSymbol()
        {
            m_mainDescription = "RMS";
            VerticalTitle = "Error Vector Magnitude (%)";
            HorizontalTitle = "Symbol Number";
            // Initial visible area, applied to the viewport once the graphs exist in the load
            // handler.
            m_chartsArea = new Rect(-1, -0.1, 50, 3);
            plotter.HorizontalAxis = new HorizontalIntegerAxis();
            // Removing and re-adding the title moves it after the new axis in the plotter's
            // children.
            plotter.Children.Remove(horTitle);
            plotter.Children.Add(horTitle);
            plotter.SmoothingEnable = true;

            // The Y limits span 109891 - (-109) = 110000, which equals this maximum height. The X
            // limits likewise span 1.05 + 0.05 = 1.1 times MaxSymbolCount, which equals the
            // maximum width.
            plotter.Viewport.VisbleMaxHeight = 110000;
            plotter.Viewport.VisbleMaxWidth = VSAResult.MaxSymbolCount * 1.1;
            plotter.Viewport.VisbleMaxX = VSAResult.MaxSymbolCount * 1.05;
            plotter.Viewport.VisbleMinX = -VSAResult.MaxSymbolCount * 0.05;
            plotter.Viewport.VisbleMinY = -109;
            plotter.Viewport.VisbleMaxY = 109891;
            plotter.Diagram.VerZoomIndex = 2.2;
        }

        public class SymbolPoints
        {
            public bool Valid { get; set; }
            List<Point> m_datapoints = new List<Point>();
            public List<Point> DataPoints
            {
                get { return m_datapoints; }
            }
            /// <summary>
            /// Scans Y values with strict comparisons, so ties keep the earliest point. For Y
            /// values 2, 5, 1, max becomes the point with Y 5 and min the point with Y 1. A single
            /// point fills both. An empty list returns false and leaves both references untouched.
            /// </summary>
            public bool GetMaxAndMinPoint(ref Point maxPoint, ref Point minPoint)
            {
                bool rtn = false;
                int count = m_datapoints.Count;
                if (count > 1)
                {
                    maxPoint = m_datapoints[0];
                    minPoint = m_datapoints[0];
                    for (int i = 1; i < count; i++)
                    {
                        if (maxPoint.Y < m_datapoints[i].Y)
                        {
                            maxPoint = m_datapoints[i];
                        }
                        if (minPoint.Y > m_datapoints[i].Y)
                        {
                            minPoint = m_datapoints[i];
                        }
                    }
                    rtn = true;
                }
                else if (count == 1)
                {
                    maxPoint = m_datapoints[0];
                    minPoint = m_datapoints[0];
                    rtn = true;
                }
                return rtn;
            }
        }
        void DisplayEvmVsSymbol(VSAResult vsaResult)
        {
            // The bool result gates the packing step. The values in m_symbolDataDic are walked in
            // enumeration order, and only valid entries that hold points take the next slot in
            // m_pointLists, each getting a max/min pair that draws one vertical line.
            if (MakePointsFromDataBuffer.GetPointsForEvmSymbol(vsaResult.SignalPoints,
                vsaResult.VaildSignalPointsCount, vsaResult.SymbolEvm, vsaResult.VaildSymbolCount,
                m_symbolDataDic, m_dataPoints, m_pilotPoints, m_mainDataSource))
            {
                int index = 0;
                Point max = new Point(0, 0), min = new Point(0, 0);
                foreach (SymbolPoints syms in m_symbolDataDic.Values)
                {
                    if (syms.Valid && syms.GetMaxAndMinPoint(ref max, ref min))
                    {
                        m_pointLists[index].Add(max);
                        m_pointLists[index].Add(min);
                        index++;
                    }
                }
            }
        }
        /// <summary>
        /// Empties every graph source but keeps the SymbolPoints entries and the line graphs, so
        /// the next fill reuses them.
        /// </summary>
        void RemoveOldData()
        {
            m_mainDataSource.Clear();
            ClearDataSource();
            m_dataPoints.Clear();
            m_pilotPoints.Clear();
        }
        void ClearDataSource()
        {
            foreach (List<Point> item in m_pointLists)
            {
                item.Clear();
            }
            // Resetting Valid keeps entries left over from an earlier result out of packing and
            // out of the saved text.
            foreach (SymbolPoints item in m_symbolDataDic.Values)
            {
                item.DataPoints.Clear();
                item.Valid = false;
            }
        }

        enum ReadOrder
        {
            DataPoints,
            PilotsPoints,
            Average,
            Symbol
        }
        /// <summary>
        /// Skips the title line and reads lines with at least three comma fields, turning fields 1
        /// and 2 into the point's X and Y. A line whose first field is a section label switches the
        /// target list, and that same line's numbers are kept as a point. A parse failure throws to
        /// LoadDataFromFile. Reading "Symbol 5", "Symbol 5", "Symbol 9" puts the first two points
        /// in m_pointLists[0] and the third in m_pointLists[1]. Always returns 0.
        /// </summary>
        private int ReadEVMvsSymbolData(string[] fileContent)
        {
            int symbole = -1, oldSymbole = -1, symboleCount = -1;
            double ymax, ymin;
            string[] lineContent = null;
            int contentCount = fileContent.Length;
            Point point;
            ReadOrder readOrder = ReadOrder.DataPoints;
            for (int i = 1; i < contentCount; i++)
            {
                lineContent = fileContent[i].Split(',');
                if (lineContent.Length >=3)
                {
                    if (lineContent[0] == "Pilots Points")
                    {
                        readOrder = ReadOrder.PilotsPoints;
                    }
                    else if (lineContent[0] == "Average Points")
                    {
                        readOrder = ReadOrder.Average;
                    }
                    else if(lineContent[0].Contains("Symbol"))
                    {
                        readOrder = ReadOrder.Symbol;
                    }
                    ymax = double.Parse(lineContent[1]);
                    ymin = double.Parse(lineContent[2]);
                    point = new Point(ymax, ymin);
                    switch (readOrder)
                    {
                        case ReadOrder.DataPoints:
                            m_dataPoints.Add(point);
                            break;
                        case ReadOrder.PilotsPoints:
                            m_pilotPoints.Add(point);
                            break;
                        case ReadOrder.Average:
                            m_mainDataSource.Add(point);
                            break;
                        case ReadOrder.Symbol:
                            if (lineContent[0].Contains("Symbol "))
                            {
                                // The counter moves only when the number after the space changes,
                                // so repeated lines for one symbol share a list.
                                int.TryParse(lineContent[0].Split(' ')[1], out symbole);
                                if (oldSymbole != symbole)
                                {
                                    oldSymbole = symbole;
                                    symboleCount++;
                                }
                            }
                            m_pointLists[symboleCount].Add(point);
                            break;
                    }
                }
            }
            return 0;
        }

        private void OnlyDisplayRMSdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Commands are disabled until load and while a display pass is running, because they
            // touch graphs the load handler creates.
            e.CanExecute = (m_loaded && !m_isDisplaying);
        }
        private void OnlyDisplayRMSdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            foreach (LineGraph line in m_symbolLines)
            {
                line.ShowPointsFlag = false;
            }
            m_dataLine.ShowPointsFlag = false;
            m_pilotLine.ShowPointsFlag = false;
            // Checks one item and unchecks the other so the pair acts like radio buttons.
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            UpdateCharts();
            e.Handled = true;
        }
        private void DisplayAllCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_loaded && !m_isDisplaying);
        }
        private void DisplayAllExcute(object target, ExecutedRoutedEventArgs e)
        {
            foreach (LineGraph line in m_symbolLines)
            {
                line.ShowPointsFlag = true;
            }
            m_dataLine.ShowPointsFlag = true;
            m_pilotLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            UpdateCharts();
            e.Handled = true;
        }
        protected override void StartDisplayChart()
        {
            // The flag blocks re-entry and also disables the two commands for the duration of the
            // pass.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                RemoveOldData();
                if ((m_mainBorad != null) && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.EvmValid)
                {
                    DisplayEvmVsSymbol(m_mainBorad.TestVsaResult);
                    // Fits the view only for the first valid result. Later results keep the user's
                    // zoom and pan.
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
            int count = VSAResult.MaxSymbolCount;
            for (int i = 0; i < count; i++)
            {
                // Dictionary.Add throws on an existing key, so this handler expects to run once
                // per instance.
                m_symbolDataDic.Add(i, new SymbolPoints());
            }
            List<Point> tmp;
            for (int i = 0; i < count; i++)
            {
                tmp = new List<Point>(2);
                m_pointLists.Add(tmp);
                // Each per-symbol line is brown, 0.5 wide, with no marker and an empty
                // description.
                m_symbolLines.Add(plotter.AddLineGraph(tmp, System.Windows.Media.Color.FromArgb(255, 165, 42, 42), 0.5, null, string.Empty));
            }
            // Data and pilot graphs have zero line width, so only their markers show.
            m_dataLine = plotter.AddLineGraph(m_dataPoints, System.Windows.Media.Colors.Green, 0, m_dataMarker, "Data");
            m_pilotLine = plotter.AddLineGraph(m_pilotPoints, System.Windows.Media.Colors.Red, 0, m_pilotMarker, "Pilots");
            plotter.AddLineGraph(m_mainDataSource, m_mainLineColor, 1, null, m_mainDescription);
            plotter.Viewport.Visible = m_chartsArea;

            plotter.LegendVisible = m_showLegend;
        }
        protected override void ClearPoints()
        {
            base.ClearPoints();
            m_dataPoints.Clear();
            // Setting capacity to zero also releases the backing arrays, not just the contents.
            m_dataPoints.Capacity = 0;
            m_pilotPoints.Clear();
            m_pilotPoints.Capacity = 0;
        }
        public override void Stop()
        {
            RemoveOldData();
        }
        public override void Dispose()
        {
            foreach (List<Point> item in m_pointLists)
            {
                item.Clear();
                item.Capacity = 0;
            }
            m_pointLists.Clear();
            m_pointLists.Capacity = 0;
            m_symbolLines.Clear();
            m_symbolLines.Capacity = 0;
            foreach (SymbolPoints item in m_symbolDataDic.Values)
            {
                item.DataPoints.Clear();
                item.DataPoints.Capacity = 0;
            }
            m_symbolDataDic.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Writes the title, a line break, and then each section label followed by
        /// GetStringFromPoints output. Valid symbols are written as "Symbol k" in dictionary order
        /// and paired with the packed lists. ReadEVMvsSymbolData parses this layout back.
        /// </summary>
        protected override string GetCurrentDataString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder("EVM vs Symbol" + Environment.NewLine);
            stb.Append("Data Points");
            stb.Append(GetStringFromPoints(m_dataPoints));
            stb.Append("Pilots Points");
            stb.Append(GetStringFromPoints(m_pilotPoints));
            stb.Append("Average Points");
            stb.Append(GetStringFromPoints(m_mainDataSource));
            int index = 0;
            foreach (var item in m_symbolDataDic)
            {
                if (item.Value.Valid)
                {
                    stb.Append(string.Format("Symbol {0}", item.Key));
                    stb.Append(GetStringFromPoints(m_pointLists[index]));
                    index++;
                }
            }
            return stb.ToString();
        }

        protected override void LoadDataFromFile(string fileName)
        {
            int readRtn = -1;
            try
            {
                // A missing or empty file, or a bad number, throws here or in the reader. The
                // empty catch turns that into the error log below.
                string[] fileContent = System.IO.File.ReadAllLines(fileName);
                if (fileContent[0] == "EVM vs Symbol" && fileContent[1].Contains("Data Points"))
                {
                    RemoveOldData();
                    readRtn = ReadEVMvsSymbolData(fileContent);
                }
            }
            catch
            {
            }
            // readRtn stays -1 when the header check fails or anything throws, so partly read data
            // is cleared rather than shown.
            if (readRtn == -1)
            {
                Logging.LogProcess.WriteLogging(Logging.LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "EVM vs Symbol", fileName));
                RemoveOldData();
            }
            UpdateCharts();
        }

        protected override void FitToView()
        {
            base.FitToView();
            Rect visibleRect = plotter.Visible;
            // If the visible height is below 0.05, it is widened to 0.05. For Y 1.2 and height
            // 0.01, the new area starts at 1.175 and spans to 1.225, which still covers 1.2 to
            // 1.21. Views starting near zero are pinned to -0.0025 instead.
            if (visibleRect.Height < FitToViewMinHeight)
            {
                if (visibleRect.Y < FitToViewMinHeight)
                {
                    plotter.Visible = new Rect(visibleRect.X, -0.0025, visibleRect.Width, FitToViewMinHeight);
                }
                else
                {
                    plotter.Visible = new Rect(visibleRect.X, visibleRect.Y - 0.025, visibleRect.Width, FitToViewMinHeight);
                }
            }
        }

        protected override void InitContextMenu()
        {
            base.InitContextMenu();
            // CommandTarget routes both items to the bindings this control adds in InitCommands.
            var menu1 = new System.Windows.Controls.MenuItem()
            {
                Header = "RMS Only",
                ToolTip = "Only display RMS in this plot",
                Command = ControlCommands.OnlyDisplayICommand,
                CommandTarget = this,
                IsCheckable = true
            };
            var menu2 = new System.Windows.Controls.MenuItem()
            {
                Header = "All Data",
                ToolTip = "Display all data in this plot",
                Command = ControlCommands.DisplayAllDataCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = true
            };
            m_chartsObjects.Add(menu1);
            m_chartsObjects.Add(menu2);
            var menu = new System.Windows.Controls.MenuItem()
            {
                Header = "Plot Object",
                IsSubmenuOpen = true,
                ItemsSource = m_chartsObjects
            };
            m_menuItems.Add(menu);
        }

        protected override void InitCommands()
        {
            base.InitCommands();
            var binding1 = new CommandBinding(ControlCommands.OnlyDisplayICommand, OnlyDisplayRMSdataExcute, OnlyDisplayRMSdataCanExcute);
            this.CommandBindings.Add(binding1);
            var binding2 = new CommandBinding(ControlCommands.DisplayAllDataCommand, DisplayAllExcute, DisplayAllCanExcute);
            this.CommandBindings.Add(binding2);
        }
    }
}
