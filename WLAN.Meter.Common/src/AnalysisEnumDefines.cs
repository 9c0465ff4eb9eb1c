using System;

namespace WLAN.Meter.Common
{
    /// <summary>
    /// type of control board's layout
    /// </summary>
    public enum MainBoardControlLayout
    {
        /// <summary>
        /// only one control board is shown
        /// </summary>
        SingleControl,
        /// <summary>
        /// only two control are shown horizontally, from let to right
        /// </summary>
        TwoHorizontalControls,
        /// <summary>
        /// only two control are shown vertically, from top to bottom
        /// </summary>
        TwoVerticalControls,
        /// <summary>
        /// there are three boards displayed, number 1 and 2 are comparably large
        /// and number 3 is small, shown like reverse triangle
        /// </summary>
        ThreeControls,
        /// <summary>
        /// four boards are shown, three of them have same size
        /// and 1 has different size
        /// </summary>
        FourControls,
        /// <summary>
        /// five boards are shown
        /// the first 3 having same size
        /// and the left 2 have same size which only half as the previous three
        /// </summary>
        FiveControls,
        /// <summary>
        /// six boards are shown togerther
        /// the first three have same size
        /// the left three have same size which is only half as the previous three
        /// </summary>
        SixControls,
    }

    /// <summary>
    /// The arguments are plain EventArgs and carry no MainBoardControlLayout value.
    /// </summary>
    public delegate void MainBoardLayoutChangedEventHandler(object sender, EventArgs e);

    public delegate void StatusEventHandler(object sender, StatusEventArgs e);

    /// <summary> 
    /// report status type information, used for communicating with other PC 
    /// </summary>
    public enum TickResultType
    {
        /// <summary>
        /// tick result is expected： exsiting connection
        /// device is connected
        /// </summary>
        DeviceIsConnected,
        /// <summary>
        /// tick result is expected： nulled or no connected created
        /// device is still free to connect
        /// </summary>
        DeviceIsIdle,
        /// <summary>
        /// tick result is not expected
        /// some other errors may occur and cause tick failed
        /// device is not free for connection
        /// </summary>
        OtherError,
    }    

    /// <summary>
    /// through 2 different ways to capture IQ waveform data of PdBm power
    /// </summary>
    public enum RxCounts
    {
        /// <summary>
        /// through a common scrapting way, retrieve IQ waveform data
        /// from the first captured packet of result
        /// </summary>
        FirstCapture,

        /// <summary>
        /// through getting tail IQ waveform data from the lastest result
        /// is only possible for PIR signal, which will result in
        /// a more accurately PdBm value
        /// </summary>
        LastCapture,

        /// <summary>
        /// just common battles to recieve IQ waveform data, and PdBm power
        /// </summary>
        CommonCapure,
    }

    /// <summary>
    /// status (tick result) returned by driver for recieving IQ waveform data
    /// </summary>
    public enum RxFailedType
    {
        /// <summary>
        /// no effective and validity data is captured
        /// only invalid waveform data is return
        /// </summary>
        CaptureFailed,

        /// <summary>
        /// partial invalid waveform data is captured, partial validity data are captured,
        /// but partial invalid data may affect final transfer result
        /// </summary>
        InvalidCapturedData,

        /// <summary>
        /// there is RF link error, transmitting error, which will affect 
        /// transferring result of vsa rx
        /// analysis failed, can not derive real RxCount result
        /// </summary>
        AnalyseFailed,

        /// <summary>
        /// invalid result returned, VSA analysis is failed
        /// </summary>
        InvalidResult,
    }

    /// <summary>
    /// denotes basic access for VSA(Vector Signal Analyzer),
    /// and all possible modes for reading,... are accessed by
    /// enumeration
    /// </summary>
    public enum AllVSAControlType
    {
        #region floating control board
        /// <summary>
        /// denotes a U-shaped spectrum mask measurement,
        /// simply denotes a maximum or minimum value
        /// that bounds to all IQ signal points across all carriers
        /// across smybol durations.The signal that
        /// monitors are divided into mangitude and frequency power
        /// </summary>
        Spectral = 0,

        /// <summary>
        /// Spectrum mask is defined as a Wi-Fi standard spectrum mask.
        /// It is a computation of the peak spectral envelope of the signal 
        /// </summary>
        SpectrumMask,

        /// <summary>
        /// get pdbm power from captured IQ signal points stored in queue,
        /// compute average pdbm which closes to final pdbm value
        /// </summary>
        Power,

        /// <summary>
        /// get waveform of IQ channel after being processed via VSA filter
        /// denotes time domain data, and getting value of IQ channel samping point
        /// in form of convex waveform
        /// </summary>
        IQSignal,

        /// <summary>
        /// Complementary Cumulative Distribution Function
        /// denotes a measurement to analyze the amount of peak at a given power level.
        /// some point: represent current max amount of peak power defined in V
        /// Peak/Avg represents that a signal of PAR mainly depends on its 
        /// sensitivty of peak power as compared to avg power
        /// </summary>
        CCDF,

        /// <summary>
        /// both of read and set VSA parameter value measurement
        /// </summary>
        Reslut,
        #endregion

        #region OFDM control board
        /// <summary>
        /// denotes OFDM signal measurement, symbol/IQ constellation is 
        /// a powerful graphical depiction of phase and amplitude error 
        /// on all the subcarriers of an OFDM or complex amplitude modulated signal 
        /// on a symbol-by-symbol basis. Modulation errors are found on the 
        /// constellation as trajectories away from the correct amplitude and phase at 
        /// the appropriate point in the modulation
        /// </summary>
        SymbolConst = 100,

        /// <summary>
        /// denotes OFDM signal measurement, average EVM Vs carrier is 
        /// a graphical representation of the EVM results
        /// calculated separately for each subcarrier
        /// in an OFDM measurement averages across all bursts
        /// and all symbols,versus the subcarrier index K
        /// </summary>
        EVMvsCarrier,

        /// <summary>
        /// EVM Vs Symobl is A graph of the error vector 
        /// separated for each OFDM symbol;Result length like Pkt length
        /// average EVM of each carrier per symbol
        /// each symbol duration contains average EVM over all subcarriers
        /// averaged over all bursts 
        /// </summary>
        EVMvsSymbol,

        /// <summary>
        /// Is a graph of trace data points
        /// quantifying the phase and magnitude response 
        /// of the signal analyzer and front end at each subcarrier of the OFDM symbol.
        /// depicts magnitude response(in dB) and phase response (in degrees)
        /// versus subcarrier index of an OFDM signal at every subcarrier.
        /// darkest little arrows are reference settings
        /// </summary>
        ChannelResponse,

        /// <summary>
        /// denotes OFDM signal measurement, signal info
        /// is a compressed but comprehensive view of data we get VSA parameters
        /// passed from VSA module, including mcs, summary,tx power, center frequency, sample rate
        /// freq err, I/Q origin offset, tx EVM, limit check.
        /// </summary>
        SignalInfo = 200,
        #endregion

        #region Üwave board
        /// <summary>
        /// get EyeDiagram  of IQ signal points stored in queues.
        /// in order to use EyeDiagram, user can zoom all waveforms so that
        /// we can observe EyeDiagram result.
        /// </summary>
        EyeDiagram = 300,

        /// <summary>
        /// Power On Ramp
        /// is power ramp up as zero point according to RTS/CTS sequance sendig process.
        /// users can use ramping to get power as we specify
        /// </summary>
        PowerOnRamp,

        /// <summary>
        /// Power Down Ramp
        /// is power ramp down to zero point according to RTS/CTS sequance sendig process
        /// </summary>
        PowerDownRamp,

        /// <summary>
        /// EVM Vs Time
        /// is spectral of signal that IQ channel signal amplitude changings, and graph of points
        /// represents Evm value of each sending packet, and If we save result
        /// corresponding data, we can really get all IQ datas.
        /// </summary>
        EVMvsTime,
        /// <summary>
        /// Takes the value 304, one after EVMvsTime. Inserting a member above it in this block
        /// shifts this number.
        /// </summary>
        Const,
        #endregion

        #region HT
        /// <summary>
        /// USE for display HT configurations of DUT.
        /// </summary>
        HTSignalInfo = 400,
        #endregion

        #region VHT
        /// <summary>
        /// USE for display VHT configuration of DUT.
        /// </summary>
        VHTSignalInfo = 500,
        #endregion

        #region Bluetooth
        /// <summary>
        /// The Bluetooth block starts at 600, and the members below take 601 to 604 in order. Each
        /// board group owns one hundreds range, so new members should stay below the next block's
        /// start.
        /// </summary>
        BTResult = 600,
        BTEvmVsTime,
        BTFreqError,
        BT20dBBandwidth,
        BTSymbolConst,
        #endregion
    }

    /// <summary>
    /// denotes basic access for VSG(Vector Signal Analyzer),
    /// and all possible modes for reading,... are accessed by
    /// enumeration
    /// </summary>
    public enum AllVSGControlType
    {
        /// <summary>
        /// VSG file is downloaded to FPGA, this measurement card
        /// support file download, which can operate a batch of file
        /// downloads
        /// </summary>
        PNFilesBoard = 0,

        /// <summary>
        /// PN board is a measurement module to ask packet generator to rapidly
        /// generate packet. 11ag is standard to support OFDM modulation
        /// </summary>
        PNConfigEditBoard,

        /// <summary>
        /// displays all available file information for choosing,
        /// it contains file index, file name, file bandwidth, and so on
        /// </summary>
        PNFileInfoDisplay,

        /// <summary>
        /// down loaded PN file is sequential ASCII bytes, this module
        /// is to do data sequence display operation
        /// </summary>
        PNDataSequenceDisplay,
    }

    /// <summary>
    /// indicates current measurment mode should be toggle between
    /// Vector Signal Analyzer(VSA) and Vector Signal Generater(VSG) across
    /// some of resource
    ///
    /// </summary>
    public enum DisplayMode
    {
        ///<summary>
        /// obtain results through Vector Signal Analyzer
        ///</summary>
        VSA,

        ///<summary>
        /// transmit packet through Vector Signal Generator
        ///</summary>
        VSG,

        /// <summary>
        /// support and set measurement settings
        /// for peripherals of wt208 measurement system
        /// </summary>
        Setting,
    }

    /// <summary>
    /// denotes operator for tester PN measurement and controling
    /// </summary>
    public enum TesterPNOperatorType
    {
        /// <summary>
        /// upload PN file to tester
        /// </summary>
        UploadPNFiles,

        /// <summary>
        /// according PN file configuration, send packet
        /// coorespond to PN file name
        /// </summary>
        PNConfig,

        /// <summary>
        /// tester startup send packet, enable Tx function
        /// </summary>
        ActionTx,

        /// <summary>
        /// stop sending packet, disable Tx function
        /// </summary>
        StopTx,
    }

    /// <summary>
    /// number of measurements to average
    /// </summary>
    public enum AvgTimes
    {
        /// <summary>
        /// Each value is the number of measurements averaged. AvgDisable = 1 means a single
        /// measurement, so the value can be used directly as a count.
        /// </summary>
        AvgDisable = 1,
        Avg5 = 5,
        Avg10 = 10,
        Avg20 = 20,
        Avg50 = 50,
        Avg100 = 100,
        Avg500 = 500,
        Avg1000 = 1000,
    }

    public enum BandwidthDetect
    {
        /// <summary>
        /// Zero, so a field never assigned reads as UserDefined.
        /// </summary>
        UserDefined = 0,
        BandwidthDetect,
        AutoDetect,
    }

    public enum CaptureMode
    {
        /// <summary>
        /// Zero, so a field never assigned reads as Single.
        /// </summary>
        Single = 0,
        Continuous,
    }

    public enum EVMCalculation
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        Standard11bAcc = 1,
        RMSErrorVector,
        Standard_2007,
    }

    public enum EqualizerTaps
    {
        /// <summary>
        /// Each value is the tap count. Off is 1, a single tap, not 0.
        /// </summary>
        EqualizerOff = 1,
        EqualizerTaps5 = 5,
        EqualizerTaps7 = 7,
        EqualizerTaps9 = 9,
    }

    public enum FrequencySync
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named member.
        /// </summary>
        ShortTrainingSymbols = 1,
        LongTrainingSymbols,
    }

    public enum IQReversionType
    {
        /// <summary>
        /// BothIQReversion (3) equals IReversion (1) OR QReversion (2), although the enum has no
        /// Flags attribute.
        /// </summary>
        NeitherIQReversion = 0,
        IReversion,
        QReversion,
        BothIQReversion,
    }

    public enum PerMeasureType
    {
        /// <summary>
        /// Zero, so a field never assigned reads as FixedLevel.
        /// </summary>
        FixedLevel = 0,
        SensitivitySearch,
    }

    public enum ReferenceLevelItem
    {
        /// <summary>
        /// Zero, so a field never assigned reads as AutoRangeItem.
        /// </summary>
        AutoRangeItem = 0,
        UserDefineItem,
    }

    public enum SubCarrierSelectorType
    {
        /// <summary>
        /// Zero, so a field never assigned reads as AllData.
        /// </summary>
        AllData = 0,
        PilotsOnly,
        DataOnly,
        CarrierDefine,
        SymbolDefine,
    }

    public enum TimeToIgnore
    {
        /// <summary>
        /// Values are microseconds, matching the names. Ignore200us = 200.
        /// </summary>
        NoneIgnore = 0,
        Ignore25us = 25,
        Ignore50us = 50,
        Ignore100us = 100,
        Ignore200us = 200,
    }
}
