/*
 * A WPF control that picks its control template from a connection-mode dependency property and
 * shows a test device's tester IP address in a TextBlock named txtIP inside that template. The IP
 * text is written in three places: when a template is applied, when a new device is assigned, and
 * when the current device reports a NetConnected or DisConnected state change. The Device setter
 * moves the connect-state subscription from the old device to the new one. The state handler runs
 * on whatever thread raises the event, so it marshals its write onto the control's dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LocalResource = WLAN.Meter.LocalResource;
using Instr=WLAN.Meter.DeviceManager;
using Common = WLAN.Meter.Common;
namespace WLAN.Meter.Controls
{
    public class ConnectionModeControl : Control,IDeviceControl
    {
        #region Dependency objects
        /// <summary>
        /// Each mode maps to a template looked up by key in WLANTesterTheme. Assigning Template
        /// makes WPF apply the new template, which calls OnApplyTemplate and finds txtIP again.
        /// </summary>
        public static readonly DependencyProperty ConnectionMethodProperty = DependencyProperty.Register("ConnectionMethod", typeof(Common.ConnectionMode), typeof(ConnectionModeControl), new UIPropertyMetadata(Common.ConnectionMode.Unknown, new PropertyChangedCallback(OnConnectionModeChanged)));

        public Common.ConnectionMode ConnectionMethod
        {
            get { return (Common.ConnectionMode)this.GetValue(ConnectionMethodProperty); }
            set { this.SetValue(ConnectionMethodProperty, value); }
        }

        /// <summary>
        /// Unknown clears the template, as the control starts with none. Unknown is the default
        /// value, and the changed callback does not run for a default value, so this runs only
        /// once the mode differs from Unknown.
        /// </summary>
        private static void OnConnectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ConnectionModeControl thisCtrl = d as ConnectionModeControl;
            Common.ConnectionMode connectionMode = (Common.ConnectionMode)e.NewValue;
            switch (connectionMode)
            {
                case Common.ConnectionMode.NetConnection:
                    thisCtrl.Template = WLANTesterTheme.GetControlTemplate("NetConnectionTemplate");
                    break;
                case Common.ConnectionMode.UsbConnection:
                    thisCtrl.Template = WLANTesterTheme.GetControlTemplate("UsbConnectionTemplate");
                    break;
                case Common.ConnectionMode.Unknown:
                    // ClearValue removes the local value rather than setting null, so any Template
                    // supplied by a style or theme takes effect again.
                    thisCtrl.ClearValue(TemplateProperty);
                    break;
                case Common.ConnectionMode.PCIConnection:
                    thisCtrl.Template = WLANTesterTheme.GetControlTemplate("PCIConnectionTemplate");
                    break;
                // Any other enum value leaves the current template in place.
                default:
                    break;
            }
        } 
        #endregion

        #region Override

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The field is reassigned on every template change, so it becomes null when the new
            // template has no txtIP element.
            m_txtIP = Template.FindName("txtIP", this) as TextBlock;
            // Before a device is assigned nothing is written; the Device setter fills the text
            // once a device arrives.
            if (m_txtIP != null && m_device != null)
            {
                m_txtIP.Text = m_device.TesterIPAddress;
            }
        }
        #endregion

        #region Interface
        public Instr.TestDevice Device
        {
            get { return m_device; }
            set
            {
                // Null and the already-assigned device are ignored, so a device cannot be detached
                // this way and the handler is never subscribed twice to the same device.
                if (value != null && value != m_device)
                {
                    if (m_device != null)
                    {
                        // The old device is unsubscribed first, so only the current device's
                        // events reach the handler.
                        m_device.TesterConnectStateChangedEvent -= TesterConnectStateChangedEvent;
                    }
                    value.TesterConnectStateChangedEvent += TesterConnectStateChangedEvent;
                    if (m_txtIP != null)
                    {
                        m_txtIP.Text = value.TesterIPAddress;
                    }
                    m_device = value;
                }
            }
        }

        private void TesterConnectStateChangedEvent(Instr.TestDevice sender, Instr.ConnectState newStataus)
        {
            // Drops events from any device other than the current one.
            if (sender == m_device)
            {
                switch (newStataus)
                {
                    case Instr.ConnectState.NetConnected:
                        if (m_txtIP != null)
                        {
                            // Invoke blocks the raising thread until the UI thread has written the
                            // address.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                m_txtIP.Text = m_device.TesterIPAddress;
                            }));
                        }
                        break;
                    // This case writes the same thing as NetConnected, re-reading TesterIPAddress
                    // so the text follows what the device reports after the change.
                    case Instr.ConnectState.DisConnected:
                        if (m_txtIP != null)
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                m_txtIP.Text = m_device.TesterIPAddress;
                            }));
                        }
                        break;
                    default:
                        break;
                }
            }
        }


        #endregion

        #region Constants and Variables
        /// <summary>
        /// Null until a template containing txtIP has been applied.
        /// </summary>
        TextBlock m_txtIP;
        Instr.TestDevice m_device; 
        #endregion

     
    }
}
