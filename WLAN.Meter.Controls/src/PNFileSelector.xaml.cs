/*
 * Modal dialog for picking one uploaded PN file from the global run settings. When the window
 * loads, the uploaded entries of CurrentPNFiles go into the combo box and the first one is
 * selected. Each selection shows its data length and description. OK stores the selection and sets
 * DialogResult to true, so callers read SelectedFileInfo only after ShowDialog returns true;
 * otherwise it stays null.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for PNFileSelector.xaml
    /// </summary>
    public partial class PNFileSelector : Window
    {
        /// <summary>
        /// Set only by OK, and only when an item is selected.
        /// </summary>
        PNFileInformation m_fileInfo;
        internal PNFileInformation SelectedFileInfo
        {
            get
            {
                return m_fileInfo;
            }
        }
        public PNFileSelector()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PNFileSelector_Loaded);
        }

        private void PNFileSelector_Loaded(object sender, RoutedEventArgs e)
        {
            //init by global file
            if (SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles.Count > 0)
            {
                ObservableCollection<PNFileInformation> allCollection = new ObservableCollection<PNFileInformation>();
                foreach (PNFileInformation file in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles)
                {
                    if (file.Uploaded)
                    {
                        allCollection.Add(file);
                    }
                }
                // With no uploaded files the combo box stays empty, and OK then returns false.
                if (allCollection.Count > 0)
                {
                    cboxPNFiles.DataContext = allCollection;
                    cboxPNFiles.SelectedIndex = 0;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            PNFileInformation fileInfo = cboxPNFiles.SelectedItem as PNFileInformation;
            if (fileInfo != null)
            {
                m_fileInfo = fileInfo;
                // Setting DialogResult closes the window and ends ShowDialog with this value.
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void cboxPNFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PNFileInformation fileInfo = cboxPNFiles.SelectedItem as PNFileInformation;
            if (fileInfo != null)
            {
                // The format arguments are the data length, a line break and the description.
                runDetail.Text = string.Format(WLAN.Meter.LocalResource.Resource1.PNFileDetailForamtText, fileInfo.DataLength, 
                    Environment.NewLine, fileInfo.Descreption);
            }
        }
    }
}
