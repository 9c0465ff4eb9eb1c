/*
 * Starts the WPF application with MainWindow as its first window. On exit it writes the scan
 * parameters held by MainWindow to an XML file in the working directory, then ends the process.
 * Main builds the App itself and runs it on an STA thread.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.IO;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Built from the working directory when App is first used, so the settings file sits next
        /// to wherever the program was started.
        /// </summary>
        public static readonly string ScanningParameterPath = Environment.CurrentDirectory + @"\ScaningParameter.xml";

        public App()
        {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            this.Startup += App_Startup;

            this.Exit += App_Exit;
        }

        void App_Exit(object sender, ExitEventArgs e)
        {
            // The save has to come first, because DisposeMemery kills the process and nothing
            // after it runs.
            SaveSetting();

            DisposeMemery();
        }

        void App_Startup(object sender, StartupEventArgs e)
        {
        }

        private void DisposeMemery()
        {
            GC.Collect();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void SaveSetting()
        {
            FileStream fileStream = null;
            try
            {
                XmlSerializer xmlSerial = new XmlSerializer(typeof(ScanParameters));

                // FileMode.Create replaces any earlier file, so only the latest parameters are
                // kept.
                fileStream = new FileStream(ScanningParameterPath, FileMode.Create, FileAccess.Write);
                xmlSerial.Serialize(fileStream, WT160Manager.MainWindow.ScanParemeter);

                fileStream.Close();

            }
            catch
            {
                // Any failure is swallowed here, so exit goes on and no error is shown.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
    }

    public static class Program
    {
        /// <summary>
        /// WPF needs its UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
