/*
 * Drives a tester in slave mode, where most DynamicVerCommon operations just return 0 or true and
 * the real work is the ContinousCapture loop. The constructor fills the owner's version fields
 * with fixed values instead of asking the device. While the owner stays NetConnected, each round
 * sets DataProcess as it goes, captures with WT_monitor_data_capture, and fetches the analysed
 * result with GUI_get_Slave_result into the owner's TestResult. The result is then displayed,
 * reported as progress and handed to the copy step. Analysis parameters come from the static
 * TesterManager.AnalyzeParam and are pushed to the device only when status is set on a WT160.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using WLAN.Meter.Common;
using WLAN.Meter.DLLWrapper;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DeviceManager
{
    public class DynamicVerSlave : DynamicVerCommon
    {

        internal DynamicVerSlave(TestDevice owner)
            : base(owner)
        {
            // The version fields are set to fixed values right away; QueryTesterVersion here never
            // uses the handle it is given.
            this.QueryTesterVersion(owner.m_testerHandl);
        }

        /// <summary>
        /// Per-instance analysis block passed by ref for WT200 result fetches in place of the
        /// shared ExtAnalyzeParameters; it starts as a default Analyze_para and nothing here sets
        /// its fields.
        /// </summary>
        private Analyze_para m_tmpAnaParams = new Analyze_para();

        protected override int ActionTx(IntPtr hndl)
        {
            return 0;
        }

        public override int DataCapture(BackgroundWorker worker, IntPtr hndl, uint scenario, TestCompleteEventArgs arg)
        {
            // No capture happens in slave mode; this only resets DataProcess to Done and reports
            // success.
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            return 0;
        }

        public override int GetStatus(IntPtr hndl, uint scenario)
        {
            return 0;
        }

        protected override bool IsTxDone(BackgroundWorker worker, VSGEventArgs vsgResult)
        {
            return true;
        }

        public override int ReAnalyze(BackgroundWorker worker, IntPtr hndl, uint scenario, TestCompleteEventArgs arg)
        {
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            return 0;
        }

        /// <summary>
        /// Runs until the owner leaves NetConnected or cancellation is seen; cancellation is
        /// checked before capture, after capture and after display, and each of those exits sets
        /// e.Cancel first.
        /// </summary>
        public override void ContinousCapture(IntPtr hndl, uint scenario, BackgroundWorker worker, DoWorkEventArgs e)
        {
            LogProcess.WriteLogging(Logging.LoggingType.Record,
                string.Format(Resource1.StartSlaveContinousCaptureFormatText, m_ownerDevice.TesterIPAddress));
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            int processTimes = 0;
            int ret = 0;
            while (m_ownerDevice.TesterConnectState == ConnectState.NetConnected )
            {
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                // processTimes counts rounds from 1 and serves as the progress value and as the
                // round number given to display and copy.
                processTimes += 1;
                // Called at the start of every round, before the capture.
                m_ownerDevice.DynamicSetRxStatus();
                m_ownerDevice.DataProcess = DataHandleProcess.Capturing;
                ret = APIWrapper.WT_monitor_data_capture(hndl, scenario);
                m_ownerDevice.DataProcess = DataHandleProcess.Captured;
                // A new result object replaces the last one each round; Valid is set true below
                // only when both the capture and the result fetch return 0.
                m_ownerDevice.TestResult = new TestCompleteEventArgs(processTimes, false, true);
                if (ret == 0)
                {
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                    RxOutData slavedata = new RxOutData();
                    // WT200 gets the per-instance block, and every other type passes the shared
                    // ExtAnalyzeParameters by ref to the native call.
                    if (m_ownerDevice.DeviceType != TesterType.WT200)
                    {
                        ret = APIWrapper.GUI_get_Slave_result(hndl, scenario, ref TesterManager.AnalyzeParam.ExtAnalyzeParameters, ref slavedata, TestDevice.SizeOfRxOut);
                    }
                    else
                    {
                       
                        ret = APIWrapper.GUI_get_Slave_result(hndl, scenario, ref this.m_tmpAnaParams, ref slavedata, TestDevice.SizeOfRxOut);
                    }
                    if (ret == 0)
                    {
                        m_ownerDevice.TestResult.Valid = true;
                        m_ownerDevice.TestResult.Result = slavedata;
                        m_ownerDevice.TestResult.ResultType = TestDevice.RxOutType;
                        // After a good result, the owner's copy of the handle structure is re-read
                        // from unmanaged memory.
                        this.GetNewParameterFromHandle();
                    }
                    else
                    {
                        m_ownerDevice.TestResult.FaildReason = RxFailedType.AnalyseFailed;
                    }

                }
                else
                {
                    m_ownerDevice.TestResult.FaildReason = RxFailedType.CaptureFailed;
                }
                // DataProcess is back to Done before display and copy run for this round.
                m_ownerDevice.DataProcess = DataHandleProcess.Done;
                m_ownerDevice.DisplayProcess(processTimes);
                m_ownerDevice.ResetDisplayingEvent();

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                //Copy to share memory for Meter
                if (m_ownerDevice.TestResult.Valid)
                {
                    // Progress carries the stored result object itself, and CopyProcess is then
                    // given the round number.
                    worker.ReportProgress(processTimes, m_ownerDevice.TestResult);
                    //Wait for data copying here
                    m_ownerDevice.CopyProcess(processTimes);
                }
                else
                {
                    // Invalid rounds report a fresh result and mark copy and display complete
                    // directly instead of going through CopyProcess.
                    worker.ReportProgress(processTimes, new TestCompleteEventArgs(processTimes, false, true));
                    m_ownerDevice.CopyCapturedDataComplete();
                    m_ownerDevice.DisplayComplete();
                }
            }
            LogProcess.WriteLogging(Logging.LoggingType.Record,
                string.Format(Resource1.StopSlaveContinousCaptureFormatText, m_ownerDevice.TesterIPAddress));
            // Both ways out of the loop, disconnection and a cancellation break, end here with
            // DataProcess reset to Done.
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
        }

        public override int ResetTester(IntPtr hndl)
        {
            return 0;
        }

        public override int SetRxStatus(IntPtr hndl, uint scenario)
        {
            // Only WT160 gets the shared external parameters pushed to the device, and the result
            // of that push is discarded; every other type returns 0 without any call.
            if (m_ownerDevice.DeviceType == TesterType.WT160)
            {
                APIWrapper.WT_set_external_parameters(hndl, ref TesterManager.AnalyzeParam.ExtAnalyzeParameters);
            }
            return 0;
        }

        public override int SetStatus(IntPtr hndl, uint scenario)
        {
            if (m_ownerDevice.DeviceType == TesterType.WT160)
            {
                APIWrapper.WT_set_external_parameters(hndl, ref TesterManager.AnalyzeParam.ExtAnalyzeParameters);
            }
            return 0;
        }

        public override int SetTxStatus(IntPtr hndl, uint scenario)
        {
            return 0;
        }

        public override int StopDataCapture(IntPtr hndl)
        {
            return 0;
        }

        public override void StopWorkingWhileException(IntPtr hndl)
        {
            return;
        }

        public override int StopTx(IntPtr hndl)
        {
            return 0;
        }

        public override int UpLoadPNFiles(IntPtr hndl, uint scenario, byte[] dataBuffer, int length, int frameStart, int frameEnd, SendStatusCallBack callback)
        {
            return 0;
        }

        public override int WriteTxConfig(IntPtr hndl, ref PNGlobalSetting globalSetting, PNItemConfig[] items, int itemCount)
        {
            return 0;
        }

        public override int PerTesting(IntPtr handl, BackgroundWorker worker, PERParameters parameters, PERTestingChangedEventHandler progressCallback)
        {
            return 0;
        }

        public override int StopPerTesting(IntPtr handl, BackgroundWorker worker)
        {
            return 0;
        }

        public override bool DeviceConnected()
        { 
            return false;
        }

        public override int DisConnect(IntPtr hndl)
        {
            // The only teardown here that reaches the device; it returns the close result
            // unchanged.
            return APIWrapper.WT_monitor_con_close(hndl);
        }

        public override int GetTesterStatus(IntPtr hndl, uint scenario)
        {
            return 0;
        }

        /// <summary>
        /// All gettings are getting from the handle for Slave Machine
        /// </summary>
        public override void GetNewParameterFromHandle()
        {
            // A zero handle leaves m_testerStruct as it was; otherwise the structure is re-read
            // from the unmanaged block the handle points at, using the runtime type of the
            // existing value.
            if (m_ownerDevice.m_testerHandl != IntPtr.Zero)
            {
                m_ownerDevice.m_testerStruct = (IQV_HNDL_TYPE)Marshal.PtrToStructure(m_ownerDevice.m_testerHandl, m_ownerDevice.m_testerStruct.GetType());
            }
        }

        public override int GetTesterErrorInfo(IntPtr hndl, ref TesterWholeErrorInfo wholeInfo, int u32BufSize)
        { 
            return 3;
        }

        public override void QueryTesterVersion(IntPtr hndl)
        {
            m_ownerDevice.TesterName = string.Empty;
            m_ownerDevice.TesterVersion="N/A";
            m_ownerDevice.TesterHardwareVersion="N/A";
            m_ownerDevice.RFVersion="N/A";
            m_ownerDevice.TesterSN="N/A";
        }

        public override Specification GetCurrentSpecification()
        {
            // The three support flags are set true on every call before the specification is
            // returned.
            this.m_specification.Suport5G = true;
            this.m_specification.SuportAC = true;
            this.m_specification.SuportBT = true;
            return this.m_specification;
        }
    }
}
