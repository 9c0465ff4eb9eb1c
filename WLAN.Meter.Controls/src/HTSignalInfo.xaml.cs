/*
 * Shows the HT-SIG, L-SIG and packet fields of the current VSA result in the text fields of a WPF
 * control. StartDisplay reads the main board's test result and, for each of the three groups,
 * either fills the fields from the result or resets them when that group is not valid. When there
 * is no main board or the whole result is invalid, every field is reset. Reset fields show "None"
 * on the two status lines and the localized invalid-value text everywhere else.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.UnManagment;
using WLAN.Meter.DeviceManager;
using System.Windows.Resources;
using Microsoft.Win32;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for HTSignalInfo.xaml
    /// </summary>
    public partial class HTSignalInfo : VsaDisplayingControl
    {
        private static readonly string m_noneText = "None";
        /// <summary>
        /// Localized text shown in every field whose value is not available; it is read once, when
        /// the type is initialized.
        /// </summary>
        private static readonly string m_invalidText = LocalResource.Resource1.InvalidValueText;
        public HTSignalInfo()
        {
            this.InitializeComponent();
        }
        #region Private Function
        /// <summary>
        /// Opens the context menu on a right button press, unless an earlier handler has already
        /// handled the event or no menu is attached.
        /// </summary>
        private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!e.Handled && e.ChangedButton == MouseButton.Right && this.ContextMenu != null)
            {
                this.ContextMenu.IsOpen = true;
            }
        }

        protected override void StartDisplay()
        {
            // The null test runs first so that m_mainBorad is never dereferenced when absent. Each
            // group flag below then decides, independently, whether that group is shown or reset.
            if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid)
            {
                if (m_mainBorad.TestVsaResult.HTSignalValid)
                {
                    DisplayHTSignal(m_mainBorad.TestVsaResult.HTSignal);
                }
                else
                {
                    ResetHTSignal();
                }

                if (m_mainBorad.TestVsaResult.LSignalValid)
                {
                    DisplayLSignal(m_mainBorad.TestVsaResult.LSignal);
                }
                else
                {
                    RestLSignal();
                }

                if (m_mainBorad.TestVsaResult.PackageReslut.Valid)
                {
                    // Values are shown as concatenated text, so a data rate of 54 gives "54Mbps";
                    // coding rate and modulation type use the enumeration description from
                    // ResultParamters.
                    txtDataRate.Text = m_mainBorad.TestVsaResult.PackageReslut.DataRate + "Mbps";
                    txtSymcnt.Text = m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.SymbolCount.ToString();
                    txtCodingRate.Text = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.CodingRate);
                    txtPSDULength.Text = m_mainBorad.TestVsaResult.PackageReslut.BytesCountInPSUD.ToString();
                    txtModeType.Text = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.ModulationType);

                }
                else
                {
                    RestBaseSignal();
                }
            }
            else
            {
                ResetAllValue();
            }


        }

        public override void Dispose()
        {
            // The menu item collection is cleared after the base cleanup has run.
            base.Dispose();
            m_menuItems.Clear();
        }

       
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            LoadedExternalProcess();
            // The loaded flag is set only after the base handler and LoadedExternalProcess have
            // both run.
            m_loaded = true;
        }

        private void DisplayHTSignal(WLAN.Meter.UnManagment.StructuresDefinition.st11N_HTSig htSignal)
        {
                // The structure's own flag is checked as well, so the fields are reset when
                // validflag is zero even if the result reports HT-SIG as valid.
                if (htSignal.validflag != 0)
                {
                    txtHTSig.Text = htSignal.crc_passed != 0 ? "CRCPassed" : "CRCFailed";
                    txtMCS.Text = htSignal.mcs_index.ToString();
                    txtCBW.Text = htSignal.CBW.ToString() + "MHz";
                    txtHTLen.Text = htSignal.psdulen.ToString();
                    // Flag fields display N for zero and Y for any other value.
                    txtSmooth.Text = htSignal.smoothing == 0 ? "N" : "Y";
                    txtNotSnd.Text = htSignal.not_sounding == 0 ? "N" : "Y";
                    txtResrvd.Text = htSignal.reserved.ToString();
                    txtAggreg.Text = htSignal.aggregation == 0 ? "N" : "Y";
                    txtSTBC.Text = htSignal.STBC_num.ToString();
                    txtFECCode.Text = htSignal.FEC_code == 0 ? "N" : "Y";
                    txtShortGI.Text = htSignal.short_GI == 0 ? "N" : "Y";
                    txtExtSStrms.Text = htSignal.ext_ESS.ToString();
                    // CRC and tail bits are shown as lowercase hex with a 0x prefix; for example,
                    // 26 becomes 0x1a.
                    txtCRC.Text = "0x" + htSignal.crc.ToString("x");
                    txtTail.Text = "0x" + htSignal.tailbits.ToString("x");
                }
                else
                {
                    ResetHTSignal();
                }
        }
      
        private void ResetHTSignal()
        {
            txtHTSig.Text = m_noneText;
            txtMCS.Text = m_invalidText;
            txtCBW.Text = m_invalidText;
            txtHTLen.Text = m_invalidText;
            txtSmooth.Text = m_invalidText;
            txtNotSnd.Text = m_invalidText;
            txtResrvd.Text = m_invalidText;
            txtAggreg.Text = m_invalidText;
            txtSTBC.Text = m_invalidText;
            txtFECCode.Text = m_invalidText;
            txtShortGI.Text = m_invalidText;
            txtExtSStrms.Text = m_invalidText;
            txtCRC.Text = m_invalidText;
            txtTail.Text = m_invalidText;
        }

        private void DisplayLSignal(WLAN.Meter.UnManagment.StructuresDefinition.st11AG_LSig lSignal)
        {

            if (lSignal.validflag != 0)
            {
                // The status and rate texts are fixed strings and are not read from lSignal; only
                // reserved, length, parity and tail come from the structure.
                txtLSig.Text = "ParityOK";
                txtLRate.Text = "0x0d";
                txtLResrvd.Text = lSignal.resrvd.ToString();
                txtLLen.Text = lSignal.psdu_bytecnt.ToString();
                txtLParity.Text = lSignal.parity.ToString();
                txtLTail.Text = "0x" + lSignal.tail.ToString("x");
            }
             else
             {
                RestLSignal();
             }


        }
        private void RestLSignal()
        {
            txtLSig.Text = m_noneText;
            txtLRate.Text = m_invalidText;
            txtLResrvd.Text = m_invalidText;
            txtLLen.Text = m_invalidText;
            txtLParity.Text = m_invalidText;
            txtLTail.Text = m_invalidText;
        }
       
        private void RestBaseSignal()
        {
            txtDataRate.Text = m_invalidText;
            txtSymcnt.Text = m_invalidText;
            txtCodingRate.Text = m_invalidText;
            txtPSDULength.Text = m_invalidText;
            txtModeType.Text = m_invalidText;
        }


        /// <summary>
        /// Resets all three groups; StartDisplay calls it when there is no valid result to show.
        /// </summary>
        private void ResetAllValue()
        {
            ResetHTSignal();
            RestLSignal();
            RestBaseSignal();
        }
        
        #endregion
    }
}
