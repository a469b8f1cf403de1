using System;
using System.Globalization;
using System.Windows.Data;

namespace TalmeRen.Utilities.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //We check to see if the field we are trying to convert is the right type
            var val = false;
            // Input that is not a bool, including null, returns DoNothing, which leaves the target
            // untouched instead of throwing.
            if (value is bool)
            {
                //we set val to be the value we are converting
                val = (bool)value;
            }
            else
            {
                return System.Windows.Data.Binding.DoNothing;
            }
            //If its a true we return false and vice versa
            return !val;
        }
        /// <summary>
        /// This is the same negation as Convert, so a two-way binding round-trips.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //same happens here
            var val = false;
            if (value is bool)
            {
                val = (bool)value;
            }
            else
            {
                return System.Windows.Data.Binding.DoNothing;
            }
            return !val;
        }
    }
}
