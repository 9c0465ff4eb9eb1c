/*
 * Defines a menu window base type that adds a description text and an image, both as dependency
 * properties that a template or style can bind to. The static constructor registers the two
 * properties and points the default style key at this type. Each instance then assigns the theme
 * style named HeaderedDialogWindow and a default tip icon, which callers may replace by setting
 * DialogImage.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WLAN.Meter.Controls
{
    public class BaseHeaderMenuWindow : BaseMenuWindow
    {
        #region Public Static member
        public static readonly DependencyProperty DialogDescriptionProperty;
        public static readonly DependencyProperty DialogImageProperty;
        #endregion

        #region Cstor || Dstor
        static BaseHeaderMenuWindow()
        {
            DialogDescriptionProperty = DependencyProperty.Register("DialogDescription", typeof(string),typeof(BaseHeaderMenuWindow));

            DialogImageProperty = DependencyProperty.Register("DialogImage", typeof(ImageSource), typeof(BaseHeaderMenuWindow));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BaseHeaderMenuWindow), new FrameworkPropertyMetadata(typeof(BaseHeaderMenuWindow), FrameworkPropertyMetadataOptions.Inherits));
        }

        public BaseHeaderMenuWindow()
            :base()
        {
            this.Style = WLANTesterTheme.GetStyle("HeaderedDialogWindow");
            // A relative pack path into this assembly's image folder; a derived window that sets
            // DialogImage after construction replaces this default.
            DialogImage = new BitmapImage(new Uri("/WLAN.Meter.Controls;component/image/Tip.ico", UriKind.Relative));
        }

        #endregion

        #region Public Member
        public string DialogDescription
        {
            get { return (string)GetValue(DialogDescriptionProperty); }
            set { SetValue(DialogDescriptionProperty,value); }
        }

        public ImageSource DialogImage
        {
            get { return (ImageSource)GetValue(DialogImageProperty); }
            set { SetValue(DialogImageProperty, value); }
        }
        #endregion

    }
}
