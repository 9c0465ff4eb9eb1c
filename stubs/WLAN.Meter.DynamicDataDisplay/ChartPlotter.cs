// Stand-in for the chart library (WLAN.Meter.DynamicDataDisplay), a renderer that can't be had.
// Written from WLAN.Meter.Controls' calls: it holds the plot's children, graphs and settings, but draws no chart.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay.Charts;
using WLAN.Meter.DynamicDataDisplay.Charts.Navigation;
using WLAN.Meter.DynamicDataDisplay.Navigation;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;

namespace WLAN.Meter.DynamicDataDisplay
{
    /// <summary>
    /// The chart: a grid whose Children hold the header, the axis titles and the texts laid over
    /// the plot, and which keeps the graphs added to it.
    /// </summary>
    public class ChartPlotter : Grid
    {
        private readonly List<LineGraph> m_lineGraphs = new List<LineGraph>();

        /// <summary>
        /// A transparent background lets the empty plot area take mouse clicks (context menus).
        /// </summary>
        public ChartPlotter()
        {
            Background = Brushes.Transparent;
        }

        public ChartViewport Viewport { get; } = new ChartViewport();

        public ChartDiagram Diagram { get; } = new ChartDiagram();

        public AxisGrid AxisGrid { get; } = new AxisGrid();

        /// <summary>
        /// The visible data area, the same as Viewport.Visible.
        /// </summary>
        public Rect Visible
        {
            get { return Viewport.Visible; }
            set { Viewport.Visible = value; }
        }

        public bool LegendVisible { get; set; }

        public bool SmoothingEnable { get; set; }

        public bool SameIncreaseInX { get; set; }

        public ChartAxis HorizontalAxis { get; set; }

        public ChartAxis VerticalAxis { get; set; }

        public AxisNavigation HorizontalAxisNavigation { get; set; }

        public AxisNavigation VerticalAxisNavigation { get; set; }

        public MouseNavigation MouseNavigation { get; set; }

        /// <summary>
        /// Adds a graph of the given points. The list is kept, not copied: the caller refills it.
        /// Color, thickness, marker and description only serve drawing, which the stand-in does not do.
        /// </summary>
        public LineGraph AddLineGraph(IList<Point> points, Color color, double thickness, GDIShapeMarker marker, string description)
        {
            LineGraph graph = new LineGraph(points);
            m_lineGraphs.Add(graph);
            return graph;
        }

        /// <summary>
        /// As AddLineGraph; without a drawing filter both keep every point.
        /// </summary>
        public LineGraph AddLineGraphWithoutFilter(IList<Point> points, Color color, double thickness, GDIShapeMarker marker, string description)
        {
            return AddLineGraph(points, color, thickness, marker, description);
        }

        /// <summary>
        /// Sets Visible to the bounds of the points of the shown graphs, or to (0,0,1,1) when
        /// there are none.
        /// </summary>
        public void FitToView()
        {
            Rect bounds = Rect.Empty;
            foreach (LineGraph graph in m_lineGraphs)
            {
                if (graph.ShowPointsFlag)
                {
                    for (int i = 0; i < graph.Points.Count; i++)
                    {
                        bounds.Union(graph.Points[i]);
                    }
                }
            }
            Visible = bounds.IsEmpty ? new Rect(0, 0, 1, 1) : bounds;
        }

        /// <summary>
        /// Redraws the graphs; the stand-in draws nothing.
        /// </summary>
        public void UpdateCharts()
        {
        }

        /// <summary>
        /// Shows the text as the chart's tool tip.
        /// </summary>
        public void ShowTips(string text)
        {
            ToolTip = text;
        }

        public void CloseTip()
        {
            ToolTip = null;
        }

        /// <summary>
        /// The output area follows the chart's size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Viewport.Output = new Rect(sizeInfo.NewSize);
        }
    }

    /// <summary>
    /// The visible data area, the output area in pixels and the limits of navigation.
    /// </summary>
    public class ChartViewport
    {
        private Rect m_visible = new Rect(0, 0, 1, 1);
        private Rect m_output;

        /// <summary>
        /// Raised with the name "Visible" or "Output" when either is set.
        /// </summary>
        public event EventHandler<ExtendedPropertyChangedEventArgs> PropertyChanged;

        public Rect Visible
        {
            get { return m_visible; }
            set
            {
                m_visible = value;
                OnPropertyChanged("Visible");
            }
        }

        public Rect Output
        {
            get { return m_output; }
            internal set
            {
                m_output = value;
                OnPropertyChanged("Output");
            }
        }

        public double VisbleMaxHeight { get; set; }

        public double VisbleMaxWidth { get; set; }

        public double VisbleMaxX { get; set; }

        public double VisbleMinX { get; set; }

        public double VisbleMaxY { get; set; }

        public double VisbleMinY { get; set; }

        public bool KeepSquare { get; set; }

        private void OnPropertyChanged(string propertyName)
        {
            EventHandler<ExtendedPropertyChangedEventArgs> handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new ExtendedPropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class ExtendedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public ExtendedPropertyChangedEventArgs(string propertyName)
            : base(propertyName)
        {
        }
    }

    /// <summary>
    /// The drawing surface's offsets and zoom; the stand-in keeps them and draws no image.
    /// </summary>
    public class ChartDiagram : IDisposable
    {
        public double HorOffsetIndex { get; set; }

        public double HorZoomIndex { get; set; }

        public double VerOffsetIndex { get; set; }

        public double VerZoomIndex { get; set; }

        public void UpdateImage()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The grid lines' mask ticks and the extra value shown on them.
    /// </summary>
    public class AxisGrid
    {
        public bool DrawHorizontalMaskTicks { get; set; }

        public bool DrawVerticalMaskTicks { get; set; }

        public double[] HorizontalMaskValue { get; set; }

        public double[] VerticalMaskValue { get; set; }

        public double ExternalValue { get; set; }

        public bool ShowExternalTxt { get; set; }
    }

    /// <summary>
    /// A graph added to a ChartPlotter, over the caller's own point list.
    /// </summary>
    public class LineGraph
    {
        internal LineGraph(IList<Point> points)
        {
            Points = points;
        }

        internal IList<Point> Points { get; private set; }

        /// <summary>
        /// Whether the graph is shown (and counted by FitToView).
        /// </summary>
        public bool ShowPointsFlag { get; set; } = true;

        /// <summary>
        /// Drops the screen copy of the points; the stand-in makes none.
        /// </summary>
        public void ClearTransformedPoints()
        {
        }
    }
}
