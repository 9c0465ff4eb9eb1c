/*
 * A board for managing the list of PN signal files held in the run settings: the user appends,
 * inserts, deletes and previews files, then uploads them to the test device. Items in
 * CurrentPNControlSetting are linked to files by FileIndex, and their FileExist, Length, Text and
 * Address are kept in step with the files. An upload starts in Accept, which joins every enabled,
 * loaded file into one buffer and calls UploadPNFiles with Progress as the progress callback.
 * Completion arrives separately through VSGProgressEvent. That event goes to BackToFileSelecting,
 * which on success marks the files uploaded and computes their start addresses. Reset runs once
 * per load cycle, guarded by m_loaded, which OnUnLoaded clears.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Common = WLAN.Meter.Common;
using Inf = WLAN.Meter.DynamicDataDisplay;
using Logging = WLAN.Meter.Logging;
using Resource = WLAN.Meter.LocalResource.Resource1;
using UnManagment = WLAN.Meter.UnManagment;
using Instr = WLAN.Meter.DeviceManager;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PNFilesBoard.xaml 的交互逻辑
    /// </summary>
    public partial class PNFilesBoard : VSGBaseControl, IDeviceControl
    {

        #region New Methed

        public PNFilesBoard()
        {
            this.InitializeComponent();
            // ItemsSource is set only in Reset, so the grid shows nothing until the control has
            // loaded.
            this.m_pnFileList = SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles;
            m_header = header;
        }

        /// <summary>
        /// Does nothing while the device is disconnected. Reloads every file first, then returns if
        /// every enabled, loaded file is already uploaded. Otherwise it locks the file grid and
        /// uploads. The grid is unlocked only in BackToFileSelecting, when the device reports a
        /// UploadPNFiles result.
        /// </summary>
        public void Accept()
        {
            // Device must be assigned before Accept runs, because the connection check is made
            // directly on it.
            if (!m_device.DeviceConnected())
            {
                return;
            }
            // The wait cursor stays up while each file is reloaded.
            this.Cursor = Cursors.Wait;
            foreach (Common.PNFileInformation pnFileInfo in m_pnFileList)
            {
                Instr.PNFileProcess.ReloadSignal(pnFileInfo);
            }

            this.Cursor = null;
            if (IsAllPNFilesUploaded())
            {
                return;
            }
            // Locks the grid, shows the progress panel and resets the bar; BackToFileSelecting
            // undoes the first two.
            fileSelectingGrid.IsEnabled = false;
            fileControlPanel.Visibility = Visibility.Visible;
            progressBar.Value = 0;
            //对启用的文件进行拼接
            int fileCount = m_pnFileList.Count;
            // Two passes over the list: the first sums sizes so the buffer is allocated once, and
            // the second copies in list order. For example, enabled, loaded files of 1000 and 500
            // bytes give a 1500-byte buffer with the second file at offset 1000. Disabled or
            // unloaded files are skipped in both passes, so the offsets match.
            int totalSize = 0;
            Common.PNFileInformation pnFile;
            for (int i = 0; i < fileCount; i++)
            {
                pnFile = m_pnFileList[i];
                if (pnFile.Enable && pnFile.FileLoaded)
                {
                    totalSize += pnFile.DataBuffer.Length;
                }
            }

            byte[] data = new byte[totalSize];
            int copyIndex = 0;
            for (int i = 0; i < fileCount; i++)
            {
                pnFile = m_pnFileList[i];
                if (pnFile.Enable && pnFile.FileLoaded)
                {
                    pnFile.DataBuffer.CopyTo(data, copyIndex);
                    copyIndex += pnFile.DataBuffer.Length;
                }
            }
            // Progress only moves the bar; the panel closes when VSGProgressEvent reports the
            // upload result.
            m_device.UploadPNFiles(data, Progress);
        }

        #endregion


        #region public api

        /// <summary>
        /// Runs once per load. It raises the static CurrentIndex to the highest Index already in
        /// the list and applies the current VSG data rate to every file. It then clears FileExist
        /// on every PN control item and binds the list to the grid.
        /// </summary>
        public void Reset()
        {
            if (!m_loaded)
            {
                foreach (Common.PNFileInformation PNFileInfo in m_pnFileList)
                {
                    if (PNFileInfo.Index > Common.PNFileInformation.CurrentIndex)
                    {
                        Common.PNFileInformation.CurrentIndex = PNFileInfo.Index;
                    }
                    PNFileInfo.DataRate = SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate;
                }

                foreach (Common.PNItemInformation PNItemInfo in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                {
                    // Items stay marked as having no file until a successful upload makes
                    // SetPNFilesUploaded set them again.
                    PNItemInfo.FileExist = false;
                }
                pnFilesView.ItemsSource = m_pnFileList;
                m_loaded = true;
            }
        }

        #endregion

        #region private api

        /// <summary>
        /// isComplete is the event's Valid flag. On failure no flags change; the panel is only
        /// hidden and the grid unlocked.
        /// </summary>
        private void BackToFileSelecting(bool isComplete)
        {
            if (isComplete)
            {
                // Must run before SetStartAddressOfPNFiles, which gives addresses only to files
                // whose Uploaded is already true.
                SetPNFilesUploaded(true);
                SetStartAddressOfPNFiles();
            }
            fileControlPanel.Visibility = Visibility.Hidden;
            fileSelectingGrid.IsEnabled = true;
        }

        /// <summary>
        /// Called here only with true. Enabled, loaded files become Uploaded and their linked items
        /// get FileExist true. Every other file gets Uploaded = !uploaded, which is false, and its
        /// items get FileExist false.
        /// </summary>
        private void SetPNFilesUploaded(bool uploaded)
        {
            foreach (Common.PNFileInformation pnFileInfo in m_pnFileList)
            {
                if (pnFileInfo.Enable && pnFileInfo.FileLoaded)
                {
                    pnFileInfo.Uploaded = uploaded;
                    foreach (Common.PNItemInformation PNItem in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                    {
                        if (PNItem.FileIndex == pnFileInfo.Index)
                        {
                            PNItem.FileExist = true;
                        }
                    }
                }
                else
                {
                    pnFileInfo.Uploaded = !uploaded;
                    foreach (Common.PNItemInformation PNItem in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                    {
                        if (PNItem.FileIndex == pnFileInfo.Index)
                        {
                            PNItem.FileExist = false;
                        }
                    }
                }
            }
        }

        private bool IsAllPNFilesUploaded()
        {
            foreach (Common.PNFileInformation PNFileInfo in m_pnFileList)
            {
                // Only enabled, loaded files count. An empty list returns true, so Accept then
                // returns without uploading.
                if (!PNFileInfo.Uploaded && PNFileInfo.Enable && PNFileInfo.FileLoaded)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 计算每一个pn file的起始地址
        /// </summary>
        private void SetStartAddressOfPNFiles()
        {
            // Addresses accumulate PrimaryDataLength over uploaded, enabled files in list order.
            // For example, lengths of 100 and 60 give StartAddress 0 and 100, and a skipped file
            // between them gets 0 without moving the running address. Item Length uses integer
            // division, so a DataLength of 100 gives 6.
            int startAddress = 0;
            for (int i = 0; i < m_pnFileList.Count; i++)
            {
                if (m_pnFileList[i].Uploaded && m_pnFileList[i].Enable)
                {
                    m_pnFileList[i].StartAddress = startAddress;
                    startAddress += m_pnFileList[i].PrimaryDataLength;
                    foreach (Common.PNItemInformation PNItem in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                    {
                        if (PNItem.FileIndex == m_pnFileList[i].Index)
                        {
                            PNItem.Length = m_pnFileList[i].DataLength / 16;
                            PNItem.Text = m_pnFileList[i].Text;
                            PNItem.Address = m_pnFileList[i].StartAddress;
                        }
                    }
                }
                else
                {
                    m_pnFileList[i].StartAddress = 0;
                }
            }
        }
        #endregion

        #region Event Handler
        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            // The new file goes at the end of the list, and the count limit is checked before the
            // dialog opens.
            int index = m_pnFileList.Count;
            if (index < Common.PNFileInformation.MaxPNCount)
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.CheckPathExists = true;
                fileDialog.ValidateNames = true;
                fileDialog.Title = m_dialogTitle;
                fileDialog.DefaultExt = Resource.OnlyCSVFileExtText;
                fileDialog.Filter = Resource.SignalFileFilterText;
                // Cancel, or a dialog that returns null, leaves the list unchanged.
                if (fileDialog.ShowDialog().GetValueOrDefault() == false)
                {
                    return;
                }
                // The loader receives the list, the insert position and the data rate as an int;
                // the code it returns selects the message shown.
                Common.ErrorCodeForLoadingPNFile errorCode = Instr.PNFileProcess.LoadSignalToList(m_pnFileList, index, fileDialog.FileName, (int)SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate);
                switch (errorCode)
                {
                    case Common.ErrorCodeForLoadingPNFile.PNFileOutOfMememry:
                        ReportHelper.ReportMessages(Resource.WT_ERR_OUT_OF_MEMText);
                        break;
                    case Common.ErrorCodeForLoadingPNFile.PNFileExists:
                        ReportHelper.ReportMessages(Resource.PNFileExistsText);
                        break;
                    case Common.ErrorCodeForLoadingPNFile.PNFileError:
                        ReportHelper.ReportMessages(Resource.PNFileErrorText);
                        break;
                    case Common.ErrorCodeForLoadingPNFile.PNFileOutOfSize:
                        // The "0,000" format groups thousands, so 1048576 appears as "1,048,576
                        // Byte".
                        ReportHelper.ReportMessages(string.Format(Resource.MaxSizeOfPNFileForamteText, Common.PNFileInformation.MaxPNSize.ToString("0,000") + " Byte"));
                        break;
                    case Common.ErrorCodeForLoadingPNFile.PNFileLoadSucceed:
                        break;
                    // Neither PNFileLoadSucceed nor PNFileNotOpened shows a message.
                    case Common.ErrorCodeForLoadingPNFile.PNFileNotOpened:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                ReportHelper.ReportMessages(string.Format(Resource.MaxCountOfPNFileForamteText, Common.PNFileInformation.MaxPNCount));
            }
        }

        /// <summary>
        /// Does nothing without a selected row. The file is loaded at the selected row; the limit
        /// check is the same as in btnAppend_Click.
        /// </summary>
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            int selectedIndex = pnFilesView.SelectedIndex;

            // SelectedIndex is -1 when no row is selected.
            if (selectedIndex > -1)
            {
                // The limit is checked against the list's count, not against the selected
                // position.
                int Index = m_pnFileList.Count;
                if (Index < Common.PNFileInformation.MaxPNCount)
                {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.CheckPathExists = true;
                    fileDialog.ValidateNames = true;
                    fileDialog.Title = m_dialogTitle;
                    fileDialog.DefaultExt = Resource.OnlyCSVFileExtText;
                    fileDialog.Filter = Resource.SignalFileFilterText;
                    if (fileDialog.ShowDialog().GetValueOrDefault() == false)
                    {
                        return;
                    }
                    Common.ErrorCodeForLoadingPNFile errorCode = Instr.PNFileProcess.LoadSignalToList(m_pnFileList, selectedIndex, fileDialog.FileName, (int)SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.DataRate);
                    switch (errorCode)
                    {
                        case Common.ErrorCodeForLoadingPNFile.PNFileOutOfMememry:
                            ReportHelper.ReportMessages(Resource.WT_ERR_OUT_OF_MEMText);
                            break;
                        case Common.ErrorCodeForLoadingPNFile.PNFileExists:
                            ReportHelper.ReportMessages(Resource.PNFileExistsText);
                            break;
                        case Common.ErrorCodeForLoadingPNFile.PNFileError:
                            ReportHelper.ReportMessages(Resource.PNFileErrorText);
                            break;
                        case Common.ErrorCodeForLoadingPNFile.PNFileOutOfSize:
                            ReportHelper.ReportMessages(string.Format(Resource.MaxSizeOfPNFileForamteText, Common.PNFileInformation.MaxPNSize.ToString("0,000") + " Byte"));
                            break;
                        case Common.ErrorCodeForLoadingPNFile.PNFileLoadSucceed:
                            break;
                        case Common.ErrorCodeForLoadingPNFile.PNFileNotOpened:
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    ReportHelper.ReportMessages(string.Format(Resource.MaxCountOfPNFileForamteText, Common.PNFileInformation.MaxPNCount));
                }
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (pnFilesView.SelectedItem != null)
            {
                Common.PNFileInformation fileInfo = pnFilesView.SelectedItem as Common.PNFileInformation;
                // Clears FileExist on the control items linked to the removed file's Index.
                Common.PNFileInformation.RemovePNFileInfo(fileInfo);
                m_pnFileList.Remove(fileInfo);
                foreach (Common.PNItemInformation PNItem in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                {
                    if (PNItem.FileIndex == fileInfo.Index)
                    {
                        PNItem.FileExist = false;
                    }
                }
            }
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            Accept();
        }

        private void Progress(int sendCount, int currentIndex)
        {
            this.Dispatcher.BeginInvoke(new Action(
                delegate
                {
                    // Multiplying before dividing keeps integer precision: sendCount 8 and
                    // currentIndex 3 give 300 / 8 = 37. BeginInvoke posts the update without
                    // blocking the caller.
                    progressBar.Value = currentIndex * 100 / sendCount;
                }), null);
        }
        #endregion

        #region Event Handles and NotifyProperties
        /// <summary>
        /// Every file is reloaded, then the selected file's buffer is drawn in m_diagramCtrl,
        /// provided the diagram is set and the file is loaded.
        /// </summary>
        protected void HandleDoubleClick(object sender, MouseButtonEventArgs e)
        {
            foreach (Common.PNFileInformation PNFileInfo in m_pnFileList)
            {
                Instr.PNFileProcess.ReloadSignal(PNFileInfo);
            }

            if (m_diagramCtrl != null)
            {
                Common.PNFileInformation fileInfo = pnFilesView.SelectedItem as Common.PNFileInformation;
                if (fileInfo != null && fileInfo.FileLoaded)
                {
                    m_diagramCtrl.DisPlayPNData(fileInfo.DataBuffer);
                }
            }
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            Reset();
        }

        /// <summary>
        /// Clearing m_loaded makes the next Loaded event run Reset again, which reapplies the data
        /// rate and clears FileExist.
        /// </summary>
        protected override void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if (m_loaded)
            {
                m_loaded = false;
            }
        }

        /// <summary>
        /// The tester-operator state of this board is the enabled state of the Accept button.
        /// </summary>
        protected override bool GetTesterOperatorEnable()
        {
            return btnAccept.IsEnabled;
        }

        protected override void EnableTesterOperator()
        {
            // Invoke lets these be called from non-UI threads and returns only after the button
            // has changed.
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnAccept.IsEnabled = true;
            }));
        }

        protected override void DisableTesterOperator()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnAccept.IsEnabled = false;
            }));
        }

        #endregion

        #region Interface
        public Instr.TestDevice Device
        {
            get { return m_device; }
            set
            {
                // Null and the current device are ignored, so the progress handler is never
                // subscribed twice to one device.
                if (value != null && value != m_device)
                {
                    SwitchTesterEvent(m_device, value);
                    m_device = value;
                }
            }
        }
        #endregion

        #region  MyRegion
        private void SwitchTesterEvent(Instr.TestDevice oldOne, Instr.TestDevice newOne)
        {
            if (oldOne != null)
            {
                oldOne.VSGProgressEvent -= VSGProgressEvent;
            }
            newOne.VSGProgressEvent += VSGProgressEvent;
        }

        private void VSGProgressEvent(Instr.TestDevice sender, Common.VSGEventArgs e)
        {
            // Ignores events from any device other than the current one and any operation type
            // other than UploadPNFiles.
            if (sender != null && m_device == sender && e != null && e.OperatorType == Common.TesterPNOperatorType.UploadPNFiles)
            {
                // BackToFileSelecting changes UI elements, so it is posted to the dispatcher
                // together with the captured event args.
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BackToFileSelecting(e.Valid);
                    }));
            }
        }
        #endregion

        #region  Constants and Variables
        private readonly string m_dialogTitle = Resource.OpenPNFileText;
        private ObservableCollection<Common.PNFileInformation> m_pnFileList;
        private Instr.TestDevice m_device;
        /// <summary>
        /// Set from elsewhere in the assembly; while it is null, a double-click only reloads the
        /// files.
        /// </summary>
        internal PNIQsingnalDiagram m_diagramCtrl;
        #endregion

    }
}
