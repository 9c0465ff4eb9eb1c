/*
 * Acts as the meter's main WPF window. On load it gives the main board to the quick-connection,
 * mode and status-bar controls, registers all four with a new DeviceControlManager, and creates
 * the MenuItemManager; both live in public static fields so handlers reach them through
 * MainWindow. Most menu handlers just pass a string key to MenuManager.ShowItem, while the file
 * handlers open a dialog and hand the chosen path to the main board. Status events from the board
 * are marshalled to the status bar, software-setting changes restyle the window, and on closing
 * the menu manager, board layout and about box are released.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Diagnostics;
using WLAN.Meter.Controls;
using WLAN.Meter.Common;

namespace WLAN.Meter.Meter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Assigned only in MainWindow_Loaded, so it stays null until the window has loaded; the
        /// menu handlers and the Closing handler use it without a null check.
        /// </summary>
        public static MenuItemManager MenuManager = null;
        public static DeviceControlManager DeviceCtrlManager = null;

        /// <summary>
        /// Shared by all five file dialogs. Until one of them is confirmed, each dialog opens in
        /// the process's current directory; after that, no InitialDirectory is set and the dialog
        /// picks its own starting folder.
        /// </summary>
        private static bool FileOperationFirstTime = true;

        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);

            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);

            // Gives the splash object held by Program a reference to this window once its XAML
            // components exist.
            Program.splash.ParentMainWindow = this;

            m_about = new AboutMeter();

            // hide export function
            menuRecallSignal.Visibility = Visibility.Collapsed;
            menuTools.Visibility = Visibility.Collapsed;
            // When App.CanSaveSignal is false, four more menu items are collapsed; the
            // recall-signal and tools menus above are collapsed in every case.
            if (!App.CanSaveSignal)
            {
                menuSaveSignal.Visibility = Visibility.Collapsed;
                menuLoggingSetting.Visibility = Visibility.Collapsed;
                menuRunModeSetting.Visibility = Visibility.Collapsed;
                menuNetCfg.Visibility = Visibility.Collapsed;
            }

        }

        void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Releases the menu manager, has the main board persist its VSA layout, then disposes
            // the about box created in the constructor.
            MenuManager.Dispose();
            mainBoard.SaveVsaLayout();
            m_about.Dispose();

            RemoveSoftStyleEvent();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The three child controls get the same main board instance before they are registered
            // with DeviceCtrlManager below.
            quickConnection.MainBoard = mainBoard;
            this.modeControler.MainBoard = mainBoard;
            this.statusBar.MainBoard = this.mainBoard;

            // register menu manager
            MenuManager = new MenuItemManager(App.CurrentCulture);

            // register uicontrol manager
            DeviceCtrlManager = new DeviceControlManager();
            // The order is mode control, main board, status bar, then quick connection;
            // SetDefaultDevice is called only after all four are added.
            DeviceCtrlManager.AddDeviceControl(this.modeControler);
            this.modeControler.SetVersion(AboutMeter.AssemblyVersion);
            DeviceCtrlManager.AddDeviceControl(this.mainBoard);
            DeviceCtrlManager.AddDeviceControl(this.statusBar);
            DeviceCtrlManager.AddDeviceControl(this.quickConnection);

            DeviceCtrlManager.SetDefaultDevice();

            // Theme values are applied once here; later changes arrive through
            // SoftWareSetting_SoftwareSettingChangedEvent.
            this.FontFamily = WLANTesterTheme.GetMainFontFamily();
            this.Background = WLANTesterTheme.GetMainControlBackgroudBrush();

            InitSoftStyleEvent();

            mainBoard.RaiseNewInformation += new StatusEventHandler(mainBoard_RaiseNewInformation);
        }

        void mainBoard_RaiseNewInformation(object sender, StatusEventArgs e)
        {
            // Dispatcher.Invoke runs the status-bar update on this window's dispatcher thread and
            // blocks the raising thread until it finishes, so the handler works whichever thread
            // the board raises the event on.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.statusBar.ShowVsaStataus(e);
            }), new object[0]);
        }

        #region Soft style Event

        private void InitSoftStyleEvent()
        {
            // Both events are static on SoftWareSetting, so the subscriptions keep this window
            // reachable until they are removed.
            SoftWareSetting.SoftwareSettingChangedEvent += new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);
            SoftWareSetting.SoftWareRunSetting.RestartEvent += new SoftWareSetting.RestartEnventHandler(SoftWareRunSetting_RestartEvent);
        }

        void SoftWareRunSetting_RestartEvent(SoftWareSetting sender)
        {
            // Starts a new process from App.ExeName before closing this window; Close still raises
            // Closing, so the layout save and disposals run.
            Process.Start(App.ExeName);
            this.Close();
        }

        private void RemoveSoftStyleEvent()
        {
            SoftWareSetting.SoftwareSettingChangedEvent -= new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);
        }

        /// <summary>
        /// Chooses by the property-name string: "MainBrush" updates both the window and main board
        /// backgrounds, and any name other than the three handled is ignored.
        /// </summary>
        void SoftWareSetting_SoftwareSettingChangedEvent(SoftWareSetting.SWRunSettings sender, string propertyName)
        {
            if (propertyName == "MainBrush")
            {
                this.Background = sender.MainBrush;
                this.mainBoard.BackGroudBrush = sender.MainBrush;
            }
            else if (propertyName == "MainFontFamily")
            {
                this.FontFamily = sender.MainFontFamily;
            }
            else if (propertyName == "MainBoradTiltleVisible")
            {
                this.mainBoard.DisplayTitle(sender.MainBoradTiltleVisible);
            }
        }

        #endregion

        #region File Event

        /// <summary>
        /// Cancelling leaves FileOperationFirstTime unchanged, so the next dialog still starts in
        /// the current directory; only a confirmed choice clears it.
        /// </summary>
        private void RecallSetting(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = LocalResource.Resource1.RecallSetupText;
            openFileDialog.DefaultExt = LocalResource.Resource1.OnlyXmlFileExtText;
            openFileDialog.Filter = LocalResource.Resource1.OnylXmlFileFilterText;
            if (FileOperationFirstTime)
            {
                openFileDialog.InitialDirectory = Environment.CurrentDirectory;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                this.mainBoard.RecallSetting(openFileDialog.FileName, false);
                FileOperationFirstTime = false;
            }
        }

        /// <summary>
        /// OverwritePrompt makes the dialog ask before replacing an existing file; the chosen path,
        /// with the XML default extension added when none is typed, goes to mainBoard.SaveSetting.
        /// </summary>
        private void SaveSetting(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.CheckPathExists = true;
            sfd.ValidateNames = true;
            sfd.Title = LocalResource.Resource1.SaveSetupText;
            sfd.CheckPathExists = true;
            sfd.OverwritePrompt = true;
            sfd.DefaultExt = LocalResource.Resource1.OnlyXmlFileExtText;
            sfd.Filter = LocalResource.Resource1.OnylXmlFileFilterText;
            if (FileOperationFirstTime)
            {
                sfd.InitialDirectory = Environment.CurrentDirectory;
            }

            if (sfd.ShowDialog() == true)
            {
                this.mainBoard.SaveSetting(sfd.FileName);
                FileOperationFirstTime = false;
            }
        }

        private void Exit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Tools Event

        private void DeviceInfo(object sender, RoutedEventArgs e)
        {
            // Each menu key is passed to ShowItem exactly as written; the keys mix casing, for
            // example "DeviceInfo" here and "AVERAGINGSETTING" below.
            MainWindow.MenuManager.ShowItem("DeviceInfo");
        }

        private void menuPerTesing_Click(object sender, RoutedEventArgs e)
        {
            PerTesingTool winPer = new PerTesingTool();
            // ShowDialog is modal, so the main window is blocked until the tool window closes.
            winPer.ShowDialog();
        }

        #endregion

        #region Setup Event

        private void RunModeConfig(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("RunModeConfig");
        }

        private void LoggingSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("LoggingSetting");
        }

        private void AlgorithmSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("AlgorithmSetting");
        }

        private void AveragingSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("AVERAGINGSETTING");
        }

        private void RFPortMode(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("RFPORTMODE");
        }

        private void NetInfoConfig(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("NETCONFIG");
        }

        private void ClockReferenceSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("CLOCKREFERENCE");
        }

        private void AutomaticSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("AUTOMATICSETTING");
        }

        private void DataRateSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("VSGDATARATESETTING");
        }

        #endregion

        #region Export Signal Event

        /// <summary>
        /// Uses the BWV default extension and the signal file filter, and passes the chosen file to
        /// SetAnalyFile for analysis.
        /// </summary>
        private void AnalyVSASignal(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = LocalResource.Resource1.ReadSignalFileText;
            openFileDialog.DefaultExt = LocalResource.Resource1.OnlyBWVFileExtText;
            openFileDialog.Filter = LocalResource.Resource1.SignalFileFilterText;
            if (FileOperationFirstTime)
            {
                openFileDialog.InitialDirectory = Environment.CurrentDirectory;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                this.mainBoard.SetAnalyFile(openFileDialog.FileName);
                FileOperationFirstTime = false;
            }
        }

        /// <summary>
        /// Unlike the signal readers, this writes a CSV file, using the CSV extension and filter.
        /// </summary>
        private void SaveVSASignal(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.CheckPathExists = true;
            sfd.ValidateNames = true;
            sfd.Title = LocalResource.Resource1.SaveSignalText;
            sfd.CheckPathExists = true;
            sfd.OverwritePrompt = true;
            sfd.DefaultExt = LocalResource.Resource1.OnlyCSVFileExtText;
            sfd.Filter = LocalResource.Resource1.OnlyCSVFileFilterText;
            if (FileOperationFirstTime)
            {
                sfd.InitialDirectory = Environment.CurrentDirectory;
            }

            if (sfd.ShowDialog() == true)
            {
                this.mainBoard.SaveSignal(sfd.FileName);
                FileOperationFirstTime = false;
            }
        }

        /// <summary>
        /// Shares the filter and default extension with AnalyVSASignal but sends the file to
        /// RecallVsgFile instead.
        /// </summary>
        private void RecallVsgSignal(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            openFileDialog.Title = LocalResource.Resource1.ReadVsgSignalFileText;
            openFileDialog.DefaultExt = LocalResource.Resource1.OnlyBWVFileExtText;
            openFileDialog.Filter = LocalResource.Resource1.SignalFileFilterText;
            if (FileOperationFirstTime)
            {
                openFileDialog.InitialDirectory = Environment.CurrentDirectory;
            }

            if (openFileDialog.ShowDialog() == true)
            {
                this.mainBoard.RecallVsgFile(openFileDialog.FileName);
                FileOperationFirstTime = false;
            }
        }

        #endregion

        #region Adjust UI Event

        // show the software style window
        private void StyleSetting(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("SOFTWARESTYLE");
        }

        /// <summary>
        /// On Yes, the result of ResetSettings decides the path: true calls Restart, false shows a
        /// fixed English error message instead of a localized one.
        /// </summary>
        private void FactorySetting(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalResource.Resource1.RestSettingsTipText,
                  LocalResource.Resource1.MessageBoxTipText,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (SoftWareSetting.SoftWareRunSetting.ResetSettings())
                {
                    SoftWareSetting.SoftWareRunSetting.Restart();
                }
                else
                {
                    MessageBox.Show("Failed, IO.File Exception!",
                       LocalResource.Resource1.MessageBoxTipText,
                       MessageBoxButton.OK,
                       MessageBoxImage.Asterisk);
                }
            }
        }

        #endregion

        #region HELP UI Event

        private void ShowHowtoOperator(object sender, RoutedEventArgs e)
        {
            MainWindow.MenuManager.ShowItem("HOWTO");
        }

        /// <summary>
        /// Created once in the constructor, reused for every About click, and disposed in
        /// MainWindow_Closing.
        /// </summary>
        private AboutMeter m_about;
        private void AboutUs(object sender, RoutedEventArgs e)
        {
            m_about.ShowMenuItem();
        }
        #endregion

        #region Mouser Event

        /// <summary>
        /// Lets the user drag the window by pressing the left button on any area whose child did
        /// not mark the event handled; DragMove requires the button to be down, which holds inside
        /// this handler.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled)
            {
                this.DragMove();
            }
        }

        #endregion

    }
}
