using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WLAN.Meter.Common;
using System.Threading;
using WLAN.Meter.UnManagment;
using WLAN.Meter.Logging;
using WLAN.Meter.LocalResource;
using WLAN.Meter.DLLWrapper;


namespace WLAN.Meter.DeviceManager
{
    /// <summary>
    /// Dynamic TesterDevice processor, including different type device define some necessary virtual methods.
    /// then every testerDevice will override these virtual methods with own operation with owner device parameters .
    /// </summary>
    public abstract class DynamicDevice : IDisposable
    {
        /// <summary>
        /// Derived constructors set this. StartTx is the only method in this class that checks it
        /// for null; the others use it directly.
        /// </summary>
        protected TestDevice m_ownerDevice = null;        
        /// <summary>
        /// Starts with every band allowed. GetCurrentSpecification returns this same instance, so a
        /// caller that changes the result changes what later calls see, unless an override resets
        /// it.
        /// </summary>
        protected Specification m_specification = new Specification() { Suport5G = true, SuportAC = true, SuportBT = true };

        /// <summary>
        /// Dispose sets this. The transmit loop below and the capture loops in derived classes poll
        /// it to stop reporting or to end.
        /// </summary>
        protected bool m_disposing = false;
       
       /// <summary>
       /// Gets a new instance.
       /// </summary>
        protected DynamicDevice()
        { }

        #region Abstract Method

        /// <summary>
        /// Datas the capture.
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="arg">The argument.</param>
        /// <returns></returns>
        public abstract int DataCapture(BackgroundWorker worker, IntPtr hndl, uint scenario,
            TestCompleteEventArgs arg);
        /// <summary>
        /// Res the analyze.
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="arg">The argument.</param>
        /// <returns></returns>
        public abstract int ReAnalyze(BackgroundWorker worker, IntPtr hndl, uint scenario,
            TestCompleteEventArgs arg);

        /// <summary>
        /// Stops the data capture.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        public abstract int StopDataCapture(IntPtr hndl);

        /// <summary>
        /// Continous the capture.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="worker">The worker.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs"/> instance containing the event data.</param>
        public abstract void ContinousCapture(IntPtr hndl, uint scenario, BackgroundWorker worker, DoWorkEventArgs e);
        /// <summary>
        /// Determines whether [is tx done] .
        /// </summary>
        /// <param name="worker">The worker.</param>
        /// <param name="vsgResult">The VSG result.</param>
        /// <returns>
        ///   <c>true</c> if [is tx done] [the specified worker]; otherwise, <c>false</c>.
        /// </returns>
        protected abstract bool IsTxDone(BackgroundWorker worker, VSGEventArgs vsgResult);
        /// <summary>
        /// Devices the connected.
        /// </summary>
        /// <returns></returns>
        public abstract bool DeviceConnected();
        /// <summary>
        /// Queries the tester version.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        public abstract void QueryTesterVersion(IntPtr hndl);

        #endregion

        #region Virtual Method
        /// <summary>
        /// Stops the working while exception.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        public virtual void StopWorkingWhileException(IntPtr hndl)
        {

        }

        /// <summary>
        /// Ups the load PN files.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <param name="dataBuffer">The data buffer.</param>
        /// <param name="length">The length.</param>
        /// <param name="frameStart">The frame start.</param>
        /// <param name="frameEnd">The frame end.</param>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public virtual int UpLoadPNFiles(IntPtr hndl, uint scenario, byte[] dataBuffer, int length, int frameStart,
            int frameEnd, SendStatusCallBack callback)
        {
            // The virtual wrappers below pass their arguments straight to the native wrapper and
            // return its code unchanged. The callers in this class family treat zero as success.
            return APIWrapper.UpLoadPNFiles(hndl, scenario, dataBuffer, length, frameStart, frameEnd, callback);
        }

        /// <summary>
        /// Writes the transmit configuration.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="globalSetting">The global setting.</param>
        /// <param name="items">The items.</param>
        /// <param name="itemCount">The item count.</param>
        /// <returns></returns>
        public virtual int WriteTxConfig(IntPtr hndl, ref UnManagment.StructuresDefinition.PNGlobalSetting globalSetting,
            UnManagment.StructuresDefinition.PNItemConfig[] items, int itemCount)
        {
            return APIWrapper.WriteTxConfig(hndl, ref globalSetting, items, itemCount);
        }

        /// <summary>
        /// Actions the tx.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        protected virtual int ActionTx(IntPtr hndl)
        {
            return APIWrapper.AcitonTx(hndl);
        }
        /// <summary>
        /// Stops the tx.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        public virtual int StopTx(IntPtr hndl)
        {
            return APIWrapper.StopTx(hndl);
        }

        /// <summary>
        /// Starts the tx.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="worker">The worker.</param>
        public virtual void StartTx(IntPtr hndl, BackgroundWorker worker)
        {
            // Without an owner nothing happens: Txing is not set and no progress is reported.
            if (m_ownerDevice == null) return;

            // Stop the rx thread first.
            m_ownerDevice.Txing = true;
            // Txing is raised before this wait. The loop polls every 2 ms with no timeout and
            // returns only once Quering is cleared.
            while (true)
            {
                // Wait for rx thread is inactive( paused ).
                if (!m_ownerDevice.ErrorManager.Quering) break;
                Thread.Sleep(2);
            }

            // Status and generator settings are applied once before ActionTx, and then again on
            // every poll below.
            m_ownerDevice.DynamicSetTxStatus();
            m_ownerDevice.DynamicVsgOperation(worker);
            int Result = 0;
            VSGEventArgs VsgArg = new VSGEventArgs(TesterPNOperatorType.ActionTx);
            // Valid stays false unless ActionTx returns 0, and only then is Complete set to true.
            // A failed trigger is still reported once, and then the method ends.
            VsgArg.Valid = false;
           
            // TX manual trigger
            LogProcess.WriteLogging(LoggingType.Record, Resource1.ActionTXText);

            Result = ActionTx(hndl);
            if (Result == 0)
            {
                VsgArg.Valid = true;
                m_ownerDevice.VsgAccuracyStataus = TxAccuracyStataus.TxAccuracy;
                VsgArg.Complete = (m_ownerDevice.VsgAccuracyStataus == TxAccuracyStataus.TxAccuracy);
            }
            else
            {
                m_ownerDevice.VsgAccuracyStataus = TxAccuracyStataus.TxInaccuracy;
            }
            
            // ReportProgress throws InvalidOperationException unless the worker has
            // WorkerReportsProgress set.
            worker.ReportProgress(0, VsgArg);
            if (VsgArg.Valid)
            {
                // Polls until IsTxDone returns true, the object is disposed or the network
                // connection is lost. Each pass takes at least 400 ms, plus up to 400 ms more
                // while a capture is running.
                while (!m_disposing && !IsTxDone(worker, VsgArg)
                    && m_ownerDevice.TesterConnectState == ConnectState.NetConnected)
                {
                    // user cancelled ?
                    if (worker.CancellationPending)
                    {
                        // Cancellation does not end this loop. It only skips polling and checks
                        // again every 200 ms.
                        Thread.Sleep(200);
                        continue;
                    }

                    m_ownerDevice.DynamicSetTxStatus();
                    m_ownerDevice.DynamicVsgOperation(worker);
                    m_ownerDevice.ErrorManager.QueryErrorInfo();
                    Thread.Sleep(400);

                    // 检测当前接收线程的抓包状态，如果处于抓包状态则不做内容处理等待抓包完成
                    for (int i = 0; i < 40; i++)
                    {
                        // At most 40 waits of 10 ms. A capture still running after 400 ms is not
                        // waited for any further.
                        if (m_ownerDevice.DataProcess != DataHandleProcess.Capturing)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                    }
                }
            }
            // Cleared on every return after the owner check, including after a failed trigger.
            m_ownerDevice.Txing = false;
        }

        /// <summary>
        /// Pers the testing.
        /// </summary>
        /// <param name="handl">The HNDL.</param>
        /// <param name="worker">The worker.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="progressCallback">The progress callback.</param>
        /// <returns></returns>
        public virtual int PerTesting(IntPtr handl, BackgroundWorker worker, PERParameters parameters,
            PERTestingChangedEventHandler progressCallback)
        {
            // m_ownerDevice must be set here, because its CurrentScenario is read without a null
            // check.
            UnManagment.StructuresDefinition.stPerInputArgs perArgs =new UnManagment.StructuresDefinition.stPerInputArgs();

            perArgs.AckExternalAtt = parameters.ExternalAtt;
            perArgs.AckPowerLevel = parameters.AckPowerLevel;
            perArgs.BroadcastEnable = parameters.BroadcastEnable;
            perArgs.Channel = parameters.Channel;
            perArgs.DataLength = parameters.DataLength;
            perArgs.DataRate = parameters.DataRate;
            perArgs.ExternalAtt = parameters.ExternalAtt;
            perArgs.FixedLevelTestFlag = parameters.IsFixedTest ? 1 : 0;
            perArgs.FixedPower = parameters.FixedPower;
            // Scaled by 0.001: an Interval of 500 is passed as 0.5.
            perArgs.Interval = parameters.Interval * 0.001;
            perArgs.LevelStep = parameters.PowerStep;
            perArgs.PacketNumber = parameters.PacketNumber;
            perArgs.Payload = parameters.Payload;
            perArgs.PreambleType = parameters.PreambleType;
            // Percent to fraction: a Threshold of 5 is passed as 0.05.
            perArgs.Threshold = parameters.Threshold/100.0;
            perArgs.TriggerLevel = parameters.TriggerLevel;
            perArgs.TriggerTimeout = parameters.TriggerTimeout;
            // The MAC field is exactly 6 bytes. CopyTo throws if MacBytes is longer or null; if it
            // is shorter, the trailing bytes stay zero.
            perArgs.MAC = new byte[6];
            parameters.MacBytes.CopyTo(perArgs.MAC, 0);
            // Orders the sweep from the higher level down. For example, start -80 and end -40
            // become start -40 and stop -80. The swap is written back into parameters, and equal
            // values are left as they are.
            if (parameters.PowerStart < parameters.PowerEnd)
            {
                double tmp = parameters.PowerStart;
                parameters.PowerStart = parameters.PowerEnd;
                parameters.PowerEnd = tmp;
            }
            perArgs.StartLevel = parameters.PowerStart;
            perArgs.StopLevel = parameters.PowerEnd;

            return
                 APIWrapper.WT_Start_Per_Testing(handl, m_ownerDevice.CurrentScenario, ref perArgs, progressCallback);
        }

        /// <summary>
        /// Stops the per testing.
        /// </summary>
        /// <param name="handl">The HNDL.</param>
        /// <param name="worker">The worker.</param>
        /// <returns></returns>
        public virtual int StopPerTesting(IntPtr handl, BackgroundWorker worker)
        {
            return APIWrapper.WT_Stop_Per_Testing(handl);
        }
        
        /// <summary>
        /// Resets the tester.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        public virtual int ResetTester(IntPtr hndl)
        {
            return APIWrapper.WT_set_default(hndl);
        }
       
        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <returns></returns>
        public virtual int SetStatus(IntPtr hndl, uint scenario)
        {
            // External analysis parameters are pushed before the status. Their return code is
            // ignored, and only the status call's result is returned. SetTxStatus does not push
            // them.
            APIWrapper.WT_set_external_parameters(hndl, ref TesterManager.AnalyzeParam.ExtAnalyzeParameters);
            return APIWrapper.WT_set_status(hndl, scenario);
        }
      
        /// <summary>
        /// Sets the RX status.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <returns></returns>
        public virtual int SetRxStatus(IntPtr hndl, uint scenario)
        {
            APIWrapper.WT_set_external_parameters(hndl, ref TesterManager.AnalyzeParam.ExtAnalyzeParameters);
            return APIWrapper.WT_set_Rx_status(hndl, scenario);
        }
       
        /// <summary>
        /// Sets the transmit status.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <returns></returns>
        public virtual int SetTxStatus(IntPtr hndl, uint scenario)
        {
            return APIWrapper.WT_set_Tx_status(hndl, scenario);
        }
      
        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <returns></returns>
        public virtual int GetStatus(IntPtr hndl, uint scenario)
        {
            return APIWrapper.WT_get_status(hndl, scenario);
        }
        /// <summary>
        /// Gets the state of the tester.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="scenario">The scenario.</param>
        /// <returns></returns>
        public virtual int GetTesterStatus(IntPtr hndl, uint scenario)
        {
            return APIWrapper.WT_get_tester_status(hndl, scenario);
        }


        /// <summary>
        /// Sets the WT208 net info.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="ipAddrs">The ip addrs.</param>
        /// <returns></returns>
        public virtual bool SetWt208NetConfig(IntPtr hndl, ref UnManagment.StructuresDefinition.WT_208_NET_TYPE ipAddrs)
        {
            // The base device reports network configuration as unsupported and never calls the
            // tester.
            return false;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public virtual void Dispose()
        {
            // Only raises the flag. The connection is closed by DisConnect, not here.
            m_disposing = true;
        }
        /// <summary>
        /// Gets the new param from handle.
        /// </summary>
        public virtual void GetNewParameterFromHandle()
        { 
        }
        /// <summary>
        /// Disconnects the specified HNDL.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <returns></returns>
        public virtual int DisConnect(IntPtr hndl)
        {
            return APIWrapper.WT_con_close(hndl);
        }

        /// <summary>
        /// Gets the default specification.
        /// </summary>
        /// <returns></returns>
        public virtual Specification GetDefaultSpecification()
        {
            // Returns a new instance on each call, so changing the result does not affect
            // m_specification.
            return new Specification() { Suport5G = true, SuportAC = true, SuportBT = true };
        }
        /// <summary>
        /// Gets the current specification.
        /// </summary>
        /// <returns></returns>
        public virtual Specification GetCurrentSpecification()
        {
            return m_specification;
        }
        #endregion

        /// <summary>
        /// Gets the type of the tester.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        public virtual void GetTesterType(IntPtr hndl)
        {
            // DeviceType changes only when the query returns 0; otherwise the previous type is
            // kept. The cast has no range check, so an unknown code becomes an unnamed enum value.
            int testerType = 1;
            if (APIWrapper.WT_get_tester_type(hndl, ref testerType) == 0)
            {
                 
                    m_ownerDevice.DeviceType = (TesterType)testerType;
            }
        }

        /// <summary>
        /// Gets the tester error info.
        /// </summary>
        /// <param name="hndl">The HNDL.</param>
        /// <param name="wholeInfo">The whole info.</param>
        /// <param name="u32BufSize">Size of the u32 buf.</param>
        /// <returns></returns>
        public virtual int GetTesterErrorInfo(IntPtr hndl,
            ref UnManagment.StructuresDefinition.TesterWholeErrorInfo wholeInfo,
            Int32 u32BufSize)
        {
            return
                APIWrapper.WT_get_device_error_info(hndl, ref wholeInfo, u32BufSize);
        }
    }

}
