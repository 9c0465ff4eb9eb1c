/*
 * Drives one tester connection: it keeps a working copy of the native handle structure, applies
 * receive and transmit settings to it, and runs capture, transmit and PER work on three
 * BackgroundWorkers, with results reported through events. Settings are written to m_testerStruct,
 * copied into the m_fixedTesterStruct snapshot, and pushed into the native handle by
 * StructToIntPtr, inside the m_changingTesterHandl flag that SetRxScenarioStatus and
 * SetTxScenarioStatus hold. Every tester call goes through m_dynamicProcess, a mode-specific
 * object that is replaced when the run mode changes. Pending work is tracked in the static
 * DoworkTasks: each parameter change bumps CurrentRxIndex or CurrentTxIndex, and a successful set
 * records the index it applied. A connect call must come first, because it fills m_testerHandl,
 * which all later calls use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel;
using WLAN.Meter.Common;
using WLAN.Meter.UnManagment;
using System.Threading;
using WLAN.Meter.DLLWrapper;
using System.Runtime.InteropServices;
using System.Diagnostics;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using StructuresDefinition = WLAN.Meter.UnManagment.StructuresDefinition;
using System.Globalization;


namespace WLAN.Meter.DeviceManager
{
    /// <summary>
    ///  测试设备类，用于进行测试相关内容的运行，并提供测试完毕后的相应事件
    /// </summary>
    public class TestDevice
    {
        #region Private members
        #region 静态用成员
        /// <summary>
        /// RxOutData 结构体的大小
        /// </summary>
        public static readonly int SizeOfRxOut = Marshal.SizeOf(typeof(StructuresDefinition.RxOutData));
        /// <summary>
        /// RxOutData 结构体的类型
        /// </summary>
        public static readonly Type RxOutType = typeof(StructuresDefinition.RxOutData);
        #endregion
        //绑定新数据通知的方法给测试仪
        private TestingCompleteEventHandler m_testingCompleteEvent;
        //绑定测试仪连接状态改变通知的方法给测试仪
        private TesterConnectStateChangedEventHandler m_testerStatusChangedEvent;
        //绑定VSG 进度方法给测试仪
        private VSGProgressEventHandler m_vsgProgressEvent;
        //绑定运行模式改变通知的方法给测试仪
        private RunModeChangedEventHandler m_runModeChangedEvent;
        //绑定状态改变通知的方法给测试仪
        private StatusEventHandler m_raiseStatusEvent;
        //绑定错误通知的方法给测试仪
        private TesterErroInfoChaned m_trrorEvent;

        /// <summary>
        /// Raised twice per PER run by PerBackWorkerDoWork: once with Running true before
        /// PerTesting starts, and once with Running false after it returns.
        /// </summary>
        private PerTestingCompleteEventhandler m_perTestingCompleteEvent;

        /// <summary>
        /// 用于建立与测试仪的通信
        /// </summary>
        internal volatile int m_changingTesterHandl = 0;
        /// <summary>
        /// 表示是否是重新建立捕获功能，如果变量为 True,则仪器不停止捕获
        /// </summary>
        private volatile bool m_isContinousCapturing = false;
        /// <summary>
        ///  记录当前的capture库。开发人员会通过Change Capture改变这个变量
        /// </summary>
        private uint m_currentScenario = 1;
        /// <summary>
        /// 进行数据捕获工作的线程池
        /// </summary>
        private BackgroundWorker m_vsaBackWorker;
        /// <summary>
        /// 进行数据发送工作的线程池
        /// </summary>
        private BackgroundWorker m_vsgBackWorker;

        /// <summary>
        /// Unlike the VSA and VSG workers, this one has no ProgressChanged handler and is not set
        /// to report progress. Progress from a PER run can only reach the caller through the
        /// callback that StartPerTesting passes on to PerTesting.
        /// </summary>
        private BackgroundWorker m_perBackWorker;
        /// <summary>
        /// 由于连续捕获进程使用事件形式通知Analyzer.cs分析结果数据，存储在其中
        /// </summary>
        private TestCompleteEventArgs m_testResult;
        /// <summary>
        /// Rebuilt by DynamicVsgOperation for each PN upload or PN config step. It starts with
        /// Valid false and is marked valid, complete and 100 percent only on success. It is then
        /// sent through ReportProgress, and VsgProgressChanged forwards it to VSGProgressEvent.
        /// </summary>
        private VSGEventArgs m_vsgResult;
        /// <summary>
        /// 指示分析结果是否正在显示
        /// </summary>
        private bool m_displayingData = false;
        /// <summary>
        /// Set together with m_displayingData by ResetDisplayingEvent, and cleared by
        /// CopyCapturedDataComplete. CopyProcess waits on m_copyCapturedDataCompleteEvent only
        /// while this flag and m_needDisplayData are both true.
        /// </summary>
        private bool m_copyingData = false;
        /// <summary>
        /// Busy marker for StructToIntPtr and for the demo branch of StructToDemoIntPtr. A caller
        /// that finds it set waits at most 5 ms on m_setHandleCompleteEvent and then writes anyway,
        /// so it shortens overlap but does not exclude it.
        /// </summary>
        private bool m_settingHandle = false;
        /// <summary>
        /// 是否需要显示，如果不需要，则分析结果不需要一定要显示
        /// </summary>
        private bool m_needDisplayData = false;
        /// <summary>
        /// 显示分析结果过程完成事件
        /// </summary>
        private ManualResetEvent m_displayCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Reset by ResetDisplayingEvent and set by CopyCapturedDataComplete. CopyProcess blocks on
        /// it for up to 3000 ms, then logs a warning and continues whether or not the copy has
        /// finished.
        /// </summary>
        private ManualResetEvent m_copyCapturedDataCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Reset at the start of each handle write and set at its end, in both StructToIntPtr and
        /// the demo branch of StructToDemoIntPtr.
        /// </summary>
        private ManualResetEvent m_setHandleCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// 向测试仪查询当前状态的计时器
        /// </summary>
        private StatusQuerier m_statusQuerier;
        /// <summary>
        /// SetTxScenarioStatus writes this field directly, which bypasses the VsgAccuracyStataus
        /// setter and its change check. Only the internal setter compares against the old value
        /// before raising RaiseNewInformation.
        /// </summary>
        private TxAccuracyStataus m_txAccuraryStataus;
        /// <summary>
        /// Every tester operation goes through this object. SwichRunMode and ConnectedInitialize
        /// dispose the current instance before replacing it with DynamicVerCommon, DynamicVerDemo
        /// or DynamicVerSlave. Both constructors start with DynamicVerCommon.
        /// </summary>
        private DynamicDevice m_dynamicProcess;
        private RunMode m_runMode;
        /// <summary>
        /// Working copy of the native handle structure. ModifyVSAParameters, ModifyVSGParameters,
        /// GetPoweRange and ModifyAnalyzeParameters edit it, and the connect methods refresh it
        /// from the new handle. It never goes to the handle directly: each edit path ends by
        /// copying it into m_fixedTesterStruct, and that snapshot is what gets written.
        /// </summary>
        internal StructuresDefinition.IQV_HNDL_TYPE m_testerStruct = new StructuresDefinition.IQV_HNDL_TYPE();
        /// <summary>
        /// The snapshot that StructToIntPtr and StructToDemoIntPtr write into the native handle. It
        /// is reassigned from m_testerStruct only after m_changingTesterHandl drops to 0, so edits
        /// to the working copy made during a handle write are not sent. The field is volatile, so
        /// worker threads read the latest box.
        /// </summary>
        private volatile StructureBox<StructuresDefinition.IQV_HNDL_TYPE> m_fixedTesterStruct =
            new StructureBox<StructuresDefinition.IQV_HNDL_TYPE>(new StructuresDefinition.IQV_HNDL_TYPE());
        /// <summary>
        /// Native address structure passed by ref to WT_con_open, GUI_con_force_open and
        /// WT_monitor_con_open. The TesterIPAddress setter fills its 16-byte addr buffer, and
        /// TesterPort fills its port.
        /// </summary>
        private StructuresDefinition.IQV_IP_ADDR_TYPE m_testerIPAddress = new StructuresDefinition.IQV_IP_ADDR_TYPE();
        private DataHandleProcess m_dataProcess;        
        /// <summary>
        /// 仪器的内部处理句柄
        /// </summary>
        internal IntPtr m_testerHandl = IntPtr.Zero;
        /// <summary>
        /// Created in both constructors with this device. ModifyVSGParameters reads its Quering
        /// flag and defers the Tx set while it is true. Both disconnect paths clear its error info.
        /// </summary>
        private TesterErrorInfoManager m_errorManager;

        /// <summary>
        /// Managed copy of the address text returned by the TesterIPAddress getter. It is updated
        /// only after the byte buffer has been filled without error.
        /// </summary>
        private string m_ipAddr = string.Empty;
        /// <summary>
        /// Volatile, because the Txing property is read across threads. ReConfigVsaDuringTrigger
        /// polls it so that the capture restart waits while a pending Tx set meets an active
        /// transmission.
        /// </summary>
        volatile bool m_txing = false;
        /// <summary>
        /// The disconnect paths write DisConnecting straight into this field, so no
        /// TesterConnectStateChangedEvent is raised. Only their final DisConnected assignment goes
        /// through the property and notifies.
        /// </summary>
        private ConnectState m_connectState = ConnectState.DisConnected;
        /// <summary>
        /// Set by AddWaveFile when a load succeeds. RemoveWaveFileAt resets it to the first
        /// remaining list entry, or to empty when the list becomes empty.
        /// </summary>
        private string m_currentWaveFile = string.Empty;
        private ObservableCollection<WaveFileInfo> m_waveFileList = new ObservableCollection<WaveFileInfo>();
        /// <summary>
        /// Cached at the end of ConnectedInitialize. Once it is non-null, GetCurrentSpecification
        /// returns it without asking m_dynamicProcess again.
        /// </summary>
        private Specification m_specification = null;
        /// <summary>
        /// When false, the ADC and DAC sampling_freq fields are written from caller parameters only
        /// while they are 0. ReadHandlData then reports the struct's own rate and buffer values
        /// back to the caller.
        /// </summary>
        private bool m_dataRateChangeAble = false;
        /// <summary>
        /// SetRxScenarioStatus updates NeedTrigger from the trigger type read back from the handle
        /// and resets Processed after each successful Rx set.
        /// </summary>
        private TiggerStandard m_TriggerStandard = new TiggerStandard();
        /// <summary>
        ///  PN Files config argument
        /// </summary>
        internal PNItemConfigArgument m_pnItemArgs = new PNItemConfigArgument();
        /// <summary>
        /// PN Items config argument
        /// </summary>
        internal PNFileConfigArgument m_pnFileArgs = new PNFileConfigArgument();
        /// <summary>
        /// Last vsa parameter argument, used to process auto range
        /// </summary>
        private VSAParameters m_lastVsaParam = null;
        /// <summary>
        /// Default device type until DeviceType is assigned through its internal setter.
        /// </summary>
        private TesterType m_testerType = TesterType.WT208;
        #endregion

        #region Life cycle
        /// <summary>
        /// 初始化专供演示用TestDevice类
        /// </summary>
        private TestDevice()
        {
            // Private constructor reached only through GetInstance. It builds the workers and
            // default structure values the same way the address-based constructor does.
            InitBackWorker();
            InitHandlData();
            // Goes through the TesterIPAddress setter, so both m_ipAddr and the 16-byte native
            // address buffer are filled.
            TesterIPAddress = "192.168.10.254";
            // Version, hardware version and serial start as fixed text here. The address-based
            // constructor leaves them null.
            TesterVersion = "N/A";
            TesterHardwareVersion = "N/A";
            TesterSN = "N/A";
            m_statusQuerier = new StatusQuerier(this);
            m_dynamicProcess = new DynamicVerCommon(this);
            // DoworkTasks is static, so the pending-task state it clears here is the state every
            // TestDevice instance shares.
            DoworkTasks.ClearAllTask();
            m_errorManager = new TesterErrorInfoManager(this);
        }
        /// <summary>
        /// 这是一个内部使用的初始化方法，由TesterManager调用
        /// </summary>
        /// <param name="connectionArgs"></param>
        internal TestDevice(StructuresDefinition.IQV_IP_ADDR_TYPE connectionArgs)
        {
            // An address struct whose addr array is null gives an empty address string instead of
            // an exception.
            string ipAddr = string.Empty;
            if (connectionArgs.addr != null)
            {
                // The native bytes are decoded as ASCII and every NUL is removed. A 16-byte buffer
                // holding an address text followed by zero bytes becomes just that text.
                ipAddr = Encoding.ASCII.GetString(connectionArgs.addr).Replace("\0", "");
            }
            // The decoded text is written back through the setter, which rebuilds
            // m_testerIPAddress.addr. The caller's byte array is not kept.
            TesterIPAddress = ipAddr;
            TesterPort = connectionArgs.port;
            InitHandlData();
            InitBackWorker();
            m_statusQuerier = new StatusQuerier(this);
            m_dynamicProcess = new DynamicVerCommon(this);
            DoworkTasks.ClearAllTask();
            m_errorManager = new TesterErrorInfoManager(this);
        }
        /// <summary>
        /// 初始化后台工作线程
        /// </summary>
        private void InitBackWorker()
        {
            // The VSA worker reports progress, because each analysis result reaches
            // TestingCompleteEvent through VsaProgressChanged. It supports cancellation because
            // StopCapture, DisconnectTester and DisposeTester call CancelAsync on it.
            m_vsaBackWorker = new BackgroundWorker();
            m_vsaBackWorker.WorkerReportsProgress = true;
            m_vsaBackWorker.WorkerSupportsCancellation = true;
            m_vsaBackWorker.DoWork += new DoWorkEventHandler(VsaDoWork);
            m_vsaBackWorker.ProgressChanged += new ProgressChangedEventHandler(VsaProgressChanged);
            m_vsaBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(VsaRunWorkerCompleted);

            // The VSG worker reports progress so that DynamicVsgOperation can forward PN upload
            // and PN config results. StopTx cancels it.
            m_vsgBackWorker = new BackgroundWorker();
            m_vsgBackWorker.WorkerReportsProgress = true;
            m_vsgBackWorker.WorkerSupportsCancellation = true;
            m_vsgBackWorker.DoWork += new DoWorkEventHandler(VsgDoWork);
            m_vsgBackWorker.ProgressChanged += new ProgressChangedEventHandler(VsgProgressChanged);
            m_vsgBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(VsgRunWorkerCompleted);

            // The PER worker only supports cancellation. StopPerTesting passes it to the dynamic
            // process, and DisconnectTester cancels it.
            m_perBackWorker = new BackgroundWorker();
            m_perBackWorker.WorkerSupportsCancellation = true;
            m_perBackWorker.DoWork += new DoWorkEventHandler(PerBackWorkerDoWork);
            m_perBackWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PerBackWorkerRunWorkerCompleted);
        }

        /// <summary>
        /// Intentionally empty: PerBackWorkerDoWork raises the end-of-run notification itself
        /// before the worker completes.
        /// </summary>
        private void PerBackWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void PerBackWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Worker threads start with the process default culture. Copying ThreadCultureInfo
            // here makes resource texts and number formatting on this thread match the UI setting.
            // A null value leaves the thread unchanged. The same step repeats in every worker
            // handler below.
            if (ThreadCultureInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
            }
            // StartPerTesting always starts this worker with a PerTesingArgrument, so the cast
            // holds for runs started there.
            PerTesingArgrument arg = (PerTesingArgrument)e.Argument;

            if (this.m_perTestingCompleteEvent != null)
            {
                // The Running true notice is raised on the worker thread, before PerTesting
                // starts. Subscribers that touch UI must marshal the call themselves.
                this.m_perTestingCompleteEvent(this, new PerTestingCompleteArgs() { Running = true });
            }
            // PerTesting runs synchronously on this thread and gets the worker so that
            // StopPerTesting, which passes the same worker, can end it. If PerTesting throws, the
            // Running false notice below is skipped and the exception ends the worker run.
            m_dynamicProcess.PerTesting(this.m_testerHandl, sender as BackgroundWorker, arg.PerParameters, arg.CallBack);
            if (this.m_perTestingCompleteEvent != null)
            {
                this.m_perTestingCompleteEvent(this, new PerTestingCompleteArgs() { Running = false });
            }
        }
        /// <summary>
        /// VSG(发送机)后台任务完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsgRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // StopTx is reported as valid whether the run finished, was cancelled or threw;
            // e.Error and e.Cancelled are not read.
            if (this.m_vsgProgressEvent != null)
            {
                // Like the other completion and progress handlers, this runs on a thread-pool
                // thread, because RunBackworker starts workers from a plain Thread. That is why
                // culture is set here as well.
                if (ThreadCultureInfo != null)
                {
                    Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
                }
                this.m_vsgProgressEvent(this, new VSGEventArgs(TesterPNOperatorType.StopTx) { Valid = true, });
            }
            // Clears both PN busy flags even when the run ended before DynamicVsgOperation reset
            // them. Otherwise TryToUploadPnFiles, UploadPNFiles, TryToSetPnConfig or WritTxConfig
            // could spin on a flag that nothing would clear.
            DoworkTasks.IsConfiguringPn = false;
            DoworkTasks.IsLoadingPnFile = false;
        }
        /// <summary>
        /// 更新进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsgProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only VSGEventArgs payloads are forwarded. Progress reports carrying anything else
            // are dropped.
            if (e.UserState is VSGEventArgs)
            {
                if (this.m_vsgProgressEvent != null)
                {
                    if (ThreadCultureInfo != null)
                    {
                        Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                        Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
                    }
                    this.m_vsgProgressEvent(this, (VSGEventArgs)e.UserState);
                } 
            }
        }
        /// <summary>
        /// 发送机主任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsgDoWork(object sender, DoWorkEventArgs e)
        {
            if (ThreadCultureInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
            }
            // The worker is handed on so that the transmit operation runs under the same worker
            // that StopTx, DisconnectTester and DisposeTester cancel.
            m_dynamicProcess.StartTx(m_testerHandl, sender as BackgroundWorker);
            // VsgRunWorkerCompleted builds its own StopTx arguments and does not read this result.
            e.Result = new VSGEventArgs(TesterPNOperatorType.StopTx)
            {
                Valid = true,
            };
        }
        /// <summary>
        /// 后台分析任务完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsaRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A pending auto-range request swallows this completion. The flag is cleared and no
            // TestingCompleteEvent is raised, so the next normal capture completes as usual.
            if (DoworkTasks.NeedAutoRange)
            {
                DoworkTasks.NeedAutoRange = false;
                return;
            }
            // No final notice is raised when no result object exists, or for captures marked as
            // auto-range. GetPoweRange starts its captures with IsAutoRange true, so those runs
            // end silently here.
            if (m_testResult == null || m_testResult.IsAutoRange) return;
            if (this.m_testingCompleteEvent != null)
            {
                if (ThreadCultureInfo != null)
                {
                    Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
                }
                // The end-of-run notice carries null arguments. Per-capture results come through
                // VsaProgressChanged with a TestCompleteEventArgs, so handlers can tell a result
                // from a completion by checking for null.
                this.m_testingCompleteEvent(this, null);
            }
        }
        /// <summary>
        /// 更新分析任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsaProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.m_testingCompleteEvent != null)
            {
                if (ThreadCultureInfo != null)
                {
                    Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                    Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
                }
                // The payload is cast with as. A progress report whose UserState is not a
                // TestCompleteEventArgs reaches subscribers as null, which looks the same as the
                // completion notice from VsaRunWorkerCompleted.
                this.m_testingCompleteEvent(this, e.UserState as TestCompleteEventArgs);
            }
        }
        /// <summary>
        /// 分析主任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsaDoWork(object sender, DoWorkEventArgs e)
        {
            if (ThreadCultureInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = ThreadCultureInfo;
                Thread.CurrentThread.CurrentUICulture = ThreadCultureInfo;
            }
            // 重做CaptureScenario设置
            if (this.m_dynamicProcess.DeviceConnected() && DoworkTasks.NeedSetRxStatus)
            {
                // Settings left pending by ModifyVSAParameters, because it was called with tryNow
                // false or while this worker was busy, are written to the tester here, before the
                // capture, analysis or continuous loop starts. The step is skipped while the
                // device is not connected.
                this.SetRxScenarioStatus(this.m_currentScenario);
            }
            // DataCapture, StartContionusDataCapture, ContionusDataCapture, ReAnalyze and
            // GetPoweRange all start this worker with a DoworkArgument whose TaskType selects the
            // branch below.
            DoworkArgument arg = (DoworkArgument)e.Argument;
            switch (arg.TaskType)
            {
                case VsaBackgroundTaskType.CaptureData:
                    DataCaptureBackwork(sender as BackgroundWorker, e, arg);
                    break;
                case VsaBackgroundTaskType.ContinousCapture:
                    ContinousCaptureBackwork(sender as BackgroundWorker, e);
                    break;
                case VsaBackgroundTaskType.OnlyAnalyse:
                    ReAnalyzeBackwork(sender as BackgroundWorker, e);
                    break;
                default:
                    // An unknown task type does nothing. The false result is not read by
                    // VsaRunWorkerCompleted.
                    e.Result = false;
                    break;
            }
        }
        private void DataCaptureBackwork(BackgroundWorker worker, DoWorkEventArgs e, DoworkArgument args)
        {
            // Each capture gets a fresh result object. VsaRunWorkerCompleted inspects this
            // instance after the run, so it must be replaced before DataCapture fills it.
            m_testResult = new TestCompleteEventArgs(1, false, false);
            // Only GetPoweRange supplies a CaptureArgrument, and it passes IsAutoRange true.
            // DataCapture passes null, so its captures take the else branch and are marked
            // non-auto-range, which lets VsaRunWorkerCompleted raise the final notice.
            if (args.Parameter != null && args.Parameter is CaptureArgrument)
            {
                m_testResult.IsAutoRange = ((CaptureArgrument)args.Parameter).IsAutoRange;
                m_testResult.LastAutoRange = ((CaptureArgrument)args.Parameter).LastAutoRange;
            }
            else
            {
                m_testResult.IsAutoRange = false;
            }

            //先进行捕获
            m_dynamicProcess.DataCapture(worker, m_testerHandl, this.m_currentScenario, m_testResult);
            e.Result = null;
        }
        private void ReAnalyzeBackwork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            string tips = string.Empty;
            // The Tips text of the previous result is carried into the new result object. With no
            // earlier result, Tips starts empty.
            if (m_testResult != null)
            {
                tips = m_testResult.Tips;
            }
            m_testResult = new TestCompleteEventArgs(1, false, false) { Tips = tips };
            // Re-analysis uses the data already held for m_currentScenario and does not start a
            // new capture.
            m_dynamicProcess.ReAnalyze(worker, m_testerHandl, this.m_currentScenario, m_testResult);
            e.Result = null;
        }        
        private void ContinousCaptureBackwork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            //进行连续捕获
            m_dynamicProcess.ContinousCapture(
                m_testerHandl, 
                m_currentScenario,
                worker,
                e);
            // Once the continuous call returns, for any reason, the flag is cleared.
            // IsContinousCapturing then reads false, and StopCapture no longer cancels a worker
            // that has already finished.
            m_isContinousCapturing = false;
            e.Result = null;
        }        
        /// <summary>
        /// 等待线程结束
        /// </summary>
        /// <returns></returns>
        private bool WaitForWorkersComplete()
        {
            // Polls all three workers for at most 2000 rounds of 5 ms, about 10 seconds, and stops
            // early once none is busy.
            for (int i = 0; i < 2000; i++)
            {
                if (!m_vsaBackWorker.IsBusy && !m_vsgBackWorker.IsBusy && !m_perBackWorker.IsBusy) break;
                Thread.Sleep(5);
            }
            // The result counts only the VSA and VSG workers.
            return !m_vsaBackWorker.IsBusy && !m_vsgBackWorker.IsBusy;
        }
        /// <summary>
        /// 使用线程池运行后台任务
        /// </summary>
        /// <param name="args"></param>
        private void RunBackworker(object args)
        {
            // Runs on the plain Thread created by each start method. That thread has no
            // SynchronizationContext, so each worker raises ProgressChanged and RunWorkerCompleted
            // on thread-pool threads, never on the UI thread. IsBusy becomes true only once
            // RunWorkerAsync runs here, so for a moment after a start method returns true, the
            // worker can still read as idle.
            BackworkArgs arg = args as BackworkArgs;
            if (arg != null && arg.Worker != null)
            {
                arg.Worker.RunWorkerAsync(arg.Args);
            }
        }
        #endregion

        #region Public events delegate
        /// <summary>
        /// 更新分析进度的方法的委托，覆盖此方法以便实现自己的窗口对应更新
        /// </summary>
        /// <param name="e"></param>
        public delegate void TestingCompleteEventHandler(TestDevice sender, TestCompleteEventArgs e);
        /// <summary>
        /// 更新连接状态的方法的委托，覆盖此方法，以便实现自己的窗口对应更新
        /// </summary>
        /// <param name="newStataus"></param>
        public delegate void TesterConnectStateChangedEventHandler(TestDevice sender, ConnectState newStataus);
        /// <summary>
        /// 更新VSG 进度的方法的委托，覆盖此方法，以便实现自己的窗口对应更新
        /// </summary>
        public delegate void VSGProgressEventHandler(TestDevice sender, VSGEventArgs e);
        /// <summary>
        /// 更新测试仪运行模式的方法的委托，覆盖此方法，以便实现自己的窗口对应更新
        /// </summary>
        /// <param name="oldMode"></param>
        /// <param name="newMode"></param>
        public delegate void RunModeChangedEventHandler(TestDevice sender, RunMode oldMode, RunMode newMode);

        /// <summary>
        /// Signature of PerTestingCompleteEvent, raised with Running true before a PER run and with
        /// Running false after it.
        /// </summary>
        public delegate void PerTestingCompleteEventhandler(TestDevice sender, PerTestingCompleteArgs e);
        #endregion
        #region Public events
        /// <summary>
        /// TestCompleteProcess的事件包装器
        /// </summary>
        public event TestingCompleteEventHandler TestingCompleteEvent
        {
            // Lock-free subscription: the current delegate is read, combined with the new handler,
            // and stored with CompareExchange only if the field still holds what was read. If
            // another thread changed it in between, the loop retries with the value
            // CompareExchange returned, so concurrent subscriptions are not lost.
            add
            {
                TestingCompleteEventHandler handler = this.m_testingCompleteEvent;
                TestingCompleteEventHandler comparand;
                do
                {
                    comparand = handler;
                    TestingCompleteEventHandler newHandler = (TestingCompleteEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<TestingCompleteEventHandler>(ref this.m_testingCompleteEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            // Same compare-and-swap loop with Delegate.Remove. Removing the last handler leaves
            // null, which every raise site checks before invoking.
            remove
            {
                TestingCompleteEventHandler handler = this.m_testingCompleteEvent;
                TestingCompleteEventHandler comparand;
                do
                {
                    comparand = handler;
                    TestingCompleteEventHandler newHandler = (TestingCompleteEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<TestingCompleteEventHandler>(ref this.m_testingCompleteEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// TesterConnectStateChanged的事件包装器
        /// </summary>
        public event TesterConnectStateChangedEventHandler TesterConnectStateChangedEvent
        {
            // Same compare-and-swap subscription loop as TestingCompleteEvent, applied to the
            // connection-state delegate raised by the TesterConnectState setter.
            add
            {
                TesterConnectStateChangedEventHandler handler = this.m_testerStatusChangedEvent;
                TesterConnectStateChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    TesterConnectStateChangedEventHandler newHandler = (TesterConnectStateChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<TesterConnectStateChangedEventHandler>(ref this.m_testerStatusChangedEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TesterConnectStateChangedEventHandler handler = this.m_testerStatusChangedEvent;
                TesterConnectStateChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    TesterConnectStateChangedEventHandler newHandler = (TesterConnectStateChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<TesterConnectStateChangedEventHandler>(ref this.m_testerStatusChangedEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// VSGProgress的事件包装器
        /// </summary>
        public event VSGProgressEventHandler VSGProgressEvent
        {
            // Same compare-and-swap loop, applied to the VSG progress delegate used by
            // VsgProgressChanged, VsgRunWorkerCompleted and TxDone.
            add
            {
                VSGProgressEventHandler handler = this.m_vsgProgressEvent;
                VSGProgressEventHandler comparand;
                do
                {
                    comparand = handler;
                    VSGProgressEventHandler newHandler = (VSGProgressEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<VSGProgressEventHandler>(ref this.m_vsgProgressEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                VSGProgressEventHandler handler = this.m_vsgProgressEvent;
                VSGProgressEventHandler comparand;
                do
                {
                    comparand = handler;
                    VSGProgressEventHandler newHandler = (VSGProgressEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<VSGProgressEventHandler>(ref this.m_vsgProgressEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// RunModeChanged的事件包装器
        /// </summary>
        public event RunModeChangedEventHandler RunModeChanged
        {
            // Same compare-and-swap loop, applied to the run-mode delegate raised by the RunMode
            // setter and by ConnectedInitialize.
            add
            {
                RunModeChangedEventHandler handler = this.m_runModeChangedEvent;
                RunModeChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    RunModeChangedEventHandler newHandler = (RunModeChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<RunModeChangedEventHandler>(ref this.m_runModeChangedEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                RunModeChangedEventHandler handler = this.m_runModeChangedEvent;
                RunModeChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    RunModeChangedEventHandler newHandler = (RunModeChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<RunModeChangedEventHandler>(ref this.m_runModeChangedEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// RaiseStatus的事件包装器
        /// </summary>
        public event StatusEventHandler RaiseNewInformation
        {
            // Same compare-and-swap loop, applied to the status delegate raised when Rx or Tx
            // settings fail or Tx accuracy changes.
            add
            {
                StatusEventHandler handler = this.m_raiseStatusEvent;
                StatusEventHandler comparand;
                do
                {
                    comparand = handler;
                    StatusEventHandler newHandler = (StatusEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<StatusEventHandler>(ref this.m_raiseStatusEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                StatusEventHandler handler = this.m_raiseStatusEvent;
                StatusEventHandler comparand;
                do
                {
                    comparand = handler;
                    StatusEventHandler newHandler = (StatusEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<StatusEventHandler>(ref this.m_raiseStatusEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// raiseNewErrorInfoEvent的事件包装器
        /// </summary>
        public event TesterErroInfoChaned RaiseNewErrorInfo
        {
            // Same compare-and-swap loop, applied to the error delegate that ErrorChanged invokes.
            add
            {
                TesterErroInfoChaned handler = this.m_trrorEvent;
                TesterErroInfoChaned comparand;
                do
                {
                    comparand = handler;
                    TesterErroInfoChaned newHandler = (TesterErroInfoChaned)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<TesterErroInfoChaned>(ref this.m_trrorEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                TesterErroInfoChaned handler = this.m_trrorEvent;
                TesterErroInfoChaned comparand;
                do
                {
                    comparand = handler;
                    TesterErroInfoChaned newHandler = (TesterErroInfoChaned)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<TesterErroInfoChaned>(ref this.m_trrorEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// Same compare-and-swap loop, applied to the delegate raised by PerBackWorkerDoWork around
        /// each PER run.
        /// </summary>
        public event PerTestingCompleteEventhandler PerTestingCompleteEvent
        {
            add
            {
                var handler = this.m_perTestingCompleteEvent;
                PerTestingCompleteEventhandler comparand;
                do
                {
                    comparand = handler;
                    PerTestingCompleteEventhandler newHandler = (PerTestingCompleteEventhandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<PerTestingCompleteEventhandler>(ref this.m_perTestingCompleteEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {

                var handler = this.m_perTestingCompleteEvent;
                PerTestingCompleteEventhandler comparand;
                do
                {
                    comparand = handler;
                    PerTestingCompleteEventhandler newHandler = (PerTestingCompleteEventhandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<PerTestingCompleteEventhandler>(ref this.m_perTestingCompleteEvent, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }

        #endregion
        #region Public properties definition
        /// <summary>
        /// 该仪器的依赖标志，用于多台仪器同时工作时区分仪器
        /// </summary>
        public int TesterID
        {
            get;
            internal set;
        }
        /// <summary>
        ///  该仪器的序列号
        /// </summary>
        public string TesterSN
        {
            get;
            internal set;
        }
        /// <summary>
        /// 该仪器的软件版本
        /// </summary>
        public string TesterVersion
        {
            get;
            internal set;
        }        
        /// <summary>
        /// 该仪器的硬件版本
        /// </summary>
        public string TesterHardwareVersion
        {
            get;
            internal set;
        }
        /// <summary>
        /// 该仪器的内部射频模块版本号
        /// </summary>
        public string RFVersion
        {
            get;
            internal set;
        }
        /// <summary>
        /// 该仪器的用户自定义的名字
        /// </summary>
        public string TesterName
        {
            get;
            internal set;
        }
        /// <summary>
        /// 该仪器的IP地址
        /// </summary>
        public string TesterIPAddress
        {
            get
            {
                return m_ipAddr;
            }
            set
            {
                // Encoding.ASCII turns characters outside ASCII into '?' bytes. A null value
                // throws ArgumentNullException here, before anything changes.
                byte[] ips = Encoding.ASCII.GetBytes(value);
                // The 16-byte buffer is allocated once and reused, so later addresses overwrite
                // the same array that the open calls receive.
                if (this.m_testerIPAddress.addr == null)
                {
                    this.m_testerIPAddress.addr = new byte[16];
                }
                //将新的数据覆盖整个缓冲区
                for (int i = 0; i < 16; i++)
                {
                    this.m_testerIPAddress.addr[i] = 0;
                }
                // A value longer than 16 bytes makes CopyTo throw ArgumentException, after the
                // buffer has been zeroed but before m_ipAddr changes.
                ips.CopyTo(this.m_testerIPAddress.addr, 0);

                // Forcing byte 15 to zero keeps a terminator in place. A 15-character address fits
                // unchanged, but the last character of a 16-character address is overwritten.
                this.m_testerIPAddress.addr[15] = 0;//确保有结尾符
                m_ipAddr = value;
            }
        }
        /// <summary>
        /// 该设备的通信端口号
        /// </summary>
        public uint TesterPort
        {
            get
            {
                return this.m_testerIPAddress.port;
            }
            set
            {
                this.m_testerIPAddress.port = value;
            }
        }
        /// <summary>
        /// 该设备与电脑的连接状态
        /// </summary>
        public ConnectState TesterConnectState
        {
            get
            {
                return this.m_connectState;
            }
            private set
            {
                // The event fires only on a real change and runs on the calling thread. Repeated
                // assignments of the same state stay silent.
                if (this.m_connectState != value)
                {
                    this.m_connectState = value;
                    if (this.m_testerStatusChangedEvent != null)
                    {
                        this.m_testerStatusChangedEvent(this, value);
                    }
                }
            }
        }
        /// <summary>
        ///  获取或设置测试仪当前Scenario
        /// </summary>
        public uint CurrentScenario
        {
            get
            {
                return m_currentScenario;
            }
            set
            {
                m_currentScenario = value;
            }
        }
        /// <summary>
        /// 获取当前是否是持续捕获状态，如果该状态时持续捕获状态，则DataCapture和StopCapture方法就不会发送到虚拟仪器上
        /// </summary>
        public bool IsContinousCapturing
        {
            // Set true by StartContionusDataCapture and ContionusDataCapture, and from
            // IsSingleCapturing by ModifyVSAParameters. Set false by DataCapture, ReAnalyze,
            // StopCapture, a failed start, and the end of a continuous run.
            get
            {
                return m_isContinousCapturing;
            }
        }
        /// <summary>
        /// 获取或设置分析结果
        /// </summary>
        internal TestCompleteEventArgs TestResult
        {
            get
            {
                return m_testResult;
            }
            set
            {
                m_testResult = value;
            }
        }
        /// <summary>
        /// 测试仪的运行模式
        /// </summary>
        public RunMode RunMode
        {
            get
            {
                return m_runMode;
            }
            set
            {
                // Assigning the current mode does nothing. Any other value disconnects the tester
                // through SwichRunMode.
                if (m_runMode != value)
                {
                    var old = m_runMode;
                    // The field is updated before SwichRunMode runs, and the event fires after the
                    // new dynamic process exists, so handlers see the replaced process.
                    m_runMode = value;
                    SwichRunMode(old, value);
                    if (m_runModeChangedEvent != null)
                    {
                        m_runModeChangedEvent(this, old, value);
                    }
                }
            }
        }
        /// <summary>
        /// 线程数据处理过度类
        /// </summary>
        public DataHandleProcess DataProcess
        {
            get
            {
                return this.m_dataProcess;
            }
            internal set
            {
                this.m_dataProcess = value;
            }
        }
        /// <summary>
        /// 获取设置多线程工作的区域语言环境
        /// </summary>
        public CultureInfo ThreadCultureInfo { get; set; }
        /// <summary>
        /// 获取当前数据源使用的波形文件名(完整地址)
        /// </summary>
        public string CurrentWaveFile
        {
            get { return this.m_currentWaveFile; }
        }
        /// <summary>
        /// 获取波形文件列表
        /// </summary>
        public ObservableCollection<WaveFileInfo> WaveFileList
        {
            get { return this.m_waveFileList; }
        }
        public TxAccuracyStataus VsgAccuracyStataus
        {
            get { return m_txAccuraryStataus; }
            internal set
            {
                // Status is raised only on an actual change. A change to TxInaccuracy carries the
                // exception text, while any other value sends default StatusEventArgs.
                if (this.m_txAccuraryStataus != value)
                {
                    this.m_txAccuraryStataus = value;
                    if (m_raiseStatusEvent != null)
                    {
                        StatusEventArgs args = new StatusEventArgs();
                        if (value == TxAccuracyStataus.TxInaccuracy)
                        {
                            args.NewDescription = Resource1.SetTxStatusExceptionText;
                            args.Exception = true;                           
                        }
                        m_raiseStatusEvent(this, args);
                    }
                }
            }
        }
        internal TesterErrorInfoManager ErrorManager
        {
            get
            {
                return m_errorManager;
            }
        }
        /// <summary>
        /// 用于通知线程池该设备正在进行发送，动态设备需要针对该标志信号作出合适的应答
        /// </summary>
        internal bool Txing
        {
            get { return m_txing; }
            set { m_txing = value; }
        }
        /// <summary>
        /// 获取或设置是否需要自动测试功率范围
        /// </summary>
        internal bool AutoRangeRequired
        {
            get
            {
                // Backed by a static DoworkTasks flag, so the value is shared by every TestDevice.
                // VsaRunWorkerCompleted clears it when it swallows a completion.
                return DoworkTasks.NeedAutoRange;
            }
            set
            {
                DoworkTasks.NeedAutoRange = value;
            }
        }
        /// <summary>
        /// 是否需要重新启动vsa线程，用于控制是否继续分析上一次分析结果
        /// </summary>
        public bool NeedRestartVSA
        {
            get
            {
                // Also static in DoworkTasks, and therefore common to all devices.
                return DoworkTasks.NeedRestartVSA;
            }
            internal set
            {
                DoworkTasks.NeedRestartVSA = value;
            }
        }
        /// <summary>
        /// 收集分析中TriggerInforStrandrd内容
        /// </summary>
        internal TiggerStandard TiggerInfo { get { return this.m_TriggerStandard; } }
        /// <summary>
        /// 该设备是否支持Data Rate改变，如果为真，则ADC.SamplingClock和DAC.SamplingClock参数无效，各个模块不进行ADC.SamplingClock和DAC.SamplingClock参数设置
        /// 默认值：False
        /// </summary>
        public bool DataRateChangeAble
        {
            get { return m_dataRateChangeAble; }
            set { m_dataRateChangeAble = value; }
        }
        /// <summary>
        /// 获取设备类型
        /// </summary>
        public TesterType DeviceType
        {
            get
            {
                return m_testerType;
            }
            internal set
            {
                this.m_testerType = value;
            }
        }
        #endregion
        #region private methods various
        /// <summary>
        /// 连接期间的通用初始化动作
        /// </summary>
        private void ConnectedInitialize(RunMode runMode, IntPtr newHandle, string newVersion)
        {
            //启动查询
            string ipInfo = string.Empty;
            // The status timer starts only when GUI_con_tick answers busy or idle. ipInfo carries
            // the owner address reported for a busy tester and is empty when idle.
            if (this.ConnectionValid(ref ipInfo))
            {
                m_statusQuerier.StartQueryTimer(ipInfo);
            }

            //创建一个动态处理类            
            if (m_runMode != runMode)
            {
                m_dynamicProcess.Dispose();
                switch (runMode)
                {
                    case RunMode.Slave:
                        m_dynamicProcess = new DynamicVerSlave(this);
                        break;
                    default:
                        break;
                }
                //通知运行模式改变
                if (m_runModeChangedEvent != null)
                {
                    // The event is raised before m_runMode is updated, so handlers that read
                    // RunMode still see the old mode, while the arguments carry both values.
                    m_runModeChangedEvent(this, m_runMode, runMode);
                }
                m_runMode = runMode;
            }
            switch (runMode)
            {
                case RunMode.Normal:
                    // QueryDeviceInfo never fills the version, so the connect methods pass an
                    // empty string. With TesterVersion still null after the address-based
                    // constructor, "" differs from null, and a fresh DynamicVerCommon is built on
                    // each Normal connect.
                    if (newVersion != this.TesterVersion)
                    {
                        m_dynamicProcess.Dispose();
                        m_dynamicProcess = new DynamicVerCommon(this);
                    }
                    break;
            }
            //查询当前设备
            m_dynamicProcess.QueryTesterVersion(newHandle);
            m_dynamicProcess.GetTesterType(newHandle);
            this.m_testerHandl = newHandle;
            this.m_specification = m_dynamicProcess.GetCurrentSpecification();
        }
        /// <summary>
        /// 当连接一个IP的时候，尝试查询获取相关信息，该方法同时完成连接检查功能
        /// </summary>
        /// <param name="version">测试仪器的应用程序版本号</param>
        /// <returns></returns>
        private ConnectionableResult QueryDeviceInfo(ref string version)
        {
            // Returns Valid without touching version. The non-Valid branches of the three connect
            // methods are therefore not reached, and version stays empty.
            return ConnectionableResult.Valid;
        }
        /// <summary>
        /// 出现异常时停止测试仪的工作
        /// </summary>
        private void StopWorkingWhileException()
        {
            // Called by both disconnect paths after the capture stop, using the handle before it
            // is cleared.
            m_dynamicProcess.StopWorkingWhileException(m_testerHandl);
        }
        /// <summary>
        /// 初始化内部数据结构
        /// </summary>
        private void InitHandlData()
        {
            VSAParameters param = new VSAParameters();
            // Unit scaling used throughout: Channel, sample rates and data rates are multiplied by
            // 1e6, so a Channel of 2412 is stored as 2.412e9. ReadHandlData divides by 1e6 and
            // rounds to get 2412 back.
            this.m_testerStruct.rx.freq = param.Channel * 1e6;
            this.m_testerStruct.rx.ampl = param.InputPowerLevel;
            m_testerStruct.frequencyOffsetHz = 0;

            m_testerStruct.adc.sampling_trig_type = param.TriggerSource;
            m_testerStruct.adc.sampling_trig_level = param.TriggerLevel;
            // TriggerTimeOut is divided by 1000, so 1000 is stored as 1.0. BaseBandBufferSize is
            // multiplied by 1e-6, so 2000 is stored as 0.002.
            m_testerStruct.adc.sampling_trig_timeout = param.TriggerTimeOut / 1000.0;
            m_testerStruct.adc.sampling_time = param.BaseBandBufferSize * 1e-6;
            m_testerStruct.adc.sampling_freq = param.BaseBandSampleRate * 1e6;

            // Transmit defaults come from a new VSGParameters, using the same 1e6 scaling for
            // channel and DAC rate.
            VSGParameters paramTx = new VSGParameters();
            m_testerStruct.tx.freq = paramTx.Channel * 1e6;
            m_testerStruct.tx.ampl = paramTx.Power;
            m_testerStruct.dac.sampling_freq = paramTx.DataRate * 1e6;
        }
        /// <summary>
        /// 切换各个动态模式
        /// </summary>
        /// <param name="oldMode"></param>
        /// <param name="newMode"></param>
        private void SwichRunMode(RunMode oldMode, RunMode newMode)
        {
            // Disconnects first, so the old dynamic process is no longer serving a handle when it
            // is disposed. If the device is already disconnected, the call returns at once.
            this.DisconnectTester();
            m_dynamicProcess.Dispose();
            // The new mode is written to the log before the replacement process is created.
            LogProcess.WriteLogging(LoggingType.Record, string.Format(Resource1.SwitchRunModeFormatText, newMode));
            switch (newMode)
            {
                case RunMode.Normal:
                    m_dynamicProcess = new DynamicVerCommon(this);
                    break;
                case RunMode.Demo:
                    m_dynamicProcess = new DynamicVerDemo(this);
                    // Bumping both indices marks Rx and Tx settings as changed, exactly as the
                    // Modify methods do, so the demo process applies them on its next set.
                    DoworkTasks.CurrentRxIndex = DoworkTasks.CurrentRxIndex + 1;
                    DoworkTasks.CurrentTxIndex = DoworkTasks.CurrentTxIndex + 1;
                    break;
                case RunMode.Slave:
                    m_dynamicProcess = new DynamicVerSlave(this);
                    break;
                case RunMode.Reserved:    //保留值
                default:
                    break;
            }
        }
        /// <summary>
        /// 修改分析参数
        /// </summary>
        private void ModifyAnalyzeParameters()
        {
            // Copies the shared analysis options from TesterManager.AnalyzeParam into the working
            // struct. Each caller runs this just before taking a snapshot, so every snapshot
            // carries the current options.
            this.m_testerStruct.iq_swap = TesterManager.AnalyzeParam.iqswap;
            this.m_testerStruct.ampl_track = TesterManager.AnalyzeParam.amp_track_enable;
            this.m_testerStruct.ch_estimate = TesterManager.AnalyzeParam.channelest_enable;
            this.m_testerStruct.ph_corr_mode = TesterManager.AnalyzeParam.phase_track_enable;
            this.m_testerStruct.freq_sync = TesterManager.AnalyzeParam.freq_sync;
            this.m_testerStruct.sym_tim_corr = TesterManager.AnalyzeParam.sym_tim_corr;
            this.m_testerStruct.method_11b = TesterManager.AnalyzeParam.Method11b;
            this.m_testerStruct.dc_removal = TesterManager.AnalyzeParam.dcremove_enable;
            this.m_testerStruct.eq_taps = TesterManager.AnalyzeParam.EqualizerType;
            this.m_testerStruct.reserved_09 = TesterManager.AnalyzeParam.CCKPahaseCorr;
        }
        #endregion

        #region static Methods

        internal static TestDevice GetInstance()
        {
            // Builds the instance through the private constructor, which takes no address
            // argument.
            return new TestDevice();
        }
        #endregion
        #region Public methods
        /// <summary>
        /// 根据vsaParam修改仪器接收参数，修改后立即生效，如果不能立即生效（捕获过程中），则返回False
        /// </summary>
        /// <param name="newParameters"></param>
        /// <param name="tryNow"></param>
        /// <returns></returns>
        public bool ModifyVSAParameters(VSAParameters newParameters, bool tryNow)
        {
            // The caller's object is kept by reference. SetRxScenarioStatus and
            // GetRxScenarioStatus later write the level the tester actually used back into its
            // InputPowerLevel.
            this.m_lastVsaParam = newParameters;
            this.m_testerStruct.rx.ampl = newParameters.InputPowerLevel;
            this.m_testerStruct.rx.rf_enabled = (int)IQV_RF_ENABLE_ENUM.IQV_RF_ENABLED;
            this.m_testerStruct.rx.rf_port = newParameters.RFPort;
            // External attenuation is stored negated as a gain, so an ExternalAtt of 10 becomes an
            // extgain of -10, and ReadHandlData negates it back to 10. AnalyzeParam is static, so
            // the value applies to all devices.
            TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain = -newParameters.ExternalAtt;
            // Cleared on every call, so only the Bluetooth branch below leaves a nonzero frequency
            // offset.
            this.m_testerStruct.frequencyOffsetHz = 0;
            // StandIndex mapping, also used by GetPoweRange and, into VSGExternalParameter, by
            // ModifyVSGParameters. 0 gives 11a/g, 1 gives 11b, and 2 gives 11n at 20 MHz, or at 40
            // MHz when Bandwidth is 40. 3 gives 11ac chosen by bandwidth, 4 gives Bluetooth, and
            // anything else gives unknown. For index 3 a bandwidth other than 20, 40, 80 or 160 leaves
            // Standard as it was. Standard lives in TesterManager, so it is shared by every
            // TestDevice.
            switch (newParameters.StandIndex)
            {
                case (int)Standard.IEEE802_11_a_g_OFDM:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AG;
                    break;
                case (int)Standard.IEEE802_11_b_g_DSSS:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11B;
                    break;
                case (int)Standard.IEEE802_11_n:
                    if (newParameters.Bandwidth == (int)RFBandWidth.Signal40M)
                    {
                        TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_40M;
                    }
                    else
                    {
                        TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_20M;
                    }
                    break;
                case (int)Standard.IEEE802_11_ac:
                    switch (newParameters.Bandwidth)
                    {
                        case (int)RFBandWidth.Signal20M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_20M;
                            break;
                        case (int)RFBandWidth.Signal40M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_40M;
                            break;
                        case (int)RFBandWidth.Signal80M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_80M;
                            break;
                        case (int)RFBandWidth.Signal160M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_160M;
                            break;
                    }
                    break;
                case (int)Standard.Bluetooth:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_Bluetooth;
                    this.m_testerStruct.frequencyOffsetHz = newParameters.FreqOffsetHz;
                    break;
                default:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
                    break;
            }
            // Trigger timeout is converted from ms to the struct's unit (1000 becomes 1.0), and
            // PreTime is scaled by 1e-6 (10 becomes 1e-5).
            m_testerStruct.adc.sampling_trig_type = newParameters.TriggerSource;
            m_testerStruct.adc.sampling_trig_level = newParameters.TriggerLevel;
            m_testerStruct.adc.sampling_trig_timeout = newParameters.TriggerTimeOut / 1000.0;
            m_testerStruct.adc.sampling_trig_pre_time = newParameters.PreTime * 1e-6;
            // In Demo mode the sample rate, buffer length and receive frequency are left
            // untouched, so LoadWaveFileAsCapture keeps the values it read from the wave file.
            if (m_runMode != RunMode.Demo)
            {
                if (m_dataRateChangeAble)
                {
                    m_testerStruct.adc.sampling_freq = newParameters.BaseBandSampleRate * 1e6;
                }
                else if (m_testerStruct.adc.sampling_freq == 0)
                {
                    LogProcess.WriteLogging(LoggingType.Record, "adc.sampling_freq = 0,change with default value");
                    m_testerStruct.adc.sampling_freq = newParameters.BaseBandSampleRate * 1e6;
                }
                m_testerStruct.adc.sampling_time = newParameters.BaseBandBufferSize * 1e-6;
                this.m_testerStruct.rx.freq = newParameters.Channel * 1e6;
            }
            ModifyAnalyzeParameters();
            // Continuous mode follows the parameters. IsSingleCapturing false sets the continuous
            // flag even though no capture is started here.
            this.m_isContinousCapturing = !newParameters.IsSingleCapturing;
            // Spins, yielding with Sleep(0), while another thread holds the handle flag, so the
            // snapshot is not replaced while SetRx, SetTx, GetRx or DecodePnFile is using the
            // handle.
            while (m_changingTesterHandl == 1)
            {
                Thread.Sleep(0);
            }
            m_fixedTesterStruct = this.m_testerStruct;
            
            //更新修改次数
            DoworkTasks.CurrentRxIndex = DoworkTasks.CurrentRxIndex + 1;
            //上次还在工作中
            if (m_vsaBackWorker.IsBusy || !tryNow) return false;
            //设置仪器分析状态
            this.SetRxScenarioStatus(this.m_currentScenario);

            return true;
        }

        /// <summary>
        /// 在触发模式下重新配置VSA的配置。条件：1，已经建立起连接；2，上次捕获已完成。此时DataRateChangeAble为True.
        /// 该函数会停止捕获，重新配置状态，然后重新启动捕获。新的状态将立即生效
        /// </summary>
        /// <returns></returns>
        public bool ReConfigVsaDuringTrigger()
        {
            // Applies only while the VSA worker is running. When idle it returns false, and
            // ModifyVSAParameters or the next capture applies the settings instead.
            if (!this.m_vsaBackWorker.IsBusy) return false;
            // Read before StopCapture, which clears the continuous flag, so the same kind of
            // capture can be restarted afterwards.
            bool wasInContCap = this.IsContinousCapturing;
            this.StopCapture();
            // Waits up to about 3 seconds for the worker to finish. If it is still busy, the
            // restart below returns false.
            for (int i = 0; i < 3000; i++)
            {
                if (!this.m_vsaBackWorker.IsBusy) break;
                Thread.Sleep(1);
            }
            Thread.Sleep(1);
            // Waits up to about one more second, for as long as a Tx set is pending and
            // transmission is active.
            for (int i = 0; i < 1000; i++)
            {
                if (!DoworkTasks.NeedSetTxStatus || !m_txing) break;
                Thread.Sleep(1);
            }
            // The restart goes through VsaDoWork, which applies the pending Rx settings before
            // capturing.
            if (wasInContCap)
            {
                return this.StartContionusDataCapture();
            }
            return this.DataCapture();
        }

        /// <summary>
        /// 停止VSA。该方法用于确保对于一个未启用DataRate可配置的系统完不成捕获
        /// </summary>
        public void StopVsaDuringTrigger()
        {
            // Only stops. Unlike ReConfigVsaDuringTrigger, nothing is restarted after the wait of
            // about 2 seconds.
            if (!this.m_vsaBackWorker.IsBusy) return;
            this.StopCapture();
            for (int i = 0; i < 2000; i++)
            {
                if (!this.m_vsaBackWorker.IsBusy) break;
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// 根据内部缓冲区数据读取分析参数
        /// </summary>
        /// <param name="vsaParam"></param>
        /// <param name="vsgParam"></param>
        public void ReadHandlData(VSAParameters vsaParam, VSGParameters vsgParam)
        {
            //先更新所有配置
            if (m_dynamicProcess != null)
            {
                // Pulls the latest values from the handle into the working struct before any field
                // below is read.
                m_dynamicProcess.GetNewParameterFromHandle();
            }
            // Reverse of the mapping in ModifyVSAParameters. The 80+80 standard comes back as
            // StandIndex 3 with Bandwidth 160, so applying these parameters again selects the 160
            // MHz standard. Unknown sets index 5 and leaves Bandwidth alone, and unlisted values
            // change neither.
            switch ((WT_DEMOD_ENUM)TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard)
            {
                case WT_DEMOD_ENUM.WT_DEMOD_11AG:
                    vsaParam.StandIndex = 0;
                    vsaParam.Bandwidth = 20;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11B:
                    vsaParam.StandIndex = 1;
                    vsaParam.Bandwidth = 20;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11N_20M:
                    vsaParam.StandIndex = 2;
                    vsaParam.Bandwidth = 20;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11N_40M:
                    vsaParam.StandIndex = 2;
                    vsaParam.Bandwidth = 40;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11AC_20M:
                    vsaParam.StandIndex = 3;
                    vsaParam.Bandwidth = 20;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11AC_40M:
                    vsaParam.StandIndex = 3;
                    vsaParam.Bandwidth = 40;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11AC_80M:
                    vsaParam.StandIndex = 3;
                    vsaParam.Bandwidth = 80;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11AC_160M:
                    vsaParam.StandIndex = 3;
                    vsaParam.Bandwidth = 160;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_11AC_80_80M:
                    vsaParam.StandIndex = 3;
                    vsaParam.Bandwidth = 160;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                    vsaParam.StandIndex = 4;
                    vsaParam.Bandwidth = 20;
                    break;
                case WT_DEMOD_ENUM.WT_DEMOD_UNKNOW:
                    vsaParam.StandIndex = 5;
                    break;
            }
            // Rounding undoes the 1e6 scaling: 2.412e9 becomes 2412. Trigger level is rounded to
            // an int, and a timeout of 0.2 becomes 200.
            vsaParam.Channel = (int)Math.Round(m_testerStruct.rx.freq / 1e6);
            vsaParam.InputPowerLevel = m_testerStruct.rx.ampl;
            vsaParam.ExternalAtt = -TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain;
            vsaParam.TriggerSource = m_testerStruct.adc.sampling_trig_type;
            vsaParam.TriggerLevel = (int)Math.Round(m_testerStruct.adc.sampling_trig_level);
            vsaParam.TriggerTimeOut = (int)Math.Round(m_testerStruct.adc.sampling_trig_timeout * 1000);
            vsaParam.PreTime = m_testerStruct.adc.sampling_trig_pre_time * 1e6;
            vsaParam.RFPort = m_testerStruct.rx.rf_port;
            vsaParam.IsSingleCapturing = !m_isContinousCapturing;
            // With a fixed data rate, the tester's own rate and buffer length are reported. A zero
            // rate is logged and the caller's values are kept. When the rate can change, the
            // caller's values are not overwritten at all.
            if (!m_dataRateChangeAble)
            {
                if (m_testerStruct.adc.sampling_freq != 0)
                {
                    // A sampling_time of 0.002 is reported as a buffer size of 2000.
                    vsaParam.BaseBandBufferSize = (int)Math.Round(m_testerStruct.adc.sampling_time * 1e6);
                    vsaParam.BaseBandSampleRate = (int)Math.Round(m_testerStruct.adc.sampling_freq / 1e6);
                }
                else
                {
                    LogProcess.WriteLogging(LoggingType.Record, "adc.sampling_freq = 0");
                }
                if (m_testerStruct.dac.sampling_freq != 0)
                {
                    vsgParam.DataRate = Math.Round(m_testerStruct.dac.sampling_freq / 1e6);
                }
                else
                {
                    LogProcess.WriteLogging(LoggingType.Record, "dac.sampling_freq = 0");
                }
            }
            vsgParam.Channel = (int)Math.Round(m_testerStruct.tx.freq / 1e6);
            vsgParam.RFPort = m_testerStruct.tx.rf_port;
            // tx.ampl holds Power plus ExternalAtt as set by ModifyVSGParameters. ExternalAtt is
            // reported as 0, so the sum comes back as Power.
            vsgParam.Power = m_testerStruct.tx.ampl;
            vsgParam.Gain = m_testerStruct.tx.gain;
            vsgParam.ExternalAtt = 0;
        }
        /// <summary>
        /// 根据vsgParam修改仪器发送参数
        /// </summary>
        /// <param name="newParameters"></param>
        /// <param name="tryNow">Apply at once when possible; callers that pass only the parameters
        /// send them.</param>
        /// <returns></returns>
        public bool ModifyVSGParameters(VSGParameters newParameters, bool tryNow = true)
        {
            this.m_testerStruct.tx.freq = newParameters.Channel * 1e6;
            this.m_testerStruct.tx.rf_enabled = (int)IQV_RF_ENABLE_ENUM.IQV_RF_ENABLED;
            this.m_testerStruct.tx.rf_port = newParameters.RFPort;
            this.m_testerStruct.tx.ampl = newParameters.Power + newParameters.ExternalAtt;//newParameters.ExternalAtt 总为0
            // Same rule as the receive side: with a fixed data rate, the caller's DataRate is used
            // only when the struct's DAC rate is 0.
            if (m_dataRateChangeAble)
            {
                m_testerStruct.dac.sampling_freq = newParameters.DataRate * 1e6;
            }
            else if (m_testerStruct.dac.sampling_freq == 0)
            {
                LogProcess.WriteLogging(LoggingType.Record, "dac.sampling_freq = 0,change with default value");
                m_testerStruct.dac.sampling_freq = newParameters.DataRate * 1e6;
            }
            // The transmit path also refreshes the shared analysis options, so a snapshot taken
            // for Tx carries them too.
            ModifyAnalyzeParameters();
            {
                // Same StandIndex mapping as ModifyVSAParameters, written to
                // TesterManager.VSGExternalParameter. The Bluetooth branch here sets no frequency
                // offset.
                switch (newParameters.StandIndex)
                {
                    case (int)Standard.IEEE802_11_a_g_OFDM:
                        TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AG;
                        break;
                    case (int)Standard.IEEE802_11_b_g_DSSS:
                        TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11B;
                        break;
                    case (int)Standard.IEEE802_11_n:
                        if (newParameters.Bandwidth == (int)RFBandWidth.Signal40M)
                        {
                            TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_40M;
                        }
                        else
                        {
                            TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_20M;
                        }
                        break;
                    case (int)Standard.IEEE802_11_ac:
                        switch (newParameters.Bandwidth)
                        {
                            case (int)RFBandWidth.Signal20M:
                                TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_20M;
                                break;
                            case (int)RFBandWidth.Signal40M:
                                TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_40M;
                                break;
                            case (int)RFBandWidth.Signal80M:
                                TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_80M;
                                break;
                            case (int)RFBandWidth.Signal160M:
                                TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_160M;
                                break;
                        }
                        break;
                    case (int)Standard.Bluetooth:
                        TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_Bluetooth;
                        break;
                    default:
                        TesterManager.VSGExternalParameter.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
                        break;
                }
            }
            while (m_changingTesterHandl == 1)
            {
                Thread.Sleep(0);
            }
            // The snapshot is taken after waiting for the handle flag, and the Tx index is bumped
            // after it, so SetTxScenarioStatus can mark this change as processed.
            m_fixedTesterStruct = m_testerStruct;
            DoworkTasks.CurrentTxIndex = DoworkTasks.CurrentTxIndex + 1;
            // Returns false, leaving the settings pending, while the VSG worker runs, when tryNow
            // is false, or while the error manager is querying.
            if ((this.m_vsgBackWorker.IsBusy) || (!tryNow) || (this.m_errorManager.Quering)) return false;
            this.SetTxScenarioStatus(this.m_currentScenario);
            return true;
        }

        /// <summary>
        /// 当切换到Slave模式时，会调用该方法获取更新后的分析参数并更改UI中的解调类型下拉菜单
        /// </summary>
        /// <param name="vsaParam"></param> 
        public void GetNewVSAParametersForSlaveMode(VSAParameters vsaParam)
        {
            // Does nothing outside Slave mode. Unlike ReadHandlData, it does not refresh from the
            // handle first and leaves the rate, DataRate and IsSingleCapturing fields of the
            // caller unchanged.
            if (this.m_runMode == RunMode.Slave)
            {
                switch ((WT_DEMOD_ENUM)TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard)
                {
                    case WT_DEMOD_ENUM.WT_DEMOD_11AG:
                        vsaParam.StandIndex = 0;
                        vsaParam.Bandwidth = 20;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11B:
                        vsaParam.StandIndex = 1;
                        vsaParam.Bandwidth = 20;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11N_20M:
                        vsaParam.StandIndex = 2;
                        vsaParam.Bandwidth = 20;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11N_40M:
                        vsaParam.StandIndex = 2;
                        vsaParam.Bandwidth = 40;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11AC_20M:
                        vsaParam.StandIndex = 3;
                        vsaParam.Bandwidth = 20;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11AC_40M:
                        vsaParam.StandIndex = 3;
                        vsaParam.Bandwidth = 40;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11AC_80M:
                        vsaParam.StandIndex = 3;
                        vsaParam.Bandwidth = 80;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11AC_160M:
                        vsaParam.StandIndex = 3;
                        vsaParam.Bandwidth = 160;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11AC_80_80M:
                        vsaParam.StandIndex = 3;
                        vsaParam.Bandwidth = 160;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                        vsaParam.StandIndex = 4;
                        vsaParam.Bandwidth = 20;
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_UNKNOW:
                        vsaParam.StandIndex = 5;
                        break;
                }
                vsaParam.Channel = (int)Math.Round(m_testerStruct.rx.freq / 1e6);
                vsaParam.InputPowerLevel = m_testerStruct.rx.ampl;
                vsaParam.ExternalAtt = -TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain;
                vsaParam.RFPort = m_testerStruct.rx.rf_port;
                vsaParam.TriggerSource = m_testerStruct.adc.sampling_trig_type;
                vsaParam.TriggerLevel = (int)Math.Round(m_testerStruct.adc.sampling_trig_level);
                vsaParam.TriggerTimeOut = (int)Math.Round(m_testerStruct.adc.sampling_trig_timeout * 1000);
                vsaParam.PreTime = m_testerStruct.adc.sampling_trig_pre_time * 1e6;
                vsaParam.BaseBandBufferSize = (int)Math.Round(m_testerStruct.adc.sampling_time * 1e6);
            }
        }
        /// <summary>
        /// 分析结果显示完毕事件通知，显示完毕后调用该方法
        /// </summary>
        public void DisplayComplete()
        {
            // Releases a DisplayProcess call waiting for the UI to finish showing the previous
            // result.
            this.m_displayingData = false;
            this.m_displayCompleteEvent.Set();
        }
        public void CopyCapturedDataComplete()
        {
            // Releases a CopyProcess call waiting for the captured data copy.
            this.m_copyingData = false;
            this.m_copyCapturedDataCompleteEvent.Set();
        }
        /// <summary>
        /// 添加显示结果的事件，添加后，每一次测试结果要通知一次
        /// </summary>
        public void AddDisplayDataProcess()
        {
            // While this is false, ResetDisplayingEvent arms nothing, and CopyProcess and
            // DisplayProcess never wait.
            this.m_needDisplayData = true;
        }
        /// <summary>
        /// 移除显示结果的事件
        /// </summary>
        public void RemoveDiplayDateProcess()
        {
            this.m_needDisplayData = false;
        }
        /// <summary>
        /// 设备是否完成连接
        /// </summary>
        /// <returns></returns>
        public bool DeviceConnected()
        {
            // A device without a dynamic process counts as disconnected.
            if (this.m_dynamicProcess == null) return false;
            return m_dynamicProcess.DeviceConnected();
        }
        /// <summary>
        /// 添加一个波形源文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int AddWaveFile(string fileName)
        {
            // Loads into the current scenario through the shared virtual handle, not through this
            // device's m_testerHandl.
            int result = 
                LoadWaveFileAsCapture(this.m_currentScenario, fileName);

            // Only a successful load changes the current file and appends it. Loading the same
            // file twice adds two list entries.
            if (result == (int)WT_ERR_ENUM.WT_ERR_OK)
            {
                this.m_currentWaveFile = fileName;
                this.m_waveFileList.Add(new WaveFileInfo() { Text = fileName });
            }
            return result;
        }
        /// <summary>
        /// 移除一个波形源文件
        /// </summary>
        /// <param name="index"></param>
        public void RemoveWaveFileAt(int index)
        {
            // An index outside the list makes RemoveAt throw ArgumentOutOfRangeException. After a
            // removal, the first remaining entry becomes current, whichever one was removed.
            this.m_waveFileList.RemoveAt(index);
            if (this.m_waveFileList.Count > 0)
            {
                this.m_currentWaveFile = this.m_waveFileList[0].Text;
            }
            else
            {
                this.m_currentWaveFile = string.Empty;
            }
        }
        /// <summary>
        /// 自动测试功率电平范围，freeRun = true则使用自由触发方式进行捕获
        /// </summary>
        /// <param name="newParameters"></param>
        /// <param name="referenceLevel"></param>
        /// <param name="lastAutoRange"></param>
        /// <param name="freeRun"></param>
        /// <returns></returns>
        public bool GetPoweRange(VSAParameters newParameters, double referenceLevel, bool lastAutoRange, bool freeRun)
        {
            //等待一会，如果还没等到，退出。
            if (m_vsaBackWorker.IsBusy)
            {
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(1);
                    if (!m_vsaBackWorker.IsBusy) break;
                }
                if (m_vsaBackWorker.IsBusy)
                {
                    LogProcess.WriteLogging(LoggingType.Error, "m_vsaBackWorker is busy，start Auto Range failed");
                    return false;
                }
            }
            this.m_testerStruct.rx.freq = newParameters.Channel * 1e6;
            this.m_testerStruct.rx.rf_enabled = (int)IQV_RF_ENABLE_ENUM.IQV_RF_ENABLED;
            this.m_testerStruct.rx.rf_port = newParameters.RFPort;
            m_testerStruct.frequencyOffsetHz = 0;

            // The reference level given here replaces InputPowerLevel as the receive level for
            // this auto-range capture.
            this.m_testerStruct.rx.ampl = referenceLevel;
            TesterManager.AnalyzeParam.ExtAnalyzeParameters.extgain = -newParameters.ExternalAtt;
            // Same StandIndex mapping and Bluetooth offset as ModifyVSAParameters.
            switch (newParameters.StandIndex)
            {
                case (int)Standard.IEEE802_11_a_g_OFDM:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AG;
                    break;
                case (int)Standard.IEEE802_11_b_g_DSSS:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11B;
                    break;
                case (int)Standard.IEEE802_11_n:
                    if (newParameters.Bandwidth == (int)RFBandWidth.Signal40M)
                    {
                        TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_40M;
                    }
                    else
                    {
                        TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11N_20M;
                    }
                    break;
                case (int)Standard.IEEE802_11_ac:
                    switch (newParameters.Bandwidth)
                    {
                        case (int)RFBandWidth.Signal20M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_20M;
                            break;
                        case (int)RFBandWidth.Signal40M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_40M;
                            break;
                        case (int)RFBandWidth.Signal80M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_80M;
                            break;
                        case (int)RFBandWidth.Signal160M:
                            TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_11AC_160M;
                            break;
                    }
                    break;
                case (int)Standard.Bluetooth:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_Bluetooth;
                    this.m_testerStruct.frequencyOffsetHz = newParameters.FreqOffsetHz;
                    break;
                default:
                    TesterManager.AnalyzeParam.ExtAnalyzeParameters.Standard = (byte)WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
                    break;
            }
            if (freeRun)
            {
                // freeRun forces FreeRun whatever TriggerSource says.
                m_testerStruct.adc.sampling_trig_type = (int)TriggerSource.FreeRun;
            }
            else
            {
                m_testerStruct.adc.sampling_trig_type = newParameters.TriggerSource;
            }
            m_testerStruct.adc.sampling_trig_level = newParameters.TriggerLevel;
            // Auto-range uses a fixed 0.2 s trigger timeout, whatever TriggerTimeOut the
            // parameters carry.
            m_testerStruct.adc.sampling_trig_timeout = 0.2;
            m_testerStruct.adc.sampling_trig_pre_time = newParameters.PreTime * 1e-6;
            // Demo mode again keeps the wave-file sampling values.
            if (m_runMode != RunMode.Demo)
            {
                if (m_dataRateChangeAble)
                {
                    m_testerStruct.adc.sampling_freq = newParameters.BaseBandSampleRate * 1e6;
                }
                else if (m_testerStruct.adc.sampling_freq == 0)
                {
                    LogProcess.WriteLogging(LoggingType.Record, "adc.sampling_freq = 0, change with default value");
                    m_testerStruct.adc.sampling_freq = newParameters.BaseBandSampleRate * 1e6;
                }
                m_testerStruct.adc.sampling_time = 0.002;//这个分析时间必须足够长，以便等待有效的稳定的数据。
            }
            ModifyAnalyzeParameters();
            while (m_changingTesterHandl == 1)
            {
                Thread.Sleep(0);
            }
            // These auto-range values, including the short timeout and the 0.002 capture length,
            // stay in the working struct until a later ModifyVSAParameters overwrites them.
            m_fixedTesterStruct = m_testerStruct;
            DoworkTasks.CurrentRxIndex = DoworkTasks.CurrentRxIndex + 1;
            // The capture is marked as auto-range, so VsaRunWorkerCompleted raises no final event
            // for it. Returning true means only that the start thread was launched.
            new Thread(RunBackworker).Start(new BackworkArgs(m_vsaBackWorker, new DoworkArgument(VsaBackgroundTaskType.CaptureData, new CaptureArgrument(true, lastAutoRange))));
            return true;
        }

        public void AutoRangeRegist()
        {
            // Effective only in Normal mode. The shared flag makes VsaRunWorkerCompleted swallow
            // the next VSA completion.
            if (m_runMode != RunMode.Normal) return;
            DoworkTasks.NeedAutoRange = true;
        }
        /// <summary>
        /// 为了解决传输pn数据时候引起的线程安全冲突的问题
        /// </summary>
        /// <param name="pnBuffer"></param>
        /// <param name="frameStart"></param>
        /// <param name="frameEnd"></param>
        public void TryToUploadPnFiles(
            byte[] pnBuffer,
            int frameStart,
            int frameEnd)
        { 
           // Spins until an upload running on the VSG worker has finished, so its buffer and frame
           // range are not replaced in the middle of an upload.
           while (DoworkTasks.IsLoadingPnFile) { Thread.Sleep(1); }
           m_pnFileArgs.CallBack = null;
           m_pnFileArgs.PNBuffer = pnBuffer;
           m_pnFileArgs.FrameStart = frameStart;
           m_pnFileArgs.FrameEnd = frameEnd;
           // Items are counted as 16-byte blocks with the remainder dropped, so a 1000-byte buffer
           // gives 62 items. A null buffer throws here, after the buffer field has already been
           // assigned.
           m_pnFileArgs.ItemCount = pnBuffer.Length / 16;
           // The upload itself happens later on the VSG worker, in DynamicVsgOperation, which
           // checks this flag.
           DoworkTasks.NeedLoadPnFile = true;
        }
        /// <summary>
        /// 读取PN文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public PNFileInformation DecodePnFile(string fileName)
        {
            // The snapshot is pushed into the handle inside the flag, but the flag is released
            // before the native call below.
            while (m_changingTesterHandl == 1) { Thread.Sleep(0); }
            m_changingTesterHandl = 1;
            this.StructToIntPtr();
            m_changingTesterHandl = 0;
            StructuresDefinition.stPNFileInfo fileInfo = new StructuresDefinition.stPNFileInfo();
            StructuresDefinition.RxOutData rxOutData = new StructuresDefinition.RxOutData();
            // VSGExternalParameter is static and passed by ref, so anything the native call writes
            // into it affects every device.
            int result = APIWrapper.WT_GetFileDetailInfo(
                this.m_testerHandl,
                ref TesterManager.VSGExternalParameter,
                fileName, ref fileInfo,
                ref rxOutData, SizeOfRxOut);
            if (result != (int)WT_ERR_ENUM.WT_ERR_OK)
            {
                // An amplitude-out-of-bound error gets exactly one retry. Any other error, or a
                // second failure, returns null.
                if (result == (int)WT_ERR_ENUM.AMPLITUDE_OUTOF_BOUND_ERROR)
                {
                    result = APIWrapper.WT_GetFileDetailInfo(
                        this.m_testerHandl,
                        ref TesterManager.VSGExternalParameter,
                        fileName, ref fileInfo,
                        ref rxOutData, SizeOfRxOut);
                    if (result != (int)WT_ERR_ENUM.WT_ERR_OK)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            try
            {
                // Conversion failures are logged and turned into null, the same result the caller
                // gets for native errors.
                PNFileInformation ret = PNFileProcess.ConvertPNFileInfoStructToClass(fileInfo);
                ret.AdditionArg.Valid = true;
                // The receive result from the file query travels with the file info, tagged with
                // RxOutType so the consumer can tell which type it holds.
                ret.AdditionArg.Result = rxOutData;
                ret.AdditionArg.ResultType = RxOutType;
                return ret;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Error, ex);
                return null;
            }
        }
        /// <summary>
        /// 为了解决传输PN Items.时，引起的线程不安全冲突问题
        /// </summary>
        /// <param name="pnItem"></param>
        public void TryToSetPnConfig(PNItemInformation pnItem)
        {
            // Spins until a config running on the VSG worker has finished, so its item array is
            // not replaced while in use.
            while (DoworkTasks.IsConfiguringPn) { Thread.Sleep(1); }
            StructuresDefinition.PNGlobalSetting globSetting = new StructuresDefinition.PNGlobalSetting();
            globSetting.StartIndex = 0;
            globSetting.SendingCount = 1;

            StructuresDefinition.PNItemConfig items = new StructuresDefinition.PNItemConfig();
            items.Address = pnItem.Address;
            // Gaps are scaled by GapTransferIndex and truncated toward zero by the int cast.
            items.HG = (int)(pnItem.HeaderGap * PNItemInformation.GapTransferIndex);
            items.IFG = (int)(pnItem.IFGap * PNItemInformation.GapTransferIndex);
            // Odd lengths are rounded down to even: 101 becomes 100, 100 stays 100, and 1 becomes
            // 0.
            if ((pnItem.Length & 0x1) == 0)
            {
                items.Length = pnItem.Length;
            }
            else
            {
                items.Length = pnItem.Length - 1;
            }
            items.PG = (int)(pnItem.PGap * PNItemInformation.GapTransferIndex);
            items.RepeatCount = pnItem.RepeatCount;
            // A single item, sent once from index 0, replaces any earlier config.
            // DynamicVsgOperation sends it when it finds the flag set.
            m_pnItemArgs.GlobalSetting = globSetting;
            m_pnItemArgs.ItemCount = 1;
            m_pnItemArgs.Items = new StructuresDefinition.PNItemConfig[1] { items };

            DoworkTasks.NeedPnConfig = true;
        }
        /// <summary>
        /// 获取当前测试仪支持的规范
        /// </summary>
        /// <returns></returns>
        public Specification GetCurrentSpecification()
        {
            // The cached specification wins. The full default built below is reached only when
            // there is no cached value and no dynamic process.
            if (m_specification != null) return m_specification;
            if (m_dynamicProcess != null) return m_dynamicProcess.GetCurrentSpecification();
            Specification specification = new Specification();
            specification.Suport5G = true;
            specification.SuportAC = true;
            specification.SuportBT = true;
            return specification;
        }
        /// <summary>
        /// 获取当前测试仪支持的默认规范，如果仪器已经或正在连接，则返回设备当前所配置的规范；
        /// 否则则返回支持5G、802.11ac、BT，又称为完整规范
        /// </summary>
        /// <returns></returns>
        public Specification GetDefaultSpecification()
        {
            // Asks the dynamic process whenever one exists and ignores the cached m_specification.
            if (m_dynamicProcess != null) return m_dynamicProcess.GetDefaultSpecification();

            Specification specification = new Specification();
            specification.Suport5G = true;
            specification.SuportAC = true;
            specification.SuportBT = true;
            return specification;
        }

        /// <summary>
        /// 开始性能测试
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public bool StartPerTesting(
            PERParameters parameters,
            PERTestingChangedEventHandler callBack)
        {
            // Starts the PER run on a new thread only when no run is active, and returns whether
            // it started.
            if (!m_perBackWorker.IsBusy)
            {
                new Thread(RunBackworker).Start(new BackworkArgs(this.m_perBackWorker,
                    new PerTesingArgrument() { PerParameters = parameters, CallBack = callBack }));
                return true;
            }
            return false;
        }
        /// <summary>
        /// 停止性能测试
        /// </summary>
        public void StopPerTesting()
        {
            // Passes the PER worker so the dynamic process can end the run it is serving.
            this.m_dynamicProcess.StopPerTesting(this.m_testerHandl, this.m_perBackWorker);
        }
        /// <summary>
        /// 在性能测试后进行重新配置
        /// </summary>
        public void ReConfigAfterPerTesting()
        {
            // Marks the PN file, PN config, Rx and Tx settings as pending, so the next runs send
            // the last stored PN data and parameters again.
            DoworkTasks.NeedLoadPnFile = true;
            DoworkTasks.NeedPnConfig = true;
            DoworkTasks.CurrentRxIndex++;
            DoworkTasks.CurrentTxIndex++;
        }
        /// <summary>
        /// 进行全规范的Wt208的工控网络设置
        /// </summary>
        /// <param name="netSetting"></param>
        /// <returns></returns>
        public bool SetWt208NetInfo(WT208NetSetting netSetting)
        {
            // Refused without a dynamic process.
            if (m_dynamicProcess == null) return false;
            StructuresDefinition.WT_208_NET_TYPE wt208_type = new StructuresDefinition.WT_208_NET_TYPE();
            wt208_type.VirAddr1 = new byte[16];
            wt208_type.VirAddr2 = new byte[16];
            wt208_type.VirAddr3 = new byte[16];
            wt208_type.VirAddr4 = new byte[16];
            wt208_type.DutAddr = new byte[16];
            wt208_type.TftpServerAddr = new byte[16];
            wt208_type.DutTftpServerAddr = new byte[16];
            wt208_type.DutTftpAddr = new byte[16];
            wt208_type.TftpServerPCAddr = new byte[16];

            for (int i = 0; i < 16; i++)
            {
                wt208_type.VirAddr1[i] = 0;
                wt208_type.VirAddr2[i] = 0;
                wt208_type.VirAddr3[i] = 0;
                wt208_type.VirAddr4[i] = 0;
                wt208_type.DutAddr[i] = 0;
                wt208_type.DutTftpServerAddr[i] = 0;
                wt208_type.TftpServerAddr[i] = 0;
                wt208_type.DutTftpAddr[i] = 0;
                wt208_type.TftpServerPCAddr[i] = 0;
            }

            // Each address text must fit in 16 ASCII bytes, or CopyTo throws. Unlike
            // TesterIPAddress, no terminator is forced, so a 16-character text fills its buffer
            // completely. A null text throws ArgumentNullException.
            Encoding.ASCII.GetBytes(netSetting.DutIP).CopyTo(wt208_type.DutAddr, 0);
            Encoding.ASCII.GetBytes(netSetting.VirIP1).CopyTo(wt208_type.VirAddr1, 0);
            Encoding.ASCII.GetBytes(netSetting.VirIP2).CopyTo(wt208_type.VirAddr2, 0);
            Encoding.ASCII.GetBytes(netSetting.VirIP3).CopyTo(wt208_type.VirAddr3, 0);
            Encoding.ASCII.GetBytes(netSetting.VirIP4).CopyTo(wt208_type.VirAddr4, 0);

            // When TFTP is enabled, the server address always goes to the DUT field. The other
            // three are filled only in PcAsServer mode; otherwise they stay zero.
            if (netSetting.TftpEnable)
            {
                Encoding.ASCII.GetBytes(netSetting.TftpServerIP).CopyTo(wt208_type.DutTftpServerAddr, 0);
                if (netSetting.TftpMode == TftpType.PcAsServer)
                {
                    Encoding.ASCII.GetBytes(netSetting.TftpServerIP).CopyTo(wt208_type.TftpServerAddr, 0);
                    Encoding.ASCII.GetBytes(netSetting.TftpDutIP).CopyTo(wt208_type.DutTftpAddr, 0);
                    Encoding.ASCII.GetBytes(netSetting.TftpPcIP).CopyTo(wt208_type.TftpServerPCAddr, 0);
                }
            }
            // The structure goes by ref, so the native side can change the local copy, which is
            // then discarded.
            return this.m_dynamicProcess.SetWt208NetConfig(this.m_testerHandl, ref wt208_type);
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// 更新发送情况
        /// </summary>
        internal void TxDone()
        {
            // Raises the same StopTx notice as VsgRunWorkerCompleted, on the caller's thread and
            // without setting the culture.
            if (this.m_vsgProgressEvent != null)
            {
                this.m_vsgProgressEvent(this, new VSGEventArgs(TesterPNOperatorType.StopTx) { Valid = true, });
            }
        }

        internal void CopyProcess(int dataCount)
        {
            // Waits only when a copy was armed by ResetDisplayingEvent and display is enabled.
            // After 3 seconds it logs a warning with the data count and continues.
            if (this.m_copyingData && this.m_needDisplayData)
            {
                if (!this.m_copyCapturedDataCompleteEvent.WaitOne(3000))
                {
                    WLAN.Meter.Logging.LogProcess.WriteLogging(WLAN.Meter.Logging.LoggingType.Warning, string.Format(Resource1.CopyingRxDataTimeOutFormatText, dataCount));
                }
            }
        }
        internal void DisplayProcess(int dataCount)
        {
            // The first data item never waits, because nothing has been displayed yet. Later items
            // wait up to 5 seconds for DisplayComplete and then log and continue.
            if (dataCount != 1)
            {
                if (this.m_displayingData && this.m_needDisplayData)
                {
                    if (!this.m_displayCompleteEvent.WaitOne(5000))
                    {
                        WLAN.Meter.Logging.LogProcess.WriteLogging(WLAN.Meter.Logging.LoggingType.Warning, string.Format(Resource1.DisplayRxDataTimeOutFormatText, this.TesterIPAddress, dataCount));
                    }

                    Thread.Sleep(1);//留一的时间让事件写入再次捕获的数据，这样是为了保证获取次序
                }
            }
        }
        internal void ResetDisplayingEvent()
        {
            // Arms both waits before results are handed out. With display disabled nothing is
            // armed, and CopyProcess and DisplayProcess return at once.
            if (this.m_needDisplayData)
            {
                this.m_displayingData = true;
                this.m_copyingData = true;
                this.m_displayCompleteEvent.Reset();
                this.m_copyCapturedDataCompleteEvent.Reset();
            }
        }

        internal void DynamicSetRxStatus()
        {
            // Applies the Rx settings only when DoworkTasks reports them as pending. The return
            // code is dropped, and failures surface through RaiseNewInformation.
            if (DoworkTasks.NeedSetRxStatus)
            {
                this.SetRxScenarioStatus(this.m_currentScenario);
            }
        }

        internal void DynamicSetTxStatus()
        {
            // Same pattern for Tx. A failure is reported by SetTxScenarioStatus through
            // RaiseNewInformation and Tx accuracy.
            if (DoworkTasks.NeedSetTxStatus)
            {
                this.SetTxScenarioStatus(this.m_currentScenario); //先设置参数
            }
        }

        /// <summary>
        /// 下载PN文件/Config
        /// </summary>
        /// <param name="worker"></param>
        /// <returns></returns>
        internal bool DynamicVsgOperation(BackgroundWorker worker)
        {
            int errorCode;
            bool needDone = false;
            // The file upload runs only if requested, connected and not cancelled, and always
            // before the config step below.
            if (DoworkTasks.NeedLoadPnFile && this.DeviceConnected() && !worker.CancellationPending)
            {
                needDone = true;
                // Marks the upload as running so that TryToUploadPnFiles and UploadPNFiles wait
                // instead of swapping the buffer.
                DoworkTasks.IsLoadingPnFile = true;
                this.m_vsgResult = new VSGEventArgs(TesterPNOperatorType.UploadPNFiles) { Valid = false };
                WLAN.Meter.Logging.LogProcess.WriteLogging(WLAN.Meter.Logging.LoggingType.Record, Resource1.ConfigurePNRespText);

                errorCode = m_dynamicProcess.UpLoadPNFiles(m_testerHandl,
                    this.m_currentScenario,
                    m_pnFileArgs.PNBuffer,
                    m_pnFileArgs.ItemCount,
                    m_pnFileArgs.FrameStart,
                    m_pnFileArgs.FrameEnd,
                    m_pnFileArgs.CallBack);
                // Zero means success. On failure, one retry follows after 100 ms if the device is
                // still connected and the worker has not been cancelled.
                if (errorCode == 0) { m_vsgResult.Valid = true; m_vsgResult.Complete = true; m_vsgResult.PercentProgress = 100; }
                else if (this.DeviceConnected() && !worker.CancellationPending)
                {
                    Thread.Sleep(100);
                    errorCode = m_dynamicProcess.UpLoadPNFiles(
                        m_testerHandl,
                        this.m_currentScenario,
                        m_pnFileArgs.PNBuffer,
                        m_pnFileArgs.ItemCount,
                        m_pnFileArgs.FrameStart,
                        m_pnFileArgs.FrameEnd,
                        m_pnFileArgs.CallBack);
                    if (errorCode == 0) { m_vsgResult.Valid = true; m_vsgResult.Complete = true; m_vsgResult.PercentProgress = 100; }
                }

                // Flags are cleared and the result is reported whether or not the upload
                // succeeded. A failed upload is not tried again until it is requested again.
                DoworkTasks.IsLoadingPnFile = false;
                DoworkTasks.NeedLoadPnFile = false;
                worker.ReportProgress(0, m_vsgResult);


            }

            // The config step follows the same rules: one try, one delayed retry, flags cleared
            // and the result reported either way.
            if (DoworkTasks.NeedPnConfig && this.DeviceConnected() && !worker.CancellationPending)
            {
                needDone = true;
                DoworkTasks.IsConfiguringPn = true;
                this.m_vsgResult = new VSGEventArgs(TesterPNOperatorType.PNConfig) { Valid = false };
                WLAN.Meter.Logging.LogProcess.WriteLogging(WLAN.Meter.Logging.LoggingType.Record, Resource1.ConfigurePNSendingText);
                errorCode = m_dynamicProcess.WriteTxConfig(
                    m_testerHandl,
                    ref this.m_pnItemArgs.GlobalSetting,
                    this.m_pnItemArgs.Items,
                    this.m_pnItemArgs.ItemCount);
                if (errorCode == 0) { m_vsgResult.Valid = true; m_vsgResult.Complete = true; m_vsgResult.PercentProgress = 100; }
                else if (this.DeviceConnected() && !worker.CancellationPending)
                {
                    Thread.Sleep(100);
                    errorCode = m_dynamicProcess.WriteTxConfig(
                        m_testerHandl,
                        ref this.m_pnItemArgs.GlobalSetting,
                        this.m_pnItemArgs.Items,
                        this.m_pnItemArgs.ItemCount);
                    if (errorCode == 0) { m_vsgResult.Valid = true; m_vsgResult.Complete = true; m_vsgResult.PercentProgress = 100; }
                }
                DoworkTasks.IsConfiguringPn = false;
                DoworkTasks.NeedPnConfig = false;
                worker.ReportProgress(0, m_vsgResult);
            }

            // True when at least one of the two steps ran, whatever its outcome.
            return needDone;
        }
        /// <summary>
        /// 终止测试仪器的所有程序并释放连接
        /// </summary>
        /// <returns></returns>
        internal bool DisposeTester()
        {
            // Returns false at once when the device is already disconnected.
            if (this.m_connectState == ConnectState.DisConnected) return false;
            this.m_connectState = ConnectState.DisConnecting;
            m_statusQuerier.StopQueryTimer();
            m_vsaBackWorker.CancelAsync();
            m_vsgBackWorker.CancelAsync();
            m_errorManager.ClearErrorInfo();

            // StopCapture is skipped when the status querier stopped because of an accident.
            if (!m_statusQuerier.StopByAccident) this.StopCapture();//如果是震荡导致的停止，不执行StopCapture
            this.StopWorkingWhileException();

            // Unlike DisconnectTester, this disposes the dynamic process before waiting for the
            // workers, does not cancel the PER worker, and leaves DoworkTasks untouched.
            m_dynamicProcess.Dispose();
            this.WaitForWorkersComplete();
            bool ret = false;
            int result = m_dynamicProcess.DisConnect(m_testerHandl);
            m_testerHandl = IntPtr.Zero;
            // True only when the disconnect call returns 0. The handle is cleared and DisConnected
            // is announced even when that call fails.
            ret = result == 0;
            TesterConnectState = ConnectState.DisConnected;
            return ret;
        }
        /// <summary>
        /// 错误信息发生改变
        /// </summary>
        /// <param name="e"></param>
        internal void ErrorChanged(TesterErrorEventArgs e)
        {
            if (this.m_trrorEvent != null)
            {
                this.m_trrorEvent(this, e);
            }
        }
        /// <summary>
        /// 查询测试仪内部错误信息
        /// </summary>
        /// <param name="wholeInfo">缓冲区</param>
        /// <param name="u32BufSize"></param>
        /// <returns>错误描述</returns>
        internal int QueryErrorInfo(ref StructuresDefinition.TesterWholeErrorInfo wholeInfo, int u32BufSize)
        {
            // While a PER run is active, the tester is not queried and a busy code is returned
            // instead.
            if (m_perBackWorker.IsBusy)
            {
                return (int)WT_ERR_ENUM.WT_BackgroundWorkerBusy;
            }
            return m_dynamicProcess.GetTesterErrorInfo(m_testerHandl,
                        ref wholeInfo,
                        u32BufSize);
        }
        #endregion
        #region Methods to implementing logic
        /// <summary>
        /// 连接一个测试仪
        /// </summary>
        /// <returns></returns>
        public ConnectionableResult ConnectTester()
        {
            // Raises NetConnecting. A later failure moves the state to DisConnected, and success
            // moves it to NetConnected.
            TesterConnectState = ConnectState.NetConnecting;
            string version = string.Empty;
            bool connectAble = true;
            ConnectionableResult ret = QueryDeviceInfo(ref version);
            //进行连接
            if (ret == ConnectionableResult.Valid)
            {
                //初始化内部结构
                IntPtr newHandl = APIWrapper.WT_con_open(ref m_testerIPAddress);
                // A zero handle means the open failed, and the result is reported as TimeOut.
                connectAble = (newHandl != IntPtr.Zero);
                if (connectAble)
                {
                    // The working struct is refreshed from the tester's current settings.
                    // m_fixedTesterStruct is taken again only by the next ModifyVSAParameters,
                    // ModifyVSGParameters or GetPoweRange.
                    m_testerStruct = (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(newHandl, m_testerStruct.GetType());
                    // Run before NetConnected is announced, so subscribers see a ready handle and
                    // dynamic process.
                    this.ConnectedInitialize(RunMode.Normal, newHandl, version);

                    TesterConnectState = ConnectState.NetConnected;
                    ret = ConnectionableResult.Valid;
                }
                else
                {
                    TesterConnectState = ConnectState.DisConnected;
                    ret = ConnectionableResult.TimeOut;
                }
            }
            else
            {
                TesterConnectState = ConnectState.DisConnected;
            }
            return ret;
        }
        /// <summary>
        /// 强制连接一个测试仪
        /// </summary>
        /// <returns></returns>
        public ConnectionableResult ForceConnectTester()
        {
            // Same sequence as ConnectTester, but it opens with GUI_con_force_open.
            TesterConnectState = ConnectState.NetConnecting;
            string version = string.Empty;
            bool connectAble = true;
            ConnectionableResult ret = QueryDeviceInfo(ref version);
            //进行连接
            if (ret == ConnectionableResult.Valid)
            {
                //初始化内部结构
                IntPtr newHandl = APIWrapper.GUI_con_force_open(ref m_testerIPAddress);
                connectAble = (newHandl != IntPtr.Zero);
                if (connectAble)
                {
                    m_testerStruct = (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(newHandl, m_testerStruct.GetType());
                    this.ConnectedInitialize(RunMode.Normal, newHandl, version);

                    TesterConnectState = ConnectState.NetConnected;
                    ret = ConnectionableResult.Valid;
                }
                else
                {
                    TesterConnectState = ConnectState.DisConnected;
                    ret = ConnectionableResult.TimeOut;
                }
            }
            else
            {
                TesterConnectState = ConnectState.DisConnected;
            }
            return ret;
        }
        /// <summary>
        /// 用于打开链接的函数
        /// </summary>
        /// <returns></returns>
        public ConnectionableResult SlaveConnectTester()
        {
            // Monitoring connect. Continuous capture starts once the handle is set and the state is
            // NetConnected, which its loop runs on.
            TesterConnectState = ConnectState.NetConnecting;
            string version = string.Empty;
            bool connectAble = true;
            ConnectionableResult ret = QueryDeviceInfo(ref version);
            if (ret == ConnectionableResult.Valid)
            {
                IntPtr newHandl = APIWrapper.WT_monitor_con_open(ref this.m_testerIPAddress); //该进程里有分析逻辑，所以后台工作需要启动
                connectAble = (newHandl != IntPtr.Zero);
                if (connectAble)
                {
                    m_testerStruct = (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(newHandl, m_testerStruct.GetType());
                    this.ConnectedInitialize(RunMode.Slave, newHandl, version);

                    TesterConnectState = ConnectState.NetConnected;
                    // There is no retry limit: while the VSA worker stays busy, the worker is
                    // cancelled and the start is retried every 10 ms, blocking the caller.
                    while (!this.StartContionusDataCapture())
                    {
                        this.m_vsaBackWorker.CancelAsync();
                        LogProcess.WriteLogging(LoggingType.Error, "开启侦听模式失败，延时10ms再次尝试!");
                        Thread.Sleep(10);
                    }
                    ret = ConnectionableResult.Valid;
                }
                else
                {
                    TesterConnectState = ConnectState.DisConnected;
                    ret = ConnectionableResult.TimeOut;
                }
            }
            else
            {
                TesterConnectState = ConnectState.DisConnected;
            }
            return ret;
        }
        /// <summary>
        /// 断开测试仪
        /// </summary>
        /// <returns></returns>
        public bool DisconnectTester()
        {
            // Like DisposeTester, but it also cancels the PER worker and keeps the dynamic process
            // alive for a later reconnect.
            if (this.m_connectState == ConnectState.DisConnected) return false;
            this.m_connectState = ConnectState.DisConnecting;
            m_statusQuerier.StopQueryTimer();
            m_vsaBackWorker.CancelAsync();
            m_vsgBackWorker.CancelAsync();
            m_perBackWorker.CancelAsync();
            m_errorManager.ClearErrorInfo();

            // The capture is not stopped when the querier reports an accidental stop.
            if (!m_statusQuerier.StopByAccident) this.StopCapture();//如果是震荡导致的停止，不执行StopCapture
            this.StopWorkingWhileException();

            this.WaitForWorkersComplete();
            bool ret = false;
            int result = m_dynamicProcess.DisConnect(m_testerHandl);
            m_testerHandl = IntPtr.Zero;
            ret = result == 0;
            TesterConnectState = ConnectState.DisConnected;

            // Clears the shared pending-task state after the handle is gone, so a later connect
            // does not replay old requests.
            DoworkTasks.ClearAllTask();
            return ret;
        }

        /// <summary>
        /// 更新复杂状态(SetWaveData调用之后的)
        /// </summary>
        /// <returns></returns>
        public bool UpdateCalibrationData()
        {
            // True when the native update returns 0.
            return IQVWrapper.IQV_con_cal_update(m_testerHandl) == 0;
        }
        /// <summary>
        /// 设置仪器的分析状态(这会访问内部句柄)
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public int SetRxScenarioStatus(uint scenario)
        {
            // The index is read before the write. Changes made while this set runs stay pending
            // after it.
            int oldvalue = DoworkTasks.CurrentRxIndex;
            while (m_changingTesterHandl == 1) { Thread.Sleep(0); }
            m_changingTesterHandl = 1;
            // Writes the current snapshot into the handle while holding the flag.
            this.StructToIntPtr();

                LogProcess.WriteLogging(LoggingType.Record, Resource1.ConfigureRxText);
            int result = m_dynamicProcess.SetRxStatus(m_testerHandl, scenario);
            if (result == 0)
            {
                // The struct is read back from the handle after SetRxStatus. Its rx.ampl replaces
                // the requested level, both in the working copy and in the caller's last
                // VSAParameters. The offline (zero) handle of demo mode holds nothing to read, so
                // there the snapshot just sent stands for it.
                StructuresDefinition.IQV_HNDL_TYPE handleStruct = m_testerHandl == IntPtr.Zero ? m_fixedTesterStruct.Value :
                    (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(m_testerHandl, m_testerStruct.GetType());
                // The flag is released only after the read-back, so no other writer changes the
                // handle between the set and the read.
                m_changingTesterHandl = 0;
                //下面两句代码保证了捕获的连续性
                m_testerStruct.rx.ampl = handleStruct.rx.ampl;
                // Only success records the index as processed. On failure the settings stay
                // pending, and VsaDoWork retries them.
                DoworkTasks.LastProcessedRxIndex = oldvalue;
                if (this.m_lastVsaParam != null)
                {
                    if (this.m_lastVsaParam.InputPowerLevel != handleStruct.rx.ampl)
                    {
                        this.m_lastVsaParam.InputPowerLevel = handleStruct.rx.ampl;
                    }
                }
                // Only FreeRun needs no trigger. Processed is reset after each successful set.
                this.m_TriggerStandard.NeedTrigger = !(handleStruct.adc.sampling_trig_type == (int)TriggerSource.FreeRun);
                this.m_TriggerStandard.Processed = false;

                return 0;
            }
            else
            {
                m_changingTesterHandl = 0;
                if (m_raiseStatusEvent != null)
                {
                    StatusEventArgs args = new StatusEventArgs();
                    args.Exception = true;
                    args.NewDescription = Resource1.SetRxStatusExceptionText;
                    this.m_raiseStatusEvent(this, args);
                }
            }
            // Returns 1 on failure after raising an exception status, and 0 on success.
            return 1;
        }
        /// <summary>
        /// 设置仪器的发送状态(这会访问内部Handl)
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public int SetTxScenarioStatus(uint scenario)
        {
            // Same index capture as the Rx path.
            int oldvalue = DoworkTasks.CurrentTxIndex;
            while (m_changingTesterHandl == 1) 
            {
                Thread.Sleep(0); 
            }
            m_changingTesterHandl = 1;
            this.StructToIntPtr();
            LogProcess.WriteLogging(LoggingType.Record, Resource1.ConfigureTxText);
            int result = 
                m_dynamicProcess.SetTxStatus(m_testerHandl, scenario);
            // The flag is released right after the native call, because nothing is read back from
            // the handle for Tx.
            m_changingTesterHandl = 0;

            // WT_ERR_TxInaccuracy (an RF port map error) counts as processed, so the same settings
            // are not applied again and again, even though Tx is reported as inaccurate below.
            if (result == (int)WT_ERR_ENUM.WT_ERR_OK ||
                result == (int)WT_ERR_ENUM.WT_ERR_TxInaccuracy)
            {
                DoworkTasks.LastProcessedTxIndex = oldvalue;
            }
            if (result == (int)WT_ERR_ENUM.WT_ERR_OK)
            {
                if (string.CompareOrdinal(this.TesterVersion, "3.0.1.0") < 0)
                {
                    m_txAccuraryStataus = TxAccuracyStataus.TxAccuracy;
                    if (m_raiseStatusEvent != null)
                    {
                        m_raiseStatusEvent(this, new StatusEventArgs() { NewDescription = string.Empty, });
                    }
                }
                return 0;
            }
            else
            {
                // Any failure, including TxInaccuracy, marks Tx inaccurate directly without the
                // setter's change check.
                m_txAccuraryStataus = TxAccuracyStataus.TxInaccuracy;
                if (m_raiseStatusEvent != null)
                {
                    StatusEventArgs args = new StatusEventArgs();
                    args.Exception = true;
                    args.NewDescription = Resource1.SetTxStatusExceptionText;
                    this.m_raiseStatusEvent(this, args);
                }
            }
            // TxInaccuracy returns 0 like success, so callers cannot tell it apart by the return
            // value.
            if (result == (int)WT_ERR_ENUM.WT_ERR_TxInaccuracy) return 0;
            return 1;
        }
        /// <summary>
        /// 读取仪器的分析状态(这会访问内部句柄)
        /// </summary>
        /// <returns></returns>
        public void GetRxScenarioStatus(uint scenario)
        {
            bool ret = false;
            while (m_changingTesterHandl == 1) { Thread.Sleep(0); }
            m_changingTesterHandl = 1;
            // The status query runs while holding the handle flag.
            int reslut = m_dynamicProcess.GetStatus(m_testerHandl, scenario);
            ret = reslut == 0;
            if (ret && m_testerHandl != IntPtr.Zero)
            {
                StructuresDefinition.IQV_HNDL_TYPE handleStruct = (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(m_testerHandl, m_testerStruct.GetType());
                m_changingTesterHandl = 0;
                // The level read back is adopted only when earlier parameters exist and no Rx
                // change is pending, so a newer request is not overwritten by an older reading.
                if (this.m_lastVsaParam != null && !DoworkTasks.NeedSetRxStatus)
                {
                    m_testerStruct.rx.ampl = handleStruct.rx.ampl;
                    if (this.m_lastVsaParam.InputPowerLevel != handleStruct.rx.ampl)
                    {
                        m_lastVsaParam.IgnoreEvent = true;//设置这个属性，以便不去通知测试仪的事件变更
                        m_lastVsaParam.InputPowerLevel = handleStruct.rx.ampl;
                        m_lastVsaParam.IgnoreEvent = false;
                    }
                }
            }
            // Releases the flag on every path, including a failed query or a zero handle.
            m_changingTesterHandl = 0;
        }
        /// <summary>
        /// 根据IQXel内部的自动范围宏判定接收处于哪个范围
        /// </summary>
        /// <param name="scenario"></param>
        public void SetScenarioAutoRange(uint scenario)
        {
            // Writes the snapshot and passes the returned handle straight to the native call
            // without taking m_changingTesterHandl. The result is dropped.
            int result = IQVWrapper.IQV_set_auto_range(StructToIntPtr(), scenario);
        }
        /// <summary>
        /// 设置运行次数
        /// </summary>
        /// <param name="frameCount"></param>
        public void SetFrameCount(uint frameCount)
        {
            // The native return codes of this and the following IQVWrapper setters are stored in
            // locals and not returned to the caller.
            int result = IQVWrapper.IQV_set_frame_cnt(m_testerHandl, frameCount);
        }
        /// <summary>
        /// 设置IQ数据波形
        /// </summary>
        /// <param name="realBuffer"></param>
        /// <param name="imagBuffer"></param>
        /// <param name="bufferLen"></param>
        public void SetWaveData(double[] realBuffer, double[] imagBuffer, uint bufferLen)
        {
            int result = IQVWrapper.IQV_set_wave(m_testerHandl, realBuffer, imagBuffer, bufferLen);
        }
        /// <summary>
        /// 预置Wave波形
        /// </summary>
        /// <param name="scenario"></param>
        public void SetWavePreset(uint scenario)
        {
            int result = IQVWrapper.IQV_set_wave_preset(m_testerHandl, scenario);
        }
        /// <summary>
        /// 设置WAVE的相关文件
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="fileName"></param>
        public void SetWaveName(uint scenario, string fileName)
        {
            int result = IQVWrapper.IQV_set_wave_name(m_testerHandl, scenario, fileName);
        }
        /// <summary>
        /// 设置WAVE的任意波形
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="realBuffer"></param>
        /// <param name="imagBuffer"></param>
        /// <param name="bufferLen"></param>
        public void SetArbitraryWave(uint scenario, double[] realBuffer, double[] imagBuffer, uint bufferLen)//只有这个接口启用了铺设仪器波形数据的功能
        {
            int result = IQVWrapper.IQV_set_arbitrary_wave(m_testerHandl, scenario, realBuffer, imagBuffer, bufferLen);
        }
        /// <summary>
        /// 启动一次捕获
        /// </summary>
        /// <returns></returns>
        public bool DataCapture()
        {
            // Returns false while any VSA task is running. Otherwise it switches to single capture
            // and returns true once the start thread is launched, and the results arrive through
            // TestingCompleteEvent.
            if (!m_vsaBackWorker.IsBusy)
            {
                m_isContinousCapturing = false;
                new Thread(RunBackworker).Start(new BackworkArgs(m_vsaBackWorker, new DoworkArgument(VsaBackgroundTaskType.CaptureData, null)));
                return true;
            }
            return false;
        }
        /// <summary>
        /// 启动持续捕获但不更改原有的捕获范围（由IQVWrapper.IQV_set_auto_range(StructuresDefinition.IQV_HNDL_TYPE* hndl, uint scenario)函数完成建立状态）
        /// </summary>
        public bool StartContionusDataCapture()
        {
            // A failed start clears the continuous flag, so a busy worker leaves
            // IsContinousCapturing false.
            if (!m_vsaBackWorker.IsBusy)
            {
                m_isContinousCapturing = true;
                new Thread(RunBackworker).Start(new BackworkArgs(m_vsaBackWorker, new DoworkArgument(VsaBackgroundTaskType.ContinousCapture, null)));          
                return true;
            }
            m_isContinousCapturing = false;
            return false;
        }
        /// <summary>
        /// 终止数据捕获
        /// </summary>
        public void StopCapture()
        {
            // The worker is cancelled only in continuous mode. A single capture is ended through
            // StopDataCapture alone, which runs in both cases.
            if (this.m_isContinousCapturing)
            {
                this.m_isContinousCapturing = false;
                m_vsaBackWorker.CancelAsync();
            }
            m_dynamicProcess.StopDataCapture(m_testerHandl);
        }
        /// <summary>
        /// 启动或停止持续捕获，captureMode为1时启动，否则停止
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="captureMode"></param>
        public void ContionusDataCapture(uint scenario, uint captureMode)
        {
            // 1 starts continuous capture. Any other value stops capture. A start with the worker
            // busy only clears the flag and gives the caller no signal.
            if (captureMode == 1)
            {
                if (!m_vsaBackWorker.IsBusy)
                {
                    m_isContinousCapturing = true;
                    new Thread(RunBackworker).Start(new BackworkArgs(m_vsaBackWorker, new DoworkArgument(VsaBackgroundTaskType.ContinousCapture, null)));
                }
                else
                {
                    m_isContinousCapturing = false;
                }
            }
            else
            {
                m_isContinousCapturing = false;
                this.StopCapture();
            }
        }
        /// <summary>
        /// 将源场景的捕获数据复制到目标场景
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="destScenario"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        public void CopyCaptureSelection(uint scenario, uint destScenario, uint startIndex, uint length)
        {
            int result = IQVWrapper.IQV_copy_capture_selection(m_testerHandl, scenario, destScenario, startIndex, length);
        }
        /// <summary>
        /// 设置捕获数据的长度和起始位置
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        public void TruncateCapture(uint scenario, uint startIndex, uint length)
        {
            int result = IQVWrapper.IQV_truncate_capture(m_testerHandl, scenario, startIndex, length);
        }
        /// <summary>
        /// 数据分析操作
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="analysisGroup"></param>
        public void DataAnalyze(uint scenario, uint analysisGroup)
        {
            int result = IQVWrapper.IQV_data_analyze(m_testerHandl, scenario, analysisGroup);
        }
        /// <summary>
        /// 功率测试
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="interval"></param>
        /// <param name="maxPowDiff"></param>
        public void PowerAnalyze(uint scenario, double interval, double maxPowDiff)
        {
            int result = IQVWrapper.IQV_power_analyze(m_testerHandl, scenario, interval, maxPowDiff);
        }
        /// <summary>
        /// 已列为废弃函数
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="mimoMode"></param>
        /// <param name="refDataFileName"></param>
        /// <param name="bandWidthMode"></param>
        /// <param name="consteType"></param>
        /// <param name="nssMode"></param>
        public void MimoAnalyze(uint scenario, string mimoMode, string refDataFileName, IQV_MIMO_BANDWIDTH_MODES bandWidthMode, IQV_MIMO_CONSTELLATION_MODES consteType, IQV_MIMO_NSS_MODES nssMode)//已废弃
        {
            int result = IQVWrapper.IQV_mimo_analyze(m_testerHandl, scenario, mimoMode, refDataFileName, (int)bandWidthMode, (int)consteType, (int)nssMode);
        }
        /// <summary>
        /// 已列为废弃函数
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="destScenario"></param>
        /// <param name="analysisGroup"></param>
        /// <param name="packetIndex"></param>
        /// <param name="mode"></param>
        public void DataAnalyzePacket(uint scenario, uint destScenario, uint analysisGroup, uint packetIndex, IQV_PACKET_ANALYSIS_MODE mode)//已废弃
        {
            int result = IQVWrapper.IQV_data_analyze_packet(m_testerHandl, scenario, destScenario, analysisGroup, packetIndex, (uint)mode);
        }
        /// <summary>
        /// 作为一个新场景添加到列表中
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int LoadWaveFileAsCapture(uint scenario, string fileName)//这可以认为是一个单独的Scenario
        {
            // Works on the static TesterManager.VirtualTesterHandl, shared by all devices, after
            // writing this device's snapshot into it.
            StructToDemoIntPtr();
            int result = APIWrapper.WT_set_status(TesterManager.VirtualTesterHandl, scenario);
            // Returns the first native error it meets. After a successful load, the status is read
            // back into the shared virtual struct.
            if (result != (int)WT_ERR_ENUM.WT_ERR_OK) return result;
            result = APIWrapper.WT_load_wave(TesterManager.VirtualTesterHandl, scenario, fileName);
            bool ret = result == (int)WT_ERR_ENUM.WT_ERR_OK;
            if (ret && TesterManager.VirtualTesterHandl != IntPtr.Zero)
            {
                result = APIWrapper.WT_get_status(TesterManager.VirtualTesterHandl, scenario);
                if (result != (int)WT_ERR_ENUM.WT_ERR_OK) return result;
                TesterManager.VirtualTesterStruct = (StructuresDefinition.IQV_HNDL_TYPE)Marshal.PtrToStructure(TesterManager.VirtualTesterHandl, TesterManager.VirtualTesterStruct.GetType());
                // Only in Demo mode does the file's setup also replace this device's working
                // struct.
                if (this.m_runMode == RunMode.Demo)
                {
                    m_testerStruct = TesterManager.VirtualTesterStruct;//恢复就可以了，没有并行的需求
                }
            }
            return result;
        }
        /// <summary>
        /// 将当前场景的数据存储到指定文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public int DataStoreToFile(string fileName)
        {
            // Stores the data of the current scenario, not of a chosen one.
            return APIWrapper.WT_data_store(m_testerHandl, m_currentScenario, fileName);
        }
        /// <summary>
        /// 在捕获结束后对已捕获的数据进行重新分析
        /// </summary>
        /// <returns></returns>
        public bool ReAnalyze()
        {
            // Starts analysis of the held data only when no VSA task is running. It also leaves
            // continuous mode.
            if (!m_vsaBackWorker.IsBusy)
            {
                m_isContinousCapturing = false;
                new Thread(RunBackworker).Start(new BackworkArgs(m_vsaBackWorker, new DoworkArgument(VsaBackgroundTaskType.OnlyAnalyse, null)));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 作为结果返回捕获结果，并通过指针指向的内存区域反映
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <param name="resultStruct"></param>
        public void Result(uint scenario, string name, ref StructuresDefinition.IQV_RESULT_TYPE resultStruct)//返回的结果
        {
            IQVWrapper.IQV_result(m_testerHandl, scenario, name, ref resultStruct);
        }
        /// <summary>
        /// 返回实部的值
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public double ResultReal(uint scenario, string name)
        {
            return IQVWrapper.IQV_result_real(m_testerHandl, scenario, name);
        }
        public double ResultImag(uint scenario, string name)
        {
            return IQVWrapper.IQV_result_imag(m_testerHandl, scenario, name);
        }
        /// <summary>
        /// 返回整数的值
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public int ResultInt32(uint scenario, string name)
        {
            return IQVWrapper.IQV_result_Int32(m_testerHandl, scenario, name);
        }
        /// <summary>
        /// 指示接收数据是否饱和（自动分析未完成应该是指示自动范围是否通过饱和判定）
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public bool ResultDataClipped(uint scenario)
        {
            // Only a native value of exactly 1 counts as clipped.
            return IQVWrapper.IQV_result_data_clip(m_testerHandl, scenario) == 1;
        }
        public bool ResultDataValid(uint scenario)
        {
            // Any nonzero native value counts as valid.
            return APIWrapper.WT_result_data_valid(m_testerHandl, scenario) != 0;
        }
        /// <summary>
        /// 获取返回文本的数据
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <param name="result"></param>
        /// <param name="bufferLen"></param>
        public void ResultText(uint scenario, string name, ref string result, uint bufferLen)
        {
            // The buffer is decoded as ASCII and every NUL is removed, so text after an embedded
            // NUL is joined to the text before it.
            byte[] bytes = new byte[bufferLen];
            IQVWrapper.IQV_result_txt(m_testerHandl, scenario, name, bytes, bufferLen);
            result = Encoding.ASCII.GetString(bytes).Replace("\0", "");
        }
        /// <summary>
        /// 用指定缓冲区返回复数数据的数据
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferLen"></param>
        /// <returns></returns>
        public uint ResultDataReals(uint scenario, string name, double[] buffer, uint bufferLen)
        {
            return IQVWrapper.IQV_result_data_real(m_testerHandl, scenario, name, buffer, bufferLen);
        }
        public uint ResultDataImags(uint scenario, string name, double[] buffer, uint bufferLen)
        {
            return IQVWrapper.IQV_result_data_imag(m_testerHandl, scenario, name, buffer, bufferLen);
        }
        /// <summary>
        /// 对象是否存在（自动测试范围成功）
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ResultExist(uint scenario, string name)
        {
            return IQVWrapper.IQV_result_exist(m_testerHandl, scenario, name) != 0;
        }
        /// <summary>
        /// 判定对象是否存在并且是否是最新的测试参数（在完成自动范围测试的函数分析时触发）
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ResultExistAndValid(uint scenario, string name)
        {
            return IQVWrapper.IQV_result_exist_valid(m_testerHandl, scenario, name) != 0;
        }
        public IQV_PF_ENUM ResultFrameCountDone()
        {
            // The raw native value is cast to IQV_PF_ENUM unchecked. The two methods below do the
            // same.
            return (IQV_PF_ENUM)APIWrapper.WT_result_frame_cnt_done(m_testerHandl);
        }
        public IQV_PF_ENUM ResultTXClipping()
        {
            return (IQV_PF_ENUM)IQVWrapper.IQV_result_tx_data_clipping(m_testerHandl);
        }
        public IQV_PF_ENUM ResultTXDataLow()
        {

            return (IQV_PF_ENUM)IQVWrapper.IQV_result_tx_data_low(m_testerHandl);
        }
        /// <summary>
        /// 返回版本号码
        /// </summary>
        /// <param name="result"></param>
        /// <param name="bufferLen"></param>
        public void ResultVersion(ref string result, uint bufferLen)//应用程序版本
        {
            // Same fixed-buffer ASCII decode as ResultText.
            byte[] bytes = new byte[bufferLen];
            IQVWrapper.IQV_result_version(m_testerHandl, bytes, bufferLen);
            result = Encoding.ASCII.GetString(bytes).Replace("\0", "");
        }
        /// <summary>
        /// 返回硬件版本号码
        /// </summary>
        /// <param name="result"></param>
        /// <param name="bufferLen"></param>
        public void ResultHardWareVersion(ref string result, uint bufferLen)//硬件版本
        {
            byte[] bytes = new byte[bufferLen];
            IQVWrapper.IQV_result_hw_version(m_testerHandl, bytes, bufferLen);
            result = Encoding.ASCII.GetString(bytes).Replace("\0", "");
        }
        /// <summary>
        /// 返回对应项目被匹配的次数
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int ResultElementNumber(string name)
        {
            return IQVWrapper.IQV_result_num_elements(m_testerHandl, name);
        }
        /// <summary>
        /// 返回捕获数据的次数
        /// </summary>
        /// <returns></returns>
        public int ResultElementCapturedNumber()
        {
            return IQVWrapper.IQV_result_num_capture_elements(m_testerHandl);
        }
        /// <summary>
        /// 返回指定项的大小
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int ResultElementSize(string name)
        {
            return IQVWrapper.IQV_result_element_size(m_testerHandl, name);
        }
        /// <summary>
        /// 返回指定项的位列表 （存在BUG）
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferLen"></param>
        /// <param name="name"></param>
        public void GetBitsAsText(uint scenario, ref string buffer, int bufferLen, string name)
        {
            // Same fixed-buffer decode. The native return code is dropped.
            byte[] bytes = new byte[bufferLen];
            int result = IQVWrapper.IQV_get_bits_as_text(m_testerHandl, scenario, bytes, bufferLen, name);
            buffer = Encoding.ASCII.GetString(bytes).Replace("\0", "");
        }
        /// <summary>
        /// 返回指定项的位列表 （存在BUG）
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferLen"></param>
        /// <param name="name"></param>
        public void GetBitsAsInts(uint scenario, int[] buffer, int bufferLen, string name)//实际上是with Decimal数据表示
        {
            int result = IQVWrapper.IQV_get_bits_as_ints(m_testerHandl, scenario, buffer, bufferLen, name);
        }
        /// <summary>
        /// 返回指定项的位列表 （存在BUG）
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferLen"></param>
        /// <param name="name"></param>
        public void GetBitsAsHex(uint scenario, ref string buffer, int bufferLen, string name)
        {
            byte[] bytes = new byte[bufferLen];
            int result = IQVWrapper.IQV_get_bits_as_hex(m_testerHandl, scenario, bytes, bufferLen, name);
            buffer = Encoding.ASCII.GetString(bytes).Replace("\0", "");
        }
        /// <summary>
        /// 进行FFT分析
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="fftStruct"></param>
        public void FFTAnalyze(uint scenario, ref StructuresDefinition.IQV_FFT_STRUCT_TYPE fftStruct)
        {
            int result = IQVWrapper.IQV_fft_analyze(m_testerHandl, scenario, ref fftStruct);
        }
        /// <summary>
        /// 杂项命令
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="cmd"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public double MiscCommand(uint scenario, string cmd, double input)
        {
            return IQVWrapper.IQV_misc_cmd(m_testerHandl, scenario, cmd, input);
        }
        
        /// <summary>
        /// 杂项命令1
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="cmd"></param>
        /// <param name="param1"></param>
        /// <returns></returns>
        public double MiscCommand(uint scenario, string cmd, ref StructuresDefinition.IQV_MISC_TYPE param1)
        {
            return IQVWrapper.IQV_misc_multi_cmd_1(m_testerHandl, cmd, ref param1);
        }
        /// <summary>
        /// 杂项命令
        /// </summary>
        /// <param name="scenario"></param>
        /// <param name="cmd"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3"></param>
        /// <param name="param4"></param>
        /// <param name="param5"></param>
        /// <returns></returns>
        public double MiscCommand(uint scenario, string cmd, ref StructuresDefinition.IQV_MISC_TYPE param1, ref StructuresDefinition.IQV_MISC_TYPE param2, ref StructuresDefinition.IQV_MISC_TYPE param3, ref StructuresDefinition.IQV_MISC_TYPE param4, ref StructuresDefinition.IQV_MISC_TYPE param5)
        {
            return IQVWrapper.IQV_misc_multi_cmd_5(m_testerHandl, cmd, ref param1, ref param2, ref param3, ref param4, ref param5);
        }
        /// <summary>
        /// pn和header含在一个文件中，定义帧内容（含长度）和帧头将显著简化页面
        /// </summary>
        /// <param name="pnBuffer"></param>
        /// <param name="callBack"></param>
        public void UploadPNFiles(
            byte[] pnBuffer,
            SendStatusCallBack callBack)//是发送文件属性设置的一部分
        {
            // Like TryToUploadPnFiles, but it keeps the callback and leaves FrameStart and
            // FrameEnd at whatever an earlier call stored.
            while (DoworkTasks.IsLoadingPnFile) { Thread.Sleep(1); }
            m_pnFileArgs.CallBack = callBack;
            m_pnFileArgs.PNBuffer = pnBuffer;
            m_pnFileArgs.ItemCount = pnBuffer.Length / 16;
            DoworkTasks.NeedLoadPnFile = true;
        }
        /// <summary>
        /// 改变发送配置  
        /// </summary>
        /// <param name="globalSetting"></param>
        /// <param name="items"></param>
        public void WritTxConfig(StructuresDefinition.PNGlobalSetting globalSetting, StructuresDefinition.PNItemConfig[] items)   //是PN文件配置的一个部分
        {
            // Waits for a running config, then replaces the items. A null array throws
            // NullReferenceException at Length.
            while (DoworkTasks.IsConfiguringPn) { Thread.Sleep(1); }
            m_pnItemArgs.GlobalSetting = globalSetting;
            m_pnItemArgs.ItemCount = items.Length;
            m_pnItemArgs.Items = items;
            DoworkTasks.NeedPnConfig = true;
        }
        /// <summary>
        /// 按照先前的设置启动发送
        /// </summary>
        /// <returns></returns>
        public bool ActionTx()
        {
            if (!m_vsgBackWorker.IsBusy)
            {
                // Starts the VSG worker with a null argument, which VsgDoWork does not read.
                // Returns false while a transmit is already running.
                new Thread(RunBackworker).Start(new BackworkArgs(m_vsgBackWorker, null));//只要保证绑定顺序，就不会产生并行问题                  
                return true;
            }
            return false;
        }

        /// <summary>
        /// 停止发送
        /// </summary>
        /// <returns></returns>
        public bool StopTx()
        {
            // Cancels the worker first, then stops transmission on the tester. True when the
            // native stop returns OK.
            m_vsgBackWorker.CancelAsync();
            LogProcess.WriteLogging(LoggingType.Record, WLAN.Meter.LocalResource.Resource1.StopTXText);
            int result =
                m_dynamicProcess.StopTx(m_testerHandl);
            return result == (int)WT_ERR_ENUM.WT_ERR_OK;
        }
        /// <summary>
        /// 判断一个IP地址的可用性，返回以忙规定
        /// </summary>
        /// <param name="currentIPInfo">如果正忙，则返回测试仪上次打开使用进程的IP，空闲则返回空字串</param>
        /// <returns></returns>
        public bool ConnectionValid(ref string currentIPInfo)
        {
            byte[] replyBuffer = new byte[100];//等于该界面TextBox最大值
            int result = APIWrapper.GUI_con_tick(
                this.TesterIPAddress, 
                replyBuffer, 
                100);
            bool connectAble = false;
            // Replies of 4 or fewer bytes are rejected outright.
            if (result > 4)
            {
                // The reply is decoded as GB2312 and NULs are removed before the busy and idle
                // markers are searched for.
                string txt = Encoding.GetEncoding("GB2312").GetString(replyBuffer).Replace("\0", "");
                if (txt.Contains(ResultParamters.WT_TICK_RESULT_BUSY))
                {
                    // For a busy reply of r bytes with a marker of length m, the r - m characters
                    // after the marker become the owner address. A decoded text shorter than r
                    // makes Substring throw.
                    currentIPInfo = txt.Substring(ResultParamters.WT_TICK_RESULT_BUSY.Length, result - ResultParamters.WT_TICK_RESULT_BUSY.Length);
                    connectAble = true;
                }
                else if (txt.Contains(ResultParamters.WT_TICK_RESULT_IDLE))
                {
                    currentIPInfo = string.Empty;
                    connectAble = true;
                }
            }
            // True for both busy and idle replies. It reports a reachable tester, not a free one.
            return connectAble;
        }
        /// <summary>
        /// 将内部存储的结构写入句柄内部，以便下一次从内部缓冲器读取参数时直接反应内部最新的存储的结构（注意：必须确保该结构和句柄类型成对时才调用，在设置仪器分析或发送状态时）
        /// </summary>
        /// <returns></returns>
        private IntPtr StructToIntPtr()
        {            
            // If another write is flagged, waits at most 5 ms and then writes anyway.
            if (m_settingHandle) m_setHandleCompleteEvent.WaitOne(5);
            m_settingHandle = true;
            m_setHandleCompleteEvent.Reset();
            //更新句柄时使用固定的结构体数据，避免内部缓冲区被修改而导致异常的分析结果
            if (m_testerHandl != IntPtr.Zero)
            {
                // With fDeleteOld true, Marshal.StructureToPtr frees what the old structure in the
                // handle referenced before copying the snapshot over it.
                Marshal.StructureToPtr(m_fixedTesterStruct.Value, 
                    m_testerHandl, 
                    true);
            }
            m_settingHandle = false;
            m_setHandleCompleteEvent.Set();
            // A zero handle skips the write and returns IntPtr.Zero, which SetScenarioAutoRange
            // then passes on unchanged.
            return m_testerHandl;
        }
        /// <summary>
        /// 将内部存储的结构写入Demo用虚拟句柄
        /// </summary>
        private void StructToDemoIntPtr()
        {
            // In Demo mode the write goes through the same m_settingHandle guard. Other modes
            // write into the shared virtual handle without it.
            if (this.m_runMode == RunMode.Demo)
            {
                if (m_settingHandle) m_setHandleCompleteEvent.WaitOne(5);
                m_settingHandle = true;
                m_setHandleCompleteEvent.Reset();
                if (TesterManager.VirtualTesterHandl != IntPtr.Zero)
                {
                    Marshal.StructureToPtr(m_fixedTesterStruct.Value,
                        TesterManager.VirtualTesterHandl, 
                        true);
                }
                m_settingHandle = false;
                m_setHandleCompleteEvent.Set();
            }
            else
            {
                if (TesterManager.VirtualTesterHandl != IntPtr.Zero)
                {
                    Marshal.StructureToPtr(m_fixedTesterStruct.Value,
                        TesterManager.VirtualTesterHandl, 
                        true);
                }
            }
        }
        #endregion
    }
}
