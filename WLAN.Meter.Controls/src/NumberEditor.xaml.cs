/*
 * A modal dialog for editing a decimal number. Its text box starts with the given value, or with a
 * lone "-" when the fromNegative constructor is used. The key handler marks as handled every key
 * except Enter, Escape, digits, Back, Delete, the decimal point, and, when negatives are allowed,
 * minus. OK parses the text into Value and closes only on success.
 */
using System.Windows;
using System.Windows.Input;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// NumberEditor.xaml
    /// </summary>
    public partial class NumberEditor : Window
    {
        bool m_allowNegative;
        decimal m_value;
        bool m_fromNegative=false;

        public decimal Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        public NumberEditor(decimal num, bool allowNegative)
        {
            InitializeComponent();
            m_value = num;
            m_allowNegative = allowNegative;
            this.Loaded += new RoutedEventHandler(NumberEditor_Loaded);
            this.KeyDown += new KeyEventHandler(NumberEditor_KeyDown);
        }
        public NumberEditor(decimal num, bool allowNegative, bool fromNegative):this(num,allowNegative)
        {
            m_fromNegative = fromNegative;
        }

        void NumberEditor_Loaded(object sender, RoutedEventArgs e)
        {
            txtValue.Focus();
            // Starting from "-" with the caret after it lets the user type a negative number
            // straight away.
            string content = m_fromNegative ? "-" : m_value.ToString();
            txtValue.Text = content;
            txtValue.SelectionStart = content.Length;
        }
        void NumberEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter && e.Key != Key.Escape)
            {
                // Keys are checked by identity only, so shifted digit keys pass this filter.
                if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) && (e.Key != Key.Back && e.Key != Key.Delete))
                {
                    if (e.Key != Key.OemPeriod && e.Key != Key.Decimal)
                    {
                        if (m_allowNegative)
                        {
                            if (e.Key != Key.OemMinus && e.Key != Key.Subtract)
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (InputValid())
            {
                DialogResult = true;
            }
            else
            {
                txtValue.BorderBrush = System.Windows.Media.Brushes.Red;
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        private bool InputValid()
        {
            // TryParse writes zero to m_value when it fails, so after a rejected OK, Value reads 0
            // until a later parse succeeds.
            return decimal.TryParse(txtValue.Text, out m_value);
        }
    }
}
