/*
 * A content control exposing Title, Description and Image as dependency properties that a template
 * or style can bind to; each is registered without metadata, so all three default to null until
 * set or bound.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;

namespace WLAN.Meter.Controls
{
    public class WindowHeader : ContentControl
    {
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public System.Windows.Media.ImageSource Image
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        /// <summary>
        /// Declared after the wrappers that use them; static field initializers still run before
        /// any instance exists, so the order does not matter.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(WindowHeader));

        public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.Register("Description", typeof(string), typeof(WindowHeader));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(System.Windows.Media.ImageSource), typeof(WindowHeader));
    }
}
