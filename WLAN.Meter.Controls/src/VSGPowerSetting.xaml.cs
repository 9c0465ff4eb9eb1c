using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// A control used for setting for VSG Data Rate
    /// </summary>
    public partial class VSGDataRateSetting : BaseMenuControl
    {
        /// <summary>
        /// Sets up a new instance of this class
        /// </summary>
        public VSGDataRateSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// verify the input
        /// </summary>
        /// <returns>return true if the input valid, otherwise false</returns>
        private bool InputValid()
        {
            bool parseOk = false;
            double powerValue = 0.0f;

            // Parsed with the current culture. NaN and infinity fail the range test, so only
            // finite values from 1 to 160 inclusive pass.
            parseOk = double.TryParse(txtDataRate.Text, out powerValue);
            if (parseOk && powerValue >= 1 && powerValue <= 160)
            {
                // The prompt appears only when the rate differs. Answering No still returns true
                // but leaves the stored rate and the file states unchanged.
                if (SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate != powerValue
                    && MessageBox.Show(WLAN.Meter.LocalResource.Resource1.PNFileReloadTipText,
                     WLAN.Meter.LocalResource.Resource1.MessageBoxTipText,
                     MessageBoxButton.YesNo,
                     MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    //Reset PN file status 
                    foreach (var item in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles)
                    {
                        // Files loaded at the old rate must be uploaded and loaded again. Their
                        // status is cleared and they take the new rate.
                        item.Uploaded = false;
                        item.FileLoaded = false;
                        item.DataRate = powerValue;
                    }

                    foreach (var item in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                    {
                        item.FileExist = false;
                    }
                    // The stored rate changes only after every file entry has been reset.
                    SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate = powerValue;
                }

                // Gray replaces a red border left by an earlier invalid entry.
                txtDataRate.BorderBrush = Brushes.Gray;
                return true;
            }
            else
            {
                txtDataRate.BorderBrush = Brushes.Red;
                return false;
            }
        }

        /// <summary>
        /// called when click 'Accept' and return true if the configuration valid
        /// </summary>
        /// <returns>true if accepted, otherwise false</returns>
        public override bool Accept()
        {
            return InputValid();
        }

        /// <summary>
        /// called when click 'Apply' and return true if the configuration valid
        /// </summary>
        /// <returns>true if accepted, otherwise false</returns>
        public override bool Apply()
        {
            return InputValid();
        }

        /// <summary>
        /// backup software configuration for cancel option
        /// </summary>
        public override void BackupConfiguration()
        {
            // ToString uses the current culture, which matches the TryParse in InputValid.
            txtDataRate.Text = SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate.ToString();
            txtDataRate.BorderBrush = Brushes.Gray;
        }

        /// <summary>
        /// override from base Control
        /// </summary>
        public override void Reset()
        {
            //Format text
            txtDataRate.ToolTip = string.Format(WLAN.Meter.LocalResource.Resource1.EditWindowTextFormatText, 1, 160);

            // The title is reassigned from the localized resources every time Reset runs.
            m_title = WLAN.Meter.LocalResource.Resource1.DataRateSettingText;
        }
    }
}
