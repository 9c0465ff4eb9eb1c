using System.Runtime.InteropServices;
using static WLAN.Meter.UnManagment.StructuresDefinition;

namespace WLAN.Meter.DLLWrapper
{
    /// <summary>
    /// The signal (PN) file calls, in the same native library as APIWrapper. 0 is OK.
    /// </summary>
    public static class SignalWrapper
    {
        /// <summary>
        /// Reads the file into fileInfo, whose description and data are native memory that
        /// APIWrapper.ClearPNInfor frees. 6 means the file's content does not match its frame
        /// sizes.
        /// </summary>
        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetPNFileInfoFromFile(string fileName, int frequency, ref stPNFileInfo fileInfo);

        [DllImport(APIWrapper.DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreatFileByPNFileInfo(ref stPNFileInfo fileInfo, string fileName);
    }
}
