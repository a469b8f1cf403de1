/*
 * Lets the user drag an eraser trail across the designer and deletes whatever it touches. The
 * mouse press starts a reused path with one polyline segment, moves while the mouse is captured
 * append points, and the release runs the erase pass. The erase pass collects ids from two
 * sources: top-level pen strokes that the trail crosses, and visuals on the designer canvas that a
 * geometry hit test finds. Matching designer items are then added to the selection and deleted
 * through the designer page. The point list is emptied at the end of every release, so each
 * gesture starts from nothing.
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
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.Controls.Eraser
{
    public class CircleEraserCanvas : Canvas
    {
        /// <summary>
        /// Taken from ServiceRegistry once, in the constructor. Its children are both the pen
        /// strokes that get tested and the designer items that get deleted.
        /// </summary>
        private BribeRex.Designer.DesignerCanvas designerCanvas;
        /// <summary>
        /// The only child of this canvas. It draws the dashed trail, and on release its Data is the
        /// geometry used for every hit test.
        /// </summary>
        private Path eraserPath = new Path();
        /// <summary>
        /// The geometry, figure and segment are created once and reused for each gesture.
        /// OnMouseDown clears them and reattaches them instead of allocating new ones.
        /// </summary>
        private PathGeometry eraserPathGeometry = new PathGeometry();
        private PathFigure eraserPathFigure = new PathFigure();
        private PolyLineSegment polyLineSegment = new PolyLineSegment();
        public CircleEraserCanvas()
        {
            // A Transparent background, unlike a null one, makes the whole canvas hit-testable, so
            // presses on empty spots still reach OnMouseDown.
            this.Background = Brushes.Transparent;
            this.Cursor = Cursors.Arrow;
            designerCanvas = ServiceRegistry.DesignerCanvas;
            eraserPath.Name = "EllipseEraser";
            eraserPath.StrokeLineJoin = PenLineJoin.Round;
            eraserPath.Stroke = Brushes.MediumVioletRed;
            eraserPath.StrokeThickness = 3;
            eraserPath.StrokeDashArray = new DoubleCollection { 1, 1 };

            this.Children.Add(eraserPath);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Capture keeps moves and the release coming to this canvas even when the pointer
            // leaves it. OnMouseMove treats IsMouseCaptured as the "erasing" flag.
            this.CaptureMouse();
            eraserPathFigure.StartPoint = e.GetPosition(this);

            // Clearing before adding keeps a single figure, so earlier gestures don't pile up in
            // the geometry.
            eraserPathGeometry.Figures.Clear();
            eraserPathGeometry.Figures.Add(eraserPathFigure);
            eraserPath.Data = eraserPathGeometry;

            polyLineSegment.Points.Clear();
            polyLineSegment.IsSmoothJoin = true;
            polyLineSegment.IsStroked = true;
            // The press point becomes the first polyline point. A click without movement therefore
            // ends with exactly one point.
            AddEraserPoint(polyLineSegment, e.GetPosition(this));

            eraserPathFigure.Segments.Clear();
            eraserPathFigure.Segments.Add(polyLineSegment);
        }

        /// <summary>
        /// Skips a point equal to the last one added. Because of this, a release at the press
        /// position adds nothing, and the single-point circle case in OnMouseUp can fire.
        /// </summary>
        private void AddEraserPoint(PolyLineSegment lineSegment, Point addPoint)
        {
            if (lineSegment.Points.Count > 0)
            {
                if (lineSegment.Points[lineSegment.Points.Count - 1].Equals(addPoint))
                    return;
            }

            lineSegment.Points.Add(addPoint);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Points are only recorded between press and release, while capture is held.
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
                var lstGuid = new List<Guid>();
                // The release position is added before capture is released. It is dropped if it
                // equals the last point.
                AddEraserPoint(polyLineSegment, e.GetPosition(this));
                this.ReleaseMouseCapture();

                // Only strokes whose ParentID is Guid.Empty are tested point by point. Strokes
                // with a parent can still be reached by the visual hit test further down.
                var strokes = designerCanvas.Children.OfType<PenStrokeItem>().Where(o => o.ParentID == Guid.Empty);
                // This is the dragged polyline. When only one point was recorded, the next lines
                // replace it with a circle of radius ScreenHelper.StrokeTolerance around that
                // point, so a plain click still erases.
                Geometry eraserGeo = eraserPath.Data;

                //橡皮擦只有一个点，模拟一个圆形橡皮擦
                if (polyLineSegment.Points.Count == 1)
                    eraserGeo = new EllipseGeometry(polyLineSegment.Points[0], ScreenHelper.StrokeTolerance, ScreenHelper.StrokeTolerance);

                //遍历笔迹，查询与橡皮有交集的笔迹
                foreach (var stroke in strokes)
                {
                    //当笔迹的边界与橡皮擦的边界相交时，再进行判断
                    var bounds = stroke.GetBounds();

                    // A cheap bounds check first. A stroke's points are only examined when its
                    // bounding rectangle overlaps the eraser.
                    if (eraserGeo.FillContainsWithDetail(new RectangleGeometry(bounds)) != IntersectionDetail.Empty)
                    {
                        //遍历笔迹的轨迹点进行查询，判断笔迹是否与橡皮擦相交
                        var clone = stroke.InnerStroke.Clone();
                        // The stroke's stylus points are shifted by the bounds' top-left corner so
                        // they sit in the eraser's coordinates. For example, point (5,3) with
                        // bounds starting at (100,40) becomes (105,43). The shift is applied to a
                        // clone, so the shown stroke keeps its points.
                        Matrix matrix = new Matrix();
                        matrix.Translate(bounds.Left, bounds.Top);
                        clone.Transform(matrix, true);

                        for (int i = 0; i < clone.StylusPoints.Count; i++)
                        {
                            var p1 = clone.StylusPoints[i];
                            Point p = new Point(p1.X, p1.Y);

                            double threshold = ScreenHelper.StrokeTolerance;
                            // A point lying within the tolerance of the eraser marks the stroke.
                            // The same id can be added several times, which is harmless because
                            // later code only asks Contains.
                            if (eraserGeo.FillContains(p, threshold, ToleranceType.Absolute))
                            {
                                lstGuid.Add(stroke.ID);
                                continue;
                            }

                            // The first point has no previous point, so there is no segment to
                            // test.
                            if (i - 1 < 0)
                                continue;

                            //笔迹经过两个点组成线段与橡皮是否相交
                            var p2 = clone.StylusPoints[i - 1];
                            // Builds an open one-segment line from the previous point to this one.
                            // This catches a fast stroke whose points all fall outside the eraser
                            // but whose line crosses it.
                            Point p0 = p2.ToPoint();
                            PathGeometry lineGeometry = new PathGeometry();
                            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                            var lineSegment = new LineSegment();
                            lineSegment.Point = p;
                            pathSegmentCollection.Add(lineSegment);

                            lineGeometry.Figures.Add( new PathFigure(p0, pathSegmentCollection, false));

                            // Only Intersects counts here. A segment lying wholly inside the
                            // eraser has its endpoints inside, and the point test above already
                            // caught those.
                            if (eraserGeo.FillContainsWithDetail(lineGeometry, threshold, ToleranceType.Absolute) == IntersectionDetail.Intersects)
                            {
                                lstGuid.Add(stroke.ID);
                            }
                        }
                    }
                }

                //搜索框选住的所有元素
                VisualTreeHelper.HitTest(designerCanvas, null, f =>
                 {
                     // Every visual under the eraser geometry is visited. Only those whose
                     // DataContext is an SWElement contribute an id.
                     FrameworkElement item = f.VisualHit as FrameworkElement;
                     if (item != null && item.DataContext != null && item.DataContext is SWElement)
                     {
                         SWElement swElement = item.DataContext as SWElement;
                         // For a SWMapTreeNode the collected id is its ItemID. For any other
                         // element it is the element's ID.
                         Guid id = swElement is SWMapTreeNode ? (swElement as SWMapTreeNode).ItemID : swElement.ID;

                         if (!lstGuid.Contains(id))
                             lstGuid.Add(id);
                     };
                     // Continue makes the hit test report every visual under the eraser, not just
                     // the topmost one.
                     return HitTestResultBehavior.Continue;
                 }, new GeometryHitTestParameters(eraserGeo));

                //遍历所有设计器上的元素，与所有橡皮擦擦到的元素进行匹配
                foreach (var designerItem in designerCanvas.Children.OfType<DesignerItem>().Where(o => lstGuid.Contains(o.SwElement.ID)))
                {
                    // Items are added to the current selection, and DeleteCurrentSelection then
                    // removes whatever that selection holds.
                    designerCanvas.SelectionService.AddToSelection(designerItem);
                }

                //删除选中的元素
                ServiceRegistry.DesignerPage.DeleteCurrentSelection();

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after an exception, which the empty catch swallows. The trail is
                // emptied, the drawn path disappears, and the next press starts clean.
                polyLineSegment.Points.Clear();
            }

        }
    }
}
