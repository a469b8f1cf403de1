/*
 * Colors the sort buttons of the cloud courseware window, highlighting the one that matches the
 * sort currently applied. The bound value is the WinCloudCourseware window. From it the converter
 * reads the two CollectionViewSource resources CoursewareFilter and WebCoursewareFilter and takes
 * the last SortDescription of each. The parameter names a property and a direction. The result is
 * the application brush C1_Brush when that pair equals the active sort, otherwise C3_Brush.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using TalmeRen.UI.BrasatorCloud;

namespace TalmeRen.Cloud.Converters
{
    public class CoursewareSortMessageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            WinCloudCourseware MyCloudFileManage = value as WinCloudCourseware;
            WinCloudCourseware myCloudFileManage = value as WinCloudCourseware;
            // FindResource searches the window's resources and throws when the key is not found;
            // the as cast turns a resource of another type into null.
            CollectionViewSource CollectionViewSource = myCloudFileManage?.FindResource("CoursewareFilter") as CollectionViewSource;
            // SortDescription is a struct, so LastOrDefault on an empty collection returns a
            // default value with a null PropertyName rather than null. The nullable is null only
            // when the view source itself is null, and an empty sort list simply matches no case
            // below.
            SortDescription? SortDescription = CollectionViewSource?.SortDescriptions.LastOrDefault();
            CollectionViewSource CollectionViewSource1 = (MyCloudFileManage)?.FindResource("WebCoursewareFilter") as CollectionViewSource;
            SortDescription? SortDescription1 = CollectionViewSource1?.SortDescriptions.LastOrDefault();
            string mode = null;

            if (SortDescription != null)
            {
                // The parameter is the property name followed directly by Ascending or Descending;
                // for example, StrUpdateTimeDescending is highlighted only when the last sort is
                // on StrUpdateTime in descending order.
                switch (parameter as string)
                {
                    case "StrCoursewareNameAscending":
                        if (string.Equals("StrCoursewareName", SortDescription.Value.PropertyName))
                        {
                            if (SortDescription.Value.Direction == ListSortDirection.Ascending)
                            {
                                mode = "C1_Brush";
                                // This break leaves the whole switch, so the C3_Brush assignment
                                // after the if runs only when the property or the direction
                                // differs.
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "StrCoursewareNameDescending":
                        if (string.Equals("StrCoursewareName", SortDescription.Value.PropertyName))
                        {
                            if (SortDescription.Value.Direction == ListSortDirection.Descending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "StrUpdateTimeAscending":
                        if (string.Equals("StrUpdateTime", SortDescription.Value.PropertyName))
                        {
                            if (SortDescription.Value.Direction == ListSortDirection.Ascending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "StrUpdateTimeDescending":
                        if (string.Equals("StrUpdateTime", SortDescription.Value.PropertyName))
                        {
                            if (SortDescription.Value.Direction == ListSortDirection.Descending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    // The File_name and Create_time cases read the last sort of
                    // WebCoursewareFilter rather than CoursewareFilter.
                    case "File_nameAscending":
                        if (string.Equals("File_name", SortDescription1.Value.PropertyName))
                        {
                            if (SortDescription1.Value.Direction == ListSortDirection.Ascending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "File_nameDescending":
                        if (string.Equals("File_name", SortDescription1.Value.PropertyName))
                        {
                            if (SortDescription1.Value.Direction == ListSortDirection.Descending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "Create_timeAscending":
                        if (string.Equals("Create_time", SortDescription1.Value.PropertyName))
                        {
                            if (SortDescription1.Value.Direction == ListSortDirection.Ascending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    case "Create_timeDescending":
                        if (string.Equals("Create_time", SortDescription1.Value.PropertyName))
                        {
                            if (SortDescription1.Value.Direction == ListSortDirection.Descending)
                            {
                                mode = "C1_Brush";
                                break;
                            }
                        }
                        mode = "C3_Brush";
                        break;
                    // An unrecognised or missing parameter is never highlighted.
                    default:
                        mode = "C3_Brush";
                        break;
                }
            }
            else
            {
                // A value that is not the window, or a missing CoursewareFilter view source, means
                // nothing is highlighted.
                mode = "C3_Brush";
            }
            // TryFindResource returns null instead of throwing when the chosen brush key is not
            // defined in the application resources.
            return Application.Current.TryFindResource(mode);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
