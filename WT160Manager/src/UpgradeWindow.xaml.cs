/*
 * Dialog that sends a component file (.upg) and/or a license file (.lic) to a tester. OK checks
 * the chosen files, records which items to apply, locks the controls and starts a
 * BackgroundWorker; DoWork runs the component step and then the license step, each calling
 * ManagerWrapper over the parent MainWindow's CurrentConnection, storing the status in its
 * ErrorCode and logging through AddNewLogging. When the worker ends the dialog closes with
 * DialogResult true, and NeedReboot tells the caller whether any step succeeded. Closing is
 * refused while the worker runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.ComponentModel;
using System.Threading;
using Microsoft.Win32;

namespace WT160Manager
{
    /// <summary>
    /// UpgradeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradeWindow : Window
    {
        /// <summary>
        /// Outcome handed from the steps to the completion handler through DoWorkEventArgs.Result;
        /// a failing step leaves Result as it was.
        /// </summary>
        enum CompleteType
        {
            Neither,
            CompentOnly,
            LicenseOnly,
            Both,
        };

        /// <summary>
        /// Set by btnOK_Click before the worker starts and read on the worker thread by DoWork to
        /// choose the steps.
        /// </summary>
        private UpgradeItemType m_upgradeItme;

        private QueryingDeviceInfo m_testerInfo;

        /// <summary>
        /// Owner window whose CurrentConnection and ErrorCode the steps use and overwrite, so
        /// ErrorCode afterwards holds the status of the last wrapper call made.
        /// </summary>
        private MainWindow m_parentWindow;

        private BackgroundWorker m_backWorker;

        /// <summary>
        /// Set only by the worker's completion handler, so it is meaningful once the dialog has
        /// returned.
        /// </summary>
        private bool m_needReboot = false;
        //true stand for reboot is needed before restore tester to normal work mode

        public bool NeedReboot
        {
            get { return m_needReboot; }
        }

        public UpgradeWindow(MainWindow mainWindow, QueryingDeviceInfo testerInfo)
        {
            InitializeComponent();

            m_parentWindow = mainWindow;
            m_testerInfo = testerInfo;

            // The worker is built in Loaded rather than here, and the IP and serial boxes are
            // filled there too.
            this.Loaded += new RoutedEventHandler(UpgradeWindow_Loaded);
            this.Closing+=new System.ComponentModel.CancelEventHandler(UpgradeWindow_Closing);
        }

        void UpgradeWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the dialog open until the worker finishes; the completion
            // handler then closes it by setting DialogResult.
            if(m_backWorker.IsBusy)
            {
                e.Cancel = true;
            }
        }

        void UpgradeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            InitBackworker();

            if(m_testerInfo!=null)
            {
                txtIP.Text = m_testerInfo.ChangeableInfo.TesterIP;
                txtSN.Text = m_testerInfo.TesterSN;
            }
        }

        /// <summary>
        /// Component checked needs a component path, plus a license path if license is also
        /// checked; license alone needs a license path; neither checked gives Neither. A missing
        /// path shows a message and returns before anything is locked or started.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (cbox_Component.IsChecked == true)
            {
                if (this.txtComponent.Text == string.Empty)
                {
                    MessageBox.Show("Please browse an upgrading file first!");
                    return;
                }

                // Copied into a field because the worker thread reads the field, not the text box.
                m_componentPath = this.txtComponent.Text;

                if (cbox_License.IsChecked != true)
                {
                    m_upgradeItme = UpgradeItemType.Component;
                }
                else
                {
                    if (this.txtLicense.Text == string.Empty)
                    {
                        MessageBox.Show("Please browse a license file first!");
                        return;
                    }

                    m_licensePath = this.txtLicense.Text;
                    
                    m_upgradeItme = UpgradeItemType.Both;
                }
            }
            else
            {
                if (cbox_License.IsChecked != true)
                {
                    // Neither still starts the worker; DoWork does nothing and the dialog closes
                    // with DialogResult true and NeedReboot false.
                    m_upgradeItme = UpgradeItemType.Neither;
                }
                else
                {
                    if (this.txtLicense.Text == string.Empty)
                    {
                        MessageBox.Show("Please browse a license file first!");
                        return;
                    }

                    m_licensePath = this.txtLicense.Text;

                    m_upgradeItme = UpgradeItemType.License;
                }
            }

            // Locked before starting so the choices cannot change while the worker reads the
            // fields; each step later re-enables only its own checkbox and browse button.
            btnOK.IsEnabled = false;
            this.btnCancel.IsEnabled = false;
            cbox_Component.IsEnabled = false;
            cbox_License.IsEnabled = false;

            proBarUpgrade.Visibility = Visibility.Visible;

            m_backWorker.RunWorkerAsync();

           
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it was opened with ShowDialog; this
            // button stays disabled during an upgrade.
            this.DialogResult = false;
        }

        private string m_componentPath = string.Empty;
        private string m_componentFileName = string.Empty;
        /// <summary>
        /// Keeps the full path in the text box for reading and the bare name in m_componentFileName
        /// for log and error messages.
        /// </summary>
        private void BtnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = "Browse upgrading file";
            openFileDialog.DefaultExt = ".upg";
            openFileDialog.Filter = "UPG File (.upg)|*.upg";
            openFileDialog.InitialDirectory = Environment.CurrentDirectory;

            bool? result = openFileDialog.ShowDialog();

            // ShowDialog gives false or null when the user cancels, leaving any earlier choice in
            // place.
            if (result != null && result == true)
            {
                this.txtComponent.Text = openFileDialog.FileName;
                m_componentFileName = openFileDialog.SafeFileName;
            }
        }

        private void InitBackworker()
        {
            m_backWorker = new BackgroundWorker();
            // Without this flag ReportProgress throws InvalidOperationException.
            m_backWorker.WorkerReportsProgress = true;
            m_backWorker.DoWork += new DoWorkEventHandler(m_backWorker_DoWork);
            m_backWorker.ProgressChanged += new ProgressChangedEventHandler(m_backWorker_ProgressChanged);
            m_backWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_backWorker_RunWorkerCompleted);
        }

        void m_backWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                // Any CompleteType means at least one step succeeded, whether component, license
                // or both; steps that fail leave Result null, so NeedReboot stays false.
                if (e.Result != null && e.Result is CompleteType)
                {
                    m_needReboot = true;
                }
            }

            // Closes with true whether or not a step succeeded; the caller reads NeedReboot and
            // the log for the outcome.
            this.DialogResult = true;
        }

        void m_backWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Runs on the UI thread, so the bar can be set directly.
            proBarUpgrade.Value = e.ProgressPercentage;
        }

        void m_backWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Both runs the component step first so the license step can see its result and turn
            // it into Both; a failed component step does not stop the license step.
            switch (m_upgradeItme)
            {
                case UpgradeItemType.Component:
                    UpgradeComponent(worker, e);
                    break;
                case UpgradeItemType.License:
                    UpgradeLicense(worker, e);
                    break;
                case UpgradeItemType.Both:
                    UpgradeComponent(worker, e);
                    UpgradeLicense(worker, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on the worker thread, so control changes go through Dispatcher.Invoke, which waits
        /// until the UI thread applies them. Order: read the file, send it with SendUpgradeInfo,
        /// start it with DoUpgrade, then poll QueryUpgradeStataus until the state leaves RUNNING.
        /// </summary>
        private void UpgradeComponent(BackgroundWorker worker, DoWorkEventArgs e)
        {
            //to refrain not to be clicked, set disable member
           
            this.Dispatcher.Invoke(new Action(() => {
                cbox_Component.IsEnabled = false;
                this.btnChooseComponent.IsEnabled = false;
            }));

            if (File.Exists(m_componentPath))
            {
                try
                {
                    // The whole file is loaded and sent in one call with its length; exceptions
                    // from reading or from the wrapper calls reach the catch below, which shows a
                    // message box.
                    byte[] upgrade_data = File.ReadAllBytes(m_componentPath);

                    worker.ReportProgress(1);
                    //send upgrade information
                    m_parentWindow.ErrorCode = ManagerWrapper.SendUpgradeInfo(ref m_parentWindow.CurrentConnection, upgrade_data, upgrade_data.Length);
                    

                    // Zero means success at each stage; any other value skips the remaining stages
                    // and logs a failure.
                    if (m_parentWindow.ErrorCode == 0)
                    {
                        worker.ReportProgress(2);
                        //send upgrading command
                        m_parentWindow.ErrorCode = ManagerWrapper.DoUpgrade(ref m_parentWindow.CurrentConnection);

                        if (m_parentWindow.ErrorCode == 0)
                        {
                            // Starts as RUNNING so that a loop ending with no other state counts
                            // as failure below.
                            WT_UPGRADE_STATE state = WT_UPGRADE_STATE.UPGRADE_STATE_RUNNING;
                            worker.ReportProgress(3);
                            // At most 300 queries one second apart, about five minutes, with
                            // reported progress going from 4 up to at most 303; the loop stops
                            // early on a nonzero ErrorCode or any state other than RUNNING.
                            for (int i = 0; i < 300; i++)
                            {
                                m_parentWindow.ErrorCode = ManagerWrapper.QueryUpgradeStataus(ref m_parentWindow.CurrentConnection, ref state);
                                if (m_parentWindow.ErrorCode != 0 || state != WT_UPGRADE_STATE.UPGRADE_STATE_RUNNING)
                                {
                                    break;
                                }
                                worker.ReportProgress(4 + i);
                                Thread.Sleep(1000);
                            }

                            // Only SUCCESS counts; an error, any other final state, or the time
                            // limit expiring while still RUNNING all log a failure.
                            if (state == WT_UPGRADE_STATE.UPGRADE_STATE_SUCCESS)
                            {
                                m_parentWindow.AddNewLogging(string.Format("Upgrade component of tester {0}, upgrading file is {1}", m_testerInfo.ChangeableInfo.TesterIP, this.m_componentFileName));
                                worker.ReportProgress(298);
                                Thread.Sleep(100);

                                // Read later by the license step and by the completion handler.
                                e.Result = CompleteType.CompentOnly;
                            }
                            else
                            {
                                m_parentWindow.AddNewLogging(string.Format("Upgrade component of tester {0}, failed", m_testerInfo.ChangeableInfo.TesterIP));
                            }
                        }
                        else
                        {
                            m_parentWindow.AddNewLogging(string.Format("Upgrade component of tester {0}, failed", m_testerInfo.ChangeableInfo.TesterIP));
                        }
                    }
                    else
                    {
                        m_parentWindow.AddNewLogging(string.Format("Sending upgrading file {0}, failed", this.m_componentFileName));
                    }
                }
                catch (Exception ex)
                {
                     MessageBox.Show(string.Format("Exception while upgrading component with file {0}, detail information: {1}", this.m_componentFileName, ex.Message));
                }
            }
            else
            {
                // A missing file is only logged, and e.Result stays unset.
                m_parentWindow.AddNewLogging(string.Format("{0} is Not exsist", m_componentPath));
            }

            //refrain not to be clicked

            this.Dispatcher.Invoke(new Action(() =>
            {
                // Re-enabled on success and failure alike.
                cbox_Component.IsEnabled = true;
                this.btnChooseComponent.IsEnabled = true;
            }));

            
        }

        /// <summary>
        /// Same pattern as UpgradeComponent for the license, with a single SendLicense call and no
        /// status polling.
        /// </summary>
        private void UpgradeLicense(BackgroundWorker worker, DoWorkEventArgs e)
        {
            //to refrain not to be clicked, set disable member

            this.Dispatcher.Invoke(new Action(() =>
            {
                cbox_License.IsEnabled = false;
                this.btnChooseLicense.IsEnabled = false;
            }));

            if (File.Exists(m_licensePath))
            {
                try
                {
                    byte[] upgrade_data = File.ReadAllBytes(m_licensePath);

                    // Progress moves to 299 and then 300, after the component step's final 298.
                    worker.ReportProgress(299);
                    m_parentWindow.ErrorCode = ManagerWrapper.SendLicense(ref m_parentWindow.CurrentConnection, upgrade_data, upgrade_data.Length);

                    if (m_parentWindow.ErrorCode == 0)
                    {
                        
                        worker.ReportProgress(300);
                            m_parentWindow.AddNewLogging(string.Format("Upgrade license of tester {0}, license file is {1}", m_testerInfo.ChangeableInfo.TesterIP, this.m_licenseFileName));

                            // A CompleteType already in Result can only come from a successful
                            // component step in this same run, so both items succeeded.
                            if (e.Result != null && e.Result is CompleteType)
                            {
                                e.Result = CompleteType.Both;
                            }
                            else
                            {
                                e.Result = CompleteType.LicenseOnly;
                            }
                       
                    }
                    else
                    {
                        m_parentWindow.AddNewLogging(string.Format("Upgrade license of tester {0}, failed", m_testerInfo.ChangeableInfo.TesterIP));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Exception while upgrading license with file {0}, detail information: {1}", this.m_licenseFileName, ex.Message));
                }
            }
            else
            {
                m_parentWindow.AddNewLogging(string.Format("{0} is Not exsist", m_licensePath));
            }

            this.Dispatcher.Invoke(new Action(() =>
            {
                cbox_License.IsEnabled = true;
                this.btnChooseLicense.IsEnabled = true;
            }));
        }

        private string m_licensePath = string.Empty;
        private string m_licenseFileName = string.Empty;
        /// <summary>
        /// Same as the component browse button, for .lic files; the bare name feeds the license log
        /// and error messages.
        /// </summary>
        private void btnLicense_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = "Browse license file";
            openFileDialog.DefaultExt = ".lic";
            openFileDialog.Filter = "License File (.lic)|*.lic";
            openFileDialog.InitialDirectory = Environment.CurrentDirectory;

            bool? result = openFileDialog.ShowDialog();

            if (result != null && result == true)
            {
                this.txtLicense.Text = openFileDialog.FileName;
                this.m_licenseFileName = openFileDialog.SafeFileName;
            }
        }
    }
}
