/*
 * Lets the user select designer items by tracing a free-form path over the canvas. The constructor
 * starts a path figure at the drag start point, and each mouse move with the left button down adds
 * a line segment to it. On mouse up, the traced geometry, or a small circle when the mouse never
 * moved, is hit-tested against the canvas. The result callback resolves each hit visual to the ID
 * of its owning item, and those IDs pick DesignerItems to add to the cleared SelectionService.
 * Visuals inside 3D viewports are skipped.
 */
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Extension;
using TalmeRen.Entity.Elements.NodeTree;
using TalmeRen.Extension.Entity.Geometry3D;
using TalmeRen.Extension.Entity.MathFunction;
using TalmeRen.Extension.Entity.SubLineSeg;
using TalmeRen.Tree;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace BribeRex.Designer.Adorners
{
    public class PathSelectionAdorner : SelectionAdorner
    {
        /// <summary>
        /// Draws the dashed stroke. Its Data also serves as the hit-test geometry.
        /// </summary>
        private Path pathLine;
        /// <summary>
        /// Holds adornerCanvas as the only visual child, which VisualChildrenCount and
        /// GetVisualChild expose so WPF renders it.
        /// </summary>
        private VisualCollection lstVisuals;
        private Canvas adornerCanvas;
        protected override int VisualChildrenCount
        {
            get { return lstVisuals.Count; }
        }
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The canvas fills the whole adorner area, so the path can be drawn anywhere over the
            // designer canvas.
            adornerCanvas.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
        protected override Visual GetVisualChild(int index)
        {
            return lstVisuals[index];
        }
        PathGeometry pathGeometry = new PathGeometry();
        PathFigure pathFigure = new PathFigure();
        /// <summary>
        /// Collects distinct item IDs from one hit-test pass. It is cleared at the start of each
        /// UpdateSelection.
        /// </summary>
        List<Guid> _hitTestItemIdList = new List<Guid>();
        public PathSelectionAdorner(DesignerCanvas designerCanvas, Point? dragStartPoint)
            : base(designerCanvas, dragStartPoint)
        {
            adornerCanvas = new Canvas();
            adornerCanvas.Background = Brushes.Transparent;
            lstVisuals = new VisualCollection(this);
            lstVisuals.Add(adornerCanvas);
            pathLine = new Path();
            pathLine.Stroke = Brushes.SkyBlue;
            pathLine.StrokeDashArray = new DoubleCollection(new double[] { 4, 1 });
            pathLine.StrokeThickness = 3;
            // startPoint.Value requires a non-null dragStartPoint, so this adorner must be created
            // with a start point.
            pathFigure.StartPoint = new Point(this.startPoint.Value.X, this.startPoint.Value.Y); ;
            pathGeometry.Figures.Add(pathFigure);
            pathLine.Data = pathGeometry;
            adornerCanvas.Children.Add(this.pathLine);
        }
        public void SetPathLineColor(Brush brush)
        {
            if (this.pathLine != null)
            {
                this.pathLine.Stroke = brush;
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                    this.CaptureMouse();
                // Position is read relative to the adorner, which covers the designer canvas.
                this.endPoint = e.GetPosition(this);
                // Fires on every move once the pointer is more than 5 px from the start on either
                // axis, not only once. A start of (10,10) and a move to (16,10) gives a difference
                // of 6, so it fires.
                if (Math.Abs(this.startPoint.Value.X - this.endPoint.Value.X) > 5 || Math.Abs(this.startPoint.Value.Y - this.endPoint.Value.Y) > 5)
                {
                    if (this.SelectionAdornerMoved != null)
                        SelectionAdornerMoved.Invoke();
                }

                // Every sampled mouse position becomes a vertex, so the path is a polyline of the
                // pointer's track.
                pathFigure.Segments.Add(new LineSegment(new Point(this.endPoint.Value.X, this.endPoint.Value.Y), true));
                e.Handled = true;
            }
            else if (this.IsMouseCaptured)
            {
                // Handles a button released outside the adorner; capture is dropped on the next
                // move.
                this.ReleaseMouseCapture();
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Geometry geometry = pathLine.Data;
            // No segments means a click without dragging. An ellipse with radius StrokeTolerance
            // around the start point lets that click select the item under it.
            if (pathFigure.Segments.Count == 0)
            {
                geometry = new EllipseGeometry(pathFigure.StartPoint, ScreenHelper.StrokeTolerance, ScreenHelper.StrokeTolerance);
            }
            pathLine.Data = geometry;
            // Must run before base.OnMouseUp. The base checks whether the selection is empty, then
            // removes the adorner and raises CompleteSelection.
            UpdateSelection();
            base.OnMouseUp(e);
        }
        protected override void UpdateSelection()
        {
            // The old selection is cleared first, so each stroke replaces the selection instead of
            // extending it.
            designerCanvas.SelectionService.ClearSelection();
            _hitTestItemIdList.Clear();
            // Geometry hit testing reports visuals that intersect or lie inside the path. The
            // filter callback prunes the tree before results are reported.
            VisualTreeHelper.HitTest(
                designerCanvas,
                new HitTestFilterCallback(VisualHitTestFilterCallback),
                new HitTestResultCallback(VisualHitTestResultCallback),
                new System.Windows.Media.GeometryHitTestParameters(this.pathLine.Data)
                );

            List<DesignerItem> selectedItems;
            // In HtmlEdit mode, GameItem instances are never selected by a stroke.
            if (StartupManager.Instance.Mode == TalmeRen.Enumerates.AppStartupMode.HtmlEdit)
            {
                // Items match on SwElement.ID, so child visuals must already be resolved to their
                // owning item's ID.
                selectedItems = designerCanvas.Children.OfType<DesignerItem>().Where(o => _hitTestItemIdList.Contains(o.SwElement.ID) && !(o is GameItem)).ToList();
            }
            else
            {
                selectedItems = designerCanvas.Children.OfType<DesignerItem>().Where(o => _hitTestItemIdList.Contains(o.SwElement.ID)).ToList();
            }

            foreach (DesignerItem item in selectedItems)
            {
                designerCanvas.SelectionService.AddToSelection(item);
            }
        }
        private HitTestResultBehavior VisualHitTestResultCallback(HitTestResult htr)
        {
            System.Windows.FrameworkElement frameworkElement = htr.VisualHit as System.Windows.FrameworkElement;
            // Ignores visuals that are hidden, have no DataContext, or are bound to an
            // SWStarModel.
            if (frameworkElement != null && frameworkElement.IsVisible && frameworkElement.DataContext != null
                && !(frameworkElement.DataContext is SWStarModel))
            {
                Guid itemId = Guid.Empty;
                // The type checks run in this order and the first match wins. Each entity type is
                // resolved by walking up to its owning item control. Guid.Empty means the visual
                // could not be resolved, and it is dropped.
                if (frameworkElement.DataContext is SWElement)
                {
                    itemId = GetItemID(frameworkElement, frameworkElement.DataContext as SWElement);
                }
                else if (frameworkElement.DataContext is SWMathFunctionEntity)
                {
                    itemId = GetMathFunctionItemId(frameworkElement);
                }
                else if (frameworkElement.DataContext is SWLineEntity)
                {
                    itemId = GetLineSegmentItemId(frameworkElement);
                }
                else if (frameworkElement.DataContext is SWGeometry3DEntity)
                {
                    itemId = GetGeometry3DGuid(frameworkElement);
                }
                else
                {
                    var m_SWGeometry3DItem = frameworkElement.DataContext as Geometry3DItem;
                    if (m_SWGeometry3DItem != null)
                    {
                        itemId = m_SWGeometry3DItem.ID;
                    }
                }
                if (itemId != Guid.Empty && !this._hitTestItemIdList.Contains(itemId))
                {
                    this._hitTestItemIdList.Add(itemId);
                }
            }
            // Continue makes every intersecting visual get reported, not just the topmost.
            return System.Windows.Media.HitTestResultBehavior.Continue;
        }

        private HitTestFilterBehavior VisualHitTestFilterCallback(System.Windows.DependencyObject dpo)
        {
            // A Viewport3DVisual and everything under one is skipped together with its children.
            if (dpo == null || dpo is Viewport3DVisual)
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            if (VisualHelper.FindParent<Viewport3DVisual>(dpo) != null)
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;

            return System.Windows.Media.HitTestFilterBehavior.Continue;
        }
        private Guid GetMathFunctionItemId(System.Windows.FrameworkElement element)
        {
            var mathFunctionItem = VisualHelper.FindParent<MathFunctionItem>(element);
            if (mathFunctionItem == null)
            {
                return Guid.Empty;
            }
            return ((mathFunctionItem.DataContext as SWMathFunction)).ID;
        }
        private Guid GetLineSegmentItemId(System.Windows.FrameworkElement element)
        {
            var lineSegmentItem = VisualHelper.FindParent<LineSegmentItem>(element);
            if (lineSegmentItem == null)
            {
                return Guid.Empty;
            }
            return ((lineSegmentItem.DataContext as SWLineSegment)).ID;
        }
        private Guid GetGeometry3DGuid(System.Windows.FrameworkElement element)
        {
            var item = VisualHelper.FindParent<Geometry3DItem>(element);
            if (item == null)
            {
                return Guid.Empty;
            }
            return ((item.DataContext as SWGeometry3D)).ID;
        }
        private static Guid GetItemID(System.Windows.FrameworkElement element, SWElement swElement)
        {
            // For a map tree node, the node's ItemID is used instead of its own ID, so the whole
            // map item is selected.
            Guid itemId = (swElement is SWMapTreeNode) ? (swElement as SWMapTreeNode).ItemID : swElement.ID;
            if (swElement is SWMapTreeNode)
            {
                // As a side effect, the hit node is added to the tree's own selection through the
                // first TreeBaseItem found above it, but only when both ancestor lookups return
                // something.
                var contentPresenters = VisualHelper.FindVisualParent<TreeBaseItem>(element);
                var nodeBases = VisualHelper.FindVisualParent<NodeBase>(element);
                if (contentPresenters != null && contentPresenters.Count > 0 && nodeBases != null && nodeBases.Count > 0)
                {
                    contentPresenters[0].AddSelection(nodeBases[0]);
                }
            }
            return itemId;
        }

    }
}
