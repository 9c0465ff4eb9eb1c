/*
 * Names WLAN demodulation standards and modulation formats.
 */
namespace WLAN.Meter.UnManagment
{
    public enum WT_DEMOD_ENUM
    {
        WT_DEMOD_11AG = 0,
        WT_DEMOD_11B = 1,
        WT_DEMOD_11N_20M = 2,
        WT_DEMOD_11N_40M = 3,
        WT_DEMOD_11AC_20M = 4,
        WT_DEMOD_11AC_40M = 5,
        WT_DEMOD_11AC_80M = 6,
        WT_DEMOD_11AC_160M = 7,
        WT_DEMOD_11AC_80_80M = 8,
        WT_DEMOD_Bluetooth = 9,
        WT_DEMOD_UNKNOW = 255

    }

    public enum ModeFormat
    {
        /// <summary>
        /// PSK and QAM values equal the constellation's point count, so QAM64 is 64; the other
        /// formats start at 257, past the largest of these.
        /// </summary>
        BPSK = 2,
        QPSK = 4,
        QAM16 = 16,
        QAM64 = 64,
        QAM256 = 256,
        DSSS = 257,
        CCK = 258,
        CCK16 = 259,
        CCK64 = 260,
        DBPSK = 261,
        DQPSK = 262
    }
}
