/*
 * Edits the network and TFTP settings of a WT208 tester. BackupConfiguration copies the shared
 * settings object into the IP and TFTP controls. Edits set the accept control's changed flag.
 * Accept (only when that flag is set) or Apply writes the controls back to the settings and sends
 * them to the device. Changes to the settings are mirrored into the controls on the UI thread.
 * Switching testers moves the connect-state subscription to the new device and reloads the page,
 * which is enabled only for a WT208.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using System.ComponentModel;

using WLAN.Meter.LocalResource;


namespace WLAN.Meter.Controls
{
    /// <summary>
    /// WT208NetConfig.xaml 的交互逻辑
    /// </summary>
    public partial class WT208NetConfig : BaseDeviceMenuControl
    {
        
        /// <summary>
        /// The shared run-settings object itself. ActModify writes to it directly, and its change
        /// events update this page.
        /// </summary>
        private WT208NetSetting m_setting;

        private TesterType m_testerType = TesterType.WT208;
        public WT208NetConfig()
        {
            InitializeComponent();

            m_title = Resource1.NetConfigText;
            m_setting = SoftWareSetting.SoftWareRunSetting.RunSetting.Wt208Netconfig;
        }
       
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            RegeditNetConfigChangedEvent();
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            m_setting.PropertyChanged -= NetConfigPropertyChanged;    
        }

        /// <summary>
        /// Writes and sends only if something was edited. Otherwise it reports success without
        /// contacting the device.
        /// </summary>
        public override bool Accept()
        {
            if (m_acceptCtrl.IsChildChanged)
                return ActModify();

            return true;
        }
        /// <summary>
        /// Always writes and sends, whether or not anything changed.
        /// </summary>
        public override bool Apply()
        {
            return ActModify();
         }

        /// <summary>
        /// Loads the saved values into the controls, then clears the changed flag so that this
        /// loading does not count as an edit.
        /// </summary>
        public override void BackupConfiguration()
        {
            dutIP.IPResult = m_setting.DutIP;
            eth1.IPResult = m_setting.VirIP1;
            eth2.IPResult = m_setting.VirIP2;
            eth3.IPResult = m_setting.VirIP3;
            eth4.IPResult = m_setting.VirIP4;
            rbtnPcServer.IsChecked = (TftpType.PcAsServer == m_setting.TftpMode);
            chboxTftpEnable.IsChecked = m_setting.TftpEnable;
            tftpDut.IPResult = m_setting.TftpDutIP;
            tftpServer.IPResult = m_setting.TftpServerIP;
            tftpPC.IPResult = m_setting.TftpPcIP;

            if (null != m_acceptCtrl)
                m_acceptCtrl.IsChildChanged = false;
            
        }

        private void RegeditNetConfigChangedEvent()
        {
            m_setting.PropertyChanged += NetConfigPropertyChanged;

            dutIP.IPChangedEvent += SomeIPChangedEvent;
            tftpDut.IPChangedEvent += SomeIPChangedEvent;
            tftpServer.IPChangedEvent += SomeIPChangedEvent;
            tftpPC.IPChangedEvent += SomeIPChangedEvent;
            eth1.IPChangedEvent += SomeIPChangedEvent;
            eth2.IPChangedEvent += SomeIPChangedEvent;
            eth3.IPChangedEvent += SomeIPChangedEvent;
            eth4.IPChangedEvent += SomeIPChangedEvent;
            
            chboxTftpEnable.Checked += TftpChanged;
            chboxTftpEnable.Unchecked += TftpChanged;
            rbtnDutServer.Click += TftpChanged;
            rbtnPcServer.Click += TftpChanged;
          
        }

        private void TftpChanged(object sender, RoutedEventArgs e)
        {
            SomeIPChangedEvent(null);
        }

        /// <summary>
        /// Invoke runs synchronously on the UI thread, so a change raised on another thread still
        /// updates the controls safely. Unknown property names are ignored.
        /// </summary>
        private void NetConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {         
           this.Dispatcher.Invoke(()=> 
            { 
                if (e.PropertyName == "DutIP")
                    dutIP.IPResult = m_setting.DutIP;
                else if (e.PropertyName == "VirIP1")
                    eth1.IPResult = m_setting.VirIP1;
                else if (e.PropertyName == "VirIP2")
                    eth2.IPResult = m_setting.VirIP2;
                else if (e.PropertyName == "VirIP3")
                    eth3.IPResult = m_setting.VirIP3;
                else if (e.PropertyName == "VirIP4")
                    eth4.IPResult = m_setting.VirIP4;
                else if (e.PropertyName == "TftpDutIP")
                    tftpDut.IPResult = m_setting.TftpDutIP;
                else if (e.PropertyName == "TftpServerIP")
                    tftpServer.IPResult = m_setting.TftpServerIP;
                else if (e.PropertyName == "TftpPcIP")
                    tftpPC.IPResult = m_setting.TftpPcIP;
                else if (e.PropertyName == "TftpEnable")
                    chboxTftpEnable.IsChecked = m_setting.TftpEnable;
                else if (e.PropertyName == "TftpMode")
                {
                    TftpType mode = m_setting.TftpMode;
                    // Any mode other than DutAsServer selects the PC-as-server option.
                    if( mode == TftpType.DutAsServer)
                        rbtnDutServer.IsChecked = true;
                    else
                        rbtnPcServer.IsChecked = true; 
                }
            });
        }

        /// <summary>
        /// Every edit handler funnels here, including the TFTP handler, which passes null.
        /// </summary>
        private void SomeIPChangedEvent(object sender)
        {
            if (null != m_acceptCtrl)
                m_acceptCtrl.IsChildChanged = true;
        }

        /// <summary>
        /// Copies every control into the settings, then returns whatever the device's
        /// SetWt208NetInfo reports as the result.
        /// </summary>
        private bool ActModify()
        {
            m_setting.DutIP = dutIP.IPResult;
            m_setting.VirIP1 = eth1.IPResult;
            m_setting.VirIP2 = eth2.IPResult;
            m_setting.VirIP3 = eth3.IPResult;
            m_setting.VirIP4 = eth4.IPResult;
            // A null check state counts as unchecked, because GetValueOrDefault yields false.
            m_setting.TftpEnable = chboxTftpEnable.IsChecked.GetValueOrDefault() && chboxTftpEnable.IsChecked != null ;
            // Chooses PcAsServer only when that radio button is checked. Otherwise it stores
            // DutAsServer.
            m_setting.TftpMode = rbtnPcServer.IsChecked.GetValueOrDefault() && rbtnPcServer.IsChecked != null ? TftpType.PcAsServer : TftpType.DutAsServer;
            m_setting.TftpDutIP = tftpDut.IPResult;
            m_setting.TftpServerIP = tftpServer.IPResult;
            m_setting.TftpPcIP = tftpPC.IPResult;   
            return m_desDevice.SetWt208NetInfo(m_setting);
        }

        /// <summary>
        /// Unsubscribes from the old device before subscribing to the new one, so only the current
        /// tester's connection changes reach this page.
        /// </summary>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            base.SwitchTesterEvent(oldOne, newOne);

            if (null != oldOne)
                oldOne.TesterConnectStateChangedEvent -= TesterConnectStateChangedEvent;

            newOne.TesterConnectStateChangedEvent += TesterConnectStateChangedEvent;
            DisplayNewDeviceInfo(newOne);
        }

        private void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            // Queued asynchronously on the UI thread. Only the NetConnected state refreshes the page.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (newStataus == ConnectState.NetConnected)
                {
                    DisplayNewDeviceInfo(sender);
                }
            });
        }

        private void DisplayNewDeviceInfo(TestDevice newOne)
        {
            m_testerType = newOne.DeviceType;
            // Only a WT208 tester can edit this page. Other types still get their values loaded,
            // but disabled.
            if (m_testerType == WLAN.Meter.DeviceManager.TesterType.WT208)
                this.IsEnabled = true;
            else
                this.IsEnabled = false;

            // Reloads the displayed values for the new device and clears the changed flag.
            BackupConfiguration();
        }
    }
}
