/*
 * Shows the decoded fields of an 802.11ac frame as text in named text boxes: VHT-SIG-A, VHT-SIG-B,
 * L-SIG and packet-level rate information. StartDisplay reads the current VSA result and fills
 * each group independently. Any group whose validity flag is off is reset, with "None" in its
 * status box and the invalid-value text in its other boxes. If the whole result is invalid, every
 * group is reset. A right mouse press opens the control's context menu unless the event is already
 * marked handled.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WLAN.Meter.UnManagment;
    using static WLAN.Meter.UnManagment.StructuresDefinition;
    using WLAN.Meter.LocalResource;

    /// <summary>
    /// VHTSignalInfo.xaml 的交互逻辑
    /// </summary>
    public partial class VHTSignalInfo:VsaDisplayingControl
    {
        /// <summary>
        /// m_noneText fills the status box of a missing signal field, and m_invalidText fills the
        /// value boxes. Both are read once, when the type is initialised.
        /// </summary>
        private static readonly string m_noneText = "None";
        private static readonly string m_invalidText = Resource1.InvalidValueText;

        public VHTSignalInfo()
        {
            InitializeComponent();
        }

        #region Override

        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                if (e.ChangedButton == MouseButton.Right && this.ContextMenu!=null)
                {
                    this.ContextMenu.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// The groups do not depend on each other. For example, a valid VHT signal together with an
        /// invalid package result shows the SIG fields and resets only the rate, symbol, coding,
        /// length and modulation boxes.
        /// </summary>
        protected override void StartDisplay()
        {
            if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
            {
                if (m_mainBorad.TestVsaResult.VHTSignalValid)
                {
                    DisplayVHTSignal(m_mainBorad.TestVsaResult.FrameAC);
                }
                else
                {
                    ResetVHTSignalA();
                    ResetVHTSignalB();
                }

                if (m_mainBorad.TestVsaResult.LSignalValid)
                {
                    this.DisplayLSignal(m_mainBorad.TestVsaResult.LSignal);
                }
                else
                {
                    this.RestLSignal();
                }

                if (m_mainBorad.TestVsaResult.PackageReslut.Valid)
                {
                    // DataRate is shown with a "Mbps" suffix, for example 54 becomes "54Mbps".
                    txtDataRate.Text = m_mainBorad.TestVsaResult.PackageReslut.DataRate.ToString() + "Mbps";
                    txtSymcnt.Text = m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.SymbolCount.ToString();
                    txtCodingRate.Text = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.CodingRate);
                    txtPSDULength.Text = m_mainBorad.TestVsaResult.PackageReslut.BytesCountInPSUD.ToString();
                    txtModeType.Text = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.ModulationType);
                }
                else
                {
                    this.RestBaseSignal();
                }
            }
            else
            {
                this.ResetAllValue();
            }
        }

        #endregion

        #region Diaplay-11ac

        /// <summary>
        /// Even when VHTSignalValid is set, SIG-A and SIG-B each carry their own validflag, so
        /// either one can be reset while the other is shown.
        /// </summary>
        private void DisplayVHTSignal(st11ac_DB framAC)
        {
            if (framAC.vht_sig_a.validflag == 0)
            {
                this.ResetVHTSignalA();
            }
            else
            {
                // Any non-zero crc_passed counts as passed.
                txtVHTSigA.Text = framAC.vht_sig_a.crc_passed != 0 ? "CRCPassed" : "CRCFailed";
                txtMCS.Text = framAC.vht_sig_a.SU_mcs_index.ToString();
                txtBW.Text = framAC.BW.ToString() + "MHz";
                txtVHTLen.Text = framAC.psdu_cnt.ToString();
                txtSTBC.Text = framAC.vht_sig_a.STBC.ToString();
                txtFECCode.Text = framAC.vht_sig_a.SU_FECCoding.ToString();
                // The "x2" format gives lowercase hex with at least two digits, so a CRC of 5
                // shows as "0x05".
                txtCRC.Text = "0x" + framAC.vht_sig_a.crc.ToString("x2");
                // A short_GI of zero shows "N", and any other value shows "Y".
                txtShortGI.Text = framAC.vht_sig_a.short_GI == 0 ? "N" : "Y";
                txtNvhtltf.Text = framAC.NVHTDLTF.ToString();
                txtNsts.Text = framAC.vht_sig_a.SU_Nsts.ToString();
                txtNSS.Text = framAC.Nss.ToString();
                txtGroupID.Text = framAC.vht_sig_a.Group_ID.ToString();
            }

            if (framAC.vht_sig_b.validflag == 0)
            {
                this.ResetVHTSignalB();
            }
            else
            {
                // When SIG-B is valid, its status box is cleared to an empty string rather than
                // showing a pass or fail text.
                txtVHTSigB.Text = string.Empty;
                txtMCSB.Text = framAC.vht_sig_b.MU_MCS.ToString();
                txtLenB.Text = framAC.vht_sig_b.Length.ToString();
            }
        }

        private void ResetVHTSignalA()
        {
            txtVHTSigA.Text = m_noneText;
            txtMCS.Text = m_invalidText;
            txtBW.Text = m_invalidText;
            txtVHTLen.Text = m_invalidText;
            txtSTBC.Text = m_invalidText;
            txtFECCode.Text = m_invalidText;
            txtCRC.Text = m_invalidText;
            txtShortGI.Text = m_invalidText;
            txtNvhtltf.Text = m_invalidText;
            txtNsts.Text = m_invalidText;
            txtNSS.Text = m_invalidText;
            txtGroupID.Text = m_invalidText;
        }

        private void ResetVHTSignalB()
        {
            txtVHTSigB.Text = m_noneText;
            txtMCSB.Text = m_invalidText;
            txtLenB.Text = m_invalidText;
        }
        #endregion

        #region Display-L-Signal

        /// <summary>
        /// When the L-SIG is valid, the status box shows "ParityOK" and the rate box shows "0x0d"
        /// as fixed text. Only the length comes from lSignal.
        /// </summary>
        private void DisplayLSignal(st11AG_LSig lSignal)
        {
            if (lSignal.validflag == 0)
            {
                this.RestLSignal();
            }
            else
            {
                txtLSig.Text = "ParityOK";
                txtLRate.Text = "0x0d";
                txtLLen.Text = lSignal.psdu_bytecnt.ToString();
            }
        }

        private void RestLSignal()
        {
            txtLSig.Text = m_noneText;
            txtLRate.Text = m_invalidText;
            txtLLen.Text = m_invalidText;
        }

        #endregion

        #region Display-Base
        private void RestBaseSignal()
        {
            txtDataRate.Text = m_invalidText;
            txtSymcnt.Text = m_invalidText;
            txtCodingRate.Text = m_invalidText;
            txtPSDULength.Text = m_invalidText;
            txtModeType.Text = m_invalidText;
        }
        #endregion        

        #region Rests

        /// <summary>
        /// Used when the whole VSA result is invalid. It resets all four groups, the same as each
        /// individual invalid branch in StartDisplay.
        /// </summary>
        private void ResetAllValue()
        {
            this.ResetVHTSignalA();
            this.ResetVHTSignalB();
            this.RestLSignal();
            this.RestBaseSignal();
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The menu items are cleared after the base cleanup has run.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_menuItems.Clear();
        }

        /// <summary>
        /// m_loaded is set only after the base handling and LoadedExternalProcess have finished.
        /// </summary>
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            this.LoadedExternalProcess();

            m_loaded = true;
        }

        #endregion
    }
}
