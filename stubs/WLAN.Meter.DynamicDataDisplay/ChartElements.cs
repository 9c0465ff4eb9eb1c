// Stand-in for the chart library (WLAN.Meter.DynamicDataDisplay), a renderer that can't be had.
// Written from WLAN.Meter.Controls' calls: the elements laid over a chart, its commands and a list helper.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WLAN.Meter.DynamicDataDisplay
{
    /// <summary>
    /// The chart's header, at the top of the panel that holds it.
    /// </summary>
    public class Header : ContentControl
    {
        public Header()
        {
            VerticalAlignment = VerticalAlignment.Top;
        }
    }

    /// <summary>
    /// The title of the horizontal axis, below the plot.
    /// </summary>
    public class HorizontalAxisTitle : ContentControl
    {
        public HorizontalAxisTitle()
        {
            VerticalAlignment = VerticalAlignment.Bottom;
            HorizontalAlignment = HorizontalAlignment.Center;
        }
    }

    /// <summary>
    /// The title of the vertical axis, left of the plot.
    /// </summary>
    public class VerticalAxisTitle : ContentControl
    {
        public VerticalAxisTitle()
        {
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Center;
        }
    }

    /// <summary>
    /// A text laid over the plot.
    /// </summary>
    public class ExternalText : TextBlock
    {
    }

    /// <summary>
    /// The commands a chart's owner binds to copy or save a screenshot.
    /// </summary>
    public static class ChartCommands
    {
        public static readonly RoutedUICommand CopyScreenshot = new RoutedUICommand("Copy Screenshot", "CopyScreenshot", typeof(ChartCommands));

        public static readonly RoutedUICommand SaveScreenshot = new RoutedUICommand("Save Screenshot", "SaveScreenshot", typeof(ChartCommands));
    }

    public static class ListExtensions
    {
        /// <summary>
        /// Adds every item to the list, in order.
        /// </summary>
        public static void AddMany<T>(this List<T> list, IEnumerable<T> items)
        {
            list.AddRange(items);
        }
    }
}
