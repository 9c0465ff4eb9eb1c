// Stand-in for the chart library (WLAN.Meter.DynamicDataDisplay), a renderer that can't be had.
// Written from WLAN.Meter.Controls' calls: the axes, navigation and markers it sets, and the namespaces it imports.
using System.Windows.Controls;

namespace WLAN.Meter.DynamicDataDisplay.Charts
{
    /// <summary>
    /// An axis of a ChartPlotter.
    /// </summary>
    public abstract class ChartAxis
    {
    }
}

namespace WLAN.Meter.DynamicDataDisplay.Charts.Axes
{
    public class HorizontalIntegerAxis : ChartAxis
    {
    }

    public class HorizontalNegativeNumAxis : ChartAxis
    {
    }

    public class HorizontalSymbolConstAxis : ChartAxis
    {
    }

    public class VerticalLogarithmicAxis : ChartAxis
    {
    }

    public class VerticalSymbolConstAxis : ChartAxis
    {
    }
}

namespace WLAN.Meter.DynamicDataDisplay.Charts.Navigation
{
    /// <summary>
    /// Navigation along one axis; the stand-in takes no mouse input.
    /// </summary>
    public class AxisNavigation
    {
        public AxisNavigation(bool enabled)
        {
        }

        public Orientation Orientation { get; set; }
    }
}

namespace WLAN.Meter.DynamicDataDisplay.Navigation
{
    /// <summary>
    /// Mouse navigation over the plot; the stand-in takes no mouse input.
    /// </summary>
    public class MouseNavigation
    {
        public MouseNavigation(bool enabled)
        {
        }
    }
}

namespace WLAN.Meter.DynamicDataDisplay.PointMarkers
{
    /// <summary>
    /// The marker drawn at each point of a graph.
    /// </summary>
    public class GDIShapeMarker
    {
        public float MarkerSize { get; set; }

        public bool FillEnable { get; set; } = true;

        public System.Drawing.Color FillColor { get; set; }
    }
}

// Namespaces that WLAN.Meter.Controls imports but takes no type from: a namespace exists only through a type.
namespace WLAN.Meter.DynamicDataDisplay.Charts.Markers
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace WLAN.Meter.DynamicDataDisplay.Common.Auxiliary
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace WLAN.Meter.DynamicDataDisplay.DataSources
{
    internal static class NamespacePlaceholder
    {
    }
}
