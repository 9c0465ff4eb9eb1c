/*
 * Plots generated-signal power over time in microseconds as two lines: one with every power sample
 * and one with windowed averages. ShowDiagaram rebuilds both lines from the current VSG result and
 * then fits the view. FitToView keeps the automatic fit, except that a fit taller than 100 units
 * is clamped back to the default vertical range of -55 to 25.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class VsgPower : VSGDiagramControl
    {
        public VsgPower()
        {
            verTitle.Content = "Power(dBm)";
            horTitle.Content = "Time(us)";
            m_mainDescription = "Power";
            m_specialDescription = "Average";
            headerTitleLab.Content = "Power";
            plotter.Diagram.VerOffsetIndex = -0.1;
            plotter.Diagram.VerZoomIndex = 1.2;
            plotter.Viewport.VisbleMaxHeight = 175;
            plotter.Viewport.VisbleMaxWidth = 3100;
            plotter.Viewport.VisbleMaxX = 3000;
            plotter.Viewport.VisbleMinX = -100;
            plotter.Viewport.VisbleMinY = -125;
            plotter.Viewport.VisbleMaxY = 50;
        }

        /// <summary>
        /// The power line is spaced 1e6 / DataFrequnce microseconds per sample. For the average
        /// line, the spacing argument is PowerWindowStep times that, and the next argument is half
        /// of it. For example, 80e6 and a step of 16 give 0.0125 us per power sample, 0.2 for the
        /// average spacing and 0.1 for the half step. FitToView runs even when the power data is
        /// invalid, in which case both lines are empty.
        /// </summary>
        protected override void ShowDiagaram()
        {
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            if ((m_mainBorad != null) && m_mainBorad.TestVsgResult.PowerValid)
            {
                MakePointsFromDataBuffer.GetPointsFromBuffer(m_mainBorad.TestVsgResult.PowerData, 0, m_mainBorad.TestVsgResult.PowerData.Length,
                    1, ((double)(1e6 / m_mainBorad.TestVsgResult.DataFrequnce)), 0, 0,
                    m_mainDataSource);

                MakePointsFromDataBuffer.GetPointsFromBuffer(m_mainBorad.TestVsgResult.PowerAvarageData, 0, m_mainBorad.TestVsgResult.PowerAvarageData.Length,
                    1, ((double)(1e6 * m_mainBorad.TestVsgResult.PowerWindowStep / m_mainBorad.TestVsgResult.DataFrequnce)),
                    ((double)(1e6 * m_mainBorad.TestVsgResult.PowerWindowStep / m_mainBorad.TestVsgResult.DataFrequnce / 2)),
                    0, m_specialDataSource);
            }          

            this.FitToView();
        }

        protected override void OnDiagramLoaded(object sender, RoutedEventArgs e)
        {
            base.OnDiagramLoaded(sender, e);

            // The default view covers x from -15 to 285 and y from -55 to 25.
            m_defaultRect = new Rect(-15, -55, 300, 80);
            plotter.Visible = m_defaultRect;
        }

        /// <summary>
        /// When the fit equals the default rectangle, it is kept as is. Otherwise, if it is taller
        /// than 100, only the vertical range is replaced while X and width are kept; for example, a
        /// fitted height of 150 becomes -55 to 25.
        /// </summary>
        protected override void FitToView()
        {
            base.FitToView();
            if (plotter.Visible != m_defaultRect)
            {
                if (plotter.Visible.Height > 100)
                {
                    Rect oldRect = plotter.Visible;
                    plotter.Visible = new Rect(oldRect.X, -55,oldRect.Width,80);
                }
            }
        }
    }
}
