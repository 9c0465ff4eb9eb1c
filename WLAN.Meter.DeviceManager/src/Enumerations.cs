using System;

namespace WLAN.Meter.DeviceManager
{
    /// <summary>
    /// Indicator the run mode of the tester
    /// </summary>
    public enum RunMode
    {
        /// <summary>
        /// 0, so a device whose run mode was never set is in Normal mode.
        /// </summary>
        Normal=0,
        Demo=1,
        Slave=2,
        Reserved=3
    }

    internal enum DeviceStatus
    {
        Rxing = 0,
        Txing = 1,
        Connected = 2,
        Disconnected = 3
    }

    public enum ConnectionableResult
    {
        TimeOut = 0,
        TypeError = 1,
        VersionError = 2,
        Valid = 3
    }

    /// <summary>
    /// Indicate the Version
    /// </summary>
    public enum Versions
    {
        Common,
        SpecialVer1
    }

    public enum ConnectState
    {
        DisConnecting=0,
        DisConnected=1,
        NetConnecting=2,
        NetConnected=3
    }

    internal enum VsaBackgroundTaskType
    {
        CaptureData,
        ContinousCapture,
        OnlyAnalyse
    }

    public enum DataHandleProcess
    {
        Done=0,
        Capturing=1,
        Captured=2,
        Analying=3
    }

    /// <summary>
    /// Indicate the Type of the testDevice
    /// </summary>
    public enum TesterType
    {
        /// <summary>
        /// Values are not contiguous and 2 is not a member. They are compared as numbers, so
        /// renumbering changes behaviour.
        /// </summary>
        WT160 = 0,
        WT200 = 1,
        WT208 = 3
    }

    public enum TxAccuracyStataus
    {
        TxAccuracy,
        TxInaccuracy
    }

    public enum TesterErrorCode
    {
        /// <summary>
        /// Raw codes from the tester are cast to this type, so codes with no name here still pass
        /// through as unnamed values.
        /// </summary>
        ERR_RF_SPI_TIMEOUT = 15,
        ERR_DMA_TIMEOUT = 25,
        ERR_9517_SPI_TIMEOUT = 52,
        ERR_9779_SPI_TIMEOUT = 53,
        ERR_LO_IS_UNLOCKED = 63,
    }
}
