/*
 * Picks a file icon from a type value, which may be a file suffix or a numeric courseware code. It
 * tests the value's lowercased text against the suffix lists in GlobalVariables.SWFileSuffix and
 * returns a DrawingImage from the application resources.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using TalmeRen.Entity;
namespace TalmeRen.Cloud.Converters
{
    public class IntCoursewareTypeToImageConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Branches are tried in order and the first match wins: text and teaching documents,
            // then pictures, then video, audio and Flash, then the codes "0" and "1". Anything
            // else gets the document icon.
            DrawingImage result = null;

            //Swf

            if (GlobalVariables.SWFileSuffix.ArrStrTxt.Contains(string.Format("{0}", value).ToLower()) ||
                GlobalVariables.SWFileSuffix.ArrTeachingDocument.Contains(string.Format("{0}", value).ToLower()))
            {
                // Only the value is lowercased before the list lookups, so a suffix matches only a
                // list entry stored in lowercase.
                result = Application.Current.Resources["drawingImage_icon_wend"] as DrawingImage;
            }
            else if (GlobalVariables.SWFileSuffix.ArrStrPictur.Contains(string.Format("{0}", value).ToLower()))
            {
                result = Application.Current.Resources["drawingImage_icon_tuptb"] as DrawingImage;
            }
            else if (GlobalVariables.SWFileSuffix.ArrStrVideo.Contains(string.Format("{0}", value).ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrAudio.Contains(string.Format("{0}", value).ToLower())
                || GlobalVariables.SWFileSuffix.ArrStrFlash.Contains(string.Format("{0}", value).ToLower()))
            {
                result = Application.Current.Resources["drawingImage_icon_spwj"] as DrawingImage;
            }
            else if (string.Equals(string.Format("{0}", value), "0", StringComparison.CurrentCultureIgnoreCase) || string.Equals(string.Format("{0}", value), ".xbdx", StringComparison.CurrentCultureIgnoreCase))//课件
            {
                // "0" and ".xbdx" are compared ignoring case without lowercasing, so ".XBDX" also
                // lands here.
                result = Application.Current.Resources["drawingImage_icon_kejian"] as DrawingImage;
            }
            else if (string.Equals(string.Format("{0}", value), "1", StringComparison.CurrentCultureIgnoreCase) || string.Equals(string.Format("{0}", value), ".xbdx", StringComparison.CurrentCultureIgnoreCase))
            {
                result = Application.Current.Resources["drawingImage_icon_xinjwjjia"] as DrawingImage;
            }
            else
            {
                // Because of the as cast, each resource lookup yields null if the key is missing
                // or holds something other than a DrawingImage.
                result = Application.Current.Resources["drawingImage_icon_wend"] as DrawingImage;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
