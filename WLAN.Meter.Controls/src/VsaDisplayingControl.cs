/*
 * Provides the shared behaviour of trace display controls: bindings and a three-item context menu
 * built on Loaded and torn down on Unloaded, plot import and export, screenshots, and start
 * requests from a container. LoadPlot and SavePlot are sealed and switch the thread to the
 * invariant culture around the overridable LoadDataFromFile and GetCurrentDataString hooks. Once
 * SetParentInfo gives a VsaControlContainer, screenshots are handed to it. m_loaded is only read
 * and cleared here; until a subclass sets it, all commands stay disabled and unloading skips
 * cleanup.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using WLAN.Meter.DynamicDataDisplay;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// base class of VSA Controls
    /// </summary>

    public class VsaDisplayingControl : VSABaseControl
    {
        /// <summary>
        /// Set by StartWhenLoaded and consumed by LoadedExternalProcess, which starts the display
        /// once and clears it.
        /// </summary>
        private bool m_needStartWhenLoaded = false;
        /// <summary>
        /// Container set through SetParentInfo; when non-null it takes over screenshots and is told
        /// about left clicks.
        /// </summary>
        private VsaControlContainer m_parentElement = null;

        /// <summary>
        /// Source of the context menu's items; subclasses add entries before and after calling
        /// base.InitContextMenu to place them around the three shared ones.
        /// </summary>
        protected ObservableCollection<MenuItem> m_menuItems = new ObservableCollection<MenuItem>();
        /// <summary>
        /// Default constructor
        /// </summary>
        public VsaDisplayingControl()
            :base()
        {
            // The handlers are virtual, so each event runs the most derived override, such as the
            // sealed one in ValueTimeDiagram.
            Loaded += OnLoaded;
            Unloaded += OnUnLoaded;
        }

        #region virtual members

        /// <summary>
        /// attach this element to a main board
        /// </summary>
        public override void OnAttachedToBoard(DiagramMainBoard board)
        {
            m_mainBorad = board;
        }

        /// <summary>
        /// dettach this element from a Grid
        /// </summary>
        /// <param name="board">DiagramMainBoard need to be dettached from</param>
        public override void OnDetachingFromBoard(DiagramMainBoard board)
        {
            // Turning KeepDisplay off here means ContainerStart no longer starts a detached
            // control; Dispose also comes through this method.
            m_mainBorad = null;
            m_keepDisplay = false;
        }

        public sealed override void LoadPlot()
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.CheckPathExists = true;
            openDialog.ValidateNames = true;
            openDialog.Title = "Select file";
            openDialog.DefaultExt = ".csv";
            openDialog.Filter = "CSV Documents (.csv)|*.csv|All files (*.*)|*.*";
            openDialog.InitialDirectory = Environment.CurrentDirectory;

            if (openDialog.ShowDialog() == true)
            {
                // ValueTimeDiagram uses this pair to disable Save Trace Data while a file is
                // loading.
                SuspendUpdate();

                // Trace text is read as SavePlot writes it, in the invariant culture, so the
                // decimal point never clashes with the comma that separates the fields.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                LoadDataFromFile(openDialog.FileName);
                Thread.CurrentThread.CurrentCulture = culture;

                ResumeUpdate();
            }
        }

        public sealed override void SavePlot()
        {
            Clipboard.Clear();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Numbers are formatted under the invariant culture, so they use a point as decimal
            // separator, matching what LoadPlot reads; the culture is restored before the
            // clipboard is filled.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string data = GetCurrentDataString();
            Thread.CurrentThread.CurrentCulture = culture;
            Clipboard.SetText(data);
        }

        public sealed override void SaveScreenshot()
        {
            // Inside a container the request goes to it; otherwise the base asks for a file name
            // and saves this control's own area.
            if (m_parentElement != null)
            {
                m_parentElement.SaveScreenshot();
            }
            else
            {
                base.SaveScreenshot();
            }
        }

        public sealed override void CopyScreenshotToClipboard()
        {
            if (m_parentElement != null)
            {
                m_parentElement.CopyScreenshotToClipboard();
            }
            else
            {
                base.CopyScreenshotToClipboard();
            }
        }

        protected virtual string GetCurrentDataString()
        {
            // Default export is empty, so a subclass that does not override it copies an empty
            // string.
            return string.Empty;
        }

        /// <summary>
        /// These hooks do nothing by default; LoadPlot calls SuspendUpdate, LoadDataFromFile and
        /// ResumeUpdate in that order.
        /// </summary>
        protected virtual void LoadDataFromFile(string fileName)
        {
        }

        protected virtual void SuspendUpdate()
        { 
        }

        protected virtual void ResumeUpdate()
        {
        }

        #endregion

        #region Base class Control Event Process

        /// <summary>
        /// Builds bindings before the menu whose items use them. ValueTimeDiagram calls this only
        /// while m_loaded is false.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            //Init Context Menu
            InitCommands();
            InitContextMenu();
        }

        protected virtual void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            //UnInit Context menu
            if (m_loaded)
            {
                // A later Loaded rebuilds the menu and bindings from scratch, which is why both
                // are cleared here.
                m_menuItems.Clear();
                CommandBindings.Clear();
                ContextMenu = null;
                Dispose();
                m_loaded = false;
            }
        }

        /// <summary>
        /// initialize context menu for this control
        /// </summary>
        protected virtual void InitContextMenu()
        {
            // m_menuItems is not cleared here; OnUnLoaded clears it, so each call expects an empty
            // collection.
            ContextMenu contextMenu = new ContextMenu();

            // Starts checked to match KeepDisplay's default of true; clicking toggles the check
            // mark while DisplayingExcute flips the flag.
            MenuItem menuDisplayingHeader = new MenuItem()
            {
                Header = "Displaying ON",
                ToolTip = "Display new data when data captured",
                Command = ControlCommands.DisplayingCommand,
                CommandTarget = this,
                IsChecked = true,
                IsCheckable = true,
            };

            m_menuItems.Add(menuDisplayingHeader);
            m_menuItems.Add(new MenuItem() { Header = ChartCommands.CopyScreenshot.Text, Command = ChartCommands.CopyScreenshot, CommandTarget = this });
            m_menuItems.Add(new MenuItem() { Header = ChartCommands.SaveScreenshot.Text, Command = ChartCommands.SaveScreenshot, CommandTarget = this });

            // ItemsSource points at the live collection, so items a subclass adds after this call
            // still show up.
            contextMenu.ItemsSource = m_menuItems;
            ContextMenu = contextMenu;
        }

        /// <summary>
        /// initialize command binding for this control
        /// </summary>
        protected virtual void InitCommands()
        {
            //Copy screen
            CommandBinding copyScreenshot = new CommandBinding(ChartCommands.CopyScreenshot, CopyScreenshotExcute, CopyScreenshotCanExcute);
            //Save screen
            CommandBinding saveScreenshot = new CommandBinding(ChartCommands.SaveScreenshot, SaveScreenshotExcute, SaveScreenshotCanExcute);
            //Command to control if show new traces when captured
            CommandBinding displayingCommand = new CommandBinding(ControlCommands.DisplayingCommand,
                DisplayingExcute, DisplayingCanExcute);

            CommandBindings.Add(copyScreenshot);
            CommandBindings.Add(saveScreenshot);
            CommandBindings.Add(displayingCommand);
        }

        protected virtual void LoadedExternalProcess()
        {
            // Unlike ContainerStart, a deferred start does not check KeepDisplay or m_loaded.
            if (m_needStartWhenLoaded)
            {
                StartDisplay();
                m_needStartWhenLoaded = false;
            }
        }

        #endregion


        #region Command

        /// <summary>
        /// call SaveScreenshotToClipboard function
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void CopyScreenshotExcute(object target, ExecutedRoutedEventArgs e)
        {
            CopyScreenshotToClipboard();
        }

        /// <summary>
        /// verify Copy screenshot command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void CopyScreenshotCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            // Screenshot and displaying commands are enabled only while m_loaded is true.
            e.CanExecute = m_loaded;
        }

        /// <summary>
        /// call SaveScreenshot function
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void SaveScreenshotExcute(object target, ExecutedRoutedEventArgs e)
        {
            SaveScreenshot();
        }

        /// <summary>
        /// verify Save screenshot command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void SaveScreenshotCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        /// <summary>
        /// change the value of m_keepDisplay
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void DisplayingExcute(object target, ExecutedRoutedEventArgs e)
        {
            // ContainerStart reads this flag, so turning it off keeps the container from starting
            // this control's display.
            m_keepDisplay = !m_keepDisplay;
            e.Handled = true;
        }

        /// <summary>
        /// verify Displaying command
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        protected virtual void DisplayingCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        #endregion

        #region IVSAControl Members

        public virtual bool IsDisplaying()
        {
            // Default for controls with no update tracking; ValueTimeDiagram reports
            // m_isDisplaying instead.
            return false;
        }

        #endregion

        #region Default public functions

        /// <summary>
        /// Used by VsaControlContainer, just call StartDisplay function
        /// </summary>
        internal void ContainerStart()
        {
            // Skipped when display is switched off or the control is not loaded; no deferred start
            // is recorded in that case.
            if (m_keepDisplay && m_loaded)
            {
                StartDisplay();
            }
        }

        internal void SetParentInfo(VsaControlContainer parent, DiagramMainBoard board)
        {
            // Sets the board field directly, without going through OnAttachedToBoard.
            m_parentElement = parent;
            m_mainBorad = board;
        }

        internal void StartWhenLoaded()
        {
            // Defers StartDisplay to the next Loaded event via LoadedExternalProcess.
            m_needStartWhenLoaded = true;
        }

        #endregion
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if(m_parentElement!=null)
            {
                // The container is notified after the base handling of the left press.
                m_parentElement.GotCurentVsaType();
            }
        }

    }
}
