/*
 * Holds string constants whose values are dotted paths such as "ofdm.more_res.PLCP.Nspp", grouped
 * by measurement area: DC/AC waveform statistics, OFDM and 11b demodulation, general signal,
 * power, side lobe, ramp, CCDF, FFT, burst power and MIMO. It also holds three tick status
 * strings. GetEnumerationDescription looks at the runtime type of a boxed value and hands
 * ModeFormat, CodeRate and en11B_PRE values to a matching formatter. Each formatter maps the
 * members it lists to a readable label and falls back to the enum's ToString for the rest. Nothing
 * keeps state, so the methods can be called in any order.
 */
using System;

namespace WLAN.Meter.UnManagment
{
    /// <summary>
    /// Every member is const or static, so callers reach everything through the type name and never
    /// need an instance.
    /// </summary>
    public class ResultParamters
    {        
		/// <summary>
		/// The DC and AC groups use the same seven suffixes (DC, rms, min, max, pp, rms_I, rms_Q)
		/// and differ only in the prefix, so a key in one group becomes its partner in the other by
		/// swapping "DC." for "AC.".
		/// </summary>
		public const string IQV_RES_WAVE_DC_DC								        = "DC.DC";
		public const string IQV_RES_WAVE_DC_RMS								        = "DC.rms";
		public const string IQV_RES_WAVE_DC_MIN								        = "DC.min";
		public const string IQV_RES_WAVE_DC_MAX								        = "DC.max";
		public const string IQV_RES_WAVE_DC_PP								        = "DC.pp";
		public const string IQV_RES_WAVE_DC_RMS_I							        = "DC.rms_I";
		public const string IQV_RES_WAVE_DC_RMS_Q							        = "DC.rms_Q";

		public const string IQV_RES_WAVE_AC_DC								        = "AC.DC";
		public const string IQV_RES_WAVE_AC_RMS								        = "AC.rms";
		public const string IQV_RES_WAVE_AC_MIN								        = "AC.min";
		public const string IQV_RES_WAVE_AC_MAX								        = "AC.max";
		public const string IQV_RES_WAVE_AC_PP								        = "AC.pp";
		public const string IQV_RES_WAVE_AC_RMS_I							        = "AC.rms_I";
		public const string IQV_RES_WAVE_AC_RMS_Q							        = "AC.rms_Q";

		/// <summary>
		/// Its value equals that of IQV_RES_POWER_RMS_DB further down, so the two names select the
		/// same field.
		/// </summary>
		public const string IQV_RES_WAVE_RMS_DB							            = "rms_db";

		/// <summary>
		/// The OFDM keys below sit under "ofdm.", except the two EVM keys, which sit under "evm."
		/// next to evm.pk and evm.all.
		/// </summary>
		public const string IQV_RES_OFDM_EVM_DATA							        = "evm.data";
		public const string IQV_RES_OFDM_EVM_PILOT							        = "evm.pilot";
		public const string IQV_RES_OFDM_PSDU_RX							        = "ofdm.psdu_rx";
		public const string IQV_RES_OFDM_START_POINTERS						        = "ofdm.start_pointers";
		public const string IQV_RES_OFDM_STOP_POINTERS						        = "ofdm.stop_pointers";
		public const string IQV_RES_OFDM_HHEST								        = "ofdm.HHest";

		/// <summary>
		/// These keys nest deeper, under "ofdm.more_res", and the PLCP ones go one level further
		/// under "PLCP". A lookup must use the whole path, not just the last segment.
		/// </summary>
		public const string IQV_RES_OFDM_PSDU_CRC_FAIL						        = "ofdm.more_res.psdu_crc_fail";
		public const string IQV_RES_OFDM_PLCP_CRC_OK						        = "ofdm.more_res.PLCP.crcok";
		public const string IQV_RES_OFDM_PLCP_DATA							        = "ofdm.more_res.PLCP.PLCP_bin";
		public const string IQV_RES_OFDM_DATA_RATE_MBPS						        = "ofdm.more_res.PLCP.Data_rate_Mbps";
		public const string IQV_RES_OFDM_CODING_RATE						        = "ofdm.more_res.PLCP.Rr";
		public const string IQV_RES_OFDM_NUMBER_SYMBOLS						        = "ofdm.more_res.PLCP.Nspp";
		public const string IQV_RES_OFDM_RX_LENGTH							        = "ofdm.more_res.PLCP.RX_length_oct";
		/// <summary>
		/// The two frequency keys form a pair, with the error values in Hz and the matching time
		/// points in seconds, as the trailing comments say.
		/// </summary>
		public const string IQV_RES_OFDM_FREQ_ERR_HZ						        = "ofdm.freq_vector"; // in Hz
		public const string IQV_RES_OFDM_FREQ_ERR_TIME						        = "ofdm.freq_vector_time"; // in sec

		/// <summary>
		/// Unlike the rest of the 11b group, this value has no "b11." prefix.
		/// </summary>
		public const string IQV_RES_11B_EVM_PEAK							        = "evm.pk";
		public const string IQV_RES_11B_PSDU_RX								        = "b11.psdu_rx";

		public const string IQV_RES_11B_START_POINTERS						        = "b11.start_pointers";
		public const string IQV_RES_11B_STOP_POINTERS						        = "b11.stop_pointers";

		public const string IQV_RES_11B_SELECT								        = "b11.select";
		public const string IQV_RES_11B_EYE_REAL							        = "b11.eye_real";
		public const string IQV_RES_11B_EYE_IMAG							        = "b11.eye_imag";

		public const string IQV_RES_11B_SCRAMBLER_INIT						        = "b11.scrambler_init";
		/// <summary>
		/// Keys under b11.PLCP_info, b11.meas_out and b11.db_stuff nest one or two levels below
		/// "b11.", so their values differ from their constant names in more than the prefix.
		/// </summary>
		public const string IQV_RES_11B_PLCP_DATA							        = "b11.PLCP_info.raw";
		public const string IQV_RES_11B_BIT_RATE							        = "b11.PLCP_info.bit_rate";
		public const string IQV_RES_11B_RX_LENGTH							        = "b11.PLCP_info.PSDU_length_oct";
		public const string IQV_RES_11B_MOD_TYPE							        = "b11.PLCP_info.mod_type";
		public const string IQV_RES_11B_LOCKED_CLOCK						        = "b11.PLCP_info.locked_clock";
		public const string IQV_RES_11B_PLCP_CRC_FAIL						        = "b11.PLCP_info.crc_fail";
		public const string IQV_RES_11B_PSDU_CRC_FAIL						        = "b11.meas_out.crc_data_fail";

		public const string IQV_RES_11B_LONG_PREAMBLE						        = "b11.db_stuff.long_preamble_flag";
		public const string IQV_RES_11B_LO_LEAKAGE_DB						        = "b11.meas_out.LO_leakagedB";
		
		public const string IQV_RES_11B_IN_PREAMBLE							        = "b11.meas_out.evm.in_preamble";
		public const string IQV_RES_11B_IN_PLCP								        = "b11.meas_out.evm.in_PLCP";
		public const string IQV_RES_11B_IN_PSDU								        = "b11.meas_out.evm.in_PSDU";
		public const string IQV_RES_11B_EVM_ERR								        = "b11.meas_out.evm.err";

		public const string IQV_RES_11B_PH_IN								        = "b11.db_stuff.keep_ph_in";
		public const string IQV_RES_11B_TIME_ON								        = "b11.db_stuff.keep_time_k_on";

		public const string IQV_RES_11B_FREQ_EST							        = "b11.sig_pres.freq_est_Hz";
		public const string IQV_RES_11B_FREQ_PROF							        = "b11.freq_prof";
		/// <summary>
		/// This pair matches the OFDM pair above, with seconds for the time vector and Hz for the
		/// error values, but its names are camel-cased ("freqErrTimeVect", "freqErr") rather than
		/// underscored.
		/// </summary>
		public const string IQV_RES_11B_FREQ_ERR_TIME						        = "b11.freqErrTimeVect"; // in sec
		public const string IQV_RES_11B_FREQ_ERR							        = "b11.freqErr"; // in Hz
		public const string IQV_RES_11B_MAX_FREQ_ERR						        = "b11.maxFreqErr";
		public const string IQV_RES_11B_S_ERR								        = "b11.s_err";
		public const string IQV_RES_11B_S_ERR_PLCP							        = "b11.s_err_PLCP";
		public const string IQV_RES_11B_S_ERR_PREAMBLE						        = "b11.s_err_preamble";
		public const string IQV_RES_11B_S_ERR_TIME							        = "b11.s_err_timeVect";
		public const string IQV_RES_11B_ABS_S_ERR							        = "b11.abs_s_err";

		/// <summary>
		/// From here to the side lobe group, the prefixes ("evm.", "signal.", "iqmatch.", "pow.")
		/// are not tied to one modulation.
		/// </summary>
		public const string IQV_RES_EVM_ALL							   		        = "evm.all";
		public const string IQV_RES_FREQ_ERR							            = "signal.freqerr";
		public const string IQV_RES_SYMBOL_CLOCK_ERR				    	        = "signal.symclockerr";
		public const string IQV_RES_RMS_PHASE_NOISE							        = "signal.rmspn";
		
		public const string IQV_RES_IQ_MATCH_AMP                    		        = "iqmatch.amp";
		public const string IQV_RES_IQ_MATCH_AMP_DB					                = "iqmatch.amp_dB";
		public const string IQV_RES_IQ_MATCH_PHASE					                = "iqmatch.phase";
		
		public const string IQV_RES_POWER_RMS_NO_GAP				                = "pow.rmsnogap";
		public const string IQV_RES_POWER_RMS						                = "pow.rms";
		public const string IQV_RES_POWER_PEAK						                = "pow.peak";
		public const string IQV_RES_POWER_RMS_MAX_AVG				                = "pow.maxavgrms";

		/// <summary>
		/// Two side lobe keys carry their unit in the value ("_Hz"), and the PSD key ends in "_dB".
		/// </summary>
		public const string IQV_RES_SIDE_LOBE_RESOLUTION_BW		                    = "sidelobe.res_bw_Hz";
		public const string IQV_RES_SIDE_LOBE_FFT_BIN_SIZE			                = "sidelobe.fft_bin_size_Hz";
		public const string IQV_RES_SIDE_LOBE_PEAK_CENTER			                = "sidelobe.peak_center";
		public const string IQV_RES_SIDE_LOBE_PEAK_1_LEFT			                = "sidelobe.peak_1_left";
		public const string IQV_RES_SIDE_LOBE_PEAK_2_LEFT			                = "sidelobe.peak_2_left";
		public const string IQV_RES_SIDE_LOBE_PEAK_1_RIGHT			                = "sidelobe.peak_1_right";
		public const string IQV_RES_SIDE_LOBE_PEAK_2_RIGHT			                = "sidelobe.peak_2_right";
		public const string IQV_RES_SIDE_LOBE_PSD_DB				                = "sidelobe.psd_dB";

		/// <summary>
		/// The ramp keys come in on/off pairs with identical suffixes, so code for the falling edge
		/// can be written from the rising edge by swapping "on" for "off".
		/// </summary>
		public const string IQV_RES_RAMP_ON_POWER_INST				                = "ramp.on_power_inst";
		public const string IQV_RES_RAMP_OFF_POWER_INST				                = "ramp.off_power_inst";
		public const string IQV_RES_RAMP_ON_POWER_PEAK				                = "ramp.on_power_peak";
		public const string IQV_RES_RAMP_OFF_POWER_PEAK				                = "ramp.off_power_peak";
		public const string IQV_RES_RAMP_ON_TIME_VECT				                = "ramp.on_time_vect";
		public const string IQV_RES_RAMP_OFF_TIME_VECT				                = "ramp.off_time_vect";
		public const string IQV_RES_RAMP_ON_MASK_X					                = "ramp.on_mask_x";
		public const string IQV_RES_RAMP_OFF_MASK_X					                = "ramp.off_mask_x";
		public const string IQV_RES_RAMP_ON_MASK_Y					                = "ramp.on_mask_y";
		public const string IQV_RES_RAMP_OFF_MASK_Y					                = "ramp.off_mask_y";
		public const string IQV_RES_RAMP_ON_TIME					                = "ramp.on_time";
		public const string IQV_RES_RAMP_OFF_TIME					                = "ramp.off_time";

		public const string IQV_RES_CW_FREQ							                = "cw.freq";
		public const string IQV_RES_SERIAL_NO						                = "serial_no";
 
		/// <summary>
		/// All three CCDF keys share the "CCDF." prefix, with the relative power value marked in
		/// dB.
		/// </summary>
		public const string IQV_RES_CCDF_PROB						                = "CCDF.prob";
		public const string IQV_RES_CCDF_POWER_REL_DB				                = "CCDF.power_rel_dB";
		public const string IQV_RES_CCDF_PERCENT_POW				                = "CCDF.percent_pow";
  
        // spec analyzer - the following are the fields in the vector output from the IQmeasure call 
		public const string IQV_RES_FFT_X							                = "x";								/// x axis vector
		public const string IQV_RES_FFT_Y							                = "y";								/// y axis vector
		public const string IQV_RES_FFT_X_LABEL						                = "x_string";						/// label for x axis
		public const string IQV_RES_FFT_Y_LABEL						                = "y_string";						/// label for y axis
		public const string IQV_RES_FFT_TITLE						                = "title";							/// title for plot	
		/// <summary>
		/// The value "valid" also belongs to IQV_RES_POW_VALID, so the key alone cannot tell
		/// spectrum output from power output; the caller must know which result it is reading.
		/// </summary>
		public const string IQV_RES_FFT_VALID						                = "valid";							/// success indication
		public const string IQV_RES_FFT_WARNING						                = "warning";						/// warning message
		public const string IQV_RES_FFT_ERROR						                = "error";							/// error message
		public const string IQV_RES_FFT_LENGTH						                = "length";							/// length of vector
		public const string IQV_RES_FFT_RES_BW						                = "res_bw";							/// Resolution BW
		public const string IQV_RES_FFT_NOISE_BW					                = "noise_bw";						/// Noise BW
		public const string IQV_RES_FFT_VIDEO_BW					                = "video_bw";						/// Video BW - always returns 0					

		/// <summary>
		/// These three use capitalised, undotted names, unlike the lower-case FFT fields above
		/// them.
		/// </summary>
		public const string IQV_RES_FFT_FREQ_START					                = "Freq_start";						/// Start Frequency of FFT
		public const string IQV_RES_FFT_FREQ_STOP					                = "Freq_stop";						/// Stop Frequency of FFT
		public const string IQV_RES_FFT_FREQ_DELTA					                = "Delta_freq";						/// Delta Frequency of FFT

		/// <summary>
		/// The burst power keys that follow are flat names with no dotted prefix.
		/// </summary>
		public const string IQV_RES_POWER_RMS_DB_NO_GAP				                = "rms_db_nogap";  
		public const string IQV_RES_POWER_RMS_DB					                = "rms_db";   
		public const string IQV_RES_POW_MSG							                = "msg";                          
		public const string IQV_RES_POW_VALID						                = "valid";                        
		public const string IQV_RES_POW_START_LOC					                = "start_loc";                    
		public const string IQV_RES_POW_STOP_LOC					                = "stop_loc";                     
		public const string IQV_RES_POW_START_SECS					                = "start_sec";                    
		public const string IQV_RES_POW_STOP_SECS					                = "stop_sec";                     
		public const string IQV_RES_POW_COMPLETE_BURST				                = "complete_burst";               
		/// <summary>
		/// Going by their values, these two give per-burst power ("each_burst"), while the "_all"
		/// keys below give totals over the capture.
		/// </summary>
		public const string IQV_RES_POW_AVG_POWER					                = "P_av_each_burst";              
		public const string IQV_RES_POW_PK_POWER					                = "P_pk_each_burst";              
		public const string IQV_RES_POW_AVG_ALL						                = "P_av_all";                     
		public const string IQV_RES_POW_PK_ALL						                = "P_peak_all";                   
		public const string IQV_RES_POW_AVG_NO_GAP					                = "P_av_no_gap_all";              
 
		
		/// <summary>
		/// The first four MIMO keys are flat camel-case names, and the last four are two-level
		/// paths under CompositeEVM, RateInfo and PacketInfo.
		/// </summary>
		public const string IQV_RES_MIMO_TIME_ERR					                = "timeError"; 	
		public const string IQV_RES_MIMO_PH_NOISE					                = "phaseNoiseEst"; 	
		public const string IQV_RES_MIMO_FREQ_ERR					                = "freqError"; 	
		public const string IQV_RES_MIMO_TX_POW						                = "txPower"; 		
		public const string IQV_RES_MIMO_COMP_EVM					                = "CompositeEVM.totalEVMdB"; 		
		public const string IQV_RES_MIMO_DATA_RATE					                = "RateInfo.dataRateMbps"; 	
		public const string IQV_RES_MIMO_LENGTH_BYTES				                = "RateInfo.lengthBytes"; 	
		public const string IQV_RES_MIMO_NUM_SYMBOLS				                = "PacketInfo.numSymbols"; 

		public const string IQV_RES_CAPT_DATA						                = "";
        /// <summary>
        /// The idle and busy values end in a colon, while the error value is a complete message. An
        /// equality test matches each one exactly, but a prefix test on "IDLE:" or "BUSY:" would
        /// also match longer replies.
        /// </summary>
        public const string WT_TICK_RESULT_IDLE                                     = "IDLE:";
        public const string WT_TICK_RESULT_BUSY                                     = "BUSY:";
        public const string WT_TICK_RESULT_ERROR     = "ERR:DEVICE DOES NOT EXIST" ;
        
        /// <summary>
        /// Returns display text for a boxed value, and an empty string for null. The type test uses
        /// exact equality on GetType, so only a value whose runtime type is exactly ModeFormat,
        /// CodeRate or en11B_PRE is routed to its formatter. For example, a boxed CodeRate.Code34
        /// gives "3/4", and a boxed int 5 gives "5".
        /// </summary>
        public static string GetEnumerationDescription(object enumerationItem)
        {
            string des = string.Empty;
            if (enumerationItem != null)
            {
                // Boxing an enum keeps its enum type, so GetType here returns ModeFormat, CodeRate
                // or en11B_PRE itself, not the underlying integer type.
                Type t = enumerationItem.GetType();
                if (t == typeof(ModeFormat))
                {
                    des = GetDescriptionOfModeFormat((ModeFormat)enumerationItem);
                }
                else if (t == typeof(CodeRate))
                {
                    // The unboxing cast is safe here because the branch is entered only after the
                    // type test has matched.
                    des = GetDescriptionOfCodeRate((CodeRate)enumerationItem);
                }
                else if (t == typeof(en11B_PRE))
                {
                    des = GetDescriptionOfPreambleType((en11B_PRE)enumerationItem);
                }
                else
                {
                    // Any other type, other enums included, falls through to its own ToString, so
                    // a new enum gets a readable label only if a branch for it is added above.
                    des = enumerationItem.ToString();
                }
            }
            return des;
        }

        /// <summary>
        /// Maps the five listed members to labels with the order number first, so ModeFormat.QAM64
        /// becomes "64-QAM" and CCK16 becomes "16-CCK"; any other member returns its name
        /// unchanged.
        /// </summary>
        public static string GetDescriptionOfModeFormat(ModeFormat mod) 
        {
            // The empty start value is never returned, since every switch branch, default
            // included, assigns a label.
            string des = string.Empty;

            switch (mod)
	        {
                case ModeFormat.QAM16:
                    des = "16-QAM";
		            break;
                case ModeFormat.QAM64:
                    des = "64-QAM";
                    break;
                case ModeFormat.QAM256:
                    des = "256-QAM";
                    break;
                case ModeFormat.CCK16:
                    des = "16-CCK";
                    break;
                case ModeFormat.CCK64:
                    des = "64-CCK";
                    break;
                // A value cast from a number that matches no member also lands here, and its
                // ToString gives the number itself, e.g. "99".
                default:
                    des = mod.ToString();
                    break;
	        }
            return des;          
        }
        /// <summary>
        /// Turns the four listed code rates into fraction text, e.g. Code56 into "5/6"; other
        /// members return their own name.
        /// </summary>
        public static string GetDescriptionOfCodeRate(CodeRate rate)
        {
            string des = string.Empty;
            switch (rate)
            {
                case CodeRate.Code12:           
                    des = "1/2";                    
                    break;
                case CodeRate.Code23:           
                    des = "2/3";                    
                    break;
                case CodeRate.Code34:           
                    des = "3/4";                    
                    break;
                case CodeRate.Code56:           
                    des = "5/6";                    
                    break;
                default:                        
                    des = rate.ToString();          
                    break;
            }
            return des;            
        }
        /// <summary>
        /// Gives "Long Preamble" or "Short Preamble" for the two listed members; any other value
        /// returns its ToString, which is the member name or, for an undefined number, the number.
        /// </summary>
        public static string GetDescriptionOfPreambleType(en11B_PRE preamble)
        {
            string des = string.Empty;
            switch (preamble)
            {
                case en11B_PRE.en11B_PRE_LONG:
                    des = "Long Preamble";
                    break;
                case en11B_PRE.en11B_PRE_SHORT:
                    des = "Short Preamble";
                    break;
                default:
                    des = preamble.ToString();
                    break;
            }
            return des;
        }
	}
}
