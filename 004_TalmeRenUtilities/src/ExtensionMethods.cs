using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Ink;
using System.Windows;
using System.Globalization;

namespace TalmeRen.Utilities
{
    public static class ExtensionMethods
    {

        #region 字符串转换
        /// <summary>
        /// 路径分隔符
        /// </summary>
        public const string SP = "!0%o#!";

        /// <summary>
        /// ReplaceSpaceInPath swaps spaces for this tag and RestorePath turns it back. A path that
        /// already contains the tag text comes back with a space in its place.
        /// </summary>
        public const string SplitTag = "$Split$";

        /// <summary>
        /// 计算字符串集合中包含字符的总数
        /// </summary>
        public static int CharCount(this IEnumerable<string> lstStr)
        {
            int iCount = 0;
            if (lstStr != null)
            {
                foreach (string es in lstStr)
                {
                    // The count is in UTF-16 code units. A null element throws
                    // NullReferenceException.
                    iCount += es.ToCharArray().Length;
                }
            }
            return iCount;
        }

        /// <summary>
        /// 字符串转换为字符串集合 路径分隔符：!0%o#!
        /// </summary>
        public static string[] SplitArray(this string str)
        {
            string[] array = null;
            if (str != null)
            {
                // Empty entries are kept, so "a!0%o#!!0%o#!b" splits into "a", "" and "b". A null
                // input returns null rather than an empty array.
                array = str.Split(new string[] { SP }, StringSplitOptions.None);
            }
            return array;
        }

        public static Rect ToRect(this object obj)
        {
            Rect result = default(Rect);
            if (obj != null)
            {
                // Rect.Parse expects text such as "0,0,10,20". For null, the result is a zero-size
                // rect at the origin, not Rect.Empty.
                result = Rect.Parse(obj.ToString());
            }
            return result;
        }

        public static Guid ToGuid(this object obj)
        {
            Guid result = default(Guid);
            if (obj != null)
            {
                // Unlike the TryParse-based converters, malformed text throws FormatException
                // here.
                result = Guid.Parse(obj.ToString());
            }
            return result;
        }

        public static int ToInt32(this object obj)
        {
            int iResult = 0;
            if (obj != null)
            {
                // Convert.ToInt32 throws on non-numeric strings. It rounds doubles to even, so 2.5
                // becomes 2.
                iResult = Convert.ToInt32(obj);
            }
            return iResult;
        }

        public static double ToDouble(this object obj)
        {
            double dResult = 0.0;
            if (obj != null)
            {
                // Parsing uses the current culture, and a failed parse leaves 0.
                double.TryParse(obj.ToString(), out dResult);
            }
            return dResult;
        }

        public static bool ToBool(this object obj)
        {
            bool bResult = false;
            if (obj != null)
            {
                // The parse accepts only "true" or "false" in any letter case, so "1" yields
                // false.
                bool.TryParse(obj.ToString(), out bResult);
            }
            return bResult;
        }

        public static float ToFloat(this object obj)
        {
            float fResult = 0;
            if (obj != null)
            {
                float.TryParse(obj.ToString(), out fResult);
            }
            return fResult;
        }

        /// <summary>
        /// 转换PING服务器返回的时间格式
        /// </summary>
        public static string FormatCSTDate(this string date)
        {
            try
            {
                string format = "ddd MMM dd HH:mm:ss CST yyyy";
                // The uppercase letters C, S and T are not format specifiers, so "CST" must appear
                // literally. No time zone offset is applied.
                DateTime d = DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
                // The "/" is the current culture's date separator, so the output can differ
                // between cultures.
                return d.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (Exception)
            {
                return date;
            }
        }

        /// <summary>
        /// 保留几位小数
        /// </summary>
        public static double Round(this double num, int round)
        {
            return Math.Round(num, round);
        }

        /// <summary>
        /// object→Double并四舍五入保留两位小数
        /// </summary>
        public static double RoundDouble(this object num)
        {
            return Math.Round(num.ToDouble(), 2);
        }


        #endregion


        #region 笔迹与字符串转换
        /// <summary>
        /// 判断string类型的时候，为null，则转为空串""
        /// (如果该string为null，则执行.ToString()方法的时候，会抛出NullReferenceException。) 
        /// </summary>
        public static string NullToString(this string str)
        {
            if (str == null)
            {
                str = "";
            }
            return str;
        }

        /// <summary>
        /// Stroke转换为字符串
        /// </summary>
        public static string StrokeToString(this Stroke stroke)
        {
            var strokeCollectionConverter = new StrokeCollectionConverter();
            var srokeCollection = new StrokeCollection();
            srokeCollection.Add(stroke);
            // The stroke is serialized as a one-element collection, which is the form
            // StringToStroke expects.
            return strokeCollectionConverter.ConvertTo(srokeCollection, typeof(string))?.ToString();
        }

        /// <summary>
        /// 字符串转换为Stroke
        /// </summary>
        public static Stroke StringToStroke(this string str)
        {
            Stroke stroke = null;
            var strokeCollectionConverter = new StrokeCollectionConverter();
            if (strokeCollectionConverter.CanConvertFrom(typeof(string)))
            {
                var srokeCollection = (StrokeCollection)strokeCollectionConverter.ConvertFrom(str);

                // Only a string holding exactly one stroke converts. Zero or several strokes
                // return null.
                if (srokeCollection != null && srokeCollection.Count == 1)
                {
                    stroke = srokeCollection[0];
                }
            }
            return stroke;
        }

        #endregion 笔迹与字符串转换

        #region 枚举转换

        /// <summary>
        /// 根据枚举的成员名获取枚举值
        /// </summary>
        public static T StringToEnum<T>(this object str)
        {
            // Enum.Parse accepts a member name or a numeric string, case-sensitively. An unknown
            // name throws ArgumentException, and a null argument throws before the parse.
            T _state = (T)Enum.Parse(typeof(T), str.ToString());
            if (_state != null)
            {
                return _state;
            }
            return default(T);
        }

        #endregion 枚举转换
        /// <param name="angle">角度</param>
        public static Vector Rotate(this Vector v, double angle)
        {
            System.Windows.Media.Matrix matrix = System.Windows.Media.Matrix.Identity;
            // Matrix.Rotate takes degrees. Under this matrix, (1,0) rotated by 90 becomes (0,1).
            matrix.Rotate(angle);
            System.Windows.Vector vector = System.Windows.Vector.Multiply(v, matrix);

            return vector;
        }

        public static Point GetPointOnEdges(this Rect bounds, Vector vector)
        {
            Point center = bounds.Center();

            vector.Normalize();
            // The code scales the unit direction until it reaches a left or right edge. If that
            // point lies within half the height, the ray exits through a side. Otherwise it is
            // rescaled to reach the top or bottom. For a 100x50 rect with direction (1,1), dx≈70.7
            // gives off (50,50), and 50 exceeds 25. The second step gives dy≈35.4, so the result
            // is center+(25,25).
            double dx = bounds.Width / 2 / Math.Abs(vector.X);
            Vector off = vector * dx;
            if (Math.Abs(off.Y) <= bounds.Height / 2)
            {
                return center + off;
            }

            // For a vertical vector, X is 0 and dx is infinite, which makes off.Y infinite and
            // always sends the calculation here.
            double dy = bounds.Height / 2 / Math.Abs(vector.Y);

            return center + (vector * dy);
        }

        public static Point Center(this Rect rect)
        {
            return new Point((rect.TopLeft.X + rect.BottomRight.X) / 2, (rect.TopLeft.Y + rect.BottomRight.Y) / 2);

        }


        /// <summary>
        /// 判断浮点数相等（默认精度差为0.0000001，及两个浮点数小数点前7位相同，也可自行指定精度比较）
        /// </summary>
        /// <param name="tolerance">判断精度（默认0.0000001）</param>
        public static bool Equal(this double value1, double value2, double tolerance = 0.0000001)
        {
            // The comparison is strict. A difference of exactly the tolerance counts as unequal.
            return Math.Abs(value1 - value2) < tolerance;
        }

        /// <summary>
        /// 字符串加双引号
        /// </summary>
        public static string AddQuote(this string str)
        {
            // Quotes already inside str are not escaped.
            return "\"" + str + "\"";
        }

        /// <summary>
        /// 替换带空格路径的空格
        /// </summary>
        public static string ReplaceSpaceInPath(this string path)
        {
            return path.Replace(" ", SplitTag);
        }

        /// <summary>
        /// 还原带空格路径
        /// </summary>
        public static string RestorePath(this string path)
        {
            return path.Replace(SplitTag, " ");
        }

        /// <summary>
        /// 字符串转换为BASE64字符
        /// </summary>
        public static string ToBase64String(this string str)
        {
            // Base64 here is always UTF-8, while EncryptionHelper.Base64Encode lets the caller
            // choose the encoding.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }


        /// <summary>
        /// 从BASE64读取字符
        /// </summary>
        public static string Base64ToString(this string base64String)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64String));
        }

        public static void OnStopwatch(Action action)
        {
            //计时器
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            // If action throws, the stopwatch is never stopped and nothing is written.
            action.Invoke();
            stopwatch.Stop();
            ConsoleHelper.WriteLine("代码段执行耗时：" + stopwatch.ElapsedMilliseconds);
        }

    }
}
