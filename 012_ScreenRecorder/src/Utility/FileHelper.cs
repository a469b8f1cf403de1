/*
 * Provides string and sequence helpers plus a timestamping log writer. EnsurePathValidate wraps a
 * path in double quotes unless it already starts and ends with one, and it finds the quote
 * characters with the generic FirstIndexOf and LastIndexOf extensions. StreamWriterWithTimestamp
 * is a StreamWriter that adds a local-time prefix to each string Write and WriteLine call.
 */
namespace ScreenRecorder.Utility
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    public static class FileHelper
    {
        #region 公共方法
        /// <summary>
        /// 确保路径合法性
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>合法返回1,不合法返回0</returns>
        public static int EnsurePathValidate(ref string path)
        {
            // The caller's variable is changed through ref. Only null or empty input returns 0;
            // every other path returns 1.
            int result = 0;//指明初始状态

            if (string.IsNullOrEmpty(path))
            {
                return result;
            }

            char findChar = '\"';

            // A path counts as already quoted when its first quote is at index 0 and its last
            // quote is at the final index. For the 8-character text "C:\a b" including its quotes,
            // these are indexes 0 and 7, so the path is left unchanged.
            if (path.FirstIndexOf(c => c == findChar) == 0 && path.LastIndexOf(c => c == findChar) == path.Length - 1)
            {
                result = 1;
                return result;
            }

            if (result == 0)
            {
                // Any other path gets a quote added at each end. For example, C:\a b becomes "C:\a
                // b", and a path with a quote only at its start gets another quote added before
                // it.
                path = "\"" + path + "\"";
                result = 1;
                return result;
            }

            return result;
        }


        /// <summary>
        /// 正序查询索引
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="predicate"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static int FirstIndexOf<T>(this IEnumerable<T> enumerable, Predicate<T> predicate)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException("enumerable");
            }
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            // Starting at -1 means the first element is index 0 after the increment. The sequence
            // is enumerated once, and the loop stops at the first match.
            int index = -1;

            foreach (T value in enumerable)
            {
                index++;

                if (predicate(value))
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// 反序查询索引
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="predicate"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static int LastIndexOf<T>(this IEnumerable<T> enumerable, Predicate<T> predicate)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException("enumerable");
            }
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }
            // A sequence that is already an IList<T> is used as it is. Anything else, such as a
            // string, is copied with ToList so it can be counted and walked backwards.
            IList<T> list = (enumerable as IList<T>) ?? enumerable.ToList<T>();
            // Starting from Count and decrementing before each test gives Count-1 for the last
            // element. For example, searching for 'x' in "axbx" returns 3.
            int index = list.Count();

            foreach (T value in list.Reverse<T>())
            {
                index--;

                if (predicate(value))
                    return index;
            }

            return -1;
        }

        #endregion 公共方法
    }

    public class StreamWriterWithTimestamp : StreamWriter
    {
        public StreamWriterWithTimestamp(Stream stream) : base(stream)
        {
        }

        private string GetTimestamp()
        {
            // Uses the local clock in a 24-hour format, giving a bracketed prefix followed by one
            // space.
            return "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] ";
        }

        public override void WriteLine(string value)
        {
            base.WriteLine(GetTimestamp() + value);
        }

        public override void Write(string value)
        {
            // Every Write call is stamped, so several Write calls on one line each get their own
            // prefix.
            base.Write(GetTimestamp() + value);
        }

    }
}
