/*
 * Hosts the VSA display area and picks its control template from the layout type. For the three-
 * to five-control layouts it also uses the standard in the run settings. The owner calls
 * InitByDiagramMainBoard first to register the callback and choose the first template; later
 * layout changes go through LayoutType. Each switch raises the callback with TemplateApplied false
 * before the template is set. Once WPF applies the template, OnApplyTemplate raises the callback
 * again with true and the containers named vsaCtrl1 to vsaCtrl6 found in vsaGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
namespace WLAN.Meter.Controls {
    /// <summary>
    /// VSA显示区域模板载体控件
    /// </summary>
    public class VSADiagramTemplateBoard : System.Windows.Controls.Control {
        /// <summary>
        /// 模板切换委托类型
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        public delegate void VSALayoutTemplteChagedEventHandler(VSADiagramTemplateBoard sender, VsaLayoutTemplateChangedEventArgs e);
        /// <summary>
        /// Highest container number searched for in a template; names run from vsaCtrl1 to
        /// vsaCtrl6.
        /// </summary>
        private int m_maxVsaCtrlCount = 6;
        /// <summary>
        /// Single callback set by InitByDiagramMainBoard. While it is null, no notifications are
        /// raised, including the one from OnApplyTemplate.
        /// </summary>
        private VSALayoutTemplteChagedEventHandler m_templateChanged;
        private WLAN.Meter.Controls.DiagramMainBoard m_parentElement;
        /// <summary>
        /// Starts as FiveControls but is replaced by the default passed to InitByDiagramMainBoard,
        /// which sets the field directly without the equality check in LayoutType.
        /// </summary>
        private MainBoardControlLayout m_layout = MainBoardControlLayout.FiveControls;
        /// <summary>
        /// Gets or sets 显示板面的布局类型
        /// </summary>
        public MainBoardControlLayout LayoutType {
            get { return this.m_layout; }
            set {
                // Setting the current value does nothing. The standard is read only inside
                // SwitchDiagramType, so a change of standard alone does not select a new template
                // through this property.
                if (value != this.m_layout) {
                    this.SwitchDiagramType(this.m_layout, value);
                    this.m_layout = value;
                }
            }
        }
        /// <summary>
        /// 切换图形显示类型
        /// </summary>
        /// <param name="oldType">原来的大版面类型</param>
        /// <param name="newType">新的大版面类型</param>
        private void SwitchDiagramType(MainBoardControlLayout oldType, MainBoardControlLayout newType) {
            // Notifies with TemplateApplied false and an empty container list before the Template
            // assignment below.
            if (this.m_templateChanged != null) {
                this.m_templateChanged(this, new VsaLayoutTemplateChangedEventArgs(false, null));
            }
            // ThreeControls to FiveControls have one template per standard, read from the run
            // settings at this moment. Example: DSSS with FourControls gives the key
            // "DsssFourControlsTemplate". Any standard other than DSSS or BT uses the Ofdm variant.
            // Other layouts use only the layout name plus "Template".
            switch (newType) {
            case MainBoardControlLayout.ThreeControls:
            case MainBoardControlLayout.FourControls:
            case MainBoardControlLayout.FiveControls:
                switch ((WLAN.Meter.Common.Standard)SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex) {
                case Standard.IEEE802_11_b_g_DSSS:
                    Template = WLANTesterTheme.GetControlTemplate("Dsss" + newType.ToString() + "Template");
                    break;
                case Standard.Bluetooth:
                    Template = WLANTesterTheme.GetControlTemplate("BT" + newType.ToString() + "Template");
                    break;
                default:
                    Template = WLANTesterTheme.GetControlTemplate("Ofdm" + newType.ToString() + "Template");
                    break;
                }
                break;
            default:
                Template = WLANTesterTheme.GetControlTemplate(newType.ToString() + "Template");
                break;
            }
        }
        /// <summary>
        /// 显示版面初始化
        /// </summary>
        /// <param name="parent">父亲控件</param>
        /// <param name="eventHandler">模板改变事件</param>
        /// <param name="defaultType">默认类型</param>
        public void InitByDiagramMainBoard(DiagramMainBoard parent, VSALayoutTemplteChagedEventHandler eventHandler, MainBoardControlLayout defaultType) {
            this.m_parentElement = parent;
            this.m_templateChanged = eventHandler;
            this.m_layout = defaultType;
            // Uses the same notification and key rules as SwitchDiagramType but applies them
            // unconditionally, so the template is set even when defaultType equals the current
            // layout.
            if (this.m_templateChanged != null) {
                this.m_templateChanged(this, new VsaLayoutTemplateChangedEventArgs(false, null));
            }
            switch (this.m_layout) {
            case MainBoardControlLayout.ThreeControls:
            case MainBoardControlLayout.FourControls:
            case MainBoardControlLayout.FiveControls:
                switch ((WLAN.Meter.Common.Standard)SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.StandIndex) {
                case Standard.IEEE802_11_b_g_DSSS:
                    Template = WLANTesterTheme.GetControlTemplate("Dsss" + this.m_layout.ToString() + "Template");
                    break;
                case Standard.Bluetooth:
                    Template = WLANTesterTheme.GetControlTemplate("BT" + this.m_layout.ToString() + "Template");
                    break;
                default:
                    Template = WLANTesterTheme.GetControlTemplate("Ofdm" + this.m_layout.ToString() + "Template");
                    break;
                }
                break;
            default:
                Template = Controls.WLANTesterTheme.GetControlTemplate(this.m_layout.ToString() + "Template");
                break;
            }
        }
        /// <summary>
        /// 模板应用完成后的调用
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // With no handler registered, no containers are searched for.
            if (m_templateChanged != null) {
                List<VsaControlContainer> _ctrlList = null;
                VsaControlContainer _tmpCtrl = null;
                // If the template has no element named vsaGrid, the list stays null and the event
                // args turn that into an empty list.
                Grid _vsaGrid = this.Template.FindName("vsaGrid", this) as Grid;
                if (_vsaGrid != null) {
                    _ctrlList = new List<VsaControlContainer>();
                    // i runs from 1 to 6 inclusive and missing names are skipped. A template
                    // defining only vsaCtrl1 to vsaCtrl4 yields those four containers, in that
                    // order.
                    for (int i = 1, len = this.m_maxVsaCtrlCount + 1; i < len; i++) {
                        _tmpCtrl = _vsaGrid.FindName("vsaCtrl" + i.ToString()) as VsaControlContainer;
                        if (_tmpCtrl != null) {
                            _ctrlList.Add(_tmpCtrl);
                        }
                    }
                }
                m_templateChanged(this, new VsaLayoutTemplateChangedEventArgs(true, _ctrlList));
            }
        }
    }
    /// <summary>
    /// Class VsaLayoutTemplateChangedEventArgs.
    /// </summary>
    public class VsaLayoutTemplateChangedEventArgs : EventArgs {
        private bool m_templateApplied;
        private List<VsaControlContainer> m_vsaControls = new List<VsaControlContainer>();
        /// <summary>
        /// 初始化 <see cref="VsaLayoutTemplateChangedEventArgs"/> 类的新实例。
        /// </summary>
        /// <param name="templateCompleted">if set to <c>true</c> [template completed].</param>
        /// <param name="vsaControls">The vsa controls.</param>
        public VsaLayoutTemplateChangedEventArgs(bool templateCompleted, List<VsaControlContainer> vsaControls) {
            this.m_templateApplied = templateCompleted;
            // Copies the controls into this instance's own list, so later changes to the caller's
            // list do not affect these args; null gives an empty list.
            if (vsaControls != null) {
                this.m_vsaControls.AddRange(vsaControls);
            }
        }
        /// <summary>
        /// 获取是否模板是否应用完成
        /// False为模板尚未应用，True为模板已应用完成
        /// </summary>
        public bool TemplateApplied {
            get {
                return m_templateApplied;
            }
        }
        /// <summary>
        /// VSA控制容器列表
        /// </summary>
        public List<VsaControlContainer> NewVsaControls {
            get { return m_vsaControls; }
        }
    }
}
