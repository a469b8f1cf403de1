/*
 * Translates SWDottedStyle into a WPF dash array and back. Convert emits a new DoubleCollection
 * for each dashed style and null for None. ConvertBack rebuilds a collection from its text form
 * and recognises the three patterns by their count and entries. Dash arrays that match none of
 * these patterns read back as None.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.Converters.ShapeItem
{
    /// <summary>
    /// Maps a dash style to a stroke dash pattern and back; the two directions use the same
    /// numbers and round-trip.
    /// </summary>
    public class DottedStyleToDashArrayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a value whose runtime type is exactly SWDottedStyle is converted. A boxed int
            // or a string with the same meaning is ignored with Binding.DoNothing.
            if (value == null || value.GetType() != typeof(SWDottedStyle))
            {
                return Binding.DoNothing;
            }
            var result = (SWDottedStyle)Enum.Parse(typeof(SWDottedStyle), value.ToString());
            switch (result)
            {
                case SWDottedStyle.None:
                    // A null dash array draws a solid stroke, which is how None is shown.
                    return null;
                case SWDottedStyle.Type1:
                    return new DoubleCollection() {4, 2};
                case SWDottedStyle.Type2:
                    return new DoubleCollection() {6, 2};
                case SWDottedStyle.Type3:
                    return new DoubleCollection() {6, 2, 2, 2};
                default:
                    // An undefined enum value leaves the target unchanged.
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, which is the solid stroke Convert gives for None, maps back to None
            // here, as does any other type.
            if (value == null || value.GetType() != typeof(DoubleCollection))
            {
                return SWDottedStyle.None;
            }
            // Parsing the collection's text form gives the numbers that are compared against the
            // patterns.
            var doubleCollection = DoubleCollection.Parse(value.ToString());
            if (doubleCollection.Count == 2)
            {
                // Matches within 0.0001 to absorb floating error; {4,2} maps to Type1, as
                // Convert produces.
                if (Math.Abs(doubleCollection[0] - 4) < 0.0001 && Math.Abs(doubleCollection[1] - 2) < 0.0001)
                {
                    return SWDottedStyle.Type1;
                }
                else if (Math.Abs(doubleCollection[0] - 6) < 0.0001 && Math.Abs(doubleCollection[1] - 2) < 0.0001)
                {
                    return SWDottedStyle.Type2;
                }
            }
            // Any pattern not matched here becomes None.
            if (doubleCollection.Count == 4)
            {
                if (Math.Abs(doubleCollection[0] - 6) < 0.0001 &&
                    Math.Abs(doubleCollection[1] - 2) < 0.0001 &&
                    Math.Abs(doubleCollection[2] - 2) < 0.0001 &&
                    Math.Abs(doubleCollection[3] - 2) < 0.0001)
                {
                    return SWDottedStyle.Type3;
                }
            }
            return SWDottedStyle.None;
        }
    }
}
