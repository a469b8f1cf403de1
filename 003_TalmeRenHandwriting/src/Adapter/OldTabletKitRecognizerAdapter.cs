/*
 * Recognizes handwriting through the older Microsoft.Ink recognizer API. WPF strokes are saved to
 * an in-memory stream and loaded into a Microsoft.Ink Ink object, because the two libraries use
 * separate stroke types. A recognizer context for the language then produces a RecognitionResult.
 * Recognize takes its top alternate, while GetRecognizationAlternates first merges all strokes
 * into one and lists every alternate. Exceptions and recognition errors become null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using Microsoft.Ink;
using TalmeRen.Handwriting.Core;
using TalmeRen.Handwriting.Model;
using System.Windows.Media;

namespace TalmeRen.Handwriting.Adapter
{
    internal class OldTabletKitRecognizerAdapter : IRecognizerAdapter
    {
        public IEnumerable<string> GetRecognizationAlternates(IEnumerable<PointCollection> pointsEnumerable, string language)
        {
            return GetRecognizationAlternates(PointsToStrokesConverter.ConvertTo(pointsEnumerable), language);
        }

        public IEnumerable<string> GetRecognizationAlternates(StrokeCollection strokes, string language)
        {
            try
            {
                if (!strokes.Any())
                {
                    return null;
                }
                // strokes 中使一个数组
                var stylusPointCollection = new StylusPointCollection();
                // As in the InkAnalyzer adapter, the points of all strokes are joined in order
                // into one stroke before recognition.
                foreach (var stroke in strokes)
                {
                    stylusPointCollection.Add(new StylusPointCollection(stroke.StylusPoints));
                }
                var result = RecognizeInternal(new StrokeCollection { new Stroke(stylusPointCollection) }, language);
                if (result != null)
                {
                    // Each alternate's ToString gives its text. ToList builds the list inside the
                    // try, so any error during the conversion is caught here rather than surfacing
                    // later in the caller.
                    return result.GetAlternatesFromSelection().Cast<RecognitionAlternate>().Select(recognitionAlternate => recognitionAlternate.ToString()).ToList();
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

        public string Recognize(StrokeCollection strokes, string language)
        {
            try
            {
                var result = RecognizeInternal(strokes, language);
                if (result != null)
                {
                    return result.TopAlternate.ToString();
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Null or empty input returns null before any Microsoft.Ink object is created.
        /// </summary>
        private static RecognitionResult RecognizeInternal(StrokeCollection strokes, string language)
        {
            if (strokes == null || strokes.Count == 0)
            {
                return null;
            }
            var memoryStream = new MemoryStream();
            // Save writes the strokes in ISF, the serialized ink format that Ink.Load reads, and
            // this carries them across to Microsoft.Ink.
            strokes.Save(memoryStream);
            using (var ink = new Ink())
            {
                ink.Load(memoryStream.ToArray());
                // The default recognizer for the language id is used; RecognitionModes.None
                // applies no extra recognition constraints.
                using (var recognizerContext = new Microsoft.Ink.Recognizers().GetDefaultRecognizer(Constants.GetLanguageId(language)).CreateRecognizerContext())
                {
                    recognizerContext.RecognitionFlags = RecognitionModes.None;
                    recognizerContext.Strokes = ink.Strokes;
                    RecognitionStatus recognitionStatus;
                    var result = recognizerContext.Recognize(out recognitionStatus);
                    // Any status other than NoError yields null, so callers treat partial or
                    // failed recognition the same as no result.
                    return recognitionStatus == RecognitionStatus.NoError ? result : null;
                }
            }
        }
    }
}
