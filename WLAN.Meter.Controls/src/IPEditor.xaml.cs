/*
 * Edits a four-part dotted address in the boxes num1 to num4 and reports every change. Any text
 * change in a box raises IPChangedEvent with the editor as sender. IPResult joins the four texts
 * on read and splits a dotted string into them on write. Setting Submask pushes the flag to the
 * IsSubmask of the first three boxes. Description and ShowDescription are plain dependency
 * properties for the XAML to bind.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for IPEditor.xaml
    /// </summary>
    public partial class IPEditor : UserControl
    {
        /// <summary>
        /// Declare a delegate for IP changed
        /// </summary>
        /// <param name="sender"></param>
        public delegate void IPChangedEventHandler(object sender);

        /// <summary>
        /// Add a changed event if IP changed
        /// </summary>
        public event IPChangedEventHandler IPChangedEvent;

        /// <summary>
        /// Set description
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = 
            DependencyProperty.Register("Description", typeof(string), 
            typeof(IPEditor), new UIPropertyMetadata("IP Address"));

        /// <summary>
        /// Is Description visible
        /// </summary>
        public static readonly DependencyProperty ShowDescriptionProperty = 
            DependencyProperty.Register("ShowDescription", typeof(bool), 
            typeof(IPEditor), new  UIPropertyMetadata(true));

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            set { this.SetValue(DescriptionProperty, value); }
            get { return (string)this.GetValue(DescriptionProperty); }
        }
        /// <summary>
        /// Show Description
        /// </summary>
        public bool ShowDescription
        {
            set { this.SetValue(ShowDescriptionProperty, value); }
            get { return (bool)this.GetValue(ShowDescriptionProperty); }
            
        }
        /// <summary>
        /// Subnet mask(true:subnet mask; false:ip address)
        /// </summary>
        public static readonly DependencyProperty SubmaskProperty = DependencyProperty.Register("Submask", 
            typeof(bool), typeof(IPEditor), 
            new UIPropertyMetadata(false, OnSubmaskChanged));

        public bool Submask
        {
            set { this.SetValue(SubmaskProperty, value); }
            get { return (bool)this.GetValue(SubmaskProperty); }  
        }

        private static void OnSubmaskChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            IPEditor subIP = (IPEditor)obj;
            bool value = (bool)args.NewValue;
            // Only the first three boxes receive the flag; num4 keeps its own IsSubmask value.
            subIP.num1.IsSubmask = value;
            subIP.num2.IsSubmask = value;
            subIP.num3.IsSubmask = value;
        }

        /// <summary>
        /// Holds the last text read or written; the getter rebuilds it from the boxes on every
        /// read.
        /// </summary>
        private string m_ipAddr = "0.0.0.0";
        public string IPResult// same like use ip.tostring() when use the object from ipaddress or submask
        {
            get
            {
                // No validation is done here, so empty boxes give text such as "192..1.1".
                m_ipAddr = string.Format("{0}.{1}.{2}.{3}", this.num1.Text, this.num2.Text, this.num3.Text , this.num4.Text);

                return m_ipAddr;
            }

            set
            {
                // value must not be null. Fewer than four parts leave the boxes untouched while
                // m_ipAddr still takes the value. Parts past the fourth are ignored, so
                // "10.0.0.1.5" fills 10, 0, 0 and 1.
                string[] parts = value.Split('.');
                if (parts.Length >=4)
                {
                    // Each assignment that changes a box's text fires its TextChanged, so one set
                    // can raise IPChangedEvent up to four times.
                    num1.Text = parts[0];
                    num2.Text = parts[1];
                    num3.Text = parts[2];
                    num4.Text = parts[3];
                }
                m_ipAddr = value;
            }
        }

        public IPEditor()
        {
            InitializeComponent();

            // All four boxes share one handler, so listeners are not told which box changed.
            num1.TextChanged += new TextChangedEventHandler(SubNumTextChanged);
            num2.TextChanged += new TextChangedEventHandler(SubNumTextChanged);
            num3.TextChanged += new TextChangedEventHandler(SubNumTextChanged);
            num4.TextChanged += new TextChangedEventHandler(SubNumTextChanged);
        }

        private void SubNumTextChanged(object sender, TextChangedEventArgs e)
        {
            // The event is null when nobody has subscribed.
            if (IPChangedEvent != null)
            {
                IPChangedEvent(this);
            }
        }
    }
}
