/*
 * Plots error vector magnitude per chip as a value-versus-time diagram with two series: the EVM
 * points and an average line, both taken from the main board's DSSS 11b measurement.
 * StartDisplayChart refills both data sources from the latest valid result and fits the view only
 * on the first data it receives. GetCurrentDataString writes the two series as text, and
 * LoadDataFromFile rebuilds them from such a file. A context menu with two checkable items
 * switches between showing only the average and showing all data, through command bindings
 * registered in InitCommands.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using static WLAN.Meter.Controls.SoftWareSetting;
using System.Windows;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Plot EVMvsTime
    /// </summary>
    public class EVMvsTime : ValueTimeDiagram
    {
        /// <summary>
        /// Smallest visible height, in percent, that FitToView allows; a nearly flat trace (for
        /// example every point at 1.2) would otherwise squeeze the vertical range to almost
        /// nothing.
        /// </summary>
        const double FitToViewMinHeight = 0.05;

        /// <summary>
        /// Holds the two checkable plot-object items; the command handlers expect index 0 to be
        /// "Only Average" and index 1 to be "All Data".
        /// </summary>
        List<MenuItem> m_chartsObjects = new List<MenuItem>();

        public EVMvsTime()
        {
            VerticalTitle = "Error Vector Magnitude (%)";
            HorizontalTitle = "Chip Number";

            m_mainDescription = "EVM";
            m_specialDescription = "Average";

            // Replacing the axis adds a new child, so the title is removed and added again to
            // place it after the axis in the plotter's children.
            plotter.HorizontalAxis = new HorizontalIntegerAxis();
            this.plotter.Children.Remove(horTitle);
            this.plotter.Children.Add(horTitle);

            // Initial chart area spans x from -9 to 991 and y from -0.1 to 2.9 (position plus
            // width or height).
            this.m_chartsArea = new Rect(-9, -0.1, 1000, 3);

            // Viewport limits: a visible span of up to 10000 in each direction, within x -1000 to
            // 9000 and y -100 to 9900.
            this.plotter.Viewport.VisbleMaxHeight = 10000;
            this.plotter.Viewport.VisbleMaxWidth = 10000;

            this.plotter.Viewport.VisbleMaxX = 9000;
            this.plotter.Viewport.VisbleMinX = -1000;
            this.plotter.Viewport.VisbleMinY = -100;
            this.plotter.Viewport.VisbleMaxY = 9900;
            this.plotter.Diagram.VerZoomIndex = 2.2;
        }

        protected override void StartDisplayChart()
        {
            // m_isDisplaying blocks re-entry, and the menu commands' CanExecute also reads it, so
            // the plot options cannot be toggled during a refresh.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;

                // Both series are cleared first, so an invalid or missing result redraws an empty
                // chart instead of old points.
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();

                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.DsssInfo != null
                    && m_mainBorad.TestVsaResult.DsssInfo.Evm11bValid)
                {
                    // Takes Valid11bEvmPoints entries from Evm11bPoints, starting at index 0, into
                    // the main series, and builds the average series from Evm11bAvgPercent.
                    MakePointsFromDataBuffer.GetPointsForEvmVsTime(m_mainBorad.TestVsaResult.DsssInfo.Evm11bPoints, 0, m_mainBorad.TestVsaResult.DsssInfo.Valid11bEvmPoints,
                        m_mainBorad.TestVsaResult.DsssInfo.Evm11bAvgPercent, m_mainDataSource, m_specialDataSource);

                    // The view is fitted only for the first valid data; later refreshes keep the
                    // user's zoom and pan.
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

        protected override string GetCurrentDataString()
        {
            StringBuilder stb = new StringBuilder("EVM vs Time" + System.Environment.NewLine);

            stb.Append("EVM Points");
            stb.Append(GetStringFromPoints(m_mainDataSource));

            stb.Append("Average Points");
            stb.Append(GetStringFromPoints(m_specialDataSource));

            return stb.ToString();
        }

        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 unless every check and parse below succeeds; any exception is swallowed and
            // also leaves it at -1.
            int resultFlag = -1;

            try
            {
                string[] allLines = File.ReadAllLines(fileName);
                if (allLines[0] == "EVM vs Time" && allLines[1].Contains("EVM Points"))
                {
                    //check average
                    double standardAverage = 0;
                    double standardRMS = 0;
                    if (double.TryParse(allLines[1].Split(':')[1], out standardAverage))
                    {
                        if (double.TryParse(allLines[2].Split(':')[1], out standardRMS))
                        {
                            m_mainDataSource.Clear();
                            m_specialDataSource.Clear();
                            DisplayHorizontalMaskLine = false;
                            DisplayVerticalMaskLine = false;
                            
                            double x, y;
                            string[] buffer = null;
                            bool isSpecialPoints = false;
                            for (int j = allLines.Length, i = 3; i < j; i++)
                            {
                                buffer = allLines[i].Split(',');
                                // Once a row's first field is "Average Points", that row and every
                                // later row go to the average series. For example, "a,0,1.2" goes
                                // to the EVM series, then "Average Points,0,1.1" and ",1,1.1" both
                                // go to the average series.
                                if (buffer[0] == "Average Points")
                                {
                                    isSpecialPoints = true;
                                }

                                // A malformed number or a missing field throws here. The catch
                                // then leaves resultFlag at -1, and both series are cleared below,
                                // so a partial load is not kept.
                                x = double.Parse(buffer[1]);
                                y = double.Parse(buffer[2]);

                                if (isSpecialPoints)
                                {
                                    m_specialDataSource.Add(new Point(x, y));
                                }
                                else
                                {
                                    m_mainDataSource.Add(new Point(x, y));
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

            if (resultFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "EVM vs Time", fileName));
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
            }

            // Runs on success and on failure, so the chart always shows the loaded points or an
            // empty plot.
            UpdateCharts();
        }

        protected override void FitToView()
        {
            // Example: the base fit gives Y 1.2 and height 0.01, so the new range runs from 1.175
            // to 1.225. A base Y of 0 is below the minimum, so the range becomes -0.0025 to
            // 0.0475.
            base.FitToView();
            Rect rect = plotter.Visible;
            if (rect.Height < FitToViewMinHeight)
            {
                if (rect.Y < FitToViewMinHeight)
                {
                    this.plotter.Visible = new Rect(rect.X, -0.0025, rect.Width, FitToViewMinHeight);
                }
                else
                {
                    this.plotter.Visible = new Rect(rect.X, rect.Y-0.025 , rect.Width, FitToViewMinHeight);
                }
            }
        }

        #region context menu

        protected override void InitContextMenu()
        {
            base.InitContextMenu();

            // Both items send their command to this control through CommandTarget; "All Data"
            // starts checked.
            MenuItem onlyAvgItem = new MenuItem() { Header = "Only Average", ToolTip = "Only display Average in this plot", Command = ControlCommands.OnlyDisplayICommand, CommandTarget = this, IsCheckable = true }; ;
            MenuItem displayAllItem = new MenuItem() { Header = "All Data", ToolTip = "Display all data in this plot", Command = ControlCommands.DisplayAllDataCommand, CommandTarget = this, IsCheckable = true, IsChecked = true }; ;

            m_chartsObjects.Add(onlyAvgItem);
            m_chartsObjects.Add(displayAllItem);

            // The submenu takes its items from m_chartsObjects and is appended to the menu items
            // that the base class collects.
            MenuItem chartRootItem = new MenuItem() { Header = "Plot Object", IsSubmenuOpen = true, ItemsSource = m_chartsObjects };
            m_menuItems.Add(chartRootItem); 
        }

        /// <summary>
        /// <see cref="BaseDisplayControl.InitCommands"/>
        /// </summary>
        protected override void InitCommands()
        {
            base.InitCommands();

            // Binds each menu command to its handlers on this control, which is the CommandTarget
            // of both items.
            CommandBinding onlyDisplayRMSCommand = new CommandBinding(ControlCommands.OnlyDisplayICommand, OnlyDisplayRMSdataExcute, OnlyDisplayRMSdataCanExcute);
            this.CommandBindings.Add(onlyDisplayRMSCommand);

            CommandBinding displayALLCommand = new CommandBinding(ControlCommands.DisplayAllDataCommand, DisplayAllExcute, DisplayAllCanExcute);
            this.CommandBindings.Add(displayALLCommand);
        }

        void OnlyDisplayRMSdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Enabled only after the control has loaded and while no refresh is running.
            e.CanExecute = m_loaded && !m_isDisplaying;
        }
        void OnlyDisplayRMSdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Clears the main line's ShowPointsFlag and swaps the check marks so that only the
            // "Only Average" item is checked.
            this.m_mainLine.ShowPointsFlag = false;
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            UpdateCharts();
            e.Handled = true;
        }

        void DisplayAllCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded && !m_isDisplaying;
        }
        void DisplayAllExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Sets ShowPointsFlag again and moves the check mark back to "All Data".
            this.m_mainLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            UpdateCharts();
            e.Handled = true;
        }
        #endregion
    }
}
