/*
 * Holds the test device a menu control works on and calls SwitchTesterEvent with the old and new
 * device before storing a new one. A null or identical assignment is ignored, so the hook runs
 * only on a real change.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using WLAN.Meter.DeviceManager;

    public class BaseDeviceMenuControl : BaseMenuControl, IDeviceControl
    {
        protected TestDevice m_desDevice;

        public BaseDeviceMenuControl()
        {
        }

        protected virtual void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
        }

        public TestDevice Device
        {
            get
            {
                return this.m_desDevice;
            }
            set
            {
                if ((value != null) && (value != this.m_desDevice))
                {
                    this.SwitchTesterEvent(this.m_desDevice, value);
                    this.m_desDevice = value;
                }
            }
        }
    }
}
