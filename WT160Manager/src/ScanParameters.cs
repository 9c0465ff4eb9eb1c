/*
 * Holds the scan settings that App serializes to XML on exit. A scan is either a broadcast or a
 * range, running from the last octet of StartIP to EndIndex. Property changes are announced
 * through RaisePropertyChangedEvent from BasicDeviceInfo. The StartIP setter keeps m_startIndex in
 * step with the address.
 */
using System;
using System.Xml.Serialization;

namespace WT160Manager
{
    public class ScanParameters : BasicDeviceInfo
    {
        bool m_broadcasting = true;
        string m_startIPAddress = "192.168.10.1";
        int m_startIndex = 1;
        string m_endIndex = "254";

        public bool IsBroadcastingScan
        {
            get { return m_broadcasting; }
            set 
            {
                if (m_broadcasting != value)
                {
                    m_broadcasting = value;
                    RaisePropertyChangedEvent("IsBroadcastingScan");
                }
            }
        }

        public string StartIP
        {
            get { return m_startIPAddress; }
            set 
            {
                if (m_startIPAddress != value)
                {
                    string[] ip = value.Split('.');
                    int startIndex;
                    if (ip.Length >= 4)
                    {
                        if (int.TryParse(ip[3], out startIndex))
                        {
                            m_startIndex = startIndex;
                            m_startIPAddress = value;
                            RaisePropertyChangedEvent("StartIP");
                        }
                    }
                }
            }
        }

        public string EndIndex
        {
            get { return m_endIndex; }
            set 
            {
                if (m_endIndex != value)
                {
                    // The value is stored without checking it; EndIndexValid is the test against
                    // StartIndex.
                    m_endIndex = value;
                    RaisePropertyChangedEvent("EndIndex");
                }
            }
        }

        /// <summary>
        /// Accepts any integer that is not below the current start index. With the default start of
        /// 1, "254" passes, while "0" and "abc" fail. No upper bound is checked.
        /// </summary>
        public bool EndIndexValid(string newEndIndexStr)
        {
            int newEndIndex = 0;

            if (!int.TryParse(newEndIndexStr, out newEndIndex))
            {
                return false;
            }

            if (newEndIndex < m_startIndex)
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            string strValue = string.Empty;
            if (m_broadcasting)
            {
                strValue = "Broadcasting";
            }
            else
            {
                strValue = string.Format("Scan Range: {0} - {1}", m_startIPAddress, m_endIndex);
            }

            return strValue;
        }

        /// <summary>
        /// Inclusive count of the range: the defaults 1 to 254 give 254. An EndIndex that does not
        /// parse gives 1. An end below the start gives 0 or a negative number.
        /// </summary>
        [XmlIgnore]
        public int ScanCount
        {
            get
            {
                int endIndex = 0;

                if (int.TryParse(m_endIndex, out endIndex))
                {
                    return endIndex - m_startIndex + 1;
                }

                return 1;
            }
        }

        /// <summary>
        /// This is not serialized. When XmlSerializer sets StartIP while loading, the setter
        /// rebuilds it from the address.
        /// </summary>
        [XmlIgnore]
        public int StartIndex { get { return m_startIndex; } }
    }
}
