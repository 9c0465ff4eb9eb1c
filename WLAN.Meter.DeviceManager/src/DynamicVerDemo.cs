/*
 * Stands in for a real tester inside a TestDevice. It binds the owner to TesterManager's virtual
 * handle and struct, turns wave files into captures, and answers most tester commands with fixed
 * values. The capture paths load a wave file through the owner, run the native GUI_get_result
 * analysis, and hand a TestCompleteEventArgs back through BackgroundWorker.ReportProgress. Along
 * the way they move the owner's DataProcess through Capturing, Captured, Analying and Done.
 * PerTesting makes up packet and ack counts with a random generator, StartTx keeps refreshing the
 * owner's Tx status until disposal or cancel, and Dispose writes the owner's tester struct back to
 * TesterManager.
 */
using System;
using WLAN.Meter.DLLWrapper;
using System.Threading;
using System.ComponentModel;
using WLAN.Meter.UnManagment;
using WLAN.Meter.Common;
using WLAN.Meter.Logging;
namespace WLAN.Meter.DeviceManager
{
    public sealed class DynamicVerDemo : DynamicDevice
    {
        /// <summary>
        /// The owner must not be null. Its handle and struct fields are overwritten with the shared
        /// virtual ones, and then QueryTesterVersion fills its version fields with placeholders.
        /// </summary>
        internal DynamicVerDemo(TestDevice owner)
        {
            this.m_ownerDevice = owner;
            this.m_ownerDevice.m_testerHandl = TesterManager.VirtualTesterHandl;
            this.m_ownerDevice.m_testerStruct = TesterManager.VirtualTesterStruct;
            this.QueryTesterVersion(this.m_ownerDevice.m_testerHandl);
        }

        /// <summary>
        /// Returns 0, so StartTx treats the Tx action as having succeeded.
        /// </summary>
        protected override int ActionTx(IntPtr hndl)
        {       
            return 0;
        }

		/// <summary>
		/// Runs one capture from the owner's CurrentWaveFile and analyses it in the same call. On
		/// success, arg carries Valid, Result and ResultType; on failure it carries FaildReason.
		/// Tips always receives the wave file name. The return value is the analysis status, or 0
		/// when a cancel skipped the analysis.
		/// </summary>
		public override int DataCapture (BackgroundWorker worker, IntPtr hndl, uint scenario, TestCompleteEventArgs arg)
		{
            int result = 0;
            LogProcess.WriteLogging(LoggingType.Record, LocalResource.Resource1.StartDemoCaptureText);
            // DataProcess steps through Capturing and Captured around the load, and through
            // Analying and Done around the analysis, so the owner always reflects the current
            // stage.
            this.m_ownerDevice.DataProcess = DataHandleProcess.Capturing;
            this.m_ownerDevice.LoadWaveFileAsCapture(scenario, this.m_ownerDevice.CurrentWaveFile);
            this.m_ownerDevice.DataProcess = DataHandleProcess.Captured;
            if (result == 0)
            {
                // A cancel that arrives during the load is reported as an analysis failure, and
                // analysis is skipped.
                if (worker.CancellationPending)
                {
                    arg.FaildReason = RxFailedType.AnalyseFailed;
                }
                else
                {
                    this.m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                    StructuresDefinition.RxOutData outData = new StructuresDefinition.RxOutData();
                    // CopyProcess(0) comes before the native analysis. GUI_get_result writes into
                    // outData, whose size is passed as TestDevice.SizeOfRxOut, and a nonzero
                    // status counts as an analysis failure.
                    this.m_ownerDevice.CopyProcess(0);
                    result = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, 0);
                    if (result == 0)
                    {
                        arg.Valid = true;
                        arg.Result = outData;
                        arg.ResultType = TestDevice.RxOutType;
                    }
                    else
                    {
                        arg.FaildReason = RxFailedType.AnalyseFailed;
                    }
                }
            }
            else
            {
                arg.FaildReason = RxFailedType.CaptureFailed;
            }
            this.m_ownerDevice.DataProcess = DataHandleProcess.Done;
            // Only a successful analysis sets Valid here, so the cancel path and the
            // analysis-error path both fall through to this error log.
            if (!arg.Valid)
            {
                LogProcess.WriteLogging(LoggingType.Error, this.m_ownerDevice.TesterIPAddress + " Demo data Capture Invalid");
            }
            // Display and reporting come after DataProcess reaches Done. DisplayProcess and
            // ResetDisplayingEvent run on the owner, and then ReportProgress hands arg to the
            // worker's ProgressChanged handler under arg.CurrentTimes.
            arg.Tips = this.m_ownerDevice.CurrentWaveFile;
            this.m_ownerDevice.DisplayProcess(arg.CurrentTimes);
            this.m_ownerDevice.ResetDisplayingEvent();
            worker.ReportProgress(arg.CurrentTimes, arg);
			return result;
		}

        /// <summary>
        /// Repeats capture and analysis while the owner's IsContinousCapturing stays true,
        /// numbering rounds from 1 and storing each round in the owner's TestResult. It leaves the
        /// loop on a cancel (setting e.Cancel), on an empty WaveFileList, or on the first analysis
        /// failure, which is still reported before the break.
        /// </summary>
        public override void ContinousCapture(IntPtr hndl, uint scenario, BackgroundWorker worker, DoWorkEventArgs e)
        {
           
            LogProcess.WriteLogging(LoggingType.Record, LocalResource.Resource1.StartDemoContinousCaptureText);
            int times = 0;
            int result = 0;
            string currentFile = string.Empty;
            // DataProcess is Done before the first round and again after the loop, whichever break
            // ends it.
            this.m_ownerDevice.DataProcess = DataHandleProcess.Done;
            while (this.m_ownerDevice.IsContinousCapturing)
            {
                // Cancellation is checked at three points per round: before the round, after the
                // wave file is loaded, and just before reporting. A cancel seen at any of these
                // points ends the loop without reporting that round.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                times++;

                this.m_ownerDevice.DynamicSetRxStatus();
                // Each round gets a new TestCompleteEventArgs built from the round number, so it
                // does not reuse the object filled by the previous round.
                this.m_ownerDevice.TestResult = new TestCompleteEventArgs(times, false, true);
                // With several files, the file is picked by times modulo the count, and the first
                // round uses index 1 because times is already 1. With three files the order is 1,
                // 2, 0, 1, and so on. A single file uses the owner's CurrentWaveFile rather than
                // the list entry.
                if (this.m_ownerDevice.WaveFileList.Count > 1)
                {
                    currentFile = this.m_ownerDevice.WaveFileList[times % (this.m_ownerDevice.WaveFileList.Count)].Text;
                }
                else if (this.m_ownerDevice.WaveFileList.Count == 1)
                {
                    currentFile = this.m_ownerDevice.CurrentWaveFile;
                }
                else
                {
                    break;
                }

                this.m_ownerDevice.DataProcess = DataHandleProcess.Capturing;
                this.m_ownerDevice.LoadWaveFileAsCapture(scenario, currentFile);
                this.m_ownerDevice.DataProcess = DataHandleProcess.Captured;
                this.m_ownerDevice.TestResult.Tips = currentFile;
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }

                this.m_ownerDevice.DataProcess = DataHandleProcess.Analying;
                StructuresDefinition.RxOutData outData = new StructuresDefinition.RxOutData();
                this.m_ownerDevice.CopyProcess(0);
                result = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, 0);
                if (result == 0)
                {
                    this.m_ownerDevice.TestResult.Valid = true;
                    this.m_ownerDevice.TestResult.Result = outData;
                    this.m_ownerDevice.TestResult.ResultType = TestDevice.RxOutType;

                }
                else
                {                  
                    this.m_ownerDevice.TestResult.FaildReason = RxFailedType.AnalyseFailed;
                    // A failed analysis is reported with its FaildReason and ends the loop.
                    // DisplayProcess and the per-round Done state are skipped, and the line after
                    // the loop sets Done instead.
                    worker.ReportProgress(times, this.m_ownerDevice.TestResult);
                   break;
                }
                this.m_ownerDevice.DataProcess = DataHandleProcess.Done;
                this.m_ownerDevice.DisplayProcess(times);
                this.m_ownerDevice.ResetDisplayingEvent();
                if (!this.m_ownerDevice.TestResult.Valid)
                {
                    LogProcess.WriteLogging(LoggingType.Error, string.Format("No.{0} data capture Invalid", times));
                }
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                // Reporting comes before CopyProcess(times), and the next round calls
                // CopyProcess(0) again before its own analysis.
                worker.ReportProgress(times, this.m_ownerDevice.TestResult);
                this.m_ownerDevice.CopyProcess(times);

            }

            this.m_ownerDevice.DataProcess = DataHandleProcess.Done;
            LogProcess.WriteLogging(LoggingType.Record, LocalResource.Resource1.StopDemoContinousCaptureText);
           
        }

        /// <summary>
        /// Analyses again whatever the native side holds for this scenario, without loading a wave
        /// file. It fills arg the same way DataCapture does, but leaves Tips unchanged and never
        /// checks for cancellation.
        /// </summary>
        public override int ReAnalyze(BackgroundWorker worker, IntPtr hndl, uint scenario, TestCompleteEventArgs arg)
        {
            int result = 0;
            this.m_ownerDevice.DataProcess = DataHandleProcess.Analying;
            StructuresDefinition.RxOutData outData = new StructuresDefinition.RxOutData();
            this.m_ownerDevice.CopyProcess(0);
            result = APIWrapper.GUI_get_result(hndl, scenario, ref outData, TestDevice.SizeOfRxOut, 0);
            if (result == 0)
            {
                arg.Valid = true;
                arg.Result = outData;
                arg.ResultType = TestDevice.RxOutType;
            }
            else
            {
                arg.FaildReason = RxFailedType.AnalyseFailed;
            }
            this.m_ownerDevice.DataProcess = DataHandleProcess.Done;
            if (!arg.Valid)
            {
                LogProcess.WriteLogging(LoggingType.Error, this.m_ownerDevice.TesterIPAddress + " Demo data Capture Invalid");
            }
            this.m_ownerDevice.DisplayProcess(arg.CurrentTimes);
            this.m_ownerDevice.ResetDisplayingEvent();
            worker.ReportProgress(arg.CurrentTimes, arg);
            return result;
        }
			
		/// <summary>
		/// StopDataCapture, StopTx, WriteTxConfig, DisConnect, ResetTester, GetStatus and
		/// GetTesterStatus in this class all return 0 without using their arguments.
		/// </summary>
		public override int StopDataCapture (IntPtr hndl)
		{
			return 0;
		}

        public override int StopTx(IntPtr hndl)
        {
           return 0;
        }

        /// <summary>
        /// Ignores the data and only reports upload progress. With a callback it makes 100 calls at
        /// least 1 ms apart, passing 100 first and 1 through 100 second. With a null callback it
        /// returns at once.
        /// </summary>
        public override int UpLoadPNFiles(IntPtr hndl, uint scenario, byte[] dataBuffer, int length, int frameStart, int frameEnd, SendStatusCallBack callback)
        {
            if (callback != null)
            {
                for (int i = 0; i < 100; i++)
                {
                    System.Threading.Thread.Sleep(1);
                    callback.Invoke(100, i+1);
                }
            }

            return 0;
        }

        public override int WriteTxConfig(IntPtr hndl, ref StructuresDefinition.PNGlobalSetting globalSetting, StructuresDefinition.PNItemConfig[] items, int itemCount)
        {
            return 0;
        }
       
        /// <summary>
        /// Simulates a packet error rate test without sending anything: a packet counts as acked
        /// when Random.Next(10) returns 4 to 9, six values out of ten. Each packet takes at least
        /// 100 ms and passes the current PerTestingArgs to progressCallback. CancellationPending is
        /// checked before every packet and every power level, and the method returns 0 either way.
        /// </summary>
        public override int PerTesting(IntPtr handl, BackgroundWorker worker, PERParameters parameters, PERTestingChangedEventHandler progressCallback)
        {
            double tmpDouble;
            // Orders the bounds so PowerStart is not below PowerEnd, because the sweep steps down
            // from PowerStart.
            if (parameters.PowerStart < parameters.PowerEnd)
            {
                tmpDouble = parameters.PowerStart;
                parameters.PowerStart = parameters.PowerEnd;
                parameters.PowerEnd = tmpDouble;
            }

            StructuresDefinition.PerTestingArgs tArgs = new StructuresDefinition.PerTestingArgs();
            tArgs.TotalPackets = (uint)parameters.PacketNumber;
            
            // A fixed test sends PacketNumber packets at FixedPower and ignores the sweep bounds.
            if (parameters.IsFixedTest)
            {
                tArgs.PowerLevel = parameters.FixedPower;
                if (progressCallback != null)
                {
                    progressCallback.Invoke(tArgs);
                }

                for (int i = 0; i < parameters.PacketNumber && !worker.CancellationPending; i++)
                {
                    tArgs.PacketsSent++;

                    if (new Random().Next(10) > 3)
                    {
                        tArgs.AcksReceived++;
                    }
                    if (progressCallback != null)
                    {
                        progressCallback.Invoke(tArgs);
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            else
            {
                // Gives the number of sweep levels plus one spare index for the clamped end level.
                // With start -10, end -20 and step 3, (int)(10/3)+2 = 5, producing -10, -13, -16,
                // -19, then -22 clamped to -20. With step 5 the result is 4, and index 3 yields
                // -25, which clamps to -20, matches the last level and stops the sweep.
                int indexThreshold = (int)((parameters.PowerStart - parameters.PowerEnd) / parameters.PowerStep) + 2;
                double lastPower = 0;
                bool finalTime = false;
                for (int index = 0; index < indexThreshold && !worker.CancellationPending; index++)
                {
                    // This check runs before the counters are cleared, so it judges the level just
                    // finished. When that level's ack ratio fell below 1 - Threshold/100, the
                    // level was still fully reported, but the sweep stops before the next one. The
                    // check is skipped while PacketsSent is 0.
                    if (tArgs.PacketsSent != 0 && tArgs.AcksReceived * 1.0 / tArgs.PacketsSent < 1 - parameters.Threshold / 100)
                    {
                        break;
                    }
                    tArgs.AcksReceived = 0;
                    tArgs.PacketsSent = 0;
                    tArgs.PowerLevel = parameters.PowerStart - index * parameters.PowerStep;
                    tArgs.TotalPackets = (uint)parameters.PacketNumber;
                    // A level below PowerEnd is clamped to PowerEnd only once. finalTime records
                    // that the clamp has been used, so any later level below the end stops the
                    // sweep.
                    if (tArgs.PowerLevel < parameters.PowerEnd)
                    {
                        if (finalTime)
                        {
                            break;
                        }
                        tArgs.PowerLevel = parameters.PowerEnd;
                        if (tArgs.PowerLevel == lastPower)
                        {
                            break;
                        }
                        finalTime = true;
                    }

                    lastPower = tArgs.PowerLevel;

                    if (progressCallback != null)
                    {
                        progressCallback.Invoke(tArgs);
                    }

                    for (int i = 0; i < parameters.PacketNumber && !worker.CancellationPending; i++)
                    {
                        tArgs.PacketsSent++;

                        if (new Random().Next(10) > 3)
                        {
                            tArgs.AcksReceived++;
                        }
                        if (progressCallback != null)
                        {
                            progressCallback.Invoke(tArgs);
                        }
                        System.Threading.Thread.Sleep(100);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Only requests cancellation and returns without waiting. PerTesting sees the request at
        /// its next packet or level check, after the current 100 ms sleep.
        /// </summary>
        public override int StopPerTesting(IntPtr handl, BackgroundWorker worker)
        {
            worker.CancelAsync();
            return 0;
        }

        public override int DisConnect(IntPtr hndl)
        {
            return 0;
        }

        /// <summary>
        /// Returns true unconditionally, with no check of any link.
        /// </summary>
        public override bool DeviceConnected()
        {
            return true;
        }

        /// <summary>
        /// Returns false. StartTx in this class does not call it and ends its loop on m_disposing
        /// or cancellation instead.
        /// </summary>
        protected override bool IsTxDone(BackgroundWorker worker, VSGEventArgs vsgResult )
        {
            return false;
        }

        /// <summary>
        /// Runs the owner's VSG step, treats ActionTx's 0 as success, and reports a VSGEventArgs
        /// whose Complete says whether the owner's VsgAccuracyStataus is TxAccuracy. It then polls
        /// every 200 ms, refreshing Tx status, repeating the VSG step and querying errors, until
        /// m_disposing is set or the worker is cancelled. A null owner returns before anything is
        /// reported.
        /// </summary>
        public override void StartTx(IntPtr hndl, BackgroundWorker worker)
        {
            if (this.m_ownerDevice == null)
            {
                return;
            }
            int result = 0;
            this.m_ownerDevice.DynamicVsgOperation(worker);
            VSGEventArgs vsgResult = new VSGEventArgs(TesterPNOperatorType.ActionTx);
            vsgResult.Valid = false;
            LogProcess.WriteLogging(LoggingType.Record, LocalResource.Resource1.ActionTXText);
            result = ActionTx(hndl);
            if (result == 0)
            {
                vsgResult.Valid = true;
                vsgResult.Complete = this.m_ownerDevice.VsgAccuracyStataus == TxAccuracyStataus.TxAccuracy;
            }
            worker.ReportProgress(0, vsgResult);

            if (vsgResult.Valid)
            {
                while (!this.m_disposing)
                {
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                    this.m_ownerDevice.DynamicSetTxStatus();
                    this.m_ownerDevice.DynamicVsgOperation(worker);
                    this.m_ownerDevice.ErrorManager.QueryErrorInfo();
                    System.Threading.Thread.Sleep(200);
                }
            }
           
        }

        /// <summary>
        /// The three status setters call the base implementation, discard its return value and
        /// report 0.
        /// </summary>
        public override int SetRxStatus(IntPtr hndl, uint scenario)
        {
            base.SetRxStatus(hndl, scenario);
            return 0;
        }

        public override int SetTxStatus(IntPtr hndl, uint scenario)
        {
            base.SetTxStatus(hndl, scenario);
            return 0;
        }

        public override int SetStatus(IntPtr hndl, uint scenario)
        {
            base.SetStatus(hndl, scenario);
            return 0;
        }

        public override int ResetTester(IntPtr hndl)
        {
            return 0;
        }

		public override int GetStatus (IntPtr hndl, uint scenario)
		{
			return 0;
		}

        public override int GetTesterStatus(IntPtr hndl, uint scenario)
        {
            return 0;
        }

        /// <summary>
        /// Gives the owner placeholder identity values: an empty TesterName, and N/A for each
        /// version field and for the serial number.
        /// </summary>
        public override void QueryTesterVersion(IntPtr hndl)
        {
            this.m_ownerDevice.TesterName = string.Empty;
            this.m_ownerDevice.TesterVersion = "N/A";
            this.m_ownerDevice.TesterHardwareVersion = "N/A";
            this.m_ownerDevice.RFVersion = "N/A";
            this.m_ownerDevice.TesterSN="N/A";
        }

        /// <summary>
        /// Returns the fixed status 3 and leaves wholeInfo unfilled.
        /// </summary>
        public override int GetTesterErrorInfo(IntPtr hndl, ref StructuresDefinition.TesterWholeErrorInfo wholeInfo, int u32BufSize)
        {
            return 3;
        }

        /// <summary>
        /// Base disposal runs first. Then the owner's tester struct is stored back into
        /// TesterManager.VirtualTesterStruct, the reverse of the constructor's assignment, and the
        /// owner's capture is stopped.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            TesterManager.VirtualTesterStruct = this.m_ownerDevice.m_testerStruct;
            if (this.m_ownerDevice != null)
            {
                this.m_ownerDevice.StopCapture();
            }
        }
    }
}
