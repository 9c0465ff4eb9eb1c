/*
 * Holds one process-wide tester manager and its default tester, both created the first time the
 * class is used, and shuts them down on exit. Static field initializers run in textual order, so
 * m_defaultTester reads the manager created just above it.
 */
using System.Collections.Generic;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using WLAN.Meter.UnManagment;
using System.Windows.Controls;
using System.Windows;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    public static class StaticVariables
    {
        static TesterManager m_testerManager = new TesterManager();
        /// <summary>
        /// Captured once; the property below always returns this instance.
        /// </summary>
        static TestDevice m_defaultTester = m_testerManager.DefaultTester;

        public static TesterManager TestersManagment 
        { 
            get
            {
                return m_testerManager;
            }
        }

        public static TestDevice DefaultTester 
        {
            get
            {
                return m_defaultTester;
            }
        }

        public static string GetSupportededTesterVersion()
        {
            string strReturn = string.Empty;

            int length = TesterManager.SupportededVersion.Length;
            if (length > 0)
            {
                for (int cnt = 0; cnt < length; cnt++)
                {
                    strReturn += TesterManager.SupportededVersion[cnt] + ", ";
                }
                // Drops the trailing ", ": versions {"A","B"} give "A, B"; an empty list returns
                // an empty string.
                strReturn = strReturn.Remove(strReturn.Length - 2);
            }

            return strReturn;
        }

        /// <summary>
        /// Meant for shutdown: after it the manager returned by TestersManagment is disposed.
        /// </summary>
        public static void DisposeMemery()
        {
            // save setting
            SoftWareSetting.SoftWareRunSetting.SaveSetting();

            // dispose temporarily created files
            SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNFiles.Clear();
            SoftWareSetting.SoftWareRunSetting.RunSetting.CurrentPNControlSetting.Clear();

            // dispose test device
            TestersManagment.Dispose();
        }
    }
}
