/*
 * Draws two line graphs, a main trace and a special trace, each backed by a List<Point> that the
 * plotter reads from directly. It adds fit to view, legend, load, save trace data and hold visible
 * commands to the ones inherited from VsaDisplayingControl. On the first Loaded event the base
 * builds the command bindings and context menu, then the two lines are added to the plotter.
 * Display passes go through the sealed StartDisplay into the overridable StartDisplayChart.
 * m_isDisplaying, set by SuspendUpdate and cleared by ResumeUpdate or after each pass, decides
 * whether trace data may be copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using Microsoft.Win32;
using WLAN.Meter.DynamicDataDisplay;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for ValueTimeDiagram.xaml
    /// </summary>
    public partial class ValueTimeDiagram : VsaDisplayingControl
    {
        #region data members

        /// <summary>
        /// Line drawn from m_mainDataSource; it stays null until OnValueTimeDiagramLoaded adds it
        /// to the plotter, which is why ClearPoints checks for null.
        /// </summary>
        protected LineGraph m_mainLine = null;
        /// <summary>
        /// Points for the main trace; the plotter is handed this same list, so adding or clearing
        /// points here changes what is drawn on the next chart update.
        /// </summary>
        protected List<Point> m_mainDataSource = new List<Point>();
        protected double m_mainLineThickness = 0.5;
        protected Color m_mainLineColor = Colors.Blue;
        protected string m_mainDescription = string.Empty;

        /// <summary>
        /// Second trace, set up and cleared the same way as the main one but drawn in red by
        /// default.
        /// </summary>
        protected LineGraph m_specialLine = null;
        protected List<Point> m_specialDataSource = new List<Point>();
        protected double m_specialLineThickness = 0.5;
        protected Color m_specialLineColor = Colors.Red;
        protected string m_specialDescription = string.Empty;

        /// <summary>
        /// Flipped by the Show Legend command and copied to the plotter when the control loads.
        /// </summary>
        protected bool m_showLegend = false;
        /// <summary>
        /// Viewport applied on load and used by FitToView when fitting yields the unit rectangle;
        /// Rect.Empty until a subclass sets it.
        /// </summary>
        protected Rect m_chartsArea = Rect.Empty;

        /// <summary>
        /// Save Trace Data needs this to be true, together with loaded state, a non-empty main
        /// trace and no running display; FitToViewOnce clears it unless the visible area is held.
        /// </summary>
        protected bool m_gotFirstData = false;
        /// <summary>
        /// When set, the next UpdateCharts call skips the redraw and clears the flag, so each set
        /// suppresses exactly one update.
        /// </summary>
        protected bool m_completeFlag = false;

        /// <summary>
        /// True between SuspendUpdate and ResumeUpdate and reset after every StartDisplay pass;
        /// while true, Save Trace Data is disabled.
        /// </summary>
        protected bool m_isDisplaying = false;

        /// <summary>
        /// Toggled by Hold visible; while true, FitToViewOnce leaves m_gotFirstData untouched.
        /// </summary>
        protected bool m_holdVisible = false;

        /// <summary>
        /// Reference values for the mask lines; while an array is null, the matching mask-line
        /// property setter has no effect.
        /// </summary>
        protected double[] m_referenceHorizontalValues = null;
        protected double[] m_referenceVerticalValues = null;

        #endregion

        /// <summary>
        /// Sets up a new instance of this class
        /// </summary>
        public ValueTimeDiagram()
        {
            InitializeComponent();
        }

        public string VerticalTitle
        {
            get
            {
                return verTitle.Content.ToString();
            }
            set
            {
                verTitle.Content = value;
            }
        }

        public string HorizontalTitle
        {
            get
            {
                return horTitle.Content.ToString();
            }
            set
            {
                horTitle.Content = value;
            }
        }

        public bool DisplayHorizontalMaskLine
        {
            get
            {
                return plotter.AxisGrid.DrawHorizontalMaskTicks;
            }
            set
            {
                // A value set while no horizontal reference values exist is dropped, so the getter
                // keeps reporting the grid's earlier state.
                if(m_referenceHorizontalValues!=null)
                {
                    plotter.AxisGrid.DrawHorizontalMaskTicks = value;
                }
            }
        }

        public bool DisplayVerticalMaskLine
        {
            get
            {
                return plotter.AxisGrid.DrawVerticalMaskTicks;
            }
            set
            {
                if (m_referenceVerticalValues != null)
                {
                    plotter.AxisGrid.DrawVerticalMaskTicks = value;
                }
            }
        }

        private void thisCtrl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the context menu only on a right press that no other handler has already
            // marked handled, and only when a menu exists.
            if(e.Handled == false && e.ChangedButton == MouseButton.Right && ContextMenu!=null)
            {
                ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// call FitToView virtual function
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void FitToViewExcute(object target, ExecutedRoutedEventArgs e)
        {
            FitToView();
            e.Handled = true;
        }

        /// <summary>
        /// verify fit to view command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void FitToViewCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Like the other commands here, fit to view is enabled only while m_loaded is true.
            e.CanExecute = m_loaded;
        }

        /// <summary>
        /// changed Legend visible value
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void ShowLegendExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Flips the stored flag and pushes it to the plotter; the menu item's own check mark
            // toggles by itself because the item is checkable.
            m_showLegend = !m_showLegend;
            plotter.LegendVisible = m_showLegend;
            e.Handled = true;
        }

        /// <summary>
        /// verify show legend command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void ShowLegendCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        /// <summary>
        /// load data from a csv format data file
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void LoadPlotExcute(object target, ExecutedRoutedEventArgs e)
        {
            LoadPlot();
            e.Handled = true;
        }

        /// <summary>
        /// verify load plot command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void LoadPlotCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }


        /// <summary>
        /// save trace data when tester is stoped
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void SaveTraceDataExcute(object target, ExecutedRoutedEventArgs e)
        {
            SavePlot();
            e.Handled = true;
        }
        protected virtual void SaveTraceDataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            //if not display trace or running tester,then save the unchanged data is not allowed
            e.CanExecute = m_loaded && m_gotFirstData && m_mainDataSource.Count > 0 && !m_isDisplaying;
        }

        /// <summary>
        /// Hold the visible area when tester start
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void HoldVisibleExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Only the flag changes here; its effect shows up in FitToViewOnce.
            m_holdVisible = !m_holdVisible;
            e.Handled = true;
        }

        /// <summary>
        /// verify hold visible command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void HoldVisibleCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        /// <summary>
        /// clear all traces points
        /// </summary>
        public override void Stop()
        {
            // Empties both sources but keeps their capacity; the charts change only on the next
            // update.
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
        }

        #region Base class Control Event Process

        /// <summary>
        /// Sealed so the one-time setup runs in a fixed order: the base builds commands and context
        /// menu, then the lines are added, and only then m_loaded becomes true.
        /// LoadedExternalProcess runs on every Loaded event, so a start requested by
        /// StartWhenLoaded happens once the plotter lines exist.
        /// </summary>
        protected sealed override void OnLoaded(object sender, RoutedEventArgs e)
        {
            //Init traces
            if (!m_loaded)
            {
                base.OnLoaded(sender, e);
                OnValueTimeDiagramLoaded(sender, e);
                m_loaded = true;
            }
            LoadedExternalProcess();
        }

        protected sealed override void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            //UnInit traces
            if(m_loaded)
            {
                // base.OnUnLoaded tests m_loaded as well, so it has to run before the flag is
                // cleared here; it removes the menu and bindings and calls Dispose, which frees
                // the point lists and detaches from the board.
                base.OnUnLoaded(sender, e);
                OnValueTimeDiagramUnLoaded(sender, e);
                m_loaded = false;
            }
        }

        #endregion

        /// <summary>
        /// display trace with current main and special data source
        /// </summary>
         protected sealed override void StartDisplay()
         {
                try
                {
                    // Subclasses draw in StartDisplayChart; exceptions stop here, so a failed pass
                    // is logged instead of reaching the caller.
                    StartDisplayChart();
                }
                catch (OutOfMemoryException ex)
                {
                    Logging.LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, ex);

                    //Clear the points to release memory
                    ClearPoints();

                    // After an out-of-memory failure the points are dropped along with their
                    // capacity and the charts are redrawn from the now empty sources.
                    plotter.UpdateCharts();
                }
                catch (Exception ex)
                {
                    Logging.LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, ex);
                }
                finally
                {
                    // Reset whether the pass succeeded or failed, so Save Trace Data is not left
                    // disabled.
                    m_isDisplaying = false;
                }
            
        }

        #region VSAControl functions

        public override void ShowTips(object obj)
        {
            // A non-null tip object is shown as its string form; null closes any open tip.
            if (obj != null)
            {
                plotter.ShowTips(obj.ToString());
            }
            else
            {
                plotter.CloseTip();
            }
        }

        #endregion

        protected override void InitContextMenu()
        {
            MenuItem menuFitToViewHeader = new MenuItem()
            {
                Header = WLAN.Meter.LocalResource.Resource1.ContextMenuFitToView,
                ToolTip = WLAN.Meter.LocalResource.Resource1.ContextMenuFitToViewTooltip,
                Command = ControlCommands.FitToView,
                CommandTarget = this,
            };

            MenuItem menuShowLegendHeader = new MenuItem()
            {
                Header = "Show Legend",
                ToolTip = "Show the Legend of this plot",
                Command = ControlCommands.ShowLegendCommand,
                CommandTarget = this,
                IsChecked = false,
                IsCheckable = true,
            };

            MenuItem menuLoadPlotHeader = new MenuItem()
            {
                Header = "Load Plot",
                ToolTip = "Load plot from specified file",
                Command = ControlCommands.LoadPlotCommand,
                CommandTarget = this,
            };

            MenuItem menuSaveTraceDataHeader = new MenuItem()
            {
                Header = "Save Trace Data",
                ToolTip = "Save data to Clipboard",
                Command = ControlCommands.SaveTraceDataCommand,
                CommandTarget = this,
            };

            MenuItem menuHoldVisibleHeader = new MenuItem()
            {
                Header = "Hold visible",
                ToolTip = "Keep visible area when VSA started",
                Command = ControlCommands.HoldVisibleCommand,
                CommandTarget = this,
                IsChecked = false,
                IsCheckable = true,
            };

            // The resulting menu order is Fit to view, Show Legend, Displaying ON, Copy Screenshot,
            // Save Screenshot, Hold visible, Load Plot, Save Trace Data.
            m_menuItems.Add(menuFitToViewHeader);
            m_menuItems.Add(menuShowLegendHeader);

            // base.InitContextMenu assigns m_menuItems as the menu's ItemsSource; since it is an
            // ObservableCollection, the three items added afterwards still appear in the menu.
            base.InitContextMenu();

            m_menuItems.Add(menuHoldVisibleHeader);
            m_menuItems.Add(menuLoadPlotHeader);
            m_menuItems.Add(menuSaveTraceDataHeader);
        }

       protected override void InitCommands()
        {
            //Command to fit to view
            CommandBinding fitToView = new CommandBinding(ControlCommands.FitToView,
                FitToViewExcute, FitToViewCanExcute);
            //Command to change the visibility of legend
            CommandBinding showLegendCommand = new CommandBinding(ControlCommands.ShowLegendCommand,
                ShowLegendExcute, ShowLegendCanExcute);

            //Command to load a plot from a existing data file
            CommandBinding loadPlot = new CommandBinding(ControlCommands.LoadPlotCommand,
                LoadPlotExcute, LoadPlotCanExcute);
            CommandBinding saveTraceData = new CommandBinding(ControlCommands.SaveTraceDataCommand,
                SaveTraceDataExcute, SaveTraceDataCanExcute);

            //Command to control keep the visible area when start
            CommandBinding holdVisible = new CommandBinding(ControlCommands.HoldVisibleCommand,
                HoldVisibleExcute, HoldVisibleCanExcute);

            // The base adds the screenshot and displaying bindings first; the five bindings built
            // above are added after them.
            base.InitCommands();

            CommandBindings.Add(fitToView);
            CommandBindings.Add(showLegendCommand);
            CommandBindings.Add(loadPlot);
            CommandBindings.Add(saveTraceData);
            CommandBindings.Add(holdVisible);
        }

        #region IDisposable Members

        public override void Dispose()
        {
            // Setting Capacity to 0 after Clear releases the lists' backing arrays. base.Dispose
            // then detaches from the board, which also turns KeepDisplay off.
            // VsaDisplayingControl.OnUnLoaded calls this when a loaded control unloads.
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            m_mainDataSource.Capacity = 0;
            m_specialDataSource.Capacity = 0;
            plotter.Diagram.Dispose();
            base.Dispose();
        }

        #endregion

        public override void FitToViewOnce()
        {
            // Clearing m_gotFirstData also disables Save Trace Data until it is set again; holding
            // the visible area skips the reset.
            if (!m_holdVisible)
            {
                m_gotFirstData = false;
            }
        }

        protected override void SuspendUpdate()
        {
            // LoadPlot wraps file loading in this pair, so trace data cannot be saved while a file
            // is being read.
            m_isDisplaying = true;
        }

        protected override void ResumeUpdate()
        {
            m_isDisplaying = false;
        }

        public override bool IsDisplaying()
        {
            return m_isDisplaying;
        }

        protected virtual void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            // The plotter is given the data lists themselves, so later changes to them show up
            // without adding the lines again.
            m_mainLine = plotter.AddLineGraph(m_mainDataSource, m_mainLineColor, m_mainLineThickness, null, m_mainDescription);
            m_specialLine = plotter.AddLineGraph(m_specialDataSource, m_specialLineColor, m_specialLineThickness, null, m_specialDescription);
            plotter.Viewport.Visible = m_chartsArea;
            plotter.LegendVisible = m_showLegend;
        }

        protected virtual void OnValueTimeDiagramUnLoaded(object sender, RoutedEventArgs e)
        {
            
        }

        protected virtual void StartDisplayChart()
        { 
        }

        protected virtual void ClearPoints()
        {
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            m_mainDataSource.Capacity = 0;
            m_specialDataSource.Capacity = 0;
            
            // Each line's transformed points are cleared too; the null checks cover a call before
            // the lines have been added.
            if (m_mainLine != null)
            {
                m_mainLine.ClearTransformedPoints();
            }
            if (m_specialLine != null)
            {
                m_specialLine.ClearTransformedPoints();
            }
        }

        /// <summary>
        /// Fits the plotter viewport to view all traces
        /// </summary>
        protected virtual void FitToView()
        {
            plotter.FitToView();

            // A fit that leaves the viewport at the unit rectangle (0,0,1,1) falls back to
            // m_chartsArea.
            if(plotter.Viewport.Visible==new Rect(0,0,1,1))
            {
                plotter.Visible = m_chartsArea;
            }
            else
            {
                plotter.Viewport.Visible = plotter.Viewport.Visible;
            }
            
        }

        protected string GetStringFromPoints(List<Point> points)
        {
            StringBuilder sb = new StringBuilder();
            // Each point becomes a leading comma, the point's ToString and a newline. Under the
            // invariant culture that SavePlot sets, Point(1.5, 2) gives ",1.5,2" followed by a
            // newline.
            for (int i = 0; i < points.Count; i++)
            {
                sb.Append(","+points[i].ToString() + Environment.NewLine);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Updates all charts in plotter
        /// </summary>
        protected void UpdateCharts()
        {
            if (!m_completeFlag)
            {
                plotter.UpdateCharts();
            }
            else
            {
                m_completeFlag = false;
            }
        }
    }
}
