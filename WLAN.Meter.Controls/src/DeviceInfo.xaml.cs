/*
 * Shows the current tester's name, serial number, supported bands, software, hardware and RF
 * versions in a dialog, along with any error list the tester reports. When the base window
 * switches testers, the handlers move from the old device's events to the new one's, and the
 * fields are filled straight away. Later connection, run-mode and error events each refresh part
 * of the view. Because device events may arrive off the UI thread, each handler routes its control
 * updates through the Dispatcher.
 */
using WLAN.Meter.DeviceManager;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
using System;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for DeviceInfo.xaml
    /// </summary>
    public partial class DeviceInfo : BaseHeaderMenuWindow
    {
        internal DeviceInfo()
        {
            InitializeComponent();
            Title = LocalResource.Resource1.EquipmentInformationText;
            DialogDescription = LocalResource.Resource1.CurrentTesterInfoText;
        }

        /// <summary>
        /// Runs when the selected tester changes. oldOne may be null, but newOne is used without a
        /// check. Unsubscribing the old device first stops a replaced tester from still updating
        /// this dialog.
        /// </summary>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            base.SwitchTesterEvent(oldOne, newOne);
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= TesterConnectStateChangedEvent;
                oldOne.RaiseNewErrorInfo -= TesterRaiseNewErrorInfo;
                oldOne.RunModeChanged -= TesterRunModeChanged;
            }

            newOne.TesterConnectStateChangedEvent += TesterConnectStateChangedEvent;
            newOne.RaiseNewErrorInfo += TesterRaiseNewErrorInfo;
            newOne.RunModeChanged += TesterRunModeChanged;
            DisplayNewDeviceInfo(newOne);
        }

        /// <summary>
        /// Rebuilds only the specification text, and takes it from the default specification rather
        /// than the current one. Invoke blocks the raising thread until the update finishes. For
        /// example, 5G, AC and BT all supported gives "2.4G / 5G / AC / BT". Without 5G the AC flag
        /// is ignored, so AC plus BT gives "2.4G / BT".
        /// </summary>
        void TesterRunModeChanged(TestDevice sender, RunMode oldMode, RunMode newMode)
        {
            Dispatcher.Invoke(
                      () =>
                      {
                          var spec = sender.GetDefaultSpecification();

                          string s = string.Empty;

                          if (spec.Suport5G)
                          {
                              s = "2.4G / 5G";
                              if (spec.SuportAC)
                                  s += " / AC";
                          }
                          else
                          {
                              s = "2.4G";
                          }

                          if (spec.SuportBT)
                              s += " / BT";

                          txtSpecification.Text = s;
                      });
        }
        /// <summary>
        /// Errors from any device other than m_desDevice are ignored. For a match, the list shows
        /// e.Errorinfos when e.Exists is true and is collapsed otherwise.
        /// </summary>
        void TesterRaiseNewErrorInfo(object sender, TesterErrorEventArgs e)
        {
            TestDevice device = sender as TestDevice;
            if (device != null)
            {
                if (device == m_desDevice)
                {
                    this.Dispatcher.BeginInvoke(
                   () =>
                   {
                       if (e.Exists)
                       {
                           lstError.ItemsSource = e.Errorinfos;
                           lstError.Visibility = Visibility.Visible;
                       }
                       else
                       {
                           lstError.Visibility = Visibility.Collapsed;
                       }
                   });
                }
            }
        }

        /// <summary>
        /// Only a change to NetConnected refreshes the fields; any other state leaves the last
        /// values on screen.
        /// </summary>
        void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            this.Dispatcher.BeginInvoke(
                   () =>
                   {
                       if (newStataus == ConnectState.NetConnected)
                       {
                           DisplayNewDeviceInfo(sender);
                       }
                   }
               );
        }

        /// <summary>
        /// Sets controls directly, so it must run on the UI thread. It reads the current
        /// specification, whereas TesterRunModeChanged reads the default one.
        /// </summary>
        void DisplayNewDeviceInfo(TestDevice newOne)
        {
            Specification spec = newOne.GetCurrentSpecification();

            string s = string.Empty;

            if (spec.Suport5G)
            {
                s = "2.4G / 5G";
                if (spec.SuportAC)
                    s += " / AC";
            }
            else
            {
                s = "2.4G";
            }

            if (spec.SuportBT)
                s += " / BT";

            txtName.Text = newOne.TesterName;
            txtSN.Text = newOne.TesterSN;
            txtSpecification.Text = s;
            txtSoftVer.Text = newOne.TesterVersion;
            txtHardwareVer.Text = newOne.TesterHardwareVersion;
            txtRFVer.Text = newOne.RFVersion;
        }
    }
}
