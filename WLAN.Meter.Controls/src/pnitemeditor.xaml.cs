/*
 * A window whose constructor only loads its XAML-defined content and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
using WLAN.Meter.DynamicDataDisplay;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for PNItemEditor.xaml
    /// </summary>
    public partial class PNItemEditor : Window
    {
        public PNItemEditor()
        {
            InitializeComponent();
        }


    }
}
