/*
 * Provides a WPF element that displays a formula, using a FormulaContext for display settings and
 * a FormulaData for the formula model. A change in either clears the cached symbol tree and queues
 * a new measure pass. During measure, the model root is converted recursively into a BaseSymbol
 * tree, given the context and handed to the formula layer. All layers are then measured, and the
 * layer's size becomes the desired size. Layers are kept in ascending KnownLayer order and
 * arranged over the same full rectangle.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Linq;
using TalmeRen.FormulaEditor.Interface;
using TalmeRen.FormulaEditor.Model;
using TalmeRen.FormulaEditor.Symbol;
using TalmeRen.FormulaEditor.Utility;

namespace TalmeRen.FormulaEditor.View
{
    /// <summary>
    /// 公式容器
    /// </summary>
    public class EditorView : FrameworkElement
    {
        /// <summary>
        /// The formula layer inserted by the constructor; it receives the symbol tree and answers
        /// hit tests.
        /// </summary>
        public readonly FormulaLayer _layer;
        private readonly UIElementCollection _layers;
        /// <summary>
        /// True only while MeasureOverride runs; GetVath uses it to refuse re-entry.
        /// </summary>
        private bool _inMeasure;
        /// <summary>
        /// Cached symbol tree; null means it must be rebuilt by the next measure.
        /// </summary>
        private BaseSymbol _vath;

        public FormulaContext Context { get; }
        public FormulaData Data { get; }

        /// <summary>
        /// 当公式高度改变时通知出去
        /// </summary>
        public event EventHandler FormulaSizeChanged;

        /// <summary>
        /// Forces a synchronous layout when the cache is empty. It throws if called during measure,
        /// for example from a FormulaSizeChanged handler, since that event fires while _inMeasure
        /// is set.
        /// </summary>
        public BaseSymbol GetVath()
        {
            if (_inMeasure)
            {
                throw new InvalidOperationException("The visual build process is already running!");
            }

            if (_vath == null)
            {
                InvalidateMeasure();
                UpdateLayout();
            }

            return _vath;
        }

        protected override int VisualChildrenCount => _layers.Count;

        public EditorView()
        {
            Context = new FormulaContext();
            Data = new FormulaData();

            _layer = new FormulaLayer();

            // This element is both visual and logical parent of the layers.
            _layers = new UIElementCollection(this, this);

            InsertLayer(_layer);

            Context.PropertyChanged += (c, d) => { ReRender(); };
            Data.UpdateCusor += (c, d) => { ReRender(); };
        }

        /// <summary>
        /// 数据改变后重新渲染
        /// </summary>
        private void ReRender()
        {
            // Clearing the cache comes first. The rebuild happens when the queued
            // InvalidateMeasure runs, and GetVath called before that sees null and forces the
            // layout itself.
            _vath = null;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(InvalidateMeasure));
            UpdateLayout();
        }

        public void InsertLayer(Layer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }

            // Keeps layers sorted by KnownLayer and replaces a layer of the same kind. With
            // existing kinds [0, 2], inserting 1 stops at index 1 and gives [0, 1, 2]; inserting
            // another 2 replaces the old one.
            var i = 0;
            for (; i < _layers.Count; ++i)
            {
                var knownLayer = ((Layer)_layers[i]).KnownLayer;
                if (knownLayer == layer.KnownLayer)
                {
                    _layers[i] = layer;
                    return;
                }

                if (knownLayer > layer.KnownLayer)
                {
                    break;
                }
            }

            _layers.Insert(i, layer);
        }

        public BaseSymbol GetMathBaseAt(Point point)
        {
            return _layer.GetMathBaseAt(point);
        }

        protected override Visual GetVisualChild(int index)
        {
            return _layers[index];
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            try
            {
                _inMeasure = true;

                try
                {
                    // After an out-of-memory error, one retry follows a full collection; a second
                    // failure propagates.
                    _vath = Convert(Data.MainFormula);
                }
                catch (OutOfMemoryException)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    _vath = Convert(Data.MainFormula);
                }

                // The context is attached to the root symbol only.
                _vath.Context = Context;

                _layer.SetMathVisual(_vath);

                foreach (UIElement element in _layers)
                {
                    element.Measure(availableSize);
                }

                FormulaSizeChanged?.Invoke(this, null);

                // The desired size is the layer's size, whatever space is available.
                return _layer.Size;
            }
            finally
            {
                _inMeasure = false;
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement element in _layers)
            {
                // Every layer gets the same rectangle, so the layers overlap.
                element.Arrange(new Rect(new Point(0, 0), finalSize));
            }

            return finalSize;
        }

        /// <summary>
        /// Maps a null root to null. The child count picks the constructor shape used for the
        /// mapped symbol type.
        /// </summary>
        private static BaseSymbol Convert(ISymbol root)
        {
            if (root == null)
            {
                return null;
            }

            string typeStr = root.GetType().Name;
            // Model types map by name to symbol types: a class named XModel becomes
            // TalmeRen.FormulaEditor.Symbol.XSymbol, searched in this assembly and the core
            // library.
            typeStr = "TalmeRen.FormulaEditor.Symbol." + typeStr.Replace("Model", "Symbol");

            BaseSymbol result;

            Type type = Type.GetType(typeStr);
            if (type == null)
            {
                throw new InvalidOperationException("Type " + typeStr + " has not yet been implemented.");
            }

            // Leaves get the escaped ToString text and single children a one-argument constructor.
            // Two or three children try positional arguments first and fall back to a list on any
            // exception; more children always pass a list.
            switch (root.Contents.Count)
            {
                case 0:
                    result = Activator.CreateInstance(type, new object[] { Escaper.StrFilter(root.ToString()) }) as BaseSymbol;
                    break;
                case 1:
                    var contents1 = root.Contents.Select(Convert).ToList();
                    result = Activator.CreateInstance(type, new object[] { contents1.First() }) as BaseSymbol;
                    break;
                case 2:
                    var contents2 = root.Contents.Select(Convert).ToList();
                    try
                    {
                        result = Activator.CreateInstance(type, new object[] { contents2[0], contents2[1] }) as BaseSymbol;
                    }
                    catch
                    {
                        result = Activator.CreateInstance(type, new object[] { contents2 }) as BaseSymbol;
                    }
                    break;
                case 3:
                    var contents3 = root.Contents.Select(Convert).ToList();
                    try
                    {
                        result = Activator.CreateInstance(type, new object[] { contents3[0], contents3[1], contents3[2] }) as BaseSymbol;
                    }
                    catch
                    {
                        result = Activator.CreateInstance(type, new object[] { contents3 }) as BaseSymbol;
                    }
                    break;
                default:
                    var contents = root.Contents.Select(Convert).ToList();
                    result = Activator.CreateInstance(type, new object[] { contents }) as BaseSymbol;
                    break;
            }

            // Also reached when the created instance is not a BaseSymbol, since as then yields
            // null.
            if (result == null)
            {
                throw new InvalidOperationException("Type " + typeStr + "building fail.");                
            }
            return result;
        }
    }
}
