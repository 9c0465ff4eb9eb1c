/*
 * Modal dialog for picking one entry from the subTypeView list. OK, Cancel, or a double-click on a
 * selected row sets DialogResult, and the caller then reads ItemSelected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WLAN.Meter.Controls {
    /// <summary>
    /// Interaction logic for SubTypeSelector.xaml
    /// </summary>
    public partial class SubTypeSelector : Window {
        public SubTypeSelector() {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }

        public System.Windows.Controls.ListView SelectorView {
            get{return this.subTypeView;}
        }

        public object ItemSelected {
            get { return this.subTypeView.SelectedItem; }
        }

        /// <summary>
        /// A double-click with nothing selected is ignored, so a double-click cannot accept the
        /// dialog without a selection.
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e) {
            if (this.subTypeView.SelectedItem != null) {
                this.DialogResult = true;
            }
        }
    }



}
