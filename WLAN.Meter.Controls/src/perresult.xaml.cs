/*
 * The PerResult control turns progress reports from a test run into numbered rows in a list view
 * and a line graph of PER against the negated power level. PerResult_Loaded binds the list,
 * subscribes to the run parameters' PropertyChanged event and sets up the plotter;
 * PerResult_Unloaded sets a closing flag, clears the data and unsubscribes.
 * PerTestingProgressChanged marshals each report onto the UI thread. A report with zero packets
 * sent opens a new row, and any other report updates the current row. IsRunning becoming true
 * resets everything, and becoming false plots the last row if it has no point yet.
 * PerTimeToDesConverter formats uint counts for display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using static WLAN.Meter.UnManagment.StructuresDefinition;
using WLAN.Meter.UnManagment;
using System.Collections.ObjectModel;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.DynamicDataDisplay.Charts.Axes;
using System.ComponentModel;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    public partial class PerResult : DeviceUserControlBase
    {
        /// <summary>
        /// Rows shown in lstViewPerNumResult; the count also numbers new rows and is compared with
        /// m_dataPoints to tell whether the last row has been plotted.
        /// </summary>
        ObservableCollection<PerResultItem> m_PerItems = new ObservableCollection<PerResultItem>();

        /// <summary>
        /// Graph points with X = -PowerLevel and Y = PER; handed to the plotter on load, then
        /// cleared or appended in place.
        /// </summary>
        List<Point> m_dataPoints = new List<Point>();

        GDIShapeMarker m_dataMarker = new GDIShapeMarker();

        /// <summary>
        /// Row receiving updates for the current power step; null before the first zero-packets
        /// report of a run and after a reset.
        /// </summary>
        PerResultItem m_currentItem = null;

        PERParameters m_parameters = null;

        /// <summary>
        /// While true, progress reports and IsRunning changes are ignored.
        /// </summary>
        bool m_closing = false;

        public PerResult()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PerResult_Loaded);
            this.Unloaded += new RoutedEventHandler(PerResult_Unloaded);
        }

        void PerResult_Unloaded(object sender, RoutedEventArgs e)
        {
            // Set first so events that arrive during or after unloading do nothing.
            this.m_closing = true;
            this.m_dataPoints.Clear();
            this.m_PerItems.Clear();
            // Relies on PerResult_Loaded having run, since m_parameters is only assigned there.
            this.m_parameters.PropertyChanged -= new PropertyChangedEventHandler(PerParametersPropertyChanged);
            this.m_currentItem = null;
        }

        void PerResult_Loaded(object sender, RoutedEventArgs e)
        {
            this.m_closing = false;
            this.lstViewPerNumResult.ItemsSource = this.m_PerItems;
            this.m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.PerParameters;
            this.m_parameters.PropertyChanged += new PropertyChangedEventHandler(PerParametersPropertyChanged);
            this.plotter.HorizontalAxis = new HorizontalNegativeNumAxis();
            // Removing before adding leaves exactly one horTitle, placed after the axis just
            // assigned.
            this.plotter.Children.Remove(this.horTitle);
            this.plotter.Children.Add(this.horTitle);
            this.plotter.SmoothingEnable = true;
            // Panning and zooming are limited to -5..105 on both axes; the initial visible
            // rectangle covers X 45..97 and Y -5..105.
            this.plotter.Viewport.VisbleMaxHeight = 110;
            this.plotter.Viewport.VisbleMaxWidth = 110;
            this.plotter.Viewport.VisbleMaxX = 105;
            this.plotter.Viewport.VisbleMinX = -5;
            this.plotter.Viewport.VisbleMinY = -5;
            this.plotter.Viewport.VisbleMaxY = 105;
            this.plotter.Viewport.Visible = new Rect(45, -5, 52, 110);
            this.plotter.AddLineGraphWithoutFilter(this.m_dataPoints, Colors.Green, 0.5, this.m_dataMarker, string.Empty);
            this.plotter.SmoothingEnable = true;
            this.plotter.Diagram.VerOffsetIndex = -0.25;
            this.plotter.Diagram.VerZoomIndex = 1.5;
        }

        void PerParametersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsRunning is handled; Dispatcher.Invoke runs the body synchronously on the UI
            // thread.
            if (e.PropertyName == "IsRunning" && !this.m_closing)
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (this.m_parameters.IsRunning)
                    {
                        // A new run starts with no current row, an emptied graph and an empty
                        // list.
                        this.m_currentItem = null;
                        this.m_dataPoints.Clear();
                        this.plotter.UpdateCharts();
                        this.m_PerItems.Clear();
                    }
                    else
                    {
                        // A row is only plotted when the next row starts, so the final row still
                        // lacks a point; the count check stops duplicates. Example: 3 rows and 2
                        // points adds the third point.
                        if (this.m_PerItems.Count > this.m_dataPoints.Count && this.m_currentItem != null)
                        {
                            this.m_dataPoints.Add(new Point(-this.m_currentItem.PowerLevel, this.m_currentItem.PER));
                            this.plotter.FitToView();
                        }
                    }
                });
            }            
        }

        internal void PerTestingProgressChanged(PerTestingArgs e)
        {
            if (this.m_closing)
            {
                return;
            }
            this.Dispatcher.Invoke(new Action(()=>
                {
                    // Zero packets sent marks the first report of a new power step.
                    if (e.PacketsSent == 0)
                    {
                        // The previous row is complete now; in fixed-test mode rows are not
                        // plotted during the run.
                        if (this.m_currentItem != null && !this.m_parameters.IsFixedTest)
                        {
                            this.m_dataPoints.Add(new Point(-this.m_currentItem.PowerLevel, this.m_currentItem.PER));
                            this.plotter.FitToView();
                        }
                        // Row numbers are 1-based: the first row of a run gets 1.
                        this.m_currentItem = PerResultItem.CreatPerResultItem(e.PowerLevel, e.TotalPackets, this.m_PerItems.Count + 1);
                        this.m_PerItems.Add(this.m_currentItem);
                        this.lstViewPerNumResult.ScrollIntoView(this.m_currentItem);
                    }
                    else
                    {
                        // Requires a zero-packets report earlier in the run, since m_currentItem
                        // is null until then.
                        this.m_currentItem.UpdatePerResult(e.PowerLevel, e.TotalPackets, e.PacketsSent, e.AcksReceived);
                    }
                }),null);
        }
    }

    [ValueConversion(typeof(uint), typeof(string))]
    public class PerTimeToDesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed uint, or unboxing throws InvalidCastException.
            uint count = (uint)value;
            string des = string.Empty;
            // The "0,000" format pads to at least four digits with group separators, so 1234567
            // becomes "1,234,567"; smaller values use plain ToString to avoid output like "0,042".
            if (count >= 1000)
            {
                des = count.ToString("0,000");
            }
            else
            {
                des = count.ToString();
            }
            return des;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way.
            throw new NotImplementedException();
        }
    }
}
