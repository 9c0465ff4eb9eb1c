/*
 * Shows and edits the logging switches and the maximum log file size held in
 * LogProcess.LoggingParameters, as a panel of an accept dialog. OnLoaded copies the shared
 * parameters into the check boxes and size box, then hooks the size box so an edit marks the
 * dialog as changed. Accept writes the controls back only when a change was marked. Apply backs up
 * the current parameters and then writes. Cancel copies the backup into the shared object and
 * shows it again.
 */
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// LoggingSetting.xaml 的交互逻辑: which logs are written and how large a log file grows
    /// </summary>
    public partial class LoggingSetting : BaseMenuControl
    {
        /// <summary>
        /// Filled by BackupConfiguration and copied back by Cancel; before any backup it holds
        /// whatever a new LoggingParameter holds.
        /// </summary>
        LoggingParameter m_backupParameters = new LoggingParameter();

        public LoggingSetting()
        {
            InitializeComponent();
            m_title = Resource1.LoggingSettingText;
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The values are shown before the handler is attached, so showing them does not mark
            // the page as changed. The parameters are read from LogProcess each time, since a
            // loaded setting file replaces them.
            ShowSetting();
            txtMaxSize.TextChanged += new TextChangedEventHandler(LoggingSetting_Changed);
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Delegates compare by target and method, so removing a new instance detaches the
            // handler added in OnLoaded; without this a second load would attach it twice.
            txtMaxSize.TextChanged -= new TextChangedEventHandler(LoggingSetting_Changed);
        }

        private void LoggingSetting_Changed(object sender, RoutedEventArgs e)
        {
            // With no dialog set, the edit is not recorded anywhere.
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        public override bool Accept()
        {
            // m_acceptCtrl is read without a null check here, so Accept expects the panel to be
            // attached to a dialog.
            if (m_acceptCtrl.IsChildChanged)
            {
                ActSetting();
            }
            return true;
        }

        public override bool Apply()
        {
            // The backup comes before the write, so a later Cancel returns to the values in force
            // before this Apply.
            BackupConfiguration();
            ActSetting();
            return true;
        }

        public override void Cancel()
        {
            // CopyFrom writes into the object LogProcess holds rather than replacing it, so every
            // holder of that object sees the restored values.
            LogProcess.LoggingParameters.CopyFrom(m_backupParameters);
            ShowSetting();
        }

        public override void BackupConfiguration()
        {
            m_backupParameters.CopyFrom(LogProcess.LoggingParameters);
        }

        private void ShowSetting()
        {
            LoggingParameter parameters = LogProcess.LoggingParameters;
            chkBoxException.IsChecked = parameters.ExceptionLogEnable;
            chkBoxError.IsChecked = parameters.ErrorLogEnable;
            chkBoxWarning.IsChecked = parameters.WarningLogEnable;
            chkBoxTip.IsChecked = parameters.TipLogEnable;
            chkBoxRecord.IsChecked = parameters.RecordLogEnable;
            txtMaxSize.Value = parameters.MaxLoggingFileSize;
        }

        private void ActSetting()
        {
            LoggingParameter parameters = LogProcess.LoggingParameters;
            // IsChecked is a nullable bool; comparing with true turns both unchecked and
            // indeterminate into false.
            parameters.ExceptionLogEnable = chkBoxException.IsChecked == true;
            parameters.ErrorLogEnable = chkBoxError.IsChecked == true;
            parameters.WarningLogEnable = chkBoxWarning.IsChecked == true;
            parameters.TipLogEnable = chkBoxTip.IsChecked == true;
            parameters.RecordLogEnable = chkBoxRecord.IsChecked == true;
            // The cast to int drops any fractional part of the box's value.
            parameters.MaxLoggingFileSize = (int)txtMaxSize.Value;
        }
    }
}
