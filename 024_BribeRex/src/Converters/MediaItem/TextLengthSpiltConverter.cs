/*
 * Cuts text to a width limit given by the parameter and adds an ellipsis. GetTextLen measures the
 * whole string, and only when it exceeds the limit does GetTextByLen copy characters until the
 * limit is spent. A null value becomes an empty string, and a missing or non-integer parameter
 * returns the value untouched.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace BribeRex.Converters.MediaItem
{
    public class TextLengthSpiltConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";
            if (parameter == null)
                return value;
            if (int.TryParse(parameter.ToString(), out int result))
            {
                string str = value.ToString();
                if (GetTextLen(str) <= result)
                    return str;
                else
                    return GetTextByLen(str, result) + "...";
            }
            else
                return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 获取长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int GetTextLen(string str)
        {
            // Each character is encoded to ASCII bytes. Each byte scores 1, or 2 when it equals
            // 63.
            ASCIIEncoding code = new ASCIIEncoding();
            int sum = 0;
            foreach (byte b in code.GetBytes(str))
            {
                //这是中文//这是其他
                if (b == 63)
                {
                    sum += 2;
                }
                else
                {
                    sum += 1;
                }
            }

            return sum;
        }

        /// <summary>
        /// 根据长度拆取字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private string GetTextByLen(string str, int len)
        {
            StringBuilder builder = new StringBuilder();
            // Characters above 127 cost 2 and others cost 1, and copying stops once the budget
            // reaches zero or below. A wide character can therefore run one unit past the limit.
            // With len 4, abc followed by two wide characters keeps abc and the first wide one,
            // since the budget goes 3, 2, 1, then -1.
            for (int i = 0; i < str.Length; i++)
            {
                if (len <= 0)
                    break;
                builder.Append(str[i]);
                if (str[i] > 127)
                    len -= 2;
                else
                    len--;
            }

            return builder.ToString();
        }
    }
}
