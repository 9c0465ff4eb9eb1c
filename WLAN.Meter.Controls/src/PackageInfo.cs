using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Decoded information of the captured packet. VSAResult and DsssResult fill it in place.
    /// </summary>
    public struct PackageInfo
    {
        /// <summary>
        /// true if the signal field of the packet was decoded
        /// </summary>
        public bool Valid;
        /// <summary>
        /// data rate in Mbps
        /// </summary>
        public double DataRate;
        public uint BytesCountInPSUD;
        public double CrestFactor;
        public double LOLeakage;
        /// <summary>
        /// EVM limit of the current standard in dB
        /// </summary>
        public double EvmSpecification;
        /// <summary>
        /// results that can be averaged over several packets
        /// </summary>
        public AveragebleInfo AvgResult;
        public OfdmPackageInfo OfdmInfo;
        public DsssPackageInfo DsssInfo;

        /// <summary>
        /// signal field of an OFDM packet
        /// </summary>
        public struct OfdmPackageInfo
        {
            public int SymbolCount;
            public CodeRate CodingRate;
            public ModeFormat ModulationType;
        }

        /// <summary>
        /// header of an 802.11b packet
        /// </summary>
        public struct DsssPackageInfo
        {
            /// <summary>
            /// length of the packet in microseconds
            /// </summary>
            public ushort DataLengthFor11b;
            public en11B_PRE PreambleType;
            public VerifyResult SFDResult;
            public VerifyResult HeaderResult;
        }
    }
}
