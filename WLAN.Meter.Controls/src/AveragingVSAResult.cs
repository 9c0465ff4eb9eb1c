/*
 * Keeps a rolling window of the most recent VSA measurement results and returns their average on
 * each call to AveragingProcess. Each result goes into a fixed array of up to MaxAveragingTimes
 * slots, and the write position wraps after AveragingTimes entries; averages are taken over the
 * first AveragedTimes slots. The window restarts when the averaging count or enable flag changes,
 * when the demodulation frame type changes, or when the VSA parameters report a run or channel
 * change while running. All of these paths reset the same index and first-pass flag. The first
 * AveragingProcess call subscribes to those parameter changes.
 */
using System;
using System.ComponentModel;
using WLAN.Meter.UnManagment;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using System.Windows.Markup;
using System.Xml.Serialization;
using System.Threading;

namespace WLAN.Meter.Controls
{
    public class AveragingVSAResult : INotifyPropertyChanged
    {
        /// <summary>
        /// Capacity of the result array and the upper bound that AveragingTimes accepts.
        /// </summary>
        public const int MaxAveragingTimes = 1000;
        private bool m_inited = false;
        private bool m_avgEnable = false;
        /// <summary>
        /// Number of results written in the current pass; the next result goes to slot
        /// m_currentIndex, and the value returns to 0 once it reaches m_avgTimes.
        /// </summary>
        private int m_currentIndex = 0;
        /// <summary>
        /// False until the window has been filled once; while false, m_avgedTimes follows
        /// m_currentIndex, so only slots already written in this pass are averaged.
        /// </summary>
        private bool m_oneLoopDone = false;
        private PropertyChangedEventHandler m_propertyChanged;
        private WT_DEMOD_ENUM m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
        private int m_avgTimes = 1;
        /// <summary>
        /// Number of leading slots included in each average; it stops changing once the first pass
        /// completes, so later calls average a full window.
        /// </summary>
        private int m_avgedTimes = 1;
        private readonly AveragebleInfo[] m_resultArray = new AveragebleInfo[MaxAveragingTimes];
        
        public bool AveragingEnable
        {
            get
            {
                return m_avgEnable;
            }
            set
            {
                // Changing the flag restarts the window but raises no PropertyChanged
                // notification; setting the same value does nothing.
                if (m_avgEnable!=value)
	            {
                    m_currentIndex = 0;
                    m_oneLoopDone = false;
                    m_avgEnable = value;
		        }
            }
        }

        public int AveragingTimes
        {
            get { return m_avgTimes; }
            set
            {
                // A value equal to the current count, or above MaxAveragingTimes, is ignored
                // without an error and without a notification.
                if (value != m_avgTimes && value <= MaxAveragingTimes)
                {
                    m_currentIndex = 0;
                    m_oneLoopDone = false;
                    m_avgTimes = value;
                    // The AvgDisable value turns averaging off and shrinks the averaged count to
                    // one slot; any other accepted count turns it on.
                    if (value == (int)AvgTimes.AvgDisable)
                    {
                        m_avgEnable = false;
                        m_avgedTimes = 1;
                    }
                    else
                    {
                        m_avgEnable = true;
                    }

                    // The notification is raised only after the window has been reset and the new
                    // count stored.
                    if (m_propertyChanged != null)
                        m_propertyChanged(this, new PropertyChangedEventArgs("AveragingTimes"));
                }             
            }
        }

        public int AveragedTimes
        {
            get { return m_avgedTimes; }
        }

        internal void InitAverageingEvent()
        {
            SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.PropertyChanged +=new PropertyChangedEventHandler(VsaParametersPropertyChanged);
        }

        /// <summary>
        /// Restarts the window when a run starts or the channel changes during a run, so results
        /// from a different setting are not mixed into the average; changes while not running are
        /// ignored.
        /// </summary>
        void VsaParametersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsRunning" || e.PropertyName == "Channel")
  	        {     
 		        if (SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.IsRunning)
	            {
                    m_currentIndex = 0;
                    m_oneLoopDone = false;               
                }
	        }
        }

        public AveragebleInfo AveragingProcess(AveragebleInfo latestValue, WT_DEMOD_ENUM frameType)
        {
            // The subscription happens lazily on the first call and only once, guarded by
            // m_inited.
            if (!m_inited)
            {
                InitAverageingEvent();
                m_inited = true;
            }
            // A different frame type restarts the window, so on this call only the new result is
            // averaged.
            if (m_frameType != frameType)
            {
                m_currentIndex = 0;
                m_oneLoopDone = false; 
                m_frameType = frameType;
            }
           
            // Example with m_avgTimes = 3: calls one to three fill slots 0 to 2 with m_avgedTimes
            // 1, 2 and 3. The third call sets m_oneLoopDone and wraps the index. The fourth call
            // overwrites slot 0, the oldest entry, and still averages three slots.
            m_currentIndex++;
            m_resultArray[m_currentIndex - 1] = latestValue;

            if (m_oneLoopDone)
            {
                if (m_currentIndex >= m_avgTimes)
                {
                    m_currentIndex = 0;
                }
            }
            else
            {
                m_avgedTimes = m_currentIndex;
                if (m_currentIndex >= m_avgTimes)
                {
                    m_oneLoopDone = true;
                    m_currentIndex = 0;     
                }
            }

            AveragebleInfo average = new AveragebleInfo();
            int validCount = 0;
            int pilotValidCount = 0;
                                    
            #region EVM
            
            // EVM is averaged only when the newest result has valid EVM, and then only over stored
            // entries whose own EVM is valid, so validCount can be smaller than m_avgedTimes;
            // otherwise the returned EVM keeps its default values.
            if (latestValue.EVM.EvmValid)
            {
                for (int i = 0; i < m_avgedTimes; i++)
                {
                    if (m_resultArray[i].EVM.EvmValid)
                    {
                        validCount++;
                        average.EVM.EvmValid = true;

                        average.EVM.EVM_All_Peak_percent += m_resultArray[i].EVM.EVM_All_Peak_percent;
                        average.EVM.EVM_All_RMS_percent += m_resultArray[i].EVM.EVM_All_RMS_percent;
                        average.EVM.EVM_Data_Peak_percent += m_resultArray[i].EVM.EVM_Data_Peak_percent;
                        average.EVM.EVM_Data_RMS_percent += m_resultArray[i].EVM.EVM_Data_RMS_percent;
                        // Pilot figures need both the newest and the stored entry to have valid
                        // pilots, and they are divided by their own counter, pilotValidCount.
                        if (latestValue.EVM.PilotsValid && m_resultArray[i].EVM.PilotsValid)
                        {
                            average.EVM.PilotsValid = true;  
                            
                            average.EVM.EVM_Pilots_Peak_percent += m_resultArray[i].EVM.EVM_Pilots_Peak_percent;
                            average.EVM.EVM_Pilots_RMS_percent += m_resultArray[i].EVM.EVM_Pilots_RMS_percent;
                         
                            pilotValidCount++;
                        }
                        
                        // Gain imbalance is stored in dB. It is converted to a linear ratio
                        // 10^(dB/20) before summing and turned back into dB after division: 0 dB
                        // and 6.02 dB give ratios 1 and 2, a mean of 1.5, and a result of about
                        // 3.52 dB.
                        average.EVM.Gain_Imbalance += Math.Pow(10, (m_resultArray[i].EVM.Gain_Imbalance / 20));
                        average.EVM.Quad_Error += m_resultArray[i].EVM.Quad_Error;
                    }
                    
                }
                if (average.EVM.EvmValid)
                {
                    average.EVM.EVM_All_Peak_percent /= validCount;
                    average.EVM.EVM_All_RMS_percent /= validCount;
                    average.EVM.EVM_Data_Peak_percent /= validCount;
                    average.EVM.EVM_Data_RMS_percent /= validCount;
                  
                    if (average.EVM.PilotsValid)
                    {
                        average.EVM.EVM_Pilots_Peak_percent /= pilotValidCount;
                        average.EVM.EVM_Pilots_RMS_percent /= pilotValidCount;

                        // Percent becomes dB as 20·log10(percent/100), so 10 percent gives -20 dB;
                        // an average of zero yields 0 instead of negative infinity.
                        average.EVM.EVM_Pilots_Peak_dB = average.EVM.EVM_Pilots_Peak_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_Pilots_Peak_percent / 100)) : 0; ;
                        average.EVM.EVM_Pilots_RMS_dB = average.EVM.EVM_Pilots_RMS_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_Pilots_RMS_percent / 100)) : 0; ;
                    }
                    
                    average.EVM.Gain_Imbalance = 20 * Math.Log10(average.EVM.Gain_Imbalance / validCount);
                    average.EVM.Quad_Error /= validCount;

                    average.EVM.EVM_All_Peak_dB = average.EVM.EVM_All_Peak_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_All_Peak_percent / 100)) : 0;
                    average.EVM.EVM_All_RMS_dB = average.EVM.EVM_All_RMS_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_All_RMS_percent / 100)) : 0;
                    average.EVM.EVM_Data_Peak_dB = average.EVM.EVM_Data_Peak_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_Data_Peak_percent / 100)) : 0; ;
                    average.EVM.EVM_Data_RMS_dB = average.EVM.EVM_Data_RMS_percent > 0 ? (20 * Math.Log10(average.EVM.EVM_Data_RMS_percent / 100)) : 0;
                }
            }

            #endregion

            #region PowerInfo
            validCount = 0;
            // Frame power is averaged in milliwatts over entries with valid frame power and only
            // then converted to dBm. For example, 1 mW and 3 mW average to 2 mW, about 3.01 dBm,
            // rather than averaging the dBm values.
            if (latestValue.Power.FramePowerValid)
            {
                for (int i = 0; i < m_avgedTimes; i++)
                {
                    if (m_resultArray[i].Power.FramePowerValid)
                    {
                        validCount++;
                        average.Power.FramePowerValid = true;
                        average.Power.Power_Frame_Peak_mw += m_resultArray[i].Power.Power_Frame_Peak_mw;
                        average.Power.Power_Frame_RMS_mw += m_resultArray[i].Power.Power_Frame_RMS_mw;
                    }
                   
                }
                if (average.Power.FramePowerValid)
                {
                    average.Power.Power_Frame_Peak_mw /= validCount;
                    average.Power.Power_Frame_RMS_mw /= validCount;

                    average.Power.Power_Frame_Peak_dBm = average.Power.Power_Frame_Peak_mw > 0 ? 10 * Math.Log10(average.Power.Power_Frame_Peak_mw) : 0; ;
                    average.Power.Power_Frame_RMS_dBm = average.Power.Power_Frame_RMS_mw > 0 ? 10 * Math.Log10(average.Power.Power_Frame_RMS_mw) : 0;
                }
            }
            #endregion

            #region FrequencyError

            validCount = 0;
            // Frequency errors are plain arithmetic means over the entries whose own frequency
            // result is valid, gated on the newest result being valid.
            if (latestValue.FreqError.FeqValid)
            {
                for (int i = 0; i < m_avgedTimes; i++)
                {
                    if (m_resultArray[i].FreqError.FeqValid)
                    {
                        validCount++;
                        average.FreqError.FeqValid = true;
                        average.FreqError.CarrierFrqOffsetPpm += m_resultArray[i].FreqError.CarrierFrqOffsetPpm;
                        average.FreqError.CarrierFrqOffsetHz += m_resultArray[i].FreqError.CarrierFrqOffsetHz;
                        average.FreqError.DACFrqOffset += m_resultArray[i].FreqError.DACFrqOffset;
                    }
                   
                }
                if (average.FreqError.FeqValid)
                {
                    average.FreqError.CarrierFrqOffsetPpm /= validCount;
                    average.FreqError.CarrierFrqOffsetHz /= validCount;
                    average.FreqError.DACFrqOffset /= validCount;
                }
            }
           
            #endregion

            #region PowerInfo
            // Total power is averaged over every slot in the window with no validity check.
            // m_avgedTimes is at least 1 here because the index is incremented before it is
            // copied, so the division is by a nonzero count.
            for (int i = 0; i < m_avgedTimes; i++)
            {
                average.Power.Power_All_Peak_mw += m_resultArray[i].Power.Power_All_Peak_mw;
                average.Power.Power_All_RMS_mw += m_resultArray[i].Power.Power_All_RMS_mw;
            }
            average.Power.Power_All_Peak_mw /= m_avgedTimes;
            average.Power.Power_All_RMS_mw /= m_avgedTimes;

            average.Power.Power_All_Peak_dBm = average.Power.Power_All_Peak_mw > 0 ? 10 * Math.Log10(average.Power.Power_All_Peak_mw) : 0; ;
            average.Power.Power_All_RMS_dBm = average.Power.Power_All_RMS_mw > 0 ? 10 * Math.Log10(average.Power.Power_All_RMS_mw) : 0;

            #endregion

            return average;
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler comparand;
                PropertyChangedEventHandler handler = this.m_propertyChanged;
                // The combined delegate is stored only if the field still holds the delegate read
                // before combining. If another thread changed it in between, CompareExchange
                // returns the newer delegate and the loop retries with it.
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_propertyChanged, newHandler, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler comparand;
                PropertyChangedEventHandler handler = this.m_propertyChanged;
                // Same retry loop as add, using Delegate.Remove; removing a handler that is not
                // subscribed leaves the list unchanged.
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.m_propertyChanged, newHandler, comparand);
                }
                while (handler != comparand);
            }
        }

        #endregion
    }
}
