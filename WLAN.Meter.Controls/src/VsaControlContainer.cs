/*
 * Hosts one switchable VSA display and shows a header with the localized name of the current
 * display type. Double-clicking the header opens a type selector. Setting VsaType updates the
 * header and the child template board, whose ChildTemplateChanged callback disposes the old
 * display control, adopts the new one and starts it when a switch asked for that. A type set
 * before Loaded is stored and applied when the control loads. The board-interface methods pass
 * each call on to the current display control when one exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;
using static WLAN.Meter.Controls.SoftWareSetting;

namespace WLAN.Meter.Controls
{
    // <summary>
    /// Containner for vsa controls
    /// </summary>
    public partial class VsaControlContainer : VSABaseControl
    {
        /// <summary>
        /// Defaults to SpectrumMask, which matches the header text set in the constructor.
        /// </summary>
        AllVSAControlType m_displayType = AllVSAControlType.SpectrumMask;

        /// <summary>
        /// True from the moment the child reports a template change until the new template is
        /// applied; StartDisplay and FitToViewOnce do nothing while it is set.
        /// </summary>
        bool m_isSwitchingType;
        VsaDisplayingControl m_vsaCtrol = null;
        bool m_needSwitchType = false;
        /// <summary>
        /// The last object passed to ShowTips, kept so it can be shown again on a newly created
        /// display control.
        /// </summary>
        object m_displayObject;
        /// <summary>
        /// Set by every VsaType assignment and cleared once the new child control has been started.
        /// </summary>
        bool m_needStartWhenChildChanged = false;

        static VsaControlContainer m_currentContainer;
        internal static VsaControlContainer CurrentContainer
        {
            get { return m_currentContainer; }
            set { m_currentContainer = value; }
        }

        /// <summary>
        /// vsa display type
        /// </summary>
        public AllVSAControlType VsaType
        {
            get { return m_displayType; }
            set
            {
                // Before load, childCtrl has not yet been set up through InitByContainer, so the
                // type is only recorded; the Loaded handler assigns it again to apply it.
                if (!m_loaded) 
                {
                    m_needSwitchType = true;
                }
                else
                {
                    header.Content = Selectors.GetResourceStringByName( (value).ToString() + Resource1.EnumResourceEndsText);
                    childCtrl.DisplayType = value; 
                }

                m_displayType = value;
                m_needStartWhenChildChanged = true;
            }
        }

        /// <summary>
        /// VsaControlContainer
        /// </summary>
        public VsaControlContainer()
        {
            InitializeComponent();
            m_header = header;
            header.Content = Selectors.GetResourceStringByName( (AllVSAControlType.SpectrumMask).ToString() + Resource1.EnumResourceEndsText);
            this.Loaded +=new RoutedEventHandler(VsaControlContainer_Loaded);
        }

        void VsaControlContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup runs once, guarded by m_loaded, because Loaded can be raised more than once.
            if (!m_loaded)
            {
                // Registers ChildTemplateChanged as the callback for template switches.
                childCtrl.InitByContainer(this,  ChildTemplateChanged);

                if (m_header != null)
                {
                    m_header.Cursor = Cursors.Hand;
                    m_header.MouseDoubleClick += new MouseButtonEventHandler(m_header_MouseDoubleClick);
                }

                m_loaded = true;
            }

            if (m_needSwitchType)
            {
                this.VsaType = m_displayType;
            }
        }

        void m_header_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ShowSubDisplayType();
                e.Handled = true;
            }
        }

        void ChildTemplateChanged(VSATemplateBoard sender, VsaTemplateChangedEventArgs e)
        {
            // Ignores notifications from any board other than this container's own child.
            if (sender == childCtrl)
            {
                if (e.TemplateApplied)
                {
                    // Disposes the previous display control before the new one takes its place.
                    if (m_vsaCtrol != null)
                    {
                        m_vsaCtrol.Dispose();
                    }

                    m_vsaCtrol = e.NewVsaControl;

                    if (m_vsaCtrol != null)
                    {
                        // Gives the new control this container and the current board, which may be
                        // null.
                        m_vsaCtrol.SetParentInfo(this, m_mainBorad);
                        if (m_needStartWhenChildChanged)
                        {
                            m_vsaCtrol.StartWhenLoaded();
                            m_vsaCtrol.ShowTips(m_displayObject);
                            m_needStartWhenChildChanged = false;
                        }
                    }
                    m_isSwitchingType = false;
                }
                else
                {
                    // A notification without an applied template marks the start of a switch.
                    m_isSwitchingType = true;
                }
            }
        }

        private void ShowSubDisplayType()
        {
            SubTypeSelector subSelector = new SubTypeSelector();
            // Which types are offered depends on the standard from the run settings, with
            // StandIndex cast to Standard.
            List<ComboBoxItemFromEnum> itemsSource = WLANTesterTheme.GetItemsFromVsaType(  (Standard)SoftWareRunSetting.RunSetting.VsaParameters.StandIndex);
            subSelector.subTypeView.ItemsSource = itemsSource;

            // ShowDialog returns a nullable bool; the selection is used only when it is true.
            if (subSelector.ShowDialog() == true)
            {
                ComboBoxItemFromEnum selectItem = subSelector.ItemSelected as ComboBoxItemFromEnum;
                if (selectItem != null)//ensure
                {
                    // Goes through the VsaType setter so that the header and the child are updated
                    // and a start is requested.
                    this.VsaType = (AllVSAControlType)selectItem.Value;
                }
            }
        }

        internal void GotCurentVsaType()
        {
            m_currentContainer = this;
        }

        #region board control interface
        public override void OnAttachedToBoard(DiagramMainBoard board)
        {
            // Stored even when null.
            m_mainBorad = board;

            if (board != null)//maybe add to another borad
            {
                // Registers as the VSA item of the new board, then attaches any existing display
                // control and restarts it.
                board.SetBoardItem(DisplayMode.VSA, this);

                if (m_vsaCtrol != null)
                {
                    m_vsaCtrol.OnAttachedToBoard(board);
                    m_vsaCtrol.ContainerStart();
                }
            }
        }

        public override void OnDetachingFromBoard(DiagramMainBoard board)
        {  
            m_mainBorad = null;
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.OnDetachingFromBoard(board);
            }
        }

        public override void ShowTips(object obj)
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.ShowTips(obj);
            }

            // Stored even when no control exists yet; ChildTemplateChanged replays it when it
            // starts a new control.
            m_displayObject = obj;
        }

        public override void Pause()
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.Pause();
            }
        }

        public override void Stop()
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.Stop();
            }
        }

        public override void LoadPlot()
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.LoadPlot();
            }
        }

        public override void SavePlot()
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.SavePlot();
            }
        }

        protected override void StartDisplay()
        {
            // Starts the child only when it exists, is not already displaying and no type switch
            // is under way.
            if (m_vsaCtrol != null && !m_vsaCtrol.IsDisplaying() &&  !m_isSwitchingType)
            {
                m_vsaCtrol.ContainerStart();
            }
        }

        protected override void DisplayTitleChanged(bool newValue)
        {
            if (m_vsaCtrol != null)
            {
                m_vsaCtrol.DisplayTitle = newValue;
            }
        }

        public override void FitToViewOnce()
        {
            if (m_vsaCtrol != null && !m_isSwitchingType)
            {
                m_vsaCtrol.FitToViewOnce();
            }
        }
        #endregion
    }
}
