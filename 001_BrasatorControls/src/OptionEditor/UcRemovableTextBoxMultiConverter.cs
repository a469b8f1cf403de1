using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Brasator.Controls.OptionEditor
{
    /// <summary>
    /// "PopupVisibility": the remove button's popup is open while the mouse is over the box or over
    /// the popup itself.
    /// </summary>
    public class UcRemovableTextBoxMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((parameter as string) == "PopupVisibility")
            {
                return values.OfType<bool>().Any(v => v);
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
