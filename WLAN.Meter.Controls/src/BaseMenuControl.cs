using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// base menu control for menu window
    /// </summary>
    public class BaseMenuControl : UserControl, IAcceptElement
    {
        /// <summary>
        /// Null while no parent window is attached. It is set only through OnAcceptCtrlAttached.
        /// </summary>
        protected AcceptControl m_acceptCtrl = null;    //parent window
        protected string m_title = string.Empty;  //current title

        /// <summary>
        /// default constructor
        /// </summary>
        public BaseMenuControl()
        {
            // The handlers are virtual and do nothing here, so subclasses override them instead of
            // subscribing again.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        #region UserControl Loaded & Unloaded

        /// <summary>
        /// called after control loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// called before control unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region IAcceptElement members

        /// <summary>
        /// overrided from IAcceptElement
        /// </summary>
        /// <param name="acceptCtrl"></param>
        public virtual void OnAcceptCtrlAttached(AcceptControl acceptCtrl)
        {
            // Kept until detaching. ParentAcceptCtrl returns null before the first attach and
            // after a detach.
            m_acceptCtrl = acceptCtrl;
        }

        /// <summary>
        /// overrided from IAcceptElement
        /// </summary>
        /// <param name="acceptCtrl"></param>
        public virtual void OnAcceptCtrlDetaching(AcceptControl acceptCtrl)
        {
            m_acceptCtrl = null;
        }

        /// <summary>
        /// the attached parent window
        /// </summary>
        public AcceptControl ParentAcceptCtrl
        {
            get
            {
                return m_acceptCtrl;
            }
        }

        /// <summary>
        /// called when window by click 'Accept'
        /// </summary>
        public virtual bool Accept()
        {
            // Accepts by default, so a panel without validation never rejects Accept.
            return true;
        }

        /// <summary>
        /// called when window by click 'Cancel'
        /// </summary>
        public virtual void Cancel()
        {
        }

        /// <summary>
        /// called when window by click 'Apply'
        /// </summary>
        public virtual bool Apply()
        {
            // Likewise, Apply is never rejected unless a subclass overrides it.
            return true;
        }

        /// <summary>
        /// called before control display on window
        /// </summary>
        public virtual void Reset()
        {
        }
        #endregion

        /// <summary>
        /// backup software configuration for cancel option
        /// </summary>
        public virtual void BackupConfiguration()
        {
        }

        /// <summary>
        /// overrided from IAcceptElement
        /// </summary>
        public string ElementTitle
        {
            get
            {
                return m_title;
            }
            set
            {
                // There is no validation, so any string, including null, becomes the title.
                m_title = value;
            }
        }
    }
}
