using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// EditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditWindow"/> class.
        /// </summary>
        public EditWindow()
        {
            // Theme brush and font are applied after InitializeComponent, so they replace any
            // values set in the XAML.
            InitializeComponent();
            this.Background = WLANTesterTheme.GetMainControlBackgroudBrush();
            this.FontFamily = WLANTesterTheme.GetMainFontFamily();
            // UnitString and the bound text are read on Loaded rather than here, so values the
            // caller sets after construction are used.
            this.Loaded += new RoutedEventHandler(EditWindow_Loaded);
        }

        private void EditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The unit list only ever holds UnitString, and index 0 selects it.
            this.comboBox1.Items.Add(UnitString);
            this.comboBox1.SelectedIndex = 0;
            this.txtValue.Focus();
            // Putting the caret after the existing text lets the user append or backspace without
            // first clearing a selection.
            this.txtValue.SelectionStart = this.txtValue.Text.Length;
        }

        #region properties

        /// <summary>
        /// Gets or sets the unit string used to adjust the value.
        /// </summary>
        /// <value>The unit string.</value>
        public string UnitString
        {
            get { return (string)GetValue(UnitStringProperty); }
            set { SetValue(UnitStringProperty, value); }
        }

        // Using a DependencyProperty as the backing store for UnitString.  This enables animation, styling, binding, etc...

        /// <summary>
        /// The dependency property for UnitString property.
        /// </summary>
        public static readonly DependencyProperty UnitStringProperty =
            DependencyProperty.Register("UnitString", typeof(string), typeof(EditWindow),
                                        new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Gets or sets the value edited in this window.
        /// </summary>
        /// <value>The value property.</value>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...

        /// <summary>
        /// The dependency property for Value property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double),
            typeof(EditWindow),
                                        new UIPropertyMetadata(0.0, OnValueChanged, CoerceValue));

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Clamps every new Value into [Minimum, Maximum]. With the defaults 0 and 1, setting 1.5
        /// gives 1 and setting -2 gives 0.
        /// </summary>
        private static object CoerceValue(DependencyObject element, object value)
        {
            //the element returned below is actually the DependencyObject instance being coerced
            EditWindow editWindow = element as EditWindow;
            if (editWindow != null)
            {
                double newValue = (double)value;
                if (newValue < editWindow.m_minValue)
                {
                    value = editWindow.m_minValue;
                }
                else if (newValue > editWindow.m_maxValue)
                {
                    value = editWindow.m_maxValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets or sets the min value.
        /// </summary>
        /// <value>The min value.</value>
        public double Minimum
        {
            // Minimum and Maximum are plain fields, and their setters do not re-coerce Value. Set
            // both before Value, or the current Value can sit outside the new range.
            get { return m_minValue; }
            set
            {
                m_minValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        /// <value>The max value.</value>
        public double Maximum
        {
            get { return m_maxValue; }
            set
            {
                m_maxValue = value;
            }
        }

        private double m_minValue;
        private double m_maxValue = 1;

        #endregion

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog and makes ShowDialog return this value.
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
