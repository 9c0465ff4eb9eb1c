using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using WLAN.Meter.Controls;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Meter
{
    /// <summary>
    /// The Meter program. There is no App.xaml: the constructor sets what it would have set.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shows Save Signal, Logging, Run Mode and Network when the environment variable
        /// WLAN_METER_SAVE_SIGNAL is "1". A restart starts the new instance with this process's
        /// environment, so the choice holds across it.
        /// </summary>
        public static readonly bool CanSaveSignal = Environment.GetEnvironmentVariable("WLAN_METER_SAVE_SIGNAL") == "1";

        /// <summary>
        /// The executable of this process, which a restart starts again.
        /// </summary>
        public static readonly string ExeName = Environment.ProcessPath;

        private static CultureInfo m_currentCulture = CultureInfo.CurrentUICulture;

        /// <summary>
        /// The language the program runs in: the one SoftStyle saved, once Startup has read it, or
        /// else the thread's own.
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get { return m_currentCulture; }
        }

        public App()
        {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            this.Startup += App_Startup;

            this.Exit += App_Exit;
        }

        /// <summary>
        /// Startup runs before the StartupUri window is created, so MainWindow is built in the
        /// saved language.
        /// </summary>
        void App_Startup(object sender, StartupEventArgs e)
        {
            SetCulture();
        }

        /// <summary>
        /// Saves the settings and releases the testers.
        /// </summary>
        void App_Exit(object sender, ExitEventArgs e)
        {
            StaticVariables.DisposeMemery();
        }

        /// <summary>
        /// A saved language that CultureManager does not list is ignored, as SoftStyle ignores it.
        /// </summary>
        private static void SetCulture()
        {
            if (File.Exists(SoftWareSetting.CulturePath))
            {
                string language = File.ReadAllText(SoftWareSetting.CulturePath);
                if ((language != string.Empty) && CultureManager.SupportedCultureList.Contains(language))
                {
                    m_currentCulture = new CultureInfo(language);
                    Thread.CurrentThread.CurrentCulture = m_currentCulture;
                    Thread.CurrentThread.CurrentUICulture = m_currentCulture;
                    Resource1.Culture = m_currentCulture;
                }
            }
        }
    }

    public static class Program
    {
        /// <summary>
        /// Shown while the program starts. MainWindow hands itself to it, and it closes once that
        /// window is up.
        /// </summary>
        public static SplashWindow splash = null;

        /// <summary>
        /// WPF requires the UI thread to be STA. The splash is made before the App, so it is not one
        /// of the App's windows: MainWindow becomes the main window, and closing the splash never
        /// ends the program.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            splash = new SplashWindow();
            splash.Show();

            App app = new App();
            app.Run();
        }
    }
}
