/*
 * Holds two channel-related settings. ChannelAutoMatch is persisted and notifies on change.
 * ChannelChangedSource is excluded from XML and is a plain field with no notification.
 */
using System;
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{
    public class ExtraSetting : ItemWithChangegAbleText
    {
        /// <summary>
        /// Starts as the ON member of ControlFlag, stored as its int value.
        /// </summary>
        private Int32 m_channelAutoMatch = (int)ControlFlag.ON;
        public Int32 ChannelAutoMatch
        {
            get { return m_channelAutoMatch; }
            set
            {
                if (m_channelAutoMatch != value)
                {
                    m_channelAutoMatch = value;
                    RaisePropertyChangedEvent("ChannelAutoMatch");
                }
            }
        }

        private int m_channelChangedSource;
        /// <summary>
        /// Because this property is XmlIgnore, it comes back as 0 after loading from XML. Its
        /// setter never raises a change event.
        /// </summary>
        [XmlIgnore]
        public int ChannelChangedSource
        {
            get { return m_channelChangedSource; }
            set { m_channelChangedSource = value; }
        }
        /// <summary>
        /// Copies both values, including the XmlIgnore one, from another ExtraSetting. It returns
        /// false for null or another type, otherwise the result of the base copy.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            ExtraSetting item = desItem as ExtraSetting;
            if (item != null)
            {
                this.ChannelAutoMatch = item.ChannelAutoMatch;
                this.ChannelChangedSource = item.ChannelChangedSource;
                return base.CopyFrom(item);
            }
            return false;
        }
    }
}
