/*
 * Shows one stored stroke as a control positioned on its owning canvas and lets an eraser reshape
 * it. The control's size, Canvas position and z-order are two-way bound to the StrokeElement,
 * whose points are kept relative to its top-left corner. An erase first runs OnEraseStarted, which
 * swaps the display for a canvas-space copy of the stroke in EraseingStrokes. Then
 * OnEraseCompleted turns what is left of that copy back into the element, into new items on the
 * owning PaperCanvas, or into nothing. UpdateStrokeVisual uses IsEraseingStarted to pick which
 * strokes to draw.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Interface.Paint;
using System.Windows.Data;

namespace TalmeRen.WritingPaper.UserControls
{
    /// <summary>
    /// StrokeItem.xaml 的交互逻辑
    /// </summary>
    public partial class StrokeItem : UserControl, IEraser
    {
        #region fields
        public StrokeElement Element;
        /// <summary>
        /// Must be a PaperCanvas when an erase that changed the stroke completes, since
        /// OnEraseCompleted casts it to add and remove items.
        /// </summary>
        public Canvas Owner;
        #endregion

        #region properties
        public RotateTransform CurrentRotate { get; set; }
        public bool IsEraseingStarted { get; set; }
        /// <summary>
        /// Copy of InnerStroke in canvas coordinates, built when an erase starts.
        /// </summary>
        public Stroke OutsideStroke { get; set; }
        /// <summary>
        /// The stroke as drawn, in coordinates relative to the element's top-left corner.
        /// </summary>
        public Stroke InnerStroke { get; set; }
        public StrokeCollection EraseingStrokes { get; set; }
        public bool IsModified { get; set; }
        #endregion

        #region constructors
        public StrokeItem()
        {
            InitializeComponent();
        }

        public StrokeItem(StrokeElement strokeElement)
        {
            InitializeComponent();
            this.Element = strokeElement;

            SetBinding();
        }
        #endregion


        #region methods
        /// <summary>
        /// Binds through a DataContext set to Element. Opacity goes on the Content element, while
        /// size, Canvas.Left/Top from X/Y and Canvas.ZIndex go on the control itself, all two-way.
        /// </summary>
        public virtual void SetBinding()
        {
            this.DataContext = Element;

            Binding binding = new Binding()
            {
                Path = new PropertyPath("Opacity"),
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(this.Content as UIElement, OpacityProperty, binding);

            Binding widthBinding = new Binding()
            {
                Path = new PropertyPath("Width"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(WidthProperty, widthBinding);

            Binding heightBinding = new Binding()
            {
                Path = new PropertyPath("Height"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(HeightProperty, heightBinding);

            Binding LeftBinding = new Binding()
            {
                Path = new PropertyPath("X"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(Canvas.LeftProperty, LeftBinding);

            Binding TopBinding = new Binding()
            {
                Path = new PropertyPath("Y"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(Canvas.TopProperty, TopBinding);

            Binding ZIndexBinding = new Binding()
            {
                Path = new PropertyPath("ZIndex"),
                Mode = BindingMode.TwoWay
            };
            SetBinding(Canvas.ZIndexProperty, ZIndexBinding);
        }

        public Rect GetBounds()
        {
            return new Rect(Element.X, Element.Y, Element.Width, Element.Height);
        }

        /// <summary>
        /// While erasing, the erase collection is shown as it is, and a null collection leaves the
        /// previous strokes. Otherwise InnerStroke is rebuilt from the element's points and
        /// attributes, and the element's color is set from its StrokeColor string, such as
        /// "#FF0000FF".
        /// </summary>
        public virtual void UpdateStrokeVisual()
        {
            visual.Width = Element.Width;
            visual.Height = Element.Height;

            if (IsEraseingStarted)
            {
                if (EraseingStrokes != null)
                {
                    visual.Strokes = EraseingStrokes;
                }
            }
            else
            {
                StrokeElement element = this.Element;

                InnerStroke = new Stroke(element.StylusPoints, element.DrawingAttributes);
                element.DrawingAttributes.Color = (Color)ColorConverter.ConvertFromString(element.StrokeColor);

                visual.Strokes = new StrokeCollection();
                visual.Strokes.Add(InnerStroke);
            }
            visual.InvalidateVisual();
        }

        /// <summary>
        /// Maps InnerStroke to canvas coordinates: translate by (X, Y), then rotate by
        /// Element.Rotate degrees about the element's centre. With X 100, Y 50, Width 40 and Height
        /// 20, the local point (0, 0) goes to (100, 50) before rotating about (120, 60).
        /// </summary>
        private void TransformOutsideStroke()
        {
            OutsideStroke = InnerStroke.Clone();

            Matrix matrix = new Matrix();
            matrix.Translate(Element.X, Element.Y);
            matrix.RotateAt(Element.Rotate, Element.X + Element.Width / 2, Element.Y + Element.Height / 2);

            OutsideStroke.Transform(matrix, false);
        }
        #endregion

        #region eraser
        public void OnEraseStarted()
        {
            IsEraseingStarted = true;
            TransformOutsideStroke();

            EraseingStrokes = new StrokeCollection();
            EraseingStrokes.Add(OutsideStroke);

            // The erase strokes are in canvas coordinates while the item sits at (X, Y), so
            // shifting the visual by (-X, -Y) keeps them drawn in place.
            Matrix matrix = new Matrix();
            matrix.Translate(-Element.X, -Element.Y);
            visual.RenderTransform = new MatrixTransform(matrix);

            UpdateStrokeVisual();
        }

        public List<IEraser> OnEraseCompleted()
        {
            IsEraseingStarted = false;
            // Removes only the translation from the visual's transform. It keeps offsetx/offsety,
            // which equal (-X, -Y) as set at erase start, for mapping the strokes back.
            Matrix matrix = (visual.RenderTransform as MatrixTransform).Value;
            double offsetx = matrix.OffsetX;
            double offsety = matrix.OffsetY;
            matrix.Translate(-offsetx, -offsety);
            visual.RenderTransform = new MatrixTransform(matrix);

            if (IsModified)
            {
                List<IEraser> erasers = new List<IEraser>();

                // With one piece left, it stays in this item. With X 100, Y 50 and a remaining
                // piece whose canvas bounds are (110, 55, 20, 10), the shift by (-100, -50) gives
                // bounds (10, 5, 20, 10). X then becomes 110, Y 55, Width 20 and Height 10, and
                // the points are moved by (-10, -5) to start at the origin.
                if (EraseingStrokes.Count == 1)
                {
                    matrix = new Matrix();
                    matrix.Translate(offsetx, offsety);
                    EraseingStrokes.Transform(matrix, false);

                    Rect rect = EraseingStrokes.GetBounds();
                    Element.X += rect.Left;
                    Element.Y += rect.Top;
                    Element.Width = rect.Width;
                    Element.Height = rect.Height;
                    // The rotation is now in the points; clearing it keeps the next erase from applying it again.
                    Element.Rotate = 0;

                    matrix = new Matrix();
                    matrix.Translate(-rect.Left, -rect.Top);
                    EraseingStrokes.Transform(matrix, false);

                    InnerStroke = EraseingStrokes[0].Clone();
                    Element.StylusPoints = InnerStroke.StylusPoints;
                    Element.DrawingAttributes = InnerStroke.DrawingAttributes;

                    UpdateStrokeVisual();

                    erasers.Add(this);
                }
                else if (EraseingStrokes.Count > 1)
                {
                    // With several pieces, each goes to AddStrokeElement in canvas coordinates,
                    // which works out its own bounds, and this item is removed; the new items are
                    // returned.
                    foreach (Stroke stroke in EraseingStrokes)
                    {
                        StrokeItem strokeItem = (Owner as PaperCanvas).AddStrokeElement(stroke);
                        erasers.Add(strokeItem);
                    }

                    (Owner as PaperCanvas).RemoveStrokeElement(this);
                }
                else
                {
                    (Owner as PaperCanvas).RemoveStrokeElement(this);
                }

                // The list holds the items that now represent the stroke: this item, the new
                // pieces, or none if the stroke was fully erased.
                return erasers;
            }
            else
            {
                // Nothing changed, so the item is redrawn from the element and the erase copy is
                // dropped; the method returns null rather than an empty list.
                UpdateStrokeVisual();
                EraseingStrokes.Clear();
                EraseingStrokes = null;
                return null;
            }


        }

        /// <summary>
        /// Repaints without rebuilding strokes, unlike UpdateStrokeVisual.
        /// </summary>
        public void UpdateVisual()
        {
            visual.InvalidateVisual();
        }
        #endregion
    }
}
