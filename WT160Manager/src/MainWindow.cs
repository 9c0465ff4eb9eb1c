using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static so that ScanProcessWindow reads and edits this same instance through
        /// ScanParemeter. GetSetting swaps in the loaded instance when a saved file exists.
        /// </summary>
        static private ScanParameters m_scanningParameter = new ScanParameters();
        /// <summary>
        /// Holds the result of the last ManagerWrapper call. Every check below treats 0 as success.
        /// </summary>
        public int ErrorCode;

        public MainWindow()
        {
            InitializeComponent();
            InitBackworker();
            lstViewDevices.ItemsSource = m_scannedList;
            deviceInfoCtrl.ParentWindow = this;

            // Runs after InitializeComponent because it writes txtScanRange.
            GetSetting();
        }

        /// <summary>
        /// Used to show in the network scanning window
        /// </summary>
        public static ScanParameters ScanParemeter
        {
            get { return MainWindow.m_scanningParameter; }
        }

        /// <summary>
        /// Handle double click to query the tester information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Null when no row is selected. The handler is attached to each ListViewItem through
            // DeviceItemStyle.
            ScanedDeviceInfo HoveredInfo = lstViewDevices.SelectedItem as ScanedDeviceInfo;
            if (HoveredInfo != null)
            {
                //query
                ManagerWrapper.Disconnect(ref CurrentConnection);
                // Connect fills CurrentConnection by ref. The Disconnect before it means only one
                // tester is connected at a time.
                ErrorCode = ManagerWrapper.Connect(ref CurrentConnection, HoveredInfo.ScanningIP);
                if (ErrorCode == 0)
                {
                    stDeviceInfo DeviceInfo = new stDeviceInfo();
                    // DeviceInfo is filled by ref and read only when ErrorCode is 0.
                    ErrorCode = ManagerWrapper.GetDeviceInfo(ref CurrentConnection, ref DeviceInfo);
                    if (ErrorCode == 0)
                    {
                        //set the information to device info ctrl
                        deviceInfoCtrl.QueriedInfo.ConvertFromStructure(DeviceInfo);
                    }
                    else
                    {
                        //clear device info ctrl          
                        AddNewLogging(String.Format("Get information for tester {0} failed", HoveredInfo.ScanningIP));
                        // Clearing here keeps the panel from showing a previous tester's data
                        // under a failed query.
                        deviceInfoCtrl.QueriedInfo.ClearInfo();
                    }
                }
                else
                {
                    //clear device info ctrl
                    deviceInfoCtrl.QueriedInfo.ClearInfo();
                    AddNewLogging(String.Format("Connect to tester {0} failed", HoveredInfo.ScanningIP));
                }
            }
        }

        /// <summary>
        /// This action is asynchronous
        /// used when click 'Scan' or 'Stop Scan' button. If the background worker is busy, then abort the scanning operation
        /// otherwise start to scan.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Scan_Click(object sender, RoutedEventArgs e)
        {
            // The same button starts and stops a scan. While busy, a click only requests
            // cancellation. The range loop checks it between addresses, the broadcast path never
            // checks it, and the button text is restored in RunWorkerCompleted.
            if (m_backWorker.IsBusy)
            {
                m_backWorker.CancelAsync();
                AddNewLogging("Net scanning is aborted");
                return;
            }

            //clear the control
            btn_Scan.Content ="Stop scan";
            // Reset the list, the panel and the connection before the worker starts. Clear and
            // Setting stay disabled until completion, so neither the list nor ScanParemeter
            // changes while the worker reads them.
            m_scannedList.Clear();
            deviceInfoCtrl.QueriedInfo.ClearInfo();
            ManagerWrapper.Disconnect(ref CurrentConnection);
            btn_ScanClear.IsEnabled = false;
            btn_ScanSetting.IsEnabled = false;

            //update counts for progress bar
            if (!ScanParemeter.IsBroadcastingScan)
            {
                // During a range scan the bar counts addresses, 0 to ScanCount, not percent. A
                // broadcast scan has no per-address progress.
                proBarScan.Value = 0;
                proBarScan.Maximum = ScanParemeter.ScanCount;
            }

            // RunWorkerAsync throws while busy. The IsBusy check above rules that out.
            m_backWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Setting the net scanning range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ScanSetting_Click(object sender, RoutedEventArgs e)
        {
            ScanProcessWindow processWindow = new ScanProcessWindow();
            if(true == processWindow.ShowDialog())
            {
                // Only OK refreshes the text. The dialog has already written into the shared
                // ScanParemeter.
                txtScanRange.Text = ScanParemeter.ToString();
            }
        }

        /// <summary>
        /// Clear the stored data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_ScanClear_Click(object sender, RoutedEventArgs e)
        {
            m_scannedList.Clear();
            deviceInfoCtrl.QueriedInfo.ClearInfo();
            ManagerWrapper.Disconnect(ref CurrentConnection);
        }

        /// <summary>
        /// connection between IManager connection and connection object to be shown in UI
        /// </summary>
        public stCnn CurrentConnection = new stCnn();
        
        /// <summary>
        /// The biblock worker used to scan the tester asynchronously in order to do good to UI
        /// </summary>
        private BackgroundWorker m_backWorker;

        ///The collection stores the data and shown in the list
        private ObservableCollection<ScanedDeviceInfo> m_scannedList = new ObservableCollection<ScanedDeviceInfo>();

        /// <summary>
        /// Initialize the back worker and register the events needed
        /// </summary>
        private void InitBackworker()
        {
            m_backWorker = new BackgroundWorker();
            // Needed for ReportProgress, which throws InvalidOperationException otherwise.
            m_backWorker.WorkerReportsProgress = true;
            // Needed for CancelAsync, which throws InvalidOperationException otherwise.
            m_backWorker.WorkerSupportsCancellation = true;
            m_backWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_backWorker_DoWork);
            m_backWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(m_backWorker_ProgressChanged);
            m_backWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(m_backWorker_RunWorkerCompleted);
        }
        
        /// <summary>
        /// This method is called when back worker completes to update UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_backWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {        
            //update the control
            this.Dispatcher.Invoke(new Action(() =>
                {
                    btn_Scan.Content = "Scan";
                    btn_ScanClear.IsEnabled = true;
                    btn_ScanSetting.IsEnabled = true;
                    proBarScan.Value = 0;
                    txtCurrentIP.Text = string.Empty;
                }));
            // Only the broadcast path puts rows in e.Result. The range path returns null, and its
            // rows were already added in ProgressChanged.
            if (!e.Cancelled)
            {
                ScanningResult scanResult = e.Result as ScanningResult;
                if (scanResult != null && scanResult.Valid)
                {
                    // A broadcast reply holds one tester per CRLF line. Empty lines are dropped.
                    string[] lines = scanResult.ResultString.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0, count = lines.Length; i < count; i++ )
                    {
                        // Fields are matched by position, not by their key letter. Extra fields
                        // are ignored. Each value is the text between the first and second colon,
                        // so "V:V1.1" gives "V1.1". A field with no colon throws, and the line is
                        // skipped.
                        string[] singleResults = lines[i].Split(new Char[]{';'});
                        if (singleResults.Length >= 5)
                        {
                            try
                            {
                               //format: T:Type;N:Name;I:IP;S:Serial number;V:V1.1
                                ScanedDeviceInfo deviceInfo = new ScanedDeviceInfo();
                                deviceInfo.TesterType = singleResults[0].Split(new Char[] { ':' })[1];
                                deviceInfo.TesterName = singleResults[1].Split(new Char[] { ':' })[1];
                                deviceInfo.TesterIP = singleResults[2].Split(new Char[] { ':' })[1];
                                deviceInfo.TesterSN = singleResults[3].Split(new Char[] { ':' })[1];
                                deviceInfo.TesterVersion = singleResults[4].Split(new Char[] { ':' })[1];

                                //scanning IP is same as ip address
                                deviceInfo.ScanningIP = singleResults[2].Split(new Char[] { ':' })[1];
                                m_scannedList.Add(deviceInfo);
                            }
                            catch
                            {
                                // A malformed line is dropped and the remaining lines are still
                                // parsed.
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is called for progress reporting. 
        /// if count 0, report current scanning ip
        /// else report information for current tested tester
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_backWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // The value here is an address index, not a percentage. Maximum was set to ScanCount,
            // so the last address fills the bar.
            proBarScan.Value = e.ProgressPercentage;
            ScanningResult scanResult = e.UserState as ScanningResult;
            // Failed queries report Valid=false and only move the bar. The first report for each
            // address has an empty ResultString, so the text updates and then the field-count
            // check returns.
            if (scanResult != null && scanResult.Valid)
            {
                txtCurrentIP.Text = String.Format("Scanning IP Address: {0}", scanResult.ScanningIP);

                //format: T:Type;N:Name;I:IP;S:Serial number;V:V1.1
                string[] singleResults = scanResult.ResultString.Split(new Char[] { ';' });
                if (singleResults.Length < 5)
                {
                    return;
                }
                try
                {
                    ScanedDeviceInfo deviceInfo = new ScanedDeviceInfo();
                    deviceInfo.TesterType = singleResults[0].Split(new Char[] { ':' })[1];
                    deviceInfo.TesterName = singleResults[1].Split(new Char[] { ':' })[1];
                    deviceInfo.TesterIP = singleResults[2].Split(new Char[] { ':' })[1];
                    deviceInfo.TesterSN = singleResults[3].Split(new Char[] { ':' })[1];
                    deviceInfo.TesterVersion = singleResults[4].Split(new Char[] { ':' })[1];
                    // The address actually queried, not the I: field of the reply.
                    deviceInfo.ScanningIP = scanResult.ScanningIP;
                    m_scannedList.Add(deviceInfo);
                }
                catch
                {
                    // A malformed reply is dropped. The scan itself continues.
                    return;
                }
            }
        }

        /// <summary>
        /// This method is actually a thread to do scanning opreation
        /// Depending on the 'ScanningParameter', it can be scanning or directed scanning
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_backWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            //if any connection, then disconnect
            ManagerWrapper.Disconnect(ref CurrentConnection);

            // DoWork runs off the UI thread. AddNewLogging marshals to the dispatcher, and
            // ScanParemeter is only read here.
            if (ScanParemeter.IsBroadcastingScan)
            {
                AddNewLogging("Start broadcasting scanning");

                StringBuilder sb = new StringBuilder(300000);
                // 300000 is both the buffer capacity and the limit passed in. Zero or less means
                // nothing usable came back, and the result is marked invalid.
                int dataLength = ManagerWrapper.NetScan(sb, 300000);
                if (dataLength > 0)
                {
                    e.Result = new ScanningResult
                    {
                        Valid = true,
                        ResultString = sb.ToString(0, dataLength)
                    };
                }
                else
                {
                    e.Result = new ScanningResult
                    {
                        Valid = false
                    };
                }
            }
            else
            {
                AddNewLogging(String.Format("Start net scanning, {0}", ScanParemeter.ToString()));

                BackgroundWorker worker = sender as BackgroundWorker;
                string ip = ScanParemeter.StartIP;

                string baseIP = ip.Remove(ip.LastIndexOf('.') + 1);
                int count = ScanParemeter.ScanCount + 1;
                for (int i = 1; i < count; i++)
                {
                    // Cancellation is checked once per address, so a stop waits for the current
                    // DirectedQuery to return.
                    if (worker.CancellationPending)
                    {
                        break;
                    }
                    
                    //need to set proper capacity for directed scanning
                    StringBuilder sb = new StringBuilder(1024);

                    //update the control first
                    worker.ReportProgress((i - 1), new ScanningResult
                    {
                        Valid = true,
                        ResultString = String.Empty,
                        ScanningIP = ip
                    });

                    // 1024 is both the capacity and the limit given to DirectedQuery.
                    int length = ManagerWrapper.DirectedQuery(ip, sb, 1024);

                    //update the progress
                    if (length > 0)
                    {
                        worker.ReportProgress(i, new ScanningResult
                        {
                            Valid = true,
                            ResultString = sb.ToString(0, length),
                            ScanningIP = ip
                        });
                    }
                    else
                    {
                        worker.ReportProgress(i, new ScanningResult
                        {
                            Valid = false                            
                        });
                    }

                    //retrieve the next ip address
                    ip = baseIP + (ScanParemeter.StartIndex + i).ToString();
                }

                Thread.Sleep(100);
                // Range results have already been delivered through ReportProgress. Null makes
                // RunWorkerCompleted add nothing.
                e.Result = null;
            }
        }

        /// <summary>
        /// Callable from any thread. Invoke blocks the caller until the UI thread has added the
        /// entry.
        /// </summary>
        public void AddNewLogging(string loggingContent)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                loggingCtrl.AddNewLogging(loggingContent);
            }));
        }

        /// <summary>
        /// get save setting from previous configuration
        /// </summary>
        private void GetSetting()
        {
            //load scan parameters
            if (File.Exists(App.ScanningParameterPath))
            {
                FileStream stream = null;
                // A missing or unreadable file leaves the default parameters in place. Any
                // exception is swallowed, and the stream is closed on both paths.
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ScanParameters));
                    stream = new FileStream(App.ScanningParameterPath, FileMode.Open, FileAccess.Read);
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs are prohibited and no resolver is set, so the settings file cannot pull
                    // in external entities.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(stream, readerSettings);
                    MainWindow.m_scanningParameter = (ScanParameters)serializer.Deserialize(reader);
                    stream.Close();
                }
                catch
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
            }

            //used to show scanning parameter
            txtScanRange.Text = ScanParemeter.ToString();
        }
    }
}
