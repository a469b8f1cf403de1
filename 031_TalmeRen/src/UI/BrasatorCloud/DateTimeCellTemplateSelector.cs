/*
 * Chooses the cell template for each file-list item. Items with CoursewareType "1" get
 * FolderTemplate. Items with "0" and a Document, H5Courseware, Image, SubjectTestPaper or TextBook
 * file type get FileTemplate. Every other item gets DefaultTemplate, including objects that are
 * not IFileItem, unknown type codes and any exception thrown while reading the item. Each call
 * also stores its choice in currentTemplate. CurrentTemplate therefore shows only the template
 * from the most recent call, not the template of any particular row. If the chosen template
 * property was never assigned, the result is null.
 */
using TalmeRen.ViewModels.Cloud;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.UI.BrasatorCloud
{
    public class DateTimeCellTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        // 不使用Xaml 配置资源文件的方式
        static ResourceDictionary rd = new ResourceDictionary();
        /// <summary>
        /// 默认模板，无文件可下载
        /// </summary>
        public DataTemplate DefaultTemplate { get; set; }
        /// <summary>
        /// 文件
        /// </summary>
        public DataTemplate FileTemplate { get; set; }
        /// <summary>
        /// 文件夹
        /// </summary>
        public DataTemplate FolderTemplate { get; set; }

        /// <summary>
        /// The selector shares this field across every item it serves, so the next SelectTemplate
        /// call overwrites it.
        /// </summary>
        private DataTemplate currentTemplate = null;

        /// <summary>
        /// 当前模板
        /// </summary>
        public DataTemplate CurrentTemplate
        {
            get
            {
                return currentTemplate;
            }
        }

        /// <summary>
        /// 根据不同来源选择模板
        /// </summary>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                // Anything that is not an IFileItem, null included, skips the type checks and
                // falls to the default branch below.
                if (item is IFileItem)
                {
                    IFileItem list = item as IFileItem;
                    // 1表示文件夹
                    if (list.CoursewareType == "1")
                    {
                        currentTemplate = FolderTemplate;
                        return FolderTemplate;
                    }

                    // 0表示文件，取文件类型
                    if (list.CoursewareType == "0")
                    {
                        // Only the listed file types get the downloadable-file template. The three
                        // named cases and any enum value added later share the default branch.
                        switch (list.FileType)
                        {
                            case EnumFileType.Document:
                            case EnumFileType.H5Courseware:
                            case EnumFileType.Image:
                            case EnumFileType.SubjectTestPaper:
                            case EnumFileType.TextBook:
                                currentTemplate = FileTemplate;
                                return FileTemplate;
                            case EnumFileType.OnlineCourses:
                            case EnumFileType.VedioAudio:
                            case EnumFileType.Zip:
                            default:
                                currentTemplate = DefaultTemplate;
                                return DefaultTemplate;
                        }
                    }
                    // 未知
                    else
                    {
                        // Type codes other than "0" and "1", including null or an empty string,
                        // are treated as unknown.
                        currentTemplate = DefaultTemplate;
                        return DefaultTemplate;
                    }
                }
                else
                {
                    currentTemplate = DefaultTemplate;
                    return DefaultTemplate;
                }
            }
            catch
            {
                // An exception from the item's property getters is swallowed, so the grid still
                // receives a template.
                currentTemplate = DefaultTemplate;
                return DefaultTemplate;
            }
        }
    }
}
