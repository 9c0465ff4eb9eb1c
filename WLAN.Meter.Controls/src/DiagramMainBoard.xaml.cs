/*
 * Hosts the analyser (VSA) and generator (VSG) chart pages and switches between them. It keeps one
 * collection of child chart controls per display mode in a dictionary that is filled on the first
 * Loaded. Capture results from the current test device arrive through VsaTestingCompleteEvent and
 * are copied into the shared VSA result. A dispatcher callback then runs the auto-range step,
 * restarts the charts and tells the device that display is complete. Change notifications on the
 * shared VSA and VSG parameter objects drive reconfiguration while waiting for a trigger,
 * auto-range restarts and chart-type remapping when the standard changes. A flag paired with a
 * ManualResetEvent marks when charts are being updated, so the layout-template worker thread can
 * wait before it clears them.
 */
namespace WLAN.Meter.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Threading;
    using System.Windows.Threading;
    using System.Windows.Media;
    using System.ComponentModel;
    using System.Windows.Documents;
    using Common;
    using DeviceManager;
    using LocalResource;
    using static SoftWareSetting;


    /// <summary>
    /// Mainboard控件，切换和管理子控件。
    /// </summary>
    public partial class DiagramMainBoard : DeviceUserControlBase
    {
        #region Fields(10)

        /// <summary>
        /// 各子显示控件集合
        /// </summary>
        private Dictionary<DisplayMode, ObservableCollection<IMainBoardControl>> m_allNormalItemDictionary = new Dictionary<DisplayMode, ObservableCollection<IMainBoardControl>>();

        /// <summary>
        /// 当前VSA数据结果
        /// </summary>
        private VSAResult m_vsaResult = SoftWareSetting.SoftWareRunSetting.CurrentVsaResult;

        /// <summary>
        /// 当前VSG数据结果
        /// </summary>
        private VSGResult m_vsgResult = SoftWareSetting.SoftWareRunSetting.CurrentVsgResult;

        /// <summary>
        /// VSA显示参数信息
        /// </summary>
        private MainBoradSetting m_layoutSetting = SoftWareSetting.SoftWareRunSetting.RunSetting.VsaLayoutSetting;

        /// <summary>
        /// VSA操作信号量
        /// </summary>
        private ManualResetEvent m_vsaOperatingCompleteEvent = new ManualResetEvent(false);

        /// <summary>
        /// One instance is reused for every status message. ProcessNewInformation overwrites its
        /// Exception and NewDescription and passes this same object each time, so a handler that
        /// keeps the reference sees later messages replace earlier ones.
        /// </summary>
        private StatusEventArgs m_statusArgs = new StatusEventArgs();

        /// <summary>
        /// 是否正在切换VSA模板
        /// </summary>
        private bool m_isSwitchingVsa = false;

        /// <summary>
        /// 是否已经加载
        /// </summary>
        private bool m_loaded = false;

        /// <summary>
        /// 是否正在进行VSA操作
        /// </summary>
        private bool m_isVsaOperating = false;

        /// <summary>
        /// 当前VSA的参数设置
        /// </summary>
        private VSAParameters m_vsaParamters = null;

        /// <summary>
        /// 自动幅度控制参数
        /// </summary>
        private AutoRangeParameters m_autoParameters = null;

        /// <summary>
        /// 是否正在重新启动VSA
        /// </summary>
        private bool m_reStartingVsa = false;

        /// <summary>
        /// 总结果（字符串）
        /// </summary>
        private List<string> m_totalResults = new List<string>();

        /// <summary>
        /// 显示模式依赖属性
        /// </summary>
        public static readonly DependencyProperty DisPlayModeProperty = DependencyProperty.Register("DisPlayMode", typeof(DisplayMode), typeof(DiagramMainBoard), new UIPropertyMetadata(DisplayMode.VSA, OnDisplayModeChanged));
        #endregion Fields

        #region Constructors(1)

        /// <summary>
        /// 构造
        /// </summary>
        public DiagramMainBoard()
        {
            // Only the XAML parts are built here. The mode dictionary, parameter bindings,
            // auto-range state and device hooks are set up in UserControl_Loaded, so most members
            // need the control loaded first.
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Events(2)

        /// <summary>
        /// 信息变化
        /// </summary>
        public event StatusEventHandler RaiseNewInformation;

        /// <summary>
        /// 改变布局
        /// </summary>
        public event MainBoardLayoutChangedEventHandler LayoutChanged;

        #endregion Events

        #region Properties(10)

        /// <summary>
        /// 测试的VSA结果
        /// </summary>
        public VSAResult TestVsaResult
        {
            // Returns the run-setting result object captured at construction. ProcessDataForUI
            // copies each capture into this same instance rather than replacing it, so a caller
            // holding it sees new data.
            get { return m_vsaResult; }
        }

        /// <summary>
        /// 测试的VSG结果
        /// </summary>
        public VSGResult TestVsgResult
        {
            // This is the VSG counterpart. It is cleared right after VSG children show it, in the
            // NeedUpdatePnInfo branch of VsgParamters_PropertyChanged.
            get { return m_vsgResult; }
        }

        /// <summary>
        /// 显示模式
        /// </summary>
        public DisplayMode DisPlayMode
        {
            get
            {
                // Backed by DisPlayModeProperty, which defaults to VSA. Setting a different value
                // runs OnDisplayModeChanged.
                return (DisplayMode)GetValue(DisPlayModeProperty);
            }
            set
            {
                SetValue(DisPlayModeProperty, value);
            }
        }

        /// <summary>
        /// VSA布局类型
        /// </summary>
        public MainBoardControlLayout VsaLayoutType
        {
            get
            {
                // Reads and writes go straight to the shared run-setting layout object, so the
                // value is saved by SaveSetting and overwritten by RecallSetting.
                return m_layoutSetting.VSALayoutType;
            }
            set
            {
                // Assigning the current layout again does nothing: the template board is not
                // touched and LayoutChanged is not raised.
                if (m_layoutSetting.VSALayoutType != value)
                {
                    // When collapsing to one chart, the type of the currently selected container
                    // becomes slot one and a re-layout is flagged. ResetVsaType then gives the
                    // single remaining chart that type once the new template has been attached.
                    // With no selected container, the saved slots are used unchanged.
                    if (value == MainBoardControlLayout.SingleControl && null != VsaControlContainer.CurrentContainer)
                    {
                        m_layoutSetting.NeedReLayout = true;
                        m_layoutSetting.VSAControl1 = VsaControlContainer.CurrentContainer.VsaType;
                    }

                    // The template board gets the new layout before the setting does. The board
                    // then reports back through VsaLayoutChanged, which starts the background
                    // control swap.
                    vsaTemplateBoard.LayoutType = value;
                    m_layoutSetting.VSALayoutType = value;
                    // Handlers receive null event arguments and must read the new layout from
                    // VsaLayoutType or Setting.
                    if (null != LayoutChanged)
                    {
                        LayoutChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// VSA 部分的图表集合
        /// </summary>
        public ObservableCollection<IMainBoardControl> VSAControls
        {
            get
            {
                // The VSA entry exists only after InitializeBoardList has run on the first Loaded;
                // before that this returns null. SaveVsaLayout and ResetVsaType read Count from it
                // directly, so they need the board loaded first.
                if (m_allNormalItemDictionary.ContainsKey(DisplayMode.VSA))
                {
                    return m_allNormalItemDictionary[DisplayMode.VSA];
                }
                return null;
            }
        }

        /// <summary>
        /// VSA布局参数
        /// </summary>
        public MainBoradSetting Setting
        {
            // Returns the same shared object that VsaLayoutType reads, including the six
            // chart-type slots and the NeedReLayout flag.
            get { return m_layoutSetting; }
        }

        /// <summary>
        /// 纯结果集合
        /// </summary>
        internal List<string> GlobalResults
        {
            get
            {
                // Returns the live list rather than a copy. The first Loaded adds a single empty
                // string to it.
                return m_totalResults;
            }
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        public bool LoadedComplete
        {
            // Becomes true at the end of the first Loaded and stays true after Unloaded, so a
            // later Loaded only re-adds the device display process.
            get { return m_loaded; }
        }

        /// <summary>
        /// 背景画刷
        /// </summary>
        public Brush BackGroudBrush
        {
            get
            {
                return this.Background;
            }
            set
            {
                // Pushes the brush to every child in all three mode collections. Controls added
                // later through SetBoardItem do not receive it automatically; the template worker
                // gives new VSA controls the theme brush instead.
                this.Background = value;
                foreach (var items in m_allNormalItemDictionary.Values)
                {
                    foreach (var item in items)
                    {
                        item.BackGroudBrush = value;
                    }
                }
            }
        }

        #endregion Properties

        #region Methods(11)

        #region Public Methods(7)

        /// <summary>
        /// 启动VSA
        /// </summary>
        public void Start()
        {
            // Does nothing while a template switch is in progress, because the worker thread is
            // then detaching and clearing the VSA collection.
            if (m_isSwitchingVsa)
            {
                return;
            }
            // Resets the operating event so that ThreadChangeVsaControls waits, for at most 2500
            // ms, before clearing the collection this method enumerates.
            VsaOperating(true);
            // An invalid result reports its failure reason as an error, but only while the
            // waiting-for-trigger tip is hidden.
            if (!m_vsaResult.ResultValid)
            {
                if (txtTip.Visibility != System.Windows.Visibility.Visible)
                {
                    ProcessNewInformation(m_vsaResult.FaildReason, true);
                }
            }
            else
            {
                // During auto-range the result tips are not pushed, so the messages raised by
                // AutoRangeProcess stay in place.
                if (!m_vsaResult.IsAutoRange)
                {
                    ProcessNewInformation(m_vsaResult.Tips, false);
                }
                // Only children that implement IControlAbleControl are started. Other charts in
                // the VSA collection are left as they are.
                ObservableCollection<IMainBoardControl> controls = m_allNormalItemDictionary[DisplayMode.VSA];
                        foreach (var item in controls.OfType<IControlAbleControl>())
                        {
                            item.Start();
                        }
            }
            // Sets the event again, releasing a template worker that may be waiting in WaitOne.
            VsaOperating(false); 
        }
        /// <summary>
        /// 原始模式下，显示接收回来的报文信息。
        /// </summary>
        /// <param name="obj"></param>
        public void ShowTips(object obj)
        {
            // Brackets the loop with VsaOperating in the same way as Start, but unlike Start it
            // also runs while a template switch is in progress.
            VsaOperating(true); 
            // Indexing the dictionary throws KeyNotFoundException before the first Loaded has
            // created the VSA entry; DisplayNewStataus guards against this with m_loaded.
            var items = m_allNormalItemDictionary[DisplayMode.VSA];
            foreach (var item in items)
            {
                item.ShowTips(obj);
            }
            VsaOperating(false); 
        }

        /// <summary>
        /// 显示标题
        /// </summary>
        /// <param name="displayFlag"></param>
        public void DisplayTitle(bool displayFlag)
        {
            // Walks the children of every mode. Items that are neither VSABaseControl nor
            // VSGBaseControl, and null entries, are skipped.
            VsaOperating(true); 
            foreach (var items in m_allNormalItemDictionary.Values)
            {
                foreach (var item in items)
                {
                    if (item != null)
                    {
                        if (item is VSABaseControl)
                        {
                            (item as VSABaseControl).DisplayTitle = displayFlag;
                        }
                        else if (item is VSGBaseControl)
                        {
                            (item as VSGBaseControl).DisplayTitle = displayFlag;
                        }
                    }
                }
            }
            VsaOperating(false); 
        }

        /// <summary>
        /// 保存布局设置
        /// </summary>
        public void SaveVsaLayout()
        {
            // Copies the chart type of each VSA container into the layout slots by position. Slots
            // beyond the current count keep their old values; for example, with two charts only
            // VSAControl1 and VSAControl2 change. The explicit casts throw InvalidCastException if
            // a VSA child is not a VsaControlContainer.
            var count = this.VSAControls.Count;
            if (count > 0)
            {
                m_layoutSetting.VSAControl1 = ((VsaControlContainer)this.VSAControls[0]).VsaType;
            }
            if (count > 1)
            {
                m_layoutSetting.VSAControl2 = ((VsaControlContainer)this.VSAControls[1]).VsaType;
            }
            if (count > 2)
            {
                m_layoutSetting.VSAControl3 = ((VsaControlContainer)this.VSAControls[2]).VsaType;
            }
            if (count > 3)
            {
                m_layoutSetting.VSAControl4 = ((VsaControlContainer)this.VSAControls[3]).VsaType;
            }
            if (count > 4)
            {
                m_layoutSetting.VSAControl5 = ((VsaControlContainer)this.VSAControls[4]).VsaType;
            }
            if (count > 5)
            {
                m_layoutSetting.VSAControl6 = ((VsaControlContainer)this.VSAControls[5]).VsaType;
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public void SaveSetting(string fileName)
        {
            // The layout is stored into the run setting first, so the written file contains the
            // chart types currently shown.
            this.SaveVsaLayout();
            SoftWareSetting.SoftWareRunSetting.SaveSetting(fileName);
        }

        /// <summary>
        /// 恢复设置
        /// </summary>
        public void RecallSetting(string fileName, bool recallWihleLoading)
        {
            // Recall is refused while the PER, VSA or VSG parameters report running. The user gets
            // the stop-operation message and nothing changes.
            if (SoftWareSetting.SoftWareRunSetting.RunSetting.PerParameters.IsRunning ||
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.IsRunning ||
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.IsRunning)
            {
                ReportHelper.ReportMessages(LocalResource.Resource1.StopOperationText);
                return;
            }
            // A null result from GetSetting is treated as failure, and the current settings stay
            // untouched.
            SWRunSettings  setting = SoftWareSetting.SoftWareRunSetting.GetSetting(fileName);
            if (null == setting)
            {
                ReportHelper.ReportMessages(Resource1.RecallSettingFailedText);
                return;
            }
            // The layout type is captured before CopyFrom, so the check below can tell whether the
            // recalled file changed it.
            MainBoardControlLayout tempLayout = m_layoutSetting.VSALayoutType;
            SoftWareSetting.SoftWareRunSetting.RunSetting.CopyFrom(setting);
            // Clears the selected container, so the single-control branch of VsaLayoutType cannot
            // pick a chart that was selected before the recall.
            VsaControlContainer.CurrentContainer = null;
            // If the layout type is unchanged and the file flags a re-layout, the existing
            // containers just receive the recalled slot types. In every other case the template
            // board gets the recalled layout and LayoutChanged is raised. If that makes the board
            // apply a new template, ResetVsaType runs after the new controls are attached.
            if (m_layoutSetting.VSALayoutType == tempLayout && m_layoutSetting.NeedReLayout)
            {
                this.ResetVsaType();
            }
            else
            {
                vsaTemplateBoard.LayoutType = m_layoutSetting.VSALayoutType;
                if (null != LayoutChanged)
                {
                    LayoutChanged(this, null);
                }
            }

        }


        /// <summary>
        /// Only the first PN control entry receives the file name. With an empty list nothing
        /// happens at all, not even the status message.
        /// </summary>
        public void RecallVsgFile(string fileName)
        {
            if (SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting.Count > 0)
            {
                // Marks the VSG signal type as defined before the file name is written and shown
                // as plain, non-error information.
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.SignalTypeDefined = true;
                SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting[0].Text = fileName;
                ProcessNewInformation(fileName, false);
            }
        }
        #endregion Public Methods

        #region Internal Methods(3)

        /// <summary>
        /// 设置面板元素
        /// </summary>
        /// <param name="displayMode"></param>
        /// <param name="item"></param>
        internal void SetBoardItem(DisplayMode displayMode, IMainBoardControl item)
        {
            // VSA, VSG and Setting items are forwarded to SetItem; any other DisplayMode value is
            // silently dropped.
            switch (displayMode)
            {
                case DisplayMode.VSA:
                case DisplayMode.VSG:
                case DisplayMode.Setting:
                    this.SetItem(displayMode, item);
                    return;
            }
        }

        /// <summary>
        /// 正在操作
        /// </summary>
        /// <param name="isOperating"></param>
        internal void VsaOperating(bool isOperating)
        {
            // The flag and the event always change together. True resets the event so that WaitOne
            // blocks; false sets it. Calls are not counted, so one false call releases waiters
            // however many true calls came before.
            if (isOperating)
            {
                m_isVsaOperating = true;
                m_vsaOperatingCompleteEvent.Reset();
            }
            else
            {
                m_isVsaOperating = false;
                m_vsaOperatingCompleteEvent.Set();
            }
        }


        /// <summary>
        /// True from the template board's pre-apply notice until the worker thread has finished
        /// swapping controls. Start and the IsRunning handler back off while it is set.
        /// </summary>
        internal bool IsSwitchingTemplate()
        {
            return m_isSwitchingVsa;
        }

        /// <summary>
        /// Does nothing unless NeedReLayout is set. It then writes slot types into the containers
        /// by position; for example, three containers take slots one to three and slots four to six
        /// go unused. Clearing the flag at the end makes repeated calls do nothing until a
        /// re-layout is flagged again.
        /// </summary>
        internal void ResetVsaType()
        {
            if (m_layoutSetting.NeedReLayout)
            {
                int count = this.VSAControls.Count;
                if (count > 0)
                {
                    (this.VSAControls[0] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl1;
                }
                if (count > 1)
                {
                    (this.VSAControls[1] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl2;
                }
                if (count > 2)
                {
                    (this.VSAControls[2] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl3;
                }
                if (count > 3)
                {
                    (this.VSAControls[3] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl4;
                }
                if (count > 4)
                {
                    (this.VSAControls[4] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl5;
                }
                if (count > 5)
                {
                    (this.VSAControls[5] as VsaControlContainer).VsaType = m_layoutSetting.VSAControl6;
                }
                m_layoutSetting.NeedReLayout = false;
            }
        }
        #endregion Internal Methods

        #region Private Methods(18)

        /// <summary>
        /// 显示模式改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDisplayModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Called by the dependency-property system with the board as d. Only VSA and VSG lead
            // to a grid switch.
            DisplayMode newMode = (DisplayMode)e.NewValue;
            DisplayMode oldMode = (DisplayMode)e.OldValue;
            DiagramMainBoard board = d as DiagramMainBoard;
            // Setting leaves both grids as they are.
            if (newMode != oldMode)
            {
                switch (newMode)
                {
                    case DisplayMode.VSA:
                    case DisplayMode.VSG:
                        board.SwitchDiplayMode(newMode);
                        break;
                }
            }
        }

        /// <summary>
        /// 切换模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsaLayoutChanged(VSADiagramTemplateBoard sender, VsaLayoutTemplateChangedEventArgs e)
        {
            // The template board reports in two phases. Before a template is applied,
            // m_isSwitchingVsa is set so that Start and the IsRunning handler back off. After it
            // is applied, a new thread swaps the controls and clears the flag. Notices from any
            // other template board are ignored.
            if (sender == vsaTemplateBoard)
            {
                if (e.TemplateApplied)
                {
                    // The swap runs on a separate thread, so its wait of up to 2500 ms for a
                    // running VSA operation happens off the UI thread. The event arguments are
                    // passed as the thread's start object.
                    Thread th = new Thread(ThreadChangeVsaControls);
                    th.Start(e);
                }
                else
                {
                    m_isSwitchingVsa = true;
                }
            }
        }

        /// <summary>
        /// Runs on the thread started in VsaLayoutChanged, with the template-changed arguments
        /// passed as an object.
        /// </summary>
        private void ThreadChangeVsaControls(object obj)
        {
            VsaLayoutTemplateChangedEventArgs arg = obj as VsaLayoutTemplateChangedEventArgs;
            ObservableCollection<IMainBoardControl> vsaItems = m_allNormalItemDictionary[DisplayMode.VSA];
            // Every old VSA child is detached before the collection is cleared, so none of them is
            // left attached to the board.
            foreach (var item in vsaItems)
            {
                item.OnDetachingFromBoard(this);
            }
            // The wait is bounded: if the operating event is not set within 2500 ms, the old
            // controls are cleared anyway.
            if (m_isVsaOperating)
            {
                m_vsaOperatingCompleteEvent.WaitOne(2500);
            }
            vsaItems.Clear();
            // Invoke is synchronous, so the new controls are attached and their slot types applied
            // before the switching flag is cleared below.
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (var item in arg.NewVsaControls)
                {
                    item.OnAttachedToBoard(this);
                    // With a device present, each new chart shows the run-mode text, looked up by
                    // the mode name plus "Text", and gets the theme background. Without a device
                    // it gets neither.
                    if (null != m_device)
                    {
                        item.ShowTips(Selectors.GetResourceStringByName(m_device.RunMode.ToString() + "Text"));
                        item.BackGroudBrush = WLANTesterTheme.GetMainControlBackgroudBrush();
                    }
                }
                // Reapplies the saved slot types, which is how a recall or a switch to a single
                // chart gets the intended chart types once the new controls exist.
                ResetVsaType();
            }));
            // Clearing the flag last lets Start and the IsRunning handler resume only after the
            // whole swap has finished.
            m_isSwitchingVsa = false;
        }

        /// <summary>
        /// Adds the item to its mode's collection and creates the collection on first use. An item
        /// that is already present is assigned back to its own index, which raises a Replace
        /// notification and leaves Count unchanged, so no duplicates are added.
        /// </summary>
        private void SetItem(DisplayMode displayMode, IMainBoardControl item)
        {
            ObservableCollection<IMainBoardControl> controls;
            if (m_allNormalItemDictionary.ContainsKey(displayMode))
            {
                controls = m_allNormalItemDictionary[displayMode];
                if (controls.Contains(item))
                {
                    controls[controls.IndexOf(item)] = item;
                }
                else
                {
                    controls.Add(item);
                }
            }
            else
            {
                controls = new ObservableCollection<IMainBoardControl>();
                controls.Add(item);
                m_allNormalItemDictionary.Add(displayMode, controls);
            }
        }

        /// <summary>
        /// 添加设备事件
        /// </summary>
        private void AddDeviceEvent()
        {
            // Paired with RemoveDeviceEvent through Loaded and Unloaded. Both do nothing when no
            // device is set.
            if (null != m_device)
            {
                m_device.AddDisplayDataProcess();
            }
        }

        /// <summary>
        /// 去除设备事件
        /// </summary>
        private void RemoveDeviceEvent()
        {
            // Called from Unloaded. Only the device's display process is removed; the event
            // subscriptions made in SwitchTesterEvent stay.
            if (null != m_device)
            {
                m_device.RemoveDiplayDateProcess();
            }
        }

        /// <summary>
        /// VSA测试完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsaTestingCompleteEvent(TestDevice sender, TestCompleteEventArgs e)
        {
            // Notices from any device other than the current one are ignored.
            if (sender == m_device)
            {
                // A null argument ends the trigger wait and clears IsRunning. While a reconfigure
                // is in progress, m_reStartingVsa stops this, so the capture is still considered
                // running.
                if (null == e)
                {
                    if (!m_reStartingVsa)
                    {
                        this.EnbaleWaitForTrigger(false);
                        m_vsaParamters.IsRunning = false;
                    }
                }
                else
                {
                    // Triggering shows the waiting tip and disables the template board. Any other
                    // notice hides the tip and passes the data on for display.
                    if (e.Triggering)
                    {
                        this.EnbaleWaitForTrigger(true);
                    }
                    else
                    {
                        this.EnbaleWaitForTrigger(false);
                        ProcessDataForUI(e);
                    }
                }
            }
        }

        /// <summary>
        /// 处理数据给UI显示
        /// </summary>
        /// <param name="e"></param>
        private void ProcessDataForUI(TestCompleteEventArgs e)
        {
            // The data is copied into the shared VSA result on the calling thread, and the device
            // is told the copy is complete before any UI work is queued.
            m_vsaResult.CopyDataFromVSAResult(e);
            m_device.CopyCapturedDataComplete();
            // The UI part is queued at Background priority and runs after this method has
            // returned.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    // Auto-range runs first, because it may change the parameters and restart the
                    // capture. The flag is true only when auto-range finished successfully in this
                    // pass and the capture is still marked running.
                    bool validMeausrment = AutoRangeProcess(e) && m_vsaParamters.IsRunning;
                    // Charts are refreshed only in VSA mode. In VSG mode the data is still copied,
                    // but the charts are not restarted.
                    if (this.DisPlayMode == DisplayMode.VSA)
                    {
                        // Slave-mode parameters are fetched from the device before Start, so the
                        // charts start with the current VSA parameters.
                        m_device.GetNewVSAParametersForSlaveMode(m_vsaParamters);
                        this.Start();
                    }
                    // After a successful auto-range, each VSA chart fits its view once to the new
                    // signal level.
                    if (validMeausrment)
                    {
                        foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<IVSAControl>())
                        {
                            item.FitToViewOnce();
                        }
                    }
                    // The device is told that display is complete on every pass, in any display
                    // mode and whatever the auto-range outcome.
                    m_device.DisplayComplete();
                }));
        }

        /// <summary>
        /// 处理自动幅度控制
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool AutoRangeProcess(object arg)
        {
            // Returns true only when this call completes auto-range with Success. The capture
            // restart may still have failed, in which case IsRunning has been cleared.
            bool actionResult = false;
            TestCompleteEventArgs vsaArg = arg as TestCompleteEventArgs;
            // A new auto-range request resets all state, with the reference backed up from the
            // current input level. CurrentTimes starts at -1, so the first valid capture is
            // measured by the final branch of the chain below, and the increment at its end makes
            // it 0.
            if (vsaArg.AutoRangeRequired)
            {
                m_vsaParamters.IsAutoRange = true;
                m_vsaParamters.TriggerLevel = VSAParameters.DefaultTriggerLevel;
                m_autoParameters.CurrentTimes = -1;
                m_autoParameters.OutOfRangeTimes = 0;
                m_autoParameters.BackupReferenceLevel = m_vsaParamters.InputPowerLevel;
                m_autoParameters.ExternalStop = false;
                m_autoParameters.Complete = false;
                m_autoParameters.Success = false;
                m_autoParameters.BeyondRange = OutOfRangeType.Normal;
                m_autoParameters.TriggerFailed = false;
                m_autoParameters.CurrentReference = m_autoParameters.BackupReferenceLevel;
            }
            else if (!vsaArg.IsAutoRange)
            {
                // Neither requested nor in progress: nothing changes and the method returns false.
                return actionResult;
            }

            // Only a valid capture carries a peak power that can be measured against the current
            // reference.
            if (vsaArg.Valid)//处理捕获结果
            {
                // Passing MaxTestTimes ends auto-range as complete but not successful. The timeout
                // message is then followed by the failure message in the completion block below.
                if (m_autoParameters.CurrentTimes > AutoRangeParameters.MaxTestTimes)
                {
                    m_autoParameters.Complete = true;
                    ProcessNewInformation("Auto Range Timeout", true);
                }
                else
                {
                    // needAdjust decides whether the new reference is clamped and the pass
                    // counted. The branches that finish or stop auto-range clear it.
                    bool needAdjust = true;
                    // An out-of-range hit from an earlier pass makes this valid capture end
                    // auto-range as a success. The comparison chain below still runs, but its last
                    // measuring branch is skipped because Complete is now set.
                    switch (m_autoParameters.BeyondRange)
                    {
                        case OutOfRangeType.LowLimit:
                        case OutOfRangeType.UpLimit:
                            m_autoParameters.Complete = true;
                            m_autoParameters.Success = true;
                            break;
                    }
                    // On pass zero the peak power plus the external gain is compared with the
                    // reference. For example, a reference of 10 and a peak plus gain of 12 give a
                    // headroom of -2.
                    if (0 == m_autoParameters.CurrentTimes)
                    {
                        double gain = TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain;
                        m_autoParameters.CurrentPeakPower = m_vsaResult.PackageReslut.AvgResult.Power.Power_All_Peak_dBm + gain;
                        double headroom = m_autoParameters.CurrentReference - m_autoParameters.CurrentPeakPower;
                        // A negative headroom means the peak is above the reference, so the
                        // reference is raised to the peak plus IntervalLowRefrence.
                        if (headroom < 0)
                        {
                            m_vsaParamters.InputPowerLevel = m_autoParameters.CurrentPeakPower + AutoRangeParameters.IntervalLowRefrence;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                        else if (headroom < AutoRangeParameters.MaxTolerance && headroom > AutoRangeParameters.MinTolerance)
                        {
                            // A headroom strictly between MinTolerance and MaxTolerance ends
                            // auto-range as a success with no further adjustment.
                            m_autoParameters.Complete = true;
                            m_autoParameters.Success = true;
                            needAdjust = false;
                        }
                        else
                        {
                            // Any other headroom moves the reference to the peak plus
                            // IntervalBetweenRefrenceAndPeakPower.
                            m_vsaParamters.InputPowerLevel = m_autoParameters.CurrentPeakPower + AutoRangeParameters.IntervalBetweenRefrenceAndPeakPower;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                    }
                    else if (m_autoParameters.CurrentReference > m_vsaParamters.InputPowerLevel)
                    {
                        // The input level has dropped below the recorded reference since the last
                        // pass. The new level is adopted, the case is recorded as UpLimit and
                        // counted, and the trigger-failed mark is cleared.
                        m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        m_autoParameters.BeyondRange = OutOfRangeType.UpLimit;
                        ++m_autoParameters.OutOfRangeTimes;
                        m_autoParameters.TriggerFailed = false;
                        // Without a signal trigger, auto-range ends here, with Success left as it
                        // was. With a signal trigger, the trigger level is raised by 5 and
                        // auto-range continues.
                        if (m_vsaParamters.TriggerSource != (int)TriggerSource.Signal)
                        {
                            m_autoParameters.Complete = true;
                            needAdjust = false;
                        }
                        else
                        {
                            m_vsaParamters.TriggerLevel += 5;
                        }
                    }
                    else if (m_autoParameters.CurrentReference < m_vsaParamters.InputPowerLevel)
                    {
                        // This mirrors the branch above for an input level that has risen: it is
                        // recorded as LowLimit and, with a signal trigger, the trigger level is
                        // lowered by 5.
                        m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        m_autoParameters.BeyondRange = OutOfRangeType.LowLimit;
                        ++m_autoParameters.OutOfRangeTimes;
                        m_autoParameters.TriggerFailed = false;
                        if (m_vsaParamters.TriggerSource != (int)TriggerSource.Signal)
                        {
                            m_autoParameters.Complete = true;
                            needAdjust = false;
                        }
                        else
                        {
                            m_vsaParamters.TriggerLevel -= 5;
                        }
                    }
                    else if (!m_autoParameters.Complete)
                    {
                        // Reached when the level has not changed and auto-range is not finished.
                        // The peak is measured again with the same headroom rules as on pass zero.
                        double gain = TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain;
                        m_autoParameters.CurrentPeakPower = m_vsaResult.PackageReslut.AvgResult.Power.Power_All_Peak_dBm + gain;
                        double headroom = m_autoParameters.CurrentReference - m_autoParameters.CurrentPeakPower;
                        if (headroom < 0)
                        {
                            m_vsaParamters.InputPowerLevel = m_autoParameters.CurrentPeakPower + AutoRangeParameters.IntervalLowRefrence;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                        else if (headroom < AutoRangeParameters.MaxTolerance && headroom > AutoRangeParameters.MinTolerance)
                        {
                            m_autoParameters.Complete = true;
                            m_autoParameters.Success = true;
                            needAdjust = false;
                        }
                        else
                        {
                            m_vsaParamters.InputPowerLevel = m_autoParameters.CurrentPeakPower + AutoRangeParameters.IntervalBetweenRefrenceAndPeakPower;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                    }
                    if (needAdjust)
                    {
                        // The reference is clamped to the range from MinReference to MaxReference;
                        // for example, a computed reference above MaxReference becomes
                        // MaxReference. The pass is then counted.
                        if (m_autoParameters.CurrentReference > AutoRangeParameters.MaxReference)
                        {
                            m_vsaParamters.InputPowerLevel = AutoRangeParameters.MaxReference;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                        else if (m_autoParameters.CurrentReference < AutoRangeParameters.MinReference)
                        {
                            m_vsaParamters.InputPowerLevel = AutoRangeParameters.MinReference;
                            m_autoParameters.CurrentReference = m_vsaParamters.InputPowerLevel;
                        }
                        ++m_autoParameters.CurrentTimes;
                    }
                }
                if (m_autoParameters.Complete)
                {
                    bool actionSuccess = false;
                    // On completion the final parameters are applied, and the capture is restarted
                    // in single or continuous mode.
                    m_device.ModifyVSAParameters(m_vsaParamters, false);
                    if (m_vsaParamters.IsSingleCapturing)
                    {
                        // Up to 200 attempts, 5 ms apart, allow about one second of sleeping
                        // before the restart counts as failed.
                        for (int i = 0; i < 200; ++i)
                        {
                            if (m_device.DataCapture())
                            {
                                actionSuccess = true;
                                break;
                            } 
                            Thread.Sleep(5);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 200; ++i)
                        {
                            if (m_device.StartContionusDataCapture())
                            {
                                actionSuccess = true;
                                break;
                            } 
                            Thread.Sleep(5);
                        }
                    }
                    

                    // A successful restart leaves auto-range mode. A failed one marks the capture
                    // as not running.
                    if (actionSuccess)
                    {
                        m_vsaParamters.IsAutoRange = false;
                    }
                    else
                    {
                        m_vsaParamters.IsRunning = false;
                    }
                    // On success, an empty status clears earlier auto-range messages, and only
                    // this case returns true.
                    if (!m_autoParameters.Success)
                    {
                        ProcessNewInformation("Auto Range Failed", true);
                    }
                    else
                    {
                        ProcessNewInformation(string.Empty, false);
                        actionResult = true;
                    }
                }//---完成自动幅度控制
                else//---继续自动幅度控制
                {
                    // Auto-range continues by asking the device for the next power range with the
                    // current reference. An external stop or a refused request stops the capture
                    // and reports an error.
                    if (m_autoParameters.ExternalStop
                        || !m_device.GetPoweRange(m_vsaParamters, m_autoParameters.CurrentReference, m_autoParameters.Success, m_autoParameters.TriggerFailed))
                    {
                        m_device.StopCapture();
                        m_vsaParamters.IsRunning = false;
                        ProcessNewInformation("Auto Range Command Failed", true);
                    }
                }
            }
            else if (vsaArg.FaildReason == RxFailedType.CaptureFailed && m_vsaParamters.TriggerSource == (int)TriggerSource.Signal && m_autoParameters.CurrentTimes == 0)
            {
                // A failed trigger on pass zero with a signal trigger retries with the
                // trigger-failed mark set, then records it and counts the pass. This happens
                // whether or not the device accepted the request.
                if (m_autoParameters.ExternalStop
                    || !m_device.GetPoweRange(m_vsaParamters, m_autoParameters.CurrentReference, m_autoParameters.Success, true))
                {
                    m_device.StopCapture();
                    m_vsaParamters.IsRunning = false;
                    ProcessNewInformation("Auto Range Command Failed", true);
                }
                m_autoParameters.TriggerFailed = true;
                ++m_autoParameters.CurrentTimes;
            }
            else if (vsaArg.FaildReason == RxFailedType.CaptureFailed && m_vsaParamters.TriggerSource == (int)TriggerSource.Signal
                && m_autoParameters.BeyondRange != OutOfRangeType.Normal && m_autoParameters.OutOfRangeTimes < AutoRangeParameters.MaxOutOfRangeTime)
            {
                // A failed trigger after an out-of-range hit nudges the trigger level by 5 in the
                // direction of the hit and retries, until OutOfRangeTimes reaches
                // MaxOutOfRangeTime.
                switch (m_autoParameters.BeyondRange)
                {
                    case OutOfRangeType.LowLimit:
                        m_vsaParamters.TriggerLevel -= 5;
                        break;
                    case OutOfRangeType.UpLimit:
                        m_vsaParamters.TriggerLevel += 5;
                        break;
                }
                if (m_autoParameters.ExternalStop
                    || !m_device.GetPoweRange(m_vsaParamters, m_autoParameters.CurrentReference, m_autoParameters.Success, false))
                {
                    m_device.StopCapture();
                    m_vsaParamters.IsRunning = false;
                    ProcessNewInformation("Auto Range Command Failed", true);
                }
                ++m_autoParameters.OutOfRangeTimes;
            }
            else
            {
                // Any other failure restores the reference level backed up when auto-range
                // started, applies it and stops the capture.
                m_vsaParamters.InputPowerLevel = m_autoParameters.BackupReferenceLevel;
                m_device.ModifyVSAParameters(m_vsaParamters, false);
                m_vsaParamters.IsRunning = false;
            }
            return actionResult;
        }

        /// <summary>
        /// 控件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree. The guard keeps
            // the dictionary from being re-added, which would throw on duplicate keys; a reload
            // only turns back on the display data that Unloaded turned off.
            if (!m_loaded)
            {
                // The order matters: the mode collections must exist before the bindings, titles
                // and template board use them. The VSA parameters must be bound before any handler
                // reads m_vsaParamters.
                this.InitializeBoardList();
                this.BindVSARelationship();
                this.BindVSGRelationship();
                this.DisplayTitle(WLANTesterTheme.GetMainBoardTiltleVisble());
                AddDeviceEvent();
                // The template board gets this board and VsaLayoutChanged as its callback, so
                // layout switches are reported back here.
                vsaTemplateBoard.InitByDiagramMainBoard(this, VsaLayoutChanged, m_layoutSetting.VSALayoutType);
                // The auto-range state is assigned only here, so AutoRangeProcess needs the
                // control to have loaded once. It is the same object that the AutoRangeRegidit
                // handler resets through the run setting.
                m_autoParameters = SoftWareSetting.SoftWareRunSetting.AutoRangeSetting;
                // Adds the single empty string that GlobalResults holds after the first load.
                m_totalResults.Add("");
                m_loaded = true;
            }
            else
            {
                // A reload only re-adds the device display process that Unloaded removed.
                AddDeviceEvent();
            }
        }

        /// <summary>
        /// Only the display process is removed. Parameter and device subscriptions stay, and
        /// m_loaded stays true.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveDeviceEvent();
        }

        /// <summary>
        /// 切换显示模式
        /// </summary>
        /// <param name="newMode"></param>
        private void SwitchDiplayMode(DisplayMode newMode)
        {
            // Only grid visibility changes. Hidden charts keep their data and subscriptions.
            switch (newMode)
            {
                case DisplayMode.VSA:
                    this.vsgGrid.Visibility = Visibility.Collapsed;
                    this.vsaGrid.Visibility = Visibility.Visible;
                    break;

                case DisplayMode.VSG:
                    this.vsgGrid.Visibility = Visibility.Visible;
                    this.vsaGrid.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Creates the empty VSA, VSG and Setting collections, then attaches the four fixed
        /// diagrams of the VSG page. Dictionary.Add throws ArgumentException for an existing key,
        /// which is why this runs only on the first Loaded.
        /// </summary>
        private void InitializeBoardList()
        {
            ObservableCollection<IMainBoardControl> controls = new ObservableCollection<IMainBoardControl>();
            m_allNormalItemDictionary.Add(DisplayMode.VSA, controls);
            ObservableCollection<IMainBoardControl> vsgControls = new ObservableCollection<IMainBoardControl>();
            m_allNormalItemDictionary.Add(DisplayMode.VSG, vsgControls);
            pwrDiagram.OnAttachedToBoard(this);
            spectralDiagram.OnAttachedToBoard(this);
            pnDetailInfo.OnAttachedToBoard(this);
            symconstDiagram.OnAttachedToBoard(this);
            // The brush loop covers only what the VSG collection holds at this point.
            foreach (var item in vsgControls)
            {
                item.BackGroudBrush = WLANTesterTheme.GetMainControlBackgroudBrush();
            }
            ObservableCollection<IMainBoardControl> extendControls = new ObservableCollection<IMainBoardControl>();
            m_allNormalItemDictionary.Add(DisplayMode.Setting, extendControls);
        }

        /// <summary>
        /// 相关关系绑定
        /// </summary>
        private void BindVSGRelationship()
        {
            // Subscribes to the shared VSG parameters. This class never unsubscribes.
            SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.PropertyChanged += VsgParamters_PropertyChanged;
        }

        /// <summary>
        /// 相关关系绑定
        /// </summary>
        private void BindVSARelationship()
        {
            // Caches the shared VSA parameter object; AutoRangeProcess and every handler below use
            // this reference.
            m_vsaParamters = SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters;
            m_vsaParamters.PropertyChanged += VsaParamters_PropertyChanged;
        }

        /// <summary>
        /// Reacts by property name, and each branch runs its work on the dispatcher. All branches
        /// use the synchronous Invoke except InputPowerLevel, which is queued.
        /// </summary>
        private void VsaParamters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When a capture starts, the charts fit their views once, except during a template
            // switch or auto-range. When it stops, the waiting tip is hidden.
            if (e.PropertyName == "IsRunning")
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (m_vsaParamters.IsRunning)
                    {
                        if (m_isSwitchingVsa)
                        {
                            return;
                        }
                        if (m_vsaParamters.IsAutoRange)
                        {
                            return;
                        }
                        foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<IVSAControl>())
                        {
                            item.FitToViewOnce();
                        }
                    }
                    else
                    {
                        this.EnbaleWaitForTrigger(false);
                    }
                }));

            }
            else if (e.PropertyName == "TriggerLevel" || e.PropertyName == "Channel" || e.PropertyName == "RFPort" )
            {
                // Invoke blocks the thread that raised the change until any reconfigure has
                // finished.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Reconfiguring while waiting for a trigger requires an RF trigger, a running
                    // capture, no auto-range, the device capturing, and no reconfigure already in
                    // progress. The flag also stops the null completion event from clearing
                    // IsRunning.
                    if (m_vsaParamters.TriggerSource == (int)TriggerSource.Signal && m_vsaParamters.IsRunning
                        && !m_vsaParamters.IsAutoRange && m_device.DataProcess == DataHandleProcess.Capturing && !m_reStartingVsa)
                    {
                        m_reStartingVsa = true;
                        m_device.ReConfigVsaDuringTrigger();
                        m_reStartingVsa = false;
                    }

                }));
            }
            else if (e.PropertyName == "InputPowerLevel")
            {
                // The change is queued at Input priority, so the conditions are checked when the
                // queued work runs rather than when the change is raised. The IsAutoRange check
                // keeps the level writes made by AutoRangeProcess from starting a reconfigure.
                // IgnoreEvent lets a caller set the level without one.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                {
                    if (m_vsaParamters.TriggerSource == (int)TriggerSource.Signal 
                        && !m_vsaParamters.IgnoreEvent &&  !m_vsaParamters.IsAutoRange
                        && m_device.DataProcess == DataHandleProcess.Capturing && m_vsaParamters.IsRunning && !m_reStartingVsa)
                    {
                        m_reStartingVsa = true;
                        m_device.ReConfigVsaDuringTrigger();
                        m_reStartingVsa = false;
                    }
                }));
            }
            else if (e.PropertyName == "AutoRangeRegidit")
            {
                // Auto-range restarts only while the waiting-for-trigger tip is visible and the
                // trigger is not free-run.
                this.Dispatcher.Invoke(new Action(()=>
                    {
                        if (m_vsaParamters.AutoRangeRegidit 
                            && m_vsaParamters.TriggerSource != (int)TriggerSource.FreeRun
                            && txtTip.Visibility == System.Windows.Visibility.Visible)
                        {
                            // The flag is held for the whole restart, so a null completion notice
                            // raised by the stop does not clear IsRunning.
                            m_reStartingVsa = true;
                            m_device.StopVsaDuringTrigger();
                            m_vsaParamters.TriggerLevel = VSAParameters.DefaultTriggerLevel;
                            // The state is reset through the run setting's auto-range object, with
                            // CurrentTimes set to 0 rather than the -1 that AutoRangeProcess uses
                            // for a new request.
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.CurrentTimes = 0;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.OutOfRangeTimes = 0;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.BackupReferenceLevel = m_vsaParamters.InputPowerLevel;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.CurrentReference = m_vsaParamters.InputPowerLevel;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.ExternalStop = false;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.Complete = false;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.Success = false;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.BeyondRange = OutOfRangeType.Normal;
                            SoftWareSetting.SoftWareRunSetting.AutoRangeSetting.TriggerFailed = false;
                            // Whether the device accepted the power-range request decides whether
                            // auto-range mode is entered.
                            m_vsaParamters.IsAutoRange = m_device.GetPoweRange(m_vsaParamters, m_vsaParamters.InputPowerLevel, false, false);
                            m_reStartingVsa = false;
                        }
                    }));

            }
            else if (e.PropertyName == "StandIndex")
            {
                // On a standard change, charts whose type does not fit are first swapped for a
                // counterpart. For example, under Bluetooth both Const and SymbolConst become
                // BTSymbolConst.
                this.Dispatcher.Invoke(new Action(() =>
                   {   switch ((Standard)m_vsaParamters.StandIndex)
                        {
                            case Standard.IEEE802_11_a_g_OFDM:
                                foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                                {
                                    if (item.VsaType == AllVSAControlType.Const || item.VsaType == AllVSAControlType.BTSymbolConst)
                                    {
                                        item.VsaType = AllVSAControlType.SymbolConst;
                                    }
                                    else if (item.VsaType == AllVSAControlType.EVMvsTime || item.VsaType == AllVSAControlType.BTEvmVsTime)
                                    {
                                        item.VsaType = AllVSAControlType.EVMvsSymbol;
                                    }
                                    else if (item.VsaType == AllVSAControlType.SpectrumMask || item.VsaType == AllVSAControlType.CCDF || item.VsaType == AllVSAControlType.BT20dBBandwidth)
                                    {
                                        item.VsaType = AllVSAControlType.ChannelResponse;
                                    }
                                }
                                break;

                            case Standard.IEEE802_11_b_g_DSSS:
                                foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                                {
                                    if (item.VsaType == AllVSAControlType.SymbolConst || item.VsaType == AllVSAControlType.BTSymbolConst)
                                    {
                                        item.VsaType = AllVSAControlType.Const;
                                    }
                                    else if (item.VsaType == AllVSAControlType.EVMvsSymbol || item.VsaType == AllVSAControlType.BTEvmVsTime)
                                    {
                                        item.VsaType = AllVSAControlType.EVMvsTime;
                                    }
                                    else if (item.VsaType == AllVSAControlType.CCDF || item.VsaType == AllVSAControlType.SpectrumMask || item.VsaType == AllVSAControlType.BT20dBBandwidth)
                                    {
                                        item.VsaType = AllVSAControlType.ChannelResponse;
                                    }
                                }
                                break;

                            case Standard.IEEE802_11_ac:
                                foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                                {
                                    if (item.VsaType == AllVSAControlType.Const || item.VsaType == AllVSAControlType.BTSymbolConst)
                                    {
                                        item.VsaType = AllVSAControlType.SymbolConst;
                                    }
                                    else if (item.VsaType == AllVSAControlType.EVMvsTime || item.VsaType == AllVSAControlType.BTEvmVsTime)
                                    {
                                        item.VsaType = AllVSAControlType.EVMvsSymbol;
                                    }
                                    else if (item.VsaType == AllVSAControlType.CCDF || item.VsaType == AllVSAControlType.ChannelResponse || item.VsaType == AllVSAControlType.BT20dBBandwidth)
                                    {
                                        item.VsaType = AllVSAControlType.SpectrumMask;
                                    }
                                }
                                break;
                            case Standard.Bluetooth:
                                foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                                {
                                    if (item.VsaType == AllVSAControlType.Const || item.VsaType == AllVSAControlType.SymbolConst)
                                    {
                                        item.VsaType = AllVSAControlType.BTSymbolConst;
                                    }
                                    else if (item.VsaType == AllVSAControlType.EVMvsTime || item.VsaType == AllVSAControlType.EVMvsSymbol)
                                    {
                                        item.VsaType = AllVSAControlType.BTEvmVsTime;
                                    }
                                    else if (item.VsaType == AllVSAControlType.CCDF || item.VsaType == AllVSAControlType.ChannelResponse || item.VsaType == AllVSAControlType.SpectrumMask)
                                    {
                                        item.VsaType = AllVSAControlType.BT20dBBandwidth;
                                    }
                                }
                                break;
                            // Any standard not listed above maps constellation charts to
                            // SymbolConst, EVM charts to EVMvsSymbol, and spectrum-mask,
                            // channel-response and bandwidth charts to CCDF.
                            default:
                                foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                                {
                                    if (item.VsaType == AllVSAControlType.Const || item.VsaType == AllVSAControlType.BTSymbolConst)
                                    {
                                        item.VsaType = AllVSAControlType.SymbolConst;
                                    }
                                    else if (item.VsaType == AllVSAControlType.EVMvsTime || item.VsaType == AllVSAControlType.BTEvmVsTime)
                                    {
                                        item.VsaType = AllVSAControlType.EVMvsSymbol;
                                    }
                                    else if (item.VsaType == AllVSAControlType.SpectrumMask || item.VsaType == AllVSAControlType.ChannelResponse || item.VsaType == AllVSAControlType.BT20dBBandwidth)
                                    {
                                        item.VsaType = AllVSAControlType.CCDF;
                                    }
                                }
                                break;
                        }
                        // Unused types are then handed to charts whose type is still outside the
                        // standard's list. For example, with a list of A, B, C, D and charts A and
                        // X, A is removed from the list and X becomes B. If there are more such
                        // charts than unused types, none is reassigned.
                        List<AllVSAControlType> matchedList = WLANTesterTheme.GetMatchedVsaTypeIndex((Standard)m_vsaParamters.StandIndex);
                        List<AllVSAControlType> allList = WLANTesterTheme.GetMatchedVsaTypeIndex((Standard)m_vsaParamters.StandIndex);
                        List<VsaControlContainer> container = new List<VsaControlContainer>();
                        foreach (var item in m_allNormalItemDictionary[DisplayMode.VSA].OfType<VsaControlContainer>())
                        {
                            matchedList.Remove(item.VsaType);
                            if (!allList.Contains(item.VsaType))
                            {
                                container.Add(item);
                            }
                        }
                        if (container.Count > 0 && matchedList.Count > 0 && container.Count <= matchedList.Count)
                        {
                            for (int i = 0; i < container.Count; ++i)
                            {
                                container[i].VsaType = matchedList[i];
                            }
                        }

                   }));
            }
            
        }

        private void VsgParamters_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Unlike the other branches, this one runs directly on the thread that raised the
            // change. VSG children allow tester operation only while the generator is not running.
            if (e.PropertyName == "IsRunning")
            {
                ObservableCollection<IMainBoardControl> vsgControls = m_allNormalItemDictionary[DisplayMode.VSG];
                foreach (var child in vsgControls.OfType<IVSGControl>())
                {
                    child.EnableTesterOperation = !SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.IsRunning;
                }
            }
            else if (e.PropertyName == "NeedUpdatePnInfo")
            {
                // VSG children show the current result, and the result is then cleared.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ObservableCollection<IMainBoardControl> vsgControls = m_allNormalItemDictionary[DisplayMode.VSG];
                    foreach (var child in vsgControls.OfType<IVSGControl>())
                    {
                        child.ShowVsgResult();
                    }
                    m_vsgResult.ClearResult();
                }));

                // The flag is reset after the children have shown the result. The handler checks
                // only the property name, not the flag's value.
                SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.NeedUpdatePnInfo = false;
            }
        }

        /// <summary>
        /// The waiting tip and the template board always switch together, so the layout cannot be
        /// changed while a trigger is pending. Start reads the tip's visibility. Invoke lets this
        /// be called from a device thread.
        /// </summary>
        private void EnbaleWaitForTrigger(bool tipEnable)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (tipEnable)
                {
                    vsaTemplateBoard.IsEnabled = false;
                    txtTip.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    vsaTemplateBoard.IsEnabled = true;
                    txtTip.Visibility = System.Windows.Visibility.Collapsed;
                }
            }));
        }

        /// <summary>
        /// Messages are dropped when nothing is subscribed. The exception flag marks a message as
        /// an error.
        /// </summary>
        private void ProcessNewInformation(string newInfo, bool exception)
        {
            if (null != RaiseNewInformation)
            {
                m_statusArgs.Exception = exception;
                m_statusArgs.NewDescription = newInfo;
                RaiseNewInformation(this, m_statusArgs);
            }
        }

        /// <summary>
        /// Notices from any other device are ignored. On a mode change the mode text is shown, and
        /// every PN file and control entry is marked as not uploaded.
        /// </summary>
        private void OnRunModeChanged(TestDevice sender, DeviceManager.RunMode oldMode, DeviceManager.RunMode newMode)
        {
            if (sender == m_device)
            {
                DisplayNewStataus(newMode);
                foreach (PNFileInformation item in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles)
                {
                    item.Uploaded = false;
                }

                foreach (PNItemInformation item in SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting)
                {
                    item.Uploaded = false;
                }
            }
        }

        /// <summary>
        /// Before the first load this is skipped, because ShowTips needs the VSA collection. The
        /// text is looked up by the mode name plus "Text".
        /// </summary>
        private void DisplayNewStataus(DeviceManager.RunMode newMode)
        {
            if (m_loaded)
            {
                this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.ShowTips(Selectors.GetResourceStringByName(newMode.ToString() + "Text"));
                    }));
            }
        }

        private void SetDeviceToChildElement(TestDevice newOne)
        {
        }

        /// <summary>
        /// 切换设备
        /// </summary>
        /// <param name="oldOne"></param>
        /// <param name="newOne"></param>
        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            // The previous device is fully unhooked, including its display process, before the new
            // one is wired. newOne is dereferenced without a check, so it must not be null.
            if (null != oldOne)
            {
                oldOne.TestingCompleteEvent -= VsaTestingCompleteEvent;
                oldOne.RunModeChanged -= OnRunModeChanged;
                oldOne.RemoveDiplayDateProcess();
            }
            newOne.TestingCompleteEvent += VsaTestingCompleteEvent;
            newOne.RunModeChanged += OnRunModeChanged;
            // The new device's mode text is shown before its display process is added.
            DisplayNewStataus(newOne.RunMode);
            newOne.AddDisplayDataProcess();
            SetDeviceToChildElement(newOne);
        }
        #endregion Private Methods
        #endregion Methods
    }

}
