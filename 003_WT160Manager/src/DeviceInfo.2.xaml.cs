using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for DeviceInfo.xaml
    /// </summary>
    public partial class DeviceInfo : UserControl
    {
        /// <summary>
        /// A single static instance used as the property's default value, shared by every
        /// DeviceInfo until QueriedInfo is set.
        /// </summary>
        private static readonly QueryingDeviceInfo QueriedDeviceInfo = new QueryingDeviceInfo();

        public static readonly DependencyProperty QueriedInfoProperty = DependencyProperty.Register("QueriedInfo", typeof(QueryingDeviceInfo),
                    typeof(DeviceInfo), new UIPropertyMetadata(QueriedDeviceInfo));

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

        /// <summary>
        /// Bindings sit on each button rather than on the control, so each command is handled only
        /// when routed from its own button. Restore is bound to btn_Reboot.
        /// </summary>
        private void InitCommands()
        {
            CommandBinding settingBinding = new CommandBinding(ManagerCommand.SettingCommand, SettingExcute, OperatingCanExcute);
            CommandBinding upgradeBinding = new CommandBinding(ManagerCommand.UpgradeCommand, UpgradeExcute, OperatingCanExcute);
            CommandBinding restoreBinding = new CommandBinding(ManagerCommand.RestoreCommand, RestoreExcute, OperatingCanExcute);
            btn_Setting.CommandBindings.Add(settingBinding);
            btn_Upgrade.CommandBindings.Add(upgradeBinding);
            btn_Reboot.CommandBindings.Add(restoreBinding);
        }

        /// <summary>
        /// Order matters: log while TesterIP is still set, before ClearInfo wipes it. Then reboot
        /// and disconnect on the same connection. The return codes of Reboot and Disconnect are not
        /// checked.
        /// </summary>
        private void EffectiveChanges()
        {
            m_parentWindow.AddNewLogging(string.Format("Reboot tester {0} to enable the new settings", QueriedInfo.ChangeableInfo.TesterIP));

            QueriedInfo.ClearInfo();
            ManagerWrapper.Reboot(ref m_parentWindow.CurrentConnection);
            ManagerWrapper.Disconnect(ref m_parentWindow.CurrentConnection);
        }

        private void SettingExcute(object target, ExecutedRoutedEventArgs e)
        {
            SettingMessageWindow settingMessageWnd = new SettingMessageWindow();

            if (settingMessageWnd.ShowDialog() == true)
            {
                stDeviceInfo modifiedInfo;
                // Snapshot taken before SettingWindow edits ChangeableInfo in place. It serves the
                // rollback below and the log lines, since TesterIP may have just been changed.
                QueryingDeviceInfo.ChangeableDeviceInfo oldInfo = QueriedInfo.ChangeableInfo.Clone();

                SettingWindow settingWnd = new SettingWindow(QueriedInfo.ChangeableInfo);

                if (settingWnd.ShowDialog() == true)
                {
                    // Read only after SettingWindow has written the edits into ChangeableInfo.
                    modifiedInfo = this.QueriedInfo.ModifiedDeviceInfo;

                    m_parentWindow.ErrorCode = ManagerWrapper.SetDeviceInfo(ref m_parentWindow.CurrentConnection, ref modifiedInfo);

                    if (m_parentWindow.ErrorCode == 0)
                    {
                        m_parentWindow.AddNewLogging(string.Format("Change settings of tester {0}", oldInfo.TesterIP));
                        EffectiveChanges();
                    }
                    else
                    {
                        // Puts the old values back so the display matches the device after a
                        // rejected change. Cancelling SettingWindow needs no rollback because it
                        // writes nothing.
                        oldInfo.CopyTo(QueriedInfo.ChangeableInfo);
                        m_parentWindow.AddNewLogging(string.Format("Change settings of tester {0}, failed", oldInfo.TesterIP));
                    }
                }
            }

            e.Handled = true;
        }

        private void OperatingCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // The commands are enabled only while TesterIP is non-empty.
            e.CanExecute = QueriedDeviceInfo.ChangeableInfo.TesterIP != string.Empty;
        }

        private void UpgradeExcute(object target, ExecutedRoutedEventArgs e)
        {
            UpgradeMessageWindow upgradeMsgWnd = new UpgradeMessageWindow();

            if (upgradeMsgWnd.ShowDialog() == true)
            {
                UpgradeWindow upgradeWnd = new UpgradeWindow(m_parentWindow, QueriedInfo);
                if (upgradeWnd.ShowDialog() == true)
                {
                    // Reboot only when the dialog returned true and the upgrade asked for it.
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
            RestoreMessageWindow restoreMessageWindow = new RestoreMessageWindow(m_parentWindow, QueriedInfo);

            if (restoreMessageWindow.ShowDialog() == true)
            {
                // Reboot only when the restore dialog returned true and the device reported
                // success.
                if (restoreMessageWindow.NeedReboot == true)
                {
                    EffectiveChanges();
                }
            }

            e.Handled = true;
        }
    }
}
