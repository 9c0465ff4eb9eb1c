/*
 * Declares option codes for measurement setup and results: signal rates, input paths, value types,
 * averaging, sources, symbol timing, OFDM modes, packet analysis and pass or fail.
 */
namespace WLAN.Meter.UnManagment
{
    internal enum IQV_SIGNAL_ENUM
    {
        SIG_UNUSED = 0,
        SIG_64_QAM_OFDM = 1,
        SIG_16_QAM_OFDM = 2,
        SIG_QPSK_OFDM = 3,
        SIG_BPSK_OFDM = 4,
        SIG_802_11_B_1MBS = 5,
        SIG_802_11_B_2MBS = 6,
        SIG_802_11_B_5_5MBS = 7,
        SIG_802_11_B_11MBS = 8,
        /// <summary>
        /// Equals the number of members before it, which run 0 through 8.
        /// </summary>
        SIG_LAST = 9
    }

    public enum IQV_INPUT_MOD_ENUM
    {
        IQV_INPUT_MOD_DIGITAL = 0,
        IQV_INPUT_MOD_ANALOG,
        /// <summary>
        /// Explicitly restarts at 0, so IQV_INPUT_MOD_DAC_RF shares 0 with DIGITAL,
        /// IQV_INPUT_MOD_DAC_BB shares 1 with ANALOG, and UNDEFINED becomes 2; the paired names
        /// cannot be told apart by value.
        /// </summary>
        IQV_INPUT_MOD_DAC_RF = 0,
        IQV_INPUT_MOD_DAC_BB,
        IQV_INPUT_MOD_UNDEFINED
    }

    public enum IQV_MISC_ENUM
    {
        IQV_MISC_INT = 0,
        IQV_MISC_REAL,
        IQV_MISC_COMPLEX,
        IQV_MISC_TXT,
        IQV_MISC_COMPLEX_ARRAY,
        IQV_MISC_UNUSED
    }

    public enum IQV_VIDEO_AV_METHOD_ENUM
    {
        IQV_AV_PEAK_HOLD = 0,
        IQV_AV_MEAN
    }

    public enum IQV_RF_ENABLE_ENUM
    {
        IQV_RF_DISABLED = 0,
        IQV_RF_ENABLED
    }

    public enum IQV_SOURCE_ENUM
    {
        IQV_SOURCE_WAVE = 0,
        IQV_SOURCE_SIGNAL_GENERATOR,
        IQV_SOURCE_UNDEFINED
    }

    public enum IQV_INPUT_ADC_ENUM
    {
        IQV_INPUT_ADC_RF = 0,
        IQV_INPUT_ADC_BB,
        IQV_INPUT_ADC_UNDEFINED
    }

    public enum IQV_MODULATION_CONTROL_ENUM
    {
        IQV_WAVE_DL_MOD_DISABLE = 0,
        IQV_WAVE_DL_MOD_ENABLE = 1
    }

    public enum IQV_SYM_TIM_ENUM
    {
        /// <summary>
        /// Counting starts at 1, so ON is 2 and 0 names no member.
        /// </summary>
        IQV_SYM_TIM_OFF = 1,
        IQV_SYM_TIM_ON
    }

    public enum IQV_OFDM_EVM_METHODS
    {
        IQV_OFDM_EVM_MULTIPATH = 0,
        IQV_OFDM_EVM_STANDARD = 1
    }

    public enum IQV_OFDM_MODE_ENUM
    {
        IQV_OFDM_80211_AG = 0,
        IQV_OFDM_80211_AG_TURBO,
        IQV_OFDM_ASTM_DSRC,
        IQV_OFDM_QUARTER_RATE
    }

    
    /// <summary>
    /// Backed by uint; each member is a single bit, 0x01 and 0x02.
    /// </summary>
    public enum IQV_PACKET_ANALYSIS_MODE : uint
    {
        IQV_PACKET_ANALYSIS_80211_AG = 0x01,
        IQV_PACKET_ANALYSIS_80211_B = 0x02
    }
    public enum IQV_PF_ENUM
    {
        IQV_PF_FAIL = 0,
        IQV_PF_PASS,
        IQV_PF_UNDEFINED
    }

}
