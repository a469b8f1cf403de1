/*
 * Alternates row backgrounds in a cloud courseware list according to where the bound file sits in
 * its collection. As a multi-value converter, it takes the whole list in values[0] and the row's
 * file id in values[1]. Rows at even positions get the application brush C23_Brush, and rows at
 * odd positions are transparent. Lists of SWCloudFile match on StrID and lists of SWWebCloudFile
 * match on Id; any other input yields Transparent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using TalmeRen.Entity.Cloud;

namespace TalmeRen.Cloud.Converters
{
    public class CloudCoursewareItemToColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 1)
            {
                var allFiles = values[0];
                var fileIdValue = values[1];

                if (allFiles is List<SWCloudFile> && fileIdValue != null)
                {
                    List<SWCloudFile> List_CloudFile = (List<SWCloudFile>)allFiles;

                    string StrFileId = fileIdValue.ToString();


                    // An id that matches no item makes FirstOrDefault return null, so IndexOf
                    // gives -1; in C# -1 % 2 is -1, not 0, so such a row is transparent.
                    var index = List_CloudFile.IndexOf(List_CloudFile.FirstOrDefault(item => item.StrID == StrFileId));


                    if (index % 2 == 0)
                    {
                        var brush = Application.Current.TryFindResource("C23_Brush");
                        // If C23_Brush is not defined or is not a Brush, control falls out of this
                        // branch to the final Transparent.
                        if (brush != null && brush is Brush)
                        {
                            return (Brush)brush;
                        }
                    }
                    else
                    {
                        return Brushes.Transparent;
                    }
                }
                else if (allFiles is List<SWWebCloudFile> && fileIdValue != null)
                {
                    List<SWWebCloudFile> List_CloudFile = (List<SWWebCloudFile>)allFiles;

                    string StrFileId = fileIdValue.ToString();


                    var index = List_CloudFile.IndexOf(List_CloudFile.FirstOrDefault(item => item.Id == StrFileId));


                    if (index % 2 == 0)
                    {
                        var brush = Application.Current.TryFindResource("C23_Brush");
                        if (brush != null && brush is Brush)
                        {
                            return (Brush)brush;
                        }
                    }
                    else
                    {
                        return Brushes.Transparent;
                    }
                }
            }
            return Brushes.Transparent;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
