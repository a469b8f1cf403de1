/*
 * Loads an image file from the bound path into a BitmapImage, returning null for an empty path or
 * for any failure while opening or decoding the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace TalmeRen.Cloud.Converters
{
    public class ImagePathConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            try
            {
                BitmapImage biImg = new BitmapImage();

                string val = value.ToString();

                if (val == null || val == "")
                {
                    return null;
                }

                using (FileStream fileStream = new FileStream(val, FileMode.Open, FileAccess.Read))
                {
                    biImg.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the file stream can be
                    // disposed at the end of the using block without keeping the file locked.
                    biImg.CacheOption = BitmapCacheOption.OnLoad;


                    biImg.StreamSource = fileStream;

                    biImg.EndInit();
                }
                return biImg;
            }
            catch (Exception ex)
            {
                // A null value throws on ToString and also ends up here.
                return null;
            }


        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
