/*
 * Base for device-info types that notify WPF bindings of property changes; derived classes call
 * RaisePropertyChangedEvent with the name of the property they just changed.
 */
using System.ComponentModel;

namespace WT160Manager
{
    public abstract class BasicDeviceInfo : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            // With no subscribers the event is null, so the raise is skipped.
            if (this.PropertyChanged != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
