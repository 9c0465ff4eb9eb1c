/*
 * Stateless yes/no dialog. OK sets DialogResult to true and Cancel sets it to false, which closes
 * a window shown with ShowDialog and returns that value.
 */
using System.Windows;
using System.Windows.Controls;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for UpgradeMessageWindow.xaml
    /// </summary>
    public partial class UpgradeMessageWindow : Window
    {
        public UpgradeMessageWindow()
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
