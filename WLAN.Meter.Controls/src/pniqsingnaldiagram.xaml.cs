using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for PNIQsingnalDiagram.xaml
    /// </summary>
    public partial class PNIQsingnalDiagram : VSGBaseControl
    {
        private List<Point> m_mainDataSource = new List<Point>();

        private double m_mainLineThickness = 0.5;

        private Color m_mainLineColor = Colors.Blue;

        private string m_mainDescription = "I";

        /// <summary>
        /// Q series, with the same lifetime as m_mainDataSource.
        /// </summary>
        private List<Point> m_specialDataSource = new List<Point>();

        private double m_specialLineThickness = 0.5;

        private Color m_specialLineColor = Colors.Red;

        private string m_specialDescription = "Q";

        /// <summary>
        /// Handles returned by AddLineGraph; null until OnLoaded, so the display handlers depend on
        /// CanExecute returning m_loaded.
        /// </summary>
        private LineGraph m_mainLine;

        private LineGraph m_specialLine;

        private List<MenuItem> m_chartsObjects = new List<MenuItem>();

        private List<MenuItem> m_muneList = new List<MenuItem>();

        public PNIQsingnalDiagram()
        {
            InitializeComponent();
            this.m_header = this.header;
        }

        public override void Dispose()
        {
            // Both series are emptied before the base class disposes.
            this.m_mainDataSource.Clear();
            this.m_specialDataSource.Clear();
            base.Dispose();
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; the guard stops
            // graphs, menu, bindings and the mouse handler from being added twice.
            if (!this.m_loaded)
            {
                this.m_mainLine = this.iqPlotter.AddLineGraph(this.m_mainDataSource, this.m_mainLineColor, this.m_mainLineThickness, null, this.m_mainDescription);
                this.m_specialLine = this.iqPlotter.AddLineGraph(this.m_specialDataSource, this.m_specialLineColor, this.m_specialLineThickness, null, this.m_specialDescription);
                this.AddOtherOperation();
                this.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(thisCtrl_PreviewMouseDown);
                this.m_loaded = true;
            }
        }

        private void thisCtrl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        private void AddOtherOperation()
        {
            ContextMenu contextMenu = new ContextMenu();

            // CommandTarget = this routes each menu command to the CommandBindings added on this
            // control below.
            MenuItem fitToView = new MenuItem() { Header = Resource1.ContextMenuFitToView, ToolTip = Resource1.ContextMenuFitToViewTooltip, Command = ControlCommands.FitToView, CommandTarget = this };
            this.m_muneList.Add(fitToView);

            // IsCheckable makes the item flip its own check mark on every click, independently of
            // ShowLegendExcute flipping LegendVisible.
            MenuItem showLegendItem = new MenuItem() { Header = "Show Legend", ToolTip = "Show the Legend of the chart", Command = ControlCommands.ShowLegendCommand, CommandTarget = this, IsCheckable = true, IsChecked = false };
            this.m_muneList.Add(showLegendItem);

            MenuItem onlyShowItem = new MenuItem() { Header = "Only I", ToolTip = "Only display I in this chart", Command = ControlCommands.OnlyDisplayICommand, CommandTarget = this, IsCheckable = true };
            MenuItem onlyShowQ = new MenuItem() { Header = "Only Q", ToolTip = "Only display Q in this chart", Command = ControlCommands.OnlyDisplayQCommand, CommandTarget = this, IsCheckable = true };
            MenuItem onlyShowIQ = new MenuItem() { Header = "I and Q", Command = ControlCommands.DisplayAllDataCommand, CommandTarget = this, IsCheckable = true, IsChecked = true };
            // The order of these additions sets the indices used by the display handlers.
            this.m_chartsObjects.Add(onlyShowItem);
            this.m_chartsObjects.Add(onlyShowQ);
            this.m_chartsObjects.Add(onlyShowIQ);
            MenuItem chartsObjectsItem = new MenuItem() { Header = "Chart Object", IsSubmenuOpen = true, ItemsSource = this.m_chartsObjects };
            this.m_muneList.Add(chartsObjectsItem);

            contextMenu.ItemsSource = this.m_muneList;
            this.ContextMenu = contextMenu;

            // Each binding pairs a command with its execute handler and a CanExecute handler that
            // returns m_loaded; OnLoaded sets m_loaded only after this method returns.
            CommandBinding fitToViewCommandBinding = new CommandBinding(ControlCommands.FitToView, FitToViewExcute, FitToViewCanExcute);
            this.CommandBindings.Add(fitToViewCommandBinding);

            CommandBinding showLegendCommandBiding = new CommandBinding(ControlCommands.ShowLegendCommand, ShowLegendExcute, ShowLegendCanExcute);
            this.CommandBindings.Add(showLegendCommandBiding);

            CommandBinding onlyDisplayIdataCommandBiding = new CommandBinding(ControlCommands.OnlyDisplayICommand, OnlyDisplayIdataExcute, OnlyDisplayIdataCanExcute);
            this.CommandBindings.Add(onlyDisplayIdataCommandBiding);

            CommandBinding onlyDisplayQdataCommandBiding = new CommandBinding(ControlCommands.OnlyDisplayQCommand, OnlyDisplayQdataExcute, OnlyDisplayQdataCanExcute);
            this.CommandBindings.Add(onlyDisplayQdataCommandBiding);

            CommandBinding bothIaandQdataCommandBiding = new CommandBinding(ControlCommands.DisplayAllDataCommand, BothIandQdataExcute, BothIandQCanExcute);
            this.CommandBindings.Add(bothIaandQdataCommandBiding);
        }

        //chart commands
        private void FitToViewExcute(object target, ExecutedRoutedEventArgs e)
        {
            this.iqPlotter.FitToView();
            e.Handled = true;
        }

        private void FitToViewCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // False until OnLoaded has created the graphs, so the command stays disabled before
            // then.
            e.CanExecute = this.m_loaded;
        }

        //Only display I data command
        private void OnlyDisplayIdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded;
        }

        private void OnlyDisplayIdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            this.m_mainLine.ShowPointsFlag = true;
            this.m_specialLine.ShowPointsFlag = false;
            this.m_chartsObjects[0].IsChecked = true;
            this.m_chartsObjects[1].IsChecked = false;
            this.m_chartsObjects[2].IsChecked = false;
            // Redraws so the changed flags take effect.
            this.iqPlotter.Diagram.UpdateImage();
            e.Handled = true;
        }

        //Only display Q data command
        private void OnlyDisplayQdataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded;
        }

        private void OnlyDisplayQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Mirror of the I-only handler: hides I, shows Q and checks index 1.
            this.m_mainLine.ShowPointsFlag = false;
            this.m_specialLine.ShowPointsFlag = true;
            this.m_chartsObjects[0].IsChecked = false;
            this.m_chartsObjects[1].IsChecked = true;
            this.m_chartsObjects[2].IsChecked = false;
            this.iqPlotter.Diagram.UpdateImage();
            e.Handled = true;
        }

        //Display both I and Q data command
        private void BothIandQCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded;
        }

        private void BothIandQdataExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Both lines are shown and only index 2 stays checked.
            m_mainLine.ShowPointsFlag = true;
            m_specialLine.ShowPointsFlag = true;
            this.m_chartsObjects[0].IsChecked = false;
            this.m_chartsObjects[1].IsChecked = false;
            this.m_chartsObjects[2].IsChecked = true;
            this.iqPlotter.Diagram.UpdateImage();
            e.Handled = true;
        }

        //Show legend commands
        private void ShowLegendExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Each execution flips the current legend visibility.
            this.iqPlotter.LegendVisible = !this.iqPlotter.LegendVisible;
            e.Handled = true;
        }

        private void ShowLegendCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.m_loaded;
        }

        internal void DisPlayPNData(byte[] dataBuffer)
        {
            // Clearing first means a buffer that yields null leaves both series empty.
            this.m_mainDataSource.Clear();
            this.m_specialDataSource.Clear();
            List<List<Point>> pointLists = MakePointsFromDataBuffer.GetPointsFromPNBuffer(dataBuffer, 0, dataBuffer.Length, SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate, 0, 0);
            if (pointLists != null)
            {
                // Appends into the same lists the plotter was given in OnLoaded.
                this.m_mainDataSource.AddMany(pointLists[0]);
                this.m_specialDataSource.AddMany(pointLists[1]);
            }
            // Refits after every call, including when both series are empty.
            this.iqPlotter.FitToView();
        }
    }
}
