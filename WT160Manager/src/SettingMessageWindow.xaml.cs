/*
 * A stateless confirmation dialog. OK sets DialogResult to true and Cancel sets it to false. That
 * closes a window opened with ShowDialog and becomes ShowDialog's return value.
 */
using System.Windows;
using System.Windows.Controls;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for SettingMessageWindow.xaml
    /// </summary>
    public partial class SettingMessageWindow : Window
    {
        public SettingMessageWindow()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
