namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Results of one packet that AveragingVSAResult averages. Each block carries its own valid
    /// flag; a new instance holds zeros and no valid flag.
    /// </summary>
    public struct AveragebleInfo
    {
        public EvmInfo EVM;
        public PowerInfo Power;
        public FreqErrorInfo FreqError;

        /// <summary>
        /// EVM in percent and dB, with the IQ imbalance
        /// </summary>
        public struct EvmInfo
        {
            public bool EvmValid;
            public bool PilotsValid;
            public double EVM_All_Peak_percent;
            public double EVM_All_Peak_dB;
            public double EVM_All_RMS_percent;
            public double EVM_All_RMS_dB;
            public double EVM_Data_Peak_percent;
            public double EVM_Data_Peak_dB;
            public double EVM_Data_RMS_percent;
            public double EVM_Data_RMS_dB;
            public double EVM_Pilots_Peak_percent;
            public double EVM_Pilots_Peak_dB;
            public double EVM_Pilots_RMS_percent;
            public double EVM_Pilots_RMS_dB;
            /// <summary>
            /// gain imbalance in dB
            /// </summary>
            public double Gain_Imbalance;
            public double Quad_Error;
        }

        /// <summary>
        /// power of the frame and of the whole capture, in mW and dBm
        /// </summary>
        public struct PowerInfo
        {
            public bool FramePowerValid;
            public double Power_Frame_Peak_mw;
            public double Power_Frame_Peak_dBm;
            public double Power_Frame_RMS_mw;
            public double Power_Frame_RMS_dBm;
            public double Power_All_Peak_mw;
            public double Power_All_Peak_dBm;
            public double Power_All_RMS_mw;
            public double Power_All_RMS_dBm;
        }

        /// <summary>
        /// carrier and sample clock frequency error
        /// </summary>
        public struct FreqErrorInfo
        {
            public bool FeqValid;
            public double CarrierFrqOffsetPpm;
            public double CarrierFrqOffsetHz;
            /// <summary>
            /// sample clock error in ppm
            /// </summary>
            public double DACFrqOffset;
        }
    }
}
