/*
 * Holds the VSA board layout type and the control type for each of six slots, with defaults for a
 * six-control layout. CopyFrom takes all seven values from another instance and records in
 * NeedReLayout whether any of them differed. NeedReLayout starts true, so a new instance reports a
 * change. It is also left out of XML serialization, so a deserialized instance starts true as
 * well.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// 主板布局设置
    /// </summary>
    public class MainBoradSetting
    {
        private MainBoardControlLayout m_vsaLayoutType = MainBoardControlLayout.SixControls;
        /// <summary>
        /// VSA布板类型
        /// </summary>
        public MainBoardControlLayout VSALayoutType
        {
            get { return m_vsaLayoutType; }
            set { m_vsaLayoutType = value; }
        }

        private AllVSAControlType m_vsaType1 = AllVSAControlType.SymbolConst;
        /// <summary>
        /// allVsa1布板类型
        /// </summary>
        public AllVSAControlType VSAControl1
        {
            get { return m_vsaType1; }
            set { m_vsaType1 = value; }
        }

        private AllVSAControlType m_vsaType2 = AllVSAControlType.IQSignal;
        /// <summary>
        /// allVsa2布板类型
        /// </summary>
        public AllVSAControlType VSAControl2
        {
            get { return m_vsaType2; }
            set { m_vsaType2 = value; }
        }

        private AllVSAControlType m_vsaType3 = AllVSAControlType.SpectrumMask;
        /// <summary>
        /// allVsa3布板类型
        /// </summary>
        public AllVSAControlType VSAControl3
        {
            get { return m_vsaType3; }
            set { m_vsaType3 = value; }
        }

        private AllVSAControlType m_vsaType4 = AllVSAControlType.EVMvsSymbol;
        /// <summary>
        /// allVsa4布板类型
        /// </summary>
        public AllVSAControlType VSAControl4
        {
            get { return m_vsaType4; }
            set { m_vsaType4 = value; }
        }

        private AllVSAControlType m_vsaType5 = AllVSAControlType.CCDF;
        /// <summary>
        /// allVsa5布板类型
        /// </summary>
        public AllVSAControlType VSAControl5
        {
            get { return m_vsaType5; }
            set { m_vsaType5 = value; }
        }

        /// <summary>
        /// Has no initializer, so slot 6 starts at the enum's default (zero) value.
        /// </summary>
        private AllVSAControlType m_vsaType6;
        /// <summary>
        /// allVsa6布板类型
        /// </summary>
        public AllVSAControlType VSAControl6
        {
            get { return m_vsaType6; }
            set { m_vsaType6 = value; }
        }

        /// <summary>
        /// True on a new instance and after any CopyFrom that changed a value. Because of XmlIgnore
        /// it is never read from saved settings.
        /// </summary>
        private Boolean m_needReLayout = true;
        /// <summary>
        /// 标记布板是否发生改变
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Boolean NeedReLayout
        {
            get { return m_needReLayout; }
            set { m_needReLayout = value; }
        }

        /// <summary>
        /// 从指定布板信息对象复制布板信息
        /// </summary>
        /// <param name="desSetting">源布板信息对象</param>
        /// <returns>处理成功返回true</returns>
        public Boolean CopyFrom(MainBoradSetting desSetting)
        {
            // The comparison runs before the copy, because once the values are assigned they are
            // always equal. If only VSAControl3 differs, NeedReLayout becomes true. If all seven
            // match, it becomes false even if it was true before.
            this.NeedReLayout = this.VSALayoutType != desSetting.VSALayoutType
                || this.VSAControl1 != desSetting.VSAControl1
                || this.VSAControl2 != desSetting.VSAControl2
                || this.VSAControl3 != desSetting.VSAControl3
                || this.VSAControl4 != desSetting.VSAControl4
                || this.VSAControl5 != desSetting.VSAControl5
                || this.VSAControl6 != desSetting.VSAControl6;
            this.VSALayoutType = desSetting.VSALayoutType;
            this.VSAControl1 = desSetting.VSAControl1;
            this.VSAControl2 = desSetting.VSAControl2;
            this.VSAControl3 = desSetting.VSAControl3;
            this.VSAControl4 = desSetting.VSAControl4;
            this.VSAControl5 = desSetting.VSAControl5;
            this.VSAControl6 = desSetting.VSAControl6;
            // Always returns true. A null desSetting throws at the comparison above and never
            // reaches this line.
            return true;
        }
    }
}
