/*
 * Picks the text brush for a register or login field. It returns red when the message in values[1]
 * contains any of the '|'-separated keywords in values[2], and otherwise returns the C8_Brush
 * resource found from the element in values[0].
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TalmeRen.Cloud.Converters.RegisterLogin
{
    public class ErrorMessageToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return null;
            }

            FrameworkElement ele = values[0] as FrameworkElement;

            // When values[0] is a FrameworkElement, the lookup goes through it so its local
            // resources apply.
            Brush NormalBrush = ele?.TryFindResource("C8_Brush") as Brush;

            string val;

            try
            {
                val = values[1].ToString();

                // RemoveEmptyEntries matters because IndexOf with an empty string returns 0, so an
                // empty keyword from text such as a||b would turn every message red.
                string[] strArr = values[2].ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < strArr.Length; i++)
                {
                    if (val.ToString().IndexOf(strArr[i]) > -1)
                    {
                        return Brushes.Red;
                    }
                }

                return NormalBrush;

            }
            catch (Exception ex)
            {
                // A null message or keyword list throws on ToString and falls back to the normal
                // brush.
                return NormalBrush;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();

        }
    }
}
