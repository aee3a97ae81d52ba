/*
 * Turns raw image bytes bound from the catalog into a WPF bitmap for display. Conversion runs one
 * way only, and ConvertBack refuses.
 */
#region Using Directives

using System;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Imaging;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //HACK: Remove extra header content from zune market image returned
            byte[] byImage = ((byte[])value).ToArray();
            // Skips the first 78 bytes of the array and decodes the rest. The array must be at
            // least 78 bytes long, or the stream constructor throws.
            MemoryStream ms = new MemoryStream(byImage, 78, byImage.Length - 78);
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = ms;
            // Decoding at 200 pixels wide scales the height to keep the aspect ratio and limits
            // memory for large images.
            bi.DecodePixelWidth = 200;
            bi.EndInit();

            return bi;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
