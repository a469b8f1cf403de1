/*
 * Decides whether a control for a cloud file shows, from the bound object's type and the binding's
 * converter parameter. A SWCloudFile is tested on its IntState text and IntCoursewareType
 * according to the parameter. A SWWebCloudFile always shows, and anything else, including null, is
 * collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using TalmeRen.Entity.Cloud;

namespace TalmeRen.Cloud.Converters
{
    public class IntCoursewareTypeToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result;
            // SWCloudFile is tested first, so an object matching both type checks takes this
            // branch.
            if (value is SWCloudFile)
            {
                //下载资源
                SWCloudFile swf = value as SWCloudFile;

                // The parameter is read with an as cast, so a non-string parameter acts like no
                // parameter and falls to the last branch.
                if (string.Equals(parameter as string,"1", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Parameter "1": visible only when IntState is "2".
                    if (string.Equals(swf.IntState,"2", StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = Visibility.Visible;
                    }
                    else
                    {
                        result = Visibility.Collapsed;
                    }
                }
                else if (string.Equals(parameter as string, "2", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Parameter "2" needs both IntState "1" and IntCoursewareType 0, so a file in
                    // state "1" with type 1 is collapsed.
                    if (string.Equals(swf.IntState, "1", StringComparison.CurrentCultureIgnoreCase) && swf.IntCoursewareType==0)
                    {
                        result = Visibility.Visible;
                    }
                    else
                    {
                        result = Visibility.Collapsed;
                    }
                }
                else if (string.Equals(parameter as string, "3", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Parameter "3" shows for state "1" and "4" is its exact opposite, so two
                    // controls bound with "3" and "4" never show together.
                    if (string.Equals(swf.IntState, "1", StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = Visibility.Visible;
                    }
                    else
                    {
                        result = Visibility.Collapsed;
                    }
                }
                else if (string.Equals(parameter as string, "4", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (string.Equals(swf.IntState, "1", StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = Visibility.Collapsed;
                    }
                    else
                    {
                        result = Visibility.Visible;
                    }
                }
                else
                {
                    // With no recognised parameter, only IntCoursewareType 0 shows, whatever the
                    // state.
                    if (swf.IntCoursewareType==0)
                    {
                        result = Visibility.Visible;
                    }
                    else
                    {
                        result = Visibility.Collapsed;
                    }
                }
            }
            //备课资源
            else if (value is SWWebCloudFile)
            {
                result = Visibility.Visible;
            }
            else
            {
                result = Visibility.Collapsed;
                
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
