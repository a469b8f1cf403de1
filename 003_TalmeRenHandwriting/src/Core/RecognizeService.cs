/*
 * Chooses among the recognizer adapters and adds language fallback on top. The static constructor
 * registers the Microsoft.Ink adapter before the InkAnalyzer one, and each query asks them in that
 * order, stopping at the first non-null answer. GetRecognizationResult retries alternates under a
 * fixed chain of other language strings while the only result is an empty string.
 * PointsToStrokesConverter turns point lists into strokes, one stroke per list, and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using TalmeRen.Handwriting.Adapter;
using TalmeRen.Handwriting.Model;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace TalmeRen.Handwriting.Core
{
    public static class RecognizeService
    {
        /// <summary>
        /// Adapter order matters: index 0 is asked first, and the last entry is the one whose load
        /// errors TryGetAlternates lets escape.
        /// </summary>
        private readonly static List<IRecognizerAdapter> Recognizers = new List<IRecognizerAdapter>();

        static RecognizeService()
        {
            try
            {
                Recognizers.Add(new OldTabletKitRecognizerAdapter());//windows7下可用
            }
            catch
            { }
            try
            {
                Recognizers.Add(new NewTabletKitRecognizerAdapter());//windows10下可用
            }
            catch
            { }
        }

        public static IEnumerable<string> GetRecognizationAlternates(IEnumerable<PointCollection> pointsEnumerable, string language)
        {
            return GetRecognizationAlternates(PointsToStrokesConverter.ConvertTo(pointsEnumerable), language);
        }

        public static IEnumerable<string> GetRecognizationAlternates(StrokeCollection strokes, string language)
        {
            try
            {
                // Select is lazy, so FirstOrDefault stops at the first adapter that returns a
                // non-null list, and it gives null when all adapters return null. A
                // FileLoadException that escapes from the last adapter becomes an empty list.
                return Recognizers.Select(recognizer => TryGetAlternates(recognizer, strokes, language)).FirstOrDefault(results => results != null);
            }
            catch (System.IO.FileLoadException ex)
            {
                //新增异常处理
                return new List<string>();
            }
        }

        /// <summary>
        /// A load error from any adapter but the last counts as null, so the next adapter is tried.
        /// </summary>
        private static IEnumerable<string> TryGetAlternates(IRecognizerAdapter recognizer, StrokeCollection strokes, string language)
        {
            try
            {
                return recognizer.GetRecognizationAlternates(strokes, language);
            }
            catch (System.IO.FileLoadException)
            {
                // Rethrowing only for the last adapter makes a load failure with no adapter left
                // end as an empty list in the caller, while plain no-result cases stay null.
                if (recognizer == Recognizers[Recognizers.Count - 1])
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// 检查结果是否可用
        /// </summary>
        /// <returns>是否有效</returns>
        /// <param name="results">结果集</param>
        private static bool CheckResultAvaliable(String[] results)
        {
            // Only a single empty-string result counts as unusable; null, an empty list or several
            // results all pass.
            if (results != null && results.Count() == 1 && results[0] == String.Empty)//EN仅1个结果,且结果为空
            {
                return false;
            }
            return true;
        }

        public static IEnumerable<string> GetRecognizationResult(StrokeCollection strokes, string language)
        {
            try
            {
                var results = GetRecognizationAlternates(strokes, language);//获取识别结果
                String[] resultsTemp = results != null ? results.ToArray() : null;//临时数据
                // Example: starting from "fr" with a single empty result, the loop tries "ko",
                // "English", "zh-CHT", "zh-CHS" and "中文" in turn, stopping at the first usable
                // result. A language outside the chain, including "中文", ends the loop, and the
                // last results are returned even if they are still empty.
                while (!CheckResultAvaliable(resultsTemp))//循环判断是否可以获取到值
                {
                    if (language == "en")
                    {
                        language = "en-us";
                    }
                    else if (language == "en-us")
                    {
                        language = "fr";
                    }
                    else if (language == "fr")
                    {
                        language = "ko";
                    }
                    else if (language == "ko")
                    {
                        language = "English";
                    }
                    else if (language == "English")
                    {
                        language = "zh-CHT";
                    }
                    else if (language == "zh-CHT")
                    {
                        language = "zh-CHS";
                    }
                    else if (language == "zh-CHS")//简体中文
                    {
                        language = "中文";
                    }
                    else
                    {
                        break;
                    }
                    results = GetRecognizationAlternates(strokes, language);//获取识别结果
                    resultsTemp = results != null ? results.ToArray() : null;//临时数据
                }
                // The logged language is the last one tried, whether or not its result was usable.
                ConsoleHelper.WriteLine("识别成功 " + language);
                return results;
            }
            catch (System.IO.FileLoadException ex)
            {
                return new List<string>();
            }
        }

        public static string Recognize(StrokeCollection strokes, string language)
        {
            // As in the alternates path, adapters are asked in order and the first non-null text
            // wins; the result is null when every adapter returns null.
            return Recognizers.Select(recognizer => recognizer.Recognize(strokes, language)).FirstOrDefault(text => text != null);
        }

        public static string Recognize(IEnumerable<PointCollection> pointsEnumerable, string language)
        {
            return Recognize(PointsToStrokesConverter.ConvertTo(pointsEnumerable), language);
        }
    }

    public static class PointsToStrokesConverter
    {
        /// <summary>
        /// 坐标序列 转化为笔画集合
        /// </summary>
        /// <param name="pointsEnumerable"></param>
        /// <returns></returns>
        public static StrokeCollection ConvertTo(IEnumerable<PointCollection> pointsEnumerable)
        {
            var strokeCollection = new StrokeCollection();
            // Each point list becomes its own stroke. WPF's Stroke rejects an empty point
            // collection, so every list needs at least one point.
            foreach (var stroke in pointsEnumerable.Select(points => new Stroke(new StylusPointCollection(points))))
            {
                strokeCollection.Add(stroke);
            }
            return strokeCollection;
        }

        /// <summary>
        /// 笔画集合 转化为坐标序列
        /// </summary>
        /// <param name="strokes"></param>
        /// <returns></returns>
        public static IEnumerable<PointCollection> ConvertBack(StrokeCollection strokes)
        {
            // The explicit cast keeps only the X and Y of each stylus point, so pressure is
            // dropped; ToArray builds all point lists at once instead of on enumeration.
            return strokes.Select(stroke => new PointCollection((System.Windows.Point[])stroke.StylusPoints)).ToArray();
        }
    }
}
