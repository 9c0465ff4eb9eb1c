namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for OperationTips.xaml: the HOWTO window with the operating steps
    /// </summary>
    public partial class OperationTips : BaseHeaderMenuWindow
    {
        internal OperationTips()
        {
            InitializeComponent();
            Title = LocalResource.Resource1.OperationTipsText;
        }
    }
}
