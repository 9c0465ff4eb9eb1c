/*
 * Moves PN signal files between disk and PNFileInformation objects through native SignalWrapper
 * and APIWrapper calls. Loading reads a file into an unmanaged stPNFileInfo, copies its buffers
 * into managed arrays, then frees the native memory. Saving works the other way: it allocates
 * HGlobal buffers, calls the native writer and frees those buffers. Every native call stores its
 * status in the shared m_errorCode, which ErrorCode exposes and LoadSignalToList reads after a
 * failed load. LoadSignalToList also rejects duplicate file names and enforces the
 * PNFileInformation.MaxPNSize budget before inserting into an observable list.
 */
using System.Runtime.InteropServices;
using WLAN.Meter.Common;
using WLAN.Meter.DLLWrapper;
using WLAN.Meter.Logging;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.DeviceManager
{
    public static class PNFileProcess
    {
        /// <summary>
        /// Holds the status of the last native load or save, where 0 is treated as success. The
        /// public load methods reset it to 0 before calling native code.
        /// </summary>
        private static int m_errorCode = 0;
        public static int ErrorCode
        {
            get { return PNFileProcess.m_errorCode; }
        }

        private static int LoadSignal(string fileName, int frq, ref StructuresDefinition.stPNFileInfo pResult)
        {
            m_errorCode = SignalWrapper.GetPNFileInfoFromFile(fileName, frq, ref pResult);
            return m_errorCode;
        }

        private static int SavePNInfo(StructuresDefinition.stPNFileInfo pResult, string fileName)
        {
            m_errorCode = SignalWrapper.CreatFileByPNFileInfo(ref pResult, fileName);
            return m_errorCode;
        }
        //保存PN文件
        public static int SavePNInfo(PNFileInformation pnClass, string fileName)
        {
            // The conversion allocates the struct's buffers with AllocHGlobal, so they are
            // released with the managed flag after the native write, whether or not the write
            // succeeded.
            StructuresDefinition.stPNFileInfo stPNInfo = ConvertPNFileInfoClassToStruct(pnClass);
            int result = SavePNInfo(stPNInfo, fileName);
            DisposeUnmanagmentPNInfo(ref stPNInfo, true);
            return result;
        }
        //释放由非托管DLL分配的内存
        public static void DisposeUnmanagmentPNInfo(ref StructuresDefinition.stPNFileInfo pstPNinfo, bool manageMent)
        {
            // Passing true frees buffers that this class allocated with AllocHGlobal. Passing
            // false hands a struct filled by the native loader back to APIWrapper.ClearPNInfor.
            if (manageMent)
            {
                Marshal.FreeHGlobal(pstPNinfo.data);
                Marshal.FreeHGlobal(pstPNinfo.descreption);
                return;
            }
            APIWrapper.ClearPNInfor(ref pstPNinfo);
        }
        //非托管->托管
        internal static PNFileInformation ConvertPNFileInfoStructToClass(StructuresDefinition.stPNFileInfo stPNinfo)
        {
            PNFileInformation pnClassInfo = new PNFileInformation();
            // DataLength is the byte count taken from u32InterpCnt, and PrimaryDataLength is the
            // native sampleCount. The data is copied only when both are positive and the pointer
            // is set; otherwise DataBuffer is null, which LoadSignalToList treats as a file error.
            pnClassInfo.DataLength = stPNinfo.u32InterpCnt;
            pnClassInfo.PrimaryDataLength = stPNinfo.sampleCount;
            if (pnClassInfo.DataLength > 0 && pnClassInfo.PrimaryDataLength > 0&&stPNinfo.data!=System.IntPtr.Zero)
            {
                pnClassInfo.DataBuffer = new byte[stPNinfo.u32InterpCnt];
                Marshal.Copy(stPNinfo.data, pnClassInfo.DataBuffer, 0, stPNinfo.u32InterpCnt);
            }
            else
            {
                pnClassInfo.DataBuffer = null;
            }
            if (stPNinfo.descreption != System.IntPtr.Zero && stPNinfo.desLen>0)
            {
                byte[] descBuffer = new byte[stPNinfo.desLen];
                Marshal.Copy(stPNinfo.descreption, descBuffer, 0, stPNinfo.desLen);

                // The description is decoded with the system default code page and every NUL is
                // removed, so a terminator counted in desLen does not appear in the text.
                pnClassInfo.Descreption = System.Text.Encoding.Default.GetString(descBuffer).Replace("\0","");
            }
            else
            {
                pnClassInfo.Descreption = string.Empty;
            }
            pnClassInfo.Frequency = stPNinfo.SampleFreq;
            pnClassInfo.Argument = stPNinfo.Argument;
            pnClassInfo.FrameStart = stPNinfo.FrameStart;
            pnClassInfo.FrameEnd = stPNinfo.FrameEnd;
            return pnClassInfo;

        }
        //托管->非托管
        private static StructuresDefinition.stPNFileInfo ConvertPNFileInfoClassToStruct(PNFileInformation pnClass)
        {
            StructuresDefinition.stPNFileInfo pnFileInfo = new StructuresDefinition.stPNFileInfo();
            // The whole DataBuffer is copied to unmanaged memory, and sampleCount is derived from
            // its byte length. For example, 4000 bytes with a 16-byte stPNSample give 250 samples;
            // any remainder is dropped by integer division.
            pnFileInfo.data = Marshal.AllocHGlobal(pnClass.DataLength);
            Marshal.Copy(pnClass.DataBuffer, 0, pnFileInfo.data, pnClass.DataLength);
            pnFileInfo.sampleCount = pnClass.DataLength / Marshal.SizeOf(typeof(StructuresDefinition.stPNSample));
            byte[] descBytes = System.Text.Encoding.Default.GetBytes(pnClass.Descreption);
            // Allocates one byte beyond the encoded text and counts it in desLen; only the text
            // bytes are copied in.
            pnFileInfo.descreption = Marshal.AllocHGlobal(descBytes.Length + 1);
            Marshal.Copy(descBytes, 0, pnFileInfo.descreption, descBytes.Length);
            pnFileInfo.desLen = descBytes.Length + 1;
            pnFileInfo.SampleFreq = pnClass.Frequency;
            pnFileInfo.Argument = pnClass.Argument;
            // PrimaryDataLength goes to u32DatCnt and DataLength to u32InterpCnt, while
            // sampleCount is the value computed from the bytes above.
            pnFileInfo.u32DatCnt = pnClass.PrimaryDataLength;
            pnFileInfo.u32InterpCnt = pnClass.DataLength;
            pnFileInfo.FrameStart = pnClass.FrameStart;
            pnFileInfo.FrameEnd = pnClass.FrameEnd;
            return pnFileInfo;
        }

        /// <summary>
        /// Fills an existing entry in place. An entry already marked FileLoaded returns 0 without
        /// any native call. Otherwise the file is read again at DataRate (cast to int), and its
        /// buffer, lengths, description and frequency are replaced. The native struct is cleared
        /// whether or not the load succeeded, and the native status is returned.
        /// </summary>
        public static int ReloadSignal(PNFileInformation pnClass)
        {
            m_errorCode = 0;
            if (pnClass.FileLoaded)
            {
                return m_errorCode;
            }
            StructuresDefinition.stPNFileInfo pnFileInfo = new StructuresDefinition.stPNFileInfo();
            m_errorCode =  LoadSignal(pnClass.FileFullName, (int)pnClass.DataRate, ref pnFileInfo);
           
            if (m_errorCode == 0)
            {
                PNFileInformation newInfo = ConvertPNFileInfoStructToClass(pnFileInfo);
                pnClass.DataBuffer = newInfo.DataBuffer;
                pnClass.DataLength = newInfo.DataLength;
                pnClass.Descreption = newInfo.Descreption;
                pnClass.FileLoaded = true;
                pnClass.Frequency = newInfo.Frequency;
                pnClass.PrimaryDataLength = newInfo.PrimaryDataLength;            
            }
           
            DisposeUnmanagmentPNInfo(ref pnFileInfo, false);
            return m_errorCode;
        }

        //加载PN信号文件
        public static PNFileInformation LoadSignal(string fileName,int frq)
        {
            // Returns a new entry, or null on failure with the native status left in ErrorCode.
            // Text is the part after the last backslash, so C:\pn\a.pn gives a.pn; with no
            // backslash, LastIndexOf gives -1 and the whole name is kept. Argument, FrameStart and
            // FrameEnd read from the file are not copied into the result.
            m_errorCode = 0;
            StructuresDefinition.stPNFileInfo pnFileInfo = new StructuresDefinition.stPNFileInfo();
            m_errorCode =  LoadSignal(fileName,frq, ref pnFileInfo);
            if (m_errorCode == 0)
            {
                PNFileInformation result = new PNFileInformation();
                PNFileInformation newInfo = ConvertPNFileInfoStructToClass(pnFileInfo);
                result.FileFullName = fileName;
                result.Text = fileName.Substring(fileName.LastIndexOf(@"\") + 1);
                result.DataBuffer = newInfo.DataBuffer;
                result.DataLength = newInfo.DataLength;
                result.Descreption = newInfo.Descreption;
                result.FileLoaded = true;
                result.Frequency = newInfo.Frequency;
                result.PrimaryDataLength = newInfo.PrimaryDataLength;
                // Native memory is released only after ConvertPNFileInfoStructToClass has copied
                // it into managed arrays.
                DisposeUnmanagmentPNInfo(ref pnFileInfo, false);
                return result;
            }
            DisposeUnmanagmentPNInfo(ref pnFileInfo, false);
            return null;
        }

        /// <summary>
        /// Returns PNFileLoadSucceed only after the entry is counted against MaxPNSize and placed in
        /// the list.
        /// </summary>
        public static ErrorCodeForLoadingPNFile LoadSignalToList(System.Collections.ObjectModel.ObservableCollection<PNFileInformation> pnFileInfoList, int indexToInsert, string fileName,int frq)
        {
            // Duplicates are matched by exact, case-sensitive FileFullName, before any file is
            // read.
            foreach (PNFileInformation pn in pnFileInfoList)
            {
                if (pn.FileFullName == fileName)
                {
                    return ErrorCodeForLoadingPNFile.PNFileExists;
                }
            }
           
            PNFileInformation pnInfo = LoadSignal(fileName,frq);
            if (pnInfo != null)
            {
                if (pnInfo.DataBuffer == null)
                {
                    return ErrorCodeForLoadingPNFile.PNFileError;
                }
                // CurrentSize is a shared running total of loaded bytes. With 900 bytes used, a
                // 200-byte file and a MaxPNSize of 1000, the sum of 1100 is rejected and nothing
                // changes; a total exactly equal to MaxPNSize is accepted.
                int currentSize = PNFileInformation.CurrentSize + pnInfo.DataBuffer.Length;
                if (currentSize > PNFileInformation.MaxPNSize)
                {
                    return ErrorCodeForLoadingPNFile.PNFileOutOfSize;
                }
                else
                {
                    PNFileInformation.CurrentSize = currentSize;
                }
                // Each accepted entry gets the next value of the shared CurrentIndex, incremented
                // before use; rejected files consume no index.
                pnInfo.Index = ++PNFileInformation.CurrentIndex;
                // An indexToInsert equal to Count inserts at the end, and a negative or larger
                // value appends instead of throwing.
                if (indexToInsert >= 0 && indexToInsert <= pnFileInfoList.Count)
                {
                    pnFileInfoList.Insert(indexToInsert, pnInfo);
                }
                else
                {
                    pnFileInfoList.Add(pnInfo);
                }
                pnInfo.FileLoaded = true;
                return ErrorCodeForLoadingPNFile.PNFileLoadSucceed;
            }
            else if (m_errorCode == 6)
            {
                // Native code 6, a frame size mismatch, is reported as a file error; every other
                // failure as a file that could not be opened.
                return ErrorCodeForLoadingPNFile.PNFileError;
            }
            else
            {
                return ErrorCodeForLoadingPNFile.PNFileNotOpened;
            }
        }
    }
}
