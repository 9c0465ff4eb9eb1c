/*
 * Declares analyzer capture and analysis codes: VSA type, FFT window, IQ swap, trigger source, and
 * numbered analysis groups.
 */
namespace WLAN.Meter.UnManagment
{
    public enum IQV_VSA_TYPE_ENUM
    {
        IQV_VSA_TYPE_0 = 0,
        IQV_VSA_TYPE_1
    }

    public enum IQV_WINDOW_TYPE_ENUM
    {
        IQV_WIN_BLACKMANHARRIS = 0,
        IQV_WIN_HANNING,
        IQV_WIN_RECT,
        IQV_WIN_FLATTOP
    }

    public enum IQV_IQ_SWAP_ENUM
    {
        IQV_IQ_SWAP_DISABLED = 0,
        IQV_IQ_SWAP_ENABLED
    }

    public enum IQV_TRIG_TYPE_ENUM
    {
        /// <summary>
        /// Implicit values run 0 to 5 in declaration order.
        /// </summary>
        IQV_TRIG_TYPE_FREE_RUN = 0,
        IQV_TRIG_TYPE_EXT,
        IQV_TRIG_TYPE_IF,
        IQV_TRIG_TYPE_IF_NO_CAL,
        IQV_TRIG_TYPE_IF2,
        IQV_TRIG_TYPE_IF2_NO_CAL
    }

    public enum IQV_GROUP_ENUM
    {
        IQV_GROUP_0 = 0,
        IQV_GROUP_1 = 1,
        IQV_GROUP_FFT,
        IQV_GROUP_CCDF_ANALYSIS,
        IQV_GROUP_OFDM_POWER_RAMP,
        IQV_GROUP_802_11_B_POWER_RAMP,
        IQV_GROUP_SIDE_LOBE,
        IQV_GROUP_802_11_B_ANALYSIS,
        IQV_GROUP_OFDM_ANALYSIS,
        IQV_GROUP_9,
        IQV_GROUP_WAVE_ANALYSIS,
        IQV_GROUP_CW_ANALYSIS,
        IQV_GROUP_POWER_ANALYSIS,
        IQV_GROUP_13,
        IQV_GROUP_14,
        IQV_GROUP_15,
        IQV_GROUP_16,
        IQV_GROUP_17,
        /// <summary>
        /// The explicit 18 matches what counting would give, since IQV_GROUP_17 is 17;
        /// IQV_GROUP_MISC_CMD is 19 and IQV_LAST_GROUP 20, one past the last group.
        /// </summary>
        WT_GROUP_Bluetooth = 18,
        IQV_GROUP_MISC_CMD,
        IQV_LAST_GROUP
    }

    
}
