/*
 * Shows a confirmation dialog for restoring one tester, with its IP and serial number. After the
 * user confirms, a BackgroundWorker calls the native Restore on MainWindow's current connection.
 * It then polls the upgrade state once a second and reports progress to the bar. Results go to the
 * parent's log and NeedReboot. The dialog closes with DialogResult true when the worker finishes.
 * Closing is refused while the worker runs, so a restore cannot be abandoned halfway.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.ComponentModel;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for RestoreMessageWindow.xaml
    /// </summary>
    public partial class RestoreMessageWindow : Window
    {
        private QueryingDeviceInfo m_testerInfo = null;

        private MainWindow m_parentWindow = null;

        private BackgroundWorker m_backWorker = null;

        /// <summary>
        /// This is set only when the state poll ends in UPGRADE_STATE_SUCCESS. Callers read it
        /// through NeedReboot after the dialog returns.
        /// </summary>
        private bool m_needReboot = false;
        public bool NeedReboot { get { return m_needReboot; } }

        public RestoreMessageWindow(MainWindow mainWindow, QueryingDeviceInfo testerInfo)
        {
            InitializeComponent();

            m_parentWindow = mainWindow;
            m_testerInfo = testerInfo;

            Loaded += RestoreMessageWindow_Loaded;
            Closing += RestoreMessageWindow_Closing;
        }

        void RestoreMessageWindow_Closing(object sender, CancelEventArgs e)
        {
            // m_backWorker exists only after Loaded has run InitBackworker.
            if (m_backWorker.IsBusy)
            {
                e.Cancel = true;
            }
        }

        void RestoreMessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The worker has to exist before the OK button can start it and before Closing checks
            // IsBusy.
            InitBackworker();

            if (m_testerInfo != null)
            {
                txtIP.Text = m_testerInfo.ChangeableInfo.TesterIP;
                txtSN.Text = m_testerInfo.TesterSN;
            }
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(string.Format("Make sure to restore the tester({0})? ", m_testerInfo.ChangeableInfo.TesterIP),
                            "System", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // Both buttons stay disabled from here on. Because Closing is also cancelled while
            // busy, the dialog can only end through RunWorkerCompleted.
            btnCancel.IsEnabled = false;
            btnOK.IsEnabled = false;

            proBarUpgrade.Visibility = Visibility.Visible;
            m_backWorker.RunWorkerAsync();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void InitBackworker()
        {
            m_backWorker = new BackgroundWorker();

            m_backWorker.WorkerReportsProgress = true;

            m_backWorker.DoWork += new DoWorkEventHandler(m_backWorker_DoWork);
            m_backWorker.ProgressChanged += m_backWorker_ProgressChanged;
            m_backWorker.RunWorkerCompleted += m_backWorker_RunWorkerCompleted;
        }

        void m_backWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs on the UI thread whether the restore worked or not. Success is reported
            // through NeedReboot, not through DialogResult.
            this.DialogResult = true;
        }

        void m_backWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The value is the poll count from DoWork (1 to 299), not a computed percentage.
            proBarUpgrade.Value = e.ProgressPercentage;
        }

        void m_backWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            // This runs on the worker thread and writes ErrorCode and CurrentConnection, which
            // live on MainWindow. A result of 0 means the native call succeeded.
            m_parentWindow.ErrorCode = ManagerWrapper.Restore(ref m_parentWindow.CurrentConnection);

            if (m_parentWindow.ErrorCode == 0)
            {
                // The state starts as RUNNING, so if no poll changes it, the check below counts
                // the restore as failed.
                WT_UPGRADE_STATE UpgradeState = WT_UPGRADE_STATE.UPGRADE_STATE_RUNNING;
                // The loop makes at most 299 polls, one second apart. For example, if poll 7
                // returns SUCCESS, the loop breaks after progress 1 to 6 has been reported. A
                // state still RUNNING after poll 299 ends the loop as a failure.
                for (int index = 1; index < 300; index++)
                {
                    m_parentWindow.ErrorCode = ManagerWrapper.QueryUpgradeStataus(ref m_parentWindow.CurrentConnection, ref UpgradeState);
                    if (m_parentWindow.ErrorCode != 0 || UpgradeState != WT_UPGRADE_STATE.UPGRADE_STATE_RUNNING)
                    {
                        break;
                    }

                    worker.ReportProgress(index);
                    Thread.Sleep(1000);
                }

                // Success depends only on the last state read. A timeout, or any state other than
                // SUCCESS, logs a failure.
                if (UpgradeState == WT_UPGRADE_STATE.UPGRADE_STATE_SUCCESS)
                {
                    m_parentWindow.AddNewLogging(string.Format("Restore compents of tester {0}", m_testerInfo.ChangeableInfo.TesterIP));
                    m_needReboot = true;
                }
                else
                {
                    m_parentWindow.AddNewLogging(string.Format("Restore compents of tester {0}, failed", m_testerInfo.ChangeableInfo.TesterIP));
                }
            }
            else
            {
                m_parentWindow.AddNewLogging(string.Format("Restore compents of tester {0}, failed", m_testerInfo.ChangeableInfo.TesterIP));
            }
        }
    }
}
