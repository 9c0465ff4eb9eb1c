/*
 * Describes one entry of a waveform playback list: its repeat count, three gap lengths, address,
 * length and upload and existence flags. The numeric setters clamp negative values to 0 and notify
 * only on a real change. Equality and the hash code use only Index, so two entries with the same
 * Index count as the same item. InfinityRepeat resets RepeatCount when it changes to 0, and
 * CopyFrom relies on that order of steps.
 */
using System;
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{
    public class PNItemInformation:ItemWithChangegAbleText
    {
        public static readonly double GapTransferIndex = 64;
        private bool m_enable = true;
        public bool Enable
        {
            get { return this.m_enable; }
            set
            {
                if (m_enable != value)
                {
                    m_enable = value;
                    RaisePropertyChangedEvent("Enable");
                }
            }
        }

        private int m_repeatCount;
        public int RepeatCount
        {
            get { return this.m_repeatCount; }
            set
            {
                // Negative counts are stored as 0. For example, -3 becomes 0.
                if (value < 0)
                {
                    value = 0;
                }
                if (m_repeatCount != value)
                {
                    m_repeatCount = value;
                    RaisePropertyChangedEvent("RepeatCount");
                }
            }
        }

        public int Index {get;set;}

        public int FileIndex { get; set; }
      
        private int m_DataLength;
        [XmlIgnore]
        public int Length
        {
            // The XmlIgnore attribute keeps this out of XML, so a loaded entry starts with length
            // 0.
            get
            {
                return this.m_DataLength;
            }

            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (m_DataLength != value)
                {
                    m_DataLength = value;
                    RaisePropertyChangedEvent("Length");
                }


            }
        }

        /// <summary>
        /// All three gaps default to 50 and clamp negative values to 0.
        /// </summary>
        private int m_headerGap = 50;
        public int HeaderGap
        {
            get { return this.m_headerGap; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (m_headerGap != value)
                {
                    m_headerGap = value;
                    RaisePropertyChangedEvent("HeaderGap");
                }
            }
        }

        private int m_ifGap = 50;
        public int IFGap
        {
            get { return this.m_ifGap; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (m_ifGap != value)
                {
                    m_ifGap = value;
                    RaisePropertyChangedEvent("IFGap");
                }
            }
        }

        private int m_pGap = 50;
        public int PGap
        {
            get { return this.m_pGap; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (m_pGap != value)
                {
                    m_pGap = value;
                    RaisePropertyChangedEvent("PGap");
                }
            }
        }

        private int m_addr;
        [XmlIgnore]
        public int Address
        {
            get { return this.m_addr;}
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (m_addr != value)
                {
                    m_addr = value;
                    RaisePropertyChangedEvent("Address");
                }

            }
        }

        private bool m_uploaded;
        [XmlIgnore]
        public bool Uploaded
        {
            get { return m_uploaded; }
            set
            {
                if (m_uploaded != value)
                {
                    m_uploaded = value;
                    RaisePropertyChangedEvent("Uploaded");
                }
            }
        }

        /// <summary>
        /// Only Index is compared, so entries that differ in every other field are still equal when
        /// their Index values match.
        /// </summary>
        public override bool Equals(object obj)
        {
            PNItemInformation temp = obj as PNItemInformation;
            if (temp == null)
            {
                return false;
            }
            return this.Index == temp.Index;
        }
        /// <summary>
        /// Returns Index, which matches Equals: equal entries always produce the same hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Index;
        }

        private bool m_fileExist = true;
         [XmlIgnore]
        public bool FileExist
        {
            get { return m_fileExist; }
            set
            {
                if (m_fileExist != value)
                {
                    m_fileExist = value;
                    RaisePropertyChangedEvent("FileExist");
                }
            }
        }

        private int m_infinity;
        public int InfinityRepeat
        {
            get { return this.m_infinity; }
            set
            {
                if (m_infinity != value)
                {
                    // Changing to 0 first forces RepeatCount to 0 through its setter, which can
                    // raise a RepeatCount event before the InfinityRepeat event.
                    if (value == 0)
                    {
                        this.RepeatCount = 0;
                    }

                    m_infinity = value;
                    RaisePropertyChangedEvent("InfinityRepeat");
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, so no Length change event is raised.
        /// </summary>
        public void ResetDataLenth()
        {
            m_DataLength = 0;
        }


        /// <summary>
        /// Copies the persisted fields plus Address, Uploaded and FileExist, then returns the base
        /// copy's result, or false for null or another type.
        /// </summary>
        public override bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            PNItemInformation item = desItem as PNItemInformation;
            if (item != null)
            {
                this.Index = item.Index;
                this.FileIndex = item.FileIndex;
                this.RepeatCount = item.RepeatCount;
                this.HeaderGap = item.HeaderGap;
                this.PGap = item.PGap;
                this.IFGap = item.IFGap;
                this.Enable = item.Enable;
                this.Address = item.Address;
                this.Uploaded = item.Uploaded;
                this.FileExist = item.FileExist;
                // This runs after RepeatCount has been copied. If this entry had a non-zero
                // InfinityRepeat and the source has 0, RepeatCount ends up 0 even when the
                // source's count was, for example, 5.
                this.InfinityRepeat = item.InfinityRepeat;
                return base.CopyFrom(item);
            }
            return false;
        }
    }
}
