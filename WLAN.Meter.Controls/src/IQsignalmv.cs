using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System;
using WLAN.Meter.Logging;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// I and Q Signal(mv)
    /// </summary>
    public class IQsignalmv : ValueTimeDiagram
    {   
        #region public construction

        public IQsignalmv()
            : base()
        {
            this.VerticalTitle = "I&Q Signal(mv)";
            this.HorizontalTitle = "Time(us)";
            this.m_mainDescription = "I";
            this.m_specialDescription = "Q";
            this.plotter.SameIncreaseInX = true;
            // Chart area spanning x -15 to 285 and y -2200 to 2200.
            this.m_chartsArea = new Rect(-15, -2200, 300, 4400);

            this.plotter.Diagram.VerOffsetIndex = -0.25;
            this.plotter.Diagram.VerZoomIndex = 1.5;

            this.plotter.Viewport.VisbleMaxHeight = 80000;
            this.plotter.Viewport.VisbleMaxWidth = 21900;
            this.plotter.Viewport.VisbleMaxX = 20950;
            this.plotter.Viewport.VisbleMinX = -950;
            this.plotter.Viewport.VisbleMinY = -40000;
            this.plotter.Viewport.VisbleMaxY = 40000;
        }

        /// <summary>
        /// start display plot
        /// </summary>
        protected override void StartDisplayChart()
        {
            if (!this.m_isDisplaying)
            {
                this.m_isDisplaying = true;
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
                // The markers are hidden before each redraw and shown again only when the new
                // result has valid frame bounds, so an old frame's markers never stay on a new
                // capture.
                this.DisplayVerticalMaskLine = false;

                if (this.m_mainBorad !=null && this.m_mainBorad.TestVsaResult.ResultValid)
                {

                        this.DisplayIQSignalmv(this.m_mainBorad.TestVsaResult);
                        // Auto-fit runs only for the first valid result. Later captures keep the
                        // current view.
                        if (!this.m_gotFirstData)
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
        /// Get Current Data String
        /// </summary>
        /// <returns>Current Data String</returns>
        protected override string GetCurrentDataString()
        {
            var iqString = new System.Text.StringBuilder("IQ Signal(mv)" + System.Environment.NewLine);
            iqString.Append("IPoints");
            iqString.Append(this.GetStringFromPoints(this.m_mainDataSource));
            iqString.Append("QPoints");
            iqString.Append(this.GetStringFromPoints(this.m_specialDataSource));

            // The last line is always a "Refrence" line. With no markers its two fields are empty,
            // which LoadDataFromFile reads as "no markers".
            if (m_referenceVerticalValues != null)
            {
                iqString.Append(string.Format("Refrence,{0},{1}", m_referenceVerticalValues[0],
                    m_referenceVerticalValues[1]));
            }
            else
            {
                iqString.Append(string.Format("Refrence,{0},{1}", string.Empty, string.Empty));
            }
            return iqString.ToString();
        }
        /// <summary>
        /// Load data from file
        /// </summary>
        /// <param name="fileName">file name</param>
        protected override void LoadDataFromFile(string fileName)
        {
            var loadFlag = -1;
            try
            {
                string[] allLines = File.ReadAllLines(fileName);

                if (allLines[0] == "IQ Signal(mv)")
                {
                    this.m_mainDataSource.Clear();
                    this.m_specialDataSource.Clear();
                    this.DisplayVerticalMaskLine = false;

                    double xvalue, yvalue;
                    string[] splitString = null;
                    var count = allLines.Length / 2;
                    splitString=allLines[1].Split(new char[] { ',' });
                    if (splitString[0] == "IPoints")
                    {
                        //veriff qpoints
                        if (allLines[count].Split(new char[]{','})[0] == "QPoints")
                        {
                            for (var i = 0; i < count - 1; i++)
                            {
                                splitString = allLines[i + 1].Split(new char[] { ',' });
                                xvalue = Double.Parse(splitString[1]);
                                yvalue = Double.Parse(splitString[2]);
                                this.m_mainDataSource.Add(new Point(xvalue, yvalue));
                            }
                            for (var j = 0; j < count - 1; j++)
                            {
                                splitString = allLines[j+count].Split(new char[] { ',' });
                                xvalue = Double.Parse(splitString[1]);
                                yvalue = Double.Parse(splitString[2]);
                                this.m_specialDataSource.Add(new Point(xvalue, yvalue));
                            }
                            
                                splitString = allLines[allLines.Length - 1].Split(new char[] { ',' });
                                // Empty reference fields mean the saved plot had no markers, so
                                // the markers stay hidden. The load still counts as successful.
                                if (splitString[1] != string.Empty 
                                    && splitString[2] != string.Empty)
                                {
                                    xvalue = Double.Parse(splitString[1]);
                                    yvalue = Double.Parse(splitString[2]);

                                    // Only parsed marker values reach the axis grid, and only then
                                    // is the line shown.
                                    this.m_referenceVerticalValues = new double[] { xvalue, yvalue };
                                    this.plotter.AxisGrid.VerticalMaskValue = this.m_referenceVerticalValues;
                                    this.DisplayVerticalMaskLine = true;
                                }

                                loadFlag = 0;
                                
                        }
                    }
                }

            }
            catch
            {
            }

            // Any failure, including an empty file, a wrong label or a number that cannot be
            // parsed, is swallowed, logged here and leaves both series empty.
            if (loadFlag == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "IQ Signal(mv)", fileName));
                this.m_mainDataSource.Clear();
                this.m_specialDataSource.Clear();
            }

            this.UpdateCharts();
        }

        /// <summary>
        /// ini context menu
        /// </summary>
        protected override void InitContextMenu()
        {
            base.InitContextMenu();
            var onlyIMenu = new MenuItem()
            {
                Header = "I Only",
                ToolTip = "Only display I in this plot",
                Command = ControlCommands.OnlyDisplayICommand,
                CommandTarget = this,
                IsCheckable = true
            };
            var onlyQMenu = new MenuItem()
            {
                Header = "Q Only",
                ToolTip = "Only display Q in this plot",
                Command = ControlCommands.OnlyDisplayQCommand,
                CommandTarget = this,
                IsCheckable = true
            };
            // Only the combined item starts checked.
            var allIQMenu = new MenuItem()
            {
                Header = "I and Q",
                ToolTip = "Display both I and Q in this plot",
                Command = ControlCommands.DisplayAllDataCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = true
            };
            m_chartsObjects.Add(onlyIMenu);
            m_chartsObjects.Add(onlyQMenu);
            m_chartsObjects.Add(allIQMenu);
            
            // The three items appear as a submenu under "Plot Object" rather than directly in the
            // control's menu.
            var keyValueMenu = new MenuItem()
            {
                Header = "Plot Object",
                IsSubmenuOpen = true,
            };
            keyValueMenu.ItemsSource = m_chartsObjects;
            this.m_menuItems.Add(keyValueMenu);
        }


        protected override void InitCommands()
        {
 	        base.InitCommands();

            // Each binding routes one command to a handler on this control, since the menu items
            // name this control as CommandTarget.
            var onlyIntCommand = new CommandBinding(ControlCommands.OnlyDisplayICommand, this.OnlyDisplayIdataExcute, this.OnlyDisplayIdataCanExcute);
            this.CommandBindings.Add(onlyIntCommand);

            var onlyQntCommand = new CommandBinding(ControlCommands.OnlyDisplayQCommand, this.OnlyDisplayQdataExcute, this.OnlyDisplayQdataCanExcute);
            this.CommandBindings.Add(onlyQntCommand);

            var bothIandQtCommand = new CommandBinding(ControlCommands.DisplayAllDataCommand, this.BothIandQdataExcute, this.BothIandQCanExcute);
            this.CommandBindings.Add(bothIandQtCommand);

        }

        /// <summary>
        /// Display IQ signal mv
        /// </summary>
        /// <param name="vsaResult">vsa result</param>
        private void DisplayIQSignalmv(VSAResult vsaResult)
        {
            // The conversion's time step comes from DataFrequnce divided by one million. Markers
            // are set only when the conversion returns true and the frame bounds are valid. The
            // caller passes m_mainBorad.TestVsaResult as vsaResult, so the buffer and the frame
            // bounds come from the same result.
            if (MakePointsFromDataBuffer.GetPointsFromCapturedBuffer(this.m_mainBorad.TestVsaResult.CapturedDatamV,
                0, this.m_mainBorad.TestVsaResult.VaildCaptureDataLength, this.m_mainBorad.TestVsaResult.DataFrequnce / (1000 * 1000),
                0.0,0.0, this.m_mainDataSource, this.m_specialDataSource))
            {
                if (vsaResult.FrameFValid)
                {

                    // Frame positions are divided by the same factor as the samples, which gives
                    // microseconds when DataFrequnce is in hertz. For example, FrameStart 400 at
                    // 80,000,000 gives 400 / 80 = 5.
                    this.m_referenceVerticalValues = new double[] { vsaResult.FrameStart / (vsaResult.DataFrequnce/(1000*1000)),
                        vsaResult.FrameEnd / (vsaResult.DataFrequnce/(1000*1000)) };
                    this.plotter.AxisGrid.VerticalMaskValue = this.m_referenceVerticalValues;

                    this.DisplayVerticalMaskLine = true;
                }
            }
        }
        #region command

        private void OnlyDisplayIdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            
            // The command stays disabled before load and while a redraw is clearing and refilling
            // the series.
            e.CanExecute = this.m_loaded && !this.m_isDisplaying;

        }
        private void OnlyDisplayIdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // ShowPointsFlag on each line chooses which series is drawn. The check states are then
            // set explicitly, so exactly one item stays checked whatever toggle the checkable item
            // applied on click.
            this.m_mainLine.ShowPointsFlag = true;
            this.m_specialLine.ShowPointsFlag = false;
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = false;

            this.UpdateCharts();
            e.Handled = true;
        }
        private void OnlyDisplayQdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded && !this.m_isDisplaying;

        }
        private void OnlyDisplayQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Shows only the special series, Q, and checks only the second menu item.
            this.m_mainLine.ShowPointsFlag = false;
            this.m_specialLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            m_chartsObjects[2].IsChecked = false;
            this.UpdateCharts();
            e.Handled = true;
        }
        private void BothIandQCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded && !this.m_isDisplaying;

        }
        private void BothIandQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Shows both series and checks only the third menu item.
            this.m_mainLine.ShowPointsFlag = true;
            this.m_specialLine.ShowPointsFlag = true;

            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = true;

            this.UpdateCharts();
            e.Handled = true;
        }
        #endregion
        #endregion

        #region field
        /// <summary>
        /// charts objects
        /// </summary>
        private List<MenuItem> m_chartsObjects = new List<MenuItem>();
        #endregion

    }
}
