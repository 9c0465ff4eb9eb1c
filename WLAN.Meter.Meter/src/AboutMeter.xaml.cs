using System.Reflection;
using WLAN.Meter.Controls;

namespace WLAN.Meter.Meter
{
    /// <summary>
    /// Interaction logic for AboutMeter.xaml
    /// </summary>
    public partial class AboutMeter : BaseHeaderMenuWindow
    {
        /// <summary>
        /// The version of this program, shown here and on the VSA and VSG tabs.
        /// </summary>
        public static readonly string AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public AboutMeter()
        {
            InitializeComponent();
            txtVersion.Text = AssemblyVersion;
            txtTesterVersions.Text = StaticVariables.GetSupportededTesterVersion();
        }
    }
}
