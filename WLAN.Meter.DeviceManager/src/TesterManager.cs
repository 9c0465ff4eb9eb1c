/*
 * Owns the connected test devices, keyed by increasing integer IDs, together with a default device
 * and the native library's lifetime. WT_init in the constructor and WT_term in Dispose bracket the
 * native library. Dispose also tears down every device and closes the static virtual handle if one
 * is open. CurrentTester tracks one device and fires SwitchTesterEvent when it changes. When the
 * current device is removed, CurrentTester moves to another remaining device. Static fields hold
 * analysis parameters that the device classes read directly, and ModifyAnalyzeParamters copies
 * them in from an AnalyzeParameters object. Scanning decodes the native reply as GB2312 text, with
 * one tester per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;
using WLAN.Meter.DLLWrapper;
using WLAN.Meter.Common;
using WLAN.Meter.Logging;

namespace WLAN.Meter.DeviceManager
{
    /// <summary>
    /// Device Controall
    /// </summary>
    public class TesterManager:IDisposable
    {


        #region Event

        /// <summary>
        /// Switchs the tester event handler.
        /// Notifed after Current Tester Changed
        /// </summary>
        /// <param name="oldOne">The old one.</param>
        /// <param name="newOne">The newone.</param>
        public delegate void SwitchTesterEventHandler(TestDevice oldOne, TestDevice newOne);

        /// <summary>
        /// Backing delegate for SwitchTesterEvent, changed only through the lock-free add and
        /// remove below.
        /// </summary>
        private SwitchTesterEventHandler m_switchTesterHandler;

 
        /// <summary>
        /// Occurs when [switch tester event]. After Current tester changed
        /// </summary>
        public event SwitchTesterEventHandler SwitchTesterEvent
        {
            add
            {
                // Builds the combined delegate from a snapshot and publishes it only if the field
                // still holds that snapshot; if another thread changed it meanwhile,
                // CompareExchange returns the newer value and the loop retries with it.
                SwitchTesterEventHandler handler = m_switchTesterHandler;
                SwitchTesterEventHandler temp;
                do
                {
                    temp = handler;
                    SwitchTesterEventHandler newHandler = (SwitchTesterEventHandler)Delegate.Combine(temp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_switchTesterHandler, newHandler, temp);
                }
                while (handler != temp);
            }
            remove
            {
                // Same retry loop as add but with Delegate.Remove; removing a handler that is not
                // subscribed leaves the delegate unchanged, and the loop ends after one pass.
                SwitchTesterEventHandler handler = m_switchTesterHandler;
                SwitchTesterEventHandler temp;
                do
                {
                    temp = handler;
                    SwitchTesterEventHandler newHandler = (SwitchTesterEventHandler)Delegate.Remove(temp, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_switchTesterHandler, newHandler, temp);
                }
                while (handler != temp);
            }
        }

        #endregion

        #region Property

        private TestDevice m_currentTester;

        /// <summary>
        /// Gets or sets Current TestDevice. Won't Affact Disconnted one
        /// </summary>
        public TestDevice CurrentTester
        {
            get
            {
                return m_currentTester;
            }
            set
            {
                // Handlers run synchronously before the field changes, so during the callback
                // CurrentTester still returns the old device; assigning the device already current
                // raises nothing.
                if (m_switchTesterHandler != null && m_currentTester != value)
                {
                    m_switchTesterHandler(m_currentTester, value);
                }
                m_currentTester = value;
            }
        }

        public TestDevice this[int testerID]
        {
            get
            {
                // Unknown IDs give null instead of throwing, the same as FindTesterByID.
                if (m_TesterList.ContainsKey(testerID))
                {
                    return m_TesterList[testerID];
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the current ID list.
        /// </summary>
        /// <value>The current ID list.</value>
        public IEnumerable<int> CurrentIDList
        {
            get { return m_TesterList.Keys; }
        }

        /// <summary>
        /// Last ID handed out; IDs start at 1 and are never reused, even after removal.
        /// </summary>
        private int m_testerID = 0;

        private Dictionary<int, TestDevice> m_TesterList = new Dictionary<int, TestDevice>();

        private CultureInfo m_threadCultureInfo;


        /// <summary>
        /// The default testdevice only used for copy 
        /// </summary>
        private TestDevice m_defaultTester;

        /// <summary>
        /// Gets the default testdevice used for copy
        /// </summary>
        public TestDevice DefaultTester
        {
            get
            {
                // Reading this property makes the default device current by writing the field
                // directly, so SwitchTesterEvent is not raised for that switch.
                this.m_currentTester = m_defaultTester;
                return m_defaultTester;
            }
        }

        public CultureInfo ThreadCultureInfo
        {
            get { return this.m_threadCultureInfo; }
            set
            {
                // Pushes the culture to every listed device and to the default one; devices added
                // later get it in AddTester.
                foreach (TestDevice device in this.m_TesterList.Values)
                {
                    device.ThreadCultureInfo = value;
                }
                this.m_defaultTester.ThreadCultureInfo = value;
                this.m_threadCultureInfo = value;
            }
        }        
        #endregion

        #region Construct
        public TesterManager()
        {
            // The scan, the version query and the tick decode GB2312, which .NET knows only through
            // this provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            APIWrapper.WT_init();
            m_defaultTester = TestDevice.GetInstance();
        }

        #endregion

        public static readonly string[] SupportededVersion = { "1.3", "1.4", "2.0" };

        /// <summary>
        /// Add to Tester List
        /// </summary>
        /// <param name="newTesterConnection"></param>
        public void AddTester(IQV_IP_ADDR_TYPE newTesterConnection)
        {
            TestDevice tester = new TestDevice(newTesterConnection);
            m_testerID++;
            tester.ThreadCultureInfo = m_threadCultureInfo;
            tester.TesterID = m_testerID;

            // The first device added becomes current before it is put in the list, so a
            // SwitchTesterEvent handler cannot yet find it by ID; the old device passed is null
            // unless DefaultTester was read earlier.
            if (this.m_TesterList.Count == 0)
            {
                this.CurrentTester = tester;
            }
            this.m_TesterList.Add(m_testerID,tester);
        }

        /// <summary>
        /// Find the TestDevice via ID
        /// </summary>
        /// <param name="testerID"></param>
        /// <returns></returns>
        public TestDevice FindTesterByID(int testerID)
        {
            if (this.m_TesterList.ContainsKey(testerID))
            {
                return this.m_TesterList[testerID];
            }
            return null;
        }

        /// <summary>
        /// Remove Specific Tester from Current List
        /// </summary>
        /// <param name="testerID"></param>
        public void RemoveTesterByID(int testerID)
        {
            // Unknown IDs leave the list alone, but the current-tester check below still runs.
            if (this.m_TesterList.ContainsKey(testerID))
            {
                this.m_TesterList.Remove(testerID);
            }     
            //Check the Current Exists, get one from the list,otherwise, reset it to null
            if (m_currentTester != null && m_currentTester.TesterID == testerID)
            {
                if (this.m_TesterList.Count > 0)
                {
                    // Takes whichever device the dictionary enumerates first, which is not
                    // guaranteed to be the lowest ID, and raises SwitchTesterEvent for it.
                    foreach (TestDevice tester in m_TesterList.Values)
                    {
                        this.CurrentTester = tester;
                        break;
                    }
                }
                else
                {
                    // With no devices left, the current tester becomes null, and the event reports
                    // null as the new device.
                    this.CurrentTester = null;
                }   
            }
        }

        /// <summary>
        /// Search the tester via UDP
        /// </summary>
        /// <param name="testerList"></param>
        /// <returns></returns>
        public int SearchTesters(IQV_IP_ADDR_TYPE[] testerList)
        {
            return IQVWrapper.IQV_search_tester(testerList);
        }

        /// <summary>
        /// A New method for TCP search
        /// </summary>
        /// <returns></returns>
        public List<TesterScanedInfo> SearchTesters()
        {
            // 100 KB reply buffer; the native call is given the same size as its limit.
            byte[] TesterInformation = new byte[102400];
            int iSearchTesterNum = APIWrapper.GUI_net_scan(TesterInformation, 102400);
            List<TesterScanedInfo> testerList = new List<TesterScanedInfo>();
            // A return of 11 or less gives an empty list; the number of testers parsed comes from
            // the decoded lines, not from this value.
            if (iSearchTesterNum > 11)
            {
                // The whole buffer is decoded, unused zero bytes included, and the Replace below
                // strips them.
                string infoString = Encoding.GetEncoding("GB2312").GetString(TesterInformation);
                // Remove  the '\0'
                infoString=infoString.Replace("\0", "");
                string[] singleTesterInfos = infoString.Split(new char[] { '\n' });     
                // The loop stops one short of the piece count; e.g. text "A\nB\n" splits into 3
                // pieces and parses 2 testers.
                int testerCount = singleTesterInfos.Length;
                //Last splited string is String empty 
                for (int i = 0; i < testerCount - 1; i++)
                {
                    TesterScanedInfo scanInfo = new TesterScanedInfo(singleTesterInfos[i]);
                    testerList.Add(scanInfo);
                }
            }
            return testerList;
        }

        /// <summary>
        /// set default value of fft calc parameters
        /// </summary>
        /// <param name="fftStruct"></param>
        public void SetDefaultFFTAnalyzeParameters(ref IQV_FFT_STRUCT_TYPE fftStruct)
        {
            IQVWrapper.IQV_set_default_fft_parms(ref fftStruct);
        }            

        public void Dispose()
        {
            // Listed devices are disposed first, then the default device, then the shared virtual
            // handle, and WT_term comes last, after all the other native calls here.
            foreach (TestDevice tester in this.m_TesterList.Values)
            {
                tester.DisposeTester();
            }
            this.m_TesterList.Clear();

            this.m_defaultTester.DisposeTester();
            if (VirtualTesterHandl != IntPtr.Zero)
            {
                APIWrapper.WT_con_close(VirtualTesterHandl);
            }
            APIWrapper.WT_term();
        }      

        #region internal fields
        /// <summary>
        /// communication handle used for slavemeter
        /// </summary>
        internal static IntPtr VirtualTesterHandl = IntPtr.Zero;
        internal static IQV_HNDL_TYPE VirtualTesterStruct = new IQV_HNDL_TYPE();
        /// <summary>
        /// Static, so all devices share one copy; the slave status and result calls read its
        /// ExtAnalyzeParameters directly.
        /// </summary>
        public static AnalyzeOption AnalyzeParam = new AnalyzeOption();

        #endregion

        #region temp

        /// <summary>
        /// Analyse paramers for VSG Dynamic Analyse
        /// </summary>
        public static Analyze_para VSGExternalParameter = new Analyze_para();

        /// <summary>
        /// Copies field by field into the shared AnalyzeParam and makes no native call, so nothing
        /// here pushes the change to a device; nBTPacketType is set to 0 rather than taken from the
        /// input.
        /// </summary>
        public static void ModifyAnalyzeParamters(AnalyzeParameters newParameters)
        {
            AnalyzeParam.iqswap = newParameters.IqSwapEnable;
            AnalyzeParam.amp_track_enable = newParameters.AmpTrackingEnable;
            AnalyzeParam.channelest_enable = newParameters.ChannelestEnable;
            AnalyzeParam.phase_track_enable = newParameters.PhaseTrackingEnable;
            AnalyzeParam.freq_sync = newParameters.FrequencySync;
            AnalyzeParam.sym_tim_corr = newParameters.SymbolTimeTrackingEnable;
            AnalyzeParam.Method11b = newParameters.Method11b;
            AnalyzeParam.dcremove_enable = newParameters.DcRemoveEnable;
            AnalyzeParam.EqualizerType = newParameters.EqualizerTaps;
            AnalyzeParam.CCKPahaseCorr = newParameters.PhaseTrackingEnable11b;
            AnalyzeParam.ExtAnalyzeParameters.iqReversion = newParameters.IQReversion;
            AnalyzeParam.ExtAnalyzeParameters.BandwidthDetect = newParameters.BandwidthDetectMethod;
            AnalyzeParam.ExtAnalyzeParameters.MimoMode = newParameters.MimoMode;
            AnalyzeParam.ExtAnalyzeParameters.nBTRate = newParameters.BTDataRate;
            AnalyzeParam.ExtAnalyzeParameters.nBTPacketType = 0;
            AnalyzeParam.ExtAnalyzeParameters.FilterFromatTime = newParameters.FilterFromatTime;
        }
        #endregion
    }
}
