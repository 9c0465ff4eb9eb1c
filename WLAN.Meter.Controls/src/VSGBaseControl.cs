/*
 * Base WPF control for generator (VSG) views that sit on a DiagramMainBoard. Attaching stores the
 * board and registers the control with it under DisplayMode.VSG, and Dispose detaches again.
 * Derived controls customise behaviour through virtual hooks: SwitchDiagramType when DisplayType
 * changes, ShowSubDisplayType on a left double-click on the header, and the enable and disable
 * pair behind EnableTesterOperation. On Loaded the header is hooked up and copy and save
 * screenshot commands are bound, with availability following m_loaded. Screenshots cover the
 * control's bounds measured in its parent and go to the clipboard or a file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    public class VSGBaseControl : UserControl, IVSGControl, IMainBoardControl, IDisposable
    {
        /// <summary>
        /// Set by OnAttachedToBoard and cleared by OnDetachingFromBoard. Board returns it, and
        /// Dispose passes it back in order to detach.
        /// </summary>
        protected DiagramMainBoard m_mainBorad;
        /// <summary>
        /// Drives CanExecute of both screenshot commands. This class only ever clears it, in
        /// OnUnLoaded, so the commands stay disabled until a derived class sets it to true.
        /// </summary>
        protected bool m_loaded;
        protected bool m_isSwitchingType;
        /// <summary>
        /// Supplied by derived classes, since the HeaderElement setter ignores its value. It must
        /// be assigned before Loaded for the hand cursor and double-click hookup to happen.
        /// </summary>
        protected ContentControl m_header;

        #region Properties
        public static readonly DependencyProperty DisplayTitleProperty =
            DependencyProperty.Register("DisplayTitle", typeof(bool), typeof(VSGBaseControl), new UIPropertyMetadata(true));

        public bool DisplayTitle
        {
            get { return (bool)GetValue(DisplayTitleProperty); }
            set { SetValue(DisplayTitleProperty, value); }
        }

        /// <summary>
        /// Defaults to PNFilesBoard. Derived classes react through SwitchDiagramType, which is called
        /// only when the type actually differs.
        /// </summary>
        public static readonly DependencyProperty DisplayTypeProperty =
            DependencyProperty.Register("DisplayType", typeof(AllVSGControlType), typeof(VSGBaseControl),
            new UIPropertyMetadata(AllVSGControlType.PNFilesBoard, OnDisplayTypeChanged));

        public AllVSGControlType DisplayType
        {
            get { return (AllVSGControlType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        /// <summary>
        /// Forwards both the old and the new value, so an override of SwitchDiagramType sees which
        /// type it is leaving as well as the one it is entering.
        /// </summary>
        private static void OnDisplayTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VSGBaseControl obj = d as VSGBaseControl;
            AllVSGControlType newType = (AllVSGControlType)e.NewValue;
            AllVSGControlType oldType = (AllVSGControlType)e.OldValue;
            if (newType != oldType)
            {
                obj.SwitchDiagramType(oldType, newType);
            }
        }

        #endregion
        protected bool m_displayItem=true;
        /// <summary>
        /// Load and unload work goes through the virtual OnLoaded and OnUnLoaded, so derived
        /// classes hook in by overriding rather than by subscribing themselves.
        /// </summary>
        public VSGBaseControl()
        {
            Loaded += new RoutedEventHandler(VSGBaseControl_Loaded);
            Unloaded += new RoutedEventHandler(VSGBaseControl_Unloaded);
        }

        void VSGBaseControl_Unloaded(object sender, RoutedEventArgs e)
        {
            OnUnLoaded(sender, e);
        }

        void VSGBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A null header only skips the cursor and double-click hookup; OnLoaded still runs.
            if (m_header != null)
            {
                m_header.Cursor = Cursors.Hand;
                m_header.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(m_header_MouseDoubleClick);
            }
            OnLoaded(sender, e);
        }

        void m_header_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a left double-click calls ShowSubDisplayType. Marking the event handled stops
            // the routed event from reaching elements further up.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                ShowSubDisplayType();
                e.Handled = true;
            }
        }

        #region IVSGControl 成员
        public DiagramMainBoard Board
        {
            get { return m_mainBorad; }
        }

        /// <summary>
        /// Passing null only clears the stored board. Otherwise the control registers itself with
        /// the board under DisplayMode.VSG.
        /// </summary>
        public virtual void OnAttachedToBoard(DiagramMainBoard board)
        {
            m_mainBorad = board;
            if (board != null)
            {
                board.SetBoardItem(DisplayMode.VSG, this);
            }
        }

        /// <summary>
        /// Only the local reference is cleared; the board argument is not used here.
        /// </summary>
        public virtual void OnDetachingFromBoard(DiagramMainBoard board)
        {
            m_mainBorad = null;
        }

        /// <summary>
        /// Show something on board with tips
        /// </summary>
        /// <param name="obj"></param>
        public virtual void ShowTips(object obj)
        {
        }

        /// <summary>
        /// Goes through the virtual detach with the current board, which may already be null.
        /// </summary>
        public virtual void Dispose()
        {
            OnDetachingFromBoard(m_mainBorad);
        }
        #endregion
        #region IBoardItem 成员
        public Brush BackGroudBrush
        {
            get { return this.Background; }
            set { this.Background = value; }
        }

        public ContextMenu BoardContextMenu
        {
            get { return this.ContextMenu; }
            set { this.ContextMenu = value; }
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, so comparing with true treats both cancel and null
        /// as no save. FilterIndex is 1-based, so the first filter is preselected.
        /// </summary>
        public void SaveScreenshot()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = Resource1.SaveScreenFilterText;
            dlg.InitialDirectory = Environment.CurrentDirectory;
            dlg.FilterIndex = 1;
            if (dlg.ShowDialog() == true)
            {
                ScreenshotHelper.SaveBitmapToFile(this.CreateScreenshot(), dlg.FileName);
            }
        }

        public void CopyScreenshotToClipboard()
        {
            Clipboard.Clear();
            Clipboard.SetImage(this.CreateScreenshot());
        }
        #endregion

        #region ISubVSAControl 成员
        /// <summary>
        /// Assignments are ignored; derived classes set m_header instead.
        /// </summary>
        public ContentControl HeaderElement
        {
            get { return m_header; }
            set {/*readonly*/ }
        }

        public virtual void SwitchDiagramType(AllVSGControlType oldType, AllVSGControlType newType)
        {

        }
        #endregion

        #region IMainBoardControl
        public bool EnableTesterOperation
        {
            // The base getter reports true and both hooks do nothing, so without overrides setting
            // this property has no effect.
            get => GetTesterOperatorEnable();
            set
            {
                if (value) EnableTesterOperator();
                else DisableTesterOperator();
            }
        }

        #endregion

        public virtual void ShowVsgResult()
        {

        }

        /// <summary>
        /// Maps the control's own bounds into its parent's coordinates. Example: a 200 by 100
        /// control placed at (30.6, 40) in its parent gives Int32Rect (30, 40, 200, 100), since the
        /// int casts truncate. Without a parent the rect starts at (0, 0).
        /// </summary>
        public virtual BitmapSource CreateScreenshot()
        {
            UIElement par = (UIElement)this.Parent;
            Rect parRect = new Rect(this.RenderSize);
            System.Windows.Point startPoint = parRect.TopLeft, endPoint = parRect.BottomRight;
            if (par != null)
            {
                startPoint = TranslatePoint(parRect.TopLeft, par);
                endPoint = TranslatePoint(parRect.BottomRight, par);
            }

            Rect showRect = new Rect(startPoint, endPoint);
            Int32Rect showrect = new Int32Rect((int)showRect.X, (int)showRect.Y, (int)showRect.Width, (int)showRect.Height);
            return ScreenshotHelper.CreateScreenshot(this, showrect);
        }

        #region Protected Methods

        /// <summary>
        /// Overrides should call base, or the screenshot command bindings are never added.
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            AddCommand();
        }

        protected virtual void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing the flag disables both screenshot commands through their CanExecute
            // handlers.
            if (m_loaded)
            {
                m_loaded = false;
            }
        }

        protected virtual void ShowSubDisplayType()
        {

        }

        /// <summary>
        /// The bindings sit on this control, so copy and save commands routed from it or its
        /// children are handled here.
        /// </summary>
        protected virtual void AddCommand()
        {
            CommandBinding copyScreenshotBinding = new CommandBinding(ChartCommands.CopyScreenshot, CopyScreenshotExcute, CopyScreenshotCanExcute);
            CommandBinding saveScreenshotBinding = new CommandBinding(ChartCommands.SaveScreenshot, SaveScreenshotExcute, SaveScreenshotCanExcute);
            CommandBindings.Add(saveScreenshotBinding);
            CommandBindings.Add(copyScreenshotBinding);
        }

        protected virtual bool GetTesterOperatorEnable()
        {
            return true;
        }

        protected virtual void DisableTesterOperator()
        {

        }

        protected virtual void EnableTesterOperator()
        {

        }
        #endregion

        #region End Func

        void CopyScreenshotExcute(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.CopyScreenshotToClipboard();
        }

        /// <summary>
        /// Both CanExecute handlers report m_loaded, so neither command runs while the flag is
        /// false.
        /// </summary>
        void CopyScreenshotCanExcute(object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        void SaveScreenshotExcute(object target, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.SaveScreenshot();
        }

        void SaveScreenshotCanExcute(object target, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_loaded;
        }

        #endregion
    }
}
