/*
 * Shows one tester's queried details and runs the setting, upgrade and restore commands against
 * it. DeviceInfo binds its buttons to handlers that open dialogs, send changes through
 * ManagerWrapper on the parent window's CurrentConnection and, when a change needs it, log, clear
 * the shown data, reboot and disconnect. QueryingDeviceInfo holds the bound data:
 * ConvertFromStructure fills it from a queried stDeviceInfo, ModifiedDeviceInfo writes the
 * editable part back into that same structure, and ClearInfo empties it. Because the commands are
 * enabled only while TesterIP is non-empty, clearing the data also disables them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WT160Manager;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for DeviceInfo.xaml
    /// </summary>
    public partial class DeviceInfo : UserControl
    {
        /// <summary>
        /// Used as the default value of QueriedInfoProperty; a WPF default value is shared, so
        /// every DeviceInfo that never sets QueriedInfo reads and edits this one static object.
        /// </summary>
        private static readonly QueryingDeviceInfo QueriedDeviceInfo = new QueryingDeviceInfo();

        public static readonly DependencyProperty QueriedInfoProperty = DependencyProperty.Register("QueriedInfo", typeof(QueryingDeviceInfo),
                    typeof(DeviceInfo), new UIPropertyMetadata(QueriedDeviceInfo));

        /// <summary>
        /// Must be set before any command runs (MainWindow does so in its constructor), since
        /// SettingExcute and EffectiveChanges dereference it without a null check.
        /// </summary>
        private MainWindow m_parentWindow = null;

        public DeviceInfo()
        {
            InitializeComponent();
            InitCommands();
        }

        public QueryingDeviceInfo QueriedInfo
        {
            get { return (QueryingDeviceInfo)GetValue(QueriedInfoProperty); }
            set { SetValue(QueriedInfoProperty, value); }
        }

        public MainWindow ParentWindow
        {
            get { return m_parentWindow; }
            set { m_parentWindow = value; }
        }

        private void InitCommands()
        {
            // The bindings go on each button rather than on the control, so a command raised by a
            // button finds its handler there; all three share OperatingCanExcute.
            CommandBinding settingBinding = new CommandBinding(ManagerCommand.SettingCommand, SettingExcute, OperatingCanExcute);
            CommandBinding upgradeBinding = new CommandBinding(ManagerCommand.UpgradeCommand, UpgradeExcute, OperatingCanExcute);
            CommandBinding restoreBinding = new CommandBinding(ManagerCommand.RestoreCommand, RestoreExcute, OperatingCanExcute);
            btn_Setting.CommandBindings.Add(settingBinding);
            btn_Upgrade.CommandBindings.Add(upgradeBinding);
            btn_Reboot.CommandBindings.Add(restoreBinding);
        }

        private void EffectiveChanges()
        {
            // The log line reads TesterIP before ClearInfo empties it.
            m_parentWindow.AddNewLogging(string.Format("Reboot tester {0} to enable the new settings", QueriedInfo.ChangeableInfo.TesterIP));

            // Emptying TesterIP turns OperatingCanExcute false, so all three buttons are disabled
            // while the tester reboots.
            QueriedInfo.ClearInfo();
            ManagerWrapper.Reboot(ref m_parentWindow.CurrentConnection);
            // Disconnect follows Reboot on the same connection; the panel stays empty until a
            // tester is queried again.
            ManagerWrapper.Disconnect(ref m_parentWindow.CurrentConnection);
        }

        private void SettingExcute(object target, ExecutedRoutedEventArgs e)
        {
            SettingMessageWindow settingMessageWnd = new SettingMessageWindow();

            // ShowDialog returns a nullable bool, so comparing with true treats null as cancel.
            if (settingMessageWnd.ShowDialog() == true)
            {
                stDeviceInfo modifiedInfo;
                // Clone copies the backing fields directly, a snapshot taken without change
                // events, used to restore the values if the device rejects the change.
                QueryingDeviceInfo.ChangeableDeviceInfo oldInfo = QueriedInfo.ChangeableInfo.Clone();

                // SettingWindow is handed the live ChangeableInfo, not the clone;
                // ModifiedDeviceInfo below reads its values from that same object.
                SettingWindow settingWnd = new SettingWindow(QueriedInfo.ChangeableInfo);

                if (settingWnd.ShowDialog() == true)
                {
                    // Encodes the current ChangeableInfo strings into the structure kept from the
                    // last ConvertFromStructure call; the read-only fields stay as queried.
                    modifiedInfo = this.QueriedInfo.ModifiedDeviceInfo;

                    // The result is stored on the parent window; 0 is treated as success and any
                    // other value as failure.
                    m_parentWindow.ErrorCode = ManagerWrapper.SetDeviceInfo(ref m_parentWindow.CurrentConnection, ref modifiedInfo);

                    if (m_parentWindow.ErrorCode == 0)
                    {
                        // Logged with the old IP because the new settings may have changed
                        // TesterIP.
                        m_parentWindow.AddNewLogging(string.Format("Change settings of tester {0}", oldInfo.TesterIP));
                        EffectiveChanges();
                    }
                    else
                    {
                        // CopyTo goes through the property setters, so the panel shows the
                        // pre-edit values again after a rejected change.
                        oldInfo.CopyTo(QueriedInfo.ChangeableInfo);
                        m_parentWindow.AddNewLogging(string.Format("Change settings of tester {0}, failed", oldInfo.TesterIP));
                    }
                }
            }

            e.Handled = true;
        }

        private void OperatingCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // The commands are enabled only while the shown tester's TesterIP is non-empty.
            e.CanExecute = QueriedInfo.ChangeableInfo.TesterIP != string.Empty;
        }

        private void UpgradeExcute(object target, ExecutedRoutedEventArgs e)
        {
            UpgradeMessageWindow upgradeMsgWnd = new UpgradeMessageWindow();

            if (upgradeMsgWnd.ShowDialog() == true)
            {
                // A reboot follows only when this dialog returns true and reports NeedReboot.
                UpgradeWindow upgradeWnd = new UpgradeWindow(m_parentWindow, QueriedInfo);
                if (upgradeWnd.ShowDialog() == true)
                {
                    if (upgradeWnd.NeedReboot == true)
                    {
                        EffectiveChanges();
                    }
                }
            }

            e.Handled = true;
        }

        private void RestoreExcute(object target, ExecutedRoutedEventArgs e)
        {
            // Unlike setting and upgrade, only one dialog is shown; a true result with NeedReboot
            // set leads to the same reboot sequence.
            RestoreMessageWindow restoreMessageWindow = new RestoreMessageWindow(m_parentWindow, QueriedInfo);

            if (restoreMessageWindow.ShowDialog() == true)
            {
                if (restoreMessageWindow.NeedReboot == true)
                {
                    EffectiveChanges();
                }
            }

            e.Handled = true;
        }
    }

    /// <summary>
    /// Read-only tester details live on this class and the editable network settings in
    /// ChangeableInfo; each setter raises its change event only when the value differs.
    /// </summary>
    public class QueryingDeviceInfo : BasicDeviceInfo
    {
        /// <summary>
        /// Hold the changeable information of tester. The data are bound to UI
        /// </summary>
        private ChangeableDeviceInfo m_changedableInfo = new ChangeableDeviceInfo();
        /// <summary>
        /// Get-only, so one ChangeableDeviceInfo instance lasts as long as this object; restores
        /// copy into it rather than replacing it.
        /// </summary>
        public ChangeableDeviceInfo ChangeableInfo
        {
            get { return this.m_changedableInfo; }
        }

        //for non-changeable device information
        private string m_testerSN = string.Empty;
        public string TesterSN
        {
            get { return this.m_testerSN; }
            set
            {
                if (this.m_testerSN != value)
                {
                    this.m_testerSN = value;
                    RaisePropertyChangedEvent("TesterSN");
                }
            }
        }

        private string m_testerMac = string.Empty;
        public string MacAddr
        {
            get { return this.m_testerMac; }
            set
            {
                if (this.m_testerMac != value)
                {
                    this.m_testerMac = value;
                    RaisePropertyChangedEvent("MacAddr");
                }
            }
        }

        private string m_testerFWVer = string.Empty;
        public string FW_Version
        {
            get { return this.m_testerFWVer; }
            set
            {
                if (this.m_testerFWVer != value)
                {
                    this.m_testerFWVer = value;
                    RaisePropertyChangedEvent("FW_Version");
                }
            }
        }

        private string m_testerRFVer = string.Empty;
        public string RF_Version
        {
            get { return this.m_testerRFVer; }
            set
            {
                if (this.m_testerRFVer != value)
                {
                    this.m_testerRFVer = value;
                    RaisePropertyChangedEvent("RF_Version");
                }
            }
        }

        private string m_testerHWVer = string.Empty;
        public string HW_Version
        {
            get { return this.m_testerHWVer; }
            set
            {
                if (this.m_testerHWVer != value)
                {
                    this.m_testerHWVer = value;
                    RaisePropertyChangedEvent("HW_Version");
                }
            }
        }

        private string m_testerCalDate = string.Empty;
        public string cal_date
        {
            get { return this.m_testerCalDate; }
            set
            {
                if (this.m_testerCalDate != value)
                {
                    this.m_testerCalDate = value;
                    RaisePropertyChangedEvent("cal_date");
                }
            }
        }

        /// <summary>
        /// Convert the queried device information structure to the data bound to UI
        /// </summary>
        /// <param name="deviceStruct"></param>
        public void ConvertFromStructure(stDeviceInfo deviceStruct)
        {
            //kept this object and convert back again when user want to modify the tester info
            this.m_deviceStruct = deviceStruct;

            this.m_changedableInfo.GateWay = Encoding.ASCII.GetString(deviceStruct.GateAddr).Replace("\0", "");
            this.m_changedableInfo.SubMask = Encoding.ASCII.GetString(deviceStruct.SubMask).Replace("\0", "");
            this.m_changedableInfo.TesterIP = Encoding.ASCII.GetString(deviceStruct.IP).Replace("\0", "");
            this.m_changedableInfo.TesterName = Encoding.ASCII.GetString(deviceStruct.Name).Replace("\0", "");
            this.TesterSN = Encoding.ASCII.GetString(deviceStruct.SN).Replace("\0", "");
            this.MacAddr = Encoding.ASCII.GetString(deviceStruct.MacAddr ).Replace("\0", "");
            this.FW_Version = Encoding.ASCII.GetString(deviceStruct.FW_Version).Replace("\0", "");
            this.RF_Version = Encoding.ASCII.GetString(deviceStruct.RF_Version).Replace("\0", "");
            this.HW_Version = Encoding.ASCII.GetString(deviceStruct.HW_Version).Replace("\0", "");
            this.cal_date = Encoding.ASCII.GetString(deviceStruct.cal_date).Replace("\0", "");
        }

        /// <summary>
        /// Holds the last queried structure so ModifiedDeviceInfo rewrites only the four editable
        /// fields and sends everything else back unchanged.
        /// </summary>
        private stDeviceInfo m_deviceStruct = new stDeviceInfo();
        public stDeviceInfo ModifiedDeviceInfo
        {
            get
            {
                for (int i = 0; i < 16; i++)
                {
                    this.m_deviceStruct.GateAddr[i] = 0;
                    this.m_deviceStruct.SubMask[i] = 0;
                    this.m_deviceStruct.IP[i] = 0;
                    this.m_deviceStruct.Name[i] = 0;
                }
                // Name is cleared up to index 39, so it must be at least 40 bytes long.
                for (int i = 16; i < 40; i++)
                {
                    this.m_deviceStruct.Name[i] = 0;
                }
                // Characters outside ASCII encode as '?'; CopyTo throws if an encoded string is
                // longer than its target array.
                Encoding.ASCII.GetBytes(this.m_changedableInfo.GateWay).CopyTo(this.m_deviceStruct.GateAddr, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.SubMask).CopyTo(this.m_deviceStruct.SubMask, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.TesterIP).CopyTo(this.m_deviceStruct.IP, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.TesterName).CopyTo(this.m_deviceStruct.Name, 0);

                // The kept structure itself is updated and returned, so each read rewrites the
                // same arrays from the current ChangeableInfo.
                return this.m_deviceStruct;
            }
        }

        /// <summary>
        /// Used to clear information when connection is broken or query failed
        /// </summary>
        public void ClearInfo()
        {            
            // Goes through the setters so bound controls refresh; m_deviceStruct is left as it is.
            this.TesterSN = string.Empty;
            this.MacAddr = string.Empty;
            this.FW_Version = string.Empty;
            this.RF_Version = string.Empty;
            this.HW_Version = string.Empty;
            this.cal_date = string.Empty;
            this.m_changedableInfo.GateWay = string.Empty;
            this.m_changedableInfo.SubMask = string.Empty;
            this.m_changedableInfo.TesterIP = string.Empty;
            this.m_changedableInfo.TesterName = string.Empty;
        }

        /// <summary>
       /// Changeable information, used to bind to UI control
       /// </summary>
       public class ChangeableDeviceInfo : BasicDeviceInfo
        {            
            private string m_testerName = string.Empty;
            public string TesterName
            {
                get { return m_testerName; }
                set
                {
                    if (m_testerName != value)
                    {
                        m_testerName = value;
                        RaisePropertyChangedEvent("TesterName");
                    }                    
                }
            }

            private string m_testerIP = string.Empty;
            public string TesterIP
            {
                get { return m_testerIP; }
                set
                {
                    if (m_testerIP != value)
                    {
                        m_testerIP = value;
                        RaisePropertyChangedEvent("TesterIP");
                    }                    
                }
            }

            private string m_subMask = string.Empty;
            public string SubMask
            {
                get { return m_subMask; }
                set
                {
                    if (m_subMask != value)
                    {
                        m_subMask = value;
                        RaisePropertyChangedEvent("SubMask");
                    }                    
                }
            }

            private string m_gateWay = string.Empty;
            public string GateWay
            {
                get { return m_gateWay; }
                set
                {
                    if (m_gateWay != value)
                    {
                        m_gateWay = value;
                        RaisePropertyChangedEvent("GateWay");
                    }                    
                }
            }

            public ChangeableDeviceInfo Clone()
            {
                // Assigns the backing fields directly, so building the copy raises no change
                // events.
                ChangeableDeviceInfo cloneItem = new ChangeableDeviceInfo();
                cloneItem.m_testerIP = this.m_testerIP;
                cloneItem.m_testerName = this.m_testerName;
                cloneItem.m_subMask = this.m_subMask;
                cloneItem.m_gateWay = this.m_gateWay;
                return cloneItem;
            }

            /// <summary>
            /// For 'cancel' button used to restore changeable device info
            /// </summary>
            public void CopyTo(ChangeableDeviceInfo toItem)
            {
                // A null target is ignored; unlike Clone this uses the setters, so listeners on
                // toItem see each value that differs.
                if (toItem != null)
                {                   
                    toItem.TesterIP = this.m_testerIP;
                    toItem.TesterName = this.m_testerName;
                    toItem.SubMask = this.m_subMask;
                    toItem.GateWay = this.m_gateWay;
                }
            }
        }
    }
}
