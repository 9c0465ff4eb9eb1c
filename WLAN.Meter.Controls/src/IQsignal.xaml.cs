namespace WLAN.Meter.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using WLAN.Meter.Logging;
    using WLAN.Meter.LocalResource;


    public class IQsignal : ValueTimeDiagram
    {
        /// <summary>
        /// Reset to false at the start of each display pass. DisplayIQSignal sets it to true only
        /// for a valid frame, and the pass then copies it to DisplayVerticalMaskLine.
        /// </summary>
        private bool m_displayFrameFlag;
        private List<MenuItem> m_chartsObjects = new List<MenuItem>();

        /// <summary>
        /// The viewport limits agree with each other. VisbleMaxX is 21400 - 450 = 20950 and
        /// VisbleMinX is -950, a span of 21900, which matches VisbleMaxWidth. VisbleMinY -98000 to
        /// VisbleMaxY 98000 spans 196000, which matches VisbleMaxHeight. The initial chart area
        /// covers x from -15 to 285 and y from -25000 to 25000.
        /// </summary>
        public IQsignal():base()
        {
            VerticalTitle = "I&Q Signal";
            HorizontalTitle = "Time(us)";
            m_mainDescription = "I";
            m_specialDescription = "Q";
            plotter.SameIncreaseInX = true;
            m_chartsArea = new Rect(-15, -25000, 300, 50000);
            this.plotter.Diagram.VerOffsetIndex = -0.25;
            this.plotter.Diagram.VerZoomIndex = 1.5;
            plotter.Viewport.VisbleMaxHeight = 196000;
            plotter.Viewport.VisbleMaxWidth = 21900;
            plotter.Viewport.VisbleMaxX = 21400 - 450;
            plotter.Viewport.VisbleMinX = -950;
            plotter.Viewport.VisbleMinY = -98000;
            plotter.Viewport.VisbleMaxY = 98000;
        }

        #region Overrides

        /// <summary>
        /// m_isDisplaying blocks re-entry and also makes the three plot commands report CanExecute
        /// false while the redraw runs. Both sources are cleared first, so an invalid result leaves
        /// the plot empty and the markers hidden rather than showing stale points.
        /// </summary>
        protected override void StartDisplayChart()
        {
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();

                m_displayFrameFlag = false;
                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
                {
                    this.DisplayIQSignal(m_mainBorad.TestVsaResult);
                    // The view is fitted only on the first valid data, so later refreshes keep
                    // whatever zoom the user has set.
                    if (m_gotFirstData == false)
                    {
                        this.FitToView();
                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                }
                DisplayVerticalMaskLine = m_displayFrameFlag;
                this.UpdateCharts();
                m_isDisplaying = false;
            }

        }

        /// <summary>
        /// With no reference values, the last line is written as "Refrence" followed by two empty
        /// fields. LoadDataFromFile reads such a line as having no markers.
        /// </summary>
        protected override string GetCurrentDataString()
        {
            StringBuilder sb = new StringBuilder("IQ Signal"+ Environment.NewLine);
            sb.Append("IPoints");
            sb.Append(this.GetStringFromPoints(m_mainDataSource));
            sb.Append("QPoints");
            sb.Append(this.GetStringFromPoints(m_specialDataSource));
            if (m_referenceVerticalValues != null)
            {
                sb.Append(string.Format("Refrence,{0},{1}", m_referenceVerticalValues[0], m_referenceVerticalValues[1]));
            }
            else
            {
                sb.Append(string.Format("Refrence,{0},{1}", string.Empty, string.Empty));
            }
            return sb.ToString();
        }

        protected override void LoadDataFromFile(string fileName)
        {
            int result = -1;
            try
            {
                string[] data = System.IO.File.ReadAllLines(fileName);
                if (data[0] == "IQ Signal")
                {
                    m_mainDataSource.Clear();
                    m_specialDataSource.Clear();
                    DisplayVerticalMaskLine = false;
                    int emptyTail = data.Length / 2;
                    string[] perpoint = null;
                    perpoint = data[1].Split(',');
                    if (perpoint[0] == "IPoints")
                    {
                        if (data[emptyTail].Split(',')[0] == "QPoints")
                        {
                            for (int i = 0; i < emptyTail - 1; i++)
                            {
                                perpoint = data[i + 1].Split(',');
                                double x = double.Parse(perpoint[1]);
                                double y = double.Parse(perpoint[2]);
                                m_mainDataSource.Add(new Point(x, y));
                            }

                            for (int i = 0; i < emptyTail - 1; i++)
                            {
                                perpoint = data[i + emptyTail].Split(',');
                                double x = double.Parse(perpoint[1]);
                                double y = double.Parse(perpoint[2]);
                                m_specialDataSource.Add(new Point(x, y));
                            }

                            perpoint = data[data.Length - 1].Split(',');
                            // Markers are turned on only when both reference fields are non-empty.
                            // Otherwise DisplayVerticalMaskLine stays false, as set above.
                            if (perpoint[1] != string.Empty && perpoint[2] != string.Empty)
                            {
                                double x = double.Parse(perpoint[1]);
                                double y = double.Parse(perpoint[2]);
                                m_referenceVerticalValues = new double[] { x, y };
                                plotter.AxisGrid.VerticalMaskValue = m_referenceVerticalValues;
                                this.DisplayVerticalMaskLine = true;
                            }
                            result = 0;
                        }
                    }
                }
            }
            catch
            {
            }

            // This point is also reached without an exception when the header or section names do
            // not match. Any partly loaded points are discarded, and the plot is redrawn empty.
            if (result == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "IQ Signal", fileName));
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
            }

            this.UpdateCharts();
        }

        protected override void InitContextMenu()
        {
            base.InitContextMenu();

            MenuItem onlyI = new MenuItem
            {
                Header = "I Only",
                ToolTip = "Only display I in this plot",
                Command = ControlCommands.OnlyDisplayICommand,
                CommandTarget = this,
                IsCheckable = true
            };

            MenuItem onlyQ = new MenuItem
            {
                Header = "Q Only",
                ToolTip = "Only display Q in this plot",
                Command = ControlCommands.OnlyDisplayQCommand,
                CommandTarget = this,
                IsCheckable = true
            };

            MenuItem IqCoexist = new MenuItem
            {
                Header = "I and Q",
                ToolTip = "Display both I and Q in this plot",
                Command = ControlCommands.DisplayAllDataCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = true
            };

            m_chartsObjects.Add(onlyI);
            m_chartsObjects.Add(onlyQ);
            m_chartsObjects.Add(IqCoexist);

            MenuItem itemsObject = new MenuItem()
            {
                Header = "Plot Object",
                IsSubmenuOpen = true,
                ItemsSource = m_chartsObjects
            };

            m_menuItems.Add(itemsObject);
        }

        protected override void InitCommands()
        {
            base.InitCommands();

            CommandBinding cb_OnlyI = new CommandBinding(ControlCommands.OnlyDisplayICommand, this.OnlyDisplayIdataExcute, OnlyDisplayIdataCanExcute);
            CommandBindings.Add(cb_OnlyI);

            CommandBinding cb_OnlyQ = new CommandBinding(ControlCommands.OnlyDisplayQCommand, this.OnlyDisplayQdataExcute, OnlyDisplayQdataCanExcute);
            CommandBindings.Add(cb_OnlyQ);

            CommandBinding cb_IQShow = new CommandBinding(ControlCommands.DisplayAllDataCommand, this.BothIandQdataExcute, BothIandQCanExcute);
            CommandBindings.Add(cb_IQShow);
        }

        #endregion

        /// <summary>
        /// StartDisplayChart passes m_mainBorad.TestVsaResult, so the captured buffer and vsaResult
        /// refer to the same result. Frame markers are set only when the points were built and the
        /// frame is valid.
        /// </summary>
        private void DisplayIQSignal(VSAResult vsaResult)
        {
            if (MakePointsFromDataBuffer.GetPointsFromCapturedBuffer(m_mainBorad.TestVsaResult.CapturedData, 0, m_mainBorad.TestVsaResult.VaildCaptureDataLength, m_mainBorad.TestVsaResult.DataFrequnce / 1e6, 0, 0, m_mainDataSource, m_specialDataSource ))
            {
                //Display frame fame
                if (vsaResult.FrameFValid)
                {
                    // Dividing a sample index by the sample rate in MHz gives microseconds. For
                    // example, FrameStart 4000 at a DataFrequnce of 80e6 gives 4000 / 80 = 50 us.
                    m_referenceVerticalValues = new double[] { vsaResult.FrameStart / (vsaResult.DataFrequnce / 1e6), vsaResult.FrameEnd / (vsaResult.DataFrequnce / 1e6) };
                    plotter.AxisGrid.VerticalMaskValue = m_referenceVerticalValues;
                    m_displayFrameFlag = true;
                }
             }
        }

        #region Commands Handlers

        /// <summary>
        /// All three plot commands are disabled until the control has loaded, and while
        /// StartDisplayChart is redrawing.
        /// </summary>
        private void OnlyDisplayIdataCanExcute(object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_loaded && !m_isDisplaying);
        }

        /// <summary>
        /// Check marks are set explicitly because a checkable MenuItem toggles only itself on
        /// click. Setting all three keeps exactly one checked.
        /// </summary>
        private void OnlyDisplayIdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_mainLine.ShowPointsFlag = true;
            m_specialLine.ShowPointsFlag = false;
            m_chartsObjects[0].IsChecked = true;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = false;
            this.UpdateCharts();
            e.Handled = true;
        }

        private void OnlyDisplayQdataCanExcute(object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_loaded && !m_isDisplaying);
        }

        private void OnlyDisplayQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_mainLine.ShowPointsFlag = false;
            m_specialLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = true;
            m_chartsObjects[2].IsChecked = false;
            this.UpdateCharts();
            e.Handled = true;
        }

        private void BothIandQCanExcute(object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_loaded && !m_isDisplaying);
        }

        private void BothIandQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            m_mainLine.ShowPointsFlag = true;
            m_specialLine.ShowPointsFlag = true;
            m_chartsObjects[0].IsChecked = false;
            m_chartsObjects[1].IsChecked = false;
            m_chartsObjects[2].IsChecked = true;
            this.UpdateCharts();
            e.Handled = true;
        }

        #endregion

    }
}
