/*
 * Recognizes handwriting through the InkAnalyzer API. The point-list overloads turn each point
 * list into one stroke and forward to the stroke overloads, which share AnalyzeInternal to build
 * and run an analyzer. Alternates come from all strokes merged into one, while Recognize analyzes
 * the strokes as given. Failures, including thrown exceptions, come back as null so a caller can
 * fall back to another recognizer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using TalmeRen.Handwriting.Core;
using TalmeRen.Handwriting.Model;
using System.Windows.Media;

namespace TalmeRen.Handwriting.Adapter
{
    internal class NewTabletKitRecognizerAdapter : IRecognizerAdapter
    {
        public IEnumerable<string> GetRecognizationAlternates(IEnumerable<PointCollection> pointsEnumerable, string language)
        {
            var strokeCollection = new StrokeCollection();
            foreach (var stroke in pointsEnumerable.Select(points => new Stroke(new StylusPointCollection(points))))
            {
                strokeCollection.Add(stroke);
            }
            return GetRecognizationAlternates(strokeCollection, language);
        }

        public IEnumerable<string> GetRecognizationAlternates(StrokeCollection strokes, string language)
        {
            try
            {
                // An empty collection returns null before any analyzer is made; a null collection
                // throws here, and the catch below turns that into null as well.
                if (!strokes.Any())
                {
                    return null;
                }
                //// strokes 中使一个数组
                var stylusPointCollection = new StylusPointCollection();
                // Every stroke's points are appended in order, so strokes of 10, 12 and 8 points
                // become a single 30-point stroke, and alternates are computed for one continuous
                // stroke.
                foreach (var stroke in strokes)
                {
                    stylusPointCollection.Add(new StylusPointCollection(stroke.StylusPoints));
                }
                var strokeCollection = new StrokeCollection();
                strokeCollection.Add(new Stroke(stylusPointCollection));
                using (var analyzer = AnalyzeInternal(strokeCollection, language))
                {
                    if (analyzer == null)
                    {
                        return null;
                    }
                    // Alternates are copied with ToList before the analyzer is disposed on leaving
                    // using.
                    return analyzer.GetAlternates().OfType<AnalysisAlternate>().Select(x => x.RecognizedString).ToList();
                }
            }
            catch
            {
            }
            return null;
        }

        public string Recognize(IEnumerable<PointCollection> pointsEnumerable, string language)
        {
            return Recognize(PointsToStrokesConverter.ConvertTo(pointsEnumerable), language);
        }

        /// <summary>
        /// Unlike the alternates path, the strokes are analyzed separately here; a null or empty
        /// collection or a failed analysis gives null.
        /// </summary>
        public string Recognize(StrokeCollection strokes, string language)
        {
            try
            {
                using (var analyzer = AnalyzeInternal(strokes, language))
                {
                    if (analyzer != null)
                    {
                        return analyzer.GetRecognizedString();
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// An analyzer is returned only when analysis succeeded, and the caller then owns and must
        /// dispose it; on failure it is disposed here and null is returned. Strokes are tagged as
        /// writing and given the language id from Constants.GetLanguageId before Analyze runs.
        /// </summary>
        private static InkAnalyzer AnalyzeInternal(StrokeCollection strokes, string language)
        {
            if (strokes == null || strokes.Count == 0)
            {
                return null;
            }
            var analyzer = new InkAnalyzer();
            analyzer.AddStrokes(strokes);
            analyzer.SetStrokesType(strokes, StrokeType.Writing);
            analyzer.SetStrokesLanguageId(strokes, Constants.GetLanguageId(language));
            if (analyzer.Analyze().Successful)
            {
                return analyzer;
            }
            analyzer.Dispose();
            return null;
        }
    }
}
