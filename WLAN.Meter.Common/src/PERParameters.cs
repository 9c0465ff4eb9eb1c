/*
 * Holds the settings for a packet-error-rate run: channel, trigger, MAC address, attenuation, ACK
 * power, frame length, packet count and power levels. Most numeric setters first clamp the input
 * to a fixed range, then store it and notify only when the clamped value differs. MacAddress is
 * parsed into a 6-byte array that MacBytes exposes. The Channel clamp depends on the Suport5G flag
 * of the Specification instance this object owns. CopyFrom moves every persisted setting through
 * these setters, so the copied values are re-clamped.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{
    public class PERParameters:ItemWithChangegAbleText
    {
        private bool m_isRunning = false;
        /// <summary>
        /// This is a runtime flag that is kept out of XML and not copied by CopyFrom.
        /// </summary>
        [XmlIgnore]
        public bool IsRunning
        {
            get { return m_isRunning; }
            set
            {
                if (m_isRunning != value)
                {
                    m_isRunning = value;
                    RaisePropertyChangedEvent("IsRunning");
                }
            }
        }

        private Int32 m_channel = 2412;
        public Int32 Channel
        {
            get { return m_channel; }
            set
            {
                // With 5G support, values pass unchanged in 2400–2500 and 3700–6000 except in the
                // gap below 4900. For example, 3000 becomes 2500, 4000 becomes 4900, 7000 becomes
                // 6000 and 5180 stays 5180.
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
                    if (value < 2400)
                    {
                        value = 2400;
                    }
                    else if (value > 2500)
                    {
                        value = 2500;
                    }
                }
                // The comparison uses the clamped value. An out-of-range input that clamps to the
                // current channel therefore raises no event.
                if (m_channel != value)
                {
                    m_channel = value;
                    RaisePropertyChangedEvent("Channel");
                }
            }
        }

        private Int32 m_broadcastEnable = 1;
        public Int32 BroadcastEnable
        {
            get { return this.m_broadcastEnable; }
            set
            {
                if (m_broadcastEnable != value)
                {
                    m_broadcastEnable = value;
                    RaisePropertyChangedEvent("BroadcastEnable");
                }
            }
        }

        private Int32 m_triggerLevel = -25;
        public Int32 TriggerLevel
        {
            get { return this.m_triggerLevel; }
            set
            {
                // The trigger level is kept in -50..-10. For example, -60 becomes -50 and 0
                // becomes -10.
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

        private double m_triggerTimeOut = 0.5;
        public double TriggerTimeout
        {
            get { return this.m_triggerTimeOut; }
            set
            {
                // The timeout is kept in 0.2..1.0. For example, 0.1 becomes 0.2 and 3 becomes 1.
                if (value < 0.2)
                {
                    value = 0.2;
                }
                else if (value > 1)
                {
                    value = 1;
                }
                if (m_triggerTimeOut != value)
                {
                    m_triggerTimeOut = value;
                    RaisePropertyChangedEvent("TriggerTimeout");
                }

            }
        }

        private Int32 m_dataRate;
        public Int32 DataRate
        {
            get { return this.m_dataRate; }
            set
            {
                if (m_dataRate != value)
                {
                    m_dataRate = value;
                    RaisePropertyChangedEvent("DataRate");
                }
            }
        }

        private String m_macAddr = String.Empty;
        /// <summary>
        /// This buffer is allocated once and only ever overwritten in place. Callers holding the
        /// MacBytes reference see later updates.
        /// </summary>
        private Byte[] m_macBytes = new Byte[6];
        public String MacAddress
        {
            get { return this.m_macAddr; }
            set
            {
                if (m_macAddr != value)
                {
                    // Only a 12-character string is parsed, as six two-digit hexadecimal pairs.
                    // For example, "00112233AABB" gives 0x00,0x11,0x22,0x33,0xAA,0xBB. Any other
                    // length leaves both the string and the bytes unchanged.
                    if (value.Length == 12)
                    {
                        // Parsing goes into a temporary array first. A bad pair, such as "ZZ",
                        // throws partway through, and the catch then leaves both the old bytes and
                        // the old string untouched.
                        Byte[] b = new Byte[6];
                        try
                        {
                            for (Int32 j = 0; j < 6; j++)
                            {
                                b[j] = Convert.ToByte(value.Substring(j * 2, 2), 0x10);
                            }
                            b.CopyTo(m_macBytes, 0);
                            m_macAddr = value;
                        }
                        catch
                        {
                        }
                    }

                    // This runs whenever the input differs from the stored string, even when the
                    // input was rejected. Listeners then re-read and get the unchanged address.
                    RaisePropertyChangedEvent("MacAddress");
                }
            }
        }

        [XmlIgnore]
        public Byte[] MacBytes
        {
            // Returns the live internal array, not a copy. Writes through it change the stored
            // bytes without updating MacAddress.
            get { return m_macBytes; }
        }

        private double m_externalAtt = 0d;
        public double ExternalAtt
        {
            get { return m_externalAtt; }
            set
            {
                // External attenuation is kept in -40..50.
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

        private double m_ackPowerLevel = 20;
        public double AckPowerLevel
        {
            get { return m_ackPowerLevel; }
            set
            {
                // ACK power level is kept in -50..30.
                if (value < -50)
                {
                    value = -50;
                }
                else if (value > 30)
                {
                    value = 30;
                }
                if (m_ackPowerLevel != value)
                {
                    m_ackPowerLevel = value;
                    RaisePropertyChangedEvent("AckPowerLevel");
                }
            }
        }

        private int m_dataLength = 1000;
        public int DataLength
        {
            get { return m_dataLength; }
            set
            {
                // Unlike the other clamped setters, this one compares before clamping. If 1500 is
                // stored and 2000 is assigned, the value clamps back to 1500, is stored again and
                // still raises the event.
                if (m_dataLength != value)
                {
                    // The frame length is kept in 60..1500.
                    if (value < 60)
                    {
                        value = 60;
                    }
                    else if (value > 1500)
                    {
                        value = 1500;
                    }
                    m_dataLength = value;
                    RaisePropertyChangedEvent("DataLength");
                }
            }
        }

        private int m_payload = 0;
        public int Payload
        {
            get { return m_payload; }
            set
            {
                if (m_payload != value)
                {
                    m_payload = value;
                    RaisePropertyChangedEvent("Payload");
                }
            }
        }

        private int m_ifg = 0;
        public int Interval
        {
            get { return m_ifg; }
            set
            {
                if (m_ifg != value)
                {
                    m_ifg = value;
                    RaisePropertyChangedEvent("Interval");
                }
            }
        }

        private int m_preambleType = 0;
        public int PreambleType
        {
            get { return m_preambleType; }
            set
            {
                if (m_preambleType != value)
                {
                    m_preambleType = value;
                    RaisePropertyChangedEvent("PreambleType");
                }
            }
        }

        private int m_packetNumber = 100;
        public int PacketNumber
        {
            get { return m_packetNumber; }
            set
            {
                // Same compare-then-clamp order as DataLength, with the packet count kept in
                // 1..10000.
                if (m_packetNumber != value)
                {
                    if (value < 1)
                    {
                        value = 1;
                    }
                    else if (value > 10000)
                    {
                        value = 10000;
                    }
                    m_packetNumber = value;
                    RaisePropertyChangedEvent("PacketNumber");
                }
            }
        }

        /// <summary>
        /// Defaults for the power settings below. Each value is applied through its own setter's
        /// range only when it is assigned.
        /// </summary>
        private bool m_fixedTest = true;
        private double m_fixedPower = -60;
        private double m_powerStart = -60;
        private double m_powerEnd = -80;
        private double m_powerStep = 5;
        private double m_threshold = 10;
        public double FixedPower
        {
            get { return m_fixedPower; }
            set
            {
                // FixedPower, PowerStart and PowerEnd all share the range -100..0. For example, 5
                // becomes 0.
                if (value < -100)
                {
                    value = -100;
                }
                else if (value > 0)
                {
                    value = 0;
                }
                if (m_fixedPower != value)
                {
                    m_fixedPower = value;
                    RaisePropertyChangedEvent("FixedPower");
                }
            }
        }

        public double PowerStart
        {
            get { return m_powerStart; }
            set
            {
                if (value < -100)
                {
                    value = -100;
                }
                else if (value > 0)
                {
                    value = 0;
                }
                if (m_powerStart != value)
                {
                    m_powerStart = value;
                    RaisePropertyChangedEvent("PowerStart");
                }
            }
        }

        public double PowerEnd
        {
            get { return m_powerEnd; }
            set
            {
                if (value < -100)
                {
                    value = -100;
                }
                else if (value > 0)
                {
                    value = 0;
                }
                if (m_powerEnd != value)
                {
                    m_powerEnd = value;
                    RaisePropertyChangedEvent("PowerEnd");
                }
            }
        }

        public double PowerStep
        {
            get { return m_powerStep; }
            set
            {
                // The step is kept in 0.1..10.
                if (value < 0.1)
                {
                    value = 0.1;
                }
                else if (value > 10)
                {
                    value = 10;
                }
                if (m_powerStep != value)
                {
                    m_powerStep = value;
                    RaisePropertyChangedEvent("PowerStep");
                }
            }
        }

        public double Threshold
        {
            get { return m_threshold; }
            set
            {
                // The threshold is kept in 0.5..100.
                if (value < 0.5)
                {
                    value = 0.5;
                }
                else if (value > 100)
                {
                    value = 100;
                }
                if (m_threshold != value)
                {
                    m_threshold = value;
                    RaisePropertyChangedEvent("Threshold");
                }
            }
        }

        public bool IsFixedTest
        {
            get { return m_fixedTest; }
            set
            {
                if (m_fixedTest != value)
                {
                    m_fixedTest = value;
                    RaisePropertyChangedEvent("IsFixedTest");
                }
            }
        }

        /// <summary>
        /// Created with all three support flags true, so the Channel setter uses the 5G ranges
        /// unless these flags are changed through Specifications. This field is never replaced and
        /// is not copied by CopyFrom.
        /// </summary>
        private Specification m_specification = new Specification() {Suport5G = true,SuportAC = true,SuportBT = true};
        [XmlIgnore]
        public Specification Specifications
        {
            get { return m_specification; }
        }

        /// <summary>
        /// Copies every persisted setting from another PERParameters through the clamping setters.
        /// It then returns the base copy's result, or false for null or another type.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            PERParameters item = desItem as PERParameters;
            if (item != null)
            {
                // The channel is re-clamped against this object's own Specification, not the
                // source's.
                this.Channel = item.Channel;
                this.BroadcastEnable = item.BroadcastEnable;
                this.TriggerLevel = item.TriggerLevel;
                this.TriggerTimeout = item.TriggerTimeout;
                this.DataRate = item.DataRate;
                this.MacAddress = item.MacAddress;
                // The raw bytes are copied into this object's existing array after MacAddress has
                // been set. The two stay in step with the source even if that string was not
                // re-parsed because it was equal.
                item.MacBytes.CopyTo(this.MacBytes, 0);
                this.ExternalAtt = item.ExternalAtt;
                this.AckPowerLevel = item.AckPowerLevel;
                this.DataLength = item.DataLength;
                this.Payload = item.Payload;
                this.Interval = item.Interval;
                this.PreambleType = item.PreambleType;
                this.PacketNumber = item.PacketNumber;
                this.FixedPower = item.FixedPower;
                this.PowerStart = item.PowerStart;
                this.PowerEnd = item.PowerEnd;
                this.PowerStep = item.PowerStep;
                this.Threshold = item.Threshold;
                this.IsFixedTest = item.IsFixedTest;
                return base.CopyFrom(item);
            }
            return false;
        }
    }
}
