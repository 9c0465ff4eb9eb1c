/*
 * Copies an 802.11b (DSSS) analysis result from a native structure into managed arrays and fills
 * summary fields of a PackageInfo. CopyFromDsssResult first writes the summary when both the
 * signal and EVM flags are nonzero. It then clears the validity flags and copies reference
 * constellation points, per-chip EVM points, averaged EVM percentages and eye-diagram samples
 * through pointers, capping each at the array sizes set by the constants. The arrays are allocated
 * once and reused on every call, so callers must read each array together with its valid flag and
 * count.
 */
using System;
using System.Runtime.InteropServices;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.DynamicDataDisplay.DataSources;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;
using WLAN.Meter.UnManagment;
using WLAN.Meter.DynamicDataDisplay;


namespace WLAN.Meter.Controls
{
    public class DsssResult
    {
        #region 11b
        /// <summary>
        /// 最大的关于DSSS模式下EVM数据点个数，一般不会超过3113
        /// </summary>
        public const int Max11bEvmPoints = 3113;
        /// <summary>
        /// Each reference point takes two doubles in m_const11bReferenceData, so that array holds
        /// eight values.
        /// </summary>
        public const int Max11bReferenceEvmPoints = 4;
        /// <summary>
        /// Eye data longer than this is truncated to this many samples.
        /// </summary>
        public const int Max11bEyePoints = 33960;
        public const double TimeForOneChip = 1.0 / 11.0; //微秒   

        private static readonly Type m_11bevmPointType = typeof(StructuresDefinition.st11B_EVMPoint);
        private static readonly Type m_eyeType = typeof(StructuresDefinition.st11B_eye);
        private StructuresDefinition.st11B_EVM m_11bEvm;
        /// <summary>
        /// Native byte sizes of one EVM point and one eye sample, used as strides when walking the
        /// source pointers.
        /// </summary>
        private readonly int m_sizeOf11bEvmPoint;
        private readonly int m_sizeOf11bEyePoint;
        /********************** 11b:进行支持* **********************/
        private bool m_11bSymbolConstValid;
        /// <summary>
        /// Number of leading entries of m_11bEvmPoints written by the last copy; entries past it
        /// can hold data from an earlier call.
        /// </summary>
        private int m_valid11bEvmPoints;
        private StructuresDefinition.st11B_EVMPoint[] m_11bEvmPoints = new StructuresDefinition.st11B_EVMPoint[Max11bEvmPoints];
        private int m_valid11bReferencePoints;
        private double[] m_const11bReferenceData = new double[2 * Max11bReferenceEvmPoints];
        private bool m_11bEvmValid;
        private int m_valid11bEvmAvgPoints;
        private double[] m_11bEvmAvgPervent = new double[Max11bEvmPoints];
        private int m_11bEvmStartChip;
        private int m_11bEvmChipCount;

        /*********** EYE DIAGRAM  **************/
        private bool m_11bEyeDiagramValid;
        private StructuresDefinition.st11B_eye[] m_EyeSignal = new StructuresDefinition.st11B_eye[Max11bEyePoints];
        private int m_Valid11bEyeLength;

        #region 基本信息
        /// <summary>
        /// 获取11b Symbol Const是否有效
        /// </summary>
        public bool SymbolConst11bValid
        {
            get { return m_11bSymbolConstValid; }
        }

        /// <summary>
        /// 获取11b Evm是否有效
        /// </summary>
        public bool Evm11bValid
        {
            get { return m_11bEvmValid; }
        }

        /// <summary>
        /// 获取11b EVM起始Chip点
        /// </summary>
        public int Evm11bStartChip
        {
            get { return m_11bEvmStartChip; }
        }

        /// <summary>
        /// 获取11b EVM统计长度
        /// </summary>
        public int Evm11bChipCount
        {
            get { return m_11bEvmChipCount; }
        }

        /// <summary>
        /// 获取EYE Digram是否有效
        /// </summary>
        public bool EyeDiagramValid
        {
            get { return m_11bEyeDiagramValid; }
        }


        /// <summary>
        /// 有效EVM数据点个数
        /// </summary>
        public int ValidEvm11bAvgPoints
        {
            get { return m_valid11bEvmAvgPoints; }
        }

        /// <summary>
        /// 有效参考EVM数据点个数
        /// </summary>
        public int Valid11bReferencePoints
        {
            get { return m_valid11bReferencePoints; }
        }
        #endregion

        #region 数据点

        /// <summary>
        /// 有效EVM数据点个数
        /// </summary>
        public int Valid11bEvmPoints
        {
            get { return m_valid11bEvmPoints; }
        }

        public StructuresDefinition.st11B_EVMPoint[] Evm11bPoints
        {
            get { return m_11bEvmPoints; }
        }

        public double[] SymbolCons11bReferenceData
        {
            get { return m_const11bReferenceData; }
        }

        public double[] Evm11bAvgPercent
        {
            get { return m_11bEvmAvgPervent; }
        }

        public StructuresDefinition.st11B_eye[] EyeSignal
        {
            get { return m_EyeSignal; }
        }

        public int ValidEyeLength
        {
            get { return m_Valid11bEyeLength; }
        }
        #endregion
        #endregion
        /// <summary>
        /// 通用构造函数
        /// </summary>
        public DsssResult()
        {
            // Marshal.SizeOf gives the native size, which is the distance between consecutive
            // structures in the source arrays.
            m_sizeOf11bEvmPoint = Marshal.SizeOf(m_11bevmPointType);
            m_sizeOf11bEyePoint = Marshal.SizeOf(m_eyeType);
        }
        /// <summary>
        /// 从st11B_DB拷贝到DsssResult
        /// </summary>
        /// <param name="dsssSourceStruct"></param>
        /// <param name="packageInfo"></param>

        public bool CopyFromDsssResult(StructuresDefinition.st11B_DB dsssSourceStruct, ref PackageInfo packageInfo)
        {
            m_11bEvm = dsssSourceStruct.evm;
            packageInfo.Valid = dsssSourceStruct.sig.validflag == 0 ? false : true;
            // When either flag is zero, packageInfo keeps the values it came in with, including
            // its EvmValid flag, which this method returns.
            if (m_11bEvm.validflag != 0 && dsssSourceStruct.sig.validflag != 0)
            {
                //EVM参数
                packageInfo.AvgResult.EVM.EVM_All_RMS_dB = m_11bEvm.evm_db;
                packageInfo.AvgResult.EVM.EVM_All_RMS_percent = m_11bEvm.evm_percent;
                packageInfo.AvgResult.EVM.EVM_All_Peak_dB = m_11bEvm.evm_peak_db;
                packageInfo.AvgResult.EVM.EVM_All_Peak_percent = m_11bEvm.evm_peak_percent;
                packageInfo.EvmSpecification = m_11bEvm.evm_specification_db;
                //其他
                packageInfo.AvgResult.FreqError.CarrierFrqOffsetHz = dsssSourceStruct.carrier_freqerr_hz;
                packageInfo.AvgResult.FreqError.CarrierFrqOffsetPpm = dsssSourceStruct.carrier_freqerr_ppm;
                packageInfo.AvgResult.FreqError.DACFrqOffset = dsssSourceStruct.sample_clkerr_ppm;

                // The raw rate is scaled by 0.1, so a raw value of 110 gives 11.0.
                packageInfo.DataRate = (int)dsssSourceStruct.sig.datarate * 0.1;
                packageInfo.BytesCountInPSUD = dsssSourceStruct.sig.length_octets;
                packageInfo.DsssInfo.DataLengthFor11b = dsssSourceStruct.sig.length_us;
                packageInfo.DsssInfo.PreambleType = dsssSourceStruct.preamble_type;
                packageInfo.DsssInfo.SFDResult = dsssSourceStruct.preamble_SFD_pass;
                packageInfo.DsssInfo.HeaderResult = dsssSourceStruct.Header_pass;
                packageInfo.AvgResult.FreqError.FeqValid = true;
                packageInfo.AvgResult.EVM.EvmValid = true;
            }

            // Only the three validity flags are reset; counts and array contents from the previous
            // call remain and are overwritten below only where new data exists.
            ClearResult();

            #region EVM信息
            if (m_11bEvm.validflag != 0)
            {
                // If any of the five checks fails, no reference, point or average data is copied
                // and those flags stay false.
                if (m_11bEvm.constell_ref != IntPtr.Zero && m_11bEvm.constell_refcnt > 0 && m_11bEvm.point != IntPtr.Zero && m_11bEvm.point_cnt > 0 && m_11bEvm.evm_chip_count > 0)
                {
                    // With a source count of 6, the count is capped at 4 points and 8 doubles are
                    // copied.
                    m_valid11bReferencePoints = Math.Min(m_11bEvm.constell_refcnt, Max11bReferenceEvmPoints);
                    Marshal.Copy(m_11bEvm.constell_ref, m_const11bReferenceData, 0, m_valid11bReferencePoints * 2);

                    m_11bEvmStartChip = m_11bEvm.evm_chip_start;
                    m_11bEvmChipCount = m_11bEvm.evm_chip_count;
                    m_valid11bEvmPoints = Math.Min(m_11bEvm.evm_chip_count, Max11bEvmPoints);
                    for (int i = 0; i < m_valid11bEvmPoints; i++)
                    {
                        // Reading begins at the start chip rather than at the first element: with
                        // a start chip of 10, entry 0 comes from the pointer plus 10 structure
                        // sizes, entry 1 from 11, and so on.
                        m_11bEvmPoints[i] = (StructuresDefinition.st11B_EVMPoint)Marshal.PtrToStructure(m_11bEvm.point + (m_sizeOf11bEvmPoint * (i + m_11bEvmStartChip)), m_11bevmPointType);
                       
                    }
                    // Constellation data is marked valid even when the averaged EVM pointer
                    // checked next is null.
                    m_11bSymbolConstValid = true;
                   
                    if(m_11bEvm.evm_avg_percent != IntPtr.Zero)
                    {
                        m_valid11bEvmAvgPoints = Math.Min(m_11bEvm.evm_chip_count, Max11bEvmPoints);
                        // Unlike the points, the averages are copied from the start of the source
                        // buffer, with no start-chip offset.
                        Marshal.Copy(m_11bEvm.evm_avg_percent, m_11bEvmAvgPervent, 0, m_valid11bEvmAvgPoints);
                        m_11bEvmValid = true;
                    }
                }

            }
            #endregion

            #region EYE信息
            if (dsssSourceStruct.eyelen > 0)
            {
                if (dsssSourceStruct.eye != IntPtr.Zero)
                {
                    // Samples are read in order from index 0; a length of zero or less, or a null
                    // pointer, leaves EyeDiagramValid false.
                    m_Valid11bEyeLength = Math.Min(dsssSourceStruct.eyelen, Max11bEyePoints);
                    for (int i = 0; i < m_Valid11bEyeLength; i++)
                    {
                        m_EyeSignal[i] = (StructuresDefinition.st11B_eye)Marshal.PtrToStructure(dsssSourceStruct.eye + (m_sizeOf11bEyePoint * i), m_eyeType);
                    }
                    m_11bEyeDiagramValid = true;
                }
            }
            #endregion

            // The result comes from packageInfo rather than from this object's flags, so it
            // reports the summary EVM state.
            return packageInfo.AvgResult.EVM.EvmValid;
        }

        /// <summary>
        /// Resets only the validity flags, so readers must check them before using the counts or
        /// arrays.
        /// </summary>
        public void ClearResult()
        {
            m_11bEvmValid = false;//11b EVM Result
            m_11bSymbolConstValid = false;
            m_11bEyeDiagramValid = false;//11b 眼图
        }
    }
}
