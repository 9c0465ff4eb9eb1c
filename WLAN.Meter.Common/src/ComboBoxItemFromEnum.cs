/*
 * Describes one selectable entry by an int Value and a ToolTip string. Each setter raises a change
 * notification only when the new value differs from the stored one.
 */
using System.Xml.Serialization;

namespace WLAN.Meter.Common
{
    public class ComboBoxItemFromEnum:ItemWithChangegAbleText
    {
        private int m_value;
        public int Value
        {
            get { return this.m_value; }
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    RaisePropertyChangedEvent("Value");
                }
            }
        }

        private string m_toolTip;
        public string ToolTip
        {
            get { return this.m_toolTip; }
            set
            {
                // This is an ordinary string comparison, so assigning equal text, or null over
                // null, raises no event.
                if (m_toolTip != value)
                {
                    m_toolTip = value;
                    RaisePropertyChangedEvent("ToolTip");
                }
            }
        }
    }
}
