namespace WLAN.Meter.Controls
{
    /// <summary>
    /// VSG item of a main board
    /// </summary>
    public interface IVSGControl
    {
        /// <summary>
        /// whether the item may operate the tester
        /// </summary>
        bool EnableTesterOperation { get; set; }

        /// <summary>
        /// show the current VSG result
        /// </summary>
        void ShowVsgResult();
    }
}
