namespace WLAN.Meter.Controls
{
    using WLAN.Meter.DeviceManager;

    /// <summary>
    /// control that works on a tester and follows the tester switch
    /// </summary>
    public interface IDeviceControl
    {
        /// <summary>
        /// the tester this control works on
        /// </summary>
        TestDevice Device { get; set; }
    }
}
