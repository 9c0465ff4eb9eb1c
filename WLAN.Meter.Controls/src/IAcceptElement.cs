namespace WLAN.Meter.Controls
{
    /// <summary>
    /// panel shown inside an AcceptControl dialog, answering its Accept, Cancel and Apply buttons
    /// </summary>
    public interface IAcceptElement
    {
        /// <summary>
        /// called when the panel is placed in the dialog
        /// </summary>
        void OnAcceptCtrlAttached(AcceptControl acceptCtrl);

        /// <summary>
        /// called before the panel leaves the dialog
        /// </summary>
        void OnAcceptCtrlDetaching(AcceptControl acceptCtrl);

        /// <summary>
        /// called by 'Accept'; false keeps the dialog open
        /// </summary>
        bool Accept();

        /// <summary>
        /// called by 'Cancel'
        /// </summary>
        void Cancel();

        /// <summary>
        /// called by 'Apply'
        /// </summary>
        bool Apply();

        /// <summary>
        /// called before the panel is displayed
        /// </summary>
        void Reset();

        /// <summary>
        /// backup the configuration for a later cancel
        /// </summary>
        void BackupConfiguration();

        /// <summary>
        /// title of the dialog
        /// </summary>
        string ElementTitle { get; set; }
    }
}
