using System.Windows;
using System.Windows.Controls;

using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts;
using WLAN.Meter.DynamicDataDisplay.Common.Auxiliary;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.DynamicDataDisplay.Charts.Markers;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// MainBoard VSA control to show IQ Signal
    /// </summary>
    public class VsgIQSignal : VSGDiagramControl
    {
        public VsgIQSignal()
            : base()
        {
            verTitle.Content = "I & Q (V)";
            horTitle.Content = "Time(us)";

            m_mainDescription = "I";

            headerTitleLab.Content = "IQ Signal";

          
            plotter.Diagram.VerOffsetIndex = -0.1;
            plotter.Diagram.VerZoomIndex = 1.2;
            plotter.Viewport.VisbleMaxHeight = 136000;
            plotter.Viewport.VisbleMaxWidth = 1700;

            // Viewport bounds: x runs from -100 to 1600 and y from -68000 to 68000.
            plotter.Viewport.VisbleMaxX = 160*10;
            plotter.Viewport.VisbleMinX = -10*10;
            plotter.Viewport.VisbleMinY = -80*850;//68000;
            plotter.Viewport.VisbleMaxY = 80*850;//68000;
        }

        protected override void ShowDiagaram()
        {
            // Clearing before the validity check means an invalid or missing result leaves an
            // empty plot rather than stale points.
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();

            if (m_mainBorad != null)
            {
                if (m_mainBorad.TestVsgResult.Valid)
                {
                    // The whole buffer is converted, with the data frequency scaled by 1e6, so
                    // 80000000 is passed as 80.
                    MakePointsFromDataBuffer.GetPointsFromCapturedBuffer(
                                                                                        m_mainBorad.TestVsgResult.PnData,
                                                                                        0, m_mainBorad.TestVsgResult.PnData.Length,
                                                                                        m_mainBorad.TestVsgResult.DataFrequnce / 1e6,
                                                                                        0,
                                                                                        0,
                                                                                        m_mainDataSource,
                                                                                        m_specialDataSource);
                }
            }

            FitToView();
        }

        protected override void OnDiagramLoaded(object sender, RoutedEventArgs e)
        {
            base.OnDiagramLoaded(sender, e);

            // The rectangle starts at x -15, y -4.3 and is 300 wide and 8.6 high, so it spans x
            // -15 to 285 and y -4.3 to 4.3.
            m_defaultRect = new Rect(-15, -4.3, 300, 8.6);
            plotter.Visible = m_defaultRect;
        }
    }
}
