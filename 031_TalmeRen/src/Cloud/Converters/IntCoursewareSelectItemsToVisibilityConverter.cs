/*
 * Decides whether actions for integrated cloud courseware entries are shown, based on the current
 * selection passed as value and a mode passed as the parameter. Each mode requires a non-empty
 * IList<object>. Four of the six modes also require every item to be an SWCloudFile whose
 * IntCoursewareType is OrgSource (files) or OrgFloder (folders). Modes whose names start with One
 * additionally require exactly one selected item. A failed check yields Collapsed, and an unknown
 * or missing mode yields Visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using TalmeRen.Entity.Cloud;
using TalmeRen.Utilities.Cloud.Enums;

namespace TalmeRen.Cloud.Converters
{
    /// <summary>
    /// 仅限集成文件选择项判断
    /// </summary>
    public class IntCoursewareSelectItemsToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string mode = null;

            mode = parameter as string;

            switch (mode)
            {
                case "OneFileShow"://显示一个集成文件
                    // IList<T> is invariant, so a typed list such as List<SWCloudFile> does not
                    // pass this test and leads to Collapsed; a null value fails it too.
                    if (value is IList<object> && (value as IList<object>).Any())
                    {
                        var GatherFile = value as IList<object>;

                        if (GatherFile.Count == 1)
                        {
                            // With a single item, All checks just that item, so a lone OrgSource
                            // file gives Visible, while a lone folder or a non-SWCloudFile item
                            // gives Collapsed.
                            if (GatherFile.All(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == (int)EnumIntCoursewareType.OrgSource))
                            {
                                return Visibility.Visible;
                            }
                        }
                        return Visibility.Collapsed;

                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                case "FileShow"://显示集成文件
                    if (value is IList<object> && (value as IList<object>).Any())
                    {
                        // One item of another type or kind in the selection is enough to collapse
                        // the element, for example two OrgSource files selected together with one
                        // OrgFloder folder.
                        if (((value as IList<object>).All(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == (int)EnumIntCoursewareType.OrgSource)))
                        {
                            return Visibility.Visible;
                        }
                        return Visibility.Collapsed;

                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                case "OneFolderShow"://显示一个集成文件夹
                    if (value is IList<object> && (value as IList<object>).Any())
                    {
                        var GatherFile = value as IList<object>;

                        if (GatherFile.Count == 1)
                        {
                            // This is the same test as the single-file mode, but against
                            // OrgFloder.
                            if (GatherFile.All(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == (int)EnumIntCoursewareType.OrgFloder))
                            {
                                return Visibility.Visible;
                            }
                        }
                        return Visibility.Collapsed;

                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                case "FolderShow"://显示集成文件夹
                    if (value is IList<object> && (value as IList<object>).Any())
                    {

                        if (((value as IList<object>).All(s => s is SWCloudFile && (s as SWCloudFile).IntCoursewareType == (int)EnumIntCoursewareType.OrgFloder)))
                        {
                            return Visibility.Visible;
                        }
                        return Visibility.Collapsed;

                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                case "OneFolderOrFileShow"://显示一个集成文件夹或者一个集成文件
                    if (value is IList<object> && (value as IList<object>).Any())
                    {
                        var GatherFile = value as IList<object>;

                        // No type check is made here, so any one selected item of any type makes
                        // the element visible.
                        if (GatherFile.Count == 1)
                        {
                            return Visibility.Visible;
                        }
                        return Visibility.Collapsed;

                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                case "FolderOrFileShow"://显示集成文件夹或集成文件文件
                    // Any non-empty selection shows the element, whatever its items are.
                    if (value is IList<object> && (value as IList<object>).Any())
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                // Covers a null or unrecognised parameter.
                default:
                    return Visibility.Visible;

            }

        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
