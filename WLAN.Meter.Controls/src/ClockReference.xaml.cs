/*
 * Edits the clock reference settings kept in the software run setting through a check box for auto
 * mode and internal/external radio buttons. OnLoaded shows the stored values and subscribes
 * handlers that flag the accept control as changed; OnUnloaded removes them. Apply first copies
 * the stored values to a backup and then writes the controls back, Accept writes only when
 * flagged, and Cancel restores the backup into both the settings and the controls.
 */
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// ClockReference.xaml 的交互逻辑
    /// </summary>
    public partial class ClockReference : BaseDeviceMenuControl
    {
        ClockReferenceParameters m_parameters;
        /// <summary>
        /// Holds the values Cancel restores; only Auto and ExternalClock are copied in and out, and
        /// InternalClock is never written by this page.
        /// </summary>
        ClockReferenceParameters m_backupParameters = new ClockReferenceParameters();
        internal ClockReference()
        {
            InitializeComponent();

            m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.ClockReference;
            m_title = Resource1.ClockReferenceText;
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            chkBoxMode.IsChecked = m_parameters.Auto;
            radbtn_Internal.IsChecked = m_parameters.InternalClock;
            radbtn_External.IsChecked = m_parameters.ExternalClock;

            // Enabled-state changes of the internal button also mark the page as changed, besides
            // either button being checked.
            radbtn_Internal.IsEnabledChanged += new DependencyPropertyChangedEventHandler(AutoChanged);
            radbtn_Internal.Checked += new RoutedEventHandler(InternalClock_CheckedChanged);
            radbtn_External.Checked += new RoutedEventHandler(InternalClock_CheckedChanged);
        }

        private void InternalClock_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        private void AutoChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Removal works with new delegate instances because delegates for the same method and
            // target compare equal.
            radbtn_Internal.IsEnabledChanged -= new DependencyPropertyChangedEventHandler(AutoChanged);
            radbtn_Internal.Checked -=new RoutedEventHandler(InternalClock_CheckedChanged);
            radbtn_External.Checked -=new RoutedEventHandler(InternalClock_CheckedChanged);
        }

        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            base.SwitchTesterEvent(oldOne, newOne);
        }

        public override bool Accept()
        {
            // m_acceptCtrl is dereferenced without a null check, so Accept requires an attached
            // accept control.
            if (m_acceptCtrl.IsChildChanged)
            {
                ActSetting();
            }
            return true;
        }

        public override bool Apply()
        {
            // Backing up before writing lets a later Cancel return to the values in force before
            // this Apply.
            BackupConfiguration();
            ActSetting();
            return true;
        }

        public override void Cancel()
        {
            m_parameters.Auto = m_backupParameters.Auto;
            m_parameters.ExternalClock = m_backupParameters.ExternalClock;

            chkBoxMode.IsChecked = m_parameters.Auto;
            radbtn_Internal.IsChecked = m_parameters.InternalClock;
            radbtn_External.IsChecked = m_parameters.ExternalClock;
        }

        public override void BackupConfiguration()
        {
            m_backupParameters.Auto = m_parameters.Auto;
            m_backupParameters.ExternalClock = m_parameters.ExternalClock;
        }

        private void ActSetting()
        {
            // An unchecked or indeterminate (null) box counts as false.
            m_parameters.Auto = chkBoxMode.IsChecked.HasValue && chkBoxMode.IsChecked.Value;
            m_parameters.ExternalClock = radbtn_External.IsChecked.HasValue && radbtn_External.IsChecked.Value;
        }
    }
}
