/*
 * Gives the 1-based position of values[0] inside the collection in values[1]. Without a collection
 * it returns DependencyProperty.UnsetValue, so the target falls back to its default.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BribeRex.Converters.MediaItem
{
    public class IndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[1] == null || values[1] == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;
            // dynamic resolves IndexOf at run time against the collection's actual type. An item
            // not in a standard list gets -1 from IndexOf, so the result is 0.
            dynamic objlist = values[1];
            dynamic item = values[0];
            //这里是将索引转换为从1开始
            return (int)(objlist.IndexOf(item) + 1);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
