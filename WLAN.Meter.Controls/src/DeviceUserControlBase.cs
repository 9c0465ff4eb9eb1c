/*
 * Provides a base for device-bound user controls: assigning a device lets a subclass move its
 * wiring from the old device to the new one before the field changes.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using WLAN.Meter.DeviceManager;

    public class DeviceUserControlBase : UserControl, IDeviceControl
    {
        protected TestDevice m_device = null;

        public TestDevice Device
        {
            get
            {
                return this.m_device;
            }
            set
            {
                // Null and the already-held device are ignored, so the stored device can never be
                // cleared back to null.
                if (value != null && value != this.m_device)
                {
                    // Called before the field is updated, so an override still sees the old device
                    // in m_device.
                    this.SwitchTesterEvent(this.m_device, value);
                    this.m_device = value;
                }
            }
        }

        protected virtual void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
        }
    }
}
