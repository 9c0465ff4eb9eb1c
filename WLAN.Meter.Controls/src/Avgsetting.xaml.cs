/*
 * Edits the averaging settings held in VSAResult.AvgParameters, with a check box for the enable
 * flag and a text box for the averaging count. BackupConfiguration copies the stored values into
 * the controls and clears the parent's changed flag, and user edits then set
 * m_acceptCtrl.IsChildChanged. Accept and Apply both run InputValid. It writes both values back
 * only when the count parses and is in range; otherwise it leaves the stored settings untouched
 * and marks the box red.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Ports;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;
using System.Windows.Threading;


namespace WLAN.Meter.Controls
{
    public partial class AvgSetting:BaseMenuControl
    {
        /// <summary>
        /// Last positive count seen by txtAvgTimes_TextChanged. The changed flag is raised only
        /// when a newly parsed count differs from it, so retyping the same number leaves the flag
        /// alone.
        /// </summary>
        int m_tempAvgTimes = 10; // record the TempAvg Times

        public AvgSetting()
        {
            InitializeComponent();
        }

        private void chboxFlag_Click(object sender, RoutedEventArgs e)
        {
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = true;
            }
        }

        /// <summary>
        /// the logic to valid input text
        /// </summary>
        /// <returns>yes:true</returns>
        private bool InputValid()
        {
            int times= -1;

            // The range is 1 to MaxAveragingTimes inclusive. Empty or non-numeric text fails
            // TryParse, so neither the count nor the enable flag is saved.
            if (int.TryParse(this.txtAvgTimes.Text, out times) && (times > 0 && times <= AveragingVSAResult.MaxAveragingTimes))// have to be a number and between 1~1000
            {
                // IsChecked is nullable, and comparing it with true stores false for an
                // indeterminate check box.
                VSAResult.AvgParameters.AveragingEnable = this.chboxFlag.IsChecked == true;
                VSAResult.AvgParameters.AveragingTimes = times;
                this.txtAvgTimes.BorderBrush = Brushes.Gray;
                
                return true;
            }
            else
            {
                this.txtAvgTimes.BorderBrush = Brushes.Red;
                
                return false;
            }
        }

        #region ----IMeunConfiguration----
      
        /// <summary>
        /// Reset tooltip and title
        /// </summary>
        public override void Reset()
        {
            txtAvgTimes.ToolTip = string.Format(WLAN.Meter.LocalResource.Resource1.EditWindowTextFormatText, 1, AveragingVSAResult.MaxAveragingTimes);
            m_title = WLAN.Meter.LocalResource.Resource1.AverageSettingText;
        }

        public override bool Accept()
        {
            return InputValid();
        }

        public override bool Apply()
        {
            return InputValid();
        }

        public override void BackupConfiguration()
        {
            chboxFlag.IsChecked = VSAResult.AvgParameters.AveragingEnable;
            txtAvgTimes.Text = VSAResult.AvgParameters.AveragingTimes.ToString();
            txtAvgTimes.BorderBrush = Brushes.Gray;
            // Setting Text above raises txtAvgTimes_TextChanged, which may mark the page changed,
            // so the flag is cleared only after the controls are loaded.
            if (m_acceptCtrl != null)
            {
                m_acceptCtrl.IsChildChanged = false;
            }
        }
        #endregion

        private void txtAvgTimes_TextChanged(object sender, TextChangedEventArgs e)
        {
            int avgTimes = 0;
            try
            {
                // int.Parse throws on empty, non-numeric or overflowing text, and the catch turns
                // that into a red border. The upper limit is checked only in InputValid.
                avgTimes = int.Parse(this.txtAvgTimes.Text);
                if (avgTimes <= 0)
                {
                    txtAvgTimes.BorderBrush = Brushes.Red;
                }
                else
                {
                    txtAvgTimes.BorderBrush = Brushes.Gray;
                    if (m_tempAvgTimes != avgTimes)
                    {
                        m_tempAvgTimes = avgTimes;
                        if (m_acceptCtrl != null)
                        {
                            m_acceptCtrl.IsChildChanged = true;
                        }
                    }
                }
            }
            catch
            {
                txtAvgTimes.BorderBrush = Brushes.Red;
            }
        }
    }

}
