// Stand-in for the Microsoft.Ink handwriting recognizers of Windows (Tablet PC), which can't be had
// here. Only the members that 003's OldTabletKitRecognizerAdapter calls. No recognizer is installed,
// so GetDefaultRecognizer throws as Windows does without one, and the caller moves on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Ink
{
    public enum RecognitionModes
    {
        None = 0
    }

    public enum RecognitionStatus
    {
        NoError = 0,
        NoInk = 2
    }

    /// <summary>Ink loaded from the serialized strokes that WPF saves.</summary>
    public class Ink : IDisposable
    {
        public Strokes Strokes { get; private set; } = new Strokes(new System.Windows.Ink.StrokeCollection());

        public void Load(byte[] data)
        {
            Strokes = new Strokes(new System.Windows.Ink.StrokeCollection(new MemoryStream(data)));
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas the Tablet PC Ink releases the ink object it
        /// wraps.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Strokes
    {
        internal Strokes(System.Windows.Ink.StrokeCollection strokes)
        {
            Collection = strokes;
        }

        internal System.Windows.Ink.StrokeCollection Collection { get; }

        public int Count => Collection.Count;
    }

    public class Recognizers
    {
        public Recognizer GetDefaultRecognizer(int languageId)
        {
            // The language id only goes into the message: every call throws, even for a language
            // Windows has a recognizer for.
            throw new InvalidOperationException("No handwriting recognizer is installed for language " + languageId + ".");
        }
    }

    public class Recognizer
    {
        public RecognizerContext CreateRecognizerContext() => new RecognizerContext();
    }

    public class RecognizerContext : IDisposable
    {
        public RecognitionModes RecognitionFlags { get; set; }

        public Strokes Strokes { get; set; }

        /// <summary>Recognizes nothing: the top alternate is the empty string.</summary>
        public RecognitionResult Recognize(out RecognitionStatus recognitionStatus)
        {
            if (Strokes == null || Strokes.Count == 0)
            {
                recognitionStatus = RecognitionStatus.NoInk;
                return null;
            }
            recognitionStatus = RecognitionStatus.NoError;
            return new RecognitionResult(new RecognitionAlternate(string.Empty));
        }

        public void Dispose()
        {
        }
    }

    public class RecognitionResult
    {
        internal RecognitionResult(RecognitionAlternate topAlternate)
        {
            TopAlternate = topAlternate;
        }

        public RecognitionAlternate TopAlternate { get; }

        /// <summary>
        /// The collection holds only the top alternate, where the Tablet PC recognizer can list
        /// several ranked alternates.
        /// </summary>
        public RecognitionAlternates GetAlternatesFromSelection() => new RecognitionAlternates(TopAlternate);
    }

    public class RecognitionAlternates : IEnumerable
    {
        private readonly List<RecognitionAlternate> alternates;

        internal RecognitionAlternates(params RecognitionAlternate[] alternates)
        {
            this.alternates = new List<RecognitionAlternate>(alternates);
        }

        public IEnumerator GetEnumerator() => alternates.GetEnumerator();
    }

    public class RecognitionAlternate
    {
        private readonly string text;

        internal RecognitionAlternate(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }
}
