/*
 * Keeps one application-wide settings object. A static instance is created when the type loads,
 * and it reads Setting.xml from the working directory with XmlSerializer into a SWRunSettings;
 * when that file is missing or unreadable it keeps the defaults. Callers reach it through
 * SoftWareRunSetting, change RunSetting and call SaveSetting to write it back. ResetSettings
 * deletes the saved files and blocks later saves, and Restart raises RestartEvent for the host.
 * Some SWRunSettings properties read and write StaticVariables.DefaultTester and LogProcess
 * instead of storing values, so loading a file changes that shared state.
 */
using System;
using System.IO;
using WLAN.Meter.Logging;
using System.Windows.Media;
using WLAN.Meter.Common;
using System.Xml.Serialization;
using System.Windows;
using System.Collections.ObjectModel;

namespace WLAN.Meter.Controls
{
    public sealed class SoftWareSetting
    {
        #region singlton
        /// <summary>
        /// Taken once, when the type initializes. The paths below are fixed at the same moment, so
        /// later changes to Environment.CurrentDirectory don't move Setting.xml, and Restart can
        /// put the directory back.
        /// </summary>
        public static readonly string ExePath = Environment.CurrentDirectory;
        static readonly string m_settingSavedPath = Environment.CurrentDirectory + "\\Setting.xml";
        public static readonly string CulturePath = Environment.CurrentDirectory + "\\Culture.dat";
        #endregion

        public delegate void SoftwareSettingChangedEventHandler(SWRunSettings sender, string propertyName);
        public delegate void RestartEnventHandler(SoftWareSetting sender);

        /// <summary>
        /// Static field initializers run in textual order, so the three paths above are already set
        /// when this constructor calls GetSetting; moving this line above them would make it read
        /// from null paths.
        /// </summary>
        static SoftWareSetting m_swSetting = new SoftWareSetting();
       
        SWRunSettings m_setting = null;
        /// <summary>
        /// The auto-range and the VSA/VSG result objects live only in memory; SaveSetting
        /// serializes m_setting alone.
        /// </summary>
        AutoRangeParameters m_autoRangeSetting=new AutoRangeParameters();
        VSAResult m_vsaResult = new VSAResult();
        VSGResult m_vsgResult = new VSGResult();
        public event RestartEnventHandler RestartEvent;
        /// <summary>
        /// Set by ResetSettings, and nothing here clears it. It turns both SaveSetting overloads
        /// into no-ops so that a later save cannot recreate the file that was just deleted.
        /// </summary>
        bool m_resetting = false;

        private SoftWareSetting() 
        {
            m_setting = GetSetting();
        }
        public static SoftWareSetting SoftWareRunSetting
        {
            get { return SoftWareSetting.m_swSetting; }
        }

        public SWRunSettings RunSetting
        {
            get { return m_setting; }
        }
        public AutoRangeParameters AutoRangeSetting
        {
            get { return m_autoRangeSetting; }
        }
        public VSAResult CurrentVsaResult
        {
            get { return m_vsaResult; }
        }
        public VSGResult CurrentVsgResult
        {
            get { return m_vsgResult; }
        }
        /// <summary>
        /// Starts from a default instance, so a missing or malformed file still yields usable
        /// settings. Exceptions are logged, not thrown. Deserializing runs the LatestIP,
        /// DataRateChangeAble and LoggingParameters setters, which write straight into shared
        /// tester and logging state.
        /// </summary>
        private SWRunSettings GetSetting()
        {
            SWRunSettings setting = new SWRunSettings();
            if (File.Exists(m_settingSavedPath))
            {
                FileStream file = null;
                try
                {
                    XmlSerializer serializaer = new XmlSerializer(typeof(SWRunSettings));
                    file = new FileStream(m_settingSavedPath, FileMode.Open, FileAccess.Read);
                    setting=serializaer.Deserialize(file) as SWRunSettings;
                    file.Close();
                }
                catch (Exception ex)
                {
                    if (file != null)
                    {
                        file.Close();
                    }
                    LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                }
            }
            return setting;
        }
        /// <summary>
        /// Unlike the private overload, this returns null when the file is absent or cannot be
        /// read, so callers must check the result before using it, for example before passing it to
        /// CopyFrom.
        /// </summary>
        public SWRunSettings GetSetting(string filePath)
        {
            SWRunSettings setting =null;
            if (File.Exists(filePath))
            {
                FileStream file = null;
                try
                {
                    XmlSerializer serializaer = new XmlSerializer(typeof(SWRunSettings));
                    file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    setting = serializaer.Deserialize(file) as SWRunSettings;
                    file.Close();
                }
                catch (Exception ex)
                {
                    if (file != null)
                    {
                        file.Close();
                    }
                    LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                }
            }
            return setting;
        }
        /// <summary>
        /// FileMode.Create replaces any existing file. Members marked XmlIgnore, such as brush,
        /// font and title visibility, are not written.
        /// </summary>
        public  void SaveSetting()
        {
            if (m_resetting)
            {
                return;
            }
            FileStream file = null;
            try
            {
                XmlSerializer serializaer = new XmlSerializer(typeof(SWRunSettings));
                file = new FileStream(m_settingSavedPath, FileMode.Create, FileAccess.Write);
                serializaer.Serialize(file, m_setting);
                file.Close();
            }
            catch (Exception ex)
            {
                if (file != null)
                {
                    file.Close();
                }
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
            }

        }
        public void SaveSetting(string filePath)
        {
            if (m_resetting)
            {
                return;
            }
            FileStream file = null;
            try
            {
                XmlSerializer serializaer = new XmlSerializer(typeof(SWRunSettings));
                file = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                serializaer.Serialize(file, m_setting);
                file.Close();
            }
            catch (Exception ex)
            {
                if (file != null)
                {
                    file.Close();
                }
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
            }

        }
        /// <summary>
        /// The flag is set only after both deletes succeed. If a delete throws, the method logs the
        /// error and returns false, and saving stays enabled. The in-memory settings are not
        /// touched, so defaults apply only once a new load runs.
        /// </summary>
        public bool ResetSettings()
        {
            try
            {
                if (File.Exists(CulturePath))
                {
                    File.Delete(CulturePath);
                }
                if (File.Exists(m_settingSavedPath))
                {
                    File.Delete(m_settingSavedPath);
                }
                m_resetting = true;
                return true;
            }
            catch (Exception ex)
            {

                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
            }
            return false;
        }
        /// <summary>
        /// Raises the event synchronously with this same instance; nothing here reloads Setting.xml
        /// or replaces the singleton.
        /// </summary>
        public void Restart()
        {
            Environment.CurrentDirectory = ExePath; 
            if (RestartEvent!=null)
            {
                RestartEvent(this);
            }
        }
         #region inner class
        [XmlRoot("SoftwareRunSettings")]
        public class SWRunSettings
        {
            internal SWRunSettings() { }
            /// <summary>
            /// Has no backing field. The value lives on StaticVariables.DefaultTester, so a load
            /// overwrites the tester's address. The comparison skips assigning a value that is
            /// already there.
            /// </summary>
            public string LatestIP
            {
                get
                {
                    return StaticVariables.DefaultTester.TesterIPAddress; 
                   
                }
                set
                {
                    if (StaticVariables.DefaultTester.TesterIPAddress!=value) 
                    {
                        StaticVariables.DefaultTester.TesterIPAddress = value; 
                    }
                }
            }
            public bool DataRateChangeAble
            {
                get
                {
                    return StaticVariables.DefaultTester.DataRateChangeAble; 
                }
                set
                {
                    StaticVariables.DefaultTester.DataRateChangeAble=value; 
                }
            }
            /// <summary>
            /// Also a pass-through: assigning it during deserialization replaces the
            /// LoggingParameters object that LogProcess holds.
            /// </summary>
            public LoggingParameter LoggingParameters { get => LogProcess.LoggingParameters; set => LogProcess.LoggingParameters=value; }
            [XmlIgnore]
            public BrushColor BackColor
            {
                get { return m_backColor; }
                set 
                {
                    m_mainBrush = new SolidColorBrush(Color.FromArgb(value.A,value.R,value.G,value.B)); 
                    m_backColor = value;
                }
            }
            [XmlIgnore]
            public SolidColorBrush MainBrush
            {
                get { return m_mainBrush; }
                // A null value is ignored. The colour bytes are copied into m_backColor even when
                // the same brush is passed. The event fires only when the reference differs,
                // because Brush does not overload the != operator.
                set 
                {
                    if (value != null) 
                    {
                        m_backColor.A = value.Color.A;
                        m_backColor.R = value.Color.R;
                        m_backColor.G = value.Color.G;
                        m_backColor.B = value.Color.B;
                        if (m_mainBrush != value)
                        {
                            m_mainBrush = value;
                            if (SoftwareSettingChangedEvent != null)
                            {
                                SoftwareSettingChangedEvent(this, "MainBrush");
                            }
                        }
                    }
                }
            }
            [XmlIgnore]
            public string FontFamily
            {
                get { return m_fontFamilySource; }
                // Builds a new FontFamily from the name without raising the change event.
                set
                {
                    m_mainFontFamily = new FontFamily(value); 
                    m_fontFamilySource = value;
                }
            }
            [XmlIgnore]
            public FontFamily MainFontFamily
            {
                get { return m_mainFontFamily; }
                // Keeps the source name in step with the family, and notifies only when a
                // different FontFamily object is assigned.
                set 
                {
                    if (value != null)
                    {
                        m_fontFamilySource = value.Source; 
                        if (m_mainFontFamily!=value)
                        {
                            m_mainFontFamily = value;
                            if (SoftwareSettingChangedEvent != null)
                            {
                                SoftwareSettingChangedEvent(this, "MainFontFamily");
                            }
                        }
                    }
                }
            }
            [XmlIgnore]
            public bool MainBoradTiltleVisible
            {
                get { return m_TitleVisible; }
                // Records the value in both flags but notifies only when the live flag actually
                // changes.
                set 
                {
                    m_TitleVisibleInFile = value;
                    if (m_TitleVisible!=value)
                    {
                        m_TitleVisible = value;
                        if (SoftwareSettingChangedEvent != null)
                        {
                            SoftwareSettingChangedEvent(this, "MainBoradTiltleVisible");
                        }
                    }
                }
            }
            [XmlIgnore]
            public bool DisplayMainBoardTilte
            {
                // The getter returns the second flag; the setter writes both flags silently.
                get { return m_TitleVisibleInFile; }
                set { m_TitleVisible = value;  m_TitleVisibleInFile = value;}
            }
            /// <summary>
            /// Public fields are serialized as child elements. CopyFrom fills them in place, so
            /// references that other code holds to these objects stay valid.
            /// </summary>
            public VSAParameters VsaParameters = new VSAParameters();
            public VSGParameters VsgParameters = new VSGParameters();
            public AnalyzeParameters AnalyzeParameters = new AnalyzeParameters();
            public ClockReferenceParameters ClockReference = new ClockReferenceParameters();
            public PERParameters PerParameters = new PERParameters();
            public WT208NetSetting Wt208Netconfig = new WT208NetSetting();
            public ExtraSetting ExternalSetting = new ExtraSetting();
            bool m_TitleVisible = true;
            bool m_TitleVisibleInFile = true;
            public MainBoradSetting VsaLayoutSetting = new MainBoradSetting(); 
            /// <summary>
            /// These bytes equal Brushes.LightBlue (#FFADD8E6), so the brush and its colour agree
            /// before any setter runs.
            /// </summary>
            BrushColor m_backColor=new BrushColor(){A=255,R=173,G=216,B=230};
            SolidColorBrush m_mainBrush=Brushes.LightBlue ;
            string m_fontFamilySource="Arial";
            FontFamily m_mainFontFamily=new FontFamily("Arial");
            string m_vsgDefaultExt = "bwv";

            public string VsgDefaultExt
            {
                get { return m_vsgDefaultExt; }
                set { m_vsgDefaultExt = value; }
            }
            /// <summary>
            /// Order matters. BackColor runs after MainBrush and rebuilds m_mainBrush as a new
            /// brush of the same colour. FontFamily does the same after MainFontFamily. The second
            /// title assignment makes both flags equal to the source's DisplayMainBoardTilte.
            /// Change events come only from the MainBrush, MainFontFamily and
            /// MainBoradTiltleVisible steps. LatestIP is not copied.
            /// </summary>
            public void CopyFrom(SWRunSettings setting)
            {
                this.MainBrush = setting.MainBrush;
                this.MainFontFamily = setting.MainFontFamily;
                this.DataRateChangeAble = setting.DataRateChangeAble; 
                this.BackColor = setting.BackColor;
                this.FontFamily = setting.FontFamily;
                this.MainBoradTiltleVisible = setting.MainBoradTiltleVisible;
                this.DisplayMainBoardTilte = setting.DisplayMainBoardTilte;
                this.VsgDefaultExt = setting.VsgDefaultExt;
                this.VsaLayoutSetting.CopyFrom(setting.VsaLayoutSetting);
                this.VsaParameters.CopyFrom(setting.VsaParameters);
                this.VsgParameters.CopyFrom(setting.VsgParameters);
                this.AnalyzeParameters.CopyFrom(setting.AnalyzeParameters);
                this.PerParameters.CopyFrom(setting.PerParameters);
                // These two lines write into shared state: the logging object that LogProcess
                // holds, and the tester's data-rate flag above.
                this.LoggingParameters.CopyFrom(setting.LoggingParameters);
                this.Wt208Netconfig.CopyFrom(setting.Wt208Netconfig);
                this.ExternalSetting.CopyFrom(setting.ExternalSetting);
                this.ClockReference.CopyFrom(setting.ClockReference);
                // Clearing and refilling in place keeps the same collection object and raises its
                // change notifications. The items themselves are shared with the source by
                // reference.
                this.m_currentPNFiles.Clear();
                foreach (var item in setting.m_currentPNFiles)
                {
                    this.m_currentPNFiles.Add(item);
                }
               
                // Replaced only when both lists are non-empty. The original first item object is
                // kept: it is filled from the source's first item and put back at index 0. For
                // example, this [a] and source [x,y] give [a holding x's values, y]. If this list
                // is empty, the source is ignored.
                if (this.m_currentPNControlSetting.Count>0)
                {
                    PNItemInformation info = this.m_currentPNControlSetting[0];
                    if (setting.m_currentPNControlSetting.Count>0)
                    {
                        this.m_currentPNControlSetting.Clear();
                        foreach (var item in setting.m_currentPNControlSetting)
                        {
                            this.m_currentPNControlSetting.Add(item);
                        }
                        info.CopyFrom(setting.m_currentPNControlSetting[0]);
                        this.m_currentPNControlSetting[0] = info;
                    }
             
                }
            }
            ObservableCollection<PNFileInformation> m_currentPNFiles=new ObservableCollection<PNFileInformation>();
            ObservableCollection<PNItemInformation> m_currentPNControlSetting = new ObservableCollection<PNItemInformation>();
            /// <summary>
            /// Read-only property: callers change the list's contents, never the list instance.
            /// </summary>
            public ObservableCollection<PNFileInformation> CurrentPNFiles
            {
                get { return m_currentPNFiles; }
            }
            public ObservableCollection<PNItemInformation> CurrentPNControlSetting
            {
                get { return m_currentPNControlSetting; }
            }
        }
        /// <summary>
        /// A value type, so MainBrush edits m_backColor's bytes directly on the field. Reading
        /// BackColor returns a copy, so changing that copy's bytes has no effect on the field.
        /// </summary>
        public struct BrushColor
        {
            public byte A;
            public byte R;
            public byte G;
            public byte B;

        }

        #endregion

        /// <summary>
        /// Static, so it is shared by every SWRunSettings instance, including ones loaded through
        /// GetSetting(path). Subscribers receive the instance that changed and the name of the
        /// property that changed.
        /// </summary>
        public static event SoftwareSettingChangedEventHandler SoftwareSettingChangedEvent;
    }
}
