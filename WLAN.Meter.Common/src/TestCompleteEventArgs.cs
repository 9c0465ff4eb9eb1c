/*
 * Event data for a completed test run. The constructor fixes the run count and the continuous
 * flag, which are read-only afterwards, and sets the initial validity, which stays settable. The
 * remaining members are settable properties or public fields that the raiser fills in. Result
 * holds an object whose type is carried separately in ResultType.
 */
using System;
namespace WLAN.Meter.Common
{
    public  class TestCompleteEventArgs : EventArgs
    {
        public TestCompleteEventArgs(int count, bool valid,bool continuous)
        {
            m_currentTimes = count;
            m_resultValid = valid;
            m_continuous = continuous;
        }
        public bool Valid
        {
            get
            {
                return m_resultValid;
            }
            set
            {
                m_resultValid = value;
            }
        }
        public int CurrentTimes
        {
            get
            {
                return m_currentTimes;
            }
        }
        public RxFailedType FaildReason
        {
            get
            {
                return m_failedReason;
            }
            set
            {
                m_failedReason = value;
            }
        }
        public Type ResultType;

        public object Result;

        public bool IsAutoRange;
        public bool AutoRangeRequired
        {
            set;get;
        }
        public string Tips=string.Empty;
        /// <summary>
        /// Starts as IntPtr.Zero until the raiser assigns a handle.
        /// </summary>
        public IntPtr DataHandl = IntPtr.Zero;
        public bool Continuous
        {
            get
            {
                return m_continuous;
            }
        }
        /// <summary>
        /// The failure reason reads InvalidResult unless the raiser sets another.
        /// </summary>
        private RxFailedType m_failedReason = RxFailedType.InvalidResult;
        private int m_currentTimes;
        private bool m_resultValid;
        private bool m_continuous;

        public bool Triggering
        {
            get
            {
                return m_triggering;
            }
            set
            {
                m_triggering = value;
            }
        }

        public bool LastAutoRange { set; get; }

        private bool m_triggering = false;

        }
}
