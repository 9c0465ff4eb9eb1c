/*
 * Enumerates MIMO capture settings: channel bandwidth, single versus multiple spatial streams, and
 * constellation.
 */
namespace WLAN.Meter.UnManagment
{
    public enum IQV_MIMO_BANDWIDTH_MODES
    {
        IQV_MIMO_BW_20_MHZ = 0,
        IQV_MIMO_BW_40_MHZ = 1
    }

    public enum IQV_MIMO_NSS_MODES
    {
        IQV_NSS_SIMO = 0,
        IQV_NSS_MIMO = 1
    }

    /// <summary>
    /// These are ordinal codes 0 to 3, not point counts as in ModeFormat.
    /// </summary>
    public enum IQV_MIMO_CONSTELLATION_MODES
    {
        IQV_MIMO_BPSK = 0,
        IQV_MIMO_QPSK = 1,
        IQV_MIMO_16QAM = 2,
        IQV_MIMO_64QAM = 3
    }
}
