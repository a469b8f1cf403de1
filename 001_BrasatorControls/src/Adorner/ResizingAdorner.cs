/*
 * Draws eight small thumbs around a WPF element as an adorner and resizes the element as the
 * thumbs are dragged. The constructor creates the thumbs in a VisualCollection, which the
 * VisualChildrenCount and GetVisualChild overrides expose to layout and rendering. It then wires
 * every thumb to shared start and complete handlers and to a delta handler of its own. Each delta
 * handler first calls EnforceSize, so Width and Height are real numbers capped by the parent, then
 * changes one or both sizes and clamps them between the thumb's desired size and the element's Max
 * values. The left, top and top-right handlers measure movement from successive MouseHelper
 * readings kept in _lastPoint, which DragCompleted clears before the next drag.
 */
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Brasator.Controls.Adorner
{
    /// <summary>
    /// Only FrameworkElement targets are resized; for any other UIElement the delta handlers return
    /// without changing anything.
    /// </summary>
    public class ResizingAdorner : System.Windows.Documents.Adorner
    {
        private Thumb _topLeftThumb;
        private Thumb _topRightThumb;
        private Thumb _bottomLeftThumb;
        private Thumb _bottomRightThumb;
        private Thumb _leftCenterThumb;
        private Thumb _centerTopThumb;
        private Thumb _centerBottomThumb;
        private Thumb _rightCenterThumb;
        private VisualCollection _visualChildren;
        /// <summary>
        /// Mouse reading from the previous delta event of the current drag, or null before the
        /// first delta. All eight thumbs share it, and Thumb_DragCompleted resets it so a new drag
        /// starts without an old position.
        /// </summary>
        private Point? _lastPoint;
        /// <summary>
        /// Raised with the adorned element when any thumb starts a drag; DragEndEvent is raised
        /// when it ends. Both are null-checked, so having no subscribers is fine.
        /// </summary>
        public event Action<UIElement> DragStartEvent;
        public event Action<UIElement> DragEndEvent;

        // Initialize the ResizingAdorner.
        public ResizingAdorner(UIElement adornedElement) :
            base(adornedElement)
        {
            // Must be created before the BuildAdornerCorner calls, because each call adds its
            // thumb to this collection; the add order here is the index order GetVisualChild
            // returns.
            _visualChildren = new VisualCollection(this);
            BuildAdornerCorner(ref _topLeftThumb, Cursors.SizeNWSE);
            BuildAdornerCorner(ref _leftCenterThumb, Cursors.SizeWE);
            BuildAdornerCorner(ref _bottomLeftThumb, Cursors.SizeNESW);
            BuildAdornerCorner(ref _centerTopThumb, Cursors.SizeNS);
            BuildAdornerCorner(ref _centerBottomThumb, Cursors.SizeNS);
            BuildAdornerCorner(ref _topRightThumb, Cursors.SizeNESW);
            BuildAdornerCorner(ref _rightCenterThumb, Cursors.SizeWE);
            BuildAdornerCorner(ref _bottomRightThumb, Cursors.SizeNWSE);

            // Every thumb shares the same start and complete handlers, so listeners get only the
            // adorned element and cannot tell which thumb was dragged; only the DragDelta handler
            // differs per thumb.
            _topLeftThumb.DragStarted += Thumb_DragStarted;
            _topLeftThumb.DragDelta += HandleTopLeft;
            _topLeftThumb.DragCompleted += Thumb_DragCompleted;

            _leftCenterThumb.DragStarted += Thumb_DragStarted;
            _leftCenterThumb.DragDelta += HandleLeftCenterDrag;
            _leftCenterThumb.DragCompleted += Thumb_DragCompleted;

            _bottomLeftThumb.DragStarted += Thumb_DragStarted;
            _bottomLeftThumb.DragDelta += HandleBottomLeft;
            _bottomLeftThumb.DragCompleted += Thumb_DragCompleted;

            _centerTopThumb.DragStarted += Thumb_DragStarted;
            _centerTopThumb.DragDelta += HandleCenterTopDrag;
            _centerTopThumb.DragCompleted += Thumb_DragCompleted;

            _centerBottomThumb.DragStarted += Thumb_DragStarted;
            _centerBottomThumb.DragDelta += HandleCenterBottomDrag;
            _centerBottomThumb.DragCompleted += Thumb_DragCompleted;

            _topRightThumb.DragStarted += Thumb_DragStarted;
            _topRightThumb.DragDelta += HandleTopRight;
            _topRightThumb.DragCompleted += Thumb_DragCompleted;

            _rightCenterThumb.DragStarted += Thumb_DragStarted;
            _rightCenterThumb.DragDelta += HandleRightCenterDrag;
            _rightCenterThumb.DragCompleted += Thumb_DragCompleted;

            _bottomRightThumb.DragStarted += Thumb_DragStarted;
            _bottomRightThumb.DragDelta += HandleBottomRight;
            _bottomRightThumb.DragCompleted += Thumb_DragCompleted;
        }
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            DragStartEvent?.Invoke(AdornedElement);
        }
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clearing this before raising DragEndEvent means the first delta of the next drag
            // uses the event's own change instead of measuring from a stale position.
            _lastPoint = null;
            DragEndEvent?.Invoke(AdornedElement);
        }
        private void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            // Top-left corner: moving the mouse left or up makes the element larger, so both
            // changes are subtracted from the current size.
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            // Must run before the arithmetic below: an Auto size is NaN, and NaN minus any change
            // stays NaN.
            EnforceSize(adornedElement);

            double horizontalChange = 0;
            double verticalChange = 0;
            Point point = MouseHelper.GetMousePositionWindowsForms();
            // The first delta of a drag has no earlier reading, so it uses the event's change and
            // stores the current mouse position as the baseline. Later deltas use the difference
            // between successive mouse readings.
            if (_lastPoint is null)
            {
                _lastPoint = point;
                horizontalChange = args.HorizontalChange;
                verticalChange = args.VerticalChange;
            }
            else
            {
                horizontalChange = point.X - _lastPoint.Value.X;
                verticalChange = point.Y - _lastPoint.Value.Y;
                _lastPoint = point;
            }
            // Example: a 100-wide element and a mouse move of 15 to the left gives a change of
            // -15, so the new width is 115. Max then raises the result to at least the thumb's
            // width, and Min caps it at MaxWidth; if MaxWidth is below the thumb width, MaxWidth
            // wins because Min is applied last.
            var newWidth = Math.Min(Math.Max(adornedElement.Width - horizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);
            adornedElement.Width = newWidth;

            var newHeight = Math.Min(Math.Max(adornedElement.Height - verticalChange, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);
            adornedElement.Height = newHeight;
        }
        /// <summary>
        /// Left edge: only the width changes, by the same subtract-and-clamp rule as the top-left
        /// corner, using only the X part of the mouse readings.
        /// </summary>
        private void HandleLeftCenterDrag(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            double horizontalChange = 0;
            Point point = MouseHelper.GetMousePositionWindowsForms();
            if (_lastPoint is null)
            {
                _lastPoint = point;
                horizontalChange = args.HorizontalChange;
            }
            else
            {
                horizontalChange = point.X - _lastPoint.Value.X;
                _lastPoint = point;
            }
            var newWidth = Math.Min(Math.Max(adornedElement.Width - horizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);
            adornedElement.Width = newWidth;
        }
        /// <summary>
        /// Bottom-left corner mixes two sources. Height grows directly with the event's
        /// VerticalChange, so dragging down enlarges it, while width uses the shared mouse-reading
        /// delta and is subtracted as on the left edge.
        /// </summary>
        private void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            // Change the size by the amount the user drags the mouse, as long as it's larger 
            // than the width or height of an adorner, respectively.
            adornedElement.Height = Math.Min(Math.Max(args.VerticalChange + adornedElement.Height, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);

            double horizontalChange = 0;
            Point point = MouseHelper.GetMousePositionWindowsForms();
            if (_lastPoint is null)
            {
                _lastPoint = point;
                horizontalChange = args.HorizontalChange;
            }
            else
            {
                horizontalChange = point.X - _lastPoint.Value.X;
                _lastPoint = point;
            }
            var newWidth = Math.Min(Math.Max(adornedElement.Width - horizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);
            adornedElement.Width = newWidth;
        }
        /// <summary>
        /// Top edge: height changes opposite to vertical movement, so moving up 20 on a 60-high
        /// element gives 80, then clamped between the thumb height and MaxHeight.
        /// </summary>
        private void HandleCenterTopDrag(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            double verticalChange = 0;
            Point point = MouseHelper.GetMousePositionWindowsForms();
            if (_lastPoint is null)
            {
                _lastPoint = point;
                verticalChange = e.VerticalChange;
            }
            else
            {
                verticalChange = point.Y - _lastPoint.Value.Y;
                _lastPoint = point;
            }
            adornedElement.Height = Math.Min(Math.Max(adornedElement.Height - verticalChange, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);
        }
        /// <summary>
        /// Bottom edge: adds the event's VerticalChange directly and neither reads nor updates
        /// _lastPoint.
        /// </summary>
        private void HandleCenterBottomDrag(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            adornedElement.Height = Math.Min(Math.Max(adornedElement.Height + e.VerticalChange, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);
        }
        /// <summary>
        /// Top-right corner: width is added because this corner is on the right, and height is
        /// subtracted as on the top edge. Both come from the shared mouse-reading delta.
        /// </summary>
        private void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            double horizontalChange = 0;
            double verticalChange = 0;
            Point point = MouseHelper.GetMousePositionWindowsForms();
            if (_lastPoint is null)
            {
                _lastPoint = point;
                horizontalChange = args.HorizontalChange;
                verticalChange = args.VerticalChange;
            }
            else
            {
                horizontalChange = point.X - _lastPoint.Value.X;
                verticalChange = point.Y - _lastPoint.Value.Y;
                _lastPoint = point;
            }
            adornedElement.Width = Math.Min(Math.Max(adornedElement.Width + horizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);

            var newHeight = Math.Min(Math.Max(adornedElement.Height - verticalChange, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);
            adornedElement.Height = newHeight;
        }
        /// <summary>
        /// Right edge: width grows with the event's HorizontalChange, with no MouseHelper reading.
        /// </summary>
        private void HandleRightCenterDrag(object sender, DragDeltaEventArgs e)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            var newWidth = Math.Min(Math.Max(adornedElement.Width + e.HorizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);
            adornedElement.Width = newWidth;
        }
        /// <summary>
        /// Bottom-right corner: both sizes grow with the event's changes, each clamped between the
        /// thumb's desired size and the matching Max value.
        /// </summary>
        private void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            EnforceSize(adornedElement);

            // Change the size by the amount the user drags the mouse, as long as it's larger 
            // than the width or height of an adorner, respectively.
            adornedElement.Width = Math.Min(Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width), adornedElement.MaxWidth);

            adornedElement.Height = Math.Min(Math.Max(args.VerticalChange + adornedElement.Height, hitThumb.DesiredSize.Height), adornedElement.MaxHeight);
        }

        // Arrange the Adorners.
        protected override Size ArrangeOverride(Size finalSize)
        {
            // desiredWidth and desiredHeight are the width and height of the element that's being adorned.  
            // These will be used to place the ResizingAdorner at the corners of the adorned element.  
            double desiredWidth = AdornedElement.DesiredSize.Width;
            double desiredHeight = AdornedElement.DesiredSize.Height;
            // adornerWidth & adornerHeight are used for placement as well.
            double adornerWidth = this.DesiredSize.Width;
            // The adorner's own desired size becomes the width and height of every thumb's arrange
            // rectangle.
            double adornerHeight = this.DesiredSize.Height;

            //按照每个thumb的右下角放置
            _topLeftThumb.Arrange(new Rect(-adornerWidth / 2, -adornerHeight / 2, adornerWidth, adornerHeight));
            _leftCenterThumb.Arrange(new Rect(-adornerWidth / 2, 0, adornerWidth, adornerHeight));
            _bottomLeftThumb.Arrange(new Rect(-adornerWidth / 2, desiredHeight - 5 - adornerHeight / 2,  adornerWidth, adornerHeight));
            _centerTopThumb.Arrange(new Rect(0, -adornerHeight / 2, adornerWidth, adornerHeight));
            _centerBottomThumb.Arrange(new Rect(0, adornerHeight / 2, adornerWidth, adornerHeight));
            // Corner thumbs are offset by half their size so they sit centered on the corners; the
            // right ones are moved by the element's desired width, and the bottom ones by its
            // desired height less 5.
            _topRightThumb.Arrange(new Rect(desiredWidth - adornerWidth / 2, -adornerHeight / 2, adornerWidth, adornerHeight));
            _rightCenterThumb.Arrange(new Rect(adornerWidth / 2, 0, adornerWidth, adornerHeight));
            _bottomRightThumb.Arrange(new Rect(desiredWidth - adornerWidth / 2, desiredHeight - 5 - adornerHeight / 2, adornerWidth, adornerHeight));

            // The adorner keeps the size it was offered; the thumb rectangles with negative
            // offsets lie partly outside it.
            return finalSize;
        }

        // Build the ResizingAdorner corners.
        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            // Returns if the thumb already exists, so a repeat call neither replaces the thumb nor
            // adds it to the visual collection twice.
            if (cornerThumb != null) return;

            cornerThumb = new Thumb();
            cornerThumb.Cursor = customizedCursor;
            // Fixed 10 by 10 size; through DesiredSize this is also the smallest size the delta
            // handlers allow for the element.
            cornerThumb.Height = cornerThumb.Width = 10;
            // Not focusable, so clicking a thumb does not move keyboard focus onto it.
            cornerThumb.Focusable = false;
            cornerThumb.Background = new SolidColorBrush(Colors.Red);
            _visualChildren.Add(cornerThumb);
        }

        // Ensures the element has explicit dimensions and does not grow beyond its parent.
        private void EnforceSize(FrameworkElement adornedElement)
        {
            // Equals is used because NaN == NaN is false, while Double.Equals treats NaN as equal
            // to itself. An Auto (NaN) size is replaced by the measured DesiredSize so later
            // arithmetic works.
            if (adornedElement.Width.Equals(Double.NaN))
                adornedElement.Width = adornedElement.DesiredSize.Width;
            if (adornedElement.Height.Equals(Double.NaN))
                adornedElement.Height = adornedElement.DesiredSize.Height;

            // The caps are refreshed on every delta from the parent's current rendered size. When
            // Parent is not a FrameworkElement, the existing Max values stay as they are.
            FrameworkElement parent = adornedElement.Parent as FrameworkElement;
            if (parent != null)
            {
                adornedElement.MaxHeight = parent.ActualHeight;
                adornedElement.MaxWidth = parent.ActualWidth;
            }
        }

        // Override the VisualChildrenCount and GetVisualChild properties to interface with 
        // the adorner's visual collection.
        protected override int VisualChildrenCount { get { return _visualChildren.Count; } }
        /// <summary>
        /// The index must be below VisualChildrenCount; the collection holds the eight thumbs in
        /// construction order.
        /// </summary>
        protected override Visual GetVisualChild(int index) { return _visualChildren[index]; }
    }
}
