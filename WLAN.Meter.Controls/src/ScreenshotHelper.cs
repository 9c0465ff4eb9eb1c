using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// screenshots of the board items, to the clipboard or to a file
    /// </summary>
    internal static class ScreenshotHelper
    {
        /// <summary>
        /// Renders the element and cuts out rect. The element is drawn at its offset in its parent,
        /// so rect is given in the parent's coordinates.
        /// </summary>
        public static BitmapSource CreateScreenshot(UIElement element, Int32Rect rect)
        {
            RenderTargetBitmap bitmap = new RenderTargetBitmap(rect.X + rect.Width, rect.Y + rect.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            return new CroppedBitmap(bitmap, rect);
        }

        /// <summary>
        /// Saves the bitmap as JPEG or BMP for those extensions, else as PNG.
        /// </summary>
        public static void SaveBitmapToFile(BitmapSource bitmap, string fileName)
        {
            BitmapEncoder encoder;
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".jpg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                default:
                    encoder = new PngBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
