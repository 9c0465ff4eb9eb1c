/*
 * Holds the analysis settings as integer options, such as IQ swap, bandwidth detection, frequency
 * sync, tracking, equalizer taps, the 11b method and the BT data rate, and it does not check their
 * range. Each property has a backing field whose initializer sets its default: 1 or 2 for some
 * options and 0 for the rest. Each setter stores the new value only when it differs and then
 * reports the change by passing the property name to RaisePropertyChangedEvent. CopyFrom pulls all
 * fifteen options from another AnalyzeParameters through these setters, so a notification is
 * raised only for the values that actually change.
 */
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Common
{
    public class AnalyzeParameters:ItemWithChangegAbleText
    {
        private int m_iqSwap;
        /// <summary>
        /// All the properties below follow this pattern. Any int is accepted, and assigning the
        /// current value again does nothing.
        /// </summary>
        public int IqSwapEnable
        {
            get { return m_iqSwap; }
            set
            {
                if (m_iqSwap!=value)
                {
                    m_iqSwap = value;
                    // The string passed here must match the property name exactly. If the property
                    // is renamed and this string is not, change listeners keyed on the name stop
                    // seeing updates.
                    RaisePropertyChangedEvent("IqSwapEnable");
                }
            }
        }

        /// <summary>
        /// Starts at 1 instead of the int default 0. Like the other non-zero initializers, this
        /// sets the option's value before any copy or load happens.
        /// </summary>
        private int m_bandwidthDectec = 1;
        public int BandwidthDetectMethod
        {
            get { return m_bandwidthDectec; }
            set
            {
                if (m_bandwidthDectec!=value)
                {
                    m_bandwidthDectec = value;
                    RaisePropertyChangedEvent("BandwidthDetectMethod");
                }
            }
        }

        private int m_frqSync = 2;
        public int FrequencySync
        {
            get { return m_frqSync; }
            set
            {
                if (m_frqSync != value)
                {
                    m_frqSync = value;
                    RaisePropertyChangedEvent("FrequencySync");
                }
            }
        }

        private int m_iqReversionEnable;

        public int IQReversion
        {
            get { return m_iqReversionEnable; }
            set
            {
                if (m_iqReversionEnable!=value)
                {
                    m_iqReversionEnable = value;
                    RaisePropertyChangedEvent("IQReversion");
                }
            }
        }


        private int m_channelestEnable = 1;
        public int ChannelestEnable
        {
            get { return m_channelestEnable; }
            set
            {
                if (m_channelestEnable!=value)
                {
                    m_channelestEnable = value;
                    RaisePropertyChangedEvent("ChannelestEnable");
                }
            }
        }


        private int m_ampTrackEnable = 1;
        public int AmpTrackingEnable
        {
            get { return m_ampTrackEnable; }
            set
            {
                if (m_ampTrackEnable!=value)
                {
                    m_ampTrackEnable = value;
                    RaisePropertyChangedEvent("AmpTrackingEnable");
                }
            }
        }

        private int m_phaseTrackEnable = 2;
        public int PhaseTrackingEnable
        {
            get { return m_phaseTrackEnable; }
            set
            {
                if (m_phaseTrackEnable!=value)
                {
                    m_phaseTrackEnable = value;
                    RaisePropertyChangedEvent("PhaseTrackingEnable");
                }
            }
        }

        private int m_mimoMode;
        public int MimoMode
        {
            get { return m_mimoMode; }
            set { 
                if(m_mimoMode!=value){
                    m_mimoMode = value;
                    RaisePropertyChangedEvent("MimoMode");
                }
            }
        }

        /// <summary>
        /// The property name is spelled "FilterFromatTime", and the event string repeats that exact
        /// spelling.
        /// </summary>
        private int m_filterFormatTime;
        public int FilterFromatTime
        {
            get { return m_filterFormatTime; }
            set
            {
                if (m_filterFormatTime != value)
                {
                    m_filterFormatTime = value;
                    RaisePropertyChangedEvent("FilterFromatTime");
                }
            }
        }

        private int m_dcRemoveEnable;
        public int DcRemoveEnable
        {
            get { return m_dcRemoveEnable; }
            set
            {
                if (m_dcRemoveEnable != value)
                {
                    m_dcRemoveEnable = value;
                    RaisePropertyChangedEvent("DcRemoveEnable");
                }
            }
        }

        private int m_symbolTimeTrackingEnable = 2;
        public int SymbolTimeTrackingEnable
        {
            get { return m_symbolTimeTrackingEnable; }
            set
            {
                if (m_symbolTimeTrackingEnable!=value)
                {
                    m_symbolTimeTrackingEnable = value;
                    RaisePropertyChangedEvent("SymbolTimeTrackingEnable");
                }
            }
        }

        private int m_equalizerTaps = 1;
        public int EqualizerTaps
        {
            get { return m_equalizerTaps; }
            set
            {
                if (m_equalizerTaps!=value)
                {
                    m_equalizerTaps = value;
                    RaisePropertyChangedEvent("EqualizerTaps");
                }
            }
        }

        private int m_method11b = 1;
        public int Method11b
        {
            get { return m_method11b; }
            set
            {
                if (m_method11b!=value)
                {
                    m_method11b = value;
                    RaisePropertyChangedEvent("Method11b");
                }
            }
        }

        private int m_phaseTrackEnable11b = 2;
        public int PhaseTrackingEnable11b
        {
            get { return m_phaseTrackEnable11b; }
            set
            {
                if (m_phaseTrackEnable11b!=value)
                {
                    m_phaseTrackEnable11b = value;
                    RaisePropertyChangedEvent("PhaseTrackingEnable11b");
                }
            }
        }

        private int m_btDataRate;
        public int BTDataRate
        {
            get { return m_btDataRate; }
            set
            {
                if (m_btDataRate!=value)
                {
                    m_btDataRate = value;
                    RaisePropertyChangedEvent("BTDataRate");
                }
            }
        }

        /// <summary>
        /// Returns false without touching anything when desItem is null or not an
        /// AnalyzeParameters. Otherwise it copies every option and returns whatever the base
        /// CopyFrom returns for the shared part.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            // The "as" cast gives null for a wrong type, so one null check covers both a missing
            // item and a mismatched item.
            AnalyzeParameters item = desItem as AnalyzeParameters;
            if (item!=null)
            {
                // Copying goes through the public setters rather than the fields. Each option that
                // differs therefore raises its own notification during the copy.
                this.IqSwapEnable = item.IqSwapEnable;
                this.BandwidthDetectMethod = item.BandwidthDetectMethod;
                this.MimoMode = item.MimoMode;
                this.FilterFromatTime = item.FilterFromatTime;
                this.ChannelestEnable = item.ChannelestEnable;
                this.DcRemoveEnable = item.DcRemoveEnable;
                this.AmpTrackingEnable = item.AmpTrackingEnable;
                this.PhaseTrackingEnable = item.PhaseTrackingEnable;
                this.IQReversion = item.IQReversion;
                this.SymbolTimeTrackingEnable = item.SymbolTimeTrackingEnable;
                this.EqualizerTaps = item.EqualizerTaps;
                this.PhaseTrackingEnable11b = item.PhaseTrackingEnable11b;
                this.FrequencySync = item.FrequencySync;
                this.Method11b = item.Method11b;
                this.BTDataRate = item.BTDataRate;
                // The base copy runs last, after the options specific to this class are already in
                // place.
                return base.CopyFrom(item);
            }
            return false;
        }
    }
}
