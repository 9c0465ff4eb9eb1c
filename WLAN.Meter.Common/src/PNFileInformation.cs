/*
 * Describes one waveform file, covering its path, enable flag, description, lengths and creation
 * metadata, together with runtime state that is kept out of XML, such as its buffer, addresses and
 * upload and load flags. The static CurrentIndex and CurrentSize are shared by every instance as
 * running totals, and the static limits cap the file count and total size. RemovePNFileInfo
 * subtracts a file's DataLength from that shared size. The file also declares Specification, a
 * small set of three support flags with value equality.
 */
using System;
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{
    public class PNFileInformation:ItemWithChangegAbleText
    {
        #region 属性
        /// <summary>
        /// This value is shared by all instances and starts at -1.
        /// </summary>
        [XmlIgnore]
        public static int CurrentIndex =-1;

        /// <summary>
        /// This is the running total of DataLength across files. RemovePNFileInfo lowers it.
        /// </summary>
        [XmlIgnore]
        public static int CurrentSize = 0;

        [XmlIgnore]
        public static readonly int MaxPNCount = 64;

        /// <summary>
        /// Equals 128 * 1024 * 1024, which is 134,217,728.
        /// </summary>
        [XmlIgnore]
        public static readonly int MaxPNSize = 128 * 1024 * 1024;

        private int m_startIndex;
        /// <summary>
        /// Runtime-only. It is excluded from XML, so after loading it is 0 until it is assigned.
        /// </summary>
        [XmlIgnore]
        public int StartAddress
        {
            get { return m_startIndex; }
            set
            {
                if (m_startIndex != value)
                {
                    m_startIndex = value;
                    RaisePropertyChangedEvent("StartAddress");
                }
            }
        }
        /// <summary>
        /// 文件的全路径名称
        /// </summary>
        public string FileFullName { get; set; }

        private bool m_enable=true;
        /// <summary>
        /// 是否使能该文件
        /// </summary>
        public bool Enable
        {
            get { return m_enable; }
            set
            {
                if (m_enable != value)
                {
                    m_enable = value;
                    RaisePropertyChangedEvent("Enable");
                }
            }
        }

        private string m_descreption=string.Empty;
        /// <summary>
        /// 能够对波形文件进行描述
        /// </summary>
        public string Descreption
        {
            get { return m_descreption; }
            set
            {
                if (m_descreption != value)
                {
                    m_descreption = value;
                    RaisePropertyChangedEvent("Descreption");
                }
            }
        }

        /// <summary>
        /// Defaults to 160 and is persisted.
        /// </summary>
        private int m_frequency = 160;
        /// <summary>
        /// 主频
        /// </summary>
        public int Frequency
        {
            get { return this.m_frequency; }
            set
            {
                if (this.m_frequency != value)
                {
                    this.m_frequency = value;
                    RaisePropertyChangedEvent("Frequency");
                }
            }
        }

        /// <summary>
        /// 波形文件创建时间
        /// </summary>
        public DateTime CreatTime { get; set; }

        /// <summary>
        ///  波形文件版权信息
        /// </summary>
        public string PNCopyRight { get; set; }

        private int m_dataLen;
        /// <summary>
        /// 波形文件的数据长度
        /// </summary>
        public int DataLength
        {
            get { return m_dataLen; }
            set
            {
                if (m_dataLen != value)
                {
                    m_dataLen = value;
                    RaisePropertyChangedEvent("DataLength");
                }
            }
        }
        
        private int m_sampleCount;
        /// <summary>
        /// Backed by m_sampleCount. It is separate from DataLength, and each raises its own change
        /// event.
        /// </summary>
        public int PrimaryDataLength
        {
            get{return m_sampleCount; }
            set{
                if (m_sampleCount != value)
                {
                    m_sampleCount = value;
                    RaisePropertyChangedEvent("PrimaryDataLength");
                }
                }
        }
        /// <summary>
        /// 用于存储波形文件的所有字节
        /// </summary>
        [XmlIgnore]
        public byte[] DataBuffer { get; set; }

        private bool m_uploaded;
        public int Index { get; set; }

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
        private bool m_fileLoaded;
        [XmlIgnore]
        public bool FileLoaded
        {
            get { return m_fileLoaded; }
            set
            {
                if (m_fileLoaded != value)
                {
                    m_fileLoaded = value;
                    RaisePropertyChangedEvent("FileLoaded");
                }
            }
        }
        [XmlIgnore]
        public double DataRate { get; set; }
        [XmlIgnore]
        public double Argument { get; set; }

        /// <summary>
        /// Created once with arguments (0, false, false). The property exposes only a getter, so
        /// the instance itself is never replaced.
        /// </summary>
        private TestCompleteEventArgs m_additionArgs= new TestCompleteEventArgs(0, false, false);
        [XmlIgnore]
        public TestCompleteEventArgs AdditionArg
        {
            get { return m_additionArgs; }
        }

        private int m_frameStart;
        [XmlIgnore]
        public int FrameStart
        {
            get { return m_frameStart; }
            set { m_frameStart = value; }
        }

        private int m_frameEnd;
        [XmlIgnore]
         public int FrameEnd
        {
            get { return m_frameEnd; }
            set { m_frameEnd = value; }
        }
        #endregion
        /// <summary>
        /// Takes one file's DataLength off the shared CurrentSize. For example, a total of 3000
        /// after removing a 1000-length file becomes 2000. A null argument leaves the total
        /// unchanged.
        /// </summary>
        public static void RemovePNFileInfo(PNFileInformation fileInfo)
        {
            if (fileInfo != null)
            {
                CurrentSize = CurrentSize - fileInfo.DataLength;
            }
        } 
    }


    public class Specification
    {
        public bool Suport5G { get; set; }
        public bool SuportAC { get; set; }
        public bool SuportBT { get; set; }

        /// <summary>
        /// Copies all three flags from source. It has no null check, so a null source throws when
        /// its properties are read.
        /// </summary>
        public void CopyFrom(Specification source)
        {
            this.Suport5G = source.Suport5G;
            this.SuportAC = source.SuportAC;
            this.SuportBT = source.SuportBT;
        }

        /// <summary>
        /// Two Specification objects are equal when all three flags match. Any non-Specification
        /// object, or null, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is Specification)
            {
                Specification temp = (Specification)obj;
                return (temp.Suport5G == Suport5G && temp.SuportAC == SuportAC &&
                        temp.SuportBT == SuportBT);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
