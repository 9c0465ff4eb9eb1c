namespace WLAN.Meter.Controls
{
    /// <summary>
    /// window opened from a menu item, reused until it is disposed
    /// </summary>
    public interface IMenuItemControl
    {
        /// <summary>
        /// show the window, or bring it to the front if it is open
        /// </summary>
        void ShowMenuItem();

        /// <summary>
        /// close the window for good
        /// </summary>
        void Dispose();
    }
}
