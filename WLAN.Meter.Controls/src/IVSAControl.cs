namespace WLAN.Meter.Controls
{
    /// <summary>
    /// VSA item of a main board
    /// </summary>
    public interface IVSAControl
    {
        /// <summary>
        /// fit the diagram to its data once
        /// </summary>
        void FitToViewOnce();
    }
}
