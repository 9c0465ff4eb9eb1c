/*
 * Event data holding a status description (empty by default) and an Exception flag (false by
 * default). Both are plain read-write properties with no change notification or validation.
 */
using System;

namespace WLAN.Meter.Common
{
    public class StatusEventArgs : EventArgs
    {
        public string NewDescription
        {
            set
            {
                m_newDescription = value;
            }
            get
            {
                return m_newDescription;
            }
        }

        public bool Exception
        {
            set
            {
                m_exception = value;
            }
            get
            {
                return m_exception;
            }
            
        }
        private string m_newDescription = string.Empty;
        private bool m_exception = false;
    }
}
