/*
 * Turns a TreeViewItem's nesting depth into a left margin by climbing the visual tree to the
 * enclosing TreeView and adding 10 pixels for each TreeViewItem passed on the way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TalmeRen.Cloud.Converters
{
    public class IndentConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double step = 10;//相邻层两个TreeViewItem之间的距离
            double indent = 0;//indent表示最顶层的TreeViewItem距离最左边的距离
            var item = value as TreeViewItem;
            UIElement element = item;
            // The item itself is never counted because each check runs after moving to the parent,
            // so a top-level item gets 0 and a grandchild of a root item gets 20.
            while (element.GetType() != typeof(TreeView))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                if (element.GetType() == typeof(TreeViewItem)) { indent += step; }
            }
            return new Thickness(indent, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    
    }
}
