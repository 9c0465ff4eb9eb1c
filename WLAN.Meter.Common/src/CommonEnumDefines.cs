using System;

namespace WLAN.Meter.Common
{
    /// <summary>
    /// type of standard used for 802.11 signal analysis and generating
    /// to 3 system of IP
    /// </summary>
    public enum Standard
    {
        /// <summary>
        /// both 802.11a and long preamble in 802.11g in OFDM format
        /// </summary>
        IEEE802_11_a_g_OFDM = 0,

        /// <summary>
        /// Packet content conforms to 802.11b standard.
        /// It's a combination of 2 methods:
        /// 1 -- with preamble and content conforms to 802.11b
        /// 2 -- non preamble but content is a ramping spectrum(11b by definition)
        /// </summary>
        IEEE802_11_b_g_DSSS,

        /// <summary>
        /// 802.11N standard signal
        /// </summary>
        IEEE802_11_n,

        /// <summary>
        /// 802.11AC standard signal.
        /// </summary>
        IEEE802_11_ac,
        /// <summary>
        /// Takes the value 4. VSAParameters.StandIndex stores this number as an int and is
        /// serialized to XML, so reordering these members changes what saved settings mean.
        /// </summary>
        Bluetooth,

        /// <summary>
        /// Continuous Waves.
        /// </summary>
        ContinuousWaves,

        /// <summary>
        /// marker denotes total count of 802.11 standards
        /// implemented by IP, according to 802.11a/g,
        /// and 802.11n signal
        /// </summary>
        StandardCount,
    }

    /// <summary>
    /// data rate used in 802.11a
    /// </summary>
    public enum DataRate11a
    {
        /// <summary>
        /// Highest rate first, from 0: Mbps54 = 0 down to Mbps6 = 7.
        /// </summary>
        Mbps54 = 0,
        Mbps48,
        Mbps36,
        Mbps24,
        Mbps18,
        Mbps12,  //12Mbps
        Mbps9,
        Mbps6,
    }
    /// <summary>
    /// datarate used in 802.11b
    /// </summary>
    public enum DataRate11b
    {
        /// <summary>
        /// Starts at 100, so 802.11b codes never collide with the 802.11a codes 0-7.
        /// </summary>
        Mbps11 = 100,
        Mbps5point5,
        Mbps2,
        Mbps1,
    }

    /// <summary>
    /// Data rate used in 802.11g
    /// </summary>
    public enum DataRate11g
    {
        Mbps54 = 0,
        Mbps48,
        Mbps36,
        Mbps24,
        Mbps18,
        Mbps12,
        Mbps9,
        Mbps6,
        /// <summary>
        /// Reuses the 802.11b numbering, so DataRate11g.Mbps11 and DataRate11b.Mbps11 are both 100,
        /// and the OFDM rates match DataRate11a.
        /// </summary>
        Mbps11 = 100,
        Mbps5point5,
        Mbps2,
        Mbps1,
    }

    /// <summary>
    /// HT Mode
    /// datarate used in 802.11n, with channle bonding,ht20
    /// </summary>
    public enum DataRate11n20
    {
        /// <summary>
        /// Each rate set owns one hundreds block, so a single int identifies both the set and the
        /// rate. HT20 spans 300-307, with MCS7 = 300 and MCS0 = 307.
        /// </summary>
        MCS7 = 300,
        MCS6,
        MCS5,
        MCS4,
        MCS3,
        MCS2,
        MCS1,
        MCS0,
    }

    /// <summary>
    /// HT Mode
    /// datarade used in 802.11n, with channle bonding,ht40-not exist anyway
    /// </summary>
    public enum DataRate11n40
    {
        MCS7 = 400,
        MCS6,
        MCS5,
        MCS4,
        MCS3,
        MCS2,
        MCS1,
        MCS0,
    }

    /// <summary>
    /// VHT Mode
    /// datarate used in 802.11ac, with channle bonding,ht20
    /// </summary>
    public enum DataRate11ac20
    {
        /// <summary>
        /// VHT20 spans 500-508. MCS8 = 500 and MCS0 = 508.
        /// </summary>
        MCS8 = 500,
        MCS7,
        MCS6,
        MCS5,
        MCS4,
        MCS3,
        MCS2,
        MCS1,
        MCS0,
    }

    /// <summary>
    /// VHT Mode
    /// datarade used in 802.11ac, with channle bonding,ht40
    /// </summary>
    public enum DataRate11ac40
    {
        MCS9 = 600,
        MCS8,
        MCS7,
        MCS6,
        MCS5,
        MCS4,
        MCS3,
        MCS2,
        MCS1,
        MCS0,
    }

    /// <summary>
    /// VHT Mode
    /// datarade used in 802.11ac, with channle bonding,ht80
    /// </summary>
    public enum DataRate11ac80
    {
        MCS9 = 700,
        MCS8,
        MCS7,
        MCS6,
        MCS5,
        MCS4,
        MCS3,
        MCS2,
        MCS1,
        MCS0,
    }

    public enum DataRateBluetooth
    {
        /// <summary>
        /// Three groups of seven patterns follow one another: 3 Mbps is 1000-1006, 2 Mbps is
        /// 1007-1013, 1 Mbps is 1014-1020. For example Mbps1_prbs9 = 1014.
        /// </summary>
        Mbps3_prbs9 = 1000,
        Mbps3_11110000,
        Mbps3_1111,
        Mbps3_00001111,
        Mbps3_1010,
        Mbps3_0101,
        Mbps3_0000,

        Mbps2_prbs9,
        Mbps2_11110000,
        Mbps2_1111,
        Mbps2_00001111,
        Mbps2_1010,
        Mbps2_0101,
        Mbps2_0000,

        Mbps1_prbs9,
        Mbps1_11110000,
        Mbps1_1111,
        Mbps1_00001111,
        Mbps1_1010,
        Mbps1_0101,
        Mbps1_0000,
    }

    /// <summary>
    /// Continues wave transmit signal type.
    /// </summary>
    public enum DataRateCW
    {
        /// <summary>
        /// sin wave,1Mhz
        /// </summary>
        Sin1MHz = 800,
        /// <summary>
        /// sin wave,0Hz , it is actually DC wave with fixed amplitude.
        /// </summary>
        Sin0Hz,
    }

    /// <summary>
    /// Every failure code is negative and success is 0, so a result below zero means the load
    /// failed.
    /// </summary>
    public enum ErrorCodeForLoadingPNFile
    {
        /// <summary>
        /// internal error coded for SUCCEED
        /// Memory Ops(new)/Call Ops(fstream)
        /// </summary>
        PNFileOutOfMememry = -5,

        /// <summary>
        /// already transfered
        /// </summary>
        PNFileExists = -4,

        /// <summary>
        /// PN file content error, erased from Memory
        /// caused by file format error, file content error
        /// </summary>
        PNFileError = -3,

        /// <summary>
        /// Error in PN file, Out of Buffer Size 4M
        /// </summary>
        PNFileOutOfSize = -2,

        /// <summary>
        /// PN file is not eixtable
        /// </summary>
        PNFileNotOpened = -1,
        PNFileLoadSucceed = 0,
    }

    /// <summary>
    /// define the values an enumeration export as string values
    /// </summary>
    public enum RFBandWidth
    {
        /// <summary>
        /// Values are the width in MHz. These four are the only ints VSAParameters.Bandwidth
        /// accepts.
        /// </summary>
        Signal20M = 20,
        Signal40M = 40,
        Signal80M = 80,
        Signal160M = 160,
    }

    /// <summary>
    /// trigger source: free run or signal
    /// </summary>
    public enum TriggerSource
    {
        /// <summary>
        /// always capture signal without trigger
        /// </summary>
        FreeRun = 0,

        /// <summary>
        /// capture signal and trigger by signal, support now
        /// </summary>
        Signal = 2,
    }

    /// <summary>
    /// trigger timeout value:200us,500us,1000us,2000us,
    /// 5000us,10000us,20000us,30000us,45000us,60000us
    /// </summary>
    public enum TriggerTimeOut
    {
        /// <summary>
        /// Each value equals the number in its name. VSAParameters' default trigger timeout of 5000
        /// corresponds to ms5000.
        /// </summary>
        ms200 = 200,
        ms500 = 500,
        ms1000 = 1000,
        ms2000 = 2000,
        ms5000 = 5000,
        ms10000 = 10000,
        ms20000 = 20000,
        ms30000 = 30000,
        ms45000 = 45000,
        ms60000 = 60000,
    }

    /// <summary>
    /// state of the Rx/Tx continuous analysis
    /// </summary>
    public enum Rx_Tx_State
    {
        WT_RX_TX_STATE_DONE = 0,
        WT_RX_TX_STATE_RUNNING,
        WT_RX_TX_STATE_TIMEOUT,
        WT_RX_TX_STATE_ERR_DONE,
    }

    /// <summary>
    /// Bluetooth data rate.
    /// </summary>
    public enum WT_BT_DATARATE
    {
        WT_BT_DATARATE_Auto = 0,
        WT_BT_DATARATE_1M,
        WT_BT_DATARATE_2M,
        WT_BT_DATARATE_3M,
    }

    /// <summary>
    /// capture buffer size of the ADC samples
    /// </summary>
    public enum ADCSampleBufferSize
    {
        /// <summary>
        /// The value is the named duration in microseconds, for example Size2ms = 2000.
        /// VSAParameters' default buffer size of 2000 matches Size2ms.
        /// </summary>
        Size500us = 500,
        Size1ms = 1000,
        Size2ms = 2000,
        Size3ms = 3000,
        Size4ms = 4000,
        Size5ms = 5000,
        Size10ms = 10000,
        Size20ms = 20000,
    }

    /// <summary>
    /// ADC sample rate in MHz
    /// </summary>
    public enum ADCSampleRate
    {
        /// <summary>
        /// VSAParameters' default sample rate of 120 matches Rate120.
        /// </summary>
        Rate80 = 80,
        Rate120 = 120,
        Rate160 = 160,
    }

    public enum ChannelChangedSource
    {
        VSA = 0,
        VSG,
    }

    public enum ConnectionMode
    {
        NetConnection = 0,
        UsbConnection,
        PCIConnection,
        Unknown,
    }

    public enum ControlFlag
    {
        /// <summary>
        /// ON is listed first but OFF is 0, so an unassigned field reads as OFF.
        /// </summary>
        ON = 1,
        OFF = 0,
    }

    public enum MimoMode
    {
        Single = 0,
        NxN,
    }

    public enum RFMode
    {
        /// <summary>
        /// Zero, so an unassigned field reads as both RF ports on.
        /// </summary>
        RFBothON = 0,
        RFLeft,
        RFRight,
        RFBothOFF,
    }

    public enum RepeatCount
    {
        /// <summary>
        /// Zero, so an unassigned field means repeat forever.
        /// </summary>
        InfinityRepeat = 0,
        UserDefineCount,
    }

    public enum TftpType
    {
        /// <summary>
        /// WT208NetSetting starts with DutAsServer (1), not this zero member.
        /// </summary>
        PcAsServer = 0,
        DutAsServer,
    }

    /// <summary>
    /// 2.4G center frequencies in MHz, 20M bandwidth
    /// </summary>
    public enum FrequncyFor24_20M
    {
        /// <summary>
        /// Centers step by 5 MHz from 2412 to 2472. The last entry, 2484, jumps by 12 MHz.
        /// </summary>
        M2412 = 2412,
        M2417 = 2417,
        M2422 = 2422,
        M2427 = 2427,
        M2432 = 2432,
        M2437 = 2437,
        M2442 = 2442,
        M2447 = 2447,
        M2452 = 2452,
        M2457 = 2457,
        M2462 = 2462,
        M2467 = 2467,
        M2472 = 2472,
        M2484 = 2484,
    }

    /// <summary>
    /// 2.4G center frequencies in MHz, 40M bandwidth
    /// </summary>
    public enum FrequncyFor24_40M
    {
        /// <summary>
        /// Every 40 MHz center here is also a center in the 20 MHz list.
        /// </summary>
        M2422 = 2422,
        M2427 = 2427,
        M2432 = 2432,
        M2437 = 2437,
        M2442 = 2442,
        M2447 = 2447,
        M2452 = 2452,
        M2457 = 2457,
        M2462 = 2462,
    }

    /// <summary>
    /// 5G center frequencies in MHz, 20M bandwidth
    /// </summary>
    public enum FrequncyFor5_20M
    {
        /// <summary>
        /// Centers step by 20 MHz, except for the jumps from 5320 to 5500 and from 5720 to 5745.
        /// </summary>
        M5180 = 5180,
        M5200 = 5200,
        M5220 = 5220,
        M5240 = 5240,
        M5260 = 5260,
        M5280 = 5280,
        M5300 = 5300,
        M5320 = 5320,
        M5500 = 5500,
        M5520 = 5520,
        M5540 = 5540,
        M5560 = 5560,
        M5580 = 5580,
        M5600 = 5600,
        M5620 = 5620,
        M5640 = 5640,
        M5660 = 5660,
        M5680 = 5680,
        M5700 = 5700,
        M5720 = 5720,
        M5745 = 5745,
        M5765 = 5765,
        M5785 = 5785,
        M5805 = 5805,
        M5825 = 5825,
        M5845 = 5845,
        M5865 = 5865,
        M5885 = 5885,
    }

    /// <summary>
    /// 5G center frequencies in MHz, 40M bandwidth
    /// </summary>
    public enum FrequncyFor5_40M
    {
        M5190 = 5190,
        M5230 = 5230,
        M5270 = 5270,
        M5310 = 5310,
        M5510 = 5510,
        M5550 = 5550,
        M5590 = 5590,
        M5630 = 5630,
        M5670 = 5670,
        M5710 = 5710,
        M5755 = 5755,
        M5795 = 5795,
        M5835 = 5835,
        M5875 = 5875,
    }

    /// <summary>
    /// 5G center frequencies in MHz, 80M bandwidth
    /// </summary>
    public enum FrequncyFor5_80M
    {
        /// <summary>
        /// Centers step by 80 MHz, except for 5690 to 5775, which is 85 MHz.
        /// </summary>
        M5210 = 5210,
        M5290 = 5290,
        M5530 = 5530,
        M5610 = 5610,
        M5690 = 5690,
        M5775 = 5775,
        M5855 = 5855,
    }

    /// <summary>
    /// Holds the same fourteen values as FrequncyFor24_20M. All lie inside the 2400-2500 MHz range
    /// Channel keeps.
    /// </summary>
    public enum FrequncyToChannelFor2400
    {
        M2412 = 2412,
        M2417 = 2417,
        M2422 = 2422,
        M2427 = 2427,
        M2432 = 2432,
        M2437 = 2437,
        M2442 = 2442,
        M2447 = 2447,
        M2452 = 2452,
        M2457 = 2457,
        M2462 = 2462,
        M2467 = 2467,
        M2472 = 2472,
        M2484 = 2484,
    }

    public enum FreuncyToChannelFor4900
    {
        /// <summary>
        /// Runs from 4915 to 5825 MHz, inside the 4900-6000 band Channel accepts when 5G is
        /// supported.
        /// </summary>
        M4915 = 4915,
        M4920 = 4920,
        M4925 = 4925,
        M4935 = 4935,
        M4940 = 4940,
        M4945 = 4945,
        M4960 = 4960,
        M4980 = 4980,
        M5035 = 5035,
        M5040 = 5040,
        M5045 = 5045,
        M5055 = 5055,
        M5060 = 5060,
        M5080 = 5080,
        M5170 = 5170,
        M5180 = 5180,
        M5190 = 5190,
        M5200 = 5200,
        M5210 = 5210,
        M5220 = 5220,
        M5230 = 5230,
        M5240 = 5240,
        M5260 = 5260,
        M5280 = 5280,
        M5300 = 5300,
        M5320 = 5320,
        M5500 = 5500,
        M5520 = 5520,
        M5540 = 5540,
        M5560 = 5560,
        M5580 = 5580,
        M5600 = 5600,
        M5620 = 5620,
        M5640 = 5640,
        M5660 = 5660,
        M5680 = 5680,
        M5700 = 5700,
        M5745 = 5745,
        M5765 = 5765,
        M5785 = 5785,
        M5805 = 5805,
        M5825 = 5825,
    }
}
