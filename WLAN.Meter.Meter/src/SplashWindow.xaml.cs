using System;
using System.Windows;

namespace WLAN.Meter.Meter
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        private Window m_parentMainWindow;

        public SplashWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The main window the splash waits for. The splash closes once that window has drawn its
        /// content.
        /// </summary>
        public Window ParentMainWindow
        {
            get { return m_parentMainWindow; }
            set
            {
                m_parentMainWindow = value;
                m_parentMainWindow.ContentRendered += ParentMainWindow_ContentRendered;
            }
        }

        void ParentMainWindow_ContentRendered(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
