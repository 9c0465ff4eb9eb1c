namespace WLAN.Meter.UnManagment
{
    public enum IQV_TOKEN_ENUM {

        IQV_TOKEN_NO_1,
        IQV_TOKEN_NO_2,
        /// <summary>
        /// Equals the number of tokens above it, 2.
        /// </summary>
        IQV_TOKEN_CNT
    }

    /// <summary>
    /// PER虚测试参数
    /// </summary>
    public delegate void PERTestingChangedEventHandler(StructuresDefinition.PerTestingArgs e);
    public delegate void PrintCallBack(int content);
    public delegate void SendStatusCallBack(int sendCount, int currentIndex);
    /// <summary>
    /// 验证结果
    /// </summary>
    public enum VerifyResult
    {
        /// <summary>
        /// Failed is 0, so an unset VerifyResult reads as Failed.
        /// </summary>
        Failed = 0,
        Passed = 1
    }
    public enum en11B_EVM
    {
        en11B_EVMStdModacc,
        en11B_EVMRMS,
    }
    /// <summary>
    /// Rate in units of 100 kbps: 10 is 1 Mbps and 55 is 5.5 Mbps.
    /// </summary>
    public enum en11B_RATE
    {
        en11B_RATE_1M = 10,
        en11B_RATE_2M = 20,
        en11B_RATE_5_5M = 55,
        en11B_RATE_11M = 110,
    }

    public enum en11b_Scrambler
    {
        en11B_Scrambler_Disable = 0,
        en11B_Scrambler_Preable = 1,
        en11B_Scrambler_Preable_Header = 2,
        en11B_Scrambler_EnableAll = 3
    }
    public enum en11B_PRE{
        en11B_PRE_LONG = 0,
        en11B_PRE_SHORT = 1
    }
    public enum en11B_MOD
    {
        en11B_MOD_CCK = 0,
        en11B_MOD_PBCC = 1
    }
    public enum en11B_CLK {
        en11B_CLK_LOCK,
        en11B_CLK_UNLOCK
    }
    #region ZV ENUM

        
    /// <summary>
    /// Values are implicit, so inserting a code shifts every code after it. WT_ERR_OK is 0 and
    /// WT_ERR_N_ERRORS, 17, equals the number of codes above it.
    /// </summary>
    public enum WT_ERR_ENUM {

        WT_ERR_OK ,
        WT_ERR_GENERAL_ERROR ,
        WT_ERR_INVALID_HNDL ,
        WT_ERR_UNKNOWN_PARM ,
        WT_ERR_ALREADY_CONNECTED,
        WT_ERR_NO_ROUTE_TO_TESTER,
        WT_ERR_OUT_OF_MEM ,
        WT_ERR_TYPE_MISMATCH,
        
        WT_ERR_INVALID_SCENARIO,    
        WT_ERR_DATA_CAPTURE,
        WT_ERR_EMPTY_VECTOR,
        WT_ERR_TOKEN,
        WT_ERR_TIMEOUT,
        WT_ERR_TxInaccuracy,
        WT_ERR_FreqError,
        WT_BackgroundWorkerBusy,
        /// <summary>
        /// WT_GetFileDetailInfo found the file's amplitude out of bounds; DecodePnFile tries once
        /// more.
        /// </summary>
        AMPLITUDE_OUTOF_BOUND_ERROR,
                
        WT_ERR_N_ERRORS
    };

    public enum WT_PORT_ENUM
    {

        /// <summary>
        /// Starts at 1, so RF1 is 2 and RF4 is 5. The default value 0 names no port.
        /// </summary>
        WT_PORT_OFF = 1,
        WT_PORT_RF1 ,
        WT_PORT_RF2 ,
        WT_PORT_RF3 ,
        WT_PORT_RF4,
    
    } ;

    public enum WT_PH_CORR_ENUM  {

        WT_PH_CORR_OFF = 1,
        WT_PH_CORR_ON,
    } ;

    public enum WT_PH_CORR_11b_ENUM  {

        WT_PH_CORR_OFF = 1,
        WT_PH_CORR_ON,
    } ;

    public enum WT_CH_EST_ENUM
    {
        WT_CH_EST_RAW =  1,
        WT_CH_EST_RAW_FULL = 3,
    };

    public enum WT_DC_REMOVAL_ENUM {

        WT_DC_REMOVAL_OFF =  0,
        WT_DC_REMOVAL_ON =  1,
    } ;

    /// <summary>
    /// The analysis mode the tester reports in RxOutData.MIMOAnalysisMode. PerStream is 1, the
    /// value that MimoMode.NxN asks for; 0 is the single (combined) analysis.
    /// </summary>
    public enum WT_RxOut_AnalysisMode_Enum
    {
        WT_RxOut_AnalysisMode_PerStream = 1,
    }
    #endregion
}
