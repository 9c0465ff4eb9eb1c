namespace WLAN.Meter.Controls
{
    /// <summary>
    /// board item that follows the start, pause and stop of the VSA
    /// </summary>
    public interface IControlAbleControl
    {
        /// <summary>
        /// start displaying data
        /// </summary>
        void Start();

        /// <summary>
        /// pause displaying data
        /// </summary>
        void Pause();

        /// <summary>
        /// stop displaying data
        /// </summary>
        void Stop();
    }
}
