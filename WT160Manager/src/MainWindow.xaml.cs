using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace WT160Manager
{
    /// <summary>
    /// Thin P/Invoke layer over the native admin library. Every entry point is declared cdecl, so a
    /// mismatched convention would corrupt the stack on return. Callers treat a return value of 0
    /// as success.
    /// </summary>
    static class ManagerWrapper
    {
        /// <summary>
        /// The native side writes its text into buffer, and buff_size tells it how much room there
        /// is. Keep it no larger than the StringBuilder capacity.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_net_manager_scan", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int NetScan(System.Text.StringBuilder buffer, int buff_size);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_net_directed_query", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DirectedQuery(string deviceIP, System.Text.StringBuilder buffer, int buff_size);

        /// <summary>
        /// Connect fills pstCnn. The same struct is then passed by ref to every later call on that
        /// tester until Disconnect.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_upgrade_con_open", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Connect(ref stCnn pstCnn, string devIp);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_upgrade_con_close", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Disconnect(ref stCnn pstCnn);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_reboot_tester", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Reboot(ref stCnn pstCnn);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_send_upgrade_packet", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SendUpgradeInfo(ref stCnn pstCnn, byte[] upgradePackage, int packageLen);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_send_license", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SendLicense(ref stCnn pstCnn, byte[] licenceBuffer, int licenseLen);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_get_device_info", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetDeviceInfo(ref stCnn pstCnn, ref stDeviceInfo deviceInfo);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_set_device_info", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int SetDeviceInfo(ref stCnn pstCnn, ref stDeviceInfo deviceInfo);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_upgrade_go", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DoUpgrade(ref stCnn pstCnn);

        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_upgrade_restore", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int Restore(ref stCnn pstCnn);

        /// <summary>
        /// The restore worker polls this once a second until the state leaves
        /// UPGRADE_STATE_RUNNING.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WLAN.Tester.AdminTool.dll", EntryPoint = "s32ProLv_check_upgrade_state", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int QueryUpgradeStataus(ref stCnn pstCnn, ref WT_UPGRADE_STATE pUpgradeState);
    }

    // stCnn, stDeviceInfo and WT_UPGRADE_STATE: the admin library's header is not in the tree, so
    // their layout follows the callers here, not the native side; set it from the header once it
    // is at hand.

    /// <summary>
    /// The connection to one tester: Connect fills it and every later call gets it back by ref. No
    /// caller reads a field, so it is an opaque block with room to spare; all zero (a new stCnn,
    /// never connected) is what Disconnect gets before the first Connect.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct stCnn
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] data;
    }

    /// <summary>
    /// ASCII text, NUL padded, in the order QueryingDeviceInfo reads it. GateAddr, SubMask and IP
    /// are 16 bytes (a dotted IPv4 address and its terminator), the rest 40, the length the callers
    /// clear and fill for Name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct stDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] GateAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] SubMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] IP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] Name;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] SN;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] MacAddr;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] FW_Version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] RF_Version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] HW_Version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] cal_date;
    }

    /// <summary>
    /// The upgrade and restore workers poll while RUNNING; SUCCESS is the only good end, any other
    /// value a failure. Numbered as WT_RX_TX_STATE in WLAN.Meter.Common (done 0, running next).
    /// </summary>
    public enum WT_UPGRADE_STATE
    {
        UPGRADE_STATE_SUCCESS = 0,
        UPGRADE_STATE_RUNNING
    }

    // Built once, in WLAN.Meter.UnManagment (StructuresDefinition.IQV_IP_ADDR_TYPE, which
    // DeviceManager uses); nothing here uses this copy, so it stays out of the build.
#if IQV_IP_ADDR_TYPE_IN_WT160MANAGER
    /// <summary>
    /// Must match the native layout byte for byte: a 16-byte inline array, then a 32-bit port. addr
    /// must hold exactly 16 bytes when marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct IQV_IP_ADDR_TYPE
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] addr;
        public UInt32 port;
    }
#endif

    /// <summary>
    /// License and Both take 2 and 3 implicitly, so Both equals Component | License numerically (1
    /// | 2 = 3).
    /// </summary>
    public enum UpgradeItemType
    {
        Neither = 0,
        Component = 1,
        License,
        Both
    }
}
