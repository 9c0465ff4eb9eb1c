/*
 * Lets the user choose which RF port the analyzer (VSA) and the generator (VSG) use, through two
 * combo boxes over a port diagram whose two images move to the chosen column or hide on
 * WT_PORT_OFF. BackupConfiguration selects the items that match the stored RFPort values.
 * ActModify writes the selections back, on every Apply, or on Accept only when the accept control
 * reports a change. The selection handlers are attached on load and removed on unload; when both
 * boxes pick the same port they turn the other box off, and they flag the page as changed. A
 * tester switch or reconnect rebuilds the port lists for that tester type and then reloads the
 * selection.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for RFPort.xaml
    /// </summary>
    public partial class RFPort : BaseDeviceMenuControl
    {
        /// <summary>
        /// Parameter objects read from the run settings in the constructor. BackupConfiguration
        /// reads their RFPort, and ActModify and DisplayNewDeviceInfo assign it.
        /// </summary>
        private VSAParameters m_vsaParameters;
        private VSGParameters m_vsgParameters;
        /// <summary>
        /// Stays WT208, with the full port list, until a tester is switched in through
        /// SwitchTesterEvent.
        /// </summary>
        private TesterType m_testerType = TesterType.WT208;

        /// <summary>
        /// Both boxes get their lists from the same call, matching the WT208 default of
        /// m_testerType. Equal SelectedIndex values in the two boxes therefore mean the same port,
        /// which the selection handlers rely on.
        /// </summary>
        public RFPort()
        {
            InitializeComponent();
            m_title = Resource1.PortModeText;
            m_vsaParameters = SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters;
            m_vsgParameters = SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters;
            cboxVsaPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM));
            cboxVsgPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM));
        }

        /// <summary>
        /// Handlers are attached here and detached in OnUnloaded, so a control that is loaded and
        /// unloaded repeatedly holds only one subscription of each at a time.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            RegeditPortModeChangedEvent();
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnRegeditPortModeChangedEvent();
        }

        /// <summary>
        /// Writes the selections only if a selection handler set IsChildChanged since the last
        /// BackupConfiguration. Apply below writes without that check, and both return true.
        /// </summary>
        public override bool Accept()
        {
            if (m_acceptCtrl.IsChildChanged)
            {
                ActModify();
            }
            return true;
        }

        public override bool Apply()
        {
            ActModify();
            return true;
        }

        /// <summary>
        /// This loads state into the UI rather than saving it. Each box gets the item whose Value
        /// equals the stored RFPort, and a box with no matching item keeps its current selection.
        /// </summary>
        public override void BackupConfiguration()
        {
            foreach (var item in cboxVsaPort.DataContext as List<ComboBoxItemFromEnum>)
            {
                if (item.Value == m_vsaParameters.RFPort)
                {
                    cboxVsaPort.SelectedItem = item;
                    break;
                }
            }

            foreach (var item in cboxVsgPort.DataContext as List<ComboBoxItemFromEnum>)
            {
                if (item.Value == m_vsgParameters.RFPort)
                {
                    cboxVsgPort.SelectedItem = item;
                    break;
                }
            }
            // Selecting items raises the selection handlers, which set IsChildChanged. Clearing
            // the flag afterwards keeps a reload from counting as a user edit.
            SetPortPosition();

            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = false;
            }
        }
        #region 私有方法

        #region 绑定相应的事件
        private void RegeditPortModeChangedEvent()
        {
            m_vsaParameters.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_vsaParameters_PropertyChanged);
            cboxVsaPort.SelectionChanged += new SelectionChangedEventHandler(cboxVsaPort_SelectionChanged);
            cboxVsgPort.SelectionChanged += new SelectionChangedEventHandler(cboxVsgPort_SelectionChanged);
        }

        /// <summary>
        /// Setting SelectedItem needs the UI thread, hence the synchronous Dispatcher.Invoke. If
        /// the matched item differs from the current one, cboxVsaPort_SelectionChanged runs and
        /// marks the page changed.
        /// </summary>
        private void m_vsaParameters_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RFPort")
            {
                this.Dispatcher.Invoke(delegate
                {
                    foreach (var item in cboxVsaPort.DataContext as List<ComboBoxItemFromEnum>)
                    {
                        if (item.Value == m_vsaParameters.RFPort)
                        {
                            cboxVsaPort.SelectedItem = item;
                            break;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Example: VSA is on RF2 and the user picks RF2 for VSG. The indices match, so VSA is set
        /// to WT_PORT_OFF, and its own handler skips the clash check because its value is OFF. Both
        /// images are then repositioned, with the VSA image hidden. If no item carries WT_PORT_OFF,
        /// VSA keeps RF2.
        /// </summary>
        private void cboxVsgPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum info = cboxVsgPort.SelectedItem as ComboBoxItemFromEnum;
            // A null selection is ignored, leaving the diagram and the changed flag untouched.
            if (info != null)
            {
                if (info.Value != (int)WT_PORT_ENUM.WT_PORT_OFF)
                {
                    // When the generator takes the analyzer's index and the choice is not Auto,
                    // the analyzer is moved to WT_PORT_OFF. That assignment raises
                    // cboxVsaPort_SelectionChanged in turn.
                    if (cboxVsgPort.SelectedIndex == cboxVsaPort.SelectedIndex)
                    {
                        foreach (var item in cboxVsaPort.DataContext as List<ComboBoxItemFromEnum>)
                        {
                            if (item.Value == (int)WT_PORT_ENUM.WT_PORT_OFF)
                            {
                                cboxVsaPort.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
                SetPortPosition();
                if (m_acceptCtrl != null)
                {
                    m_acceptCtrl.IsChildChanged = true;
                }
            }
        }

        /// <summary>
        /// Mirrors the generator handler. A non-OFF analyzer choice at the generator's index turns
        /// the generator off. The nested generator handler then sees OFF and does not push back, so
        /// the cascade stops after one step.
        /// </summary>
        private void cboxVsaPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum info = cboxVsaPort.SelectedItem as ComboBoxItemFromEnum;
            if (info != null)
            {

                if (info.Value != (int)WT_PORT_ENUM.WT_PORT_OFF)
                {
                    if (cboxVsgPort.SelectedIndex == cboxVsaPort.SelectedIndex)
                    {
                        foreach (var item in cboxVsgPort.DataContext as List<ComboBoxItemFromEnum>)
                        {
                            if (item.Value == (int)WT_PORT_ENUM.WT_PORT_OFF)
                            {
                                cboxVsgPort.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
                SetPortPosition();
                if (m_acceptCtrl != null)
                {
                    m_acceptCtrl.IsChildChanged = true;
                }
            }
        }

        #endregion

        #region End Func

        /// <summary>
        /// Removing freshly created delegates works because delegate equality compares target and
        /// method, so these match the ones added in RegeditPortModeChangedEvent.
        /// </summary>
        private void UnRegeditPortModeChangedEvent()
        {
            m_vsaParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(m_vsaParameters_PropertyChanged);
            cboxVsaPort.SelectionChanged -= new SelectionChangedEventHandler(cboxVsaPort_SelectionChanged);
            cboxVsgPort.SelectionChanged -= new SelectionChangedEventHandler(cboxVsgPort_SelectionChanged);
        }

        /// <summary>
        /// Both boxes need a selection here, since each SelectedItem is cast and its Value read
        /// directly. The generator port is stored first, then the analyzer port.
        /// </summary>
        private void ActModify()
        {
            m_vsgParameters.RFPort = ((ComboBoxItemFromEnum)cboxVsgPort.SelectedItem).Value;
            m_vsaParameters.RFPort = ((ComboBoxItemFromEnum)cboxVsaPort.SelectedItem).Value;
        }

        /// <summary>
        /// WT_PORT_RF1 to RF4 map to diagram columns 0 to 3, and WT_PORT_OFF hides the image. Any
        /// other value leaves the image where it was.
        /// </summary>
        private void SetPortPosition()
        {
            // If either box has no selection, neither image is moved. Example: VSA on RF3 and VSG
            // on OFF put the analyzer image in column 2 and hide the generator image.
            if (cboxVsaPort.SelectedItem == null || cboxVsgPort.SelectedItem == null)
                return;

            WT_PORT_ENUM vsaValue = (WT_PORT_ENUM)(cboxVsaPort.SelectedItem as ComboBoxItemFromEnum).Value;
            switch (vsaValue)
            {
                case WT_PORT_ENUM.WT_PORT_OFF:
                    // Hidden, unlike Collapsed, keeps the image's layout space, so the grid does
                    // not reflow when a side is switched off.
                    imgVsa.Visibility = Visibility.Hidden;
                    break;
                case WT_PORT_ENUM.WT_PORT_RF1:
                    imgVsa.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsa, 0);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF2:
                    imgVsa.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsa, 1);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF3:
                    imgVsa.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsa, 2);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF4:
                    imgVsa.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsa, 3);
                    break;
            }

            WT_PORT_ENUM vsvalue = (WT_PORT_ENUM)(cboxVsgPort.SelectedItem as ComboBoxItemFromEnum).Value;
            switch (vsvalue)
            {
                case WT_PORT_ENUM.WT_PORT_OFF:
                    imgVsg.Visibility = Visibility.Hidden;
                    break;
                case WT_PORT_ENUM.WT_PORT_RF1:
                    imgVsg.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsg, 0);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF2:
                    imgVsg.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsg, 1);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF3:
                    imgVsg.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsg, 2);
                    break;
                case WT_PORT_ENUM.WT_PORT_RF4:
                    imgVsg.Visibility = Visibility.Visible;
                    Grid.SetColumn(imgVsg, 3);
                    break;
            }
        }

        #endregion

        #endregion

        #region Installer压入的方法
        /// <summary>
        /// Moves the connect-state subscription from the old tester to the new one, so only the
        /// current tester refreshes this page, then shows the new tester's ports at once. newOne is
        /// used without a null check, so callers must pass a tester.
        /// </summary>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            base.SwitchTesterEvent(oldOne, newOne);
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= TesterConnectStateChangedEvent;
            }
            newOne.TesterConnectStateChangedEvent += TesterConnectStateChangedEvent;
            DisplayNewDeviceInfo(newOne);

        }

        /// <summary>
        /// Queued with BeginInvoke, so the handler returns without waiting for the UI thread. Only
        /// a change to NetConnected reloads the port lists from the tester's DeviceType.
        /// </summary>
        void TesterConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (newStataus == ConnectState.NetConnected)
                {
                    DisplayNewDeviceInfo(sender);
                }

            }));
        }

        #region Workers

        /// <summary>
        /// Replacing DataContext drops the old item objects, so BackupConfiguration runs last. It
        /// reselects by stored value and clears the changed flag, which replaces any selection that
        /// was not yet applied.
        /// </summary>
        private void DisplayNewDeviceInfo(TestDevice newOne)
        {
            m_testerType = newOne.DeviceType;
            switch (m_testerType)
            {
                // Opacity is set in both branches, so switching back to a WT208 restores the
                // images dimmed by an earlier non-WT208 tester.
                case TesterType.WT208:
                    cboxVsaPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM));
                    cboxVsgPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM));
                    imgRF3.Opacity = 1.0d;
                    imgRF4.Opacity = 1.0d;

                    break;
                // Any type other than WT208 gets the narrower list. A stored port above 3 falls back
                // to 1, so RFPort 4 becomes 1. The RF3 and RF4 images are dimmed to 40 percent.
                default:
                case TesterType.WT160:
                case TesterType.WT200:
                    cboxVsaPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM),1, 4);
                    cboxVsgPort.DataContext = WLANTesterTheme.GetItemsFromEnumType(typeof(WT_PORT_ENUM), 1, 4);
                    // On both parameter objects, a stored port above WT_PORT_RF2 is reset to
                    // WT_PORT_OFF before reselection, so BackupConfiguration looks up OFF instead
                    // of that port.
                    if (m_vsaParameters.RFPort > (int)WT_PORT_ENUM.WT_PORT_RF2)
                    {
                        m_vsaParameters.RFPort = (int)WT_PORT_ENUM.WT_PORT_OFF;
                    }
                    if (m_vsgParameters.RFPort > (int)WT_PORT_ENUM.WT_PORT_RF2)
                    {
                        m_vsgParameters.RFPort = (int)WT_PORT_ENUM.WT_PORT_OFF;
                    }
                    imgRF3.Opacity = 0.4d;
                    imgRF4.Opacity = 0.4d;
                    break;
            }
            BackupConfiguration();
        }

        #endregion

        #endregion
    }
}
