/*
 * A settings page for the interface language and for resetting all settings. On load, the combo
 * box shows the culture stored in the culture file, or the first supported culture if the file is
 * missing, empty or unknown. Choosing another language writes its name back to that file and
 * offers a restart. The reset button asks first, then restarts on success or reports a file error.
 * Reset hides the accept control's button strip.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Controls;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// SoftStyle.xaml 的交互逻辑
    /// </summary>
    public partial class SoftStyle : BaseMenuControl
    {
        static readonly string m_culturePath = SoftWareSetting.CulturePath;
        public SoftStyle()
        {
            InitializeComponent();
            // The box lists the cultures in SupportedCultureList order, so its index is the list's.
            cboxLanguage.ItemsSource = CultureManager.SupportedCultureList;
            m_title = Resource1.StyleSettingText;
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            cboxLanguage.SelectedIndex = 0;//default
            if (File.Exists(m_culturePath))
            {
                string language = File.ReadAllText(m_culturePath);
                if ((language != string.Empty) && CultureManager.SupportedCultureList.Contains(language))
                {
                    cboxLanguage.SelectedIndex = CultureManager.SupportedCultureList.IndexOf(language);
                }
            }
            // The handler is attached only after the initial index is set, so showing the saved
            // language neither rewrites the file nor asks to restart.
            cboxLanguage.SelectionChanged += new SelectionChangedEventHandler(cboxLanguage_SelectionChanged);
        }

        private void cboxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The file is written before the prompt, so the choice is saved even if the user
            // declines the restart.
            File.WriteAllText(m_culturePath, CultureManager.SupportedCultureList[cboxLanguage.SelectedIndex]);
            if (MessageBox.Show(Resource1.RestartForLanguageText, Resource1.MessageBoxTipText, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Restart();
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Resource1.RestSettingsTipText, Resource1.MessageBoxTipText, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // A false result means the reset failed, and the application keeps running without
                // a restart.
                if (SoftWareSetting.SoftWareRunSetting.ResetSettings())
                {
                    Restart();
                }
                else
                {
                    ReportHelper.ReportMessages("Failed, IO.File Exception!");
                }
            }
        }

        private void Restart()
        {
            SoftWareSetting.SoftWareRunSetting.Restart();
        }

        public override void Reset()
        {
            if (m_acceptCtrl!=null)
            {
                m_acceptCtrl.DisplayButtonStrip = false; 
            }
        }
        
    }
}
