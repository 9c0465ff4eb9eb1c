/*
 * Holds the result of one PER measurement step: the power level, the error rate and its
 * two-decimal text, the packets sent, the ACKs received, the total packets and the elapsed
 * milliseconds. Instances come only from CreatPerResultItem, which sets the initial values without
 * raising notifications. UpdatePerResult then recomputes every value through private setters that
 * notify on change. The elapsed time is measured from construction.
 */
using System;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Common
{
    public class PerResultItem:ItemWithChangegAbleText
    {
        private int m_index;
        public int Index
        {
            get { return m_index; }
        }

        private double m_powerLevel = -60;
        public double PowerLevel
        {
            get { return m_powerLevel; }
            private set
            {
                if (m_powerLevel != value)
                {
                    m_powerLevel = value;
                    RaisePropertyChangedEvent("PowerLevel");
                }
            }
        }

        private double m_per = 0;
        public double PER
        {
            get { return m_per; }
            // Every change also refreshes PerString, so the text always follows the number.
            private set
            {
                if (m_per != value)
                {
                    m_per = value;
                    PerString = value.ToString("f2");
                    RaisePropertyChangedEvent("PER");
                }
            }
        }

        private string m_perString = "0.00";
        public string PerString
        {
            get { return m_perString; }
            private set
            {
                if (m_perString != value)
                {
                    m_perString = value;
                    RaisePropertyChangedEvent("PerString");
                }
            }
        }

        private uint m_packetsSent;
        public uint PacketsSent
        {
            get { return m_packetsSent; }
            private set
            {
                if (m_packetsSent != value)
                {
                    m_packetsSent = value;
                    RaisePropertyChangedEvent("PacketsSent");
                }
            }
        }

        private uint m_ackNumber;
        public uint AckNumber
        {
            get { return m_ackNumber; }
            private set
            {
                if (m_ackNumber != value)
                {
                    m_ackNumber = value;
                    RaisePropertyChangedEvent("AckNumber");
                }
            }
        }

        private uint m_totalPackets = 100;
        public uint TotalPackets
        {
            get { return this.m_totalPackets; }
            private set
            {
                if (m_totalPackets != value)
                {
                    m_totalPackets = value;
                    RaisePropertyChangedEvent("TotalPackets");
                }
            }
        }

        private DateTime m_startTime;
        private uint m_timeTaken;
        public uint TimeTaken
        {
            get { return m_timeTaken; }
            private set
            {
                if (m_timeTaken != value)
                {
                    m_timeTaken = value;
                    RaisePropertyChangedEvent("TimeTaken");
                }
            }
        }

        /// <summary>
        /// This is private, so the factory is the only way to create an instance. It records the
        /// start time that TimeTaken is measured from.
        /// </summary>
        private PerResultItem()
        {
            m_startTime = DateTime.Now;
        }

        /// <summary>
        /// Writes the backing fields directly, so no change events fire while the object is set up.
        /// </summary>
        public static PerResultItem CreatPerResultItem(double powerLevel,uint totalPackets,int currentIndex)
        {
            PerResultItem result = new PerResultItem();
            result.m_index = currentIndex;
            result.m_powerLevel = powerLevel;
            result.m_totalPackets = totalPackets;
            return result;
        }

        /// <summary>
        /// Each call recomputes every value. For example, 95 ACKs out of 100 packets sent gives PER
        /// 100 − 95 = 5 and PerString "5.00".
        /// </summary>
        public void UpdatePerResult(double powerLevel,uint totalPackets,uint packetsSent, uint ackReceived)
        {
            this.PowerLevel = powerLevel;
            // The division is done in double arithmetic. With packetsSent 0, PER becomes NaN when
            // no ACKs arrived and −Infinity when some did.
            this.PER = 100 - (ackReceived * 100.0d / packetsSent);
            this.PacketsSent = packetsSent;
            this.AckNumber = ackReceived;
            // The elapsed time since construction is rounded to whole milliseconds. For example,
            // 1234.6 ms becomes 1235.
            this.TimeTaken = (uint)Math.Round((DateTime.Now - m_startTime).TotalMilliseconds);
            this.TotalPackets = totalPackets;
        }
    }
}
