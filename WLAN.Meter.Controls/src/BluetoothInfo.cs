/*
 * Holds one Bluetooth measurement result in managed memory, copied from the native stBT_DB
 * structure by CopyFromBTResult. Every point array is allocated once at its maximum size and
 * overwritten in place on each copy. The matching valid-point count says how many leading entries
 * belong to the latest result; entries past it keep older data. Curves passed by pointer are read
 * element by element with Marshal.PtrToStructure, stepping by element sizes computed once in the
 * constructor. Valid becomes true after the first copy, and the getters return the live arrays
 * rather than copies.
 */
using System;
using System.Runtime.InteropServices;
using WLAN.Meter.UnManagment;
using stBT_DB = WLAN.Meter.UnManagment.StructuresDefinition.stBT_DB;
using stBT_SymbolConst = WLAN.Meter.UnManagment.StructuresDefinition.stBT_SymbolConst;
using stBT_DEVM = WLAN.Meter.UnManagment.StructuresDefinition.stBT_DEVM;
using stBT_FreqErr = WLAN.Meter.UnManagment.StructuresDefinition.stBT_FreqErr;
using stBT_FMDemodulator = WLAN.Meter.UnManagment.StructuresDefinition.stBT_FMDemodulator;
using stBT_BW20dB = WLAN.Meter.UnManagment.StructuresDefinition.stBT_BW20dB;
using stBT_LOLeakage = WLAN.Meter.UnManagment.StructuresDefinition.stBT_LOLeakage;

namespace WLAN.Meter.Controls {
    /// <summary>
    /// Class BluetoothInfo.
    /// </summary>
    public class BluetoothInfo {
        /// <summary>
        /// 星座图点数上限
        /// </summary>
        public const int MaxSymbolConstPoints = 3000;
        /// <summary>
        /// FreqErr和DEVM的数量
        /// EVM的数量
        /// </summary>
        public const int MaxEvmPoints = 128;
        /// <summary>
        /// 频率解调相关数据数量
        /// </summary>
        public const int MaxFmDemodPoints = 1000;
        /// <summary>
        /// 20DB带宽点数上限
        /// </summary>
        public const int MaxBw20dBPoints = 20000;
        /// <summary>
        /// LOLeakage点数上限
        /// </summary>
        public const int MaxLOLeakPoints = 1000;
        /// <summary>
        /// Marshalled byte size of one element of each pointer-based curve. Each is used as the
        /// stride when walking a native array and is set once in the constructor from the Type
        /// fields below.
        /// </summary>
        private readonly int m_sizeOfSymbolConstPoint;
        private readonly int m_sizeOfFmDemodPoint;
        private readonly int m_sizeOfBw20Point;
        private readonly int m_sizeOfLOLeakPoint;
        private readonly Type m_symbolConstType = typeof(stBT_SymbolConst);
        private readonly Type m_FmDemodType = typeof(stBT_FMDemodulator);
        private readonly Type m_Bw20Type = typeof(stBT_BW20dB);
        private readonly Type m_LOLeakType = typeof(stBT_LOLeakage);
        /// <summary>
        /// False until CopyFromBTResult completes; the public Valid setter can also change it.
        /// </summary>
        private bool m_valid = false;
        private int m_validSymbolConstPoints;
        private int m_validEvmVsSymbolPoints;
        private int m_validFreqErrorPoints;
        private int m_validfmDemodPoints;
        /// <summary>
        /// The 20 dB bandwidth and its RBW are written only when BW20 curve data is present, so a
        /// result without that curve keeps the previous values.
        /// </summary>
        private double m_20dBBandwidth;
        private double m_20dBResolutionBandwidth;
        private int m_validBW20Points;
        private int m_validLOLeakPoints;
        private BluetoothPacketInfo m_packetInfo = new BluetoothPacketInfo();
        /// <summary>
        /// Fixed-capacity buffers sized by the Max constants. CopyFromBTResult never reallocates
        /// them, which is why every incoming count is clamped to these lengths.
        /// </summary>
        private stBT_SymbolConst[] m_symbolConstData = new stBT_SymbolConst[MaxSymbolConstPoints];
        private stBT_DEVM[] m_evmVsSymbolData = new stBT_DEVM[MaxEvmPoints];
        private stBT_FreqErr[] m_freqErrorData = new stBT_FreqErr[MaxEvmPoints];
        private stBT_FMDemodulator[] m_fmDemodData = new stBT_FMDemodulator[MaxFmDemodPoints];
        private stBT_BW20dB[] m_bw20Data = new stBT_BW20dB[MaxBw20dBPoints];
        private stBT_LOLeakage[] m_LOLeakData = new stBT_LOLeakage[MaxLOLeakPoints];
        /// <summary>
        /// 初始化 <see cref="BluetoothInfo"/> 类的新实例。
        /// </summary>
        public BluetoothInfo() {
            // Marshal.SizeOf gives the unmanaged size, and the pointer offsets in CopyFromBTResult
            // must use that size.
            this.m_sizeOfSymbolConstPoint = Marshal.SizeOf(this.m_symbolConstType);
            this.m_sizeOfFmDemodPoint = Marshal.SizeOf(this.m_FmDemodType);
            this.m_sizeOfBw20Point = Marshal.SizeOf(this.m_Bw20Type);
            this.m_sizeOfLOLeakPoint = Marshal.SizeOf(this.m_LOLeakType);
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BluetoothInfo"/> is valid.
        /// </summary>
        /// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
        public bool Valid {
            get { return this.m_valid; }
            set { this.m_valid = value; }
        }
        #region U8003L1Types.stBT_DB结构中的数据
        /// <summary>
        /// 包信息
        /// </summary>
        public BluetoothPacketInfo BTPacketInfo {
            get { return this.m_packetInfo; }
        }
        /// <summary>
        /// 星座图数据数组，每个元素是一对PT_Float数据
        /// </summary>
        public stBT_SymbolConst[] SymbolConstData {
            // Returns the internal array itself, so its contents change when the next result is
            // copied; only the first ValidSymbolConstPoints entries are current.
            get { return this.m_symbolConstData; }
        }
        /// <summary>
        /// 星座图数据点数
        /// </summary>
        public int ValidSymbolConstPoints {
            get { return this.m_validSymbolConstPoints; }
        }
        /// <summary>
        /// EVM随时间过程数据
        /// </summary>
        public stBT_DEVM[] EvmVsSymbolData {
            get { return this.m_evmVsSymbolData; }
        }
        /// <summary>
        /// EVM随时间过程数据点数
        /// </summary>
        public int ValidEvmVsSymbolPoints {
            get { return this.m_validEvmVsSymbolPoints; }
        }
        /// <summary>
        /// 频率误差随时间过程数据
        /// </summary>
        public stBT_FreqErr[] FreqErrorData {
            get { return this.m_freqErrorData; }
        }
        /// <summary>
        /// 频率误差随时间过程数据
        /// </summary>
        public int ValidFreqErrorPoints {
            get { return this.m_validFreqErrorPoints; }
        }
        /// <summary>
        /// 频率解调曲线数据
        /// </summary>
        public stBT_FMDemodulator[] FMDemodData {
            get { return this.m_fmDemodData; }
        }
        /// <summary>
        /// 频率解调曲线点数
        /// </summary>
        public int ValidfmDemodPoints {
            get { return this.m_validfmDemodPoints; }
        }
        /// <summary>
        /// 20DB带宽获取的曲线点
        /// </summary>
        public stBT_BW20dB[] BW20Data {
            get { return this.m_bw20Data; }
        }
        /// <summary>
        /// 20DB带宽曲线获取点个数
        /// </summary>
        public int ValidBW20Points {
            get { return this.m_validBW20Points; }
        }
        /// <summary>
        /// 20DB带宽
        /// </summary>
        public double Bandwidth20dB {
            get { return this.m_20dBBandwidth; }
        }
        /// <summary>
        /// 20DB带宽时的RBW
        /// </summary>
        public double Bandwidth20dBRBW {
            get { return this.m_20dBResolutionBandwidth; }
        }
        /// <summary>
        /// LOLeakage曲线数据
        /// </summary>
        public stBT_LOLeakage[] LOLeakData {
            get { return m_LOLeakData; }
        }
        /// <summary>
        /// LOLeakage曲线数据
        /// </summary>
        public int ValidLOLeakPoints {
            get { return m_validLOLeakPoints; }
        }
        /// <summary>
        /// 从法国设备返回的结果拷贝数据
        /// （ RESULT_CONSTDEVM()返回结构体指针指向的数据.）
        /// </summary>
        /// <param name="btSourceStruct">BT测量返回的数据.</param>
        public void CopyFromBTResult(stBT_DB btSourceStruct) {
            // Summary fields are copied before the switch because the switch reads the DataRate
            // value just stored in m_packetInfo.
            this.m_packetInfo.Init_Freq_Error = btSourceStruct.Init_Freq_Error;
            this.m_packetInfo.DataRate = btSourceStruct.DataRate;

            this.m_packetInfo.FrameType = btSourceStruct.FrameType;
            this.m_packetInfo.PacketType = btSourceStruct.PacketType;
            this.m_packetInfo.PowerFrame = btSourceStruct.PowerFrame;
            this.m_packetInfo.PowerPeak = btSourceStruct.PowerPeak;
            //频偏数据
            this.m_packetInfo.Delta_F1_Avg_Header = btSourceStruct.Delta_F1_Avg_Header;

            this.m_packetInfo.Delta_F2_Max_Access = btSourceStruct.Delta_F2_Max_Access;
            this.m_packetInfo.Delta_F2_Avg_Access = btSourceStruct.Delta_F2_Avg_Access;
            // Only the detail block matching the rate is refreshed; the other keeps values from an
            // earlier packet. A rate other than 1M, 2M or 3M refreshes neither.
            switch (this.m_packetInfo.DataRate) {
            case BluetoothDtaRate.enBT_DATARATE_1M:
                this.m_packetInfo.DetailForBR.Delta_F1_Av = btSourceStruct.Delta_F1_Av;
                this.m_packetInfo.DetailForBR.Delta_F1_validflag = btSourceStruct.Delta_F1_validflag;
                this.m_packetInfo.DetailForBR.Delta_F2_Avg = btSourceStruct.Delta_F2_Avg;
                this.m_packetInfo.DetailForBR.Delta_F2_Max = btSourceStruct.Delta_F2_Max;
                this.m_packetInfo.DetailForBR.Delta_F2_validflag = btSourceStruct.Delta_F2_validflag;
                this.m_packetInfo.DetailForBR.Freq_Drift = btSourceStruct.Freq_Drift;
                break;
            case BluetoothDtaRate.enBT_DATARATE_2M:
            case BluetoothDtaRate.enBT_DATARATE_3M:
                //EDR
                this.m_packetInfo.DetailForEDR.EDR_DEVM = btSourceStruct.EDR_DEVM_99PCT;
                this.m_packetInfo.DetailForEDR.EDR_DEVM_Avg = btSourceStruct.EDR_DEVM_Avg;
                this.m_packetInfo.DetailForEDR.EDR_DEVM_Peak = btSourceStruct.EDR_DEVM_Peak;
                this.m_packetInfo.DetailForEDR.EDR_Diff_Power = btSourceStruct.EDR_Diff_Power;
                this.m_packetInfo.DetailForEDR.EDR_Max_FreqVar = btSourceStruct.EDR_Max_FreqVar;
                this.m_packetInfo.DetailForEDR.Max_Omega_io = btSourceStruct.Max_Omega_io;
                this.m_packetInfo.DetailForEDR.Max_Omega_o = btSourceStruct.Max_Omega_o;
                this.m_packetInfo.DetailForEDR.Omega_i = btSourceStruct.Omega_i;
                break;
            } // End switch
            //包长检测

            this.m_packetInfo.Access_Pre_position = btSourceStruct.Access_Pre_position;
            // The position and length of each packet section are copied for every rate, outside
            // the switch.
            this.m_packetInfo.Access_Pre_len = btSourceStruct.Access_Pre_len;
            this.m_packetInfo.Access_AC_position = btSourceStruct.Access_AC_position;
            this.m_packetInfo.Access_AC_len = btSourceStruct.Access_AC_len;
            this.m_packetInfo.Access_Tail_position = btSourceStruct.Access_Tail_position;
            this.m_packetInfo.Access_Tail_len = btSourceStruct.Access_Tail_len;
            this.m_packetInfo.Header_position = btSourceStruct.Header_position;
            this.m_packetInfo.Header_len = btSourceStruct.Header_len;
            this.m_packetInfo.Payload_position = btSourceStruct.Payload_position;
            this.m_packetInfo.Payload_len = btSourceStruct.Payload_len;


            // A null pointer or a zero count sets the constellation count to 0, and the old array
            // contents are no longer counted. Otherwise the count is clamped to 3000. For example,
            // Const_Count = 5000 reads only 3000 points, at byte offsets 0, size, 2×size and so
            // on.
            if (btSourceStruct.Const == IntPtr.Zero || btSourceStruct.Const_Count == 0) {
                this.m_validSymbolConstPoints = 0;
            } else {
                this.m_validSymbolConstPoints = Math.Min(btSourceStruct.Const_Count, MaxSymbolConstPoints);
                for (int i = 0; i < this.m_validSymbolConstPoints; i++) {
                    this.m_symbolConstData[i] = (stBT_SymbolConst)Marshal.PtrToStructure(
                        btSourceStruct.Const + (this.m_sizeOfSymbolConstPoint * i), this.m_symbolConstType);
                }
            }
            // DEVM and FreqErr arrive as arrays inside the structure rather than as pointers, so
            // they are indexed directly. Each count is clamped to 128, the capacity of the local
            // buffers.
            this.m_validEvmVsSymbolPoints = Math.Min(btSourceStruct.DEVM_Count, MaxEvmPoints);
            for (int i = 0; i < this.m_validEvmVsSymbolPoints; i++) {
                this.m_evmVsSymbolData[i] = btSourceStruct.DEVM[i];
            }
            this.m_validFreqErrorPoints = Math.Min(btSourceStruct.FreqErr_Count, MaxEvmPoints);
            for (int i = 0; i < this.m_validFreqErrorPoints; i++) {
                this.m_freqErrorData[i] = btSourceStruct.FreqErr[i];
            }
            #region For Plot
            // The plot curves follow the constellation pattern. Null or empty gives a count of 0;
            // otherwise the count is clamped to the buffer length and each element is marshalled
            // from the pointer plus index times element size.
            if (btSourceStruct.FMDemodulator == IntPtr.Zero || btSourceStruct.FMDemodulator_Count == 0) {
                this.m_validfmDemodPoints = 0;
            } else {
                this.m_validfmDemodPoints = Math.Min(btSourceStruct.FMDemodulator_Count, MaxFmDemodPoints);
                for (int i = 0; i < this.m_validfmDemodPoints; i++) {
                    this.m_fmDemodData[i] = (stBT_FMDemodulator)Marshal.PtrToStructure(
                        btSourceStruct.FMDemodulator + (this.m_sizeOfFmDemodPoint * i), this.m_FmDemodType);
                }
            }
            if (btSourceStruct.BW20dB == IntPtr.Zero || btSourceStruct.BW20dB_Count == 0) {
                this.m_validBW20Points = 0;
            } else {
                this.m_validBW20Points = Math.Min(btSourceStruct.BW20dB_Count, MaxBw20dBPoints);
                for (int i = 0; i < this.m_validBW20Points; i++) {
                    this.m_bw20Data[i] = (stBT_BW20dB)Marshal.PtrToStructure(
                        btSourceStruct.BW20dB + (this.m_sizeOfBw20Point * i), this.m_Bw20Type);
                }
                this.m_20dBBandwidth = btSourceStruct.BW20dB_OBW;
                this.m_20dBResolutionBandwidth = btSourceStruct.BW20dB_RBW;
            }
            if (btSourceStruct.LOLeakage == IntPtr.Zero || btSourceStruct.LOLeakage_Count == 0) {
                this.m_validLOLeakPoints = 0;
            } else {
                // Clamped to 1000, which is the length of m_LOLeakData.
                this.m_validLOLeakPoints = Math.Min(btSourceStruct.LOLeakage_Count, MaxFmDemodPoints);
                for (int i = 0; i < this.m_validLOLeakPoints; i++) {
                    this.m_LOLeakData[i] = (stBT_LOLeakage)Marshal.PtrToStructure(
                        btSourceStruct.LOLeakage + (this.m_sizeOfLOLeakPoint * i), this.m_LOLeakType);
                }
            }

            #endregion
            // Set last, after every buffer and count has been refreshed; an exception while
            // marshalling leaves it unchanged.
            this.m_valid = true;
        }
        #endregion
    }
}
