/*
 * Shows a spectrum trace and its mask on a chart, with labels for center frequency, RBW and
 * occupied bandwidth (OBW) over it. StartDisplayChart fills the two point series and the OBW
 * bounds from the main board's latest analysis. LoadDataFromFile fills the same series and bounds
 * from text laid out the way GetCurrentDataString writes it. Both paths end with UpdateCharts. The
 * checkable OBW menu item runs ShowSpectrumOBWCommand, which shows or hides the bound lines and
 * the OBW label together. FitToView narrows the view for Bluetooth on the first live data.
 */
namespace WLAN.Meter.Controls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WLAN.Meter.Common;
    using WLAN.Meter.DynamicDataDisplay;
    using WLAN.Meter.Logging;
    using WLAN.Meter.UnManagment;

    public class SpectralProfiles : ValueTimeDiagram
    {
        /// <summary>
        /// Format strings and placeholder shared by the three labels. The placeholder appears
        /// whenever no valid value exists, and both formatters return it for negative input.
        /// </summary>
        private static readonly string m_centerFrqFormatString = "Center :  {0}";
        private static readonly string m_invalidFrqString = "--";
        private ExternalText m_extFreqText = new ExternalText();
        /// <summary>
        /// The OBW label starts collapsed and appears only once ShowObwExcute turns the OBW flag
        /// on.
        /// </summary>
        private ExternalText m_obwText = new ExternalText { Visibility = Visibility.Collapsed };
        /// <summary>
        /// Whether the OBW bound lines and label are shown; each run of the OBW command flips it.
        /// </summary>
        private bool m_obwFlag;
        private static readonly string m_obwFormatString = "OBW : {0}";
        private ExternalText m_rbwText = new ExternalText();
        private static readonly string m_rbwFormatString = "RBW : {0}";

        public SpectralProfiles()
        {
            base.VerticalTitle = "Power Level(dBm)";
            base.HorizontalTitle = "Relative Frequency(MHz)";
            base.m_mainDescription = "Data";
            base.m_specialDescription = "Mask";
            // Labels show the placeholder until a valid live result or a file load replaces them.
            this.m_extFreqText.Text = string.Format(m_centerFrqFormatString, m_invalidFrqString);
            this.m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
            this.m_obwText.Text = string.Format(m_obwFormatString, m_invalidFrqString);
            base.m_chartsArea = new Rect(-46.0, -86.0, 92.0, 100.0);
            // Bottom margins of 20 and 35 offset the center and OBW labels from each other and
            // from the RBW label, which gets no margin here.
            this.m_extFreqText.Margin = new Thickness(0.0, 0.0, 0.0, 20.0);
            this.m_obwText.Margin = new Thickness(0.0, 0.0, 0.0, 35.0);
            base.plotter.Children.Add(this.m_extFreqText);
            base.plotter.Children.Add(this.m_rbwText);
            base.plotter.Children.Add(this.m_obwText);
            base.plotter.Diagram.VerOffsetIndex = -0.3;
            base.plotter.Diagram.VerZoomIndex = 1.4;
        }

        private void EditReferenceLineCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Opens an editor for the horizontal reference level, limited to -200..200 dBm and seeded
        /// from the first existing reference value. Only a confirmed dialog replaces the reference
        /// array, which then holds that one value.
        /// </summary>
        private void EditReferenceLineExcute(object target, ExecutedRoutedEventArgs e)
        {
            EditWindow window = new EditWindow();
            window.Title = LocalResource.Resource1.EditReferenceLineTitleText;
            window.Maximum = 200.0;
            window.Minimum = -200.0;
            window.UnitString = "dBm";
            if (base.m_referenceHorizontalValues != null)
            {
                window.Value = base.m_referenceHorizontalValues[0];
            }
            bool? nullable = window.ShowDialog();
            // ShowDialog returns bool?, and this test passes only for an explicit true, so
            // cancelling or closing the dialog leaves the reference unchanged.
            if (nullable.GetValueOrDefault() && nullable.HasValue)
            {
                base.m_referenceHorizontalValues = new double[] { window.Value };
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scales a frequency in Hz to the largest unit it reaches, with three decimals from 1 kHz
        /// up and whole hertz below. 1500000 gives "1.500 MHz", 999 gives "999 Hz" and any negative
        /// value gives the placeholder. The RBW label uses this formatter too.
        /// </summary>
        private string GetCenterFrequency(double freq)
        {
            if (freq >= 1000000000.0)
            {
                return ((freq / 1000000000.0).ToString("f3") + " GHz");
            }
            if (freq >= 1000000.0)
            {
                return ((freq / 1000000.0).ToString("f3") + " MHz");
            }
            if (freq >= 1000.0)
            {
                return ((freq / 1000.0).ToString("f3") + " KHz");
            }
            if (freq >= 0.0)
            {
                return (freq.ToString("0") + " Hz");
            }
            return m_invalidFrqString;
        }

        /// <summary>
        /// Builds the saved text: a "Spectrum" line, then "OBW," followed by the two vertical
        /// reference bounds (0,0 when there are none), then each series after its label.
        /// LoadDataFromFile checks this two-line header.
        /// </summary>
        protected override string GetCurrentDataString()
        {
            StringBuilder builder = new StringBuilder("Spectrum" + Environment.NewLine);
            builder.Append("OBW,");
            if (base.m_referenceVerticalValues != null)
            {
                builder.Append(string.Format("{0},{1}{2}", base.m_referenceVerticalValues[0], base.m_referenceVerticalValues[1], Environment.NewLine));
            }
            else
            {
                builder.Append(string.Format("{0},{1}{2}", 0, 0, Environment.NewLine));
            }
            builder.Append("Spectral Points");
            builder.Append(base.GetStringFromPoints(base.m_mainDataSource));
            builder.Append("Mask Points");
            builder.Append(base.GetStringFromPoints(base.m_specialDataSource));
            return builder.ToString();
        }

        /// <summary>
        /// Formats an OBW width in Hz like GetCenterFrequency, but with one decimal below the GHz
        /// range. 16600000 gives "16.6 MHz" and 500 gives "500.0 Hz"; negative values give the
        /// placeholder.
        /// </summary>
        private string GetObwString(double obw)
        {
            if (obw >= 1000000000.0)
            {
                return ((obw / 1000000000.0).ToString("f3") + " GHz");
            }
            if (obw >= 1000000.0)
            {
                return ((obw / 1000000.0).ToString("f1") + " MHz");
            }
            if (obw >= 1000.0)
            {
                return ((obw / 1000.0).ToString("f1") + " KHz");
            }
            if (obw >= 0.0)
            {
                return (obw.ToString("f1") + " Hz");
            }
            return m_invalidFrqString;
        }

        protected override void InitCommands()
        {
            base.InitCommands();
            // The OBW binding is added after the base bindings; the menu item below targets this
            // control, so the command reaches this binding.
            CommandBinding binding = new CommandBinding(ControlCommands.ShowSpectrumOBWCommand, new ExecutedRoutedEventHandler(this.ShowObwExcute), new CanExecuteRoutedEventHandler(this.ShowObwCanExcute));
            this.CommandBindings.Add(binding);
        }

        protected override void InitContextMenu()
        {
            base.InitContextMenu();
            // Clicking this checkable item runs ShowObwExcute. It starts unchecked, matching
            // m_obwFlag starting false.
            MenuItem item = new MenuItem
            {
                Header = "Show OBW",
                ToolTip = "Show OBW (99%) in this chart",
                Command = ControlCommands.ShowSpectrumOBWCommand,
                CommandTarget = this,
                IsCheckable = true,
                IsChecked = false
            };
            base.m_menuItems.Add(item);
        }

        protected override void LoadDataFromFile(string fileName)
        {
            // Stays -1 on a header mismatch or on any exception, such as a missing line, a short
            // field list or an unparsable number. The empty catch swallows these, and the failure
            // branch below handles them.
            int loadResult = -1;
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                if ((lines[0] == "Spectrum") && lines[1].Contains("OBW"))
                {
                    base.m_mainDataSource.Clear();
                    base.m_specialDataSource.Clear();
                    // Removing the old bounds first means a file with empty OBW fields shows no
                    // lines left over from an earlier result.
                    this.plotter.AxisGrid.VerticalMaskValue = null;
                    double x = -1.0;
                    double y = -1.0;
                    string[] fields = null;
                    bool isMask = false;
                    int count = lines.Length;
                    fields = lines[1].Split(new char[] { ',' });
                    // Both bounds are in MHz, so the width is multiplied by 1e6 to give Hz for the
                    // label. Bounds -8.3 and 8.3 give 16.6e6, shown as "16.6 MHz". A saved "0,0"
                    // loads as two zero bounds.
                    if ((fields[1] != string.Empty) && (fields[2] != string.Empty))
                    {
                        x = double.Parse(fields[1]);
                        y = double.Parse(fields[2]);
                        base.m_referenceVerticalValues = new double[] { x, y };
                        this.plotter.AxisGrid.VerticalMaskValue = base.m_referenceVerticalValues;
                        this.m_obwText.Text = string.Format(m_obwFormatString, this.GetObwString((base.m_referenceVerticalValues[1] - base.m_referenceVerticalValues[0]) * 1000000.0));
                    }
                    for (int i = 2; i < count; i++)
                    {
                        fields = lines[i].Split(new char[] { ',' });
                        if (fields[0] == "Mask Points")
                        {
                            isMask = true;
                        }
                        x = double.Parse(fields[1]);
                        y = double.Parse(fields[2]);
                        if (isMask)
                        {
                            base.m_specialDataSource.Add(new Point(x, y));
                            continue;
                        }
                        base.m_mainDataSource.Add(new Point(x, y));
                    }
                    loadResult = 0;
                }
            }
            catch
            {
            }
            // loadResult reaches 0 only when the header matched and every line parsed. Any other
            // outcome logs the failure and empties both series.
            if (loadResult == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(LocalResource.Resource1.LoadPlotErrorFormatText, "Spectrum", fileName));
                base.m_mainDataSource.Clear();
                base.m_specialDataSource.Clear();
            }
            // Charts redraw on both outcomes, so a failed load shows empty series.
            base.UpdateCharts();
        }

        protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            base.OnValueTimeDiagramLoaded(sender, e);
            // After the base load handling, the viewport is limited to x in -135..135 and y in
            // -300..200; the maximum width 270 and height 500 equal those spans.
            this.plotter.Viewport.VisbleMinX = -135.0;
            this.plotter.Viewport.VisbleMaxX = 135.0;
            this.plotter.Viewport.VisbleMaxWidth = 270.0;
            this.plotter.Viewport.VisbleMinY = -300.0;
            this.plotter.Viewport.VisbleMaxY = 200.0;
            this.plotter.Viewport.VisbleMaxHeight = 500.0;
        }

        /// <summary>
        /// Only for Bluetooth, and only when the view is wider than 7.2 and the mask has more than
        /// two points, x is narrowed to -3.6..3.6.
        /// </summary>
        protected override void FitToView()
        {
            base.FitToView();
            if ((Standard)SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex == Standard.Bluetooth)
            {
                Rect visible = this.plotter.Visible;
                if ((visible.Width > 7.2) && (base.m_specialDataSource.Count > 2))
                {
                    // The middle mask point decides the vertical range. If its Y is above -40, the
                    // bottom is -40 minus half the gap and the height is twice the gap. For
                    // example, a middle Y of -20 gives a gap of 20, a bottom of -50 and a height
                    // of 40, so y covers -50..-10. Otherwise only x is narrowed and the vertical
                    // range stays as it was.
                    Point point = base.m_specialDataSource[base.m_specialDataSource.Count / 2];
                    if (point.Y > -40.0)
                    {
                        this.plotter.Visible = new Rect(-3.6, -40.0 - ((base.m_specialDataSource[base.m_specialDataSource.Count / 2].Y + 40.0) / 2.0), 7.2, (base.m_specialDataSource[base.m_specialDataSource.Count / 2].Y + 40.0) * 2.0);
                    }
                    else
                    {
                        this.plotter.Visible = new Rect(-3.6, visible.Top, 7.2, visible.Height);
                    }
                }
            }
        }

        private void ShowObwCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The flag drives both the base chart's vertical mask lines and the OBW label's
        /// visibility, so the two change together.
        /// </summary>
        private void ShowObwExcute(object target, ExecutedRoutedEventArgs e)
        {
            this.m_obwFlag = !this.m_obwFlag;
            base.DisplayVerticalMaskLine = this.m_obwFlag;
            if (this.m_obwFlag)
            {
                this.m_obwText.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_obwText.Visibility = Visibility.Collapsed;
            }
            e.Handled = true;
        }

        private void ShowReferenceLineCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ShowReferenceLineExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Only marks the event handled; this reference-line handler does nothing else.
            e.Handled = true;
        }

        protected override void StartDisplayChart()
        {
            // m_isDisplaying blocks re-entry, so a call made during a refresh returns without
            // doing anything.
            if (!base.m_isDisplaying)
            {
                base.m_isDisplaying = true;
                // Series and OBW bounds are cleared first, so an unusable result leaves empty
                // series with placeholder labels.
                base.m_mainDataSource.Clear();
                base.m_specialDataSource.Clear();
                this.plotter.AxisGrid.VerticalMaskValue = null;
                // All three must hold: a board is present, its result is valid and its spectrum is
                // valid.
                if (((base.m_mainBorad != null) && base.m_mainBorad.TestVsaResult.ResultValid) && base.m_mainBorad.TestVsaResult.SpectralValid)
                {
                    MakePointsFromDataBuffer.GetPointsFromSpectralMask(base.m_mainBorad.TestVsaResult.SpectralMaskData, base.m_mainBorad.TestVsaResult.VaildSpectralMaskLength, 0.0, 0.0, base.m_specialDataSource);
                    // The x step is twice the span divided by the point count, and x starts at
                    // -span, so the points cover -span up to +span. With span 200 and 400 points
                    // the step is 1.
                    MakePointsFromDataBuffer.GetPointsFromSpectralBuffer(base.m_mainBorad.TestVsaResult.SpectralData, 0, base.m_mainBorad.TestVsaResult.VaildSpectralDataLength, (base.m_mainBorad.TestVsaResult.SpectralSpan * 2) / base.m_mainBorad.TestVsaResult.VaildSpectralDataLength, -base.m_mainBorad.TestVsaResult.SpectralSpan, 0.0, base.m_mainDataSource);
                    // The OBW bounds are the start and end frequencies minus the span, divided by
                    // 1e6. The OBW label below uses the raw end minus start instead, formatted by
                    // GetObwString.
                    base.m_referenceVerticalValues = new double[] { (base.m_mainBorad.TestVsaResult.SpectralObwStartFre - base.m_mainBorad.TestVsaResult.SpectralSpan) / 1000000.0, (base.m_mainBorad.TestVsaResult.SpectralObwEndFre - base.m_mainBorad.TestVsaResult.SpectralSpan) / 1000000.0 };
                    this.plotter.AxisGrid.VerticalMaskValue = base.m_referenceVerticalValues;
                    this.m_extFreqText.Text = string.Format(m_centerFrqFormatString, this.GetCenterFrequency(base.m_mainBorad.TestVsaResult.SpectralCenterFre));
                    this.m_rbwText.Text = string.Format(m_rbwFormatString, this.GetCenterFrequency(base.m_mainBorad.TestVsaResult.SpectralRbw));
                    this.m_obwText.Text = string.Format(m_obwFormatString, this.GetObwString(base.m_mainBorad.TestVsaResult.SpectralObwEndFre - base.m_mainBorad.TestVsaResult.SpectralObwStartFre));
                    // The view is fitted only for the first valid result, so later refreshes keep
                    // the user's zoom and pan.
                    if (!base.m_gotFirstData)
                    {
                        this.FitToView();
                        base.m_completeFlag = true;
                        base.m_gotFirstData = true;
                    }
                }
                else
                {
                    this.m_extFreqText.Text = string.Format(m_centerFrqFormatString, m_invalidFrqString);
                    this.m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
                    this.m_obwText.Text = string.Format(m_obwFormatString, m_invalidFrqString);
                }
                base.UpdateCharts();
                base.m_isDisplaying = false;
            }
        }
    }
}
