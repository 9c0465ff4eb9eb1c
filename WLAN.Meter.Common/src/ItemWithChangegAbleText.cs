/*
 * Base class for list items whose display text can change. Text and every subclass property raise
 * PropertyChanged through RaisePropertyChangedEvent only when a value actually changes.
 * Subscribers are kept in one delegate field that is updated without locks. CopyFrom, which
 * subclasses override and chain to, copies through the setters, so copying also notifies
 * listeners.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace WLAN.Meter.Common
{
    public class ItemWithChangegAbleText : IListBoxItem, INotifyPropertyChanged
    {
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                // Strings compare by value, so assigning equal text raises nothing.
                if(m_Text != value)
                {
                    m_Text = value;
                    RaisePropertyChangedEvent("Text");
                }
            }
        }
        /// <summary>
        /// This field is protected so that subclasses can expose the same text under another name.
        /// Their Header properties do this and raise "Header" rather than "Text".
        /// </summary>
        protected string m_Text = string.Empty;

        #region Implement INotifyPropertyChanged

        private PropertyChangedEventHandler PropertyChangedSyn;

        // Declare the event.
        public event PropertyChangedEventHandler PropertyChanged{
            // Lock-free add: read the current delegate, build the combined one, and store it only
            // if the field still holds what was read. If another thread changed the field in the
            // meantime, the loop retries with the newer value, so no subscription is lost.
            add
            {
                PropertyChangedEventHandler handler = PropertyChangedSyn;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    handler = Interlocked.CompareExchange(ref PropertyChangedSyn, newHandler, comparand);
                }while(handler!=comparand);
            }
            // Removal retries the same way. Removing a handler that was never added leaves the
            // list unchanged.
            remove{
                PropertyChangedEventHandler handler = PropertyChangedSyn;
                PropertyChangedEventHandler comparand;
                do{
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    handler = Interlocked.CompareExchange(ref PropertyChangedSyn, newHandler, comparand);
                }while(handler!=comparand);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the caller's thread; with no subscribers nothing happens.
        /// </summary>
        protected void RaisePropertyChangedEvent(string propertyName)
        {
            if (PropertyChangedSyn != null)
            {
                PropertyChangedSyn(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Copy the value of the input ItemWithChangegAbleText into cureent.
        /// </summary>
        /// <param name="desItem">The ItemWithChangegAbleText object reference that pointing the object which value will be copied from</param>
        public virtual  bool CopyFrom(ItemWithChangegAbleText desItem)
        {
            // Copying goes through the setter, so a real change notifies subscribers. desItem must
            // not be null.
            Text = desItem.Text;
            return true;
        }

    }
}
