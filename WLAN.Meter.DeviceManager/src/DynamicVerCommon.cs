/*
 * Runs the tester's receive and transmit operations for its owning TestDevice by calling the
 * native APIWrapper functions and publishing the outcome through a BackgroundWorker. Single,
 * auto-range and continuous captures follow the same steps: set the owner's DataProcess to
 * Capturing, call WT_data_capture, mark it Captured, optionally read the Rx scenario status, check
 * WT_result_data_valid, then fetch the analysed result with GUI_get_result into a
 * TestCompleteEventArgs. The result is then displayed and reported. IsTxDone is polled by the
 * inherited StartTx loop and reports changes in transmit accuracy. Other members read the server
 * version, read licence flags into the shared m_specification, and set WT208 network settings.
 */
using System;
using System.ComponentModel;
using WLAN.Meter.Common;
using WLAN.Meter.DLLWrapper;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.DeviceManager
{
    /// <summary>
    /// Dynamic Device for 3.0.1.0 and latter.
    /// </summary>
    public class DynamicVerCommon : DynamicDevice
    {
        /// <summary>
        /// Holds timestamps for the begin and end of each capture, analyse, display and copy phase
        /// in ContinousCapture; nothing in this class reads them back.
        /// </summary>
        protected TimeCounter m_timeCounter = new TimeCounter();
        /// <summary>
        /// Last failure text from a capture path. It is reset to "OK" before each result check and
        /// is used only in the warning log line.
        /// </summary>
        private string m_errorTips = string.Empty;
        /// <summary>
        /// Every member except DeviceConnected uses the owner without a null check, so a non-null
        /// owner is required.
        /// </summary>
        internal DynamicVerCommon(TestDevice owner)
        {
            m_ownerDevice = owner;

        }


        /// <summary>
        /// Auto-range variant of DataCapture. It skips trigger handling, the NeedRestartVSA reset
        /// and the AutoRangeRequired copy. It passes 1 instead of 0 as the last WT_data_capture
        /// argument, and picks the last GUI_get_result argument from arg.LastAutoRange.
        /// </summary>
        private int DataCaptureForAutoRange(BackgroundWorker worker, IntPtr hndl, uint scenario,
            TestCompleteEventArgs arg)
        {
            int result = 0;
            // The Capturing state lets the StartTx loop in the base class wait, up to 40 polls of
            // 10 ms, for this capture to finish.
            m_ownerDevice.DataProcess = DataHandleProcess.Capturing;
            result = APIWrapper.WT_data_capture(hndl, scenario, 1);

            m_ownerDevice.DataProcess = DataHandleProcess.Captured;

            m_errorTips = "OK";
            if (string.CompareOrdinal(m_ownerDevice.TesterVersion, "3.0.1.0") >= 0)
            {
                m_ownerDevice.GetRxScenarioStatus(scenario);
            }
            if (result == 0)
            {
                // Analysis is attempted only when the capture call returned 0 and the data check
                // is nonzero. Each other branch records its own FaildReason and leaves arg.Valid
                // unset.
                if (APIWrapper.WT_result_data_valid(hndl, scenario) != 0)
                {
                    // user cancelled before analyse.
                    if (worker.CancellationPending)
                    {
                        // A cancel that arrives between capture and analysis skips GUI_get_result.
                        // The method still returns the capture code, 0, with the reason set to
                        // AnalyseFailed.
                        m_errorTips = "Capture failed, User canceled!";
                        arg.FaildReason = RxFailedType.AnalyseFailed;
                    }
                    else
                    {
                        m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                        UnManagment.StructuresDefinition.RxOutData outData = new UnManagment.StructuresDefinition.RxOutData();
                        // copy arg code and it's buffer.
                        m_ownerDevice.CopyProcess(0);
                        // The last argument is 0 when arg.LastAutoRange is set and 1 otherwise.
                        // The non-auto-range paths always pass 0.
                        result = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, arg.LastAutoRange ? 0 : 1);
                        if (result == 0)
                        {
                            arg.Valid = true;
                            arg.Result = outData;
                            arg.ResultType = TestDevice.RxOutType;
                        }
                        else
                        {
                            m_errorTips = "Analyse failed, Error Code is " + result.ToString();
                            arg.FaildReason = RxFailedType.AnalyseFailed;
                        }
                    }
                }
                else
                {
                    m_errorTips = "Captured data not valid";
                    arg.FaildReason = RxFailedType.InvalidCapturedData;

                }
            }
            else
            {
                m_errorTips = "Capture failed, Error Code is " + result.ToString();
                arg.FaildReason = RxFailedType.CaptureFailed;
            }
            // Done is set on every path before reporting, so pollers of DataProcess never stay in
            // Capturing or Analying.
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            if (!arg.Valid)
                LogProcess.WriteLogging(LoggingType.Warning,
                                        m_ownerDevice.TesterIPAddress + " data Capture Invalid: " + m_errorTips);
            // Results are displayed and reported only when the device is not disposing and the
            // worker is not cancelling. Otherwise the caller gets only the return code.
            if (!m_disposing)
            {
                if (!worker.CancellationPending)
                {
                    m_ownerDevice.DisplayProcess(arg.CurrentTimes);
                    m_ownerDevice.ResetDisplayingEvent();
                    worker.ReportProgress(arg.CurrentTimes, arg);
                }
            }
            // Returns the failing API code, or 0. A 0 return can still mean failure: invalid data
            // or a cancel leaves arg.Valid false.
            return result;

        }
        /// <summary>
        /// Datas the capture.
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="arg">The argument.</param>
        /// <returns></returns>
        public override int DataCapture(BackgroundWorker worker, IntPtr hndl, uint scenario,
            TestCompleteEventArgs arg)
        {
            // Auto-range requests go down the separate path and return its code unchanged.
            if (arg.IsAutoRange)
            {
                return DataCaptureForAutoRange(worker, hndl, scenario, arg);
            }
            // Cleared at the start so that only ContinousCapture sets it, when an auto-range
            // restart is needed.
            m_ownerDevice.NeedRestartVSA = false;
            LogProcess.WriteLogging(LoggingType.Record, string.Format(Resource1.StartCaptureFormatText, m_ownerDevice.TesterIPAddress));
            int result = 0;
            m_ownerDevice.DataProcess = DataHandleProcess.Capturing;

            // With a trigger configured, the Triggering flag is reported before the blocking
            // capture call, so the progress handler can run the trigger while WT_data_capture
            // waits. The flag is cleared right after the call returns.
            if (m_ownerDevice.TiggerInfo.NeedTrigger)
            {
                // do trigger called in display
                arg.Triggering = true;
                worker.ReportProgress(arg.CurrentTimes, arg);
            }
            result = APIWrapper.WT_data_capture(hndl, scenario, 0);
            arg.Triggering = false;
            m_ownerDevice.DataProcess = DataHandleProcess.Captured;

            // Same version gate as the auto-range path. The scenario status is read after every
            // capture, successful or not.
            if (string.CompareOrdinal(m_ownerDevice.TesterVersion,"3.0.1.0") >= 0 )
            {
                m_ownerDevice.GetRxScenarioStatus(scenario);
            }

            m_errorTips = "OK";
            if (result == 0)
            {
                if (APIWrapper.WT_result_data_valid(hndl, scenario) != 0)
                {
                    // user cancelled before analyse.
                    if (worker.CancellationPending)
                    {
                        m_errorTips = "Capture failed, User canceled!";
                        arg.FaildReason = RxFailedType.AnalyseFailed;
                    }
                    else
                    {
                        m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                        UnManagment.StructuresDefinition.RxOutData outData = new UnManagment.StructuresDefinition.RxOutData();
                        m_ownerDevice.CopyProcess(0);
                        // CopyProcess(0) runs before analysis here, while ContinousCapture copies
                        // only after a valid result has been reported.
                        result = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, 0);

                        if (result == 0)
                        {
                            arg.Valid = true;
                            arg.Result = outData;
                            arg.ResultType = TestDevice.RxOutType;
                        }
                        else
                        {
                            m_errorTips = "Analyse failed, Error Code is " + result.ToString();
                            arg.FaildReason = RxFailedType.AnalyseFailed;
                        }
                    }
                }
                else
                {
                    m_errorTips = "Captured data not valid";
                    arg.FaildReason = RxFailedType.InvalidCapturedData;

                }
            }
            else
            {
                m_errorTips = "Capture failed, Error Code is " + result.ToString();
                arg.FaildReason = RxFailedType.CaptureFailed;
            }
            // From here down, the steps match DataCaptureForAutoRange, except that the owner's
            // AutoRangeRequired is copied into arg before display.
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            if (!arg.Valid)
                LogProcess.WriteLogging(LoggingType.Warning,
                                        m_ownerDevice.TesterIPAddress + " data Capture Invalid: " + m_errorTips);
            if (!m_disposing)
            {
                if (!worker.CancellationPending)
                {
                    // The progress handler reads this flag to decide whether an auto-range pass
                    // should follow this capture.
                    arg.AutoRangeRequired = m_ownerDevice.AutoRangeRequired;

                    m_ownerDevice.DisplayProcess(arg.CurrentTimes);
                    m_ownerDevice.ResetDisplayingEvent();
                    worker.ReportProgress(arg.CurrentTimes, arg);
                }
            }
            return result;

        }
        /// <summary>
        /// Stops the data capture.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        public override int StopDataCapture(IntPtr hndl)
        {
            // Thin pass-through; it returns the native call's code unchanged.
            return APIWrapper.WT_stop_data_capture(hndl);
        }
        /// <summary>
        /// Stops the working while exception.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        public override void StopWorkingWhileException(IntPtr hndl)
        {
            // The native call's return code is ignored.
            APIWrapper.WT_Stop_Working(hndl);
        }

        /// <summary>
        /// Res the analyze.
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="arg">The argument.</param>
        /// <returns></returns>
        public override int ReAnalyze(BackgroundWorker worker, IntPtr hndl, uint scenario,
            TestCompleteEventArgs arg)
        {
            // Always reports success without calling the tester and leaves arg untouched.
            return 0;
        }

        /// <summary>
        /// Devices the connected.
        /// </summary>
        /// <returns></returns>
        public override bool DeviceConnected()
        {
            // The only member here that allows a null owner; it then returns false instead of
            // throwing.
            return m_ownerDevice != null && m_ownerDevice.TesterConnectState == ConnectState.NetConnected;
        }
        /// <summary>
        /// Continous the capture.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        public override void ContinousCapture(IntPtr hndl, uint scenario, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Loops until IsContinousCapturing turns false, a cancel or disconnect occurs, a
            // capture step fails, or auto-range is required. Cancels and disconnects set e.Cancel;
            // capture failures report the failed TestResult and leave e.Cancel unset.
            LogProcess.WriteLogging(LoggingType.Record, string.Format(Resource1.StartContinousCaptureFormatText, m_ownerDevice.TesterIPAddress));
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            m_ownerDevice.NeedRestartVSA = false;
            int currentCaptureCount = 0;
            int subResult = 0;
            // Each exit clears the owner's AutoRangeRequired, except the auto-range break, which
            // keeps it and sets NeedRestartVSA.
            while (m_ownerDevice.IsContinousCapturing)
            {
                #region User Canceled or Err

                // Cancellation is checked before and after DynamicSetRxStatus, because that call
                // may take time and a cancel should not start another capture.
                if (worker.CancellationPending)
                {
                    m_ownerDevice.AutoRangeRequired = false;
                    e.Cancel = true;
                    break;
                }

                // test time increase.
                currentCaptureCount++;
                // device disconnected
                if (!DeviceConnected())
                {
                    m_ownerDevice.AutoRangeRequired = false;
                    e.Cancel = true;
                    break;
                }
                // The receive status is reapplied before every capture. DeviceConnected was
                // checked just before, so the call only runs while the tester is net-connected.
                m_ownerDevice.DynamicSetRxStatus();

                // user cancelled
                if (worker.CancellationPending)
                {
                    m_ownerDevice.AutoRangeRequired = false;
                    e.Cancel = true;
                    break;
                }
                #endregion

                // reset to no analyse and capture data.
                m_ownerDevice.DataProcess = DataHandleProcess.Capturing;
                m_timeCounter.BeginCapture = DateTime.Now;
                #region Add code to use manual trigger to run Rx
                // On the first pass, or while the trigger is not marked Processed, the Triggering
                // flag is reported once. Later passes arm the trigger timer instead. StopTimer
                // runs after every capture, even when no trigger is configured.
                if (m_ownerDevice.TiggerInfo.NeedTrigger)
                {
                    // TestResult may still be null on the first pass, so a placeholder is created
                    // to carry the Triggering flag.
                    if (currentCaptureCount == 1 || !m_ownerDevice.TiggerInfo.Processed)
                    {
                        if (m_ownerDevice.TestResult == null)
                        {
                            m_ownerDevice.TestResult = new TestCompleteEventArgs(currentCaptureCount, false, true);
                        }
                        m_ownerDevice.TestResult.Triggering = true;
                        worker.ReportProgress(currentCaptureCount, m_ownerDevice.TestResult);
                        m_ownerDevice.TiggerInfo.Processed = true;
                    }
                    else
                    {
                        // do triggering job
                        m_ownerDevice.TiggerInfo.StartTimer(worker, m_ownerDevice.TestResult);
                    }
                }
                #endregion
                subResult = APIWrapper.WT_data_capture(hndl, scenario, 0);
                m_ownerDevice.TiggerInfo.StopTimer();
                m_timeCounter.CompleteCapture = DateTime.Now;
                m_ownerDevice.DataProcess = DataHandleProcess.Captured;
                if (string.CompareOrdinal(m_ownerDevice.TesterVersion, "3.0.1.0") >= 0)
                {
                    m_ownerDevice.GetRxScenarioStatus(scenario);
                }
                m_errorTips = "OK";
                // A fresh TestResult is built after each capture, so a result reported earlier is
                // never changed by a later pass. Example: pass 3 reports an args object with
                // CurrentTimes 3, and pass 4 builds a new one.
                m_ownerDevice.TestResult = new TestCompleteEventArgs(currentCaptureCount, false, true);
                if (subResult == 0)
                {
                    // A cancel seen after a successful capture exits before the data check, so no
                    // partial result is analysed.
                    if (worker.CancellationPending)
                    {
                        m_ownerDevice.AutoRangeRequired = false;
                        e.Cancel = true;
                        break;

                    }
                    // Each failure branch below reports the failed TestResult before breaking, so
                    // the UI sees why continuous capture stopped.
                    if (APIWrapper.WT_result_data_valid(hndl, scenario) != 0)
                    {
                        m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                        m_timeCounter.BeginAnalyse = DateTime.Now;
                        UnManagment.StructuresDefinition.RxOutData outData = new UnManagment.StructuresDefinition.RxOutData();
                        subResult = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, 0);
                        m_timeCounter.CompleteAnalyse = DateTime.Now;
                        if (subResult == 0)
                        {
                            m_ownerDevice.TestResult.Valid = true;
                            m_ownerDevice.TestResult.Result = outData;
                            m_ownerDevice.TestResult.ResultType = TestDevice.RxOutType;
                        }
                        else
                        {
                            m_ownerDevice.AutoRangeRequired = false;
                            m_errorTips = "Analyse failed, Error Code is " + subResult.ToString();
                            m_ownerDevice.TestResult.FaildReason = RxFailedType.AnalyseFailed;
                            worker.ReportProgress(currentCaptureCount, m_ownerDevice.TestResult);

                            break;

                        }
                    }
                    else
                    {
                        m_ownerDevice.AutoRangeRequired = false;
                        m_errorTips = "Captured data not valid";
                        m_ownerDevice.TestResult.FaildReason = RxFailedType.InvalidCapturedData;
                        worker.ReportProgress(currentCaptureCount, m_ownerDevice.TestResult);
                        break;

                    }
                }
                else
                {
                    m_ownerDevice.AutoRangeRequired = false;
                    m_errorTips = "Capture failed, Error Code is " + subResult.ToString();
                    m_ownerDevice.TestResult.FaildReason = RxFailedType.CaptureFailed;
                    worker.ReportProgress(currentCaptureCount, m_ownerDevice.TestResult);
                    break;
                }

                // Display runs before the cancel check and before reporting, so the last valid
                // frame is shown even if the user cancels now.
                if (m_ownerDevice.TestResult.Valid)
                {
                    m_ownerDevice.DataProcess = DataHandleProcess.Done;

                    if (!m_disposing)
                    {
                        m_timeCounter.BeginDisplay = DateTime.Now;


                        m_ownerDevice.DisplayProcess(currentCaptureCount);

                        m_timeCounter.CompleteDisplay = DateTime.Now;
                        m_ownerDevice.ResetDisplayingEvent();
                    }



                }
                else
                {
                    LogProcess.WriteLogging(LoggingType.Warning,
                             string.Format("{0} No.{1} data capture Invalid: {2}",
                         m_ownerDevice.TesterIPAddress,
                         currentCaptureCount, m_errorTips));

                }


                // user cancelled or disposing
                if (worker.CancellationPending || m_disposing)
                {
                    // Cancelling here drops a result that has been displayed but not yet reported
                    // or copied.
                    m_ownerDevice.AutoRangeRequired = false;
                    e.Cancel = true;

                    break;
                }



                // Order matters here: report first, then stop for auto-range before CopyProcess,
                // so a frame needing re-ranging is never copied.
                if(m_ownerDevice.TestResult.Valid)
                {
                    m_ownerDevice.TestResult.AutoRangeRequired = m_ownerDevice.AutoRangeRequired;
                    worker.ReportProgress(currentCaptureCount, m_ownerDevice.TestResult);
                    // Breaking with NeedRestartVSA true leaves e.Cancel false. The loop ends
                    // normally and the caller must restart the analyser.
                    if (m_ownerDevice.TestResult.AutoRangeRequired)
                    {
                        m_ownerDevice.NeedRestartVSA = true;
                        break;
                    }
                    m_timeCounter.BeginCopy = DateTime.Now;
                    m_ownerDevice.CopyProcess(currentCaptureCount);
                    m_timeCounter.CompleteCopy = DateTime.Now;
                }

            }

            // Forces Done even after a break in the middle of Analying, so the base StartTx loop
            // is not kept waiting.
            m_ownerDevice.DataProcess = DataHandleProcess.Done;
            LogProcess.WriteLogging(LoggingType.Record, string.Format(Resource1.StopContinousCaptureFormatText, m_ownerDevice.TesterIPAddress));
        }

        /// <summary>
        /// Determines whether [is tx done] .
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="vsgResult">The VSG result.</param>
        /// <returns>
        ///   <c>true</c> if [is tx done] [the specified worker]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsTxDone(BackgroundWorker worker, VSGEventArgs vsgResult)
        {
            int result;
            int status = 0;
            // Uses the owner's stored handle rather than a handle argument. The status starts at
            // 0, so it reads as done unless the call writes a nonzero value.
            result = APIWrapper.WT_get_tx_state(m_ownerDevice.m_testerHandl, ref status);
            // accuracy error.
            if (result == (int)WT_ERR_ENUM.WT_ERR_FreqError ||
                result == (int)WT_ERR_ENUM.WT_ERR_TxInaccuracy)
            {
                // A report is sent only when accuracy changes. A frequency or inaccuracy error
                // flips Complete from true to false once, and a 0 result flips it back. Repeated
                // polls with the same outcome report nothing.
                if (vsgResult.Complete)
                {

                    m_ownerDevice.VsgAccuracyStataus = TxAccuracyStataus.TxInaccuracy;

                    vsgResult.Complete = false;
                    worker.ReportProgress(0, vsgResult);
                }
            }
            else if (result == 0)
            {
                if (!vsgResult.Complete)
                {
                    m_ownerDevice.VsgAccuracyStataus = TxAccuracyStataus.TxAccuracy;
                    vsgResult.Complete = true;
                    worker.ReportProgress(0, vsgResult);
                }
            }


            // Completion depends only on status; the result code affects only the accuracy
            // reporting above. A nonzero status returns false and keeps StartTx polling.
            if (status != 0)
            {
                return false;
            }

            LogProcess.WriteLogging(LoggingType.Record, "TX Done");
            return true;
        }

        /// <summary>
        /// Sets the WT208 net info.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="ipAddrs">The ip addrs.</param>
        /// <returns></returns>
        public override bool SetWt208NetConfig(IntPtr hndl, ref UnManagment.StructuresDefinition.WT_208_NET_TYPE ipAddrs)
        {
            TesterType deviceType = m_ownerDevice.DeviceType;
            // Short-circuit: on any other tester type the native call is never made and the method
            // returns false.
            return (deviceType == TesterType.WT208 && APIWrapper.WT_208_set_net_info(hndl, ref ipAddrs) == 0);

        }
        /// <summary>
        /// Queries the tester version.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        public override void QueryTesterVersion(IntPtr hndl)
        {
            // 4 * 85 = 340 bytes. The furthest field read below ends at 266 + 40 = 306, inside the
            // buffer.
            const int BufferLength = 4 * 85;

            byte[] infobuf = new byte[BufferLength];

            // The reply is a fixed layout. Each field is taken at a fixed offset and length,
            // decoded as GB2312 and stripped of NUL padding.
            int result = APIWrapper.WT_get_server_version(hndl, infobuf, BufferLength);

            if (result == 0)
            {
                // record the tester name, sn and version.
                m_ownerDevice.TesterName = System.Text.Encoding.GetEncoding("GB2312").GetString(infobuf, 128, 40).Replace("\0", "");
                m_ownerDevice.TesterVersion = System.Text.Encoding.GetEncoding("GB2312").GetString(infobuf, 186, 40).Replace("\0", "");
                m_ownerDevice.TesterHardwareVersion = System.Text.Encoding.GetEncoding("GB2312").GetString(infobuf, 226, 40).Replace("\0", "");
                m_ownerDevice.RFVersion = System.Text.Encoding.GetEncoding("GB2312").GetString(infobuf, 266, 40).Replace("\0", "");
                // The serial number is read from offsets 48 to 127, just before the name field at
                // 128.
                m_ownerDevice.TesterSN = System.Text.Encoding.GetEncoding("GB2312").GetString(infobuf, 48, 80).Replace("\0", "");
            }
            else
            {
                m_ownerDevice.TesterName = string.Empty;
                m_ownerDevice.TesterVersion = "N/A";
                m_ownerDevice.TesterHardwareVersion = "N/A";
                m_ownerDevice.RFVersion = "N/A";
                m_ownerDevice.TesterSN = "N/A";
            }
        }

        /// <summary>
        /// Rebuilds the shared m_specification on each call rather than returning a new object, so
        /// callers holding the earlier reference see the update.
        /// </summary>
        public override Specification GetCurrentSpecification()
        {
            // Resetting to true first stops a licence loss from an earlier call from sticking.
            // While disconnected, the method returns all three flags as true without querying.
            m_specification.Suport5G = true;
            m_specification.SuportAC = true;
            m_specification.SuportBT = true;
            if (m_ownerDevice.TesterConnectState != ConnectState.DisConnected)
            {
                UnManagment.StructuresDefinition.DeviceSpec deviceSpec = new UnManagment.StructuresDefinition.DeviceSpec();
                int ret = APIWrapper.WT_get_device_specification(m_ownerDevice.m_testerHandl, ref deviceSpec);
                if (ret == 0)
                {
                    // 5G without a licence turns off both 5G and AC, and the AC licence is checked
                    // only when 5G is licensed. Example: lic_5g 1, lic_ac 0, lic_bluetooth 1 gives
                    // 5G true, AC false, BT true.
                    if (deviceSpec.lic_5g != 1)
                    {
                        m_specification.Suport5G = false;

                        m_specification.SuportAC = false;
                    }
                    else if (deviceSpec.lic_ac != 1)
                    {
                        m_specification.SuportAC = false;
                    }
                    if (deviceSpec.lic_bluetooth != 1)
                    {
                        m_specification.SuportBT = false;
                    }
                }
                else
                {
                    // A failed specification query while connected turns off all three
                    // capabilities, unlike the disconnected case, which leaves them all true.
                    m_specification.Suport5G = false;

                    m_specification.SuportAC = false;
                    m_specification.SuportBT = false;
                }
            }
            return m_specification;
        }

    }

}
