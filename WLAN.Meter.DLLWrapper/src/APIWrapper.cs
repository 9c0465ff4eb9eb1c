using System;
using System.Runtime.InteropServices;
using WLAN.Meter.UnManagment;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DLLWrapper
{
    /// <summary>
    /// The tester's own calls. A handle is the address of a native IQV_HNDL_TYPE block that an
    /// open call returns (zero when the open failed). Unless noted, a call returns 0 for OK.
    /// </summary>
    public static class APIWrapper
    {
        /// <summary>
        /// The tester's native library. On Windows it must sit beside the program.
        /// </summary>
        public const string DllName = "WLAN.Tester.API";

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_init();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_term();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WT_con_open(ref IQV_IP_ADDR_TYPE ipAddr);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GUI_con_force_open(ref IQV_IP_ADDR_TYPE ipAddr);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr WT_monitor_con_open(ref IQV_IP_ADDR_TYPE ipAddr);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_con_close(IntPtr hndl);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_monitor_con_close(IntPtr hndl);

        /// <summary>
        /// Returns the length of the reply written to buffer: "BUSY:" and the user's information,
        /// or "IDLE:".
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GUI_con_tick(string ipAddr, byte[] buffer, int bufferLength);

        /// <summary>
        /// Returns the length of the reply written to buffer: one line per tester found.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GUI_net_scan(byte[] buffer, int bufferLength);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_server_version(IntPtr hndl, byte[] buffer, int bufferLength);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_tester_type(IntPtr hndl, ref int testerType);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_device_specification(IntPtr hndl, ref DeviceSpec deviceSpec);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_device_error_info(IntPtr hndl, ref TesterWholeErrorInfo wholeInfo, int bufferSize);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_set_external_parameters(IntPtr hndl, ref Analyze_para parameters);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_set_status(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_set_Rx_status(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_set_Tx_status(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_status(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_tester_status(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_set_default(IntPtr hndl);

        /// <summary>
        /// captureMode is 0 for a normal capture and 1 for an auto-range capture.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_data_capture(IntPtr hndl, uint scenario, int captureMode);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_monitor_data_capture(IntPtr hndl, uint scenario);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_stop_data_capture(IntPtr hndl);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_Stop_Working(IntPtr hndl);

        /// <summary>
        /// Non-zero when the captured data is valid.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_result_data_valid(IntPtr hndl, uint scenario);

        /// <summary>
        /// Returns an IQV_PF_ENUM value.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_result_frame_cnt_done(IntPtr hndl);

        /// <summary>
        /// notLast is 1 on the auto-range steps before the last, otherwise 0.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GUI_get_result(IntPtr hndl, uint scenario, ref RxOutData outData, int outDataSize, int notLast);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GUI_get_Slave_result(IntPtr hndl, uint scenario, ref Analyze_para parameters, ref RxOutData outData, int outDataSize);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_load_wave(IntPtr hndl, uint scenario, string fileName);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_data_store(IntPtr hndl, uint scenario, string fileName);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_GetFileDetailInfo(IntPtr hndl, ref Analyze_para vsgParameters, string fileName, ref stPNFileInfo fileInfo, ref RxOutData outData, int outDataSize);

        /// <summary>
        /// Frees the native memory that GetPNFileInfoFromFile put into the struct.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ClearPNInfor(ref stPNFileInfo fileInfo);

        /// <summary>
        /// itemCount is the buffer length in 16-byte items. callback may be null.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpLoadPNFiles(IntPtr hndl, uint scenario, byte[] dataBuffer, int itemCount, int frameStart, int frameEnd, SendStatusCallBack callback);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteTxConfig(IntPtr hndl, ref PNGlobalSetting globalSetting, PNItemConfig[] items, int itemCount);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AcitonTx(IntPtr hndl);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopTx(IntPtr hndl);

        /// <summary>
        /// status is 0 once the transmission is done.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_get_tx_state(IntPtr hndl, ref int status);

        /// <summary>
        /// Blocks until the test ends, reporting its progress through callback.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_Start_Per_Testing(IntPtr hndl, uint scenario, ref stPerInputArgs inputArgs, PERTestingChangedEventHandler callback);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_Stop_Per_Testing(IntPtr hndl);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WT_208_set_net_info(IntPtr hndl, ref WT_208_NET_TYPE netInfo);
    }
}
