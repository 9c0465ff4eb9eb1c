using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// abstract base class of all VSA controls placed on a main board
    /// </summary>
    public abstract class VSABaseControl : UserControl, IVSAControl, IControlAbleControl, IMainBoardControl, IDisposable
    {
        protected ContentControl m_header = null;
        protected DiagramMainBoard m_mainBorad = null;
        protected bool m_loaded = false;
        /// <summary>
        /// Newly captured data is displayed by default.
        /// </summary>
        protected bool m_keepDisplay = true;

        /// <summary>
        /// Identifies the DisplayTitle dependency property
        /// </summary>
        public static readonly DependencyProperty DisplayTitleProperty =
            DependencyProperty.Register("DisplayTitle", typeof(bool), typeof(VSABaseControl),
            new UIPropertyMetadata(true, OnDisplayTitlePropertyChanged));

        /// <summary>
        /// Default constructor
        /// </summary>
        protected VSABaseControl()
        {
        }

        #region abstract members

        /// <summary>
        /// attach this element to a main board
        /// </summary>
        public abstract void OnAttachedToBoard(DiagramMainBoard board);

        /// <summary>
        /// dettach this element from a main board
        /// </summary>
        public abstract void OnDetachingFromBoard(DiagramMainBoard board);

        public abstract void LoadPlot();

        public abstract void SavePlot();

        #endregion

        /// <summary>
        /// whether the title of this control is displayed
        /// </summary>
        public bool DisplayTitle
        {
            get { return (bool)GetValue(DisplayTitleProperty); }
            set { SetValue(DisplayTitleProperty, value); }
        }

        private static void OnDisplayTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VSABaseControl control = d as VSABaseControl;
            // The property is registered on VSABaseControl, so d is always one. The new value goes
            // to the virtual hook.
            control.DisplayTitleChanged((bool)e.NewValue);
        }

        /// <summary>
        /// main board this control attached to
        /// </summary>
        public DiagramMainBoard Board
        {
            get
            {
                return m_mainBorad;
            }
        }

        public virtual void ShowTips(object obj)
        {
        }

        /// <summary>
        /// start displaying data
        /// </summary>
        public void Start()
        {
            // Unlike ContainerStart in derived classes, this ignores KeepDisplay and the loaded
            // state.
            StartDisplay();
        }

        public virtual void Pause()
        {
        }

        public virtual void Stop()
        {
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Disposing detaches from the current board, and m_mainBorad may already be null at
            // this point.
            OnDetachingFromBoard(m_mainBorad);
        }

        #endregion

        public Brush BackGroudBrush
        {
            get
            {
                return Background;
            }
            set
            {
                Background = value;
            }
        }

        public ContextMenu BoardContextMenu
        {
            get
            {
                return ContextMenu;
            }
            set
            {
                ContextMenu = value;
            }
        }

        public ContentControl HeaderElement
        {
            get
            {
                return m_header;
            }
            set
            {
            }
        }

        /// <summary>
        /// whether new data is displayed when captured
        /// </summary>
        public bool KeepDisplay
        {
            get
            {
                return m_keepDisplay;
            }
            set
            {
                m_keepDisplay = value;
            }
        }

        public virtual void FitToViewOnce()
        {
        }

        /// <summary>
        /// ask for a file name and save the screenshot of this control to it
        /// </summary>
        public virtual void SaveScreenshot()
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = WLAN.Meter.LocalResource.Resource1.SaveScreenFilterText;
            // The dialog starts in the process working directory.
            saveDialog.InitialDirectory = Environment.CurrentDirectory;
            saveDialog.FilterIndex = 1;

            // ShowDialog returns bool?, and both null and false mean no file was chosen.
            if (saveDialog.ShowDialog() == true)
            {
                SaveScreenshotToFile(saveDialog.FileName);
            }
        }

        /// <summary>
        /// copy the screenshot of this control to clipboard
        /// </summary>
        public virtual void CopyScreenshotToClipboard()
        {
            Clipboard.Clear();
            Clipboard.SetImage(CreateScreenshot());
        }

        protected virtual void SaveScreenshotToFile(string fileName)
        {
            ScreenshotHelper.SaveBitmapToFile(CreateScreenshot(), fileName);
        }

        /// <summary>
        /// create a screenshot of the area this control occupies in its parent
        /// </summary>
        /// <returns>screenshot bitmap</returns>
        public virtual BitmapSource CreateScreenshot()
        {
            // A parent that is not a UIElement makes this cast throw. With no parent, the
            // rectangle stays in this control's own coordinates.
            UIElement parent = (UIElement)Parent;
            Rect renderBounds = new Rect(RenderSize);

            Point topLeft = renderBounds.TopLeft;
            Point bottomRight = renderBounds.BottomRight;

            if (parent != null)
            {
                // Both corners are mapped into the parent's coordinates, so the rectangle
                // describes where this control sits inside its parent.
                topLeft = TranslatePoint(topLeft, parent);
                bottomRight = TranslatePoint(bottomRight, parent);
            }

            Rect screenRect = new Rect(topLeft, bottomRight);
            // The casts truncate toward zero. For example, corners (10.6, 20.4) and (110.6, 70.4)
            // give X 10, Y 20, width 100 and height 50.
            Int32Rect rect = new Int32Rect((int)screenRect.X, (int)screenRect.Y, (int)screenRect.Width, (int)screenRect.Height);

            return ScreenshotHelper.CreateScreenshot(this, rect);
        }

        protected virtual void StartDisplay()
        {
        }

        protected virtual void DisplayTitleChanged(bool newValue)
        {
        }
    }
}
