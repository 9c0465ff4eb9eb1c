/*
 * Hosts one VSA display whose ControlTemplate is chosen by DisplayType, and tells a container when
 * the shown control changes. InitByContainer registers the single listener and applies the first
 * template, and each later DisplayType change repeats the same swap. Every swap first sends
 * (false, null), and OnApplyTemplate then sends (true, the control named "vsaCtrl"), so the
 * listener can drop the old control before it gets the new one. VsaTemplateChangedEventArgs
 * carries that flag and control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    public class VSATemplateBoard : Control //A decorator mode, you can input any type of diagram for this control.
    {
        public static readonly DependencyProperty DisplayTypeProperty =
            DependencyProperty.Register("DisplayType", typeof(AllVSAControlType), typeof(VSATemplateBoard),
            new UIPropertyMetadata(AllVSAControlType.Spectral, OnDisplayTypeChanged));
        /// <summary>
        /// Holds a single listener, which each InitByContainer call replaces rather than adds to.
        /// </summary>
        private TemplteChagedEventHandler m_templateChanged;
        private VsaControlContainer m_parentElement;
        public AllVSAControlType DisplayType
        {
            get { return (AllVSAControlType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        private static void OnDisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VSATemplateBoard obj = d as VSATemplateBoard;
            AllVSAControlType newValue = (AllVSAControlType)e.NewValue;
            AllVSAControlType oldValue = (AllVSAControlType)e.OldValue;
            // Guards the swap so the listener is told only of a real change of type.
            if (newValue != oldValue)
            {
                obj.SwitchDiagramType(oldValue, newValue);
            }
        }

        /// <summary>
        /// The listener is first told the old display control is gone (false, null). Then the
        /// template is swapped. OnApplyTemplate reports the new control later. The key is the enum
        /// name plus "Template", so the default Spectral looks up "SpectralTemplate".
        /// </summary>
        private void SwitchDiagramType(AllVSAControlType oldType, AllVSAControlType newType)
        {
            if (m_templateChanged != null)
            {
                m_templateChanged(this, new VsaTemplateChangedEventArgs(false, null));
            }
            Template = WLANTesterTheme.GetControlTemplate(newType.ToString() + "Template");
        }

        public void InitByContainer(VsaControlContainer parent, TemplteChagedEventHandler eventHandler)
        {
            m_parentElement = parent;
            m_templateChanged = eventHandler;
            if (m_templateChanged != null)
            {
                m_templateChanged(this, new VsaTemplateChangedEventArgs(false, null));
            }
            // Uses the current DisplayType, so with the default Spectral the key is
            // "SpectralTemplate".
            Template = WLANTesterTheme.GetControlTemplate(DisplayType.ToString() + "Template");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Without a listener no lookup is done.
            if (m_templateChanged != null)
            {
                // FindName searches the template's own names. The as cast gives null when no
                // element named vsaCtrl exists or when it is not a VsaDisplayingControl, so the
                // listener can receive (true, null).
                VsaDisplayingControl newCtrl = Template.FindName("vsaCtrl", this) as VsaDisplayingControl;
                m_templateChanged(this, new VsaTemplateChangedEventArgs(true, newCtrl));
            }
        }

        public delegate void TemplteChagedEventHandler(VSATemplateBoard sender, VsaTemplateChangedEventArgs e);
    }

    public class VsaTemplateChangedEventArgs : System.EventArgs
    {
        bool m_templateApplied;
        VsaDisplayingControl m_newResult;
        /// <summary>
        /// templateCompleted is exposed as TemplateApplied: false before a swap, and true once the
        /// new template is applied.
        /// </summary>
        public VsaTemplateChangedEventArgs(bool templateCompleted, VsaDisplayingControl newCtrl):base()
        {
            m_templateApplied = templateCompleted;
            m_newResult = newCtrl;
        }

        public bool TemplateApplied
        {
            get { return m_templateApplied; }
        }

        public VsaDisplayingControl NewVsaControl
        {
            get { return m_newResult; }
        }
    }
}
