/*
 * Holds the small argument objects and shared flags that pass work between callers and background
 * workers for capture, PN upload, PER testing and status handling. DoworkArgument pairs a task
 * kind with an untyped payload. The other argument classes are plain carriers filled field by
 * field. TiggerStandard runs a one-shot one-second timer that reports a stored result as progress
 * on a stored worker once StartTimer has supplied both. DoworkTasks keeps static volatile flags
 * and index pairs. A pending Tx or Rx status change is signalled by a current index differing from
 * the last processed one.
 */
using System;
using System.ComponentModel;
using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DeviceManager
{
    #region Struct for DoWorkEvent
    /// <summary>
    /// Both members are fixed by the constructor; Parameter is typed object, so a reader must cast
    /// it, and TaskType is the only hint kept alongside it.
    /// </summary>
    internal class DoworkArgument
    {
        VsaBackgroundTaskType m_vsaTaskType;
        internal VsaBackgroundTaskType TaskType
        {
            get { return m_vsaTaskType; }
        }

        object m_parameter;
        internal object Parameter
        {
            get { return m_parameter; }
        }

        internal DoworkArgument(VsaBackgroundTaskType taskType, object parameter)
        {
            m_vsaTaskType = taskType;
            m_parameter = parameter;
        }
    }

    /// <summary>
    /// Both flags are set only by the constructor and are read-only afterwards.
    /// </summary>
    internal class CaptureArgrument
    {
        private bool m_isAutoRange;
        private bool m_lastAutoRange;

        internal bool IsAutoRange
        {
            get
            {
                return m_isAutoRange;
            }
        }

        /// <summary>
        /// Gets the LastAutoRange Setting
        /// </summary>
        internal bool LastAutoRange
        {
            get { return m_lastAutoRange; }
        }

        internal CaptureArgrument(bool isAutoRange, bool lastAutoRange)
        {
            m_isAutoRange = isAutoRange;
            m_lastAutoRange = lastAutoRange;
        }
    }

    /// <summary>
    /// Plain field bag: nothing here checks that ItemCount, FrameStart or FrameEnd agree with
    /// PNBuffer, so whoever fills it must keep them consistent.
    /// </summary>
    internal class PNFileConfigArgument
    {
        internal byte[] PNBuffer;
        internal int ItemCount;
        internal int FrameStart;
        internal int FrameEnd;
        internal SendStatusCallBack CallBack;
    }

    internal class PNItemConfigArgument
    {
        internal PNGlobalSetting GlobalSetting;
        internal PNItemConfig[] Items;
        internal int ItemCount;
    }

    /// <summary>
    /// used to transfer arguset to PerTestingActionAsyn method
    /// </summary>
    internal class PerTesingArgrument
    {
        internal Meter.Common.PERParameters PerParameters;
        internal PERTestingChangedEventHandler CallBack;
    }    
    #endregion

    #region For Standard

    internal class TiggerStandard
    {
        public bool NeedTrigger { get; set; }
        public bool Processed { get; set; }    

        /// <summary>
        /// The timer to indicator testing
        /// </summary>
        private System.Timers.Timer m_tipTimer;
        /// <summary>
        /// NeedTrigger and Processed start false; the timer is created once here and reused by
        /// every StartTimer call.
        /// </summary>
        public TiggerStandard()
        {
            NeedTrigger = false;
            Processed = false;
            m_tipTimer = new System.Timers.Timer();
            m_tipTimer.Interval = 1000;
            // AutoReset false makes the timer fire once, 1000 ms after each Start, rather than
            // every second.
            m_tipTimer.AutoReset = false;
            m_tipTimer.Elapsed += TipTimer_Elapsed;
        }

        /// <summary>
        /// Runs on a thread-pool thread and reports only after StartTimer has stored both a worker
        /// and a result, passing the result's CurrentTimes as the progress value.
        /// </summary>
        private void TipTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (m_worker != null && m_arg != null)
                m_worker.ReportProgress(m_arg.CurrentTimes, m_arg);
        }

        private BackgroundWorker m_worker;
        private Meter.Common.TestCompleteEventArgs m_arg;
        public void StartTimer(BackgroundWorker worker, Meter.Common.TestCompleteEventArgs arg)
        {
            // Stopping first restarts the countdown, so a second StartTimer before the tick pushes
            // the single report back instead of adding another.
            this.m_tipTimer.Stop();
            m_worker = worker;
            // Triggering is set before the timer starts, so the result already carries the flag
            // when it is reported.
            arg.Triggering = true;
            m_arg = arg;
            this.m_tipTimer.Start();
        }

        public void StopTimer()
        {
            this.m_tipTimer.Stop();
            // m_arg stays null until the first StartTimer, so StopTimer before any start only
            // stops the timer; the stored worker and result are kept either way.
            if (m_arg != null)
            {
                m_arg.Triggering = false;
            }            
        }
    }
    #endregion

    /// <summary>
    /// Shared through static volatile fields only, so each field is read and written on its own,
    /// with no lock tying related fields together.
    /// </summary>
    internal static class DoworkTasks
    {
        public static volatile Int32 CurrentTxIndex = 0;
        public static volatile Int32 LastProcessedTxIndex = 0;
        public static volatile Int32 CurrentRxIndex = 0;
        public static volatile Int32 LastProcessedRxIndex = 0;
        public static bool NeedSetTxStatus
        {
            // A pending change is any difference, e.g. CurrentTxIndex 5 with LastProcessedTxIndex
            // 4 is pending, and setting LastProcessedTxIndex to 5 clears it.
            get { return CurrentTxIndex != LastProcessedTxIndex; }
        }

        public static bool NeedSetRxStatus
        {
            get { return CurrentRxIndex != LastProcessedRxIndex; }
        }

        public static volatile bool NeedLoadPnFile = false;
        public static volatile bool IsLoadingPnFile = false;

        public static volatile bool NeedPnConfig = false;
        public static volatile bool IsConfiguringPn = false;

        public static volatile bool NeedAutoRange = false;

        public static volatile bool NeedRestartVSA = false;  

        /// <summary>
        /// Resets the PN, auto-range and restart flags but leaves the four Tx and Rx indices alone,
        /// so a pending status change survives the clear.
        /// </summary>
        public static void ClearAllTask()
        {
           NeedLoadPnFile = false;
           IsLoadingPnFile = false;
           NeedPnConfig = false;
           IsConfiguringPn = false;
            NeedAutoRange = false;
            NeedRestartVSA = false;
        }

    }

    /// <summary>
    /// Both members are fixed at construction, letting one object carry a worker and its payload
    /// together.
    /// </summary>
    internal class BackworkArgs
    {
        private BackgroundWorker m_worker;
        private object m_args;

        public BackworkArgs(BackgroundWorker worker, object args)
        {
            m_worker = worker;
            m_args = args;
        }

        internal BackgroundWorker Worker
        {
            get { return m_worker; }
        }

        internal object Args
        {
            get { return m_args; }
        }
    }
}
