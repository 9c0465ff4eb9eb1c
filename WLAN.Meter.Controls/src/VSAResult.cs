/*
 * Copies one analyzer result out of unmanaged buffers into fixed-size managed arrays and summary
 * fields, then exposes them through read-only properties. CopyDataFromVSAResult is the single
 * entry point: it reads the capture, CCDF, power, spectrum and per-frame demodulation data, and
 * sets a validity flag for each group. The FrameType setter swaps the DSSS or Bluetooth result
 * holder whenever the frame type changes, and it does so before the per-type copy that uses them.
 * The arrays are allocated once and overwritten in place on each call, so callers must read only
 * the leading elements given by the matching valid-length property. A static averaging object is
 * shared by every instance.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;
using WLAN.Meter.Common;
using WLAN.Meter.Logging;

using WfmLangRes=WLAN.Meter.LocalResource;
namespace WLAN.Meter.Controls
{
    public class VSAResult
    {
        /// <summary>
        /// Static, so every VSAResult instance feeds the same averaging state when averaging is
        /// enabled and auto-range is off.
        /// </summary>
        public static readonly AveragingVSAResult AvgParameters = new AveragingVSAResult();

        /// <summary>
        /// Caches the unmanaged sizes of the three EVM record structs once; CopyDataFromVSAResult
        /// uses them as byte strides when walking native arrays of these records.
        /// </summary>
        public VSAResult()
        {
            m_sizeOfPoint = Marshal.SizeOf(m_pointType);
            m_sizeOfChannel = Marshal.SizeOf(m_channelType);
            m_sizeOfSymbol = Marshal.SizeOf(m_symbolType);
        }


        public static readonly int MaxCarrierCount = 513;
        public static readonly int MaxSymbolCount = 1401;
        public const int MaxSampleRate = 120;
        /// <summary>
        /// Capture buffers hold two doubles per sample, so the capture array has room for 4800000
        /// doubles while the power arrays hold one value per sample.
        /// </summary>
        public static readonly int MaxCaptureLengthForSample = 2400000;
        public static readonly int MaxCCDFBufferLength = 1000;
        public static readonly int MaxSpectrumBufferLength = 12288;
        public static readonly int MaxSymbolConstReferenceBufferLength = 520;
        /// <summary>
        /// Sized so that every carrier of every symbol fits: 1401 * 513 = 718713 point records,
        /// allocated up front in m_signalPoints.
        /// </summary>
        public static readonly int MaxEvmPointsCount = MaxSymbolCount * MaxCarrierCount;
        /// <summary>
        /// Ramp limits are in points; each ramp array is allocated at twice the limit because each
        /// point is copied as two doubles.
        /// </summary>
        public const int MaxRampOnFilterPoints = 3600;
        public const int MaxRampOnPeakPoints = 3600;
        public const int MaxRampOnMarker1Points = 2400;
        public const int MaxRampOnMarker2Points = 2400;
        public const int MaxRampDownFilterPoints = 3600;
        public const int MaxRampDownPeakPoints = 3600;
        public const int MaxRampDownMarker1Points = 2400;
        public const int MaxRampDownMarker2Points = 2400;

        /// <summary>
        /// raised when the frame type of the captured signal changes
        /// </summary>
        public delegate void VsaSignalTypeChanegdEventHandler(VSAResult sender, WT_DEMOD_ENUM oldType, WT_DEMOD_ENUM newType);

        /// <summary>
        /// Raised from the FrameType setter before the stored type changes, so a handler that reads
        /// FrameType still sees the old value.
        /// </summary>
        public event VsaSignalTypeChanegdEventHandler VsaSignalTypeChanged;

        /// <summary>
        /// Static type handles passed to Marshal.PtrToStructure when copying EVM points, channels
        /// and symbols.
        /// </summary>
        private static readonly Type m_pointType = typeof(stEVMPoint);
        private static readonly Type m_channelType = typeof(stEVMChannel);
        private static readonly Type m_symbolType = typeof(stEVMSym);

        /// <summary>
        /// Unmanaged byte sizes of the three EVM record structs, fixed in the constructor and used
        /// as pointer strides.
        /// </summary>
        private readonly int m_sizeOfPoint;
        private readonly int m_sizeOfChannel;
        private readonly int m_sizeOfSymbol;

        /// <summary>
        /// Overall result flag; set from the event args and cleared when the capture pointers are
        /// missing, which also selects the failure-message path at the end of the copy.
        /// </summary>
        private bool m_valid = false;
        private string m_failedReason = string.Empty;
        private bool m_isAutoRange = true;
        private Type m_resultType;
        private string m_tips = string.Empty;

        /// <summary>
        /// Preallocated for the largest capture; it is set to null when a result arrives without
        /// capture data and reallocated on the next good capture.
        /// </summary>
        private double[] m_capturedData = new double[MaxCaptureLengthForSample * 2];
        private double[] m_capturedDatamv;
        private int m_dataFrequnce;
        private double m_triggerPower;
        private double m_refrenceLevel;
        /// <summary>
        /// Starts as unknown, so the first 11B or Bluetooth result is always a change and creates
        /// the matching result holder.
        /// </summary>
        private WT_DEMOD_ENUM m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;
        private int m_validCaptureDataLength;

        private bool m_frmValid;
        private int m_frmStart;
        private int m_frmEnd;
        private PackageInfo m_packageInfo;

        private bool m_ccdfValid = false;
        /// <summary>
        /// CCDF curve and its mask share one length, because both are copied with the same clamped
        /// count.
        /// </summary>
        private double[] m_ccdfBuffer = new double[MaxCCDFBufferLength];
        private double[] m_ccdfMaskBuffer = new double[MaxCCDFBufferLength];
        private double m_ccdfStart;
        /// <summary>
        /// Holds the step of the last copied CCDF curve; 0.1 is only the value before any CCDF has
        /// been received.
        /// </summary>
        private double m_ccdfScale = 0.1;

        private int m_validCcdfBufferLength;
        private int m_vaildCcdfMaskBufferLength;

        /// <summary>
        /// Shown text for average frame power; "--" is restored when a CCDF is copied and replaced
        /// by a two-decimal value when a frame is detected.
        /// </summary>
        private string m_ccdfAvgPower = "--";

        private bool m_powerValid = false;
        /// <summary>
        /// Per-sample power and windowed average power; their valid lengths are set separately, the
        /// first from the capture count and the second from the window count.
        /// </summary>
        private double[] m_powerData = new double[MaxCaptureLengthForSample];
        private double[] m_powerAvgData = new double[MaxCaptureLengthForSample];
        private int m_powerWindowStep = 1;
        private int m_vaildPowerDataLength;
        private int m_vaildPowerAvgDataLength;
        /// <summary>
        /// Default pre-trigger time used until a capture with data overwrites it.
        /// </summary>
        private double m_powerPreTime = 10f;


        private bool m_spectralValid = false;
        private int m_spectralRbw;
        /// <summary>
        /// Spectrum mask holds two doubles per mask point, so it is sized at twice the spectrum
        /// buffer.
        /// </summary>
        private double[] m_spectralMaskData = new double[MaxSpectrumBufferLength * 2];
        private int m_spectralSpan = 40;
        private int m_vaildSpectralDataLength;
        private int m_vaildSpectralMaskDataLength;
        private double m_spectralCenterFrq = 2.412e+9;
        private int m_obwStartFreq;
        private int m_obwEndFreq;

        private double[] m_spectralData = new double[MaxSpectrumBufferLength];
        private spectral_type m_spect;

        private bool m_symbolConstValid;
        private double[] m_symbolConstReferenceData = new double[MaxSymbolConstReferenceBufferLength];
        private int m_vaildReferenceDataLength;

        /// <summary>
        /// Filled one record at a time from native memory; only the first m_vaildPointCount entries
        /// belong to the current result.
        /// </summary>
        private stEVMPoint[] m_signalPoints = new stEVMPoint[MaxEvmPointsCount];
        private int m_vaildPointCount;

        private bool m_evmValid;
        /// <summary>
        /// Default EVM limit, replaced by the OFDM EVM specification or by the DSSS package info
        /// when those results are valid.
        /// </summary>
        private double m_evmSpecification = -28;
        private stEVMChannel[] m_evmOfChannels = new stEVMChannel[MaxCarrierCount];
        private int m_vaildChannelCount;
        private stEVMSym[] m_evmOfSymbols = new stEVMSym[MaxSymbolCount];
        private int m_vaildSymbolCount;


        /// <summary>
        /// EVM summary of the last OFDM frame; its validflag is zeroed on every copy so 11B,
        /// Bluetooth or non-frame results never reuse a previous OFDM EVM.
        /// </summary>
        private stEVM m_evm;
        private st11AG_LSig m_lSig;
        private stMisc m_misc;
        private st11N_HTSig m_htSig;
        private bool m_lSigValid;
        private bool m_htSigValid;
        private bool m_vhtSigValid;

        private bool m_dataBurstValid;
        private st11N_DataBurstInfo[] m_dataBurst;
        private st11AG_DB m_frameAg;
        private st11B_DB m_frameB;
        private st11N_DB m_frameN;
        private st11ac_DB m_frameAC;

        private bool m_channelResponseValid;
        private stChannelResponse[] m_channelResponseAmp;
        private stChannelResponse[] m_channelResponsePhase;
        private stChannelResponse[] m_channelResponseMaskUp;
        private stChannelResponse[] m_channelResponseMaskDown;

        private bool m_rampOnValid = false;
        private double m_rampOnTime;
        /// <summary>
        /// Interleaved buffer of two doubles per ramp point; the valid point count must be doubled
        /// to get the number of filled doubles.
        /// </summary>
        private double[] m_rampOnFilter = new double[MaxRampOnFilterPoints * 2];
        private int m_validRampOnFilterPoints;

        private double[] m_rampOnPeak = new double[MaxRampOnPeakPoints * 2];
        private int m_validRampOnPeakPoints;

        private double[] m_rampOnMarker1 = new double[MaxRampOnMarker1Points * 2];
        private int m_validRampOnMarker1Points;

        private double[] m_rampOnMarker2 = new double[MaxRampOnMarker2Points * 2];
        private int m_validRampOnMarker2Points;

        private bool m_rampDownValid = false;
        private double m_rampDownTime;
        private double[] m_rampDownFilter = new double[MaxRampDownFilterPoints * 2];
        private int m_validRampDownFilterPoints;

        private double[] m_rampDownPeak = new double[MaxRampDownPeakPoints * 2];
        private int m_validRampDownPeakPoints;

        private double[] m_rampDownMarker1 = new double[MaxRampDownMarker1Points * 2];
        private int m_validRampDownMarker1Points;

        private double[] m_rampDownMarker2 = new double[MaxRampDownMarker2Points * 2];
        private int m_validRampDownMarker2Points;

        /// <summary>
        /// Non-null only while the frame type is 11B, and Bluetooth info only while it is
        /// Bluetooth; the FrameType setter keeps this pairing.
        /// </summary>
        private DsssResult m_dsssResult;

        private BluetoothInfo m_btInfo;

        public bool ResultValid { get { return m_valid; } }

        public bool IsAutoRange { get { return m_isAutoRange; } }

        public Type ResultType { get { return m_resultType; } }

        public string FaildReason { get { return m_failedReason; } }

        public string Tips { get { return m_tips; } }

        /// <summary>
        /// Returns the live buffer, which the next copy overwrites in place; it can be null after a
        /// result that had no capture data.
        /// </summary>
        public double[] CapturedData { get { return m_capturedData; } }

        public double[] CapturedDatamV { get { return m_capturedDatamv; } }

        public int VaildCaptureDataLength { get { return m_validCaptureDataLength; } }

        public int DataFrequnce { get { return m_dataFrequnce; } }

        public bool FrameFValid { get { return m_frmValid; } }

        public int FrameStart { get { return m_frmStart; } }

        public int FrameEnd { get { return m_frmEnd; } }

        public double TriggerPower { get { return m_triggerPower; } }

        public double ReferenceLevel { get { return m_refrenceLevel; } }

        public bool CCDFValid { get { return m_ccdfValid; } }

        /// <summary>
        /// Live buffer; only the first VaildCCDFDataLength values belong to the current result, and
        /// the rest may be left from earlier results.
        /// </summary>
        public double[] CCDFData { get { return m_ccdfBuffer; } }

        public int VaildCCDFDataLength { get { return m_validCcdfBufferLength; } }

        public double[] CCDFMaskData { get { return m_ccdfMaskBuffer; } }

        public int VaildCCDFMaskDataLength { get { return m_vaildCcdfMaskBufferLength; } }

        public double CCDFScale { get { return m_ccdfScale; } }

        public double CCDFStart { get { return m_ccdfStart; } }

        public string CCDFAvgPower { get { return m_ccdfAvgPower; } }

        /// <summary>
        /// Reading is public, but only CopyDataFromVSAResult assigns it, either from the frame
        /// buffer or from the demod mode.
        /// </summary>
        public WT_DEMOD_ENUM FrameType
        {
            get
            {
                return m_frameType;
            }
            // Does nothing when the value is unchanged, so an unchanged 11B or Bluetooth type
            // keeps its existing holder object, which the copy method clears instead.
            private set
            {
                if (m_frameType != value)
                {
                    // The event fires before the holders are rebuilt and before m_frameType is
                    // updated, so handlers receive both old and new types explicitly.
                    if (VsaSignalTypeChanged != null)
                    {
                        VsaSignalTypeChanged(this, m_frameType, value);
                    }
                    // A new holder is created for 11B or Bluetooth, and both are dropped for any
                    // other type. For example, a change from 11B to 11AG leaves DsssInfo and
                    // BtInfo null.
                    switch (value)
                    {
                        case WT_DEMOD_ENUM.WT_DEMOD_11B:
                            m_dsssResult = new DsssResult();
                            m_btInfo = null;
                            break;
                        case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                            m_dsssResult = null;
                            m_btInfo = new BluetoothInfo();
                            break;
                        default:
                            m_dsssResult = null;
                            m_btInfo = null;
                            break;
                    }
                    // Stored last, so the switch in CopyDataFromVSAResult that follows this
                    // assignment sees the new type with its holder already in place.
                    m_frameType = value;
                }

            }
        }

        public double EvmSpecification { get { return m_evmSpecification; } }

        public PackageInfo PackageReslut { get { return m_packageInfo; } }

        public bool PowerValid { get { return m_powerValid; } }

        public double[] PowerData { get { return m_powerData; } }

        public int VaildPowerDataLength { get { return m_vaildPowerDataLength; } }

        public int PowerWindowStep { get { return m_powerWindowStep; } }

        public double[] PowerAvarageData { get { return m_powerAvgData; } }

        public int VaildPowerAvgDataLength { get { return m_vaildPowerAvgDataLength; } }

        public double PowerPreTime { get { return m_powerPreTime; } }

        public bool SpectralValid { get { return m_spectralValid; } }

        public int SpectralSpan { get { return m_spectralSpan; } }

        public int SpectralRbw { get { return m_spectralRbw; } }

        public double SpectralCenterFre { get { return m_spectralCenterFrq; } }

        /// <summary>
        /// The OBW edges are stored as integers and widened to double here.
        /// </summary>
        public double SpectralObwStartFre { get { return m_obwStartFreq; } }

        public double SpectralObwEndFre { get { return m_obwEndFreq; } }

        public spectral_type SpectrumStruct { get { return m_spect; } }

        public double[] SpectralData { get { return m_spectralData; } }

        public int VaildSpectralDataLength { get { return m_vaildSpectralDataLength; } }

        public double[] SpectralMaskData { get { return m_spectralMaskData; } }

        public int VaildSpectralMaskLength { get { return m_vaildSpectralMaskDataLength; } }

        public bool SymbolConstValid { get { return m_symbolConstValid; } }

        public double[] SymbolConstReferenceData { get { return m_symbolConstReferenceData; } }

        public int VaildSymbolConstReferenceDataLength { get { return m_vaildReferenceDataLength; } }

        public stEVMPoint[] SignalPoints { get { return m_signalPoints; } }

        public int VaildSignalPointsCount { get { return m_vaildPointCount; } }

        public bool EvmValid { get { return m_evmValid; } }

        public stEVMChannel[] ChannelEvm { get { return m_evmOfChannels; } }

        public int VaildChannelCount { get { return m_vaildChannelCount; } }

        public stEVMSym[] SymbolEvm { get { return m_evmOfSymbols; } }

        public int VaildSymbolCount { get { return m_vaildSymbolCount; } }

        public bool LSignalValid { get { return m_lSigValid; } }

        public st11AG_LSig LSignal { get { return m_lSig; } }

        public bool HTSignalValid { get { return m_htSigValid; } }

        public bool VHTSignalValid { get { return m_vhtSigValid; } }

        public st11N_HTSig HTSignal { get { return m_htSig; } }

        public bool DataBurstValid { get { return m_dataBurstValid; } }

        public st11N_DataBurstInfo[] DataBurst { get { return m_dataBurst; } }

        public st11N_DB FrameN { get { return m_frameN; } }

        public st11ac_DB FrameAC { get { return m_frameAC; } }

        public bool ChannelResponseValid { get { return m_channelResponseValid; } }

        public stChannelResponse[] ChannelResponseAmp { get { return m_channelResponseAmp; } }

        public stChannelResponse[] ChannelResponsePhase { get { return m_channelResponsePhase; } }

        public stChannelResponse[] ChannelResponseMaskUp { get { return m_channelResponseMaskUp; } }

        public stChannelResponse[] ChannelResponseMaskDown { get { return m_channelResponseMaskDown; } }

        public bool RampOnValid { get { return m_rampOnValid; } }

        public double RampOnTime { get { return m_rampOnTime; } }

        public double[] RampOnFilter { get { return m_rampOnFilter; } }

        public int ValidRampOnFilterPoints { get { return m_validRampOnFilterPoints; } }

        public double[] RampOnPeak { get { return m_rampOnPeak; } }

        public int ValidRampOnPeakPoints { get { return m_validRampOnPeakPoints; } }

        public double[] RampOnMarker1 { get { return m_rampOnMarker1; } }

        public int ValidRampOnMarker1Points { get { return m_validRampOnMarker1Points; } }

        public double[] RampOnMarker2 { get { return m_rampOnMarker2; } }

        public int ValidRampOnMarker2Points { get { return m_validRampOnMarker2Points; } }

        public bool RampDownValid { get { return m_rampDownValid; } }

        public double RampDownTime { get { return m_rampDownTime; } }

        public double[] RampDownFilter { get { return m_rampDownFilter; } }

        public int ValidRampDownFilterPoints { get { return m_validRampDownFilterPoints; } }

        public double[] RampDownPeak { get { return m_rampDownPeak; } }

        public int ValidRampDownPeakPoints { get { return m_validRampDownPeakPoints; } }

        public double[] RampDownMarker1 { get { return m_rampDownMarker1; } }

        public int ValidRampDownMarker1Points { get { return m_validRampDownMarker1Points; } }

        public double[] RampDownMarker2 { get { return m_rampDownMarker2; } }

        public int ValidRampDownMarker2Points { get { return m_validRampDownMarker2Points; } }

        /// <summary>
        /// Null unless the current frame type is 11B; callers must check before use.
        /// </summary>
        public DsssResult DsssInfo { get { return m_dsssResult; } }

        public BluetoothInfo BtInfo { get { return m_btInfo; } }

        /// <summary>
        /// Copies every result group out of e.Result when it is an RxOutData and the args are
        /// valid. Each group's flag is cleared before its copy and set only after its pointers and
        /// counts pass the checks. If the result ends up invalid, a localized failure text is
        /// looked up from e.FaildReason.
        /// </summary>
        public void CopyDataFromVSAResult(TestCompleteEventArgs e)
        {
            // Package validity is cleared up front, so it stays false unless a demodulation branch
            // below sets it.
            m_valid = e.Valid;
            m_tips = e.Tips;
            m_packageInfo.Valid = false;
            m_isAutoRange = e.IsAutoRange;

            //避免最后一个频点执行完后，重复执行以下代码块
            for (int i = 0; i < 1 && m_valid; i++)
            {
                //Capture data
                m_resultType = e.ResultType;
                // The enclosing loop runs at most once and only while m_valid is true; it is there
                // so the missing-capture branch can leave with break and skip all later copying.
                if (m_resultType == typeof(RxOutData))
                {
                    RxOutData rxOutData = (RxOutData)e.Result;
                    // One count drives both the capture copy (two doubles per sample) and the
                    // power copy (one value per sample).
                    int totalPointCount = rxOutData.capturecnt;
                    // Set from STBC fields of 11N or 11AC frames; it stays false for other types
                    // and later limits whether pilot EVM is reported.
                    bool multiplexing = false;
                    // Both the plain and the millivolt capture pointers must be present; if either
                    // is missing the whole result is dropped.
                    if (rxOutData.pkg.capturedata_mv != IntPtr.Zero && rxOutData.capturedata != IntPtr.Zero)
                    {
                        // Doubled because each sample is two doubles, then clamped to the buffer.
                        // For example, 3000000 samples give min(6000000, 4800000) = 4800000
                        // doubles copied.
                        m_validCaptureDataLength = Math.Min(totalPointCount * 2, MaxCaptureLengthForSample * 2);
                        // Needed because the failure branch below nulls the buffer, and
                        // Marshal.Copy requires a real destination array.
                        if (m_capturedData == null)
                        {
                            m_capturedData = new double[MaxCaptureLengthForSample * 2];
                        }
                        Marshal.Copy(rxOutData.capturedata, m_capturedData, 0, m_validCaptureDataLength);
                        m_dataFrequnce = rxOutData.adc_freq;
                        // Trigger power is reported with the external gain subtracted. For
                        // example, -20 with extgain 10 gives -30.
                        m_triggerPower = rxOutData.trig_pwr - rxOutData.extgain;
                        m_refrenceLevel = rxOutData.RefrenceLevel;
                        // The trigger pre-time is the trigger sample index over the ADC rate,
                        // scaled by one million. Example: trig_point 1200 at adc_freq 120000000
                        // gives 10. A zero adc_freq yields Infinity or NaN here rather than an
                        // exception.
                        m_powerPreTime = rxOutData.trig_point/m_dataFrequnce*1000000f;
                    }
                    else
                    {
                        // The failure reason is set on the event args, so the lookup at the end of
                        // this method reads InvalidResult.
                        LogProcess.WriteLogging(LoggingType.Error, "RxOut.capturedata is null");
                        //如果是空的采捕数据，直接丢弃掉不做数据处理
                        e.FaildReason = RxFailedType.InvalidResult;
                        // m_valid is cleared before break, so the end of the method builds the
                        // failure text and the loop condition also stops.
                        m_capturedData = null;
                        m_valid = false;
                        break;
                    }

                    // Only the first detected frame's start and end indices are kept.
                    m_frmValid = false;
                    if (rxOutData.pkg.frmcnt > 0)
                    {
                        m_frmValid = true;
                        m_frmStart = rxOutData.pkg.frmstart[0];
                        m_frmEnd = rxOutData.pkg.frmend[0];
                    }

                    // The number of CCDF points is the span divided by the step, truncated. For
                    // example, start 0, end 20 and scale 0.5 give 40 points.
                    int ccdfCount = (int)((rxOutData.pwr.frm_ccdf_end - rxOutData.pwr.frm_ccdf_start) / rxOutData.pwr.frm_ccdf_scale);
                    m_ccdfValid = false;
                    // A zero or negative count, or either native array missing, leaves CCDFValid
                    // false while the old buffer contents stay in place.
                    if (ccdfCount > 0 && rxOutData.pwr.frm_ccdf != IntPtr.Zero && rxOutData.pwr.ccdf_mask != IntPtr.Zero)
                    {
                        // Clamped to 1000, and the same count is used for the mask, which assumes
                        // the native mask has at least as many points as the curve.
                        ccdfCount = Math.Min(ccdfCount, MaxCCDFBufferLength);
                        m_validCcdfBufferLength = ccdfCount;
                        m_vaildCcdfMaskBufferLength = ccdfCount;
                        m_ccdfScale = rxOutData.pwr.frm_ccdf_scale;
                        m_ccdfStart = rxOutData.pwr.frm_ccdf_start;
                        m_ccdfAvgPower = "--";
                        Marshal.Copy(rxOutData.pwr.frm_ccdf, m_ccdfBuffer, 0, ccdfCount);
                        Marshal.Copy(rxOutData.pwr.ccdf_mask, m_ccdfMaskBuffer, 0, ccdfCount);
                        m_ccdfValid = true;
                    }
                    m_powerValid = false;
                    // Both the per-sample power and the window-average arrays must exist, and
                    // there must be at least one window.
                    if (rxOutData.pwr.pwr_dbm != IntPtr.Zero && rxOutData.pkg.pwrwin_avg_dbm != IntPtr.Zero
                        && rxOutData.pkg.pwrwin_cnt > 0)
                    {
                        m_powerWindowStep = rxOutData.pkg.pwrwin_step;
                        // Clamped to 2400000 power values, one per captured sample.
                        m_vaildPowerDataLength = Math.Min(totalPointCount, MaxCaptureLengthForSample);
                        Marshal.Copy(rxOutData.pwr.pwr_dbm, m_powerData, 0, m_vaildPowerDataLength);

                        // The window-average length comes from the window count and is independent
                        // of the sample count.
                        m_vaildPowerAvgDataLength = Math.Min(rxOutData.pkg.pwrwin_cnt, MaxCaptureLengthForSample);
                        Marshal.Copy(rxOutData.pkg.pwrwin_avg_dbm, m_powerAvgData, 0, m_vaildPowerAvgDataLength);
                        m_powerValid = true;
                    }

                    m_spectralValid = false;
                    // Mask and spectrum counts must both be positive and both pointers set before
                    // any spectrum field changes, so a partial spectrum leaves every earlier value
                    // untouched.
                    if (rxOutData.spect.spectral_mask_pointcnt > 0
                        && rxOutData.spect.spectral_all_cnt > 0
                        && rxOutData.spect.spectral_mask != IntPtr.Zero
                        && rxOutData.spect.spectral_all_dbr != IntPtr.Zero)
                    {
                        m_spectralSpan = rxOutData.spect.spectral_span;
                        m_spectralCenterFrq = rxOutData.rf_center_freq;
                        m_spectralRbw = rxOutData.spect.spectral_rbw;
                        //OBW
                        m_obwStartFreq = rxOutData.spect.obw_startfreq;
                        m_obwEndFreq = rxOutData.spect.obw_endfreq;
                        m_spect = rxOutData.spect;
                        // Two doubles per mask point, clamped to 24576 doubles. For example, 100
                        // mask points copy 200 values.
                        m_vaildSpectralMaskDataLength = Math.Min(rxOutData.spect.spectral_mask_pointcnt * 2, MaxSpectrumBufferLength * 2);
                        Marshal.Copy(rxOutData.spect.spectral_mask, m_spectralMaskData, 0, m_vaildSpectralMaskDataLength);

                        // Spectrum values are one double each, clamped to 12288.
                        m_vaildSpectralDataLength = Math.Min(rxOutData.spect.spectral_all_cnt, MaxSpectrumBufferLength);
                        Marshal.Copy(rxOutData.spect.spectral_all_dbr, m_spectralData, 0, m_vaildSpectralDataLength);

                        // LO leakage is written into the package info only when the spectrum is
                        // valid.
                        m_packageInfo.LOLeakage = rxOutData.spect.LO_Leakage;
                        m_spectralValid = true;
                    }

                    // Every demodulation flag is cleared before decoding, so a result of a
                    // different type or one without a frame never reports a previous frame's data
                    // as valid.
                    m_evm.validflag = 0;
                    m_lSigValid = false;
                    m_htSigValid = false;
                    m_vhtSigValid = false;
                    m_dataBurstValid = false;
                    m_channelResponseValid = false;
                    m_symbolConstValid = false;
                    m_evmValid = false;
                    m_rampOnValid = false;
                    m_rampDownValid = false;

                    // The averaged EVM, frame power and frequency-error groups are also marked
                    // invalid, and later blocks set them back only when their data is present.
                    m_packageInfo.AvgResult.EVM.EvmValid = false;
                    m_packageInfo.AvgResult.Power.FramePowerValid = false;
                    m_packageInfo.AvgResult.FreqError.FeqValid = false;
                    // Reusing the holders requires clearing them, because the FrameType setter
                    // only replaces them when the type changes.
                    if (m_dsssResult != null)
                    {
                        m_dsssResult.ClearResult();
                    }
                    if (m_btInfo != null)
                    {
                        m_btInfo.Valid = false;
                    }

                    // A native frame structure exists only when a frame was demodulated; otherwise
                    // the type comes from the requested demod mode in the else branch.
                    if (rxOutData.frm != IntPtr.Zero)
                    {
                        // The type is read as an int at a fixed byte offset in the frame buffer
                        // and assigned through the setter, so the DSSS or Bluetooth holder exists
                        // before the switch uses it.
                        FrameType = (WT_DEMOD_ENUM)Marshal.PtrToStructure(rxOutData.frm + 0x14000, typeof(int));
                        // Each case marshals the whole native frame into the struct for that type
                        // and copies the parts it needs. An unknown or unlisted type matches no
                        // case and leaves all demodulation flags false.
                        switch (m_frameType)
                        {
                            case WT_DEMOD_ENUM.WT_DEMOD_11AG:
                                m_frameAg = (st11AG_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(st11AG_DB));
                                m_evm = m_frameAg.evm;
                                m_lSig = m_frameAg.l_sig;
                                m_misc = m_frameAg.misc;
                                m_channelResponseAmp = m_misc.channel_response_amp;
                                m_channelResponseMaskUp = m_misc.channel_response_amp_maskup;
                                m_channelResponseMaskDown = m_misc.channel_response_amp_maskdown;
                                // For 11a/g, the package counts as decoded when the L-SIG valid
                                // flag is nonzero, and rate, symbols, PSDU bytes, coding and
                                // modulation are then taken from L-SIG.
                                m_packageInfo.Valid = (m_lSig.validflag == 0 ? false : true);
                                if (m_packageInfo.Valid)
                                {
                                    m_packageInfo.DataRate = m_lSig.data_rate;
                                    m_packageInfo.OfdmInfo.SymbolCount = m_lSig.symbol_cnt;
                                    m_packageInfo.BytesCountInPSUD = m_lSig.psdu_bytecnt;
                                    m_packageInfo.OfdmInfo.CodingRate = m_lSig.code_rate;
                                    m_packageInfo.OfdmInfo.ModulationType = m_lSig.modulate;
                                    m_packageInfo.CrestFactor = rxOutData.pwr.crest_factor;
                                }
                                // L-SIG and channel response are flagged valid even when the L-SIG
                                // check failed; only the package fields depend on that check.
                                m_lSigValid = true;
                                m_channelResponseValid = true;
                                break;
                            case WT_DEMOD_ENUM.WT_DEMOD_11B:
                                m_frameB = (st11B_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(st11B_DB));

                                // The ramp-on data is copied only when all four curves have a
                                // pointer and a positive length; one missing curve leaves
                                // RampOnValid false.
                                if (m_frameB.rampon.filt != IntPtr.Zero && m_frameB.rampon.filt_len > 0
                                    && m_frameB.rampon.peak != IntPtr.Zero && m_frameB.rampon.peak_len > 0
                                    && m_frameB.rampon.mark1 != IntPtr.Zero && m_frameB.rampon.mark1_len > 0
                                    && m_frameB.rampon.mark2 != IntPtr.Zero && m_frameB.rampon.mark2_len > 0)
                                {
                                    // Each curve is clamped to its own limit and copied as two
                                    // doubles per point. For example, filt_len 4000 gives 3600
                                    // points and 7200 doubles.
                                    m_validRampOnFilterPoints = Math.Min(m_frameB.rampon.filt_len, MaxRampOnFilterPoints);
                                    Marshal.Copy(m_frameB.rampon.filt, m_rampOnFilter, 0, m_validRampOnFilterPoints * 2);
                                    m_validRampOnPeakPoints = Math.Min(m_frameB.rampon.peak_len, MaxRampOnPeakPoints);
                                    Marshal.Copy(m_frameB.rampon.peak, m_rampOnPeak, 0, m_validRampOnPeakPoints * 2);
                                    m_validRampOnMarker1Points = Math.Min(m_frameB.rampon.mark1_len, MaxRampOnMarker1Points);
                                    Marshal.Copy(m_frameB.rampon.mark1, m_rampOnMarker1, 0, m_validRampOnMarker1Points * 2);
                                    m_validRampOnMarker2Points = Math.Min(m_frameB.rampon.mark2_len, MaxRampOnMarker2Points);
                                    Marshal.Copy(m_frameB.rampon.mark2, m_rampOnMarker2, 0, m_validRampOnMarker2Points * 2);

                                    m_rampOnTime = m_frameB.rampon.ramp_time;
                                    m_rampOnValid = true;
                                }

                                if (m_frameB.rampdown.filt != IntPtr.Zero && m_frameB.rampdown.filt_len > 0
                                    && m_frameB.rampdown.peak != IntPtr.Zero && m_frameB.rampdown.peak_len > 0
                                    && m_frameB.rampdown.mark1 != IntPtr.Zero && m_frameB.rampdown.mark1_len > 0
                                    && m_frameB.rampdown.mark2 != IntPtr.Zero && m_frameB.rampdown.mark2_len > 0)
                                {
                                    m_validRampDownFilterPoints = Math.Min(m_frameB.rampdown.filt_len, MaxRampDownFilterPoints);
                                    Marshal.Copy(m_frameB.rampdown.filt, m_rampDownFilter, 0, m_validRampDownFilterPoints * 2);
                                    m_validRampDownPeakPoints = Math.Min(m_frameB.rampdown.peak_len, MaxRampDownPeakPoints);
                                    Marshal.Copy(m_frameB.rampdown.peak, m_rampDownPeak, 0, m_validRampDownPeakPoints * 2);
                                    m_validRampDownMarker1Points = Math.Min(m_frameB.rampdown.mark1_len, MaxRampDownMarker1Points);
                                    Marshal.Copy(m_frameB.rampdown.mark1, m_rampDownMarker1, 0, m_validRampDownMarker1Points * 2);
                                    m_validRampDownMarker2Points = Math.Min(m_frameB.rampdown.mark2_len, MaxRampDownMarker2Points);
                                    Marshal.Copy(m_frameB.rampdown.mark2, m_rampDownMarker2, 0, m_validRampDownMarker2Points * 2);

                                    m_rampDownTime = m_frameB.rampdown.ramp_time;
                                    m_rampDownValid = true;
                                }

                                // Relies on the setter having created m_dsssResult for 11B. Crest
                                // factor and EVM limit are updated only when the DSSS copy reports
                                // success.
                                if (m_dsssResult.CopyFromDsssResult(m_frameB, ref m_packageInfo))
                                {
                                    m_packageInfo.CrestFactor = rxOutData.pwr.crest_factor;
                                    m_evmSpecification = m_packageInfo.EvmSpecification;
                                }

                                break;
                            // The 11n 20 MHz and 40 MHz cases are handled the same way: package
                            // validity follows the HT-SIG CRC, and the rate fields come from the
                            // common result block rather than from L-SIG.
                            case WT_DEMOD_ENUM.WT_DEMOD_11N_20M:
                                m_frameN = (st11N_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(st11N_DB));
                                m_evm = m_frameN.evm;
                                m_lSig = m_frameN.l_sig;
                                m_misc = m_frameN.misc;
                                m_htSig = m_frameN.ht_sig;
                                // Any nonzero STBC count marks the frame as multiplexed for the
                                // pilot-EVM decision below.
                                multiplexing = m_frameN.ht_sig.STBC_num == 0 ? false : true;
                                m_dataBurst = m_frameN.burstinfo;
                                m_channelResponseAmp = m_misc.channel_response_amp;
                                m_channelResponseMaskUp = m_misc.channel_response_amp_maskup;
                                m_channelResponseMaskDown = m_misc.channel_response_amp_maskdown;
                                // HT-SIG, L-SIG, data burst and channel response flags are all set
                                // even when the CRC failed; only the package fields depend on the
                                // CRC.
                                m_packageInfo.Valid = (m_frameN.ht_sig.crc_passed == 0 ? false : true);
                                if (m_packageInfo.Valid)
                                {
                                    m_packageInfo.DataRate = m_frameN.comm_result.data_rate;
                                    m_packageInfo.OfdmInfo.SymbolCount = m_frameN.comm_result.symbol_cnt;
                                    m_packageInfo.BytesCountInPSUD = m_frameN.comm_result.psdu_bytecnt;
                                    m_packageInfo.OfdmInfo.CodingRate = m_frameN.comm_result.code_rate;
                                    m_packageInfo.OfdmInfo.ModulationType = m_frameN.comm_result.modulate;
                                    m_packageInfo.CrestFactor = rxOutData.pwr.crest_factor;
                                }
                                m_dataBurstValid = true;
                                m_htSigValid = true;
                                m_lSigValid = true;
                                m_channelResponseValid = true;
                                break;
                            case WT_DEMOD_ENUM.WT_DEMOD_11N_40M:
                                m_frameN = (st11N_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(st11N_DB));
                                m_evm = m_frameN.evm;
                                m_lSig = m_frameN.l_sig;
                                m_misc = m_frameN.misc;
                                m_htSig = m_frameN.ht_sig;
                                multiplexing = m_frameN.ht_sig.STBC_num == 0 ? false : true;
                                m_dataBurst = m_frameN.burstinfo;
                                m_channelResponseAmp = m_misc.channel_response_amp;
                                m_channelResponseMaskUp = m_misc.channel_response_amp_maskup;
                                m_channelResponseMaskDown = m_misc.channel_response_amp_maskdown;
                                m_packageInfo.Valid = (m_frameN.ht_sig.crc_passed == 0 ? false : true);
                                if (m_packageInfo.Valid)
                                {
                                    m_packageInfo.DataRate = m_frameN.comm_result.data_rate;
                                    m_packageInfo.OfdmInfo.SymbolCount = m_frameN.comm_result.symbol_cnt;
                                    m_packageInfo.BytesCountInPSUD = m_frameN.comm_result.psdu_bytecnt;
                                    m_packageInfo.OfdmInfo.CodingRate = m_frameN.comm_result.code_rate;
                                    m_packageInfo.OfdmInfo.ModulationType = m_frameN.comm_result.modulate;
                                    m_packageInfo.CrestFactor = rxOutData.pwr.crest_factor;
                                }
                                m_dataBurstValid = true;
                                m_htSigValid = true;
                                m_lSigValid = true;
                                m_channelResponseValid = true;
                                break;
                            // All 11ac bandwidths share one layout. Package validity needs both a
                            // valid L-SIG and a passed VHT-SIG-A CRC, and multiplexing follows the
                            // SIG-A STBC field.
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_20M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_40M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_80M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_160M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_80_80M:
                                m_frameAC = (st11ac_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(st11ac_DB));
                                m_evm = m_frameAC.evm;
                                m_lSig = m_frameAC.l_sig;
                                m_misc = m_frameAC.misc;
                                multiplexing = m_frameAC.vht_sig_a.STBC == 0 ? false : true;
                                m_channelResponseAmp = m_misc.channel_response_amp;
                                m_channelResponseMaskUp = m_misc.channel_response_amp_maskup;
                                m_channelResponseMaskDown = m_misc.channel_response_amp_maskdown;
                                m_packageInfo.Valid = m_lSig.validflag != 0 && m_frameAC.vht_sig_a.crc_passed != 0;
                                if (m_packageInfo.Valid)
                                {
                                    m_packageInfo.DataRate = m_frameAC.DataRate;
                                    m_packageInfo.OfdmInfo.SymbolCount = m_frameAC.symbol_cnt;
                                    m_packageInfo.BytesCountInPSUD = m_frameAC.psdu_cnt;
                                    m_packageInfo.OfdmInfo.CodingRate = m_frameAC.CodeRate;
                                    m_packageInfo.OfdmInfo.ModulationType = m_frameAC.Modulation;
                                    m_packageInfo.CrestFactor = rxOutData.pwr.crest_factor;
                                }
                                m_vhtSigValid = true;
                                m_lSigValid = true;
                                m_channelResponseValid = true;
                                break;
                            case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                                // Bluetooth frames go into a local struct instead of a field; only
                                // the ramps and the BluetoothInfo copy keep data from them.
                                stBT_DB frameBT = (stBT_DB)Marshal.PtrToStructure(rxOutData.frm, typeof(stBT_DB));

                                if (frameBT.rampon.filt != IntPtr.Zero && frameBT.rampon.filt_len > 0
                                    && frameBT.rampon.peak != IntPtr.Zero && frameBT.rampon.peak_len > 0
                                    && frameBT.rampon.mark1 != IntPtr.Zero && frameBT.rampon.mark1_len > 0
                                    && frameBT.rampon.mark2 != IntPtr.Zero && frameBT.rampon.mark2_len > 0)
                                {
                                    m_validRampOnFilterPoints = Math.Min(frameBT.rampon.filt_len, MaxRampOnFilterPoints);
                                    Marshal.Copy(frameBT.rampon.filt, m_rampOnFilter, 0, m_validRampOnFilterPoints * 2);
                                    m_validRampOnPeakPoints = Math.Min(frameBT.rampon.peak_len, MaxRampOnPeakPoints);
                                    Marshal.Copy(frameBT.rampon.peak, m_rampOnPeak, 0, m_validRampOnPeakPoints * 2);
                                    m_validRampOnMarker1Points = Math.Min(frameBT.rampon.mark1_len, MaxRampOnMarker1Points);
                                    Marshal.Copy(frameBT.rampon.mark1, m_rampOnMarker1, 0, m_validRampOnMarker1Points * 2);
                                    m_validRampOnMarker2Points = Math.Min(frameBT.rampon.mark2_len, MaxRampOnMarker2Points);
                                    Marshal.Copy(frameBT.rampon.mark2, m_rampOnMarker2, 0, m_validRampOnMarker2Points * 2);

                                    m_rampOnTime = frameBT.rampon.ramp_time;
                                    m_rampOnValid = true;
                                }

                                if (frameBT.rampdown.filt != IntPtr.Zero && frameBT.rampdown.filt_len > 0
                                    && frameBT.rampdown.peak != IntPtr.Zero && frameBT.rampdown.peak_len > 0
                                    && frameBT.rampdown.mark1 != IntPtr.Zero && frameBT.rampdown.mark1_len > 0
                                    && frameBT.rampdown.mark2 != IntPtr.Zero && frameBT.rampdown.mark2_len > 0)
                                {
                                    m_validRampDownFilterPoints = Math.Min(frameBT.rampdown.filt_len, MaxRampDownFilterPoints);
                                    Marshal.Copy(frameBT.rampdown.filt, m_rampDownFilter, 0, m_validRampDownFilterPoints * 2);
                                    m_validRampDownPeakPoints = Math.Min(frameBT.rampdown.peak_len, MaxRampDownPeakPoints);
                                    Marshal.Copy(frameBT.rampdown.peak, m_rampDownPeak, 0, m_validRampDownPeakPoints * 2);
                                    m_validRampDownMarker1Points = Math.Min(frameBT.rampdown.mark1_len, MaxRampDownMarker1Points);
                                    Marshal.Copy(frameBT.rampdown.mark1, m_rampDownMarker1, 0, m_validRampDownMarker1Points * 2);
                                    m_validRampDownMarker2Points = Math.Min(frameBT.rampdown.mark2_len, MaxRampDownMarker2Points);
                                    Marshal.Copy(frameBT.rampdown.mark2, m_rampDownMarker2, 0, m_validRampDownMarker2Points * 2);

                                    m_rampDownTime = frameBT.rampdown.ramp_time;
                                    m_rampDownValid = true;
                                }

                                // Guarded because m_btInfo exists only while the type is
                                // Bluetooth; the data rate is truncated to an int for the package
                                // info.
                                if (m_btInfo != null)
                                {
                                    m_btInfo.CopyFromBTResult(frameBT);
                                    m_packageInfo.DataRate = (int)m_btInfo.BTPacketInfo.DataRate;
                                }
                                break;
                        }

                        // Detailed EVM arrays are copied only for the OFDM types listed; 11B,
                        // Bluetooth and unknown frames leave SymbolConstValid and EvmValid false.
                        switch (m_frameType)
                        {
                            case WT_DEMOD_ENUM.WT_DEMOD_11AG:
                            case WT_DEMOD_ENUM.WT_DEMOD_11N_20M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11N_40M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_20M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_40M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_80M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_160M:
                            case WT_DEMOD_ENUM.WT_DEMOD_11AC_80_80M:
                                // Requires a nonzero EVM flag, at least one symbol, and all four
                                // native arrays. Point and channel counts of zero still pass and
                                // just give empty copies.
                                if (m_evm.validflag != 0 && m_evm.sym_cnt > 0
                                    && m_evm.constell_ref != IntPtr.Zero
                                    && m_evm.points != IntPtr.Zero
                                    && m_evm.sym != IntPtr.Zero
                                    && m_evm.ch != IntPtr.Zero)
                                {
                                    // Two doubles per reference point, clamped to 520 doubles.
                                    m_vaildReferenceDataLength = Math.Min(m_evm.constell_refcnt * 2, MaxSymbolConstReferenceBufferLength);
                                    Marshal.Copy(m_evm.constell_ref, m_symbolConstReferenceData, 0, m_vaildReferenceDataLength);

                                    //限制点位数目不超过MaxEvmPointsCount，以免出现越界
                                    m_vaildPointCount = Math.Min(m_evm.point_cnt, MaxEvmPointsCount);
                                    for (int j = 0; j < m_vaildPointCount; j++)
                                    {
                                        // Each record is read at base + index * struct size, using
                                        // the size cached in the constructor, so the managed
                                        // struct layout must match the native record size.
                                        m_signalPoints[j] = (stEVMPoint)Marshal.PtrToStructure(m_evm.points + m_sizeOfPoint * j, m_pointType);
                                    }

                                    // Channel records are clamped to 513 and symbol records to
                                    // 1401, matching the preallocated arrays.
                                    m_vaildChannelCount = Math.Min(m_evm.ch_cnt, MaxCarrierCount);
                                    for (int j = 0; j < m_vaildChannelCount; j++)
                                    {
                                        m_evmOfChannels[j] = (stEVMChannel)Marshal.PtrToStructure(m_evm.ch + m_sizeOfChannel * j, m_channelType);
                                    }

                                    m_vaildSymbolCount = Math.Min(m_evm.sym_cnt, MaxSymbolCount);
                                    for (int j = 0; j < m_vaildSymbolCount; j++)
                                    {
                                        m_evmOfSymbols[j] = (stEVMSym)Marshal.PtrToStructure(m_evm.sym + m_sizeOfSymbol * j, m_symbolType);
                                    }

                                    // Constellation and EVM detail are flagged together and only
                                    // after all three copies are done.
                                    m_symbolConstValid = true;
                                    m_evmValid = true;
                                }
                                break;
                            case WT_DEMOD_ENUM.WT_DEMOD_11B:
                                break;
                            case WT_DEMOD_ENUM.WT_DEMOD_UNKNOW:
                            default:
                                break;
                        }


                        // Uses only the EVM valid flag, so summary EVM can be reported even when
                        // the detailed arrays were skipped. For 11B and Bluetooth the flag is
                        // still zero from the reset above.
                        if (m_evm.validflag != 0)
                        {
                            //EVM
                            m_packageInfo.AvgResult.EVM.EVM_All_RMS_dB = m_evm.evm_all_db;
                            m_packageInfo.AvgResult.EVM.EVM_All_RMS_percent = m_evm.evm_all_percent;
                            m_packageInfo.AvgResult.EVM.EVM_All_Peak_dB = m_evm.evm_peak_all_db;
                            m_packageInfo.AvgResult.EVM.EVM_All_Peak_percent = m_evm.evm_peak_all_percent;
                            m_packageInfo.AvgResult.EVM.EVM_Data_RMS_dB = m_evm.evm_data_db;
                            m_packageInfo.AvgResult.EVM.EVM_Data_RMS_percent = m_evm.evm_data_percent;
                            m_packageInfo.AvgResult.EVM.EVM_Data_Peak_dB = m_evm.evm_peak_data_db;
                            m_packageInfo.AvgResult.EVM.EVM_Data_Peak_percent = m_evm.evm_peak_data_percent;
                            // Pilot EVM is reported unless per-stream MIMO analysis is used on a
                            // multiplexed frame. For example, per-stream mode with STBC gives
                            // false, and the pilot fields keep their previous values.
                            m_packageInfo.AvgResult.EVM.PilotsValid = rxOutData.MIMOAnalysisMode != (int)WT_RxOut_AnalysisMode_Enum.WT_RxOut_AnalysisMode_PerStream || !multiplexing;
                            if (m_packageInfo.AvgResult.EVM.PilotsValid)
                            {
                                m_packageInfo.AvgResult.EVM.EVM_Pilots_RMS_dB = m_evm.evm_pilot_db;
                                m_packageInfo.AvgResult.EVM.EVM_Pilots_RMS_percent = m_evm.evm_pilot_percent;
                                m_packageInfo.AvgResult.EVM.EVM_Pilots_Peak_dB = m_evm.evm_peak_pilot_db;
                                m_packageInfo.AvgResult.EVM.EVM_Pilots_Peak_percent = m_evm.evm_peak_pilot_percent;
                            }

                            // The EVM limit from the frame is kept both on this object and in the
                            // package info.
                            m_evmSpecification = m_evm.evm_specification_db;
                            m_packageInfo.EvmSpecification = m_evmSpecification;

                            //Freq error
                            m_packageInfo.AvgResult.FreqError.CarrierFrqOffsetHz = m_misc.carrier_freqerr_hz;
                            // Frequency and clock errors come from the misc block of the same
                            // frame, so they are valid together with EVM.
                            m_packageInfo.AvgResult.FreqError.CarrierFrqOffsetPpm = m_misc.carrier_freqerr_ppm;
                            m_packageInfo.AvgResult.FreqError.DACFrqOffset = m_misc.sample_clkerr_ppm;

                            //Analog Modulation Quality
                            m_packageInfo.AvgResult.EVM.Quad_Error = m_misc.IQImb_Phase;
                            // IQ phase and amplitude imbalance are stored in the EVM group and
                            // become valid with it.
                            m_packageInfo.AvgResult.EVM.Gain_Imbalance = m_misc.IQImb_Amp;
                            m_packageInfo.AvgResult.FreqError.FeqValid = true;
                            m_packageInfo.AvgResult.EVM.EvmValid = true;
                        }
                    }
                    else
                    {
                        // With no frame structure, the type falls back to the demod mode. This can
                        // still create or drop the DSSS or Bluetooth holder through the setter,
                        // and no demodulation flag is set.
                        FrameType = rxOutData.demod_mode;
                    }

                    // Frame power is taken from the first detected frame only, matching the frame
                    // start and end kept above.
                    if (rxOutData.pkg.frmcnt > 0)
                    {
                        //Power
                        m_packageInfo.AvgResult.Power.Power_Frame_RMS_dBm = rxOutData.pwr.frm_pwravg_dbm[0];
                        // Formatted with two decimals using the current culture. For example,
                        // -12.3456 becomes "-12.35".
                        m_ccdfAvgPower = rxOutData.pwr.frm_pwravg_dbm[0].ToString("f2");
                        m_packageInfo.AvgResult.Power.Power_Frame_RMS_mw = rxOutData.pwr.frm_pwravg_mw[0];
                        m_packageInfo.AvgResult.Power.Power_Frame_Peak_dBm = rxOutData.pwr.frm_pwrmax_dbm[0];
                        m_packageInfo.AvgResult.Power.Power_Frame_Peak_mw = rxOutData.pwr.frm_pwrmax_mw[0];
                        m_packageInfo.AvgResult.Power.FramePowerValid = true;
                    }

                    // Whole-capture power is copied on every successful capture, with or without a
                    // frame, and it has no validity flag of its own.
                    m_packageInfo.AvgResult.Power.Power_All_RMS_dBm = rxOutData.pwr.pkg_pwravg_dbm;
                    m_packageInfo.AvgResult.Power.Power_All_RMS_mw = rxOutData.pwr.pkg_pwravg_mw;
                    m_packageInfo.AvgResult.Power.Power_All_Peak_dBm = rxOutData.pwr.pkg_pwrmax_dbm;
                    m_packageInfo.AvgResult.Power.Power_All_Peak_mw = rxOutData.pwr.pkg_pwrmax_mw;

                    // Averaging replaces the whole averaged group, so the per-group valid flags
                    // set above feed into the shared averaging state for this frame type.
                    if (AvgParameters.AveragingEnable && !m_isAutoRange)
                    {
                        //average
                        m_packageInfo.AvgResult = AvgParameters.AveragingProcess(m_packageInfo.AvgResult, m_frameType);
                    }
                }
            }

            //没有成功，需要top显示的字符
            if (!m_valid)
            {
                // The resource key is the RxFailedType name followed by a fixed suffix; it runs
                // for args that were invalid on arrival as well as for the missing-capture case.
                m_failedReason = WfmLangRes.Selectors.GetResourceStringByName(Enum.GetName(typeof(RxFailedType), e.FaildReason)
                    + WfmLangRes.Resource1.EnumResourceEndsText);
            }

        }
    }
}
