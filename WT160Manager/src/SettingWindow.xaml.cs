/*
 * Edits a tester's name, IP, subnet mask and gateway. On Loaded, the fields are filled from the
 * ChangeableDeviceInfo passed in. OK copies them back into that same object and closes with true;
 * Cancel leaves the object as it was.
 */
using System.Windows;
using System.Windows.Controls;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for SettingWindow.xaml
    /// </summary>
    public partial class SettingWindow : Window
    {
        /// <summary>
        /// This is the caller's own instance, not a copy, so every edit made on OK is visible to
        /// the caller.
        /// </summary>
        private QueryingDeviceInfo.ChangeableDeviceInfo m_changeableInfo = null;

        public SettingWindow(QueryingDeviceInfo.ChangeableDeviceInfo changableInfo)
        {
            InitializeComponent();

            m_changeableInfo = changableInfo;

            Loaded += SettingWindow_Loaded;
        }

        private void SettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_changeableInfo != null)
            {
                ipCtrl.IPResult = m_changeableInfo.TesterIP;
                submaskCtrl.IPResult = m_changeableInfo.SubMask;
                gatewayCtrl.IPResult = m_changeableInfo.GateWay;
                txtName.Text = m_changeableInfo.TesterName;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // These writes change the passed-in object in place before DialogResult closes the
            // window. ChangedInfo therefore returns the same instance the caller gave.
            m_changeableInfo.TesterName = txtName.Text;
            m_changeableInfo.GateWay = gatewayCtrl.IPResult;
            m_changeableInfo.TesterIP = ipCtrl.IPResult;
            m_changeableInfo.SubMask = submaskCtrl.IPResult;

            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public QueryingDeviceInfo.ChangeableDeviceInfo ChangedInfo
        {
            get
            {
                return m_changeableInfo;
            }
        }
    }
}
