/*
 * Adds one dependency property, SortDirection, to a plain Control so that a style or template can
 * bind to it and show an ascending or a descending sort.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace TalmeRen.FileExplorer.Extention
{
    class ListSortDecorator :Control
    {
        static ListSortDecorator()
        {
            // Points the default style key at this type, so the theme's style for
            // ListSortDecorator applies instead of the base Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListSortDecorator), new FrameworkPropertyMetadata(typeof(ListSortDecorator)));
        }

        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.Register("SortDirection", typeof(ListSortDirection),
                                        typeof(ListSortDecorator));

        public ListSortDirection SortDirection
        {
            get { return (ListSortDirection)GetValue(SortDirectionProperty); }
            set { SetValue(SortDirectionProperty, value); }
        }
    }
}
