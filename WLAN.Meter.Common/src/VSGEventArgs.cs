/*
 * Event data for an operation of a given TesterPNOperatorType. The constructor fixes OperatorType,
 * while Valid, Complete and PercentProgress are set by whoever raises the event.
 */
using System;
namespace WLAN.Meter.Common
{
    public class VSGEventArgs : EventArgs
    {
        public VSGEventArgs(TesterPNOperatorType operatorType)
        {
            m_operatorType = operatorType;
        }

        public bool Valid
        {
            set
            {
                m_valid = value;
            }
            get
            {
                return m_valid;
            }
        }

        public bool Complete
        {
            set
            {
                m_complete =value;
            }
            get
            {
                return m_complete;
            }
        }
        /// <summary>
        /// The value is stored as given, with no clamping, so nothing here keeps it within 0 to
        /// 100.
        /// </summary>
        public int PercentProgress
        {
            set
            {
                m_percentProgress = value;
            }
            get
            {
                return m_percentProgress;
            }
        }
        public TesterPNOperatorType OperatorType
        {
            get
            {
                return m_operatorType;
            }
        }

        /// <summary>
        /// Valid reads true unless it is set false; Complete starts false.
        /// </summary>
        private bool m_valid =true;
        private bool m_complete;
        private int m_percentProgress;
        private TesterPNOperatorType m_operatorType;
    }
}
