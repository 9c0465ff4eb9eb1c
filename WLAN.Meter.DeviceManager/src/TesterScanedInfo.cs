/*
 * Parses one scan reply of six semicolon-separated key:value fields into read-only tester details.
 * It also records whether the reported major.minor version appears in
 * TesterManager.SupportededVersion.
 */
using System;
using System.Linq;

namespace WLAN.Meter.DeviceManager
{
    public class TesterScanedInfo
    {
        private string m_testerType = string.Empty;
        private string m_testerVersion = string.Empty; 
        private string m_testerMac = string.Empty;
        private string m_testerIP = string.Empty;
        private string m_testerSN = string.Empty;
        private string m_testerName = string.Empty;
        /// <summary>
        /// Starts true and is cleared only when a six-field reply names a version that is not
        /// listed.
        /// </summary>
        private bool m_versionSupporteded = true;

        public TesterScanedInfo(string infoScaned)
        {
            // Any field count other than six leaves every string empty and VersionSupporteded
            // true.
            string[] sepStr = infoScaned.Split(new char[] { ';' });
            if (sepStr.Length == 6)
            {               
                // The type takes the third colon-separated part of the first field, while the
                // other fields take the second part. A version value of 3.2.7, for example, is
                // checked as 3.2.
                this.m_testerType = sepStr[0].Split(new char[] { ':' })[2];
                this.m_testerVersion = sepStr[1].Split(new char[] { ':' })[1];
                string[] versionParts = this.m_testerVersion.Split(new char[] { '.' });
                if(!TesterManager.SupportededVersion.Contains(versionParts[0] + "." + versionParts[1]))
                {
                    m_versionSupporteded = false;
                }
                this.m_testerMac = sepStr[2].Split(new char[] { ':' })[1];
                this.m_testerIP = sepStr[3].Split(new char[] { ':' })[1];
                this.m_testerSN = sepStr[4].Split(new char[] { ':' })[1];
                this.m_testerName = sepStr[5].Split(new char[] { ':' })[1];
            }
        }

        public string TesterType
        {
            get
            {
                return this.m_testerType;
            }
        }

        public string TesterVersion
        {
            get
            {
                return this.m_testerVersion;
            }
        }
        
        public string TesterMac
        {
            get
            {
                return this.m_testerMac;
            }
        }
        public string TesterIP
        {
            get
            {
                return this.m_testerIP;
            }
        }

        public string TesterSN
        {
            get
            {
                return this.m_testerSN;
            }
        }

        public string TesterName
        {
            get
            {
                return this.m_testerName;
            }
        }

        public bool VersionSupporteded
        {
            get
            {
                return this.m_versionSupporteded;
            }
        }
    }
}
