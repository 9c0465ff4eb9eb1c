/*
 * Code-behind for a control that edits a dotted address in four text boxes, num1 to num4. Three
 * dependency properties feed the markup: the description text, whether it is shown, and a submask
 * mode that a change callback pushes into the boxes. IPResult joins the boxes into a string on
 * every read and splits a string back into them on write, so the boxes, not the cached field, hold
 * the current value.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WT160Manager
{
    /// <summary>
    /// Interaction logic for IPEditor.xaml
    /// </summary>
    public partial class IPEditor : UserControl
    {
        public IPEditor()
        {
            InitializeComponent();
        }

        //Ip address description
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
            "Description", typeof(string), typeof(IPEditor), new UIPropertyMetadata("IP Address"));

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        //show description or not
        public static readonly DependencyProperty ShowDescriptionProperty = DependencyProperty.Register(
          "ShowDescription", typeof(bool), typeof(IPEditor), new UIPropertyMetadata(true));

        public bool ShowDescription
        {
            get { return (bool)GetValue(ShowDescriptionProperty); }
            set { SetValue(ShowDescriptionProperty, value); }
        }

        //this this editor is in submask editting mode
        public static readonly DependencyProperty SubmaskProperty = DependencyProperty.Register(
          "Submask", typeof(bool), typeof(IPEditor), new UIPropertyMetadata(false, OnSubmaskChanged));

        public bool Submask
        {
            get { return (bool)GetValue(SubmaskProperty); }
            set { SetValue(SubmaskProperty, value); }
        }

        /// <summary>
        /// Fires only when Submask actually changes, so the default false is never delivered here;
        /// only num1 to num3 receive the new flag.
        /// </summary>
        private static void OnSubmaskChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            IPEditor ipEditor = (IPEditor)obj;
            bool isSubmask = (bool)args.NewValue;

            ipEditor.num1.IsSubmask = isSubmask;
            ipEditor.num2.IsSubmask = isSubmask;
            ipEditor.num3.IsSubmask = isSubmask;

            
        }

        /// <summary>
        /// Cache of the last value read or written; the getter rebuilds it from the boxes on each
        /// read.
        /// </summary>
        private string m_ipAddr = "0.0.0.0";

        public string IPResult
        {
            get 
            {
                m_ipAddr = string.Format("{0}.{1}.{2}.{3}", num1.Text, num2.Text,
                    num3.Text, num4.Text);
                return m_ipAddr;
            }

            set 
            {
                string[] parts = value.Split(new Char[] { '.' });
                if (parts.Length >= 4)
                {
                    num1.Text = parts[0];
                    num2.Text = parts[1];
                    num3.Text = parts[2];
                    num4.Text = parts[3];
                }
                // Stored even when the boxes were left unchanged, but the next read overwrites it
                // from the boxes.
                m_ipAddr = value;
            }
        }

      
    }
}
