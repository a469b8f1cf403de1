/*
 * Declares the contract for handwriting recognizers: each takes ink as raw point lists or WPF
 * strokes plus a language string, and returns either the top recognized text or a set of alternate
 * strings.
 */
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;

namespace TalmeRen.Handwriting.Adapter
{
    internal interface IRecognizerAdapter
    {
        IEnumerable<string> GetRecognizationAlternates(IEnumerable<PointCollection> pointsEnumerable, string language);

        IEnumerable<string> GetRecognizationAlternates(StrokeCollection strokes, string language);

        string Recognize(IEnumerable<PointCollection> pointsEnumerable, string language);

        string Recognize(StrokeCollection strokes, string language);
    }
}
