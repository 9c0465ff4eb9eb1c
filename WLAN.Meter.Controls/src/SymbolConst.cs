/*
 * Draws a symbol constellation on an I/Q plane: measured data points, pilot points, and reference
 * points each ringed by a tolerance marker whose pixel size follows the zoom. After loading,
 * StartDisplayChart refills the three point lists from the current VSA result. Unless the user has
 * already picked a view from the context menu, it also chooses which series to show.
 * GetCurrentDataString writes the same three lists, and LoadDataFromFile reads them back, in main,
 * pilots, reference order. The m_isDisplaying flag rejects re-entry and disables the view commands
 * while a refresh is running.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.Logging;
using System.Windows.Input;

namespace WLAN.Meter.Controls
{
    public class SymbolConst : ValueTimeDiagram
    {
        /// <summary>
        /// Sets a default view of -4 to 4 on both axes and swaps in constellation-specific axes.
        /// </summary>
        public SymbolConst()
        {
            VerticalTitle = "Q";
            HorizontalTitle = "I";
            m_mainDescription = "Data";
            m_specialDescription = "Pilots";
            m_chartsArea = new Rect(-4, -4, 8, 8);

            plotter.HorizontalAxisNavigation = new WLAN.Meter.DynamicDataDisplay.Charts.Navigation.AxisNavigation(true) { Orientation = System.Windows.Controls.Orientation.Horizontal };
            plotter.VerticalAxisNavigation = new WLAN.Meter.DynamicDataDisplay.Charts.Navigation.AxisNavigation(true) { Orientation = System.Windows.Controls.Orientation.Vertical };
            plotter.MouseNavigation = new WLAN.Meter.DynamicDataDisplay.Navigation.MouseNavigation(true);

            plotter.HorizontalAxis = new WLAN.Meter.DynamicDataDisplay.Charts.Axes.HorizontalSymbolConstAxis();
            plotter.VerticalAxis = new WLAN.Meter.DynamicDataDisplay.Charts.Axes.VerticalSymbolConstAxis();

            // Removing and re-adding each title moves it to the end of the plotter's children,
            // after the axes assigned just above.
            plotter.Children.Remove(horTitle);
            plotter.Children.Add(horTitle);
            plotter.Children.Remove(verTitle);
            plotter.Children.Add(verTitle);
        }

        /// <summary>
        /// Draws m_specialDataSource, which holds the reference points, using the unfilled masker
        /// marker and no legend text.
        /// </summary>
        private LineGraph m_toleranceLine;

        private void AddTolerance()
        {
            m_toleranceLine = plotter.AddLineGraph(m_specialDataSource, Colors.Green, 0, m_maskerMarker, string.Empty);
            RepaintTolerance();
        }

        /// <summary>
        /// Converts the tolerance from data units to pixels and uses twice that value as the marker
        /// size, so the ring spans the tolerance on each side of a point. For example, an output
        /// 400 px wide over a visible width of 8 gives 50 px per unit; times 0.3 times 2 gives a 30
        /// px marker.
        /// </summary>
        private void RepaintTolerance()
        {
            double tolerance;

            var ouput=plotter.Viewport.Output;
            
            tolerance = ouput.Width / plotter.Viewport.Visible.Width * m_tolerance * 2;
            m_maskerMarker.MarkerSize = (float)tolerance;
            UpdateCharts();
        }

        /// <summary>
        /// Only visible-range or output-size changes alter the pixels-per-unit ratio, so only they
        /// resize the rings. Events that arrive before loading are skipped.
        /// </summary>
        void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (m_loaded)
            {
                if (e.PropertyName == "Visible" || e.PropertyName == "Output")
                {
                    RepaintTolerance();
                }
            }
        }

        /// <summary>
        /// Holds the three view items in fixed order: 0 Pilots Only, 1 Data Only, 2 All.
        /// StartDisplayChart and the command handlers index into this list, so InitContextMenu must
        /// fill it first.
        /// </summary>
        List<MenuItem> m_chartsObjects = new List<MenuItem>();

        /// <summary>
        /// Unfilled marker for the tolerance rings; RepaintTolerance sets its size.
        /// </summary>
        GDIShapeMarker m_maskerMarker = new GDIShapeMarker()
        {
            FillEnable = false,

        };

        GDIShapeMarker m_dataMarker = new GDIShapeMarker()
        {
            MarkerSize = 3
        };

        /// <summary>
        /// Tolerance radius in I/Q data units.
        /// </summary>
        readonly double m_tolerance=0.3;
        /// <summary>
        /// Pilot points, preallocated to the reference buffer length.
        /// </summary>
        List<Point> m_pilotsDataSource = new List<Point>(VSAResult.MaxSymbolConstReferenceBufferLength);

        GDIShapeMarker m_pilotsMarker = new GDIShapeMarker()
        {
            FillColor = System.Drawing.Color.Blue,
            MarkerSize = 3
        };

        /// <summary>
        /// Creates the data, pilots and tolerance graphs before applying the view. It then limits
        /// the viewport to ±38 on each axis (76 wide and high) and keeps it square. The
        /// PropertyChanged handler is attached last, so the Visible assignment above does not pass
        /// through it.
        /// </summary>
        protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            m_mainLine = plotter.AddLineGraph(m_mainDataSource, Colors.Green, 0, m_dataMarker, m_mainDescription);
            m_specialLine = plotter.AddLineGraph(m_pilotsDataSource, Colors.Green, 0, m_pilotsMarker, m_specialDescription);
            AddTolerance();
            plotter.Viewport.Visible = m_chartsArea;
            plotter.LegendVisible = m_showLegend;
            plotter.Viewport.VisbleMaxHeight = 76;
            plotter.Viewport.VisbleMaxWidth = 76;
            plotter.Viewport.VisbleMaxX = 38;
            plotter.Viewport.VisbleMinX = -38;
            plotter.Viewport.VisbleMinY = -38;
            plotter.Viewport.VisbleMaxY = 38;

            plotter.Diagram.HorOffsetIndex = -0.1;
            plotter.Diagram.HorZoomIndex = 1.2;
            plotter.Diagram.VerOffsetIndex = -0.1;
            plotter.Diagram.VerZoomIndex = 1.2;
            plotter.SmoothingEnable = true;
            plotter.Viewport.KeepSquare = true;

            plotter.Viewport.PropertyChanged += new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates to the same method and target
        /// compare equal.
        /// </summary>
        protected override void OnValueTimeDiagramUnLoaded(object sender, RoutedEventArgs e)
        {
            plotter.Viewport.PropertyChanged -= new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);
            base.OnValueTimeDiagramUnLoaded(sender, e);
        }

        /// <summary>
        /// Set once the user picks a view from the menu; from then on StartDisplayChart keeps that
        /// choice.
        /// </summary>
        bool m_typeSpecified;
        /// <summary>
        /// The m_isDisplaying guard drops calls that arrive during a refresh. The lists are cleared
        /// first, so a missing or invalid result leaves an empty chart after UpdateCharts.
        /// </summary>
        protected override void StartDisplayChart()
        {
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
                m_pilotsDataSource.Clear();
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.SymbolConstValid)
                {
                    // Signal points are split into data and pilots; the second call fills only the
                    // reference list.
                    MakePointsFromDataBuffer.GetPointsForSymbolConst(m_mainBorad.TestVsaResult.SignalPoints, m_mainBorad.TestVsaResult.VaildSignalPointsCount, m_mainDataSource, m_pilotsDataSource);
                    MakePointsFromDataBuffer.GetPointsForSymbolConst(m_mainBorad.TestVsaResult.SymbolConstReferenceData, m_mainBorad.TestVsaResult.VaildSymbolConstReferenceDataLength, m_specialDataSource);
                    if (!m_typeSpecified)
                    {
                        // If the pilot EVM is invalid, only data is shown and Data Only is ticked;
                        // otherwise both series are shown and All is ticked.
                        if (!m_mainBorad.TestVsaResult.PackageReslut.AvgResult.EVM.PilotsValid)
                        {
                            m_mainLine.ShowPointsFlag = true;
                            m_specialLine.ShowPointsFlag = false;
                            m_chartsObjects[0].IsChecked = false;
                            m_chartsObjects[1].IsChecked = true;
                            m_chartsObjects[2].IsChecked = false;
                        }
                        else
                        {
                            m_mainLine.ShowPointsFlag = true;
                            m_specialLine.ShowPointsFlag = true;
                            m_chartsObjects[0].IsChecked = false;
                            m_chartsObjects[1].IsChecked = false;
                            m_chartsObjects[2].IsChecked = true;
                        }
                    }
                    // Fits the view only on the first valid result, so later refreshes keep the
                    // user's zoom.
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

        /// <summary>
        /// Setting Capacity to 0 after Clear releases the pilots buffer instead of only emptying
        /// it.
        /// </summary>
        protected override void ClearPoints()
        {
            base.ClearPoints();
            m_pilotsDataSource.Clear();
            m_pilotsDataSource.Capacity = 0;

            if (m_toleranceLine != null)
            {
                m_toleranceLine.ClearTransformedPoints();
            }
        }

        public override void Dispose()
        {
            plotter.Viewport.PropertyChanged -= new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);

            m_pilotsDataSource.Clear();
            m_pilotsDataSource.Capacity = 0;

            base.Dispose();
        }

        /// <summary>
        /// Writes a type line, then each section header followed directly by its points, in main,
        /// pilots, reference order; LoadDataFromFile depends on that order.
        /// </summary>
        protected override string GetCurrentDataString()
        {
            const string typeHeader = "SymbolConst";
            const string mainDataHeader = "SymbolConstPoints";
            const string pilotsDataHeader = "PilotsPoints";
            const string referenceDataHeader = "ReferencePoints";

            System.Text.StringBuilder builder = new System.Text.StringBuilder(typeHeader + Environment.NewLine);


            builder.Append(mainDataHeader);
            builder.Append(GetStringFromPoints(m_mainDataSource));

            builder.Append(pilotsDataHeader);
            builder.Append(GetStringFromPoints(m_pilotsDataSource));

            builder.Append(referenceDataHeader);
            builder.Append(GetStringFromPoints(m_specialDataSource));

            return builder.ToString();
        }

        /// <summary>
        /// The first line must equal the type header and the second must contain the main header.
        /// Any exception or mismatch leaves the result at -1, which logs an error and empties all
        /// three lists.
        /// </summary>
        protected override void LoadDataFromFile(string fileName)
        {
            const string typeHeader = "SymbolConst";
            const string mainDataHeader = "SymbolConstPoints";
            const string pilotsDataHeader = "PilotsPoints";
            const string referenceDataHeader = "ReferencePoints";

            int LoadDataResult = -1;
            try
            {
                var texts = System.IO.File.ReadAllLines(fileName);
                if (texts[0] == typeHeader && texts[1].Contains(mainDataHeader))
                {
                    m_mainDataSource.Clear();
                    m_specialDataSource.Clear();
                    m_pilotsDataSource.Clear();
                    double x_v, y_v;
                    string[] fields = null;
                    bool lastPilotsHeader = false;
                    bool lastReferenceHeader = false;
                    // Fields 1 and 2 of every line from the second on are parsed, header lines
                    // included, so each header line must also carry a point after its comma. A
                    // header flag stays set once seen, and the reference flag outranks the pilots
                    // flag, so points go to main, then pilots, then reference.
                    for (int i = 1; i < texts.Length; i++)
                    {
                        fields = texts[i].Split(',');
                        if (fields[0] == pilotsDataHeader)
                        {
                            lastPilotsHeader = true;
                        }
                        else if (fields[0] == referenceDataHeader)
                        {
                            lastReferenceHeader = true;
                        }
                        x_v = double.Parse(fields[1]);
                        y_v = double.Parse(fields[2]);
                        if (lastReferenceHeader)
                        {
                            m_specialDataSource.Add(new Point(x_v, y_v));
                        }
                        else if (lastPilotsHeader)
                        {
                            m_pilotsDataSource.Add(new Point(x_v, y_v));
                        }
                        else
                        {
                            m_mainDataSource.Add(new Point(x_v, y_v));
                        }
                    }

                    LoadDataResult = 0;
                }
            }
            catch { }
            if (LoadDataResult == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(LocalResource.Resource1.LoadPlotErrorFormatText, typeHeader, fileName));
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
                m_pilotsDataSource.Clear();
            }
            UpdateCharts();
        }

        /// <summary>
        /// Adds a Plot Object submenu of three checkable items, with All checked at start; their
        /// order fixes the indices used elsewhere.
        /// </summary>
        protected override void InitContextMenu()
        {
            base.InitContextMenu();
            MenuItem onlyDisplayI = new MenuItem()
            {
                Header = "Pilots Only",
                ToolTip = "Only display Pilots in this plot",
                Command = ControlCommands.OnlyDisplayICommand,
                CommandTarget = this,
                IsCheckable = true
            };

            MenuItem onlyDisplayQ = new MenuItem()
            {
                Header = "Data Only",
                ToolTip = "Only display Data in this plot",
                Command = ControlCommands.OnlyDisplayQCommand,
                CommandTarget = this,
                IsCheckable = true
            };

            MenuItem both = new MenuItem()
            {
                Header = "All",
                ToolTip = "Display all symbol data in this plot",
                Command = ControlCommands.DisplayAllDataCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = true
            };

            m_chartsObjects.Add(onlyDisplayI);
            m_chartsObjects.Add(onlyDisplayQ);
            m_chartsObjects.Add(both);

            MenuItem itemChartsObject = new MenuItem()
            {
                Header = "Plot Object",
                IsSubmenuOpen = true,
                ItemsSource = m_chartsObjects
            };

            m_menuItems.Add(itemChartsObject);
        }

        protected override void InitCommands()
        {
            base.InitCommands();

            // Each command is enabled only after loading and while no refresh is running.
            CommandBinding cbOnlyDisplayI = new CommandBinding(ControlCommands.OnlyDisplayICommand, OnlyDisplayIdataExcute, OnlyDisplayIdataCanExcute);
            this.CommandBindings.Add(cbOnlyDisplayI);

            CommandBinding cbOnlyDisplayQ = new CommandBinding(ControlCommands.OnlyDisplayQCommand, OnlyDisplayQdataExcute, OnlyDisplayQdataCanExcute);
            this.CommandBindings.Add(cbOnlyDisplayQ);

            CommandBinding cbDisplayAll = new CommandBinding(ControlCommands.DisplayAllDataCommand, BothIandQdataExcute, BothIandQCanExcute);
            this.CommandBindings.Add(cbDisplayAll);
        }

        private void OnlyDisplayIdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }

        /// <summary>
        /// Bound to Pilots Only: hides the data line, shows the pilots line, ticks item 0 and stops
        /// automatic view selection.
        /// </summary>
        private void OnlyDisplayIdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_typeSpecified = true;
            m_mainLine.ShowPointsFlag = false;
            m_specialLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = false;
            UpdateCharts();
            e.Handled = true;
        }

        private void OnlyDisplayQdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }

        /// <summary>
        /// Bound to Data Only: shows only the data line and ticks item 1.
        /// </summary>
        private void OnlyDisplayQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_typeSpecified = true;
            m_mainLine.ShowPointsFlag = true;
            m_specialLine.ShowPointsFlag = false;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            m_chartsObjects[2].IsChecked = false;
            UpdateCharts();
            e.Handled = true;
        }

        private void BothIandQCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }

        /// <summary>
        /// Bound to All: shows both lines and ticks item 2.
        /// </summary>
        private void BothIandQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_typeSpecified = true;
            m_mainLine.ShowPointsFlag = true;
            m_specialLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = true;
            UpdateCharts();
            e.Handled = true;
        }
    }
}
