namespace WLAN.Meter.Controls
{
    using System.Windows.Media;

    /// <summary>
    /// item registered on a DiagramMainBoard
    /// </summary>
    public interface IMainBoardControl
    {
        /// <summary>
        /// background of the item
        /// </summary>
        Brush BackGroudBrush { get; set; }

        /// <summary>
        /// show something on the item with tips
        /// </summary>
        void ShowTips(object obj);

        /// <summary>
        /// attach this item to a main board
        /// </summary>
        void OnAttachedToBoard(DiagramMainBoard board);

        /// <summary>
        /// detach this item from a main board
        /// </summary>
        void OnDetachingFromBoard(DiagramMainBoard board);
    }
}
