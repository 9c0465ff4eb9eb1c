/*
 * Turns one native analysis result into managed data for display: captured samples, spectrum and
 * mask, power traces, and constellation points whose layout depends on the demodulated frame type.
 * CopyResult reads the RxOutData behind a PNFileInformation and copies each native buffer out with
 * Marshal, setting one validity flag per section. The getters then hand out those arrays. Valid
 * holds only when captured samples were present, while the spectrum, power and constellation flags
 * are set independently of it. Struct sizes measured in the constructor serve as the strides for
 * walking native struct arrays.
 */
namespace WLAN.Meter.Controls
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using WLAN.Meter.Common;
    using WLAN.Meter.UnManagment;
    using static WLAN.Meter.UnManagment.StructuresDefinition;

    public class VSGResult : INotifyPropertyChanged
    {
        /// <summary>
        /// Struct types whose marshalled sizes give the byte distance between consecutive entries
        /// in the native point arrays.
        /// </summary>
        private static readonly Type m_ofdmPointType = typeof(stEVMPoint);
        private static readonly Type m_11bevmPointType = typeof(st11B_EVMPoint);
        private readonly Type m_btSymbolConstType = typeof(stBT_SymbolConst);
        private readonly int m_sizeOf11bEvmPoint;
        private readonly int m_sizeOfBtSymbolConstPoint;
        private readonly int m_sizeOfOfdmPoint;
        /// <summary>
        /// Defaults for center frequency, span and power window step. CopyResult never sets the
        /// center frequency, and it overwrites span and step only when their section is present, so
        /// a later result lacking that section keeps the earlier value.
        /// </summary>
        private double m_spectralCenterFrq = 2412000000.0;
        private string m_failedReason = string.Empty;
        private WT_DEMOD_ENUM m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
        private int m_spectralSpan = 40;
        private st11B_EVMPoint[] m_11bEvmPoints;
        private int m_dataFrequnce;
        private string m_Des = string.Empty;
        private double[] m_pnData;
        private double[] m_powerAvgData;
        private double[] m_powerData;
        private int m_powerWindowStep = 1;
        private bool m_powerValid;
        private int m_spectralRbw;
        private double[] m_spectralData;
        private double[] m_spectralMaskData;
        private bool m_spectralValid;
        private stBT_SymbolConst[] m_btSymbolConstData;
        private double[] m_symbolConstReferenceData;
        private stEVMPoint[] m_signalPoints;
        private bool m_symbolConstValid;
        private bool m_valid;

        public event PropertyChangedEventHandler PropertyChanged;

        public VSGResult()
        {
            // Sizes are measured once here, so CopyResult can offset native pointers by size times
            // index without measuring each point.
            this.m_sizeOfOfdmPoint = Marshal.SizeOf(m_ofdmPointType);
            this.m_sizeOf11bEvmPoint = Marshal.SizeOf(m_11bevmPointType);
            this.m_sizeOfBtSymbolConstPoint = Marshal.SizeOf(this.m_btSymbolConstType);
        }

        /// <summary>
        /// Drops every array and clears Valid. The section flags, span, RBW, step and frame type
        /// keep their values until the next CopyResult resets the flags.
        /// </summary>
        public void ClearResult()
        {
            this.m_valid = false;
            this.m_pnData = null;
            this.m_spectralMaskData = null;
            this.m_spectralData = null;
            this.m_powerData = null;
            this.m_powerAvgData = null;
            this.m_symbolConstReferenceData = null;
            this.m_signalPoints = null;
            this.m_11bEvmPoints = null;
            this.m_btSymbolConstData = null;
        }

        /// <summary>
        /// The while loop runs at most once because every path ends in a break; it acts as a block
        /// that can be left early. All four flags are cleared first, and an array is replaced only
        /// when its section is present. Read a section's array only when its flag is set, because
        /// an absent section can leave an older array in place.
        /// </summary>
        public void CopyResult(PNFileInformation fileInfo)
        {
            this.m_valid = false;
            this.m_spectralValid = false;
            this.m_powerValid = false;
            this.m_symbolConstValid = false;
            while (fileInfo != null)
            {
                TestCompleteEventArgs additionArg = fileInfo.AdditionArg;
                // The description is taken before any check, so it updates even when the result is
                // rejected.
                this.m_Des = fileInfo.Descreption;
                // A failed result, or one of another type, leaves Valid false, and the
                // failed-reason text is then set after the loop.
                if (!additionArg.Valid || (additionArg.ResultType != typeof(RxOutData)))
                {
                    break;
                }
                RxOutData result = (RxOutData)additionArg.Result;
                int capturecnt = result.capturecnt;
                if ((result.capturedata != IntPtr.Zero) && (capturecnt > 0))
                {
                    this.m_dataFrequnce = result.adc_freq;
                    // Captured data holds an I and a Q value per sample, as VSAResult reads it.
                    this.m_pnData = new double[capturecnt * 2];
                    Marshal.Copy(result.capturedata, this.m_pnData, 0, capturecnt * 2);
                }
                else
                {
                    // With no captured samples the whole result is rejected: the reason goes on
                    // the event arguments and no other section is read.
                    additionArg.FaildReason = RxFailedType.InvalidResult;
                    this.m_pnData = null;
                    this.m_valid = false;
                    break;
                }
                if (((result.spect.spectral_mask_pointcnt > 0) && (result.spect.spectral_all_cnt > 0)) && ((result.spect.spectral_mask != IntPtr.Zero) && (result.spect.spectral_all_dbr != IntPtr.Zero)))
                {
                    this.m_spectralSpan = result.spect.spectral_span;
                    this.m_spectralRbw = result.spect.spectral_rbw;
                    // The mask holds two doubles per point, so 10 mask points copy 20 values; the
                    // spectrum holds one value per point.
                    this.m_spectralMaskData = new double[result.spect.spectral_mask_pointcnt * 2];
                    Marshal.Copy(result.spect.spectral_mask, this.m_spectralMaskData, 0, result.spect.spectral_mask_pointcnt * 2);
                    this.m_spectralData = new double[result.spect.spectral_all_cnt];
                    Marshal.Copy(result.spect.spectral_all_dbr, this.m_spectralData, 0, result.spect.spectral_all_cnt);
                    this.m_spectralValid = true;
                }
                if (((result.pwr.pwr_dbm != IntPtr.Zero) && (result.pkg.pwrwin_avg_dbm != IntPtr.Zero)) && (result.pkg.pwrwin_cnt > 0))
                {
                    this.m_powerWindowStep = result.pkg.pwrwin_step;
                    // The power trace has one value per captured sample, the same count as the
                    // capture. The windowed average has pwrwin_cnt values.
                    this.m_powerData = new double[capturecnt];
                    Marshal.Copy(result.pwr.pwr_dbm, this.m_powerData, 0, capturecnt);
                    this.m_powerAvgData = new double[result.pkg.pwrwin_cnt];
                    Marshal.Copy(result.pkg.pwrwin_avg_dbm, this.m_powerAvgData, 0, result.pkg.pwrwin_cnt);
                    this.m_powerValid = true;
                }
                // A default stEVM has validflag 0, so the OFDM copy below is skipped for 11b,
                // Bluetooth and unknown frame types.
                stEVM ofdmEvm = new stEVM();
                // Reset so that a result with no frame pointer reports an unknown type rather than
                // the previous one.
                this.m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
                if (result.frm != IntPtr.Zero)
                {
                    // The frame type is the int that follows the frame data in frm.
                    this.m_frameType = (WT_DEMOD_ENUM)Marshal.PtrToStructure(result.frm + StructuresDefinition.FrameDataLength, typeof(int));
                    switch (this.m_frameType)
                    {
                        case WT_DEMOD_ENUM.WT_DEMOD_11AG:
                        {
                            st11AG_DB ofdmFrame = (st11AG_DB)Marshal.PtrToStructure(result.frm, typeof(st11AG_DB));
                            ofdmEvm = ofdmFrame.evm;
                            break;
                        }
                        case WT_DEMOD_ENUM.WT_DEMOD_11B:
                        {
                            st11B_DB dsssFrame = (st11B_DB)Marshal.PtrToStructure(result.frm, typeof(st11B_DB));
                            st11B_EVM evm = dsssFrame.evm;
                            // Every bound is checked before reading. The copied window starts at
                            // evm_chip_start, holds evm_chip_count points and must end inside
                            // point_cnt. With start 10, count 100 and point_cnt 110, the entries
                            // at indices 10..109 are read; a point_cnt of 109 skips the copy.
                            if ((evm.validflag != 0) && (evm.constell_refcnt > 0) && (evm.constell_ref != IntPtr.Zero) && (evm.point != IntPtr.Zero) && (evm.point_cnt > 0) && (evm.evm_chip_start >= 0) && (evm.evm_chip_count > 0) && (evm.point_cnt >= (evm.evm_chip_start + evm.evm_chip_count)))
                            {
                                this.m_symbolConstReferenceData = new double[evm.constell_refcnt * 2];
                                Marshal.Copy(evm.constell_ref, this.m_symbolConstReferenceData, 0, evm.constell_refcnt * 2);
                                this.m_11bEvmPoints = new st11B_EVMPoint[evm.evm_chip_count];
                                for (int i = 0; i < evm.evm_chip_count; i++)
                                {
                                    // Each point is read at the base pointer plus the stride times
                                    // its absolute index, so the first stored entry is the one at
                                    // evm_chip_start.
                                    this.m_11bEvmPoints[i] = (st11B_EVMPoint)Marshal.PtrToStructure(evm.point + (this.m_sizeOf11bEvmPoint * (i + evm.evm_chip_start)), m_11bevmPointType);
                                }
                                this.m_symbolConstValid = true;
                            }
                            break;
                        }
                        case WT_DEMOD_ENUM.WT_DEMOD_11N_20M:
                        {
                            st11N_DB htFrame = (st11N_DB)Marshal.PtrToStructure(result.frm, typeof(st11N_DB));
                            ofdmEvm = htFrame.evm;
                            break;
                        }
                        case WT_DEMOD_ENUM.WT_DEMOD_11N_40M:
                        {
                            // Both 11n bandwidths read the same st11N_DB layout and take its evm
                            // block.
                            st11N_DB htFrame = (st11N_DB)Marshal.PtrToStructure(result.frm, typeof(st11N_DB));
                            ofdmEvm = htFrame.evm;
                            break;
                        }
                        // All five 11ac bandwidths share the st11ac_DB layout.
                        case WT_DEMOD_ENUM.WT_DEMOD_11AC_20M:
                        case WT_DEMOD_ENUM.WT_DEMOD_11AC_40M:
                        case WT_DEMOD_ENUM.WT_DEMOD_11AC_80M:
                        case WT_DEMOD_ENUM.WT_DEMOD_11AC_160M:
                        case WT_DEMOD_ENUM.WT_DEMOD_11AC_80_80M:
                        {
                            st11ac_DB vhtFrame = (st11ac_DB)Marshal.PtrToStructure(result.frm, typeof(st11ac_DB));
                            ofdmEvm = vhtFrame.evm;
                            break;
                        }
                        case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                        {
                            stBT_DB btFrame = (stBT_DB)Marshal.PtrToStructure(result.frm, typeof(stBT_DB));
                            // Bluetooth points are copied only when a pointer and a positive count
                            // are present. No constellation reference is read for this type.
                            if ((btFrame.Const != IntPtr.Zero) && (btFrame.Const_Count > 0))
                            {
                                this.m_btSymbolConstData = new stBT_SymbolConst[btFrame.Const_Count];
                                for (int j = 0; j < btFrame.Const_Count; j++)
                                {
                                    this.m_btSymbolConstData[j] = (stBT_SymbolConst)Marshal.PtrToStructure(btFrame.Const + (this.m_sizeOfBtSymbolConstPoint * j), this.m_btSymbolConstType);
                                }
                                this.m_symbolConstValid = true;
                            }
                            break;
                        }
                    }
                }
                // Only the 11a/g, 11n and 11ac cases fill ofdmEvm. The reference holds two doubles
                // per constellation point, and measured points are read one struct at a time at
                // stride m_sizeOfOfdmPoint.
                if ((ofdmEvm.validflag != 0) && (ofdmEvm.sym_cnt > 0) && (ofdmEvm.constell_ref != IntPtr.Zero) && (ofdmEvm.points != IntPtr.Zero))
                {
                    this.m_symbolConstReferenceData = new double[ofdmEvm.constell_refcnt * 2];
                    Marshal.Copy(ofdmEvm.constell_ref, this.m_symbolConstReferenceData, 0, ofdmEvm.constell_refcnt * 2);
                    this.m_signalPoints = new stEVMPoint[ofdmEvm.point_cnt];
                    for (int k = 0; k < ofdmEvm.point_cnt; k++)
                    {
                        this.m_signalPoints[k] = (stEVMPoint)Marshal.PtrToStructure(ofdmEvm.points + (this.m_sizeOfOfdmPoint * k), m_ofdmPointType);
                    }
                    this.m_symbolConstValid = true;
                }
                // Reaching this line means the capture was copied. Valid does not depend on
                // spectrum, power or constellation data.
                this.m_valid = true;
                break;
            }
            // The failed reason is written only on failure; a success leaves the previous text in
            // place.
            if (!this.m_valid)
            {
                this.m_failedReason = LocalResource.Resource1.AnalyseFailedText;
            }
        }

        public bool Valid
        {
            get
            {
                return this.m_valid;
            }
        }

        public string FailedReason
        {
            get
            {
                return this.m_failedReason;
            }
        }

        /// <summary>
        /// Getters return the stored arrays themselves, so callers share them until the next
        /// CopyResult or ClearResult replaces the fields.
        /// </summary>
        public double[] PnData
        {
            get
            {
                return this.m_pnData;
            }
        }

        public int DataFrequnce
        {
            get
            {
                return this.m_dataFrequnce;
            }
        }

        public bool SpectralValid
        {
            get
            {
                return this.m_spectralValid;
            }
        }

        /// <summary>
        /// Two values per mask point, in the order they were copied from the native buffer.
        /// </summary>
        public double[] SpeactralMask
        {
            get
            {
                return this.m_spectralMaskData;
            }
        }

        public int SpeactralSpan
        {
            get
            {
                return this.m_spectralSpan;
            }
        }

        public double SpectralCenterFreq
        {
            get
            {
                return this.m_spectralCenterFrq;
            }
            internal set
            {
                if(this.m_spectralCenterFrq != value)
                {
                    this.m_spectralCenterFrq = value;
                }
            }
        }

        public int SpectralRbw
        {
            get
            {
                return this.m_spectralRbw;
            }
        }

        public double[] SpeactralData
        {
            get
            {
                return this.m_spectralData;
            }
        }

        public bool PowerValid
        {
            get
            {
                return this.m_powerValid;
            }
        }

        /// <summary>
        /// Step between power windows as reported by the native result; it stays 1 until a result
        /// with power data arrives.
        /// </summary>
        public int PowerWindowStep
        {
            get
            {
                return this.m_powerWindowStep;
            }
        }

        public double[] PowerData
        {
            get
            {
                return this.m_powerData;
            }
        }

        public double[] PowerAvarageData
        {
            get
            {
                return this.m_powerAvgData;
            }
        }

        public bool SymbolConstValid
        {
            get
            {
                return this.m_symbolConstValid;
            }
        }

        /// <summary>
        /// Filled by both OFDM and 11b results, with two doubles per reference point.
        /// </summary>
        public double[] SymbolConstReferenceData
        {
            get
            {
                return this.m_symbolConstReferenceData;
            }
        }

        /// <summary>
        /// Filled only for 11a/g, 11n and 11ac frames; 11b points go to EvmPointsFor11b and
        /// Bluetooth points to BTSymbolConstData.
        /// </summary>
        public stEVMPoint[] SignalPoints
        {
            get
            {
                return this.m_signalPoints;
            }
        }

        public st11B_EVMPoint[] EvmPointsFor11b
        {
            get
            {
                return this.m_11bEvmPoints;
            }
        }

        public stBT_SymbolConst[] BTSymbolConstData
        {
            get
            {
                return this.m_btSymbolConstData;
            }
        }

        public string Description
        {
            get
            {
                return this.m_Des;
            }
        }

        /// <summary>
        /// Unknown when the last accepted result had no frame data. A result rejected before the
        /// frame is read leaves the previous type.
        /// </summary>
        public WT_DEMOD_ENUM FrameType
        {
            get
            {
                return this.m_frameType;
            }
        }
    }

}
