/*
 * Draws a filled sector that fills the element: an elliptical arc with radii Width and Height
 * between two opposite corners, closed through the third corner. Without IsMirror the arc runs
 * clockwise from top-left to bottom-right, leaving the right angle at bottom-left. IsMirror swaps
 * left and right and reverses the sweep.
 */
using System.Windows;
using System.Windows.Media;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// 扇形
  /// </summary>
  public class Sector : GeometryBase
  {
    /// <summary>
    /// 绘制几何体
    /// </summary>
    /// <param name="context"></param>
    public override void DrawGeometry(StreamGeometryContext context)
    {
      // Each corner is pulled in by half the stroke thickness so the outline stays inside the
      // element; for example, StrokeThickness 4 puts the top-left corner at (2, 2).
      double extendLenth = StrokeThickness / 2;
      Size size = new Size(Width, Height);
      Point point1 = new Point(), point = new Point(), point3 = new Point();

      if (IsMirror)
      {
        point = new Point(Width - extendLenth, extendLenth);
        point1 = new Point(extendLenth, Height - extendLenth);
        point3 = new Point(Width - extendLenth, Height - extendLenth);

        context.BeginFigure(point, isFilled: true, isClosed: true);
        context.ArcTo(point1, size, 0, isLargeArc: false, sweepDirection: SweepDirection.Counterclockwise, isStroked: true, isSmoothJoin: true);
        context.LineTo(point3, isStroked: true, isSmoothJoin: true);
      }
      else
      {
        point = new Point(extendLenth, extendLenth);
        point1 = new Point(Width - extendLenth, Height - extendLenth);
        point3 = new Point(extendLenth, Height - extendLenth);

        context.BeginFigure(point, isFilled: true, isClosed: true);
        context.ArcTo(point1, size, 0, isLargeArc: false, sweepDirection: SweepDirection.Clockwise, isStroked: true, isSmoothJoin: true);
        context.LineTo(point3, isStroked: true, isSmoothJoin: true);
      }
    }
  }
}
