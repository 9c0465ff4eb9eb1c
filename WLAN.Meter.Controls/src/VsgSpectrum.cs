/*
 * Plots the signal generator spectrum of the main board: the measured spectrum as the main line,
 * the spectral mask as the special line, and an RBW label drawn inside the plot. ShowDiagaram
 * clears both data sources, refills them only when the spectral result is valid, updates the label
 * ("--" otherwise) and fits the view. Loading sets the viewport limits and the default view, and
 * FitToView narrows the view for Bluetooth frames.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    public class VsgSpectrum : VSGDiagramControl
    {
        ExternalText m_rbwText = new ExternalText();

        static readonly string m_rbwFormatString = "RBW : {0}";
        static readonly string m_invalidFrqString = "--";

        public VsgSpectrum()
            : base()
        {
            verTitle.Content = "Power Level(dBm)";
            horTitle.Content = "Relative Frequency(MHz)";
            m_mainDescription = "Data";
            m_specialDescription = "Mask";
            headerTitleLab.Content = "Spectrum";

            plotter.SameIncreaseInX = false;

            // Shows "RBW : --" until a valid result arrives.
            m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
            this.plotter.Children.Add(m_rbwText);
        }

        protected override void OnDiagramLoaded(object sender, RoutedEventArgs e)
        {
            base.OnDiagramLoaded(sender, e);

            plotter.Viewport.VisbleMinX = -135;
            plotter.Viewport.VisbleMaxX = 135;
            plotter.Viewport.VisbleMaxWidth = 270;

            plotter.Viewport.VisbleMinY = -280;
            plotter.Viewport.VisbleMaxY = 20;
            plotter.Viewport.VisbleMaxHeight = 300;

            plotter.Diagram.VerOffsetIndex = -0.3;
            plotter.Diagram.VerZoomIndex = 1.5;

            // Default view: x from -46 to 46, y from -90 to 10.
            m_defaultRect = new Rect(-46, -90, 92, 100);
            plotter.Visible = m_defaultRect;        
        }

        protected override void ShowDiagaram()
        {
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();

            if (m_mainBorad != null && m_mainBorad.TestVsgResult.SpectralValid)
            {           
                MakePointsFromDataBuffer.GetPointsFromSpectralMask(m_mainBorad.TestVsgResult.SpeactralMask, m_mainBorad.TestVsgResult.SpeactralMask.Length, 0, 0, m_specialDataSource);
                // X step is span*2 / point count starting at -span, so the points cover -span to
                // +span; for a span of 40 and 400 points the step is 0.2.
                MakePointsFromDataBuffer.GetPointsFromSpectralBuffer(m_mainBorad.TestVsgResult.SpeactralData, 0, m_mainBorad.TestVsgResult.SpeactralData.Length, (m_mainBorad.TestVsgResult.SpeactralSpan * 2) / m_mainBorad.TestVsgResult.SpeactralData.Length, -m_mainBorad.TestVsgResult.SpeactralSpan, 0, m_mainDataSource);
                m_rbwText.Text = string.Format(m_rbwFormatString, GetCenterFrequency(m_mainBorad.TestVsgResult.SpectralRbw));
            }
            else
            {
                m_rbwText.Text = string.Format(m_rbwFormatString, m_invalidFrqString);
            }

            FitToView();
        }

        /// <summary>
        /// Scales a value in Hz to the largest fitting unit with three decimals, e.g. 312500 gives
        /// "312.500 KHz"; values below 1000 are whole Hz, and negative or NaN input falls through
        /// to "--".
        /// </summary>
        string GetCenterFrequency(double freq)
        {
            string strReturn = m_invalidFrqString;
            if (freq >= 1000000000)
            {
                Double frequency = (Double)(freq / 1000000000);
                strReturn = frequency.ToString("f3") + " GHz";
            }
            else if (freq >= 1000000)
            {
                Double frequency = (Double)(freq / 1000000);
                strReturn = frequency.ToString("f3") + " MHz";
            }
            else if (freq >= 1000)
            {
                strReturn = ((Double)(freq / 1000)).ToString("f3") + " KHz";
            }
            else if (freq >= 0)
            {
                strReturn = freq.ToString("0") + " Hz";
            }
            return strReturn;
        }

        protected override void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if (m_loaded)
            {
                m_loaded = false;
            }
        }

        protected override void FitToView()
        {
            base.FitToView();

            // For Bluetooth frames the view is narrowed to x from -3.6 to 3.6, but only when it is
            // wider than that and the mask has more than two points.
            if (SoftWareSetting.SoftWareRunSetting.CurrentVsgResult.FrameType == WT_DEMOD_ENUM.WT_DEMOD_Bluetooth)
            {
                Rect rect = plotter.Visible;
                if (rect.Width > 7.2 && m_specialDataSource.Count > 2)
                {
                    // The mask's middle point, index Count/2 (index 4 of 9 points), sets the
                    // height. For Y = 0 the rectangle starts at -60 with height 80, so y runs from
                    // -60 to 20, with -40 at its quarter mark.
                    Point rightPoint = m_specialDataSource[m_specialDataSource.Count / 2];
                    if (rightPoint.Y > -40)
                    {
                        plotter.Visible = new Rect(-3.6, -40 - ((m_specialDataSource[m_specialDataSource.Count / 2].Y + 40) / 2), 7.2, (m_specialDataSource[m_specialDataSource.Count / 2].Y + 40) * 2);
                    }
                    else
                    {
                        // A middle point at or below -40 keeps the current vertical range and only
                        // narrows x.
                        plotter.Visible = new Rect(-3.6, rect.Top, 7.2, rect.Height);
                    }
                }
            }
        }
    }
}
