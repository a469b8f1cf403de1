/*
 * Hosts the transfer info user control and two converters for its items. The constructor loads the
 * XAML and gives the string array it receives to a new UcTransmissionInfoViewModel, which becomes
 * its DataContext. UcTransmissionInfoCvter gives an icon width and height by file type.
 * UcTransmissionInfoMultiConverter turns a task name into display text, and shortens it through
 * GetShortName when the task is not an upload.
 */
using CyraVo.Entity;
using CyraVo.Enums;
using CyraVo.ViewModel;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace CyraVo.UserControl
{
    /// <summary>
    /// UcTransmissionInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UcTransmissionInfo : System.Windows.Controls.UserControl
    {
        public UcTransmissionInfo(string[] args)
        {
            // InitializeComponent runs before DataContext is set, so the bindings declared in XAML
            // already exist when the view model arrives.
            this.InitializeComponent();
            DataContext = new UcTransmissionInfoViewModel(args);
        }
    }

    /// <summary>
    /// 文件类型与图标转换器
    /// </summary>
    public class UcTransmissionInfoCvter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null || parameter.ToString() == string.Empty)
                return Binding.DoNothing;
            // Audio and Video get 20 by 15, and every other FileType, including Unknown, gets 18
            // by 19. The sizes are returned as boxed int values.
            switch (parameter.ToString())
            {
                case "FileTypeIconWidth":
                    if (!(value is FileType))
                        return Binding.DoNothing;
                    FileType fileTypeForWidth = (FileType)value;
                    if (fileTypeForWidth == FileType.Audio || fileTypeForWidth == FileType.Video)
                        return 20;
                    else
                        return 18;

                case "FileTypeIconHeight":
                    if (!(value is FileType))
                        return Binding.DoNothing;
                    FileType fileTypeForHeight = (FileType)value;
                    if (fileTypeForHeight == FileType.Audio || fileTypeForHeight == FileType.Video)
                        return 15;
                    else
                        return 19;
                default:
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 短文件名转换器
    /// </summary>
    public class UcTransmissionInfoMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || string.IsNullOrEmpty(parameter.ToString()))
                return Binding.DoNothing;
            // Only the TaskName parameter is handled. It needs exactly two values, a bool first
            // and the name second, or the target is left unchanged.
            if (parameter.ToString() == "TaskName")
            {
                if (values.Length != 2)
                    return Binding.DoNothing;
                object isUploadTaskValue = values[0];
                if (!(isUploadTaskValue is bool))
                    return Binding.DoNothing;
                bool isUploadTask = (bool)isUploadTaskValue;
                if (!isUploadTask)
                {
                    // A null second value is passed on as null, which GetShortName turns into
                    // empty text.
                    return GetShortName(values[1]?.ToString());
                }
                else
                {
                    // Upload tasks show the second value's text unchanged.
                    return values[1]?.ToString();
                }
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// 取简短的文件名
        /// </summary>
        /// <returns></returns>
        private string GetShortName(string fileName)
        {
            // Null or empty names yield null.
            if (string.IsNullOrEmpty(fileName))
                return null;
            try
            {
                // FileInfo reduces a full path to its last segment. An invalid path makes it
                // throw, and the catch then returns the input unchanged.
                var fileInfo = new System.IO.FileInfo(fileName);
                var name = fileInfo.Name;
                int indexOfDot = name.LastIndexOf(".");
                // No dot (-1), or only a leading dot (0) as in .config, returns the name whole.
                if (indexOfDot < 1)
                    return name;
                name = name.Substring(0, indexOfDot);
                // The limit counts only the part before the last dot. For example, a 30-character
                // stem with .docx gives its first 23 characters, then .. and .docx, so three dots
                // appear before docx. A 10-character stem returns the name unchanged.
                if (name.Length < 25)
                {
                    return fileInfo.Name;
                }
                else
                {
                    return name.Substring(0, 23) + ".." + fileInfo.Extension;
                }

            }
            catch (Exception)
            {
                return fileName;

            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }


}
