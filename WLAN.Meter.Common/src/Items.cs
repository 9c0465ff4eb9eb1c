/*
 * Defines two settings objects for a wireless tester: one for signal-analyzer capture and one for
 * network and TFTP addresses. Both derive from ItemWithChangegAbleText and share one setter
 * pattern: an incoming value is first coerced (clamped, rounded or checked against a known set),
 * then stored, and a PropertyChanged notification is raised through RaisePropertyChangedEvent only
 * when the stored value actually differs. Some VSAParameters setters also change other state:
 * choosing a standard can reset the bandwidth, and the running and auto-range flags switch each
 * other. CopyFrom copies a peer object through these same setters, so the same coercion and
 * notifications apply while copying.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{   
    /// <summary>
    /// List items expose an editable Text and report changes through INotifyPropertyChanged, so
    /// bindings see edits.
    /// </summary>
    public interface IListBoxItem : INotifyPropertyChanged
    {
        string Text { get; set; }
    }

    /// <summary>
    /// Capture settings for the vector signal analyzer; XML-serializable values are coerced in
    /// their setters, while the XmlIgnore flags hold run-time state only.
    /// </summary>
    public class VSAParameters : ItemWithChangegAbleText
    {
        /// <summary>
        /// Starting value for TriggerLevel; it lies inside the [-50, -10] range that the
        /// TriggerLevel setter enforces.
        /// </summary>
        public const int DefaultTriggerLevel = -28;

        #region Fields

        /// <summary>
        /// Run-time capture state; setting it to false also turns auto range off through
        /// IsAutoRange.
        /// </summary>
        bool m_isRunning;

        /// <summary>
        /// Capture a single full packet without modulated analysis
        /// </summary>
        bool m_isSingleCapturing;

        /// <summary>
        /// auto adjust signal input power level to best EVM for low power packet
        /// </summary>
        bool m_isAutoPowerLvl;

        /// <summary>
        /// Whether the current PreTime value should be recorded to computer.
        /// is used for autorang-ing the PreTime value, but does not need to be recorded.
        /// </summary>
        bool m_autoRangeRegidit;

        /// <summary>
        /// Is VSA paramters object can fire PropertyChanged event
        /// After change parameters by reading from hardware can set this value
        /// even it is false if you set any value the vsa parameters will fire the PropertyChanged event
        /// In this case, RF Tool need re-setup to hardware.
        /// </summary>
        bool m_ignoreEvent;

        /// <summary>
        /// Despite the property name, this value is a centre frequency in MHz, and the Channel
        /// setter clamps it. 2412 is the first entry of FrequncyFor24_20M.
        /// </summary>
        private int m_channel = 2412;
        /// <summary>
        /// Stored in Hz, so the default of 2e6 is a 2 MHz offset.
        /// </summary>
        private double m_freqOffset = 2e6;
        private double m_inputPowerLvl;
        /// <summary>
        /// Zero matches TriggerSource.FreeRun in the TriggerSource enum.
        /// </summary>
        private int m_triggerSource;
        private int m_triggerLevel = DefaultTriggerLevel;
        /// <summary>
        /// 5000 equals TriggerTimeOut.ms5000; the setter does not limit this value to that enum.
        /// </summary>
        private int m_triggerTimeOut = 5000;
        /// <summary>
        /// 2000 equals ADCSampleBufferSize.Size2ms; the setter accepts any integer.
        /// </summary>
        private int m_BBBufferSize = 2000;
        /// <summary>
        /// 120 equals ADCSampleRate.Rate120, in MHz.
        /// </summary>
        private int m_BBSampleRate = 120;
        private double m_preTime = 20;
        /// <summary>
        /// Always one of the RFBandWidth values: the Bandwidth setter rejects other values, and
        /// StandIndex only ever writes 20.
        /// </summary>
        private int m_signalBandwidth = 20;
        private int m_rfPort = 2; //1 -- RF0, 2 -- RF1, 3 -- RF0/RF1

        private double m_externalAtt;

        /// <summary>
        /// Holds a Standard enum value stored as an int; StandIndex casts it back to select the
        /// bandwidth rule.
        /// </summary>
        private int m_stdIndex;

        /// <summary>
        /// Channel reads Suport5G from this object on every set, so the flag decides which
        /// frequency ranges are allowed.
        /// </summary>
        private Specification m_specification = new Specification() { Suport5G = true, SuportAC = true, SuportBT = true };//这里默认设置支持所有功能

        #endregion

        #region Properties

        /// <summary>
        /// Whether the device capture is running.
        /// </summary>
        [XmlIgnore]
        public bool IsRunning
        {
            get { return m_isRunning; }
            set
            {
                // The early return on an unchanged value also stops the mutual calls with
                // IsAutoRange from looping.
                if (m_isRunning != value)
                {
                    m_isRunning = value;
                    RaisePropertyChangedEvent("IsRunning");

                    if (value == false)   //停止时，Auto Range按钮无效且不处于按下状态
                    {
                        // Turning auto range off here also clears AutoRangeRegidit, because the
                        // IsAutoRange setter resets it.
                        IsAutoRange = false;
                    }
                }
            }
        }

        /// <summary>
        /// Signal frequency channel.
        /// 20M Ch1-14; 5G Ch36/40/44/48/149/153/157/161/165
        /// </summary>
        public int Channel 
        {
            get
            { return m_channel; }
            set
            {
                // With 5G support, values snap to the nearest allowed band edge. For example, 3000
                // becomes 2500, 4000 becomes 4900, 6500 becomes 6000 and 5180 stays as it is. The
                // range above 2500 and up to 3700 goes down to 2500, and the range above 3700 and
                // below 4900 goes up to 4900.
                if (m_specification.Suport5G)
                {
                    if (value < 2400)
                    {
                        value = 2400;
                    }
                    else if (value > 2500 && value <= 3700)
                    {
                        value = 2500;
                    }
                    else if (value > 3700 && value < 4900)
                    {
                        value = 4900;
                    }
                    else if (value > 6000)
                    {
                        value = 6000;
                    }
                }
                else
                {
                    // Without 5G support only 2400 to 2500 is allowed, so 5180 becomes 2500. A
                    // frequency stored earlier is not clamped again when the specification flag
                    // changes.
                    if (value < 2400)
                    {
                        value = 2400;
                    }
                    else if (value > 2500)
                    {
                        value = 2500;
                    }
                }

                // The comparison uses the clamped value, so setting 3000 while 2500 is already
                // stored raises no event.
                if (m_channel != value)
                {
                    m_channel = value;
                    RaisePropertyChangedEvent("Channel");
                }
            }
        }
        /// <summary>
        /// Frequency extra from the channel when capture signal.
        /// </summary>
        public double FreqOffsetHz
        {
            get { return m_freqOffset; }
            set 
            {
                if (m_freqOffset != value)
                {
                    m_freqOffset = value;
                    RaisePropertyChangedEvent("FreqOffsetHz");
                }
            }
        }

        /// <summary>
        /// Signal acquisition trigger mode.
        /// </summary>
        public int TriggerSource
        {
            get { return m_triggerSource; }
            set 
            {
                if (m_triggerSource != value)
                {
                    m_triggerSource = value;
                    RaisePropertyChangedEvent("TriggerSource");
                }
            }
        }
        /// <summary>
        /// Signal acquisition trigger level.[-50db,-10db]
        /// </summary>
        public int TriggerLevel
        {
            get { return m_triggerLevel; }
            set 
            {
                // Clamps to [-50, -10]: -60 becomes -50 and -5 becomes -10.
                if (value < -50)
                {
                    value = -50;
                }
                else if (value > -10)
                {
                    value = -10;
                }
                if (m_triggerLevel != value)
                {
                    m_triggerLevel = value;
                    RaisePropertyChangedEvent("TriggerLevel");
                }
            }
        }
        /// <summary>
        /// Signal acquisition trigger timeout value.
        /// </summary>
        public int TriggerTimeOut
        {
            get { return m_triggerTimeOut; }
            set
            {
                if (m_triggerTimeOut != value)
                {
                    m_triggerTimeOut = value;
                    RaisePropertyChangedEvent("TriggerTimeOut");
                }
            }
        }

        /// <summary>
        /// Signal average input power level.[-60db,50db]
        /// </summary>
        public double InputPowerLevel
        {
            get { return m_inputPowerLvl; }
            set
            {
                // Math.Round without a mode rounds midpoints to even. So 12.6 becomes 13 and 2.5
                // becomes 2, and only whole numbers are ever stored.
                value = Math.Round(value);
                // The value is clamped after rounding: -75.2 rounds to -75 and is then raised to
                // -60.
                if (value < -60)
                {
                    value = -60;
                }
                else if (value > 50)
                {
                    value = 50;
                }
                if (m_inputPowerLvl != value)
                {
                    m_inputPowerLvl = value;
                    RaisePropertyChangedEvent("InputPowerLevel");
                }
            }
        }

        /// <summary>
        /// Capture buffersize in points
        /// </summary>
        public int BaseBandBufferSize
        {
            get { return m_BBBufferSize; }
            set
            {
                if (m_BBBufferSize != value)
                {
                    m_BBBufferSize = value;
                    RaisePropertyChangedEvent("BaseBandBufferSize");
                }
            }
        }
        /// <summary>
        /// Capture samplerate in MHz.
        /// </summary>
        public int BaseBandSampleRate
        {
            get { return m_BBSampleRate; }
            set
            {
                if (m_BBSampleRate != value)
                {
                    m_BBSampleRate = value;
                    RaisePropertyChangedEvent("BaseBandSampleRate");
                }
            }
        }
        /// <summary>
        /// Wether the capture is single or continuous.
        /// </summary>
        public bool IsSingleCapturing
        {
            get { return m_isSingleCapturing; }
            set 
            {
                if (m_isSingleCapturing != value)
                {
                    m_isSingleCapturing = value;
                    RaisePropertyChangedEvent("IsSingleCapturing");
                }
            }
        }

        /// <summary>
        /// Signal standard index.
        /// </summary>
        public int StandIndex
        {
            get { return m_stdIndex; }
            set 
            {
                if (m_stdIndex != value)
                {
                    m_stdIndex = value;

                    // Only the cases listed here change the bandwidth. Other Standard values, such
                    // as IEEE802_11_ac, or ints outside the enum, leave it as it is.
                    switch ((Standard)value)
                    {
                        case Standard.IEEE802_11_a_g_OFDM:
                        case Standard.IEEE802_11_b_g_DSSS:
                        case Standard.Bluetooth:
                        case Standard.ContinuousWaves:
                            // The field is written directly, so no "Bandwidth" notification is
                            // raised; listeners only see "StandIndex" and must read Bandwidth
                            // again.
                            m_signalBandwidth = (int)RFBandWidth.Signal20M;
                            break;
                        case Standard.IEEE802_11_n:
                            // For 802.11n widths of 80 and 160 MHz are replaced by 20 MHz. Widths
                            // of 20 and 40 are kept.
                            if (m_signalBandwidth >= (int)RFBandWidth.Signal80M)
                            {
                                m_signalBandwidth = (int)RFBandWidth.Signal20M;
                            }
                            break;
                    }

                    // The notification comes after the bandwidth adjustment, so a handler already
                    // sees the adjusted Bandwidth.
                    RaisePropertyChangedEvent("StandIndex");
                }
            }
        }
        /// <summary>
        /// Standard Bandwidth.
        /// </summary>
        public int Bandwidth
        {
            get { return m_signalBandwidth; }
            set 
            {
                if (m_signalBandwidth != value)
                {
                    bool isKnownBandwidth = false;
                    // Only the RFBandWidth values 20, 40, 80 and 160 are accepted. Any other
                    // value, for example 30, is ignored silently, with no event and no error.
                    foreach (int bandwidth in System.Enum.GetValues(typeof(RFBandWidth)))
                    {                        
                        if (value == bandwidth)
                        {
                            isKnownBandwidth = true;
                            break;
                        }
                    }

                    // When the value is rejected the old bandwidth stays in place.
                    if (isKnownBandwidth)
                    {
                        m_signalBandwidth = value;
                        RaisePropertyChangedEvent("Bandwidth");
                    }
                }
            }
        }
        /// <summary>
        /// Provides loss compensation for external losses from the
        /// RF front end to the device under test.[-40dB,50dB]
        /// </summary>
        public double ExternalAtt
        {
            get { return m_externalAtt; }
            set 
            {
                // Clamps to [-40, 50] without rounding, so 55.5 becomes 50 and -12.3 is kept as it
                // is.
                if (value < -40)
                {
                    value = -40;
                }
                else if (value > 50)
                {
                    value = 50;
                }
                if (m_externalAtt != value)
                {
                    m_externalAtt = value;
                    RaisePropertyChangedEvent("ExternalAtt");
                }
            }
        }
        /// <summary>
        /// pre-capture time
        /// </summary>
        public double PreTime
        {
            get { return m_preTime; }
            set 
            {
                if (m_preTime != value)
                {
                    m_preTime = value;
                    RaisePropertyChangedEvent("PreTime");
                }
            }
        }
        /// <summary>
        /// Radio Frequency(WML) port.
        /// 1,2,3
        /// </summary>
        public int RFPort
        {
            get { return m_rfPort; }
            set 
            {
                if (m_rfPort != value)
                {
                    m_rfPort = value;
                    RaisePropertyChangedEvent("RFPort");
                }
            }
        }
        
        /// <summary>
        /// whether the vsa parameter is set ton auto range mode
        /// it could be true or false
        /// it means the input power could be auto rangged to a new level and base the new level capture IQ data
        /// </summary>
        [XmlIgnore]
        public bool IsAutoRange
        {
            get { return m_isAutoPowerLvl; }
            set
            {
                // The running state is only changed when auto range is switched on; IsRunning
                // switches it off in return. Each setter calls the other only in one direction, so
                // the pair cannot recurse.
                if (m_isAutoPowerLvl != value)
                {
                    m_isAutoPowerLvl = value;
                    RaisePropertyChangedEvent("IsAutoRange");

                    // IsRunning raises its own notification after "IsAutoRange" has been raised.
                    if (value)  //自动调整时，自动开始捕获信号
                    {
                        IsRunning = true;
                    }
                }

                // This check sits outside the change test, so every assignment of false, even a
                // repeated one, clears AutoRangeRegidit.
                if (!m_isAutoPowerLvl)
                {
                    AutoRangeRegidit = false;
                }
            }
        }

        /// <summary>
        /// Read-only reference to the shared Specification object. Its flags are settable, as the
        /// field initializer shows, so callers change them in place rather than replacing the
        /// object.
        /// </summary>
        [XmlIgnore]
        public Specification Specifications
        {
            get { return m_specification; }
        }

        /// <summary>
        /// Whether the current PreTime value should be recorded to computer
        /// is used for autorang-ing the PreTime value
        /// But it is usually not to record it.
        /// </summary>
        [XmlIgnore]
        public bool AutoRangeRegidit
        {
            get { return m_autoRangeRegidit; }
            set
            {
                if (m_autoRangeRegidit != value)
                {
                    m_autoRangeRegidit = value;
                    RaisePropertyChangedEvent("AutoRangeRegidit");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter stores the value without raising
        /// PropertyChanged.
        /// </summary>
        [XmlIgnore]
        public bool IgnoreEvent
        {
            get { return m_ignoreEvent; }
            set { m_ignoreEvent = value; }
        }
        #endregion

        /// <summary>
        /// Copies the serializable capture settings through the public setters, so clamping,
        /// rounding and notifications all apply. The run-time flags (IsRunning, IsAutoRange,
        /// AutoRangeRegidit, IgnoreEvent) and Specifications are not copied. Returns false when the
        /// argument is not a VSAParameters.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            VSAParameters item = desItem as VSAParameters;
            if (item != null)
            {
                // Channel is clamped against this object's Specification, not the source's, so a
                // 5G frequency copied into a 2.4G-only object becomes 2500.
                Channel = item.Channel;
                FreqOffsetHz = item.FreqOffsetHz;
                TriggerSource = item.TriggerSource;
                TriggerLevel = item.TriggerLevel;
                TriggerTimeOut = item.TriggerTimeOut;
                InputPowerLevel = item.InputPowerLevel;
                BaseBandBufferSize = item.BaseBandBufferSize;
                BaseBandSampleRate = item.BaseBandSampleRate;
                IsSingleCapturing = item.IsSingleCapturing;
                // StandIndex is copied before Bandwidth because setting the standard can reset the
                // bandwidth to 20. Bandwidth then restores the source's value, provided it is an
                // RFBandWidth value.
                StandIndex = item.StandIndex;
                Bandwidth = item.Bandwidth;
                ExternalAtt = item.ExternalAtt;
                PreTime = item.PreTime;
                RFPort = item.RFPort;
                // The result of the base copy becomes the overall result once all fields have been
                // assigned.
                return base.CopyFrom(item);
            }

            // A null argument or one of another type gives false, and no field is changed.
            return false;
        }
    }

    /// <summary>
    /// Network settings for the tester: the DUT address, four virtual addresses and a TFTP setup
    /// (enable flag, server mode, and the server, DUT and PC addresses).
    /// </summary>
    public class WT208NetSetting : ItemWithChangegAbleText
    {
        #region Fields

        /// <summary>
        /// Every address is kept as a plain string; none of the setters parses or checks its
        /// format.
        /// </summary>
        private string m_dutIP = "192.168.88.1";
        private string m_virIP1 = "192.168.66.1";
        private string m_virIP2 = "192.168.66.2";
        private string m_virIP3 = "192.168.66.3";
        private string m_virIP4 = "192.168.66.4";

        private bool m_tftpEnable;
        private TftpType m_tftpMode = TftpType.DutAsServer;
        private string m_tftpServer = "192.168.1.100";
        private string m_tftpDUT = "192.168.1.10";
        private string m_tftpPC = "192.168.66.100";
        #endregion

        #region Properties

        public string DutIP
        {
            get { return m_dutIP; }
            set
            {
                // String != compares values, so assigning an equal string raises no event, while
                // assigning null or an empty string is stored and notified.
                if (m_dutIP != value)
                {
                    m_dutIP = value;
                    RaisePropertyChangedEvent("DutIP");
                }
            }
        }

        public string VirIP1
        {
            get { return m_virIP1; }
            set
            {
                if (m_virIP1 != value)
                {
                    m_virIP1 = value;
                    RaisePropertyChangedEvent("VirIP1");
                }
            }
        }

        public string VirIP2
        {
            get { return m_virIP2; }
            set
            {
                if (m_virIP2 != value)
                {
                    m_virIP2 = value;
                    RaisePropertyChangedEvent("VirIP2");
                }
            }
        }

        public string VirIP3
        {
            get { return m_virIP3; }
            set
            {
                if (m_virIP3 != value)
                {
                    m_virIP3 = value;
                    RaisePropertyChangedEvent("VirIP3");
                }
            }
        }

        public string VirIP4
        {
            get { return m_virIP4; }
            set
            {
                if (m_virIP4 != value)
                {
                    m_virIP4 = value;
                    RaisePropertyChangedEvent("VirIP4");
                }
            }
        }

        public String TftpDutIP
        {
            get { return m_tftpDUT; }
            set
            {
                if (m_tftpDUT != value)
                {
                    m_tftpDUT = value;
                    RaisePropertyChangedEvent("TftpDutIP");
                }
            }
        }

        public String TftpServerIP
        {
            get { return m_tftpServer; }
            set
            {
                if (m_tftpServer != value)
                {
                    m_tftpServer = value;
                    RaisePropertyChangedEvent("TftpServerIP");
                }
            }
        }

        public String TftpPcIP
        {
            get { return m_tftpPC; }
            set
            {
                if (m_tftpPC != value)
                {
                    m_tftpPC = value;
                    RaisePropertyChangedEvent("TftpPcIP");
                }
            }
        }

        public bool TftpEnable
        {
            get { return m_tftpEnable; }
            set
            {
                if (m_tftpEnable != value)
                {
                    m_tftpEnable = value;
                    RaisePropertyChangedEvent("TftpEnable");
                }
            }
        }

        public TftpType TftpMode
        {
            get { return m_tftpMode; }
            set
            {
                if (m_tftpMode != value)
                {
                    m_tftpMode = value;
                    RaisePropertyChangedEvent("TftpMode");
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies all ten settings through the setters, so only the values that differ raise
        /// notifications. Returns false when the argument is not a WT208NetSetting.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            WT208NetSetting item = desItem as WT208NetSetting;
            if (item != null)
            {
                DutIP = item.DutIP;
                VirIP1 = item.VirIP1;
                VirIP2 = item.VirIP2;
                VirIP3 = item.VirIP3;
                VirIP4 = item.VirIP4;
                // TftpEnable and TftpMode are copied before the three TFTP addresses, so a handler
                // listening for them may still see the old addresses.
                TftpEnable = item.TftpEnable;
                TftpMode = item.TftpMode;
                TftpDutIP = item.TftpDutIP;
                TftpServerIP = item.TftpServerIP;
                TftpPcIP = item.TftpPcIP;
                // The base copy runs last, and its result is returned as the result of the whole
                // copy.
                return base.CopyFrom(item);
            }
            return false;
        }
    }
}
