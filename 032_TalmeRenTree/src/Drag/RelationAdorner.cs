/*
 * Draws a dashed Bezier connector with an arrowhead while a relation is dragged from StartNode
 * toward the mouse. RelationAdornerManager updates MousePoint and EndNodeBounds and requests
 * redraws. Each render asks GeometryHelper for the curve, caches the four Bezier points on the
 * adorner, and places the arrow from the final control point.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace TalmeRen.Tree.Drag
{
    public class RelationAdorner : Adorner
    {
        internal readonly NodeBase StartNode;

        private readonly Pen drawPen;

        internal Rect StartNodeBounds; //起始节点的边界。
        internal Rect EndNodeBounds;  //末尾节点的边界。

        internal Point StartPoint;  //起始节点的相对坐标系的位置，是动态变化的。
        internal Point MousePoint;  //彩色线的终点，始终为鼠标位置。

        internal Point Point0; //贝塞尔曲线开始点
        internal Point Point1; //贝塞尔曲线控制点1
        internal Point Point2; //贝塞尔曲线控制点2
        internal Point Point3; //贝塞尔曲线结束点

        private readonly Brush brush = new SolidColorBrush(Color.FromRgb(119, 147, 60));
        private readonly Brush hightLightBrush = new SolidColorBrush(Color.FromRgb(72, 132, 199));

        public RelationAdorner(UIElement adornedElement, NodeBase nodeBase) : base(adornedElement)
        {
            StartNode = nodeBase;
            this.drawPen = new Pen(this.brush, 3);
            // Dash and gap are both 3 pen widths long.
            this.drawPen.DashStyle = new DashStyle(new double[] { 3 }, 3);

            //开始节点的控件引用，如果开始节点不在可视范围内，这种引用将是无效！
            this.StartNodeBounds = StartNode.GetBounds();
            this.StartPoint = this.StartNodeBounds.Location;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Vector drawArrowVector = DrawRelationBranch(drawingContext);
            drawArrowVector.Normalize();

            // The arrow direction is the unit vector from the mouse toward the second control
            // point. The arrow is 20 units long, and its tip is moved 2 units from Point3 toward
            // the mouse side.
            DrawRelationArrow(drawArrowVector, 20, this.Point3 - 2 * drawArrowVector, drawingContext);
        }

        private Vector DrawRelationBranch(DrawingContext drawingContext)
        {
            // Point0 and Point3 are seeded with the start and mouse positions; GetRelationBranch
            // receives all four points by ref and may overwrite them.
            this.Point0 = StartPoint;
            this.Point3 = MousePoint;

            // Control-point distances passed to GetRelationBranch.
            double range0 = 40;//节点锚点到第一个控制点的距离
            double range3 = 240;//节点锚点到末尾箭头外侧控制点的距离
            Geometry geometry = GeometryHelper.GetRelationBranch(StartPoint, MousePoint, StartNodeBounds, EndNodeBounds, range0, range3,
                ref Point0, ref Point1, ref Point2, ref Point3);

            drawingContext.DrawGeometry(brush, this.drawPen, geometry);

            return this.Point2 - MousePoint;
        }

        private void DrawRelationArrow(Vector arrowVector, double arrowSize, Point endPoint, DrawingContext drawingContext)
        {
            Geometry arrowGeometry = GeometryHelper.GetRelationArrow(arrowVector, arrowSize, endPoint);

            drawingContext.DrawGeometry(brush, null, arrowGeometry);
        }
    }
}
