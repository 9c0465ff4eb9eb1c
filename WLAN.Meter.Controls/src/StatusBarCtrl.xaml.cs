/*
 * Shows the bound test device's current status as text, in red when the status is flagged as an
 * exception and in black otherwise. When a device is assigned, the control drops its
 * connect-state, run-mode and information handlers from the previous device and attaches them to
 * the new one. It also shows the new device's status right away. Every handler moves the text
 * update onto the UI thread through Dispatcher.Invoke, because the device events can arrive from
 * other threads.
 */
namespace WLAN.Meter.Controls
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Media;
    using WLAN.Meter.Common;
    using WLAN.Meter.DeviceManager;
    using WLAN.Meter.LocalResource;

    public partial class StatusBarCtrl : DeviceUserControlBase
    {
        #region  Member Datas

        private DiagramMainBoard m_mainBoard = null;
        #endregion

        #region Constructor.

        public StatusBarCtrl()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        public DiagramMainBoard MainBoard
        {
            get
            {
                return this.m_mainBoard;
            }
            set
            {
                this.m_mainBoard=value;
            }
        }
        #endregion

        #region Event Functions

        /// <summary>
        /// Information raised by any device other than the one currently bound is discarded, as is
        /// a null argument.
        /// </summary>
        private void OnDeviceNewInformation(object sender, StatusEventArgs e)
        {

            if (sender == this.m_device)
            {
                if (e != null)
                {
                    // Invoke is synchronous, so the raising thread waits until the text block has
                    // been updated.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ShowVsaStataus(e);
                    }));
                }
            }
        }

        void newOne_RunModeChanged(TestDevice sender, RunMode oldMode, RunMode newMode)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                StatusEventArgs status = new StatusEventArgs();
                // The text is a resource looked up by the mode's name plus "ToolTipText"; a mode
                // named Foo would read the resource "FooToolTipText".
                status.NewDescription = Selectors.GetResourceStringByName(newMode.ToString() + "ToolTipText");
                this.ShowVsaStataus(status);
            }));
        }

        void newOne_TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            this.ProcessStatus(sender);
        }

        #endregion
        #region Private function
        /// <summary>
        /// Only the NetConnected state writes new text; the other states leave whatever text was
        /// shown last.
        /// </summary>
        private void ProcessStatus(TestDevice device)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                switch (device.TesterConnectState)
                {
                    case WLAN.Meter.DeviceManager.ConnectState.DisConnected:
                        break;
                    case WLAN.Meter.DeviceManager.ConnectState.NetConnected:
                        StatusEventArgs status = new StatusEventArgs();
                        status.NewDescription = Selectors.GetResourceStringByName(device.RunMode.ToString() + "ToolTipText");
                        this.ShowVsaStataus(status);
                        break;
                    case WLAN.Meter.DeviceManager.ConnectState.DisConnecting:
                        break;
                    case WLAN.Meter.DeviceManager.ConnectState.NetConnecting:
                        break;
                }

            }));
        }
        
        /// <summary>
        /// Must run on the UI thread, since it touches txtStatus directly; the event handlers
        /// arrange this through the Dispatcher.
        /// </summary>
        public void ShowVsaStataus(StatusEventArgs e)
        {
            if (e.Exception == true)
            {
                this.txtStatus.Foreground = Brushes.Red;
            }
            else
            {
                this.txtStatus.Foreground = Brushes.Black;
            }
            this.txtStatus.Text = e.NewDescription;
        }
        #endregion


        #region external function

        /// <summary>
        /// Handlers are removed from the old device first so that it can no longer update this
        /// control. Removing them with freshly created delegates works because delegates compare
        /// equal by target and method.
        /// </summary>
        protected override void SwitchTesterEvent(WLAN.Meter.DeviceManager.TestDevice oldOne, WLAN.Meter.DeviceManager.TestDevice newOne)
        {
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= new TestDevice.TesterConnectStateChangedEventHandler(this.newOne_TesterConnectStateChangedEvent);
                oldOne.RunModeChanged -= new TestDevice.RunModeChangedEventHandler(newOne_RunModeChanged);
                oldOne.RaiseNewInformation -= new StatusEventHandler(OnDeviceNewInformation);
            }
            if (newOne != null)
            {
                // Runs before the handlers are attached, so an already connected device shows its
                // run-mode text without waiting for an event.
                this.ProcessStatus(newOne);
                newOne.TesterConnectStateChangedEvent += new TestDevice.TesterConnectStateChangedEventHandler(this.newOne_TesterConnectStateChangedEvent);
                newOne.RunModeChanged += new TestDevice.RunModeChangedEventHandler(newOne_RunModeChanged);
                newOne.RaiseNewInformation += new StatusEventHandler(OnDeviceNewInformation);
            }
        }

        #endregion


        
    }
}
