/*
 * Hosts a single 20×20 red thumb positioned near a line. UpdateLinePoints stores the line's
 * endpoints, computes a location from MathHelper.GetMiddleVerticalPoint with RotatePointDistance,
 * and asks the adorner layer to refresh. The layer then calls GetDesiredTransform, which moves the
 * arranged thumb by that location.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using BribeRex.Designer;
using TalmeRen.Utilities;

namespace BribeRex.Designer.Adorners
{
    public class LineRotateAdorner : Adorner
    {
        const double RotatePointDistance = 30; //旋转时图标相对于直线起点和终点中垂点的距离 


        private Point _lineStartPoint;
        private Point _lineEndPoint;
        private Thumb _rotateThumb;
        private double _locationX;
        private double _locationY;


        public LineRotateAdorner(UIElement adornerElement, Point lineStartPoint, Point lineEndPoint) : base(adornerElement)
        {
            // The thumb must exist before UpdateLinePoints runs, because layout and GetVisualChild
            // return it.
            InitialUIElements();
            // During construction the adorner is not yet in a layer, so only the location is
            // stored; the layer picks it up when it first asks for the transform.
            UpdateLinePoints(lineStartPoint, lineEndPoint);
        }

        private void InitialUIElements()
        {
            _rotateThumb = new Thumb { Width = 20, Height = 20, Background = Brushes.Red };
            _rotateThumb.DragStarted += RotateThumb_DragStarted;
            _rotateThumb.DragDelta += RotateThumb_DragDelta;
            _rotateThumb.DragCompleted += RotateThumb_DragCompleted;
            AddVisualChild(_rotateThumb);
        }

        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
        }

        public void UpdateLinePoints(Point startPoint, Point endPoint)
        {
            _lineStartPoint = startPoint;
            _lineEndPoint = endPoint;
            ComputeLocation();
            UpdatePosition();
        }

        private void ComputeLocation()
        {
            // The result is used as an offset in adorner coordinates.
            Point p = MathHelper.GetMiddleVerticalPoint(_lineStartPoint, _lineEndPoint, RotatePointDistance);
            _locationX = p.X;
            _locationY = p.Y;
        }

        private void UpdatePosition()
        {
            // If the adorner has not been added to a layer, nothing is refreshed, and the new
            // location takes effect on the next layout.
            if (VisualTreeHelper.GetParent(this) is AdornerLayer layer)
            {
                layer.Update(AdornedElement);
            }
        }

        #region 呈现

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// There is exactly one child, so the index is ignored.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _rotateThumb;
        }

        protected override Size MeasureOverride(Size finalSize)
        {
            _rotateThumb.Measure(finalSize);

            return _rotateThumb.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // The thumb is arranged at the origin; its real placement comes only from the
            // translation in GetDesiredTransform.
            _rotateThumb.Arrange(new Rect(_rotateThumb.DesiredSize));

            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation is appended after the base adorner transform, so the location shifts
            // the thumb within the adorned element's frame.
            result.Children.Add(new TranslateTransform(_locationX, _locationY));
            return result;
        }

        #endregion

    }
}
