/*
 * Maps a mark index to a colour index through a fixed table, for use as a one-way WPF binding
 * converter. Only marks 4, 5 and 8 get their own colours, numbered 1, 2 and 3.
 */
using System;
using System.Windows.Data;

namespace BribeRex.Converters
{
    /// <summary>
    /// 标记转为颜色
    /// </summary>
    public class MarkListBoxIndexConvertersColorLostboxIndex : IValueConverter
    {
        /// <summary>
        /// 标记转索引
        /// </summary>
        /// <param name="paramMarkIndex">标记或颜色索引</param>
        /// <returns>返回标记转索引</returns>
        public static int MarkIndexConvertersColorIndex(int paramMarkIndex)
        {
            int markIndex;
            // Each input except 4, 5 and 8 falls to colour 0, including negatives and values above
            // 8. For example, 5 gives 2 and 7 gives 0.
            switch (paramMarkIndex)
            {
                case 0:
                    { markIndex = 0; break; }
                case 1:
                    { markIndex = 0; break; }
                case 2:
                    { markIndex = 0; break; }
                case 3:
                    { markIndex = 0; break; }
                case 4:
                    { markIndex = 1; break; }
                case 5:
                    { markIndex = 2; break; }
                case 6:
                    { markIndex = 0; break; }
                case 7:
                    { markIndex = 0; break; }
                case 8:
                    { markIndex = 3; break; }
                default:
                    { markIndex = 0; break; }
            }
            return markIndex;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a boxed int, such as null, a string or a long, is treated as
            // mark 0, so the result is colour 0.
            return MarkIndexConvertersColorIndex((value as int?) ?? 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack is not supported, so bindings must be OneWay.
            throw new NotImplementedException();
        }
    }
}
