using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WLAN.Meter.UnManagment
{
    /// <summary>
    /// Nested structs whose layout must match the native library byte for byte. Field order, field
    /// types and every SizeConst fix the offsets the native side reads. Do not reorder, remove or
    /// retype any field, including the reserved and private ones. No Pack is set, so each field
    /// aligns to its own size, up to 8 bytes. IntPtr fields take 4 bytes in a 32-bit process and 8
    /// in a 64-bit one, which moves every later offset.
    /// </summary>
    public class StructuresDefinition
    {
        /// <summary>
        /// 15 characters hold the longest dotted IPv4 text, 255.255.255.255. The 16-byte address
        /// buffers in this file are this length plus one terminating zero.
        /// </summary>
        public const int IQV_IP_ADDR_LEN = 15; //!< max length for IPv4 standard (32 bytes incl. term 0)

        /// <summary>
        /// The unit and desc strings in IQV_RESULT_TYPE are this length plus one for the
        /// terminator, 81 characters each.
        /// </summary>
        public const int IQV_TXT_LEN = 80; //!< max length for any descriptive text string (min 32 bytes)

        public const int IQV_CH_DATA_LEN = 20; //!< max length for any channel number string (min 8 bytes)

        public const int IQV_N_EYE_ELEMENTS = 3306;

        public const int IQV_MAX_CCDF_ELEMENTS = 1000;

        public const int mrcPN_FILE_DESCP_LEN = 100;

        /// <summary>
        /// Sizes the per-frame arrays in pwr_type and pkg_type. A double array of 1000 is 8000
        /// bytes and an int array is 4000 bytes. A frame past the 1000th has no slot.
        /// </summary>
        public const int MAX_FRMCNT = 1000;

        /// <summary>
        /// The stMisc arrays also hold 512 entries, but they use the literal 512, so changing this
        /// constant does not resize them.
        /// </summary>
        public const int DF_Max_ChannalNum = 512;

        /// <summary>
        /// 81920 = 80 × 1024 bytes, held inline in every stFrm. Marshalling one frame copies about
        /// 80 KB.
        /// </summary>
        public const int FrameDataLength = 81920;

        #region 基本数据类型
        /// <summary>
        /// One double and seven ints make 36 bytes. The size is padded to 40 so the double stays
        /// 8-byte aligned inside AnalyzeOption.
        /// </summary>
        public struct Analyze_para
        {
            public double extgain;
            public int Standard;
            public int iqReversion;
            public int BandwidthDetect;
            public int MimoMode;
            public int FilterFromatTime;
            public int nBTRate;
            public int nBTPacketType;
        }

        /// <summary>
        /// Eleven ints take 44 bytes, so 4 pad bytes come before ExtAnalyzeParameters at offset 48,
        /// giving 88 bytes in all.
        /// </summary>
        public struct AnalyzeOption
        {
            public int iqswap;
            public int channelest_enable;
            public int amp_track_enable;
            public int sym_tim_corr;
            public int phase_track_enable;
            public int freq_sync;
            public int OFDM_mode;
            public int Method11b;
            public int EqualizerType;
            public int dcremove_enable;
            public int CCKPahaseCorr;
            public Analyze_para ExtAnalyzeParameters;

        }

        /// <summary>
        /// 3 licence bytes plus 61 reserved bytes make 64. reserved must be allocated with 61
        /// elements before marshalling, because a shorter embedded array fails to marshal.
        /// </summary>
        public struct DeviceSpec
        {
            public byte lic_5g;
            public byte lic_ac;
            public byte lic_bluetooth;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 61)]
            public byte[] reserved;
        }

        public struct IQV_ADC_TYPE
        {
            public double gain_base_band;
            public double sampling_time;
            public double sampling_freq;
            /// <summary>
            /// The only int among the doubles. It is followed by 4 pad bytes so the next double
            /// sits on an 8-byte boundary.
            /// </summary>
            public int sampling_trig_type; //!< type of trigger (IQV_TRIG_ENUM)            
            public double sampling_trig_pre_time; //!< pretrig for trigger
            public double sampling_trig_timeout;
            public double sampling_trig_level;
            public double reserved_03;
            public double reserved_04;
            public double reserved_05;
            public double reserved_06;
            public double reserved_07;
            public double reserved_08;
            public double reserved_09;    //!< future use
        };

        /// <summary>
        /// Two doubles, 16 bytes. This is the widest member of the IQV_COMP_TYPE overlay.
        /// </summary>
        public struct IQV_COMP_NO_TYPE
        {
            public double real; //!< channel data
            public double imag;
        }; //!< only to be used in some structures

        /// <summary>
        /// cval and rval both start at offset 0. rval.real is the same storage as cval.real, so
        /// writing one member overwrites the other. The struct is 16 bytes, the size of cval.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct IQV_COMP_TYPE
        {
            [FieldOffset(0)]
            public IQV_COMP_NO_TYPE cval;
            [FieldOffset(0)]
            public IQV_REAL_NO_TYPE rval;

        }; //!< complex data (even channels), with x and y channels interleaved: x1, y1, x2, y2, .... .

        //! structure describes the DAC portion 
        //!
        public struct IQV_DAC_TYPE
        {
            //! Desired output power to set. Total power present on connector.
            //!
            //! base instrument system response, source amplitude
            //!
            public double gain;

            //! Generate signal at this frequency (hz).
            //!
            //! base instrument system response, source frequency
            //!
            public double sg_freq;

            //! sampling frequency of the generated vector
            //!
            //! base instrument system response, sampling frequency
            //!
            public double sampling_freq;

            //! source of DAC
            //!
            public int source; //!< DAC output file/mode enum

            //! selects a preset file
            //!
            public int wave_preset;

            //! interval in seconds for preset to repeat
            //!
            //! only valid if in self run mode
            public double wave_preset_interval;

            //! base instrument system response
            //!
            public double sg_dc_error_I;

            //! base instrument system response
            //!
            public double sg_dc_error_Q;

            //! base instrument system response
            //!
            public double sg_gain_error;

            //! base instrument system response
            //!
            public double sg_phase_error;

            //! base instrument system response
            //!
            public double sg_delay_error;

            /// <summary>
            /// Embedded by value, adding 16 bytes to this struct rather than a pointer.
            /// </summary>
            public IQV_COMP_TYPE cmv; //!< current measured values

            public double reserved_04; //!< future use
            public double reserved_05;
            public double reserved_06;
            public double reserved_07;
            public double reserved_08;
            public double reserved_09;
        };

        //! fft settings passed from EX-IQLite to HAL
        //!
        //! \sa vsg_hndl_type
        public struct IQV_FFT_STRUCT_TYPE
        {
            public double res_bw;
            public double video_bw;
            public int video_av_method; //!< type of video avg method (IQV_VIDV_ENUM)            
            public int window_type; //!< current window type (IQV_WIN_ENUM)     
            public double f_sample;
            public double nfft;
            public double nfft_over;
            public double freq_start;
            public double freq_stop;
            public double freq_delta;

            public double reserved_01; //!< future use
            public double reserved_02;
            public double reserved_03;
            public double reserved_04;
            public double reserved_05;
            public double reserved_06;
            public double reserved_07;
            public double reserved_08;
            public double reserved_09;
        };


        //! this holds the start up handle for the hardware driver
        //!
        //! the settings inside hold the values that the device must be setup for,
        //! in addition to certain attributes of the device and the driver. the clients
        //! have already gone through prepare, startup and configure, only start is
        //! remaining.
        //!
        //! \sa vsg_hndl_type
        //!
        public struct IQV_HNDL_TYPE
        {
            /// <summary>
            /// rx, tx, adc and dac are embedded by value, not by pointer, so their full sizes add
            /// to this struct and any change inside them shifts select_input_mod onward.
            /// </summary>
            public IQV_RX_TX_TYPE rx; //!< properties of rx 
            public IQV_RX_TX_TYPE tx; //!< properties of tx 
            public IQV_ADC_TYPE adc; //!< properties of the adc (capture buffer)
            public IQV_DAC_TYPE dac; //!< properties of the dac

            public int select_input_mod; //!< input path, IQTYPE           
            public int select_input_adc; //!< connector selector      
            public int ph_corr_mode;  //!< phase coherence mode. For future use.
            public int ch_estimate;
            public int sym_tim_corr;
            public int freq_sync;
            public int eq_taps;
            public int dc_removal;
            public int ampl_track;
            public int method_11b;
            public int iq_swap;
            public int OFDM_demod_on; //!< Flag for OFDM demodulation
            public int OFDM_mode; //!< Mode for OFDM
            public int modulation_enable; //!< to enable/disable modulation analysis
            public int OFDM_evm_method; //!< to enable/disable modulation analysis
            public int gap_key_mode; //!< to enable/disable modulation analysis, IQV_GAP_KEY_MODES
            public int alc_mode; //!< to enable/disable modulation analysis, IQV_ALC_MODES
            public int manual_pkt_start; //!< to enable/disable modulation analysis
            public double frequencyOffsetHz;
            public double reserved_09; //!< future use

        };

        /// <summary>
        /// 16 bytes = IQV_IP_ADDR_LEN plus a terminator. port follows at offset 16.
        /// </summary>
        public struct IQV_IP_ADDR_TYPE
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] addr;
            public uint port;

        }; //!< values


        //! miscellaneous data/messages coming from device driver
        //!
        public struct IQV_MISC_TYPE
        {
            /// <summary>
            /// Both pointers refer to native memory. len counts elements, not bytes, so copy out
            /// with that count and not a byte size.
            /// </summary>
            public IntPtr ptr_real; //!< results ptr, used in conjunction with len. _USER_VIEWABLE_
            public IntPtr ptr_imag; //!< results ptr, used in conjunction with len. _USER_VIEWABLE_
            public uint len; //!< number of elements in measurement vector
            public uint type; //!< what type of vector: _USER_VIEWABLE_ IQV_VECTOR_ENUM
        };


        //! scalar data, real (e.g. average power)
        //!
        public struct IQV_REAL_NO_TYPE
        {
            public double real; //!< real data
        };

        //! all possible data/messages for user viewing, used by the display manager.
        //!
        public struct IQV_RESULT_TYPE
        {
            /// <summary>
            /// A 16-byte overlay. Read cval or rval according to what the result holds.
            /// </summary>
            public IQV_COMP_TYPE val; //!< the value of the result _USER_VIEWABLE_ 

            //! lower limit of pass?
            //!
            public IQV_REAL_NO_TYPE lmin_reserved;

            //! upper limit of pass?
            //!
            public IQV_REAL_NO_TYPE lmax_reserved;
            /// <summary>
            /// unit and desc follow this int inline. Each is 81 characters in the default ANSI
            /// character set, i.e. IQV_TXT_LEN plus a terminator.
            /// </summary>
            public int pass_reserved; //!< flag if passed or not

            //! unit string
            //!
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = IQV_TXT_LEN + 1)] public string unit;

            //! descriptive string
            //!
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = IQV_TXT_LEN + 1)] public string desc;

            public double reserved_00; //!< future use
            public double reserved_01;
            public double reserved_02;
            public double reserved_03;
            public double reserved_04;
            public double reserved_05;
            public double reserved_06;
            public double reserved_07;
            public double reserved_08;
            public double reserved_09;    //!< last spare
        };

        //! rf rx tx structure
        //!
        public struct IQV_RX_TX_TYPE
        {
            /// <summary>
            /// Ints here come in pairs (rf_enabled/rf_port and vsa_type/reserved_02). Each pair
            /// fills 8 bytes, so no padding falls between the doubles. Removing one int would add 4
            /// pad bytes.
            /// </summary>
            public double freq;       //!< frequency
            public double gain;       //!< amplitude
            public int rf_enabled;          //!< rf enabled ~doc:enable
            public int rf_port;             //!< port select
            public double ampl;       //!< max amplitude
            public int vsa_type;            //!< type of wavel to be measured
            public int reserved_02;         //!< multiple carrier, future use
            public double reserved_03;
            public double reserved_04;
            public double reserved_05;
            public double reserved_06;
            public double reserved_07;
            public double reserved_08;
            public double reserved_09;
        };

        #endregion

        #region 11b
        //用于11b处理的结构
        [StructLayout(LayoutKind.Sequential)]
        public struct st11B_Cfg
        {
            public int reserv1;
        };
        /// <summary>
        /// 16 bytes, the same shape as IQV_COMP_NO_TYPE. It is used inside the result structs.
        /// </summary>
        public struct Complex//用于表达复数
        {
            public double Real;
            public double Imag;
        }

        /// <summary>
        /// Three ints take 12 bytes, so 4 pad bytes come before point at offset 16.
        /// </summary>
        public struct st11B_EVMPoint
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int chip; //!< chip 
            public int header; //!< header, indicates whether point is from header
            public Complex point; //!< complex equalized data
            public Complex pref; //!< complex reference data for 11b DBPSK or DQPSK differential decoded
            public double evm_percent; //!< EVM in percentage
            public double evm_db; //!< EVM in dB
        };
        /// <summary>
        /// Each IntPtr refers to a native array. The int after it is its element count:
        /// constell_refcnt for constell_ref, point_cnt for point.
        /// </summary>
        public struct st11B_EVM
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public IntPtr constell_ref;
            public int constell_refcnt;
            public IntPtr point;
            public int point_cnt; //!< number of struct in the document
            public int evm_chip_start; //!< start chip for EVM integration (int,nonunit)             
            public int evm_chip_count; //!< end chip for EVM integration, number of chips {11:88}(int,nonunit) 
            public IntPtr evm_avg_percent;
            public double evm_percent; //!< averaged EVM as a percentage
            public double evm_db; //!< averaged EVM as dB
            public double evm_peak_percent; //!< peak EVM as a percentage
            public double evm_peak_db; //!< peak EVM as dB
            public double evm_specification_db; //!< EVM based on standard
        };

        /// <summary>
        /// Enum fields marshal as 4-byte ints. signal and service sit next to each other, and the
        /// two ushorts follow, so these four fields pack into 6 bytes.
        /// </summary>
        public struct st11B_Sig
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public en11B_RATE datarate; //!< data rate in kbps enue
            public int clocklock; //!<clocklock
            public en11B_MOD modulation; //!< modulation enue
            public uint length_octets; //!< number of octets in packet for 1 and 2 Mbps data rates
            public Byte signal; //!< rate octet in the signal field of the header
            public Byte service; //!< service octet in the signal field of the header
            public ushort length_us; //!< length of the packet in microseconds
            public ushort crc; //!< crc from the signal field of the header
        };

        /// <summary>
        /// The int chip is followed by 4 pad bytes before the doubles.
        /// </summary>
        public struct st11B_eye
        {
            //* format is {Imax, Imin, Qmax, Qmin} */ */
            public int chip;
            public double Ix;
            public double Iy;
            public double Qx;
            public double Qy;
        };

        /// <summary>
        /// Each pointer refers to a native array, and the int after it is that array's length. Read
        /// no further than that length.
        /// </summary>
        public struct stPowerRamp
        {
            public IntPtr filt;
            public int filt_len;
            public IntPtr peak;
            public int peak_len;
            public IntPtr mark1;
            public int mark1_len;
            public IntPtr mark2;
            public int mark2_len;
            public double ramp_time;
        }

        /// <summary>
        /// The inline arrays match 802.11b bit counts: 128 for the long-preamble SYNC, 16 for the
        /// SFD and 48 for the PLCP header. The _len field after each one says how much is filled. A
        /// short preamble has a 56-bit SYNC, so preamble_sync_len can be below 128. Each array must
        /// be allocated with exactly its SizeConst before marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11B_DB
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public sbyte[] preamble_sync_bin; //!< binary result  
            public int preamble_sync_len; //!< length of preamble sync               
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public sbyte[] preamble_SFD_bin; //!< binary result 
            public int preamble_SFD_len; //!< length of SFD
            public VerifyResult preamble_SFD_pass; //!< verify if SFD is correct
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
            public sbyte[] header_bin; //!< binary result      
            public int header_len; //!< length of header                  
            public VerifyResult Header_pass; //!< verify if header is correct    
            /// <summary>
            /// Native pointer. padu_len gives its length.
            /// </summary>
            public IntPtr psdu_bin; //!< binary result
            public int padu_len; //!< length of psdu
            public int psdu_crcpass; //!< verify if psdu is correct

            public en11B_PRE preamble_type; //!< long or short preamble       
            public int chipcnt; //!< count of chips from PSS
            public int frm_start; //!< start of the position in the frame for this data
            public int frm_end; //!< end of the position in the frame for this data
            public int scrambler_reg; //!< scrambler register
            public st11B_Sig sig; //!< signal field data
            public st11B_EVM evm; //!<evm data

            /// <summary>
            /// Native pointer read together with eyelen.
            /// </summary>
            public IntPtr eye; //!< address of the array
            public int eyelen; //!< length of array
            public stPowerRamp rampon; //!< power ramp on
            public stPowerRamp rampdown; //!< power ramp down

            public int scrambler_enable; //!< disable scrambler function     
            public int clock_adjust;  //!< disable clock adjust function      
            public int equalizer_taps; //!< length of equalizer taps

            public int dcreomve;

            public double carrier_freqerr_hz; //!<  Carrier frequency error in Hz    
            public double carrier_freqerr_ppm; //!<  Carrier frequency error in ppm   
            public double sample_clkerr_hz; //!<  Sampling frequency error in Hz   
            public double sample_clkerr_ppm; //!<  Sampling frequency error in ppm
            public double IQImb_Amp;
            public double IQImb_Phase;
            public double IQOffset;
            public double SyncCorr;
        };

        #endregion

        #region 11g/a
        public struct st11AG_Cfg
        {
            public int reserv1;
        }
        /// <summary>
        /// Embeds stMisc by value, so this struct carries about 49 KB of inline arrays.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11AG_DB
        {
            public st11AG_LSig l_sig;
            public stEVM evm;
            public stMisc misc;
        }
        /// <summary>
        /// Every field is 4 bytes wide, including the two enums, so there is no padding.
        /// </summary>
        public struct st11AG_LSig
        {

            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public UInt32 data_rateindex; //!< data rate index e.g. BPSK rc=1/2 or modulation 0 conding rate 0
            public UInt32 data_rate; //!< data rate in Mbps
            public ModeFormat modulate; //!< modulation scheme (PSK, QAM)
            public CodeRate code_rate; //!< the coding rate (1/2, 2/3, 3/4)
            public UInt32 psdu_bytecnt; //!< number of psdu bytes in the frame
            public UInt32 resrvd; //!< reserved for future use
            public UInt32 tail; //!< the 6 zeros used to tail the data bits
            public UInt32 parity; //!< parity is even, no of 1's in RSRVD+LEN | 0/1
            public UInt32 plcp_check; //!< 1 if data_rate, reserved and parity are available
            public int symbol_cnt;
            public UInt32 sig_bin;
        }
        #endregion

        #region 11n
        public struct st11N_Cfg
        {
            public int reserv1;
        }
        /// <summary>
        /// Three pointer/count pairs refer to native arrays. On 64-bit, 4 pad bytes follow each
        /// count before the next pointer, so offsets differ from 32-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct stEVM
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public IntPtr constell_ref;
            public int constell_refcnt;
            public IntPtr points; //
            public int point_cnt;
            public IntPtr sym; //
            public int sym_cnt;
            public IntPtr ch; //
            public int ch_cnt;
            public double evm_pilot_percent; //!< pilot avg EVM in percent
            public double evm_pilot_db; //!< pilot data avg EVM in dB
            public double evm_data_percent; //!< payload avg EVM in percent
            public double evm_data_db; //!< payload avg EVM in dB
            public double evm_all_percent; //!< all avg EVM in percent
            public double evm_all_db; //!< all avg EVM in dB
            public double evm_specification_db; //!< EVM limits for current standard
            public double evm_peak_pilot_percent; //!< peak EVM in percent
            public double evm_peak_pilot_db; //!< peak EVM in dB
            public double evm_peak_data_percent; //!< peak EVM in percent
            public double evm_peak_data_db; //!< peak EVM in dB
            public double evm_peak_all_percent; //!< peak EVM in percent
            public double evm_peak_all_db; //!< peak EVM in dB
        };
        /// <summary>
        /// Offsets are validflag 0, index 4, name 8–23, ModFmtflag 24, ModFmt 28, Len_sym 32,
        /// pwrflag 36, Pwr_dBm 40, EVMflag 48, pad, EVM_dB 56. That makes 64 bytes per entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11N_DataBurstInfo
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int index;   //index of this struct;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name; //  unsigned char name[16];
            public int ModFmtflag;
            public ModeFormat ModFmt; //
            public int Len_sym; //!< Symbol length of the burst
            public int pwrflag;
            public double Pwr_dBm; //!< Burst power in dBm
            public int EVMflag;
            public double EVM_dB; //!< Burst EVM in dB
        };
        [StructLayout(LayoutKind.Sequential)]
        public struct st11N_Misc
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public double data_rate; //!< data rate
            public ModeFormat modulate; //!< modulation scheme (PSK, QAM)
            public CodeRate code_rate; //!< the coding rate (1/2, 2/3, 3/4)
            public UInt32 psdu_bytecnt; //!< number of psdu bytes in the frame
            public int symbol_cnt; //!< Symbol count of the WLAN frame
        };
        /// <summary>
        /// Each Byte field that is followed by an int gets 3 pad bytes, and the ushort psdulen gets
        /// 2. sig1 and sig2 each keep 24 of the 48 HT-SIG bits in a 32-bit field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11N_HTSig
        {
            public UInt32 validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public Byte mcs_index; //!< short GI is supported
            public int CBW; //!< 0 indicates 20MHz, 1 inicates 40 MHz channel
            public ushort psdulen; //!< the number of psdu bytes in this HT PPDU
            public int smoothing; //!< if frequency domain equalization is recommended
            public int reserved; //!< for future use
            public int not_sounding; //!< If this is a sounding packet or not
            public int aggregation; //!< if this frame contain an aggregated MPDU or not
            public int STBC_num; //!< The number of space time streams
            public int FEC_code; //!< Indicate if BCC is used or not
            public int short_GI; //!<  if the data symbols are preceded by a double length guard interval
            public int ext_ESS; //!< indicate if there is one more HT-SIG*
            public Byte crc; //!< Cyclic red check
            public int tailbits; //!< the six tail bits to be used in BCC encoder
            public int crc_passed; //!< this bit is set of the CRC check is passed
            public UInt32 sig1; //!< the first 24bit of the HT-SIGNAL bit
            public UInt32 sig2; //!< the second 24bit of the HT-SIGNAL bit
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct st11N_DB
        {
            public st11AG_LSig l_sig;
            public st11N_HTSig ht_sig;
            public st11N_Misc comm_result;//*adding */
            /// <summary>
            /// Exactly 10 entries inline, 640 bytes. The array must have 10 elements when
            /// marshalled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public st11N_DataBurstInfo[] burstinfo; //!< Information about each data burst (not pilot, L- LTF or HT-LTF)
            public stEVM evm;
            public stMisc misc;

            public int CBW; //!< 0 indicates 20MHz, 1 inicates 40 MHz channel
            public IntPtr mcs;
            public int Nsts; //!< Number of spatial streams in the band
            public int NHTDLTF; //!< Number of HT-DLTF in the band
            public int ch_cnt; //!< channel length
            public int Iss; //!< subcarrier spacing
            public int type_pre; //!< Frame type info
            public int type_dat; //!< Frame type info
            public int type_frm; //!< Frame type info
            public int symbol_cnt;
        }
        #endregion []
        #region [11ac]
        /// <summary>
        /// Scrambler is one byte followed by 3 pad bytes before Reserved7.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11ac_VHTService
        {
            public UInt32 validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public Byte Scrambler;
            public int Reserved7; //!< 7
            public int CRC;
            public UInt32 service;
        }
        /// <summary>
        /// SU_mcs_index and crc are single bytes, each padded to 4 by the int after it. Keep them
        /// as Byte to match the native field width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct st11ac_VHTSig_A
        {
            public UInt32 validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int BW;
            public int Reserved2; //!< 2
            public int STBC;
            public int Group_ID;
            public int MU_Nstsu0;
            public int MU_Nstsu1;
            public int MU_Nstsu2;
            public int MU_Nstsu3;
            public int SU_Nsts;
            public int SU_PartialAID;
            public int TXOPPS;
            public int Reserved23; //!< 23
            public int short_GI;
            public int Nsym9;
            public int SU_FECCoding;
            public int MU_FECCodingu1;
            public int MU_B3;
            public Byte SU_mcs_index;
            public int MU_FECCodingu2;
            public int MU_FECCodingu3;
            public int MU_FECCodingu4;
            public int MU_Reserved7; //!< 7
            public int SU_Beamformed;
            public int MU_Reserved8; //!< 8
            public int Reserved9; //!< 9
            public Byte crc;
            public int TailBit;
            public int crc_passed;
            /// <summary>
            /// The two halves of VHT-SIG-A, 24 bits each, held in 32-bit fields.
            /// </summary>
            public UInt32 sig_a1;
            public UInt32 sig_a2;
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct st11ac_VHTSig_B
        {
            public UInt32 validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int Length;
            public int MU_MCS;
            public int SU_Reserved;
            public int TailBit;
            public UInt32 sig_b;
        }
        #endregion
        #region bt
        public struct stBT_BW20dB
        {
            public double freq_Hz;
            public double pwr_dBm;
            public double pwr_mask_dBm;
        }
        public struct stBT_DEVM
        {
            public double time;
            public double devm_percnet;
        }
        public struct stBT_FreqErr
        {
            public double time;
            public double freq_Hz;
        }
        public struct stBT_FMDemodulator
        {
            public double time;
            public double freq_Hz;
        }
        /// <summary>
        /// The int symbol is followed by 4 pad bytes before Const, so each entry is 24 bytes.
        /// </summary>
        public struct stBT_SymbolConst
        {
            public int symbol;
            public Complex Const;
        }
        public struct stBT_LOLeakage
        {
            public double freq_Hz;
            public double pwr_dBc;
        }
        /// <summary>
        /// Large result block with both inline arrays and native pointers. Each IntPtr is paired
        /// with the _Count or _len field after it.
        /// </summary>
        public struct stBT_DB
        {
            public double PowerPeak;
            public double PowerFrame;
            public double Init_Freq_Error;
            public BluetoothDtaRate DataRate;
            public int FrameType;
            public int PacketType;
            public double Delta_F1_Avg_Header;
            public double Delta_F2_Max_Access;
            public double Delta_F2_Avg_Access;
            public int Delta_F1_validflag;
            public double Delta_F1_Av;
            public int Delta_F2_validflag;
            public double Delta_F2_Max;
            public double Delta_F2_Avg;
            public double Freq_Drift;
            public double Omega_i;
            public double Max_Omega_io;
            public double Max_Omega_o;
            public double EDR_DEVM_Avg;
            public double EDR_DEVM_Avg_Max;
            public double EDR_DEVM_Peak;
            public double EDR_Diff_Power;
            public double EDR_Max_FreqVar;
            public double EDR_DEVM_99PCT;
            public int EDR_Start;
            public int Frame_start;
            public int Frame_end;
            public int Symbol_count;
            /// <summary>
            /// 72 entries match the Bluetooth access code length: 4 preamble + 64 sync word + 4
            /// trailer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
            public byte[] Access_bin;
            public int Access_len;
            /// <summary>
            /// 72 - 18 = 54 entries, the 18-bit packet header after rate-1/3 repetition (18 × 3 =
            /// 54).
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72 - 18)]
            public byte[] Header_bin;
            public int Header_HECpass;
            /// <summary>
            /// Native pointer read with Psdu_len.
            /// </summary>
            public IntPtr Psdu_bin;
            public int Psdu_len;
            public int Psdu_CRCpass;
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
            public IntPtr Const;
            public int Const_Count;
            /// <summary>
            /// 128 entries inline. DEVM_Count gives the number reported, and the array has no room
            /// past 128. The same holds for FreqErr.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public stBT_DEVM[] DEVM;
            public int DEVM_Count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public stBT_FreqErr[] FreqErr;
            public int FreqErr_Count;
            public stPowerRamp rampon;
            public stPowerRamp rampdown;

            /// <summary>
            /// FMDemodulator, BW20dB and LOLeakage are native arrays sized by the count that
            /// follows each.
            /// </summary>
            public IntPtr FMDemodulator;
            public int FMDemodulator_Count;

            public IntPtr BW20dB;
            public int BW20dB_Count;
            public double BW20dB_RBW;
            public double BW20dB_OBW;

            public IntPtr LOLeakage;
            public int LOLeakage_Count;
            public double LOLeakage_BW;
        }
        #endregion

        #region PN格式文件的结构

        public struct stPNSample
        {
            public double dReal;
            public double dImag;
        }
        /// <summary>
        /// Fields without public (initializedFlag, DataType, RFGain and the rest) are still
        /// marshalled in declaration order. They hold the offsets of the public fields after them,
        /// so removing any of them moves FrameStart, dCenterFreq and the others.
        /// </summary>
        public struct stPNFileInfo
        {
            int initializedFlag; //!< init flag, 1 if initialized
            /// <summary>
            /// Native pointer. desLen gives its length.
            /// </summary>
            public IntPtr descreption; //!< a privatized file description

            public int desLen;

            //!< information for the file
            public int u32DatCnt; //!< number of original data points
            public int u32InterpCnt; //!< interplate count
            public int SampleFreq; //!< sample frequency in Hz
            public double Argument; //!< argument
            /// <summary>
            /// Native sample pointer. sampleCount gives how many samples it holds.
            /// </summary>
            public IntPtr data; //!< data

            public int sampleCount; //!< sample counts

            int DataType; //!< data type (WLAN, EGSM, ...)
            public int FrameStart; //!< sample number of frame start
            public int FrameEnd; //!< sample number of frame end
            double RFGain; //!< RF gain
            public double dCenterFreq; //!< center frequency
            double IQImb; //!< IQ imbalance in dB
            double IQPhaseImb; //!< IQ phase imbalance in degree
            double DC_Offset_I; //!< DC offset for I branch
            double DC_Offset_Q; //!< DC offset for Q branch
            double timeSkew; //!< time skew between I and Q branch
            int ExtAttEnable; //!< enable or disable the external loss
            int ModType; //!< modulation type: 0 SOFTSWAP 1 AM/AM 2 AM/PM
            double ExtAtt; //!< external gain
            double reserv4; //!< for internal use
        }
        #endregion


        //离线测试
        public struct PNGlobalSetting
        {
            public int StartIndex;
            public int SendingCount;
        }
        /// <summary>
        /// Six ints, 24 bytes.
        /// </summary>
        public struct PNItemConfig
        {
            public int Address;
            public int Length;
            public int RepeatCount;
            public int HG;
            public int PG;
            public int IFG;
        }

        /// <summary>
        /// Two ints and a double, 16 bytes with no padding.
        /// </summary>
        public struct stChannelResponse
        {
            public int validflag;
            public int channel;
            public double value;
        }

        /// <summary>
        /// The seven inline arrays take 49,152 bytes: 2 × 512 doubles (4096 each), 2 × 512 Complex
        /// (8192 each) and 3 × 512 stChannelResponse (8192 each). Each must be allocated with 512
        /// elements before marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct stMisc
        {
            public double lts_ampavg;
            public int lts_point;
            public int sts_point;
            public IntPtr psdu_data;
            public double carrier_freqerr_hz;
            public double carrier_freqerr_ppm;
            public double sample_clkerr_hz;
            public double sample_clkerr_ppm;
            public double IQImb_Amp;
            public double IQImb_Phase;
            public double IQOffset;
            public double TimeSkew;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public double[] channel_est_amp;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)] public double[] channel_est_phase;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public Complex[] sfo_factor;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public Complex[] correct_factor;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public stChannelResponse[] channel_response_amp;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public stChannelResponse[] channel_response_amp_maskup;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
            public stChannelResponse[] channel_response_amp_maskdown;
        }

        /// <summary>
        /// Channel is at offset 0 and MAC occupies bytes 4–9. Then come 2 pad bytes,
        /// BroadcastEnable at 12 and TriggerLevel at 16. MAC must hold exactly 6 bytes.
        /// </summary>
        public struct stPerInputArgs
        {
            public int Channel; //!< Channel
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] MAC; //!< MAC

            public int BroadcastEnable; //!< Set to unicast or broadcast
            public double TriggerLevel; //!< Trigger level
            public double TriggerTimeout; //!< Trigger timeout
            public int DataRate; //!< Data rate
            public double AckPowerLevel; //!< Ack power level
            public double AckExternalAtt; //!<  Ack external attenuation
            public int DataLength; //!< Data Length
            public int Payload; //!< Payload
            public double Interval; //!< Packet interval
            public int PreambleType; //!< Preamble Type (long or short)
            public int PacketNumber; //!< Packet Number
            public int FixedLevelTestFlag;
            public double FixedPower;
            public double ExternalAtt; //!< External attenuation
            public double StartLevel; //!< Start power level
            public double StopLevel; //!< Stop power level
            public double LevelStep; //!< Step
            public double Threshold; //!< PER spec           

        }
        /// <summary>
        /// A double and three uints make 20 bytes, padded to 24.
        /// </summary>
        public struct PerTestingArgs
        {
            public double PowerLevel;
            public uint TotalPackets;
            public uint PacketsSent;
            public uint AcksReceived;
        }

        /// <summary>
        /// Tester错误信息返回结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TesterError
        {
            /// <summary>
            /// An int plus six shorts make 16 bytes. The time fields run from Second up to Year in
            /// this order, and the native side fills them by position.
            /// </summary>
            public int ErrorCode;
            public short Second;
            public short Minute;
            public short Hour;
            public short Day;
            public short Month;
            public short Year;
        }

        /// <summary>
        /// 4 bytes of count plus 16 entries × 16 bytes = 260 bytes. ErrorInfos must be allocated
        /// with 16 elements. The log has room for no more than 16 entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TesterWholeErrorInfo
        {
            public int ErrorCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public TesterError[] ErrorInfos;
        }

        /// <summary>
        /// Nine 16-byte address buffers = 144 bytes, with no padding. Each buffer is
        /// IQV_IP_ADDR_LEN plus a terminator and must be allocated with 16 elements.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WT_208_NET_TYPE
        {
            //! holds the virtual ip addresses that the TeWLANs need for remote control.
            //! if read back these could be overwritten by TeWLAN allocation
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] VirAddr1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] VirAddr2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] VirAddr3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] VirAddr4;

            //! registered DUT ip address
            //!
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] DutAddr;

            //! server ip address which is on the DUT . this is the subnet address. use
            //! port addresses to spefify the NIC card
            //!
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] DutTftpServerAddr;

            //! server ip address which is on the PC. this is the subnet address . use
            //! port addresses to spefify the NIC card
            //!
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] TftpServerAddr;

            //! DUT's onboard TFTP client IP address. should be set to an address on the
            //! same subnet as TftpServerAddr port.
            //!
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] DutTftpAddr;
            /// <summary>
            /// Same 16-byte size as the other address buffers.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] TftpServerPCAddr;
        };

        //signal analyse

        #region 帧
        public struct stFrm
        {
            /// <summary>
            /// Must be exactly FrameDataLength bytes when marshalled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FrameDataLength)]
            public byte[] FrameData; //数据
            public WT_DEMOD_ENUM frametype; //帧类型
            public int frameindex; //索引
            public int framestart; //开始位置
            public int frameend; //结束位置
            /// <summary>
            /// Address of the next stFrm in native memory. The list is followed by marshalling each
            /// node from this address, for example with Marshal.PtrToStructure.
            /// </summary>
            public IntPtr next; //下一个 
        }
        #endregion

        /// <summary>
        /// capturedata is a native pointer and capturecnt its count. pkg, pwr and spect are
        /// embedded by value, so this struct is large: pwr alone carries 48,000 bytes of arrays.
        /// The private pointer-sized tmp field keeps algerr and every later field at their native
        /// offsets, so it must stay.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RxOutData
        {
            //! vsa measured captured data holder ... always valid.
            public IntPtr capturedata;
            public int capturecnt;

            //! current analyzer record length.
            public int adc_freq;

            //! last gain settings for the analyzer.
            public double gain;

            //! attenuator used to attenuate DUT while in analyzer mode
            public double extgain;

            //! last trigger level settings
            public double trig_pwr;

            //! last trigger pointc settings
            public double trig_point;
            public double rf_channel;
            public double rf_center_freq;
            public double RefrenceLevel;

            //! last demodulation mode
            public WT_DEMOD_ENUM demod_mode;

            //! this is WT_MIMO_ANALYSIS_MODE, but can be shared by other modes
            public int MIMOAnalysisMode;

            //! Pad
            IntPtr tmp;

            //! error indication. 0 indicates no ERROR ... other values are device specific
            public int algerr;

            //! this group contains the settings relevant to frame analysis
            public pkg_type pkg;

            //! this group contains the settings relevant to power analysis
            public pwr_type pwr;

            //! this group contains the settings relevant to spectrum analysis
            public spectral_type spect;

            //! 帧链表
            public IntPtr frm;
        }

        /// <summary>
        /// The four margin arrays each hold 32 entries and must be allocated with that size.
        /// margin_vaild uses 1 for valid.
        /// </summary>
        public struct spectral_type
        {
            public int spectral_arryCnt;//!< length of spectrum analysis
            public int spectral_arrySize;//!< size of spectral_arry 
            /// <summary>
            /// Native pointer whose size is given by spectral_arrySize.
            /// </summary>
            public IntPtr spectral_arry_mw;//!< contains spectral_arrySize data
            public int spectral_all_cnt;//!< Contains number of frames, size of spectral_all_dbr
            public IntPtr spectral_all_dbr;//!< Address of burst array pointers holding dBr data
            public IntPtr spectral_all_mw_cnt;//!< Contains number of frames, size of spectral_all_mw
            public int badpointcnt;
            public double LO_Leakage; //!< local oscillator leakage

            //! resolution bandwidth in Hz
            //!
            public int spectral_rbw;
            public int spectral_span;

            public double rf_center_freq; //!< rf center frequency
            public double rf_start_freq;
            public double rf_end_freq;

            /// <summary>
            /// Native pointer read with spectral_mask_pointcnt.
            /// </summary>
            public IntPtr spectral_mask; //
            public int spectral_mask_pointcnt;

            public double obw_per;
            public int obw_startfreq;
            public int obw_endfreq;
            public double obw_bw; //!< the width of 20 dB band
            public double obw_pwr; //!< center power of 20 dB band

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] margin_vaild; //!< 1 valid else invalid
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] margin_index; //!< the index of signal
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public double[] margin_freq; //!< the frequency of signal
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public double[] margin_pwr; //!< the power level to the mask limit line
        };

        /// <summary>
        /// Six inline arrays of MAX_FRMCNT doubles, 6 × 8000 = 48,000 bytes. Each must be allocated
        /// with exactly 1000 elements.
        /// </summary>
        public struct pwr_type
        {
            public IntPtr pwr_dbm; //!< power in dBm
            public double pkg_pwrmax_mw; //!< max. power in package
            public double pkg_pwrmax_dbm; //!< max. power in package
            public double pkg_pwravg_mw; //!< average power in package
            public double pkg_pwravg_dbm; //!< average power in package
            public double pkg_pwrrms_mw; //!< rms power in package
            public double pkg_pwrrms_dbm; //!< rms power in package
            public double crest_factor; //!< crest factor of the package
            public double pkg_dc_real; //!< DC of the package
            public double pkg_dc_imag; //!< DC of the package

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwrmax_mw; //!< max. power in each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwrmax_dbm; //!< max. power in each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwravg_mw; //!< average power in each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwravg_dbm; //!< average power in each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwrrms_mw; //!< rms power in each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public double[] frm_pwrrms_dbm; //!< rms power in each frame
            public double pkg_nogap_pwravg_dbm; //!< average power in no gap part
            public double pkg_nogap_pwrrms_dbm; //!< rms power in no gap part
            public int pkg_nogap_cnt; //!< number of points in no gap part

            public double frm_ccdf_start; //!< start power of CCDF measurement
            public double frm_ccdf_end; //!< end power of CCDF measurement
            public double frm_ccdf_scale; //!< scalling of CCDF measurement, num of data points
            public IntPtr frm_ccdf; //!< address of CCDF measurement, num of data points
            public IntPtr pkg_ccdf;
            public IntPtr ccdf_mask; //!< CCDF mask measurement, num of data points
        };

        /// <summary>
        /// All IntPtr fields refer to native memory. Copy the data out of them rather than keeping
        /// the pointer.
        /// </summary>
        public struct pkg_type
        {
            public IntPtr capturedata_mv; //!< containts data of capturecnt length
            //! the subsequent contents are dynamically memory mapped, which make the client remapping
            //! necessary.
            public IntPtr pwr_mw; //!< power in mW
            public int pwrwin_step;
            public int pwrwin_size;
            public int pwrwin_cnt;
            public IntPtr pwrwin_avg_mw;
            public IntPtr pwrwin_avg_dbm;
            public double pwrwin_max_mw;
            public double pwrwin_max_dbm;
            public double pwrwin_min_mw;
            public double pwrwin_min_dbm;

            /// <summary>
            /// frmstart and frmend are 1000 ints each. frmcnt gives the number of frames detected.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public int[] frmstart; //!< a list of start point of each frame
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_FRMCNT)]
            public int[] frmend; //!< a list of end point of each frame
            public int frmcnt; //!< number of frames.
        }
        #region 11n
        /// <summary>
        /// Offsets are 0, 4, 8, 16 and 24, making 28 bytes, padded to 32 because of the doubles.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct stEVMChannel
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int channel; //!< the number of sub channel
            public double evm_percent; //!< the evm of this data subcarrier before/after FEC in percent
            public double evm_dbm; //!< the evm of this data subcarrier before/after FEC in dB
            public int pilotflag; //!< If this subcarries is a pilot or not
        };
        /// <summary>
        /// Four ints (16 bytes), two Complex (32 bytes) and a double make 56 bytes, with no
        /// padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct stEVMPoint
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int symbol; //!< Identify the symbol number
            public int channel; //!< Identify the subcarrier
            public int pilotflag; //!< If this subcarries is a pilot or not
            public Complex point; //!< Point measured, if the packet was corrupted with channel and phase noise, then this point is the estimated channel tone amplied by covarience matrix
            public Complex pref; //!< Point transmitted, which is the perfect point that was under consideraion in the algorithm 
            public double evm_percent; //!< the evaluated evm for this subcarries
        }
        /// <summary>
        /// Two ints and two doubles, 24 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct stEVMSym
        {
            public int validflag; //!< a flag used by PSS to indicate if this struct contains valid data
            public int symbol; //!< the number of symbol, pilot only, data only or all
            public double evm_percent; //!< evm in percent
            public double evm_dbm; //!< evm in dB format
        };
        #endregion
        #region 11ac

        // Example VHT Packet

        [StructLayout(LayoutKind.Sequential)]
        public struct st11ac_DB
        {
            /// <summary>
            /// stEVM and stMisc follow inline, and stMisc alone adds 49,152 bytes. The layout must
            /// match the native VHT result block field for field.
            /// </summary>
            public st11AG_LSig l_sig; //!< L-SIG fields
            public st11ac_VHTSig_A vht_sig_a; //!< VHT-SIG-A feilds
            public st11ac_VHTSig_B vht_sig_b; //!< VHT-SIG-B feilds 
            public st11ac_VHTService vht_service; //!< VHT-Service feilds
            public stEVM evm; //!< EVM detailed information 
            public stMisc misc; //!< SPWLANalsis 
            public IntPtr mcs; //!< MCS index of all the space time streams
            public double centerfreqleakage;
            //! data held in the st11AG_LSig structure.
            //!
            //@{
            public ModeFormat Modulation;
            public CodeRate CodeRate;
            public int NSD; //!< Number of data subcarries in each OFDM symbol
            public int NSP; //!< Number of pilot subcarries in each OFDM symbol
            public int NES; //!< Number of BCC encoders first to last symbol in packet 
            public double DataRate; //!< Data rate
            //@}

            //! registers in the VHT:
            //!
            //@{
            public int BW; //!< this is the channel width in MHz
            public int Nss; //!< the number of space time streams
            public int Ists; //!< the number of space time streams for iSTS mapper
            public int NVHTDLTF; //!< Number of VHT-DLTFs in the frame
            //@}

            public int ch_cnt; //!< channel number of subcarriers after removing the padding
            public int symbol_cnt; //!< total number of symbols in the VHT frame
            public int user_cnt; //!< the total number of users in the VHT MU frame
            public uint psdu_cnt; //!< the total number of octets in the PSDU
            public int frm_start; //!< the start point of the detected VHT frame
            public int frm_end; //!< the end point of the detected VHT frame
            public int frm_type; //!< the type of the detected VHT frame
        }

        #endregion
    }

    /// <summary>
    /// Starts at 1, so a zeroed stBT_DB has DataRate 0, which matches no member.
    /// </summary>
    public enum BluetoothDtaRate
    {
        enBT_DATARATE_1M = 1,
        enBT_DATARATE_2M = 2,
        enBT_DATARATE_3M = 3,
    }

    /// <summary>
    /// Each tap value equals its tap count. IQV_EQ_OFF is 1, not 0.
    /// </summary>
    public enum IQV_EQ_ENUM
    {
        IQV_EQ_OFF = 1,
        IQV_EQ_5_TAPS = 5,
        IQV_EQ_7_TAPS = 7,
        IQV_EQ_9_TAPS = 9
    }
    /// <summary>
    /// IQV_AMPL_TRACK_ON is implicitly 2.
    /// </summary>
    public enum IQV_AMPL_TRACK_ENUM
    {
        IQV_AMPL_TRACK_OFF = 1,
        IQV_AMPL_TRACK_ON
    }

    /// <summary>
    /// The uint base gives 4 bytes, matching the UInt32 fields beside it. The values are sent as
    /// numbers and must not be renumbered.
    /// </summary>
    public enum CodeRate : uint
    {

        Code12 = 0x0c,
        Code23 = 0x17,
        Code34 = 0x22,
        Code56 = 0x38
    };

    /// <summary>
    /// The later members are implicitly 2 and 3. Inserting a member would renumber them.
    /// </summary>
    public enum IQV_11B_METHOD_ENUM
    {
        IQV_11B_STANDARD_TX_ACC = 0x01, //!< pss 08
        IQV_11B_RMS_ERROR_VECTOR, //!< pss 16
        IQV_11B_STANDARD_2007_TX_ACC, //!< 2007 pss 15
    };

    /// <summary>
    /// IQV_DC_ARM_AUTORANGE is implicitly 1.
    /// </summary>
    public enum IQV_DC_ENUM : uint
    {
        IQV_DC_ARM_NEW = 0, //!< arm dc tracking single shot mode
        IQV_DC_ARM_AUTORANGE, //!< dc tracking mode with auto ranging
        IQV_DC_UNDEFINED = 2
    };

    public enum IQV_DC_CONT_ENUM : uint
    {
        IQV_DC_CONT_OFF = 0, //!< turn off dc tracking (same as dc_off) _USER_VIEWABLE_
        IQV_DC_CONT_ON = 0x01, //!< continues dc tracking mode (same as dc_on) _USER_VIEWABLE_
        // The The following are options that the drivers need to be aware of in both cases.
        //
        IQV_DC_NON_BLOCKING = 0x21, //!< arm dc tracking continues mode
        /// <summary>
        /// Continues from 0x21, so this is 0x22 and the undefined marker is 0x23.
        /// </summary>
        IQV_DC_WAIT_FOR_TRIGGER = 0x22, //!< monitor trigger until level exceeded for dc tracking
        IQV_DC_CONT_UNDEFINED = 0x23
    };

    /// <summary>
    /// The implicit values are 1, 2 and 3.
    /// </summary>
    public enum IQV_FREQ_SYNC_ENUM
    {
        IQV_FREQ_SYNC_SHORT_TRAIN = 0x01,
        IQV_FREQ_SYNC_LONG_TRAIN,
        IQV_FREQ_SYNC_FULL_PACKET
    };

    public enum IQV_GAP_KEY_MODES
    {
        IQV_DISABLE_MARKER_SIGNAL = 0x00, //!< default
        IQV_ENABLE_GAP_SEARCH = 0x01 //!< enable the gap demodulation
    };

    /// <summary>
    /// The implicit values are 0, 1 and 2. Inserting a member would shift IQV_ALC_OFF.
    /// </summary>
    public enum IQV_ALC_MODES
    {
        IQV_ALC_MANUAL = 0x00, //!< manual mode
        IQV_ALC_MANUAL_W_TIMEOUT, //!< manual mode with warning
        IQV_ALC_OFF //!< no alc needed
    };
}
