/*
 * Draws an angle shape: two rays meeting at a vertex, an arc marking the angle between them, and
 * optionally a degree label. SetAngular stores the vertex and two edge points, calls SetBinding
 * and requests a redraw. OnRender places the label from the Dbl coordinates and IntAngle, then
 * hands the rest to BaseOnRender. DrawGeometry writes the rays and the arc into a geometry
 * context. Pointer press, touch, enter and leave handling are overridden with empty bodies.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// 角度
  /// </summary>
  public class Angular : AngularShape
  {
    /// <summary>
    /// 设置角三角的顶点及两个栅点
    /// </summary>
    /// <param name="swAnglePoint"></param>
    /// <param name="swEdgePoint1"></param>
    /// <param name="swEdgePoint2"></param>
    public void SetAngular(SWPoint swAnglePoint, SWPoint swEdgePoint1, SWPoint swEdgePoint2)
    {
      // All three points are replaced together, before SetBinding and the redraw request. Nothing
      // here checks for null or coincident points.
      SwAnglePoint = swAnglePoint;
      SwEdgePoint1 = swEdgePoint1;
      SwEdgePoint2 = swEdgePoint2;

      SetBinding();
      this.InvalidateVisual();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      try
      {
        // Distance from the vertex along each edge. It is used to find the label's reference
        // points and again to push the label outward.
        double angleLength = 60;

        //三角尖角处的点
        Point AnglePoint = new Point(DblAngleX, DblAngleY);

        //边缘点1
        Point TE1Center = new Point(DblEdgeX1, DblEdgeY1);

        //边缘点2
        Point TE2Center = new Point(DblEdgeX2, DblEdgeY2);

        if (IsShowAngle)
        {
          Point TE1Inner = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX1, DblEdgeY1, angleLength); ;//内边缘点1            

          // TE2Center is reused for the second inner point, so after this line it no longer holds
          // edge point 2.
          TE2Center = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX2, DblEdgeY2, angleLength); ;//内边缘点2  

          //指定字体为Times New Roman
          Typeface typeface = new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

          //创建一个格式化文本 参数：字符串、区域信息、字体方向、字体、大小、颜色
          FormattedText formattedText = new FormattedText(IntAngle.ToString() + "°", new CultureInfo("zh-cn"), FlowDirection.LeftToRight, typeface, 20, Stroke);

          // The label starts at the midpoint between the two inner points. Below 180 degrees it is
          // moved to 60 units from the vertex along the line through that midpoint, so it sits
          // inside the angle at a fixed distance. At exactly 180 the two inner points lie on
          // opposite sides, so the midpoint is the vertex itself and gives no direction.
          Point textPoint = MathHelper.GetMiddlePoint(TE1Inner, TE2Center);
          if (IntAngle < 180)
          {
            textPoint = MathHelper.GetPointInLine(AnglePoint.X, AnglePoint.Y, textPoint.X, textPoint.Y, angleLength);
          }
          // Subtracting half the text size centres the label on the computed point. For example, a
          // 40×24 label aimed at (100, 50) is drawn from (80, 38).
          textPoint.X -= formattedText.Width / 2;
          textPoint.Y -= formattedText.Height / 2;
          drawingContext.DrawText(formattedText, textPoint);
        }
        // BaseOnRender runs whether or not the label was drawn.
        BaseOnRender(drawingContext);
      }
      catch (Exception ex)
      {
        // Any exception during rendering is reported in a message box instead of leaving OnRender.
        ShowMessageBox.ShowError(ex.Message, ex);
      }
    }

    /// <summary>
    /// 绘制几何体
    /// </summary>
    /// <param name="context"></param>
    public override void DrawGeometry(StreamGeometryContext context)
    {
      // First figure: an open, unfilled polyline from edge point 1 through the vertex to edge
      // point 2.
      context.BeginFigure(new Point(DblEdgeX1, DblEdgeY1), isFilled: false, isClosed: false);
      context.LineTo(new Point(DblAngleX, DblAngleY), isStroked: true, isSmoothJoin: true);
      context.LineTo(new Point(DblEdgeX2, DblEdgeY2), isStroked: true, isSmoothJoin: true);

      //三角尖角处的点
      Point AnglePoint = new Point(DblAngleX, DblAngleY);
      //边缘点1
      Point TE1Center = new Point(DblEdgeX1, DblEdgeY1);
      //边缘点2
      Point TE2Center = new Point(DblEdgeX2, DblEdgeY2);

      // The arc runs between points 45 units from the vertex on each edge. This keeps it closer to
      // the vertex than the 60-unit label distance used in OnRender.
      TE1Center = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX1, DblEdgeY1, 45);
      TE2Center = MathHelper.GetPointInLine(DblAngleX, DblAngleY, DblEdgeX2, DblEdgeY2, 45);

      SweepDirection enumSweepDirection = SweepDirection.Clockwise;
      // SwAnglePoint.ClockWise chooses the sweep. False gives a counterclockwise arc; any other
      // value gives a clockwise one.
      if (SwAnglePoint.ClockWise == false)
      {
        enumSweepDirection = SweepDirection.Counterclockwise;
      }

      // Both radii equal the vertex-to-arc-start distance, so the ellipse is a circle and the
      // IntAngle rotation passed to ArcTo does not change its shape. Passing isLargeArc false
      // picks the shorter of the two possible arcs.
      double radius = MathHelper.GetLineLength(AnglePoint, TE1Center);
      Size size = new Size(radius, radius);

      context.BeginFigure(TE1Center, isFilled: false, isClosed: false);
      context.ArcTo(TE2Center, size, IntAngle, isLargeArc: false, sweepDirection: enumSweepDirection, isStroked: true, isSmoothJoin: true);
    }

    /// <summary>
    /// These empty overrides do not call base, so the shape skips the base class's handling for
    /// these pointer and touch events.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
    }

    protected override void OnTouchDown(TouchEventArgs e)
    {
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
    }
  }
}
