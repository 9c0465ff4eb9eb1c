/*
 * Edits the list of PN items for the signal generator and sends the enabled ones to the device.
 * The list is the CurrentPNControlSetting collection taken from the run setting. Every add, insert
 * and delete is repeated on m_pnStatauStrip at the same position, so the strip and the grid stay
 * in step. Accept turns the enabled items into a PNItemConfig array and calls WritTxConfig. The
 * grid stays disabled until the device raises a PNConfig progress event, which SendingCompleted
 * handles on the UI thread. The Device setter moves that event subscription from the old device to
 * the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using System.Collections.ObjectModel;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PNItemConfigGridControl.xaml 的交互逻辑
    /// </summary>
    public partial class PNItemGridControl : VSGBaseControl, IDeviceControl
    {
        /// <summary>
        /// A static counter shared by every instance, giving the Index of the next new item.
        /// Resetting raises it past every Index present at load, and each created item then takes
        /// the current value and increments it.
        /// </summary>
        private static int ItemIndex = 0;
        private ObservableCollection<PNItemInformation> m_pnItemList;
        /// <summary>
        /// Resetting skips the strip when it is null. The button handlers use it without a check,
        /// so it must be set before any of them runs.
        /// </summary>
        internal GlobalPNStatauStrip m_pnStatauStrip;
        private TestDevice m_device;
        public PNItemGridControl()
        {
            InitializeComponent();
            m_header = header;
            m_pnItemList = SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting;
        }

        private void btnAppend_Click(object sender, RoutedEventArgs e)
        {
            // Once MaxPNCount is reached, no selector opens. A formatted message reports the limit
            // instead.
            int count = m_pnItemList.Count;
            if (count < PNFileInformation.MaxPNCount)
            {
                PNItemInformation item = CreatPNItemFromPNFileList();
                // A cancelled selector dialog returns null, and then nothing is added.
                if (item != null)
                {
                    this.m_pnStatauStrip.AddControlByPNItem(item);
                    this.m_pnItemList.Add(item);
                }
            }
            else
            {
                ReportHelper.ReportMessages(string.Format(Resource1.MaxCountOfPNFileForamteText, PNFileInformation.MaxPNCount));
            }
        }

        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            // Insert needs a selected row. With none, the index is -1 and nothing happens, with no
            // message. The new item goes in at the selected position, in both the strip and the
            // list.
            int index = this.pnItemsView.SelectedIndex;
            if (index > -1)
            {
                int count = m_pnItemList.Count;
                if (count < PNFileInformation.MaxPNCount)
                {
                    PNItemInformation item = CreatPNItemFromPNFileList();
                    if (item != null)
                    {
                        this.m_pnStatauStrip.InsertControlByPNItem(index, item);
                        this.m_pnItemList.Insert(index, item);
                    }
                }
                else 
                {
                    ReportHelper.ReportMessages(string.Format(Resource1.MaxCountOfPNFileForamteText, PNFileInformation.MaxPNCount));
                }
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.pnItemsView.SelectedItem != null)
            {
                PNItemInformation pnItem = this.pnItemsView.SelectedItem as PNItemInformation;
                // The selected index is read while the item is still in the list, so the strip and
                // the list lose the same position.
                this.m_pnStatauStrip.RemoveControlByIndex(this.pnItemsView.SelectedIndex);
                this.m_pnItemList.Remove(pnItem);
            }
        }

        private void btnAccept_Click(object sender, RoutedEventArgs e)
        {
            // Without a connected device, Accept does nothing and reports nothing.
            if (!m_device.DeviceConnected())
            {
                return;
            }
            if (this.m_pnItemList.Count > 0)
            {
                ObservableCollection<PNItemInformation> enableItems = new ObservableCollection<PNItemInformation>();
                foreach (PNItemInformation item in this.m_pnItemList)
                {
                    if (item.Enable)
                    {
                        enableItems.Add(item);
                    }
                }
                if (enableItems.Count > 0)
                {
                    // The grid stays disabled until the PNConfig progress event calls
                    // SendingCompleted.
                    this.SetSendingStataus(true);
                    // Disabled items are skipped, so the sending array renumbers from 0. For
                    // example, items A (enabled), B (disabled) and C (enabled) are sent as slots 0
                    // and 1, with SendingCount 2.
                    StructuresDefinition.PNGlobalSetting pnGlobalSetting;
                    pnGlobalSetting.StartIndex = 0;
                    pnGlobalSetting.SendingCount = enableItems.Count;
                    StructuresDefinition.PNItemConfig[] sendingItems = new StructuresDefinition.PNItemConfig[enableItems.Count];
                    for (int i = 0; i < enableItems.Count; i++)
                    {
                        sendingItems[i].Address = enableItems[i].Address;
                        // Each gap is scaled by GapTransferIndex, and the int cast then truncates
                        // it toward zero.
                        sendingItems[i].HG = (int)(enableItems[i].HeaderGap * PNItemInformation.GapTransferIndex);
                        sendingItems[i].IFG = (int)(enableItems[i].IFGap * PNItemInformation.GapTransferIndex);
                        // An odd length is rounded down to the next even value: 1001 is sent as
                        // 1000, and 1000 is sent unchanged.
                        if ((enableItems[i].Length & 1) != 0)
                        {
                            sendingItems[i].Length = enableItems[i].Length - 1;
                        }
                        else
                        {
                            sendingItems[i].Length = enableItems[i].Length;
                        }
                        sendingItems[i].PG = (int)(enableItems[i].PGap * PNItemInformation.GapTransferIndex);
                        sendingItems[i].RepeatCount = enableItems[i].RepeatCount;
                    }
                    m_device.WritTxConfig(pnGlobalSetting, sendingItems);
                }
            }
        }
        /// <summary>
        /// Runs only on the first load. It binds the grid to the list and adds a strip entry for
        /// each item already present.
        /// </summary>
        private void Resetting()
        {
            foreach (PNItemInformation item in m_pnItemList)
            {
                if (item.Index >= ItemIndex)
                {
                    ItemIndex = item.Index + 1;
                }
            }
            this.pnItemsView.ItemsSource = m_pnItemList;
            if (this.m_pnStatauStrip != null)
            {
                foreach (PNItemInformation item in m_pnItemList)
                {
                    this.m_pnStatauStrip.AddControlByPNItem(item);
                }
            }
        }
        /// <summary>
        /// Disabling mainGrid blocks all editing, Accept included, while a configuration is being
        /// sent.
        /// </summary>
        private void SetSendingStataus(bool isSendingData)
        {
            this.mainGrid.IsEnabled = !isSendingData;
        }
        /// <summary>
        /// The grid is re-enabled whatever the outcome. Only on success does each item's Uploaded
        /// flag take its Enable value; on failure the flags stay unchanged.
        /// </summary>
        private void SendingCompleted(bool isComplete)
        {
            this.SetSendingStataus(false);
            if (isComplete)
            {
                foreach (PNItemInformation item in m_pnItemList)
                {
                    if (item.Enable)
                    {
                        item.Uploaded = true;
                    }
                    else
                    {
                        item.Uploaded = false;
                    }
                }
            }
        }
        private PNItemInformation CreatPNItemFromPNFileList()
        {
            PNItemInformation item = null;
            PNFileSelector pnFileSelector = new PNFileSelector();
            if (pnFileSelector.ShowDialog() == true)
            {
                PNFileInformation pnFileInfo = pnFileSelector.SelectedFileInfo;
                // Length is DataLength divided by 16 in integer division, so 4100 gives 256. Index
                // is taken from the shared counter, which then increments.
                item = new PNItemInformation { Index = ItemIndex++, FileIndex = pnFileInfo.Index, Length = pnFileInfo.DataLength/16, Text = pnFileInfo.Text, Address = pnFileInfo.StartAddress };
            }
            return item;
        }
        #region OverWriting
        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // base.OnLoaded and Resetting run only on the first load, so the strip is not filled
            // twice. Later loads do nothing.
            if (!m_loaded)
            {
                base.OnLoaded(sender, e);
                Resetting();
                m_loaded = true;
            }
        }
        protected override bool GetTesterOperatorEnable()
        {
            return btnAccept.IsEnabled;
        }
        protected override void EnableTesterOperator()
        {
            // Dispatcher.Invoke runs the change on the UI thread and blocks the caller until it is
            // done, so these methods can be called from a worker thread.
            this.Dispatcher.Invoke(new Action(() => { btnAccept.IsEnabled = true; }));
        }
        protected override void DisableTesterOperator()
        {
            this.Dispatcher.Invoke(new Action(() => { btnAccept.IsEnabled = false; }));
        }
        #endregion
        #region IDeviceControl Members

        public TestDevice Device
        {
            get
            {
                return m_device;
            }
            set
            {
                // A null device or the current one is ignored. The handler is moved before
                // m_device changes, because SwitchTesterEvent needs the old value.
                if (value != null && value != m_device)
                {
                    SwitchTesterEvent(m_device, value);
                    m_device = value;
                }
            }
        }
        private void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            if (oldOne != null)
            {
                // Removal works with a freshly built delegate because delegate equality compares
                // the target and the method.
                oldOne.VSGProgressEvent -= new TestDevice.VSGProgressEventHandler(VSGProgressEvent);
            }
            newOne.VSGProgressEvent += new TestDevice.VSGProgressEventHandler(VSGProgressEvent);
        }
        private void VSGProgressEvent(TestDevice sender, VSGEventArgs e)
        {
            // Events from any other device, or of any operation type other than PNConfig, are
            // ignored. BeginInvoke queues the completion on the UI thread without waiting, and
            // e.Valid tells it whether the send succeeded.
            if (sender != null && m_device == sender
                && e != null && e.OperatorType == TesterPNOperatorType.PNConfig)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.SendingCompleted(e.Valid);
                }));
            }
        }
        #endregion
    }
}
