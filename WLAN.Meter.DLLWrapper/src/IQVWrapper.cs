/*
 * Declares the analysis and result entry points of the native library named by APIWrapper.DllName,
 * all with the Cdecl convention. Every call except IQV_search_tester and IQV_set_default_fft_parms
 * takes a handle as its first argument. Most also take a scenario number, and results are looked
 * up by a string name. No CharSet is set, so string arguments are marshalled as ANSI, the
 * DllImport default. Arrays of bytes, ints and doubles are blittable and passed by address, so
 * what the library writes into them stays in the caller's array.
 */
using System;
using System.Runtime.InteropServices;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DLLWrapper
{
    /// <summary>
    /// The tester's analysis and result calls, in the same native library as APIWrapper. Unless
    /// noted, a call returns 0 for OK.
    /// </summary>
    public static class IQVWrapper
    {
        /// <summary>
        /// Fills testerList with the testers found and returns their count.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_search_tester([In, Out] IQV_IP_ADDR_TYPE[] testerList);

        /// <summary>
        /// ref passes the caller's struct by address, so what the library writes into it stays in
        /// the caller's copy; IQV_fft_analyze takes the same struct type.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_default_fft_parms(ref IQV_FFT_STRUCT_TYPE fftStruct);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_con_cal_update(IntPtr hndl);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_auto_range(IntPtr hndl, uint scenario);

        /// <summary>
        /// frameCount is unsigned, so a negative int cast without a check wraps to a huge count;
        /// for example, -1 becomes 4294967295.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_frame_cnt(IntPtr hndl, uint frameCount);

        /// <summary>
        /// The real and imaginary parts travel in two separate arrays, and bufferLength is the
        /// count handed to the library, so both arrays need at least that many elements.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_wave(IntPtr hndl, double[] realBuffer, double[] imagBuffer, uint bufferLength);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_wave_preset(IntPtr hndl, uint scenario);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_wave_name(IntPtr hndl, uint scenario, string fileName);

        /// <summary>
        /// Takes a scenario besides the two buffers of IQV_set_wave; the same length rule holds for
        /// both arrays.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_set_arbitrary_wave(IntPtr hndl, uint scenario, double[] realBuffer, double[] imagBuffer, uint bufferLength);

        /// <summary>
        /// Copies part of one scenario's capture into destScenario; startIndex and length are
        /// unsigned, so negative values from an int wrap the same way as in IQV_set_frame_cnt.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_copy_capture_selection(IntPtr hndl, uint scenario, uint destScenario, uint startIndex, uint length);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_truncate_capture(IntPtr hndl, uint scenario, uint startIndex, uint length);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_data_analyze(IntPtr hndl, uint scenario, uint analysisGroup);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_power_analyze(IntPtr hndl, uint scenario, double interval, double maxPowDiff);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_mimo_analyze(IntPtr hndl, uint scenario, string mimoMode, string refDataFileName, int bandWidthMode, int consteType, int nssMode);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_data_analyze_packet(IntPtr hndl, uint scenario, uint destScenario, uint analysisGroup, uint packetIndex, uint mode);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result(IntPtr hndl, uint scenario, string name, ref IQV_RESULT_TYPE resultStruct);

        /// <summary>
        /// Returns the named value itself rather than a status code; IQV_result_exist can be called
        /// first to learn whether that name is present.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double IQV_result_real(IntPtr hndl, uint scenario, string name);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double IQV_result_imag(IntPtr hndl, uint scenario, string name);

        /// <summary>
        /// Also returns the value itself, as an int.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_Int32(IntPtr hndl, uint scenario, string name);

        /// <summary>
        /// 1 when the captured data is clipped.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_data_clip(IntPtr hndl, uint scenario);

        /// <summary>
        /// buffer is pinned and passed by address, so the text lands in the caller's array;
        /// bufferLength must not exceed the array length, and the caller decodes the bytes.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_txt(IntPtr hndl, uint scenario, string name, byte[] buffer, uint bufferLength);

        /// <summary>
        /// Returns the number of values written to buffer.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint IQV_result_data_real(IntPtr hndl, uint scenario, string name, double[] buffer, uint bufferLength);

        /// <summary>
        /// Same as IQV_result_data_real for the imaginary parts. Reading both into arrays of one
        /// length gives matching complex points, and the returned counts show how many entries were
        /// filled.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint IQV_result_data_imag(IntPtr hndl, uint scenario, string name, double[] buffer, uint bufferLength);

        /// <summary>
        /// Non-zero when the result exists.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_exist(IntPtr hndl, uint scenario, string name);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_exist_valid(IntPtr hndl, uint scenario, string name);

        /// <summary>
        /// Returns an IQV_PF_ENUM value.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_tx_data_clipping(IntPtr hndl);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_tx_data_low(IntPtr hndl);

        /// <summary>
        /// Writes the version as bytes into buffer; the caller turns them into a string, and
        /// bufferLength must not exceed the array length.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_version(IntPtr hndl, byte[] buffer, uint bufferLength);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_hw_version(IntPtr hndl, byte[] buffer, uint bufferLength);

        /// <summary>
        /// Takes a name but no scenario, unlike most result calls.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_num_elements(IntPtr hndl, string name);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_num_capture_elements(IntPtr hndl);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_result_element_size(IntPtr hndl, string name);

        /// <summary>
        /// Unlike IQV_result_txt, bufferLength is an int here and the name comes last; the same
        /// order holds for the two calls below.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_get_bits_as_text(IntPtr hndl, uint scenario, byte[] buffer, int bufferLength, string name);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_get_bits_as_hex(IntPtr hndl, uint scenario, byte[] buffer, int bufferLength, string name);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_get_bits_as_ints(IntPtr hndl, uint scenario, int[] buffer, int bufferLength, string name);

        /// <summary>
        /// fftStruct is passed by address, so the library can both read the settings and write back
        /// into the caller's struct.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int IQV_fft_analyze(IntPtr hndl, uint scenario, ref IQV_FFT_STRUCT_TYPE fftStruct);

        /// <summary>
        /// Returns a double computed for the command string and its one double input, not a status
        /// code.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double IQV_misc_cmd(IntPtr hndl, uint scenario, string command, double input);

        /// <summary>
        /// Each IQV_MISC_TYPE argument is passed by ref, so the library can write back into the
        /// caller's structs; the _1 and _5 variants differ only in how many they take.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double IQV_misc_multi_cmd_1(IntPtr hndl, string command, ref IQV_MISC_TYPE param1);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double IQV_misc_multi_cmd_5(IntPtr hndl, string command, ref IQV_MISC_TYPE param1, ref IQV_MISC_TYPE param2, ref IQV_MISC_TYPE param3, ref IQV_MISC_TYPE param4, ref IQV_MISC_TYPE param5);
    }
}
