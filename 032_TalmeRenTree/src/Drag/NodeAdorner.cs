/*
 * Shows a drag preview over the node being dragged. NodeAdornerManager feeds in the screen mouse
 * position and asks the adorner layer to redraw. Each render then paints a rounded image of the
 * node's ContentGrid at the cursor, keeping the offset from where the node was grabbed. When
 * several nodes are selected, faded copies are stacked behind the preview. In a mind map, it also
 * draws an arc and an 80-by-20 tag at the drop target described by the current DragTips.
 */
using TalmeRen.Tree.LayoutHelper;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using static TalmeRen.ExMessageBox.ShowMessageBox;

namespace TalmeRen.Tree.Drag
{
    public class NodeAdorner : Adorner
    {
        /// <summary>
        /// The grab offset. It is subtracted from the local mouse position so the preview keeps the
        /// same position relative to the cursor.
        /// </summary>
        private readonly Point downPos;
        private readonly TreeBase treeBase;
        private readonly NodeBase dragNode;
        private readonly Pen drawPen;
        private readonly VisualBrush visualBrush;

        internal Point MousePos { get; set; }

        /// <summary>
        /// Current drop-target hint. It is null while there is no target, and then the mind-map tip
        /// is skipped.
        /// </summary>
        internal DragTips DragTips;

        public NodeAdorner(TreeBase treeBase, NodeBase dragNode, Point downPos) : base(dragNode)
        {
            // Hit testing is turned off so the preview never takes mouse input from the elements
            // under the cursor.
            this.IsHitTestVisible = false;

            this.treeBase = treeBase;
            this.dragNode = dragNode;
            this.downPos = downPos;

            // A zero-width transparent pen, so the rounded previews have no visible outline.
            this.drawPen = new Pen(Brushes.Transparent, 0);
            // A VisualBrush mirrors the node's content grid, so the preview shows how the node
            // looks right now.
            this.visualBrush = new VisualBrush(this.dragNode.ContentGrid);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            DrawPreview(drawingContext);

            if (treeBase.SwMapTree.SwElementType == Enumerates.SWElementType.MindMap)
                DrawMindMapTips(drawingContext);
        }

        private void DrawPreview(DrawingContext drawingContext)
        {
            // MousePos is in screen coordinates and is converted to this adorner's coordinates. A
            // grab offset of (15,8) and a local mouse position of (200,100) put the preview's
            // top-left at (185,92).
            Point mousePos = this.PointFromScreen(MousePos);
            Rect nodeRect = new Rect(
                mousePos.X - downPos.X,
                mousePos.Y - downPos.Y,
                dragNode.ContentGrid.ActualWidth,
                dragNode.ContentGrid.ActualHeight);

            //拖动多个节点时，显示镜像
            int count = treeBase.Selection.Count;
            if (count > 1)
            {
                // The number of mirrors is the selection count minus one, capped at 4. With 3
                // selected, i runs 1 then 0: the copy at offset 10 with opacity 0.6 is drawn
                // first, then the copy at offset 5 with 0.8, so nearer copies overlap farther
                // ones.
                for (int i = Math.Min(5, count - 1) - 1; i >= 0; i--)
                {
                    double opacity = 1 - (i + 1) * 0.2;
                    // Each PushOpacity is matched by the Pop at the end of the same iteration, so
                    // the main preview below is drawn at full opacity.
                    drawingContext.PushOpacity(opacity);
                    Rect mirrorRect = new Rect(nodeRect.TopLeft + new Vector(5 * (i + 1), 5 * (i + 1)), nodeRect.Size);

                    drawingContext.DrawRoundedRectangle(
                        this.visualBrush,
                        this.drawPen,
                        mirrorRect,
                        dragNode.TreeNodeBG.RadiusX,
                        dragNode.TreeNodeBG.RadiusY);

                    drawingContext.Pop();
                }
            }
            //鼠标 节点位置 不变
            drawingContext.DrawRoundedRectangle(
                this.visualBrush,
                this.drawPen,
                nodeRect,
                dragNode.TreeNodeBG.RadiusX,
                dragNode.TreeNodeBG.RadiusY);
        }

        /// <summary>
        /// 在 鼠标进入的近似节点中，显示节点拖动经过提示
        /// </summary>
        private void DrawMindMapTips(DrawingContext drawingContext)
        {
            if (DragTips != null)
            {
                //由于此时，鼠标还未刷新位置，所以调用提示的坐标仍是上一次
                try
                {
                    // The tip's points are in tree coordinates and are translated into this
                    // adorner's space before drawing.
                    Point start = treeBase.TranslatePoint(DragTips.StartPoint, this);
                    Point end = treeBase.TranslatePoint(DragTips.EndPoint, this);

                    // The arc radii are the full horizontal and vertical distances between the two
                    // points, which makes the arc a quarter ellipse between them.
                    double halfDistance = Math.Abs(start.X - end.X);
                    Size size = new Size(
                        halfDistance,
                        Math.Abs(start.Y - end.Y));

                    StreamGeometry streamGeometry = new StreamGeometry();
                    SweepDirection direction = GetDirection(start, end);
                    using (StreamGeometryContext ctx = streamGeometry.Open())
                    {
                        ctx.BeginFigure(start, false, false);
                        ctx.ArcTo(end, size, 0, false, direction, true, true);

                        drawingContext.DrawGeometry(
                            Brushes.DeepSkyBlue,
                            new Pen(Brushes.DeepSkyBlue, 6),
                            streamGeometry);
                    }

                    //绘制提示
                    Size tagSize = new Size(80, 20);
                    double rectX = 0;
                    double rectY = 0;
                    // The tag is vertically centred on the end point. Over the root node, it sits
                    // to the left of the end point: end (300,100) gives a rect at (220,90). Over
                    // another node, it starts at end.X when the dragged node's direction matches
                    // the tip's layout direction, and otherwise sits to the left.
                    if (DragTips.NodeBase as MindMap.MindMapRootNode != null)
                    {
                        rectX = end.X - tagSize.Width;
                        rectY = end.Y - tagSize.Height / 2;
                    }
                    else
                    {
                        rectY = end.Y - tagSize.Height / 2;
                        if (dragNode.SwMapTreeNode.SwDirection == DragTips.LayoutDirection)
                        {
                            rectX = end.X;
                        }
                        else
                            rectX = end.X - tagSize.Width;
                    }
                    drawingContext.DrawRoundedRectangle(
                        Brushes.DeepSkyBlue,
                        new Pen(Brushes.DeepSkyBlue, 6),
                        new Rect(rectX, rectY, tagSize.Width, tagSize.Height),
                        4,
                        4);
                }
                catch (Exception ex)
                {
                    // Any failure while drawing the tip is reported through ShowError instead of
                    // being left to escape the render pass.
                    ShowError(ex.ToString(), ex);
                }
            }
        }

        /// <summary>
        /// Same quadrant rule as Branch.GetDirection: Counterclockwise when the start is up-left of
        /// the end or not left and not above, Clockwise otherwise.
        /// </summary>
        private SweepDirection GetDirection(Point startPoint, Point endPoint)
        {
            SweepDirection direction = SweepDirection.Counterclockwise;

            #region MyRegion

            if (startPoint.X < endPoint.X)
            {
                if (startPoint.Y < endPoint.Y)
                {
                    direction = SweepDirection.Counterclockwise;
                }
                else
                    direction = SweepDirection.Clockwise;
            }
            else
            {
                if (startPoint.Y < endPoint.Y)
                {
                    direction = SweepDirection.Clockwise;
                }
                else
                    direction = SweepDirection.Counterclockwise;
            }

            #endregion MyRegion

            return direction;
        }

        /// <summary>
        /// The new tip shows only on the next render, which comes after the adorner layer is
        /// updated.
        /// </summary>
        internal void SetDragTips(DragTips dragTips)
        {
            this.DragTips = dragTips;
        }
    }
}
