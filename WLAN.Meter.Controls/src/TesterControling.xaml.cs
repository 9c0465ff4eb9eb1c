/*
 * Provides a tester connection panel that shows IP, serial, version and connection state, and
 * offers a connect/disconnect button and a main-board layout selector. Button clicks start a
 * BackgroundWorker whose argument picks one connection operation; the device's state-change event
 * then redraws the status on the UI thread. Switching testers moves the event subscription from
 * the old device to the new one. On Loaded, the layout combo is kept in sync with MainBoard in
 * both directions, and the VSA status panel's visibility is bound to the board's display mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using System.Threading;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Logging;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;
using System.Globalization;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for TesterControling.xaml
    /// </summary>
    public partial class TesterControling : DeviceUserControlBase
    {
        /// <summary>
        /// Single worker shared by all connection operations; callers check IsBusy first because
        /// RunWorkerAsync throws when it is already running.
        /// </summary>
        private BackgroundWorker m_backWorker;
        /// <summary>
        /// Must be set before the control's Loaded event; if it is still null then, the layout
        /// combo gets no initial selection and no visibility binding is created.
        /// </summary>
        private DiagramMainBoard m_mainBoard = null;
        public DiagramMainBoard MainBoard { get { return m_mainBoard; } set { m_mainBoard = value; } }
        public TesterControling()
        {
            InitializeComponent();
            InitBackWorker();
            this.Loaded += TesterControling_Loaded;
        }

        void TesterControling_Loaded(object sender, RoutedEventArgs e)
        {
            InitMainBoardLayout();
            if (m_mainBoard != null)
            {
                // One-way binding: vsaStatus is visible only while the board's DisPlayMode is VSA,
                // otherwise collapsed.
                Binding displayBinding = new Binding("DisPlayMode");
                displayBinding.Source = this.m_mainBoard;
                displayBinding.Mode = BindingMode.OneWay;
                displayBinding.Converter = new MainBoardTypeToVisbleConverter();
                vsaStatus.SetBinding(StackPanel.VisibilityProperty, displayBinding);
            }
        }

        private void InitMainBoardLayout()
        {
            // Combo items come from the enum, and the selection is matched on the integer value of
            // the board's current VsaLayoutType.
            cboxMainBoardLayout.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(MainBoardControlLayout));
            if (m_mainBoard != null)
            {
                cboxMainBoardLayout.SelectedItem = (cboxMainBoardLayout.DataContext as List<ComboBoxItemFromEnum>).Find(item => item.Value == (int)(m_mainBoard.VsaLayoutType));
                // Board-side layout changes update the combo, and the combo's SelectionChanged
                // writes back to the board, so each direction follows the other.
                m_mainBoard.LayoutChanged += new MainBoardLayoutChangedEventHandler(m_mainBoard_LayoutChanged);
            }
        }

        void m_mainBoard_LayoutChanged(object sender, EventArgs e)
        {
            // Ignores layout events raised by any board other than the one this control is
            // attached to.
            if ((sender != null) && (sender == m_mainBoard))
            {
                cboxMainBoardLayout.SelectedItem = (cboxMainBoardLayout.DataContext as List<ComboBoxItemFromEnum>).Find(item => item.Value == (int)(m_mainBoard.VsaLayoutType));
            }
        }

        private void InitBackWorker()
        {
            m_backWorker = new BackgroundWorker();
            m_backWorker.WorkerSupportsCancellation = true;
            m_backWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
        }

        /// <summary>
        /// Runs on the worker thread, so the device's culture is copied onto it first; resource
        /// strings and number formatting then follow the device rather than the thread default.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool result = false;
            if (m_device.ThreadCultureInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = m_device.ThreadCultureInfo;
                Thread.CurrentThread.CurrentUICulture = m_device.ThreadCultureInfo;
            }
            switch ((ConnectionOperating)e.Argument)
            {
                case ConnectionOperating.Connect:
                    switch (m_device.ConnectTester())
                    {
                        // On timeout, force-connect is offered only if no cancel was requested and
                        // ConnectionValid returns text holding both ':' and ';'. The serial shown
                        // is the part after the first ':' within the text before the first ';':
                        // "SN:1234;x" gives "1234". The prompt blocks the worker until answered;
                        // any answer but Yes leaves result false.
                        case ConnectionableResult.TimeOut:
                            string forceConn = string.Empty;
                            if (!m_backWorker.CancellationPending
                                && m_device.ConnectionValid(ref forceConn)
                                && forceConn.Contains(':') && forceConn.Contains(';'))
                            {
                                string msg = Resource1.ShouldForceConnectFormatText;
                                string msgInfo = forceConn.Split(new char[] { ';' })[0];
                                string instSn = msgInfo.Split(new char[] { ':' })[1];
                                switch (MessageBox.Show(string.Format(msg, instSn), Resource1.MessageBoxTipText, MessageBoxButton.YesNo, MessageBoxImage.Question))
                                {
                                    case MessageBoxResult.Yes:
                                        result = (m_device.ForceConnectTester() == ConnectionableResult.Valid);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            LogProcess.WriteLogging(LoggingType.Tip, string.Format(Resource1.ConnectResultFormatText, m_device.TesterIPAddress, result ? Resource1.SucceedText : Resource1.FailedText));
                            break;
                        // Type and version mismatches are logged as errors, not tips, with the
                        // reason appended to the failed text.
                        case ConnectionableResult.TypeError:
                            LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.ConnectResultFormatText, m_device.TesterIPAddress, Resource1.FailedText + ", Type Error!"));
                            break;
                        case ConnectionableResult.VersionError:
                            LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.ConnectResultFormatText, m_device.TesterIPAddress, Resource1.FailedText + ", Version Error!"));
                            break;
                        case ConnectionableResult.Valid:
                            LogProcess.WriteLogging(LoggingType.Tip, string.Format(Resource1.ConnectResultFormatText, m_device.TesterIPAddress, Resource1.SucceedText));
                            break;
                        default:
                            break;
                    }
                    break;
                // Slave mode has no timeout or force-connect handling; success means
                // SlaveConnectTester returned Valid.
                case ConnectionOperating.SlaveConnect:
                    result = (m_device.SlaveConnectTester() == ConnectionableResult.Valid);
                    LogProcess.WriteLogging(LoggingType.Tip, string.Format(Resource1.ConnectResultFormatText, m_device.TesterIPAddress, result ? Resource1.SucceedText : Resource1.FailedText));
                    break;
                case ConnectionOperating.Disconnect:
                    m_device.DisconnectTester();
                    LogProcess.WriteLogging(LoggingType.Tip, string.Format(Resource1.DisconnectFormatText, m_device.TesterIPAddress));
                    break;
                // CancelConnect and unknown operations do no work and log nothing.
                case ConnectionOperating.CancelConnect:
                default:
                    break;
            }
        }

        private void btnConnection_Click(object sender, RoutedEventArgs e)
        {
            // The button's meaning follows the device state: disconnected starts a connect,
            // connected starts a disconnect, and while connecting a click does nothing.
            if (m_device.TesterConnectState == ConnectState.DisConnected)
            {
                if (m_backWorker.IsBusy)
                {
                    ReportHelper.ReportMessages(Resource1.BusyTipText); 
                    return;
                }
                string ip = txtIP.Text;
                // The typed IP is stored on the device before the worker starts, so the connect
                // attempt and its log line use it.
                m_device.TesterIPAddress = ip;
                if (m_device.RunMode == RunMode.Slave)
                {
                    m_backWorker.RunWorkerAsync(ConnectionOperating.SlaveConnect);
                }
                else
                {
                    m_backWorker.RunWorkerAsync(ConnectionOperating.Connect);
                }
            }
            else if (m_device.TesterConnectState == ConnectState.NetConnected)
            {
                if (m_backWorker.IsBusy)
                {
                    ReportHelper.ReportMessages(Resource1.BusyTipText);
                    return;
                }
                m_backWorker.RunWorkerAsync(ConnectionOperating.Disconnect);
            }
        }

        /// <summary>
        /// CancelAsync only raises CancellationPending, which this worker checks just before the
        /// force-connect prompt; an operation already inside a device call still finishes. newOne
        /// is subscribed and displayed unconditionally, so it must not be null.
        /// </summary>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            if (m_backWorker.IsBusy)
            {
                m_backWorker.CancelAsync();
            }
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= new TestDevice.TesterConnectStateChangedEventHandler(TesterConnectStateChangedEvent);
            }
            newOne.TesterConnectStateChangedEvent += new TestDevice.TesterConnectStateChangedEventHandler(TesterConnectStateChangedEvent);
            DisplayDeviceStatus(newOne);
        }

        /// <summary>
        /// Uses BeginInvoke so it can be called from the worker or device threads; the updates run
        /// later on the UI thread.
        /// </summary>
        private void DisplayDeviceStatus(TestDevice newOne)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtIP.Text = newOne.TesterIPAddress;
                    txtSN.Text = newOne.TesterSN;
                    txtSoftVer.Text = newOne.TesterVersion;
                    switch (newOne.TesterConnectState)
                    {
                        case ConnectState.DisConnected:
                            btnText.Text = Resource1.ConnectText;
                            ellStataus.Fill = Brushes.Gray;
                            txtIP.IsEnabled = true;
                            break;
                        // Connecting leaves the button text as it was and disables the IP box; the
                        // connected case does not re-enable it, so editing stays off until the
                        // state returns to DisConnected.
                        case ConnectState.NetConnecting:
                            ellStataus.Fill = Brushes.OrangeRed;
                            txtIP.IsEnabled = false;
                            break;
                        case ConnectState.NetConnected:
                            btnText.Text = Resource1.DisConnectText;
                            ellStataus.Fill = Brushes.Lime;
                            break;
                        default:
                            break;
                    }
                }));
        }

        private void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            DisplayDeviceStatus(sender);
        }

        /// <summary>
        /// A null or non-enum selection is ignored; otherwise the chosen value becomes the board's
        /// layout.
        /// </summary>
        private void cboxMainBoardLayout_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_mainBoard != null)
            {
                ComboBoxItemFromEnum item = cboxMainBoardLayout.SelectedItem as ComboBoxItemFromEnum;
                if(item != null)
                {
                    m_mainBoard.VsaLayoutType = (MainBoardControlLayout)(item.Value);
                }
            }
        }
    }
    /// <summary>
    /// Maps DisplayMode.VSA to Visible and every other mode to Collapsed; ConvertBack throws
    /// because the binding that uses it is one-way only.
    /// </summary>
    [ValueConversion(typeof(DisplayMode),typeof(Visibility))]
    public class MainBoardTypeToVisbleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch ((DisplayMode)value)
            { 
                case DisplayMode.VSA:
                    return Visibility.Visible;
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
