/*
 * Keeps a list of device-bound controls and pushes one TestDevice to all of them, either on
 * request or automatically when the tester manager switches testers. Subscription happens in the
 * constructor, so a control added later gets no device until the next SetDevice call.
 */
using System.Collections.Generic;
using WLAN.Meter.DeviceManager;

namespace WLAN.Meter.Controls
{
    public sealed class DeviceControlManager
    {
        private List<IDeviceControl> m_deviceControl = new List<IDeviceControl>();
        public DeviceControlManager()
        {
            InitTesterSwitchEvent();           
        }
        private void InitTesterSwitchEvent()
        {
            StaticVariables.TestersManagment.SwitchTesterEvent += new TesterManager.SwitchTesterEventHandler(SwitchTesterEvent);
        }
        private void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            SetDevice(newOne);
        }
        public void AddDeviceControl(IDeviceControl ctrl)
        {
            m_deviceControl.Add(ctrl);
        }
        /// <summary>
        /// Assigns the same device to every registered control, in the order they were added.
        /// </summary>
        public void SetDevice(TestDevice device)
        {
            foreach (IDeviceControl ctrl in m_deviceControl)
            {
                ctrl.Device = device;
            }
        }
        public void SetDefaultDevice()
        {
           SetDevice(StaticVariables.DefaultTester);
        }
    }
}
