/*
 * Carries tester error state to listeners. TesterErrorEventArgs bundles an Exists flag with a
 * collection of errors. TesterErrorInfo is a single error item whose text comes from its numeric
 * code and whose Exists and OccurTime changes raise property-change notifications.
 */
using System;
using System.Collections.Generic;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
namespace WLAN.Meter.DeviceManager
{
    public class TesterErrorEventArgs : EventArgs
    {
        private bool m_exists;
        public bool Exists
        {
            get
            {
                return m_exists;
            }
            set
            {
                m_exists = value;
            }
        }

        /// <summary>
        /// Settable only inside this assembly; consumers read the errors as a non-generic sequence.
        /// </summary>
        public System.Collections.IEnumerable Errorinfos
        {
            get;
            internal set;
        }
    }

    public class TesterErrorInfo : ItemWithChangegAbleText
    {
        private bool m_exists;
        public bool Exists
        {
            get
            {
                return m_exists;
            }
            set
            {
                // A notification is raised only when Exists changes to false; a change to true
                // updates the field silently.
                if (m_exists != value)
                {
                    m_exists = value;
                    if (!m_exists)
                    {
                        RaisePropertyChangedEvent("Exists");
                    }
                }
            }
        }

        public DateTime OccurTime
        {
            get
            {
                return m_occurTime;
            }
            set
            {
                if (m_occurTime != value)
                {
                    m_occurTime = value;
                    RaisePropertyChangedEvent("OccurTime");
                }
            }
        }
        private DateTime m_occurTime = new DateTime();

        /// <summary>
        /// Any int is cast to TesterErrorCode, including values with no named member. The text is
        /// fixed here, and the code itself is not stored.
        /// </summary>
        public TesterErrorInfo(int errorCode)
        {
            m_Text = GetErroCodeDescription((TesterErrorCode)errorCode);
        }

        private static string GetErroCodeDescription(TesterErrorCode errorCode)
        {
            string exceptionDescription = null;
            // The five listed codes look up a resource named after the member plus Text, so
            // ERR_DMA_TIMEOUT reads ERR_DMA_TIMEOUTText. Every other code is placed into
            // ErrorCodeFormatText, where a value with no named member formats as its number.
            switch (errorCode)
            {
                case TesterErrorCode.ERR_RF_SPI_TIMEOUT:
                case TesterErrorCode.ERR_DMA_TIMEOUT:
                case TesterErrorCode.ERR_9517_SPI_TIMEOUT:
                case TesterErrorCode.ERR_9779_SPI_TIMEOUT:
                case TesterErrorCode.ERR_LO_IS_UNLOCKED:
                    exceptionDescription = Selectors.GetResourceStringByName(errorCode.ToString()+"Text");
                    break;
                default:
                    exceptionDescription = string.Format(Resource1.ErrorCodeFormatText, errorCode);
                    break;
            }

            return exceptionDescription;
        }

    }
}
