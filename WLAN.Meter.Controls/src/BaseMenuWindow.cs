/*
 * Provides a base window for menu items that hides instead of closing when the user dismisses it,
 * plus a helper that shows informational message boxes. Escape, the template's PART_Close button
 * and a plain Close all pass through OnClosing, which cancels and hides the window until Dispose
 * sets m_disposing. Loaded and Unloaded keep m_isOpen in step, and ShowMenuItem uses it to re-show
 * a hidden window instead of calling Show again, then calls BackupConfiguration. Setting Device
 * calls SwitchTesterEvent with the old and new device before the new one is stored.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// base class for menu window, all windows of menu item should derive
    /// </summary>
    public class BaseMenuWindow:Window,IMenuItemControl,IDeviceControl
    {
        /// <summary>
        /// Set only by Dispose; while it is false, every close request becomes hiding the window.
        /// </summary>
        protected bool m_disposing;
        protected TestDevice m_desDevice;

        static BaseMenuWindow()
        {
            // Points the default style key at this type so WPF looks up the theme style for
            // BaseMenuWindow rather than the plain Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseMenuWindow), new FrameworkPropertyMetadata(typeof(BaseMenuWindow)));
        }

        public BaseMenuWindow()
        {
            this.Loaded += MenuWindow_Loaded;
            this.Unloaded += MenuWindow_Unloaded;
            this.KeyDown += BaseMenuWindow_KeyDown;

            ResizeMode = ResizeMode.NoResize;
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            FontFamily = WLANTesterTheme.GetMainFontFamily();
        }
        #region event handler
        void BaseMenuWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && !m_disposing)
            {
                Close();
            }
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!m_disposing)
            {
                // Cancelling keeps the window object and its state alive so ShowMenuItem can bring
                // it back; only a close started by Dispose goes through.
                e.Cancel = true;
                this.Visibility = Visibility.Hidden;
            }
            base.OnClosing(e);
        }


        void MenuWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded(sender, e);
            this.m_isOpen = false;
        }

        void MenuWindow_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded(sender, e);
            this.m_isOpen = true;
        }

        protected virtual void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        { }
        protected virtual void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        { }
        #endregion

        public System.Globalization.CultureInfo ThreadCultureInfo { get; set; }

        /// <summary>
        /// true if this control is already open
        /// </summary>
        public bool IsOpen
        {
            get { return m_isOpen; }
        }


        public virtual void Dispose()
        {
            // The flag must be set before Close, or OnClosing would only hide the window.
            this.m_disposing = true;
            this.Close();
        }


        public virtual void ShowMenuItem()
        {
            try
            {
                // A hidden window stays loaded, so m_isOpen is still true and the window is made
                // visible and activated; Show is used only before the first Loaded or after
                // Unloaded. Exceptions are logged and not rethrown.
                if (m_isOpen)
                {
                    this.Visibility = Visibility.Visible;
                    this.Activate();
                }
                else
                {
                    this.Show();
                }
                BackupConfiguration();
            }
            catch (Exception e)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, e);
            }
        }

        /// <summary>
        /// this is ovveriden in derived classes to handle the switching of devices
        /// </summary>
        /// <param name="oldOne">the device before swicthing</param>
        /// <param name="newOne">the device to be switch to</param>
        protected virtual void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        { }

        protected virtual void BackupConfiguration()
        { }

        /// <summary>
        /// the tester associated with this control
        /// </summary>
        public TestDevice Device
        {
            get
            {
                return m_desDevice;
            }
            set
            {
                // Null and the current device are ignored. SwitchTesterEvent runs while
                // m_desDevice still holds the old device, which is null on the first assignment.
                if (value != null && m_desDevice != value)
                {
                    SwitchTesterEvent(m_desDevice, value);
                    m_desDevice = value;
                }
            }
        }
        /// <summary>
        /// Sealed so every derived window keeps this behaviour: a left press that no child handled
        /// starts DragMove, so the window can be dragged from any free area.
        /// </summary>
        protected sealed override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled)
            {
                this.DragMove();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button btn = this.Template.FindName("PART_Close", this) as Button;
            // With no Button named PART_Close in the template, nothing is wired and Escape still
            // hides the window.
            if (btn != null)
            {
                btn.Click += close_Click;
            }
        }

        void close_Click(object sender, RoutedEventArgs e)
        {
            if (!m_disposing)
            {
                Close();
            }
        }
        private bool m_isOpen;
    }

    static class ReportHelper
    {
        internal static void ReportOperationResult(int errorCode)
        {
            WLAN.Meter.UnManagment.WT_ERR_ENUM errCode = (WLAN.Meter.UnManagment.WT_ERR_ENUM)errorCode;
            // The enum member name plus EnumResourceEndsText forms the resource key; a code with
            // no named member formats as its number.
            MessageBox.Show(Selectors.GetResourceStringByName(errCode.ToString() + Resource1.EnumResourceEndsText), Resource1.MessageBoxTipText, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        internal static void ReportMessages(string msg)
        {
            MessageBox.Show(msg, Resource1.MessageBoxTipText, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
