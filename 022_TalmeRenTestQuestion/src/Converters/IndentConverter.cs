/*
 * Turns a TreeViewItem's nesting depth into a left-only Thickness, so deeper items are indented
 * further; the margin grows by 10 for each enclosing TreeViewItem.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TalmeRen.TestQuestion.Converters
{
    public class IndentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var margin = 10;
            var left = 0.0;

            var parent = value as TreeViewItem as UIElement;
            while (parent.GetType() != typeof(TreeView))
            {
                // The item itself is not counted, because the type check comes after the step up:
                // a top-level item gets 0, its child 10, a grandchild 20.
                parent = (UIElement)VisualTreeHelper.GetParent(parent);
                if (parent.GetType() == typeof(TreeViewItem))
                {
                    left = left + margin;
                }
            }

            return new Thickness(left, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
