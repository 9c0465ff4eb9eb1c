/*
 * Plots a power-versus-time curve and a windowed average curve from the main board's VSA result,
 * with horizontal mask lines at ReferenceLevel plus TriggerPower (optionally also at
 * ReferenceLevel) and a vertical mask line at PowerPreTime. StartDisplayChart rebuilds both point
 * sets from the result buffers, sets the mask values through ProcessReferenceValue and fits the
 * view only on the first valid data. GetCurrentDataString writes, and LoadDataFromFile reads, a
 * text form with a three-line header followed by point lines. A checkable context menu item bound
 * to ShowReferenceLineCommand toggles whether the reference level is drawn, and FitToView adds
 * margins to the fitted area.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// 功率剖面曲线
    /// </summary>
    public class PowerProfile : ValueTimeDiagram
    {
        #region member
        /// <summary>
        /// invalid value
        /// </summary>
        const double MinInvalidPower = -220;
        /// <summary>
        /// Flipped by the Show Reference command; it starts false, in step with the menu item that
        /// starts unchecked.
        /// </summary>
        bool m_needShowReference;
        /// <summary>
        /// True only when the last display pass produced both point sets; it decides whether the
        /// mask lines are drawn.
        /// </summary>
        bool m_displayTriggerFlag;
        #endregion

        #region construct
        /// <summary>
        /// construct
        /// </summary>
        public PowerProfile()
        {
            VerticalTitle = "Power Level(dBm)";
            HorizontalTitle = "Time(us)";
            m_mainDescription = "Power";
            m_specialDescription = "Average";
            plotter.SameIncreaseInX = true;
            // Fallback area used by FitToView when fitting gives the unit rectangle: x from -15 to
            // 285, y from -55 to 25.
            m_chartsArea = new Rect(-15, -55, 300, 80);
            // The limits agree with each other: x runs from -950 to 20950, a width of 21900, and y
            // from -220 to 200, a height of 420.
            plotter.Viewport.VisbleMaxHeight = 420d;
            plotter.Viewport.VisbleMaxWidth = 21900d;
            plotter.Viewport.VisbleMaxX = 20950;
            plotter.Viewport.VisbleMinX = -950;
            plotter.Viewport.VisbleMinY = MinInvalidPower;
            plotter.Viewport.VisbleMaxY = 200d;
        }
        #endregion

        #region abstract method implemmtation
        /// <summary>
        /// override from base class
        /// </summary>
        protected override void StartDisplayChart()
        {
            // m_isDisplaying stops a second pass from starting while one is already running.
            if (!m_isDisplaying)
            {
                m_isDisplaying = true;
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
                m_displayTriggerFlag = false;
                if (m_mainBorad != null)
                {
                    if (m_mainBorad.TestVsaResult.ResultValid && m_mainBorad.TestVsaResult.PowerValid)
                    {
                        // Raw power samples are spaced 1e6 / DataFrequnce apart on the x axis;
                        // with DataFrequnce 80e6 that is 0.0125 per sample.
                        bool gotPowerPoints = MakePointsFromDataBuffer.GetPointsFromBuffer(m_mainBorad.TestVsaResult.PowerData, 0, m_mainBorad.TestVsaResult.VaildPowerDataLength, 1, 1e6 / m_mainBorad.TestVsaResult.DataFrequnce, 0, 0, m_mainDataSource);
                        // Average points use that spacing times PowerWindowStep, and half of it is
                        // passed as the next argument; with PowerWindowStep 16 and DataFrequnce
                        // 80e6 these are 0.2 and 0.1.
                        bool gotAveragePoints = MakePointsFromDataBuffer.GetPointsFromBuffer(m_mainBorad.TestVsaResult.PowerAvarageData, 
                            0
                            , m_mainBorad.TestVsaResult.VaildPowerAvgDataLength, 1
                            , 1e6 * m_mainBorad.TestVsaResult.PowerWindowStep / m_mainBorad.TestVsaResult.DataFrequnce
                            , 1e6 * m_mainBorad.TestVsaResult.PowerWindowStep / m_mainBorad.TestVsaResult.DataFrequnce / 2
                            , 0, m_specialDataSource);

                        // Mask values are set only when both buffers yielded points; otherwise
                        // m_displayTriggerFlag stays false and both mask lines are hidden below.
                        if (gotPowerPoints && gotAveragePoints)
                        {
                            ProcessReferenceValue();
                            
                            m_referenceVerticalValues = new double[]{m_mainBorad.TestVsaResult.PowerPreTime};
                            plotter.AxisGrid.VerticalMaskValue = m_referenceVerticalValues;
                            m_displayTriggerFlag = true;
                        }

                        // Only the first valid result fits the view; later refreshes keep whatever
                        // visible area is current.
                        if (!m_gotFirstData)
                        {
                            FitToView();
                            m_completeFlag = true;
                            m_gotFirstData = true;
                        }
                    }
                }
                this.DisplayHorizontalMaskLine = m_displayTriggerFlag;
                this.DisplayVerticalMaskLine = m_displayTriggerFlag;
                UpdateCharts();
                m_isDisplaying = false;
            }
        }

        /// <summary>
        /// override from base class
        /// </summary>
        protected override string GetCurrentDataString()
        {
            StringBuilder sb = new StringBuilder("Power Profile" + Environment.NewLine);
            sb.Append(@"Reference Value:");
            // Only the first horizontal value is written, which after a display pass is
            // ReferenceLevel plus TriggerPower even when the reference line is also shown.
            sb.Append((m_referenceHorizontalValues == null ? "" : m_referenceHorizontalValues[0].ToString()) + Environment.NewLine);
            sb.Append(@"PreTime Value:");
            sb.Append((m_referenceVerticalValues == null ? "" : m_referenceVerticalValues[0].ToString()) + Environment.NewLine);
            sb.Append(@"Power Points");
            sb.Append(GetStringFromPoints(m_mainDataSource));
            sb.Append(@"Average Points");
            sb.Append(GetStringFromPoints(m_specialDataSource));
            return sb.ToString();
        }

        /// <summary>
        /// override from base class
        /// </summary>
        protected override void LoadDataFromFile(string fileName)
        {
            int bIsOk = -1;
            try
            {
                string[] contents = File.ReadAllLines(fileName);
                // The header must match what GetCurrentDataString writes: the first line exactly
                // "Power Profile", the second holding the reference value after its colon, the
                // third the pre-time after its colon.
                if (contents[0] == @"Power Profile" && contents[1].Contains(@"Reference Value:"))
                {
                    double referenceLevel = 0;
                    double preTime = 0;
                    if (double.TryParse(contents[1].Split(':')[1], out referenceLevel))
                    {
                        if (double.TryParse(contents[2].Split(':')[1], out preTime))
                        {
                            m_mainDataSource.Clear();
                            m_specialDataSource.Clear();
                            DisplayHorizontalMaskLine = false;
                            DisplayVerticalMaskLine = false;

                            double x, y;
                            string[] points = null;
                            bool bifSpecial = false;
                            // Point lines follow the header. Each is split on commas and fields 1
                            // and 2 are parsed as x and y. From the line whose first field is
                            // "Average Points" onward, that line included, points go to the
                            // average set.
                            for (int i = 3, iEnd = contents.Length; i < iEnd; i++)
                            {
                                points = contents[i].Split(',');
                                if (points[0] == @"Average Points")
                                    bifSpecial = true;
                                x = double.Parse(points[1]);
                                y = double.Parse(points[2]);

                                if (bifSpecial)
                                {
                                    m_specialDataSource.Add(new Point(x, y));
                                }
                                else
                                {
                                    m_mainDataSource.Add(new Point(x, y));
                                }
                            }
                            // A loaded file shows one horizontal line at the saved value and one
                            // vertical line at the saved pre-time, whatever the Show Reference
                            // state.
                            m_referenceHorizontalValues = new double[] { referenceLevel };
                            plotter.AxisGrid.HorizontalMaskValue = m_referenceHorizontalValues;
                            DisplayHorizontalMaskLine = true;

                            m_referenceVerticalValues = new double[] { preTime };
                            plotter.AxisGrid.VerticalMaskValue = m_referenceVerticalValues;
                            DisplayVerticalMaskLine = true;

                            bIsOk = 0;
                        }
                    }
                }
            }
            catch
            { }
            // A missing file, a short or mismatched header, an unparsable number or a point line
            // with fewer than three fields ends here, through the empty catch or the unmet checks.
            // The error is logged and both curves are left empty.
            if (-1 == bIsOk)
            {
                Logging.LogProcess.WriteLogging(Logging.LoggingType.Error, string.Format(LocalResource.Resource1.LoadPlotErrorFormatText, "Power Profile", fileName));
                m_mainDataSource.Clear();
                m_specialDataSource.Clear();
            }
            UpdateCharts();
        }

        /// <summary>
        /// override from base class
        /// </summary>
        protected override void InitCommands()
        {
            base.InitCommands();
            // The command can run only while power points exist, as checked by
            // ShowReferenceLineCanExcute.
            CommandBinding cmdshowReference = new CommandBinding(
                ControlCommands.ShowReferenceLineCommand,
                ShowReferenceLineExcute,
                ShowReferenceLineCanExcute);
            CommandBindings.Add(cmdshowReference);
        }

        /// <summary>
        /// override from base class
        /// </summary>
        protected override void InitContextMenu()
        {
            base.InitContextMenu();

            MenuItem miReference = new MenuItem
            {
                Header = "Show Reference",
                ToolTip = "Show the Reference level",
                Command = ControlCommands.ShowReferenceLineCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = false
            };

            m_menuItems.Add(miReference);
        }

        protected override void FitToView()
        {
            plotter.FitToView();
            Rect bounds = plotter.Visible;
            // A fitted area equal to the unit rectangle is taken to mean there is nothing to fit,
            // and the default chart area is used.
            if (bounds == new Rect(0, 0, 1, 1))
            {
                plotter.Visible = m_chartsArea;
            }
            else
            {
                // When the fitted area reaches down to the -220 floor, the view is rebuilt around
                // the packet's average RMS power: with Bottom 0 and an average of -20,
                // heightOffset is 30, so y runs from -50 to -5.
                if (bounds.Top == MinInvalidPower && m_mainBorad != null)
                {
                    double averagePower = m_mainBorad.TestVsaResult.PackageReslut.AvgResult.Power.Power_All_RMS_dBm;
                    double heightOffset = (bounds.Bottom - averagePower) * 1.5;
                    plotter.Visible = new Rect(bounds.X, averagePower - heightOffset, bounds.Width, heightOffset * 1.5);
                }
                else
                {
                    // Otherwise a quarter of the height is added below and above: y from -40 to 0
                    // (height 40) becomes -50 to 10 (height 60).
                    bounds.Offset(0, -bounds.Height * 0.25);
                    bounds.Height *= 1.5;
                    plotter.Visible = bounds;
                }
            }
        }
        #endregion abstract

        #region Command Action

        /// <summary>
        /// the reference line can be toggled once there are power points
        /// </summary>
        private void ShowReferenceLineCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_mainDataSource.Count > 0;
        }

        /// <summary>
        /// toggle the display of the reference level
        /// </summary>
        private void ShowReferenceLineExcute(object target, ExecutedRoutedEventArgs e)
        {
            // The flag flips even with no main board; the new state is then applied through
            // ProcessReferenceValue on the next display pass.
            m_needShowReference = !m_needShowReference;

            if (m_mainBorad != null)
            {
                ProcessReferenceValue();
            }
            e.Handled = true;
        }
        #endregion

        #region inner
        /// <summary>
        /// calcaulte the reference level of the diagram, and further more, init the tips in the diagram
        /// </summary>
        private void ProcessReferenceValue()
        {
            // Needs m_mainBorad to be non-null, which both callers check. With ReferenceLevel -10
            // and TriggerPower -30, the lines sit at -40 and, when the reference is shown, also at
            // -10.
            if (m_needShowReference)
            {
                m_referenceHorizontalValues = new double[] { m_mainBorad.TestVsaResult.ReferenceLevel + m_mainBorad.TestVsaResult.TriggerPower, m_mainBorad.TestVsaResult.ReferenceLevel };
                plotter.AxisGrid.ExternalValue = m_mainBorad.TestVsaResult.ReferenceLevel;
            }
            else
            {
                m_referenceHorizontalValues = new double[] { m_mainBorad.TestVsaResult.ReferenceLevel + m_mainBorad.TestVsaResult.TriggerPower };
            }
            // The reference text on the axis grid is shown only together with the reference line.
            plotter.AxisGrid.ShowExternalTxt = m_needShowReference;
            plotter.AxisGrid.HorizontalMaskValue = m_referenceHorizontalValues;
        }
        #endregion
    }
}
