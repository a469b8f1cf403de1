// Stand-in for the ink analysis engine of Windows (InkAnalyzer, IAWinFX), which can't be had here.
// Only the members that 003's NewTabletKitRecognizerAdapter and 026's ShapeRecognitionCanvas call.
// It keeps the strokes handed to it and groups them as the engine does, but recognizes nothing:
// handwriting gives an empty string, and every drawing stroke is a drawing node of shape "Other".
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace System.Windows.Ink
{
    public enum StrokeType
    {
        Unspecified,
        Writing,
        Drawing
    }

    public class AnalysisStatus
    {
        public bool Successful { get; internal set; }
    }

    public class ResultsUpdatedEventArgs : EventArgs
    {
        public ResultsUpdatedEventArgs(AnalysisStatus status)
        {
            Status = status;
        }

        public AnalysisStatus Status { get; }
    }

    public class AnalysisAlternate
    {
        public AnalysisAlternate(string recognizedString)
        {
            RecognizedString = recognizedString;
        }

        public string RecognizedString { get; }
    }

    public class AnalysisAlternateCollection : IEnumerable
    {
        private readonly List<AnalysisAlternate> alternates;

        internal AnalysisAlternateCollection(IEnumerable<AnalysisAlternate> alternates)
        {
            this.alternates = alternates.ToList();
        }

        public IEnumerator GetEnumerator() => alternates.GetEnumerator();
    }

    public class ContextNode
    {
        internal ContextNode(StrokeCollection strokes, IEnumerable<ContextNode> subNodes)
        {
            Strokes = strokes;
            SubNodes = subNodes.ToList();
        }

        public StrokeCollection Strokes { get; }

        public IList<ContextNode> SubNodes { get; }
    }

    public class InkDrawingNode : ContextNode
    {
        internal InkDrawingNode(StrokeCollection strokes) : base(strokes, Enumerable.Empty<ContextNode>())
        {
        }

        /// <summary>No shape is recognized here.</summary>
        public string GetShapeName() => "Other";

        public Shapes.Shape GetShape() => null;
    }

    public class InkAnalyzer : IDisposable
    {
        private readonly Dispatcher dispatcher;
        private readonly List<Stroke> strokes = new List<Stroke>();
        private readonly Dictionary<Stroke, StrokeType> strokeTypes = new Dictionary<Stroke, StrokeType>();
        private bool disposed;

        public InkAnalyzer() : this(Dispatcher.CurrentDispatcher)
        {
        }

        public InkAnalyzer(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            RootNode = new ContextNode(new StrokeCollection(), Enumerable.Empty<ContextNode>());
        }

        public event EventHandler<ResultsUpdatedEventArgs> ResultsUpdated;

        public ContextNode RootNode { get; private set; }

        public void AddStrokes(StrokeCollection strokeCollection)
        {
            foreach (var stroke in strokeCollection.Where(s => !strokes.Contains(s)))
            {
                strokes.Add(stroke);
            }
        }

        public void RemoveStrokes(StrokeCollection strokeCollection)
        {
            foreach (var stroke in strokeCollection)
            {
                strokes.Remove(stroke);
                strokeTypes.Remove(stroke);
            }
        }

        public void SetStrokesType(StrokeCollection strokeCollection, StrokeType strokeType)
        {
            foreach (var stroke in strokeCollection)
            {
                strokeTypes[stroke] = strokeType;
            }
        }

        /// <summary>No recognizer is here to choose by language.</summary>
        public void SetStrokesLanguageId(StrokeCollection strokeCollection, int languageId)
        {
        }

        /// <summary>
        /// Builds a new tree: one drawing node for each drawing stroke; written strokes stay
        /// under the root, recognized as no text.
        /// </summary>
        public AnalysisStatus Analyze()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(InkAnalyzer));
            }
            var drawingNodes = strokes.Where(IsDrawing).Select(s => (ContextNode)new InkDrawingNode(new StrokeCollection { s }));
            RootNode = new ContextNode(new StrokeCollection(strokes), drawingNodes);
            return new AnalysisStatus { Successful = true };
        }

        /// <summary>Analyzes later on the dispatcher and then raises ResultsUpdated there.</summary>
        public void BackgroundAnalyze()
        {
            dispatcher.BeginInvoke(new Action(() =>
            {
                if (!disposed)
                {
                    ResultsUpdated?.Invoke(this, new ResultsUpdatedEventArgs(Analyze()));
                }
            }));
        }

        public string GetRecognizedString()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(InkAnalyzer));
            }
            return string.Empty;
        }

        public AnalysisAlternateCollection GetAlternates()
        {
            return new AnalysisAlternateCollection(new[] { new AnalysisAlternate(GetRecognizedString()) });
        }

        public void Dispose()
        {
            disposed = true;
            strokes.Clear();
            strokeTypes.Clear();
        }

        private bool IsDrawing(Stroke stroke)
        {
            return strokeTypes.TryGetValue(stroke, out var type) && type == StrokeType.Drawing;
        }
    }
}
