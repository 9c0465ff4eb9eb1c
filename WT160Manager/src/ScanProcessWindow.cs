/*
 * Edits the shared static scan settings on MainWindow: on load the controls are filled from
 * MainWindow.ScanParemeter, and OK writes them back either as a broadcast scan or as a start
 * address plus end index. The dialog closes with true only when the new settings were stored, and
 * only then does MainWindow refresh its range text.
 */
using System.Windows;
using System.Windows.Controls;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for ScanProcessWindow.xaml
    /// </summary>
    public partial class ScanProcessWindow : Window
    {
        public ScanProcessWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ScanProcessWindow_Loaded);
        }

        /// <summary>
        /// Initalize window control according to scanning parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScanProcessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            radbtn_broadcasting.IsChecked = MainWindow.ScanParemeter.IsBroadcastingScan;
            radbtn_range.IsChecked = !MainWindow.ScanParemeter.IsBroadcastingScan;
            ipCtrl.IPResult = MainWindow.ScanParemeter.StartIP;
            numEndCtrl.Text = MainWindow.ScanParemeter.EndIndex;            
        }

        /// <summary>
        /// re-config the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (radbtn_broadcasting.IsChecked == true)
            {
                // Choosing broadcast only sets the flag; StartIP and EndIndex keep their last
                // values.
                MainWindow.ScanParemeter.IsBroadcastingScan = true;
            }
            else
            {
                // StartIP is assigned before EndIndexValid runs and put back when the end index is
                // rejected, so a failed OK leaves the previous range in place.
                string startIp = MainWindow.ScanParemeter.StartIP;
                MainWindow.ScanParemeter.StartIP = ipCtrl.IPResult;

                //need to check if the user input start ip is bigger than end index
                if (MainWindow.ScanParemeter.EndIndexValid(numEndCtrl.Text))
                {
                    MainWindow.ScanParemeter.EndIndex = numEndCtrl.Text;
                    MainWindow.ScanParemeter.IsBroadcastingScan = false;
                }
                else
                {
                    MessageBox.Show("The end of the range needs to be bigger than the begining of the range");
                    MainWindow.ScanParemeter.StartIP = startIp;
                    // Returning without setting DialogResult keeps the window open for another
                    // try.
                    return;
                }                
            }
            
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
