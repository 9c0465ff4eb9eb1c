/*
 * Lets the user choose a test device's run mode (Demo, Normal or Slave) with radio buttons and
 * shows the device's wave file list. Checking a button marks the accept control as changed; Apply
 * and Accept send the checked mode to the device on a BackgroundWorker and report any error when
 * it completes. When the device's RunModeChanged event fires, the buttons are updated on the UI
 * thread, and switching devices moves that subscription to the new device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using System.Windows.Threading;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// RunModeConfig.xaml 的交互逻辑
    /// </summary>
    public partial class RunModeConfig : BaseDeviceMenuControl
    {
        BackgroundWorker m_backWorker;

        public RunModeConfig()
        {
            InitializeComponent();
            m_title = Resource1.RunModeConfigurationText;

            InitBackWorker();
            // Demo cannot be chosen from this page; Normal is shown until the device status is
            // displayed.
            radbtn_Demo.IsEnabled = false;
            radbtn_Normal.IsChecked = true;  
        }

        private void InitBackWorker()
        {
            m_backWorker = new BackgroundWorker();
            m_backWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
            m_backWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions thrown while setting RunMode on the worker thread arrive here as e.Error
            // instead of propagating.
            if (e.Error != null)
            {
                ReportHelper.ReportMessages(e.Error.Message);
            }
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; e.Argument is the RunMode boxed by ActModify.
            m_desDevice.RunMode = (RunMode)e.Argument;
        }
        
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            RegeditRunModeChangedEvent();     
        }

        private void ActModify()
        {
            // RunWorkerAsync throws while a run is active, so a second request is refused with a
            // message instead of queued.
            if (m_backWorker.IsBusy)
            {
                ReportHelper.ReportMessages(Resource1.BusyTipText);
                return;
            }

            // Buttons are checked in the order Demo, Normal, Slave; if none is checked nothing is
            // sent.
            if (radbtn_Demo.IsChecked.HasValue && radbtn_Demo.IsChecked.Value)
            {
                m_backWorker.RunWorkerAsync(RunMode.Demo);
            }
            else if (radbtn_Normal.IsChecked.HasValue && radbtn_Normal.IsChecked.Value)
            {
                m_backWorker.RunWorkerAsync(RunMode.Normal);
            }
            else if (radbtn_Slave.IsChecked.HasValue && radbtn_Slave.IsChecked.Value)
            {
                m_backWorker.RunWorkerAsync(RunMode.Slave);
            }
        }

        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            if (oldOne != null)
            {
                oldOne.RunModeChanged -= new TestDevice.RunModeChangedEventHandler(OnRunModeChanged);
            }

            // newOne is used without a null check; oldOne is null when no device was set before.
            newOne.RunModeChanged += new TestDevice.RunModeChangedEventHandler(OnRunModeChanged);
            DisplayDeviceStatus(newOne);
        }

        private void OnRunModeChanged(TestDevice sender, RunMode oldMode, RunMode newMode)
        {
            // Events from other devices are ignored. Invoke runs the update synchronously on the
            // UI thread; because Checked handlers are attached after load, a device-side change
            // also marks the page as changed.
            if (object.ReferenceEquals(sender, m_desDevice))
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    radbtn_Demo.IsChecked = (newMode == RunMode.Demo);
                    radbtn_Normal.IsChecked = (newMode == RunMode.Normal);
                    radbtn_Slave.IsChecked = (newMode == RunMode.Slave);
                }));
            }
        }

        private void DisplayDeviceStatus(TestDevice device)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                radbtn_Demo.IsChecked = (device.RunMode == RunMode.Demo);
                radbtn_Normal.IsChecked = (device.RunMode == RunMode.Normal);
                radbtn_Slave.IsChecked = (device.RunMode == RunMode.Slave);
                ResetFileListBox(device);
            }));
        }

        private void ResetFileListBox(TestDevice device)
        {
            listBox.ItemsSource = device.WaveFileList;
        }
        
        private void RegeditRunModeChangedEvent()
        {
            radbtn_Demo.Checked += new RoutedEventHandler(RunModeChanged);
            radbtn_Normal.Checked += new RoutedEventHandler(RunModeChanged);
            radbtn_Slave.Checked += new RoutedEventHandler(RunModeChanged);
        }

        private void RunModeChanged(object sender, RoutedEventArgs e)
        {
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        private void UnRegeditRunModeChangedEvent()
        {
            radbtn_Demo.Checked -= new RoutedEventHandler(RunModeChanged);
            radbtn_Normal.Checked -= new RoutedEventHandler(RunModeChanged);
            radbtn_Slave.Checked -= new RoutedEventHandler(RunModeChanged);
        }

        public override bool Accept()
        {
            if (m_acceptCtrl.IsChildChanged)
            {
                ActModify();
            }
            return true;
        }

        public override bool Apply()
        {
            ActModify();
            return true;
        }

        /// <summary>
        /// No backup is stored here: the buttons are reset from the device's current mode, and the
        /// changed flag is cleared afterwards because setting IsChecked fires RunModeChanged and
        /// sets it again.
        /// </summary>
        public override void BackupConfiguration()
        {
            radbtn_Demo.IsChecked = (m_desDevice.RunMode == RunMode.Demo);
            radbtn_Normal.IsChecked = (m_desDevice.RunMode == RunMode.Normal);
            radbtn_Slave.IsChecked = (m_desDevice.RunMode == RunMode.Slave);

            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = false;
            }
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnRegeditRunModeChangedEvent();
        }

        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // IndexFromContainer returns -1 when the sender is not an item container of this
                // list, so nothing is removed.
                int index = this.listBox.ItemContainerGenerator.IndexFromContainer(sender as ListBoxItem);
                if (index != -1)
                {
                    Device.RemoveWaveFileAt(index);
                }
            }
        }
    }
}
