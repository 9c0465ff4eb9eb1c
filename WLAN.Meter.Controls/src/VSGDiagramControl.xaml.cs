/*
 * A diagram control that plots two line series, main and special, on a plotter, with a context
 * menu offering fit-to-view and screenshot copy and save. The protected virtual methods are the
 * extension points: OnDiagramLoaded creates the lines, ShowDiagaram draws, and ClearPoints empties
 * the data. ShowVsgResult wraps ShowDiagaram and logs any exception. On out-of-memory it also
 * clears all points and redraws. The constructor builds the menu, and OnLoaded runs setup once,
 * guarded by m_loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using Common = WLAN.Meter.Common;
using Logging = WLAN.Meter.Logging;
using Instr = WLAN.Meter.DynamicDataDisplay;
using Resource = WLAN.Meter.LocalResource.Resource1;

namespace WLAN.Meter.Controls
{
    public partial class VSGDiagramControl
    {
        #region MyRegion
        /// <summary>
        /// Handed to the plotter in OnDiagramLoaded; ClearPoints empties them and releases their
        /// storage.
        /// </summary>
        protected List<Point> m_mainDataSource = new List<Point>();
        protected double m_mainLineThickness = 0.5;
        protected Color m_mainLineColor = Colors.Blue;
        protected string m_mainDescription = string.Empty;
        protected Instr.LineGraph m_mainLine;
        protected List<Point> m_specialDataSource = new List<Point>();
        protected double m_specialLineThickness = 0.5;
        protected Color m_specialLineColor = Colors.Red;
        protected string m_specialDescription = string.Empty;
        protected Instr.LineGraph m_specialLine;
        protected List<MenuItem> m_muneList = new List<MenuItem>();
        /// <summary>
        /// The fallback area FitToView applies when the plotter ends on the unit rect. While it
        /// keeps this value, the fallback leaves Visible unchanged.
        /// </summary>
        protected Rect m_defaultRect = new Rect(0, 0, 1, 1);
        #endregion

        #region Methods
        public VSGDiagramControl()
        {
            InitializeComponent();
            m_header = header;
            plotter.SameIncreaseInX = true;
            AddFitToView();
        }

        #region GroupX
        /// <summary>
        /// Sealed so subclasses hook OnDiagramLoaded instead. The m_loaded guard stops a repeated
        /// Loaded event from adding the lines or the mouse handler a second time.
        /// </summary>
        protected sealed override void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!m_loaded)
            {
                base.OnLoaded(sender, e);
                OnDiagramLoaded(sender, e);
                this.PreviewMouseDown += thisCtrl_PreviewMouseDown;
                m_loaded = true;
            }
        }

        public sealed override void ShowVsgResult()
        {
            // Before the control has loaded, calls do nothing.
            if (m_loaded)
            {
                try
                {
                    ShowDiagaram();
                }
                catch (System.OutOfMemoryException ex)
                {
                    Logging.LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, ex);
                    ClearPoints();
                    plotter.UpdateCharts();
                }
                catch (Exception ex)
                {
                    Logging.LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, ex);
                }
            }
        }

        private void thisCtrl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseDown tunnels, so this runs before child elements handle the click, and
            // Handled is true only if an ancestor's preview handler set it.
            if (!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        private void AddFitToView()
        {
            ContextMenu cxtM = new ContextMenu();
            MenuItem item = new MenuItem()
            {
                Header = Resource.ContextMenuFitToView,
                ToolTip = Resource.ContextMenuFitToViewTooltip,
                Command = ControlCommands.FitToView,
                CommandTarget = this
            };
            m_muneList.Add(item);
            // The screenshot items route to ChartCommands; only FitToView gets a command binding
            // here.
            m_muneList.Add(new MenuItem() { Header = ChartCommands.CopyScreenshot.Text, Command = ChartCommands.CopyScreenshot, CommandTarget = this });
            m_muneList.Add(new MenuItem() { Header = ChartCommands.SaveScreenshot.Text, Command = ChartCommands.SaveScreenshot, CommandTarget = this });
            CommandBinding cb = new CommandBinding(ControlCommands.FitToView, FitToViewExcute, FitToViewCanExcute);
            this.CommandBindings.Add(cb);
            cxtM.ItemsSource = m_muneList;
            this.ContextMenu = cxtM;
        }

        private void FitToViewExcute(object target, ExecutedRoutedEventArgs e)
        {
            FitToView();
            e.Handled = true;
        }

        private void FitToViewCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Fit-to-view stays disabled until the control has loaded.
            e.CanExecute = m_loaded;
        } 
        #endregion

      
        public override void ShowTips(object obj)
        {
            // A non-null object is shown through its ToString text; null closes the tip.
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

        #region Protect methods
        protected virtual void OnDiagramLoaded(object sender, RoutedEventArgs e)
        {
            this.m_mainLine = plotter.AddLineGraph(m_mainDataSource, m_mainLineColor, m_mainLineThickness, null, m_mainDescription);
            this.m_specialLine = plotter.AddLineGraph(m_specialDataSource, m_specialLineColor, m_specialLineThickness, null, m_specialDescription);
        }

        protected virtual void ShowDiagaram()
        {

        }

        protected virtual void ClearPoints()
        {
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            // Setting Capacity to 0 after Clear releases the backing arrays, which is what frees
            // memory on the out-of-memory path.
            m_mainDataSource.Capacity = 0;
            m_specialDataSource.Capacity = 0;
            if (m_mainLine != null)
            {
                m_mainLine.ClearTransformedPoints();
            }
            if (m_specialLine != null)
            {
                m_specialLine.ClearTransformedPoints();
            }
        }
        protected virtual void FitToView()
        {
            plotter.FitToView();
            Rect rect = plotter.Visible;
            // When the plotter's fit ends on the unit rect, Visible is replaced with
            // m_defaultRect.
            if (rect == new Rect(0,0,1,1))
            {
                plotter.Visible = m_defaultRect;
            }
        }
        #endregion
    }
}
