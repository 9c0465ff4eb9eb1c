/*
 * Keeps a running log shown in a ListView: AddNewLogging appends a time-stamped entry to an
 * ObservableCollection bound as the list's ItemsSource, and a context menu with one item empties
 * it. Entries are added on the caller's thread, which is why MainWindow routes its calls through
 * the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for LoggingCtrl.xaml
    /// </summary>
    public partial class LoggingCtrl : UserControl
    {
        /// <summary>
        /// The collection stores the logging messages and shown in the ListView control
        /// </summary>
        private ObservableCollection<LoggingInfo> m_scannedList = new ObservableCollection<LoggingInfo>();

        public LoggingCtrl()
        {
            InitializeComponent();

            //add 'clear' menu for logging list
            InitContextMenu();

            // Bound once here; later Add and Clear calls on the collection update the list without
            // rebinding.
            lstLogging.ItemsSource = this.m_scannedList;
        }

        private void lstLogging_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The menu exists once the constructor has run InitContextMenu; it is opened directly
            // on right button down.
            if (this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Clear all data shown in ListView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearMenuItemClick(object sender, RoutedEventArgs e)
        {
            m_scannedList.Clear();
        }

        private void InitContextMenu()
        {
            List<MenuItem> menuItems = new List<MenuItem>();

            ContextMenu cMenu = new ContextMenu();
            MenuItem clearItem = new MenuItem();
            clearItem.Header = "Clear all log";
            clearItem.ToolTip = "Clear all log shown in the ListView";
            clearItem.Click += new RoutedEventHandler(ClearMenuItemClick);
            menuItems.Add(clearItem);

            // The menu holds a single Clear entry and is attached to the whole control, not only
            // the ListView.
            cMenu.ItemsSource = menuItems;
            this.ContextMenu = cMenu;
        }

        /// <summary>
        /// Logging management
        /// </summary>
        /// <param name="logContent"></param>
        public void AddNewLogging(string logContent)
        {
            // HH gives a 24-hour clock, e.g. 14:05:09; no date is stored.
            m_scannedList.Add(new LoggingInfo
            {
                LoggingDataTime = DateTime.Now.ToString("HH:mm:ss"),
                LoggingContent = logContent
            });
        }

        /// <summary>
        /// Used to bind to logging control
        /// </summary>
        public class LoggingInfo : BasicDeviceInfo
        {
            private string m_time = string.Empty;
            public string LoggingDataTime
            {
                get { return m_time; }
                set
                {
                    // Unlike the other bindable classes here, these setters raise the change event
                    // even when the value is unchanged.
                    m_time = value;
                    RaisePropertyChangedEvent("LoggingDataTime");
                }
            }

            private string m_content = string.Empty;
            public string LoggingContent
            {
                get { return m_content; }
                set
                {
                    m_content = value;
                    RaisePropertyChangedEvent("LoggingContent");
                }
            }
        }
    }
}
