/*
 * Holds signal settings and keeps them within limits as they are set. Each setter clamps, rounds
 * or validates its input and raises PropertyChanged only on an actual change. Channel limits
 * depend on the per-instance Specifications flags, changing StandIndex can rewrite the bandwidth,
 * and setting SignalType resets SignalTypeDefined. CopyFrom copies from another instance through
 * the same setters, in an order that keeps the copied bandwidth. Members marked XmlIgnore are left
 * out of XML serialization.
 */
using System.Xml.Serialization;
using System;

namespace WLAN.Meter.Common
{
    public class VSGParameters : ItemWithChangegAbleText
    {
        public VSGParameters()
        {
            // Resolves to "54 Mbps(OFDM)" through the 11g overload. It is fixed at construction
            // and is not serialized.
            DefaultSignalString = EnumerationsHelper.GetEnumerationDescription(DataRate11g.Mbps54);
        }

        /// <summary>
        /// Gets or sets the IsRunning.
        /// </summary>
        /// <value>The IsRunning. </value>
        [XmlIgnore]
        public bool IsRunning
        {
            get
            {
                return m_isRunning;
            }
            set
            {
                if (m_isRunning != value)
                {
                    m_isRunning = value;
                    RaisePropertyChangedEvent("IsRunning");
                }
            }
        }
        /// <summary>
        /// Gets or sets the index of the Channel.
        /// </summary>
        /// <value>The index of the Channel.</value>
        public int Channel
        {
            get
            {
                return m_channel;
            }
            // The input is adjusted before the change check. The stored value therefore always
            // lies in an allowed range, and the event fires only if the adjusted value differs.
            set
            {
                // With Suport5G set, the allowed ranges are 2400 to 2500 and 4900 to 6000. For
                // example, 2000 becomes 2400, 3000 becomes 2500, 4000 becomes 4900, 7000 becomes
                // 6000, and 5180 is kept. The gap is split at 3700: 3700 moves down to 2500, and
                // 3701 moves up to 4900.
                if (Specifications.Suport5G)
                {
                    if (value < 2400)
                        value = 2400;
                    else if (value > 2500 && value <= 3700)
                        value = 2500;
                    else if (value > 3700 && value < 4900)
                        value = 4900;
                    else if (value > 6000)
                        value = 6000;
                }
                else
                {
                    // Without Suport5G, only 2400 to 2500 is allowed, so 5180 becomes 2500.
                    if (value < 2400)
                        value = 2400;
                    else if (value > 2500)
                        value = 2500;
                }

                if (m_channel != value)
                {
                    m_channel = value;
                    RaisePropertyChangedEvent("Channel");
                }
            }
        }
        /// <summary>
        /// Gets or sets the signal power.
        /// </summary>
        /// <value>The  signal power.</value>
        public double Power
        {
            get
            {
                return m_power;
            }
            set
            {
                // Rounding comes first, so -10.26 is stored as -10.3, and a value that rounds to
                // the current power raises nothing. This Math.Round overload rounds midpoints to
                // even, so 0.25 becomes 0.2.
                value = Math.Round(value, 1);
                // After rounding, the value is clamped to the range -100 to 10; for example, 15
                // becomes 10.
                if (value < -100)
                    value = -100;
                else if (value > 10)
                {
                    value = 10;
                }
                if (m_power != value)
                {
                    m_power = value;
                    RaisePropertyChangedEvent("Power");
                }
            }
        }
        /// <summary>
        /// Gets or sets VSG Gain
        /// </summary>
        /// <value>VSG Gain. </value>
        public double Gain
        {
            get
            {
                return m_gain;
            }
            // Unlike Power and ExternalAtt, Gain is neither rounded nor clamped.
            set
            {
                if (m_gain != value)
                {
                    m_gain = value;
                    RaisePropertyChangedEvent("Gain");
                }
            }
        }
        /// <summary>
        /// Gets or sets the Data Rate.
        /// </summary>
        /// <value>The DataRate.</value>
        public double DataRate
        {
            get
            {
                return m_dataRate;
            }
            // DataRate is stored without a change check and never announced, so listeners do not
            // see DataRate updates.
            set
            {
                m_dataRate = value;
            }
        }
        /// <summary>
        /// Gets or sets the index of the Standard.
        /// </summary>
        /// <value>The index of the Standard.</value>
        public int StandIndex
        {
            get
            {
                return m_stdIndex;
            }
            // Only a real change adjusts the bandwidth. The adjustment writes m_signalBandwidth
            // directly, so no "Bandwidth" notification is raised even when it changes; listeners
            // see only "StandIndex".
            set
            {
                if (m_stdIndex != value)
                {
                    m_stdIndex = value;
                    Standard standard = (Standard)value;
                    switch (standard)
                    {
                        // These standards always force Signal20M. For example, switching to
                        // Bluetooth from an 80M setting leaves the bandwidth at Signal20M.
                        case Standard.IEEE802_11_a_g_OFDM:
                        case Standard.IEEE802_11_b_g_DSSS:
                        case Standard.Bluetooth:
                        case Standard.ContinuousWaves:
                            m_signalBandwidth = (int)RFBandWidth.Signal20M;
                            break;
                        case Standard.IEEE802_11_n:
                            // 802.11n keeps 20 or 40 but drops 80 and 160 to 20. Standards not
                            // listed keep the current bandwidth.
                            if (m_signalBandwidth >= (int)RFBandWidth.Signal80M)
                                m_signalBandwidth = (int)RFBandWidth.Signal20M;
                            break;
                    }
                    RaisePropertyChangedEvent("StandIndex");
                }
            }
        }
        /// <summary>
        /// Gets or sets the Bandwidth.
        /// </summary>
        /// <value>The Bandwidth.</value>
        public int Bandwidth
        {
            get
            {
                return m_signalBandwidth;
            }
            set
            {
                // Only values defined in RFBandWidth are stored. Any other value is ignored
                // without an error, and the old bandwidth stays.
                if (m_signalBandwidth != value)
                {
                    bool isValid = false;
                    foreach (int intValue in System.Enum.GetValues(typeof(RFBandWidth)))
                    {
                        if (value == intValue)
                        {
                            isValid = true;
                            break;
                        }
                    }
                    if (isValid)
                    {
                        m_signalBandwidth = value;
                        RaisePropertyChangedEvent("Bandwidth");
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the index of the SignalType.
        /// </summary>
        /// <value>The index of the SignalType.</value>
        public int SignalType
        {
            get
            {
                return m_signalType;
            }
            set
            {
                // SignalTypeDefined is cleared on every assignment, even when SignalType does not
                // change. Because SignalTypeDefined announces only a change to true, this reset is
                // silent.
                SignalTypeDefined = false;
                if (m_signalType != value)
                {
                    m_signalType = value;
                    RaisePropertyChangedEvent("SignalType");
                }
            }
        }
        /// <summary>
        /// Gets or sets the external attenuator's value.
        /// </summary>
        /// <value>The external attenuator's value.</value>
        public double ExternalAtt
        {
            get
            {
                return m_externalAtt;
            }
            set
            {
                // Clamped to the range -40 to 40 with no rounding; for example, 55 becomes 40.
                if (value < -40)
                    value = -40;
                else if (value > 40)
                {
                    value = 40;
                }
                if (m_externalAtt != value)
                {
                    m_externalAtt = value;
                    RaisePropertyChangedEvent("ExternalAtt");
                }
            }
        }
        /// <summary>
        /// Gets or sets the RF Port.
        /// </summary>
        /// <value>The RF Port.</value>
        public int RFPort
        {
            get
            {
                return m_rfPort;
            }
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
        /// Gets or sets whether to Update PN file Info.
        /// </summary>
        /// <value>The Update PN file Info.</value>
        [XmlIgnore]
        public bool NeedUpdatePnInfo
        {
            get
            {
                return m_updatePnFileInfo;
            }
            set
            {
                if (m_updatePnFileInfo != value)
                {
                    m_updatePnFileInfo = value;
                    // Only the change to true is announced; clearing the flag to false raises
                    // nothing.
                    if (value)
                    {
                        RaisePropertyChangedEvent("NeedUpdatePnInfo");
                    }
                }
            }
        }

        [XmlIgnore]
        public bool SignalTypeDefined
        {
            get
            {
                return m_signalTypeDefined;
            }
            set
            {
                if (m_signalTypeDefined != value)
                {
                    m_signalTypeDefined = value;
                    // Same rule as NeedUpdatePnInfo: only a change to true is announced.
                    if (value)
                    {
                        RaisePropertyChangedEvent("SignalTypeDefined");
                    }
                }
            }
        }

        [XmlIgnore]
        public readonly string DefaultSignalString;

        /// <summary>
        /// Each instance owns its Specification, created with all three support flags true. The
        /// getter returns that same object, so flags changed through it alter the Channel limits
        /// applied on later sets.
        /// </summary>
        [XmlIgnore]
        public Specification Specifications
        {
            get
            {
                return m_specification;
            }
        }

        /// <summary>
        /// Copy the value of the input ItemWithChangegAbleText into cureent.
        /// </summary>
        /// <param name="desItem">The ItemWithChangegAbleText object reference that pointing the object which value will be copied from</param>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            VSGParameters desVSGParameters = desItem as VSGParameters;
            if (desVSGParameters != null)
            {
                // Each value passes through this instance's setters again. It is re-clamped
                // against this instance's Specifications and announced only where it differs.
                Channel = desVSGParameters.Channel;
                Power = desVSGParameters.Power;
                Gain = desVSGParameters.Gain;
                DataRate = desVSGParameters.DataRate;
                SignalType = desVSGParameters.SignalType;
                // StandIndex is set before Bandwidth because changing the standard can reset the
                // bandwidth to 20M; copying Bandwidth afterwards restores the source's value.
                // SignalType, set earlier, also clears SignalTypeDefined.
                StandIndex = desVSGParameters.StandIndex;
                Bandwidth = desVSGParameters.Bandwidth;
                ExternalAtt = desVSGParameters.ExternalAtt;
                RFPort = desVSGParameters.RFPort;
                // IsRunning, NeedUpdatePnInfo and SignalTypeDefined are not copied.
                return base.CopyFrom(desVSGParameters);
            }
            // A null argument or an object of a different type copies nothing and returns false.
            return false;
        }

        #region private member
        private bool m_isRunning = false;
        private double m_gain = 0;
        private int m_stdIndex = 0;
        /// <summary>
        /// The default channel 2412 lies within the 2400 to 2500 range that the Channel setter
        /// allows in either mode.
        /// </summary>
        private int m_channel = 2412;
        private double m_power = -10; //dBm
        private double m_dataRate = 120;
        private int m_signalBandwidth = 20;
        private double m_externalAtt = 0; //dB
        private int m_signalType = 0;
        private int m_rfPort = 3;
        private bool m_updatePnFileInfo = false;
        private bool m_signalTypeDefined = false;
        private Specification m_specification = new Specification()
        {
            Suport5G = true,
            SuportAC = true,
            SuportBT=true
        };
        #endregion
    }
}
