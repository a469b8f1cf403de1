/*
 * Draws a freehand rainbow-pen stroke as a path whose colour is animated. InitialPathByData builds
 * the geometry once as a three-part group: a tiny ellipse at the first point, the polyline through
 * all points, and a tiny ellipse at the last point. UpdatePointCollection later rewrites those
 * parts in place by index. Resizing scales the stored points, moves them back toward the origin
 * and takes the new width and height from the rendered bounds. One storyboard is created on the
 * first play and reused.
 */
using TalmeRen.Entity.Elements.Pen;
using TalmeRen.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// RainbowPenItem.xaml 的交互逻辑
    /// </summary>
    public partial class RainbowPenItem : DesignerItem
    {
        private SWRainbowPen _swRainbowPen;
        /// <summary>
        /// Created lazily on the first play and kept for every later Begin and Stop.
        /// </summary>
        private Storyboard rainBowPenStoryBoard;
        public RainbowPenItem(SWRainbowPen swRainbowPen)
        {
            InitializeComponent();

            // The bindings set here use paths only and resolve once DataContext is assigned on the
            // next line.
            this.SetBinding();
            this.DataContext = swRainbowPen;
            this.SwElement = swRainbowPen;

            this._swRainbowPen = swRainbowPen;
            // With no points, no geometry is built. UpdatePointCollection and OnSizeChange need
            // that geometry, so InitialPathByData must run first.
            if (swRainbowPen.PolylinePoints.Any())
            {
                this.InitialPathByData(swRainbowPen);
            }
        }

        public void InitialPathByData(SWRainbowPen swRainbowPen)
        {
            this._swRainbowPen = swRainbowPen;
            this.path.Stroke = ColorHelper.ConvertToSolidColorBrush(swRainbowPen.StrStrokeColor);
            this.path.StrokeThickness = swRainbowPen.IntStrokeThickness;

            // The child order is fixed: start ellipse, then polyline, then end ellipse.
            // UpdatePointCollection relies on indices 0, 1 and 2.
            GeometryGroup geometryGroup = new GeometryGroup();
            EllipseGeometry ellipse1 = new EllipseGeometry(swRainbowPen.PolylinePoints[0], 0.1, 0.1);//起始端的小圆
            geometryGroup.Children.Add(ellipse1);

            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = swRainbowPen.PolylinePoints[0];
            PolyLineSegment polyLineSegment = new PolyLineSegment();
            polyLineSegment.IsSmoothJoin = true;
            polyLineSegment.IsStroked = true;
            polyLineSegment.Points = swRainbowPen.PolylinePoints;

            pathFigure.Segments.Add(polyLineSegment);
            pathFigure.IsClosed = false;
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);
            geometryGroup.Children.Add(pathGeometry);

            EllipseGeometry ellipse2 = new EllipseGeometry(swRainbowPen.PolylinePoints.Last(), 0.1, 0.1);//结束端的小圆
            geometryGroup.Children.Add(ellipse2);

            this.path.Data = geometryGroup;

            // Each rebuild of the path also starts the colour animation.
            this.PlayRainbowPenStoryboard();
        }
        public void PlayRainbowPenStoryboard()
        {
            // Only the first call creates the storyboard; later calls restart the same one.
            if (this.rainBowPenStoryBoard == null)
            {
                this.rainBowPenStoryBoard = ColorAnimationHelper.CreateRandomColorStoryBoard(this.path);
            }
            this.rainBowPenStoryBoard.Begin();
        }

        public void StopRainbowPenStoryboard()
        {
            this.rainBowPenStoryBoard?.Stop();
        }

        /// <summary>
        /// Rotates the drawn geometry about the box centre and moves it to the element's position.
        /// Bounds are computed with the path's pen, so they include the stroke thickness.
        /// </summary>
        public override Rect GetBounds(double offsetX = 0, double offsetY = 0)
        {
            Geometry geometry = this.path.RenderedGeometry.CloneCurrentValue();

            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new RotateTransform(this.SwElement.DblRotate, this.SwElement.DblWidth / 2, this.SwElement.DblHeight / 2));
            transformGroup.Children.Add(new TranslateTransform(this.SwElement.DblX, this.SwElement.DblY));
            geometry.Transform = transformGroup;

            var bounds = geometry.GetRenderBounds(new System.Windows.Media.Pen(this.path.Stroke, this.path.StrokeThickness));

            return bounds;
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            base.OnSizeChange(widthScale, heightScale);

            // A resize that keeps both scales at 1 leaves the points and size as they are.
            if (widthScale == 1 && heightScale == 1) return;

            var pointCollection = this._swRainbowPen.PolylinePoints;
            PointCollection newPointCollection = new PointCollection();
            foreach (var point in pointCollection)
            {
                // X and Y are scaled independently, so the stroke can stretch out of proportion.
                newPointCollection.Add(new Point(point.X * widthScale, point.Y * heightScale));
            }

            this.UpdatePointCollection(newPointCollection);

            var geometryGroup = this.path.Data as GeometryGroup;
            var rect = geometryGroup.GetRenderBounds(new Pen(this.path.Stroke, this.path.StrokeThickness));
            // When the scaled stroke's bounds start at a positive X or Y, every point is moved by
            // the negative of that origin. Bounds at (3, 5) shift all points by (−3, −5), and the
            // bounds are then measured again.
            if (rect.X > 0 || rect.Y > 0)
            {
                PointCollection newNewPointCollection = new PointCollection();
                foreach (var point in this._swRainbowPen.PolylinePoints)
                {
                    newNewPointCollection.Add(MathHelper.TranslatePoint(point, -rect.X, -rect.Y));
                }
                this.UpdatePointCollection(newNewPointCollection);
                rect = geometryGroup.GetRenderBounds(new Pen(this.path.Stroke, this.path.StrokeThickness));
            }

            // The element's size is taken from the stroke's rendered bounds, pen width included,
            // not from the raw point extents.
            this._swRainbowPen.DblWidth = rect.Width;
            this._swRainbowPen.DblHeight = rect.Height;
        }

        /// <summary>
        /// Replaces the element's points and updates the three geometry parts in place. It expects
        /// path.Data to hold the group built by InitialPathByData and a collection with at least
        /// one point.
        /// </summary>
        public void UpdatePointCollection(PointCollection pointCollection)
        {
            this._swRainbowPen.PolylinePoints = pointCollection;
            var geometryGroup = this.path.Data as GeometryGroup;
            (geometryGroup.Children[0] as EllipseGeometry).Center = pointCollection[0];
            var figure = ((geometryGroup.Children[1] as PathGeometry).Figures[0]);
            figure.StartPoint = pointCollection[0];
            ((figure.Segments[0] as PolyLineSegment).Points) = pointCollection;
            (geometryGroup.Children[2] as EllipseGeometry).Center = pointCollection.Last();
        }
        public override void SetBinding()
        {
            base.SetBinding();

            // The opacity binding that the base class sets on Content is removed, and opacity is
            // bound on canvas instead.
            BindingOperations.ClearBinding(this.Content as UIElement, UIElement.OpacityProperty);
            Binding opacityBinding = new Binding();
            opacityBinding.Path = new PropertyPath("DblOpacity");
            opacityBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.canvas, UIElement.OpacityProperty, opacityBinding);

            Binding widthBinding = new Binding();
            widthBinding.Path = new PropertyPath("DblWidth");
            widthBinding.Mode = BindingMode.TwoWay;
            // The path's width and height follow DblWidth and DblHeight, so the size computed in
            // OnSizeChange flows to the path through these bindings.
            BindingOperations.SetBinding(this.path, Path.WidthProperty, widthBinding);

            Binding heightBinding = new Binding();
            heightBinding.Path = new PropertyPath("DblHeight");
            heightBinding.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this.path, Path.HeightProperty, heightBinding);
        }

    }
}
