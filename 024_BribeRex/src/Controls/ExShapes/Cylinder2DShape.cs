/*
 * Draws a cylinder outline scaled to Width and Height. It has three parts: a filled body with a
 * curved bottom, a filled top ellipse drawn over it, and a faint dashed arc for the hidden half of
 * the bottom edge. OnRender derives the four points where the side lines meet the ellipses and
 * builds one pen from Stroke, StrokeThickness and StrokeDashArray. It passes these to the two
 * drawing helpers and keeps the body geometry returned by DrawCylinderMainOutLine as
 * RenderGeometry.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using TalmeRen.Utilities;
using Point = System.Windows.Point;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// 图柱图形
  /// </summary>
  public class Cylinder2DShape : CustomRenderGeometry
  {
    /// <summary>
    /// 绘制图柱轮廓
    /// </summary>
    /// <param name="drawingContext"></param>
    protected override void OnRender(DrawingContext drawingContext)
    {
      // Vertical inset of the ellipse ends, tied to Width: with Width 100 the side lines run from
      // y = 15 to Height − 15. The left points are moved right by half the stroke thickness, while
      // the right points sit at Width with no inset.
      var ellipseHeight = Width * 0.15;
      //上方左侧点
      Point upLeftPoint = new Point(StrokeThickness / 2, ellipseHeight);
      //上方右侧点
      Point upRightPoint = new Point(Width, ellipseHeight);
      //下方左侧点
      Point downLeftPoint = new Point(StrokeThickness / 2, Height - ellipseHeight);
      //下方右侧点
      Point downRightPoint = new Point(Width, Height - ellipseHeight);

      var strokeDashStyle = new DashStyle()
      {
        Dashes = this.StrokeDashArray
      };

      Pen stroke = new Pen
      {
        Brush = Stroke,
        Thickness = StrokeThickness,
        DashStyle = strokeDashStyle
      };
      //绘制圆柱体的外轮廓
      var streamGeometry = DrawCylinderMainOutLine(drawingContext, upLeftPoint, upRightPoint, downLeftPoint, downRightPoint, stroke);
      //绘制下方椭圆虚线
      DrawDownEllipseDottedArcLine(drawingContext, downLeftPoint, downRightPoint);
      // Only the body geometry is stored; the top ellipse and the dashed arc are not included.
      RenderGeometry = streamGeometry;
    }

    /// <summary>
    /// 绘制图柱体的外轮廓
    /// </summary>
    /// <param name="drawingContext"></param>
    /// <param name="upLeftPoint"></param>
    /// <param name="upRightPoint"></param>
    /// <param name="downLeftPoint"></param>
    /// <param name="downRightPoint"></param>
    /// <param name="pen"></param>
    private StreamGeometry DrawCylinderMainOutLine(DrawingContext drawingContext, Point upLeftPoint, Point upRightPoint, Point downLeftPoint, Point downRightPoint, Pen pen)
    {
      //上圆柱形外轮廓
      StreamGeometry cylinderOutHalfCircleGeometry = new StreamGeometry();
      // Body: down the left side, a large counterclockwise arc across the bottom to the lower
      // right, then up the right side. The figure is left open, so its top is covered only by the
      // ellipse drawn next.
      cylinderOutHalfCircleGeometry.FillRule = FillRule.Nonzero;
      using (StreamGeometryContext ctx = cylinderOutHalfCircleGeometry.Open())
      {
        ctx.BeginFigure(upLeftPoint, isFilled: true, isClosed: false);
        ctx.LineTo(downLeftPoint, true, isSmoothJoin: true);
        // The arc size is fixed at 20 by 6 and does not follow Width or Height; every arc in this
        // class uses the same size.
        ctx.ArcTo(downRightPoint, new Size(20, 6), 0, isLargeArc: true, sweepDirection: SweepDirection.Counterclockwise, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(upRightPoint, true, isSmoothJoin: true);
      }
      drawingContext.DrawGeometry(Fill, pen, cylinderOutHalfCircleGeometry);

      //上方椭圆
      StreamGeometry upEllipseGeometry = new StreamGeometry();
      // Top face: two large clockwise arcs between the upper points form a closed ellipse. It is
      // drawn after the body so its fill covers the body's top edge.
      upEllipseGeometry.FillRule = FillRule.Nonzero;
      using (StreamGeometryContext ctx = upEllipseGeometry.Open())
      {
        ctx.BeginFigure(upLeftPoint, isFilled: true, isClosed: true);
        ctx.ArcTo(upRightPoint, new Size(20, 6), 0, isLargeArc: true, sweepDirection: SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);
        ctx.ArcTo(upLeftPoint, new Size(20, 6), 0, isLargeArc: true, sweepDirection: SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);
      }
      drawingContext.DrawGeometry(Fill, pen, upEllipseGeometry);
      return cylinderOutHalfCircleGeometry;
    }

    /// <summary>
    /// 绘制底下椭圆虚线弧线
    /// </summary>
    /// <param name="drawingContext"></param>
    /// <param name="lefPoint"></param>
    /// <param name="rightPoint"></param>
    private void DrawDownEllipseDottedArcLine(DrawingContext drawingContext, Point lefPoint, Point rightPoint)
    {
      //下方半椭圆虚线
      StreamGeometry downEllipseGeometry = new StreamGeometry();
      using (StreamGeometryContext ctx = downEllipseGeometry.Open())
      {
        ctx.BeginFigure(lefPoint, isFilled: false, isClosed: false);
        // Same endpoints and size as the body's bottom arc, but small and clockwise where that one
        // is large and counterclockwise, so it traces the other half of the bottom curve.
        ctx.ArcTo(rightPoint, new Size(20, 6), 0, isLargeArc: false, sweepDirection: SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);
      }
      // The half-opacity Stroke colour marks this edge as hidden.
      SolidColorBrush solidColorBrush = ColorHelper.GetBrushByColorOpacity(Stroke.ToString(), 0.5);
      var dashStyle = new DashStyle();

      // Falls back to 2 on and 3 off when StrokeDashArray is null or empty.
      if (StrokeDashArray == null || !StrokeDashArray.Any())
      {
        dashStyle = new DashStyle(new System.Collections.Generic.List<double>() { 2, 3 }, 0);
      }
      else
      {
        dashStyle.Dashes = this.StrokeDashArray;
      }

      Pen strokeThin = new Pen
      {
        Brush = solidColorBrush,
        Thickness = StrokeThickness,
        DashStyle = dashStyle
      };
      drawingContext.DrawGeometry(Brushes.Transparent, strokeThin, downEllipseGeometry);
    }
  }
}
