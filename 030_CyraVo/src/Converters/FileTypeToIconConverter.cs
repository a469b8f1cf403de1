/*
 * Turns a task's FileType value into a DrawingImage looked up by key in the application's
 * resources. Image gets one key, Audio and Video share a second, and Text, Courseware and Document
 * share a third. Unknown, or any value that is not a FileType, gives Binding.DoNothing, which
 * leaves the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CyraVo.Converters
{
    /// <summary>
    /// 文件类型到图标转换器
    /// </summary>
    public class FileTypeToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is Enums.FileType))
                return Binding.DoNothing;

            Enums.FileType fileType;
            if (!Enum.TryParse(value.ToString(), out fileType))
                return Binding.DoNothing;

            switch (fileType)
            {
                case Enums.FileType.Image:
                    // TryFindResource returns null when the key is absent, and the as cast also
                    // yields null when the resource is not a DrawingImage, so the target then gets
                    // null instead of keeping its old value.
                    return System.Windows.Application.Current.TryFindResource("drawingImage_icon_tuptb") as System.Windows.Media.DrawingImage;
                case Enums.FileType.Audio:
                case Enums.FileType.Video:
                    return System.Windows.Application.Current.TryFindResource("drawingImage_icon_spwj") as System.Windows.Media.DrawingImage;
                case Enums.FileType.Text:
                case Enums.FileType.Courseware:
                case Enums.FileType.Document:
                    return System.Windows.Application.Current.TryFindResource("drawingImage_icon_wend") as System.Windows.Media.DrawingImage;

                default:
                    return Binding.DoNothing;

            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
