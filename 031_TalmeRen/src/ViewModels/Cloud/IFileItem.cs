/*
 * Bindable file entry: property changes are notified to the UI, and size and time are kept as
 * display strings.
 */
using System.ComponentModel;

namespace TalmeRen.ViewModels.Cloud
{
    public interface IFileItem : INotifyPropertyChanged
    {
        string CoursewareType { get; set; }       //文件类型

        string CoursewareName { get; set; }       //课件名称

        string Extension { get; set; }            //课文文件后缀名

        string UpdateTime { get; set; }            //上传时间

        string CoursewareSize { get; set; }        //课件大小

        /// <summary>
        /// Typed classification next to the CoursewareType string.
        /// </summary>
        EnumFileType FileType { get; set; }        //文件类型
    }
}
