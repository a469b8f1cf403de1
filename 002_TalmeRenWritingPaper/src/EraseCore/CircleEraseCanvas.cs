/*
 * Lasso and tap eraser overlay for a PaperCanvas. While the mouse is captured it records pointer
 * positions into one dashed polyline. On release it works out which stroke elements that shape
 * touches and raises EraseEnd with their IDs. Strokes are tested two ways: point by point and
 * segment by segment on each StrokeItem, then by a geometry hit test over the page's visual tree.
 * The ID list holds each ID at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Entity.Elements.WritingPaper;
using TalmeRen.Utilities;
using TalmeRen.WritingPaper.UserControls;

namespace TalmeRen.WritingPaper.EraseCore
{
    public class CircleEraseCanvas : Canvas
    {
        /// <summary>
        /// Raised with a null sender and a List&lt;Guid&gt; of hit stroke IDs, which may be empty;
        /// it is not raised if the release handler throws.
        /// </summary>
        public event EventHandler<object> EraseEnd;
        /// <summary>
        /// Page whose StrokeItem children are tested; it is fixed at construction, so another page
        /// needs a new overlay.
        /// </summary>
        private PaperCanvas designerCanvas;
        /// <summary>
        /// The path, geometry, figure and segment are reused for every gesture; the mouse-down
        /// handler re-links them instead of creating new ones.
        /// </summary>
        private Path eraserPath = new Path();
        private PathGeometry eraserPathGeometry = new PathGeometry();
        private PathFigure eraserPathFigure = new PathFigure();
        private PolyLineSegment polyLineSegment = new PolyLineSegment();

        public CircleEraseCanvas(PaperCanvas canvas)
        {
            // A Transparent background, unlike a null one, lets the whole canvas receive mouse
            // hits, and the hidden cursor leaves only the dashed trail visible.
            this.Background = Brushes.Transparent;
            this.Cursor = Cursors.None;
            designerCanvas = canvas;
            eraserPath.Name = "EllipseEraser";
            eraserPath.StrokeLineJoin = PenLineJoin.Round;
            eraserPath.Stroke = Brushes.MediumVioletRed;
            eraserPath.StrokeThickness = 3;
            eraserPath.StrokeDashArray = new DoubleCollection() {1,1};
            this.Children.Add(eraserPath);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Capture keeps move and up events arriving here off the canvas, and the move handler
            // uses IsMouseCaptured to know a gesture is active.
            this.CaptureMouse();
            eraserPathFigure.StartPoint = e.GetPosition(this);
            eraserPathGeometry.Figures.Clear();
            eraserPathGeometry.Figures.Add(eraserPathFigure);
            eraserPath.Data = eraserPathGeometry;
            polyLineSegment.Points.Clear();
            polyLineSegment.IsSmoothJoin = true;
            polyLineSegment.IsStroked = true;
            
            // The first point equals StartPoint, so a click without movement leaves exactly one
            // point.
            AddEraserPoint(polyLineSegment, e.GetPosition(this));
            eraserPathFigure.Segments.Clear();
            eraserPathFigure.Segments.Add(polyLineSegment);
            
        }

        /// <summary>
        /// Skips a point equal to the last stored one, e.g. (5,5) after (5,5), so repeated events
        /// at one spot add nothing.
        /// </summary>
        private void AddEraserPoint(PolyLineSegment lineSegment,Point addPoint)
        {
            if (lineSegment.Points.Count > 0)
            {
                if (lineSegment.Points[lineSegment.Points.Count - 1].Equals(addPoint))
                {
                    return ;
                }
            }

            lineSegment.Points.Add(addPoint);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.IsMouseCaptured)
            {
                AddEraserPoint(polyLineSegment, e.GetPosition(this));
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
                
            try
            {
                List<Guid> lstGuid = new List<Guid>();
                
                AddEraserPoint(polyLineSegment, e.GetPosition(this));
                
                this.ReleaseMouseCapture();
                var allstrokes = designerCanvas.Children.OfType<StrokeItem>().ToList();
                Geometry eraserGeometry = eraserPath.Data;
                // One point encloses no area, so a circle of radius StrokeTolerance around the
                // tapped point becomes the eraser shape.
                if (polyLineSegment.Points.Count == 1)
                {
                    eraserGeometry = new EllipseGeometry(polyLineSegment.Points[0], ScreenHelper.StrokeTolerance,ScreenHelper.StrokeTolerance);
                }
                foreach (var item in allstrokes)
                {
                    Rect bounds = item.GetBounds();
                    Geometry fillGeometry = new RectangleGeometry(bounds);
                    // Cheap filter: only strokes whose bounding rectangle meets the eraser shape
                    // go on to the per-point checks.
                    if (eraserGeometry.FillContainsWithDetail(fillGeometry) != IntersectionDetail.Empty)
                    {
                        // The stroke is cloned so the item's own stroke stays unchanged;
                        // translating by the bounds' top-left puts its points in the same space as
                        // the bounds.
                        System.Windows.Ink.Stroke stroke = item.InnerStroke.Clone();
                        
                        Matrix matrix = new Matrix();
                        matrix.Translate(bounds.Left, bounds.Top);
                        stroke.Transform(matrix, true);

                        for (int i = 0; i < stroke.StylusPoints.Count; i++)
                        {
                            StylusPoint item2 = stroke.StylusPoints[i];
                            Point temp = new Point(item2.X, item2.Y);
                            if (eraserGeometry.FillContains(temp, ScreenHelper.StrokeTolerance,ToleranceType.Absolute))//每个点判断
                            {
                                if (!lstGuid.Contains(item.Element.ID))
                                {
                                    lstGuid.Add(item.Element.ID);
                                }
                                continue;
                            }
                            else if (i > 0)
                            {
                                // For a point outside, the segment from the previous point is
                                // tested, so a stroke crossing a thin lasso between two samples is
                                // still caught.
                                var sp1 = stroke.StylusPoints[i - 1];
                                    
                                Point tempLast = sp1.ToPoint();
                                PathGeometry linePath = new PathGeometry();
                                PathSegmentCollection segments = new PathSegmentCollection();
                                LineSegment segment = new LineSegment();
                                segment.Point = temp;
                                segments.Add(segment);
                                linePath.Figures.Add(new PathFigure(tempLast, segments, false));
                                if (eraserGeometry.FillContainsWithDetail(linePath, ScreenHelper.StrokeTolerance, ToleranceType.Absolute) == IntersectionDetail.Intersects)
                                {
                                    if (!lstGuid.Contains(item.Element.ID))
                                    {
                                        lstGuid.Add(item.Element.ID);
                                    }
                                }
                            }

                        }
                    }

                }

                // Adds every visual whose DataContext is a StrokeElement and whose geometry meets
                // the eraser; Continue visits all hits, not just the first.
                VisualTreeHelper.HitTest(designerCanvas, null, new HitTestResultCallback((f) =>
                   {
                       FrameworkElement element = f.VisualHit as FrameworkElement;
                       if (element != null && element.DataContext != null && element.DataContext is StrokeElement)
                       {
                           StrokeElement strokeElement = element.DataContext as StrokeElement;
                           if (!lstGuid.Contains(strokeElement.ID))
                           {
                               lstGuid.Add(strokeElement.ID);
                           }
                       }
                       return HitTestResultBehavior.Continue;
                   }),
                 new GeometryHitTestParameters(eraserGeometry));

                EraseEnd?.Invoke(null, lstGuid);
                return;
            }
            catch (Exception)
            {

                // Any exception ends the gesture without raising EraseEnd.
                return;
            }
            finally
            {
                // Runs on every release, so the next gesture starts with no points even after an
                // exception.
                polyLineSegment.Points.Clear();

            }
                
               

        }
    }
}
