/*
 * Hosts an IAcceptElement child inside a dialog window and relays the dialog's Accept, Apply and
 * Cancel buttons to it. On the first Loaded event the child is added to the content grid if it is
 * a UIElement, told it is attached, reset, and its title is copied to the window. Accept closes
 * only when the child's Accept returns true, and Cancel always closes. Apply keeps the window open
 * and leaves the Apply button enabled only when the child's Apply fails. The IsChildChanged
 * dependency property drives the Apply button through its change callback, and Dispose notifies
 * the child before the base cleanup runs.
 */
namespace WLAN.Meter.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// AcceptControl.xaml 的交互逻辑
    /// </summary>
    public partial class AcceptControl : BaseMenuWindow
    {
        /// <summary>
        /// Defaults to false. The change callback does not run for the default value, so the Apply
        /// button is only toggled once the value actually changes.
        /// </summary>
        public static readonly DependencyProperty IsChildChangedProperty;
        public static readonly DependencyProperty DisplayButtonStripProperty;

        /// <summary>
        /// Supplied at construction and may be null. When it is null, Accept, Apply and Cancel
        /// behave as if the child succeeded.
        /// </summary>
        private IAcceptElement m_childElement = null;

        /// <summary>
        /// Set after the first Reset and cleared again on Unloaded, so a Loaded event that follows
        /// an Unloaded runs Reset a second time.
        /// </summary>
        private bool m_loaded = false;

        public bool IsChildChanged
        {
            get
            {
                return (bool)this.GetValue(IsChildChangedProperty);
            }
            set
            {
                this.SetValue(IsChildChangedProperty, value);
            }
        }

        /// <summary>
        /// A new value of true enables the Apply button and false disables it.
        /// </summary>
        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AcceptControl ctrl = d as AcceptControl;
            if ((bool)e.NewValue)
            {
                ctrl.HighlightTheAcceptButton();
            }
            else
            {
                ctrl.NormalAcceptButton();
            }
        }

        public Grid ContentGrid
        {
            get
            {
                return contentGrid;
            }
        }

        public bool DisplayButtonStrip
        {
            get
            {
                return (bool)this.GetValue(DisplayButtonStripProperty);
            }
            set
            {
                this.SetValue(DisplayButtonStripProperty, value);
            }
        }

        public StackPanel ButtonStrip
        {
            get
            {
                return buttonStrp;
            }
        }
        #region Consturctors

        /// <summary>
        /// Registers both properties once per type. DisplayButtonStrip defaults to true and has no
        /// callback, so changing it here only changes the stored value.
        /// </summary>
        static AcceptControl()
        {
            IsChildChangedProperty = DependencyProperty.Register("IsChildChanged", typeof(bool), typeof(AcceptControl),
                new UIPropertyMetadata(false, new PropertyChangedCallback(OnChildChanged)));
            DisplayButtonStripProperty = DependencyProperty.Register("DisplayButtonStrip", typeof(bool), typeof(AcceptControl), new UIPropertyMetadata(true));
        }

        /// <summary>
        /// The child is only kept here. It is not placed in the visual tree until the first Loaded
        /// event calls Reset.
        /// </summary>
        public AcceptControl(IAcceptElement child)
        {
            this.InitializeComponent();
            this.Style = WLANTesterTheme.GetStyle("DialogWindow");
            m_childElement = child;
        }

        #endregion

        #region Private Functions

        private void HighlightTheAcceptButton()
        {
            btn_Apply.IsEnabled = true;
        }

        private void NormalAcceptButton()
        {
            btn_Apply.IsEnabled = false;
        }

        /// <summary>
        /// If the child's Accept returns false, for example because its input is rejected, the
        /// window stays open.
        /// </summary>
        private void Accept()
        {
            bool canClose = true;
            if (m_childElement != null)
            {
                canClose = m_childElement.Accept();
            }
            if (canClose)
            {
                this.Close();
            }
        }

        /// <summary>
        /// The steps run in this order: add the child to the grid, notify it of attachment, then
        /// Reset. The title is read last, so any value the child sets during attachment or Reset is
        /// shown.
        /// </summary>
        private void Reset()
        {
            if (m_childElement != null)
            {
                if (m_childElement is UIElement)
                {
                    contentGrid.Children.Add(m_childElement as UIElement);
                }

                m_childElement.OnAcceptCtrlAttached(this);

                m_childElement.Reset();

                this.Title = m_childElement.ElementTitle;
            }
        }

        /// <summary>
        /// Clearing IsChildChanged disables the Apply button before the window closes. The child's
        /// Cancel runs first.
        /// </summary>
        private void Cancel()
        {
            if (m_childElement != null)
            {
                m_childElement.Cancel();
            }
            IsChildChanged = false;

            this.Close();
        }

        private void Apply()
        {
            bool applyResult = true;

            if (m_childElement != null)
            {
                applyResult = m_childElement.Apply();
            }
            // If Apply succeeds, IsChildChanged becomes false and the Apply button is disabled. If
            // it fails, IsChildChanged becomes true, so the button is enabled and the user can
            // retry.
            IsChildChanged = !applyResult;
        }

        #endregion

        #region Commands

        private void btn_Accept_Click(object sender, RoutedEventArgs e)
        {
            this.Accept();
        }

        private void btn_Cancle_Click(object sender, RoutedEventArgs e)
        {
            this.Cancel();
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            this.Apply();
        }

        #endregion

        #region Loaded & Unloaded

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!m_loaded)
            {
                this.Reset();
                m_loaded = true;
            }
        }

        protected override void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (m_loaded)
            {
                m_loaded = false;
            }
        }

        #endregion

        /// <summary>
        /// The child is told it is detaching while this window is still intact, before the base
        /// cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (m_childElement != null)
            {
                m_childElement.OnAcceptCtrlDetaching(this);
            }

            base.Dispose();
        }

        /// <summary>
        /// Only a child that also implements IDeviceControl receives the newly selected device.
        /// </summary>
        protected override void SwitchTesterEvent(WLAN.Meter.DeviceManager.TestDevice oldOne, WLAN.Meter.DeviceManager.TestDevice newOne)
        {
            if ((m_childElement != null) && (m_childElement is IDeviceControl))
            {
                (m_childElement as IDeviceControl).Device = newOne;
            }
        }

        protected override void BackupConfiguration()
        {
            if (m_childElement != null)
            {
                m_childElement.BackupConfiguration();
            }
        }
    }


}
