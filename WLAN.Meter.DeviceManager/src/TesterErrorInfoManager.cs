/*
 * Keeps the set of error codes a tester reports and notifies the owning device whenever that set
 * gains or loses a code. QueryErrorInfo fills a container with a fixed marshalled layout from the
 * owner and marks codes that are no longer reported as not existing. It records the occurrence
 * time of codes that appear or reappear, and if anything changed it passes every stored entry to
 * the owner's ErrorChanged. Queries never remove entries, they only flag them, so ClearErrorInfo
 * is the way to empty the dictionary, and it notifies the owner with Exists false. The same event
 * argument object is reused for every notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using WLAN.Meter.Logging;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DeviceManager
{
    public delegate void TesterErroInfoChaned(object sender, TesterErrorEventArgs e);

    public class TesterErrorInfoManager
    {
        private TestDevice m_owner = null;

        public TesterErrorInfoManager(TestDevice owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// One entry per code, whose Exists flag tracks whether the latest successful query
        /// reported it.
        /// </summary>
        private Dictionary<TesterErrorCode, TesterErrorInfo> m_erroInfoDictionary = new Dictionary<TesterErrorCode, TesterErrorInfo>();
        /// <summary>
        /// Reused across notifications; its Errorinfos list is replaced with a new list, not
        /// cleared, whenever there are entries.
        /// </summary>
        private TesterErrorEventArgs m_errorArgs = new TesterErrorEventArgs();

        private TesterWholeErrorInfo m_testerErrorContainer = new TesterWholeErrorInfo();
        /// <summary>
        /// Byte size of the container's marshalled layout, passed alongside it on every query.
        /// </summary>
        private Int32 m_sizeofErrorContainer = Marshal.SizeOf(typeof(TesterWholeErrorInfo));
       
        /// <summary>
        /// True from the start of a query until its end, read through Quering.
        /// </summary>
        private volatile bool m_quering;

        public bool Quering
        {
            get { return m_quering; }
        }

        public void QueryErrorInfo()
        {
            if (m_owner != null)
            {
                m_quering = true;
                bool needCallBack = false;
                // Only a 0 return is processed; on any other value the dictionary is untouched,
                // needCallBack stays false and no notification is sent.
                int ret = m_owner.QueryErrorInfo(ref m_testerErrorContainer, m_sizeofErrorContainer);
                if (ret == 0)
                {
                
                    // Clamped to the array length so a larger count cannot index past it; e.g.
                    // ErrorCount 12 with an 8-slot array reads 8 codes.
                    int eCount = Math.Min(m_testerErrorContainer.ErrorCount, m_testerErrorContainer.ErrorInfos.Length);
                    TesterErrorCode[] currentErrorCodes = new TesterErrorCode[eCount];         
                    for (int i = 0; i <eCount; i++)
                    {
                        // Codes are cast directly, so values outside the declared TesterErrorCode
                        // members are still kept and used as keys.
                        currentErrorCodes[i] = (TesterErrorCode)m_testerErrorContainer.ErrorInfos[i].ErrorCode;
                    }
                    // Only a property on each value changes, not the dictionary itself, so
                    // modifying entries while enumerating Keys is allowed.
                    foreach (TesterErrorCode existedKey in m_erroInfoDictionary.Keys)
                    {
                        if (!currentErrorCodes.Contains(existedKey))
                        {
                            m_erroInfoDictionary[existedKey].Exists=false;
                            needCallBack = true;
                        }
                    }
                    try
                    {
                        for (int i = 0; i < eCount; i++)
                        {
                            TesterErrorCode currentCode = currentErrorCodes[i];
                            if (m_erroInfoDictionary.ContainsKey(currentCode))
                            {
                                // A code already flagged as existing keeps its first time; only a
                                // code returning after being absent gets a new time and counts as
                                // a change.
                                if (!m_erroInfoDictionary[currentCode].Exists)
                                {
                                    m_erroInfoDictionary[currentCode].Exists = true;
                                    // The time is built from the tester's own year-to-second
                                    // fields; an invalid combination throws, and the catch below
                                    // logs it, which also skips the remaining codes of this query.
                                    m_erroInfoDictionary[currentCode].OccurTime = new DateTime(
                                        m_testerErrorContainer.ErrorInfos[i].Year,
                                        m_testerErrorContainer.ErrorInfos[i].Month,
                                        m_testerErrorContainer.ErrorInfos[i].Day,
                                        m_testerErrorContainer.ErrorInfos[i].Hour,
                                        m_testerErrorContainer.ErrorInfos[i].Minute,
                                        m_testerErrorContainer.ErrorInfos[i].Second);
                                    needCallBack = true;
                                }
                            }
                            else
                            {
                                // A code seen for the first time gets a new entry marked existing,
                                // and this always counts as a change.
                                TesterErrorInfo newInfo = new TesterErrorInfo((int)currentCode);
                                newInfo.Exists = true;
                                newInfo.OccurTime = new DateTime(
                                    m_testerErrorContainer.ErrorInfos[i].Year,
                                    m_testerErrorContainer.ErrorInfos[i].Month,
                                    m_testerErrorContainer.ErrorInfos[i].Day,
                                    m_testerErrorContainer.ErrorInfos[i].Hour,
                                    m_testerErrorContainer.ErrorInfos[i].Minute,
                                    m_testerErrorContainer.ErrorInfos[i].Second);
                                m_erroInfoDictionary.Add(currentCode, newInfo);
                                needCallBack = true;
                            }                           
                        }
                    }
                    catch (Exception ex)
                    {
                        LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, ex);
                    }       
            
                }               
               
                    
                if (needCallBack)
                {
                    // Exists here means the dictionary holds entries, not that any error is
                    // active; the list includes entries now flagged absent, so listeners see
                    // cleared codes as well as active ones.
                    this.m_errorArgs.Exists = false;
                    if (m_erroInfoDictionary.Count > 0)
                    {
                        List<TesterErrorInfo> erroInfos = new List<TesterErrorInfo>();
                        erroInfos.AddRange(m_erroInfoDictionary.Values);
                        m_errorArgs.Errorinfos = erroInfos;
                        m_errorArgs.Exists = true;
                    }
                    m_owner.ErrorChanged(this.m_errorArgs);
                }
                this.m_quering = false;
            }
        }

        /// <summary>
        /// Clear the information in the container
        /// </summary>
        public void ClearErrorInfo()
        {
            // After clearing, the reused argument keeps its previous Errorinfos list; only Exists
            // changes to false.
            this.m_erroInfoDictionary.Clear();
            this.m_errorArgs.Exists = false;
            if (m_owner != null)
            {
                this.m_owner.ErrorChanged(this.m_errorArgs);
            }
        }
    }    
}
