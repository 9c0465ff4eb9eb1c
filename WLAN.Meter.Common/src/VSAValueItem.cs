/*
 * Display items for measurement rows that have a header and several text values. VSAValueItem has
 * Value1, Value2 and three flags; DataBurstItem adds Value3 and Value4, and ErrorSummaryItem adds
 * Value5 and Value6, so an ErrorSummaryItem carries all six. Every setter raises PropertyChanged
 * with its own property name, and only when the value changes. Every value starts as
 * Resource1.InvalidValueText until it is set.
 */
using WLAN.Meter.LocalResource;
namespace WLAN.Meter.Common
{
    /// <summary>
    /// None of these classes overrides CopyFrom, so the inherited version copies only Text, which
    /// also carries Header.
    /// </summary>
    public class VSAValueItem : ItemWithChangegAbleText
    {
        public string Value1
        {
            set
            {
                if (m_value1 != value)
                {
                    m_value1 = value;
                    RaisePropertyChangedEvent("Value1");
                }
            }
            get
            {
                return m_value1;
            }
        }
        public string Value2
        {
            set
            {
                if (m_value2 != value)
                {
                    m_value2 = value;
                    RaisePropertyChangedEvent("Value2");
                }
            }
            get
            {
                return m_value2;
            }
        }
        /// <summary>
        /// Header is backed by the inherited text field, so Header and Text always read the same.
        /// Setting Header raises only "Header", and setting Text raises only "Text".
        /// </summary>
        public string Header
        {
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    RaisePropertyChangedEvent("Header");
                }
            }
            get
            {
                return m_Text;
            }
        }
        /// <summary>
        /// The three flags start false and have no logic here; they are only stored and announced.
        /// </summary>
        public bool SingleValue
        {
            get
            {
                return m_singleValue;
            }
            set
            {
                if (m_singleValue != value)
                {
                    m_singleValue = value;
                    RaisePropertyChangedEvent("SingleValue");
                }
            }
        }
        public bool VIPValue
        {
            get
            {
                return m_vipValue;
            }
            set
            {
                if (m_vipValue != value)
                {
                    m_vipValue = value;
                    RaisePropertyChangedEvent("VIPValue");
                }
            }
        }

        public bool Hint
        {
            get
            {
                return m_hint;
            }
            set
            {
                if (m_hint != value)
                {
                    m_hint = value;
                    RaisePropertyChangedEvent("Hint");
                }
            }
        }
        
        /// <summary>
        /// Unset values read as Resource1.InvalidValueText rather than as an empty string.
        /// </summary>
        private string  m_value1 = Resource1.InvalidValueText;
        private string  m_value2 =Resource1.InvalidValueText;
        private bool m_singleValue;
        private bool m_vipValue ;
        private bool m_hint;
    }

  /// <summary>
  /// Adds two more values with the same change-notification pattern.
  /// </summary>
  public class DataBurstItem : VSAValueItem
    {
         public string Value3
        {
            set
            {
                if (m_value3 != value)
                {
                    m_value3 = value;
                    RaisePropertyChangedEvent("Value3");
                }
            }
            get
            {
                return m_value3;
            }
        }
        public string Value4
        {
            set
            {
                if (m_value4 != value)
                {
                    m_value4 = value;
                    RaisePropertyChangedEvent("Value4");
                }
            }
            get
            {
                return m_value4;
            }
        }

         private string m_value3 = Resource1.InvalidValueText;
        private string m_value4 = Resource1.InvalidValueText;
    }

  /// <summary>
  /// Extends DataBurstItem to six values; Header and the flags still come from VSAValueItem.
  /// </summary>
  public class ErrorSummaryItem : DataBurstItem
    {
        public string Value5
        {
            set
            {
                if (m_value5 != value)
                {
                    m_value5 = value;
                    RaisePropertyChangedEvent("Value5");
                }
            }
            get
            {
                return m_value5;
            }
        }
        public string Value6
        {
            set
            {
                if (m_value6 != value)
                {
                    m_value6 = value;
                    RaisePropertyChangedEvent("Value6");
                }
            }
            get
            {
                return m_value6;
            }
        }

        private string m_value5 = WLAN.Meter.LocalResource.Resource1.InvalidValueText;
        private string m_value6 = WLAN.Meter.LocalResource.Resource1.InvalidValueText;
    }
}
