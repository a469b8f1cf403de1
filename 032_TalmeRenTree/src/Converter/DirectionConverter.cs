/*
 * Maps an SWDirection value to a FlowDirection, so a layout bound to it can be mirrored
 * horizontally. Left gives RightToLeft. Right, null and every other direction keep the LeftToRight
 * default. The converter is one-way.
 */
using TalmeRen.Enumerates;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TalmeRen.Tree.Converter
{
    public class DirectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FlowDirection flowDirection = FlowDirection.LeftToRight;
            if (value != null)
            {
                // The value is parsed by its string name, so both enum values and matching strings
                // work. A name outside SWDirection makes Enum.Parse throw ArgumentException.
                SWDirection swdirection = (SWDirection)Enum.Parse(typeof(SWDirection), value.ToString());
                switch (swdirection)
                {
                    case SWDirection.Left:
                        flowDirection = FlowDirection.RightToLeft;
                        break;

                    case SWDirection.Right:
                        flowDirection = FlowDirection.LeftToRight;
                        break;

                    case SWDirection.Top:
                        break;

                    case SWDirection.Bottom:
                        break;

                    case SWDirection.TopLeft:
                        break;

                    case SWDirection.TopRight:
                        break;

                    case SWDirection.BottomLeft:
                        break;

                    case SWDirection.BottomRight:
                        break;
                }
            }
            return flowDirection;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
