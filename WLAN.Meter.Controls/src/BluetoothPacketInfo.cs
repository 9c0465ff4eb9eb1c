/*
 * Holds the measured values of one Bluetooth packet as public fields: the initial frequency error,
 * data rate, frame and packet types, frame and peak power, and frequency deviations over the
 * header and access code. It also holds two nested blocks, one for basic rate and one for enhanced
 * data rate results, and a position and a length for each section of the packet.
 */
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Packet results of a Bluetooth capture, copied from stBT_DB by BluetoothInfo.CopyFromBTResult.
    /// </summary>
    public class BluetoothPacketInfo
    {
        public double Init_Freq_Error;
        public BluetoothDtaRate DataRate;
        public int FrameType;
        public int PacketType;
        public double PowerFrame;
        public double PowerPeak;
        public double Delta_F1_Avg_Header;
        public double Delta_F2_Max_Access;
        public double Delta_F2_Avg_Access;
        /// <summary>
        /// results of a basic rate packet
        /// </summary>
        public BRDetail DetailForBR;
        /// <summary>
        /// results of an enhanced data rate packet
        /// </summary>
        public EDRDetail DetailForEDR;
        /// <summary>
        /// Each packet section has a position field and a length field, in this order: three parts
        /// of the access code, then the header, then the payload.
        /// </summary>
        public int Access_Pre_position;
        public int Access_Pre_len;
        public int Access_AC_position;
        public int Access_AC_len;
        public int Access_Tail_position;
        public int Access_Tail_len;
        public int Header_position;
        public int Header_len;
        public int Payload_position;
        public int Payload_len;

        /// <summary>
        /// A struct, so assigning DetailForBR copies it whole. Its two valid flags are ints, not
        /// bools: one goes with Delta_F1_Av and one with the Delta_F2 pair.
        /// </summary>
        public struct BRDetail
        {
            public double Delta_F1_Av;
            public int Delta_F1_validflag;
            public double Delta_F2_Avg;
            public double Delta_F2_Max;
            public int Delta_F2_validflag;
            public double Freq_Drift;
        }

        public struct EDRDetail
        {
            /// <summary>
            /// 99% DEVM
            /// </summary>
            public double EDR_DEVM;
            public double EDR_DEVM_Avg;
            public double EDR_DEVM_Peak;
            public double EDR_Diff_Power;
            public double EDR_Max_FreqVar;
            public double Max_Omega_io;
            public double Max_Omega_o;
            public double Omega_i;
        }
    }
}
