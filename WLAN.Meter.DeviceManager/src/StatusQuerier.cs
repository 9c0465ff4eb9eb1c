/*
 * Watches a connected tester in the background. A 100 ms timer starts a BackgroundWorker when it
 * is idle, and every tenth run of that worker checks the link. The check tries ConnectionValid up
 * to three times, 100 ms apart. If all three fail, or a Normal-mode device returns local
 * information different from what StartQueryTimer stored, it sets StopByAccident and disconnects
 * the tester. Otherwise, if the device is not transmitting, it asks the error manager to query
 * tester errors. StopByAccident is cleared by StartQueryTimer and set only by these forced
 * disconnects.
 */
using System;
using System.Timers;
using System.ComponentModel;

using WLAN.Meter.Logging;

using System.Threading;

using WLAN.Meter.DLLWrapper;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;
using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DeviceManager
{
    internal sealed class StatusQuerier
    {
        private TestDevice m_device;
        internal StatusQuerier(TestDevice device)
        {
            m_device = device;          
            this.InitQueryTimer();
            this.InitBackWorker();
        }

        /// <summary>
        /// Milliseconds between ticks; together with the ten-run counter, the link check runs
        /// roughly once a second at most.
        /// </summary>
        private double m_queryInterval=100;

        private System.Timers.Timer m_queryTimer;
        /// <summary>
        /// Counts worker runs, not timer ticks: ticks that find the worker busy are dropped and do
        /// not advance it.
        /// </summary>
        private int m_timerIndex;

        private BackgroundWorker m_backWorker;


        private string m_localInfo = string.Empty;

        private void InitQueryTimer()
        {
            m_queryTimer = new System.Timers.Timer();
            m_queryTimer.Interval = m_queryInterval;
            m_queryTimer.Elapsed += new ElapsedEventHandler(m_queryTimer_Elapsed);
        }

        private void InitBackWorker()
        {
            m_backWorker = new BackgroundWorker();
            m_backWorker.WorkerSupportsCancellation = true;
            m_backWorker.DoWork += new DoWorkEventHandler(m_backWorker_DoWork);
            m_backWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_backWorker_RunWorkerCompleted);
        }

        private void m_backWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
         

        }

        private readonly Int32 m_retryCount = 3;

        private void m_backWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Worker threads take the device's culture, so text formatted or looked up here uses
            // the same culture as the device.
            if (m_device.ThreadCultureInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = m_device.ThreadCultureInfo;
                Thread.CurrentThread.CurrentUICulture = m_device.ThreadCultureInfo;
            }
 
            bool done = false;
            try
            {
                m_timerIndex += 1;

                if (m_timerIndex >= 10)
                {
                    //in case of the net analyzer is still in 
                    // 1.Not in slave mode
                    // 2.Lauch the slave VSA. But the FPGA has no response!
                    //There is no way to check the TCP connection states,so, switching off the software!
                    
                    string localInfo =string.Empty;
                    //If capture data timeout occurred, check the connect on more time.
                    int index = 0;
                    // Stops early on cancellation or on the first valid answer, so index equals
                    // m_retryCount only after three straight failures; e.g. success on the second
                    // try leaves index at 1.
                    for (; index < m_retryCount; index++)
                    {
                        if (((BackgroundWorker)sender).CancellationPending || m_device.ConnectionValid(ref localInfo))
                            break;
                        Thread.Sleep(100);
                    }
                    if (index == m_retryCount)
                    {
                        LogProcess.WriteLogging(Logging.LoggingType.Error, Resource1.ConnectionTickFailedText);
                        StopByAccident = true;
                        m_device.DisconnectTester();
                    }
                    else if (((BackgroundWorker)sender).CancellationPending)
                    {
                        // A cancelled check may not have filled localInfo, so it is not compared.
                    }
                    //When the state Change, disconnect the tester
                    //First Check: mode is not slave
                    else if ( m_device.RunMode == RunMode.Normal &&  localInfo != m_localInfo)
                    {
                        // Reached only in Normal mode when the freshly read local information
                        // differs from the copy saved at start; Demo and Slave devices skip this
                        // comparison.
                        LogProcess.WriteLogging(Logging.LoggingType.Error, string.Format(Resource1.ForceDisconnectFormatText, m_device.TesterIPAddress, localInfo));
                        StopByAccident = true;
                        m_device.DisconnectTester();
                    }
                    else if (!m_device.Txing)
                    {
                        // Error polling is skipped while transmitting and after either forced
                        // disconnect above.
                        m_device.ErrorManager.QueryErrorInfo();
                    }
                   
                    // Reset after every completed check, including failed and cancelled ones; if
                    // the check throws, the reset is skipped and the next run, with the counter at
                    // 11, checks again at once.
                    m_timerIndex = 0;
                }
                done = true;
            }
            catch (Exception exx)
            {
                LogProcess.WriteErrorLogging(Logging.LoggingType.Exception, exx);
            }
            // True unless the check threw; the completed handler does not read it.
            e.Result = done;
        }

        private void m_queryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A tick that lands while a run is busy is dropped, so runs never overlap; the empty
            // catch absorbs the InvalidOperationException raised if another tick started the
            // worker between this check and the call.
            if (!m_backWorker.IsBusy)
            {
                try
                {
                    m_backWorker.RunWorkerAsync();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The timer starts before m_localInfo is stored, but the first comparison waits ten runs;
        /// each start also clears StopByAccident.
        /// </summary>
        internal void StartQueryTimer(string localInfo)
        {
            if (m_device !=null)
            {
                m_queryTimer.Start();
                this.StopByAccident = false;
                m_localInfo = localInfo;
            }
        }

        internal void StopQueryTimer()
        {
            // CancelAsync only raises CancellationPending, so a run already in progress finishes
            // its current step, including a disconnect it has already begun.
            m_queryTimer.Stop();
            //Stop the query Background Worker
            m_backWorker.CancelAsync();
        }

        internal bool StopByAccident { get; private set; }
    }
}
