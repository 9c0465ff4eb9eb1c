/*
 * Hosts the VSA and VSG tabs and keeps them in step. It hands the bound device, the version string
 * and the company name to both tabs. It switches the main board's display mode to match the
 * selected tab. The tab-selection and software-setting handlers are attached on Loaded and removed
 * on Unloaded, so the static settings event does not keep calling an unloaded control. Loading
 * again attaches them once more.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using WLAN.Meter.Common;
    using WLAN.Meter.DeviceManager;

    public partial class TesterConfigration : DeviceUserControlBase, IExeInforControl
    {
        #region Member Data.

        private DiagramMainBoard m_mianBoard = null;

        #endregion

        #region Property

        public DiagramMainBoard MainBoard
        {
            get
            {
                return this.m_mianBoard;
            }
            set
            {
                this.m_mianBoard=value;
            }
        }

        #endregion

        #region Constructor


        public TesterConfigration()
        {
            InitializeComponent();
            // Loaded and Unloaded can fire more than once, and pairing attach with detach keeps
            // each handler subscribed at most once.
            this.Loaded += new RoutedEventHandler(TesterConfigration_Loaded);
            this.Unloaded += new RoutedEventHandler(TesterConfigration_Unloaded);
        }

        private void TesterConfigration_Unloaded(object sender, RoutedEventArgs e)
        {
            this.mainTabCtrl.SelectionChanged -= new SelectionChangedEventHandler(mainTabCtrl_SelectionChanged);
            SoftWareSetting.SoftwareSettingChangedEvent -= new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);
        }

        private void TesterConfigration_Loaded(object sender, RoutedEventArgs e)
        {
            // The theme brush is only the starting background; a later MainBrush setting change
            // replaces it.
            this.mainTabCtrl.Background = WLANTesterTheme.GetMainControlBackgroudBrush();
            this.mainTabCtrl.SelectionChanged += new SelectionChangedEventHandler(mainTabCtrl_SelectionChanged);
            SoftWareSetting.SoftwareSettingChangedEvent += new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);
        }

        private void SoftWareSetting_SoftwareSettingChangedEvent(SoftWareSetting.SWRunSettings sender, string propertyName)
        {
            // Other property names are ignored, so only a main-brush change repaints the tab
            // control.
            if (propertyName == "MainBrush")
            {
                this.mainTabCtrl.Background = sender.MainBrush;
            }
        }
        #endregion

        #region Event Functin.

        private void mainTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Until a main board is assigned, switching tabs changes nothing on it.
            if (this.m_mianBoard != null)
            {
                // The index is read from the tab control rather than from e. A selection change
                // that bubbles up from a selector inside a tab therefore just re-applies the
                // current mode.
                int selectedIndex = this.mainTabCtrl.SelectedIndex;

                // Index 0 selects VSA and index 1 selects VSG; any other index, including -1 for
                // no selection, leaves the mode as it was.
                if (selectedIndex == 0)
                {
                    this.m_mianBoard.DisPlayMode = DisplayMode.VSA;
                }
                else if (selectedIndex == 1)
                {
                    this.m_mianBoard.DisPlayMode = DisplayMode.VSG;
                }
            }
        }
        #endregion

        #region private function 

        /// <summary>
        /// The base setter has already dropped null and repeated devices, so newOne here is always
        /// a real change.
        /// </summary>
        protected override void SwitchTesterEvent(WLAN.Meter.DeviceManager.TestDevice oldOne, WLAN.Meter.DeviceManager.TestDevice newOne)
        {
            this.SetDeviceToChildElement(newOne);
        }

        private void SetDeviceToChildElement(TestDevice newOne)
        {
            // Both tabs receive the same device, and each does its own event rewiring through its
            // Device setter.
            this.vsaTab.Device = newOne;
            this.vsgTab.Device = newOne;
        }

        #endregion

        #region External Function  


        /// <summary>
        /// The same string goes to both tabs, so they always show an identical version.
        /// </summary>
        public void SetVersion(string version)
        {
            this.vsaTab.SetVersion(version);
            this.vsgTab.SetVersion(version);
        }

        public void SetCompanyName(string companyName)
        {
            this.vsaTab.SetCompanyName(companyName);
            this.vsgTab.SetCompanyName(companyName);
        }
        #endregion
    }
}
