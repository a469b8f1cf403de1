/*
 * Loads an image from the path in the bound value as a bitmap, shrinking files larger than 1 MiB.
 * It reads the file size and pixel size through IOHelper and ImageHelper. It reduces the
 * dimensions while keeping the aspect ratio, then hands the final size to
 * ImageHelper.GetScaleBitmapSource.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using TalmeRen.Utilities;

namespace BribeRex.Converters.MediaItem
{
    public class CompressImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sourcePath = value.ToString();

            long fileSize = IOHelper.Instance.GetFileSize(sourcePath);
            Size imageSize = ImageHelper.Instance.GetImageSize(sourcePath);

            double maxW = 1920;
            double maxH = 1080;

            //当图片大于1M进行等比例压缩至 长或者宽不大于设定最大值
            if (fileSize > 1 * 1024 * 1024)
            {
                // A wider image is capped at 1920 wide: 4000 by 3000 gets scale 0.48 and becomes
                // 1920 by 1440. A taller or square image is capped at 1080 high: 2000 by 3000
                // becomes 720 by 1080. A wide image no wider than 1920 keeps its size even if it
                // is taller than 1080.
                if (imageSize.Width > imageSize.Height && imageSize.Width > maxW)
                {
                    double scale = maxW / imageSize.Width;
                    imageSize.Width = maxW;
                    imageSize.Height = scale * imageSize.Height;
                }
                else if (imageSize.Height >= imageSize.Width && imageSize.Height > maxH)
                {
                    double scale = maxH / imageSize.Height;
                    imageSize.Height = maxH;
                    imageSize.Width = scale * imageSize.Width;
                }
            }

            // Small files, and images already within the limits, pass their original size.
            return ImageHelper.Instance.GetScaleBitmapSource(sourcePath, imageSize.Width, imageSize.Height);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
