/*
 * Event data that carries an int error code and a running flag as plain settable properties.
 */
using System;

namespace WLAN.Meter.Common
{
    public class PerTestingCompleteArgs:EventArgs
    {
        private int m_errorCode;
        public int ErrorCode
        {
            get { return m_errorCode; }
            set { m_errorCode = value; }
        }

        private bool m_running;
        public bool Running
        {
            get { return m_running; }
            set { m_running = value; }
        }
    }
}
