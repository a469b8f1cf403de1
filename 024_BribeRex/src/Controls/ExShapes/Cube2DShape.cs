/*
 * Draws a cube or cuboid as a 2D line drawing scaled to the element's Width and Height. Each
 * corner is stored as a pair of fractions [x, y] in SWCubePointRates, and GeneratePoints turns
 * them into pixel points on every render. OnRender strokes the outer hexagon and the visible inner
 * edges with the main pen, and the three hidden edges through VirtualPoint as faint dashed lines.
 * It then stores the hexagon in RenderGeometry. ChangePointRatesForHorizonMirror flips the x
 * fractions in place and redraws, so the mirror persists in the rate object.
 */
using System.Windows;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Point;
using TalmeRen.Entity.Elements.Shape;
using TalmeRen.Utilities;
using Geometry = System.Windows.Media.Geometry;
using System.Linq;
using TalmeRen.ExMessageBox;

namespace BribeRex.Controls.ExShapes
{
  /// <summary>
  /// 正方体
  /// </summary>
  public class Cube2DShape : CustomRenderGeometry
  {
    /// <summary>
    /// Used only in the constructor to pick the default rate set; changing it later does not affect
    /// the drawing.
    /// </summary>
    public bool IsCube { get; set; }

    /// <summary>
    /// 当前顶点位置比例
    /// </summary>
    public SWCubePointRates CurrentCubePointRates { get; set; }

    /// <summary>
    /// A non-null swCubePointRates is kept as the same object, so ChangePointRatesForHorizonMirror
    /// later writes into the caller's arrays. Null selects the cube or cuboid default fractions.
    /// </summary>
    public Cube2DShape(bool isCube, SWCubePointRates swCubePointRates)
    {
      /** Cube顶点分布关系
       *          顶点
       *        /    \
       *  左上 /      \左上
       *      |        |
       * 左下  \       /右上
       *         \    /
       *           虚拟
       *       ＼       ／
       *右下    \      / 右下
       *          \   /
       *     右下   \ /右下
       */

      /**
       * Cuboid顶点分布关系
       *            顶点
       *           /    \
       *     左上 /      \右上
       *         |        |
       *  左下   |        | 右下
       *         |虚拟顶点 |
       *       ／ \      / \
       * 右下／   \ 　  /   \右下
       *     \    \  /     \
       * 右下  \    \/右下  右下
       */
      IsCube = isCube;
      if (isCube)
      {
        // Default fractions for the cube layout. Index 0 multiplies Width and index 1 multiplies
        // Height, so the values 0 and 1 place a point on the element's edges.
        CurrentCubePointRates = swCubePointRates ?? new SWCubePointRates
        {
          TopPointRate = new[] { 0.39260969976905313, 0 },
          LeftPoint1Rate = new[] { 0, 0.2618384401114206 },
          LeftPoint2Rate = new[] { 0, 0.8551532033426184 },
          VirtualPointRate = new[] { 0.3995381062355658, 0.6016713091922006 },
          RightPoint1Rate = new[] { 0.605080831408776, 0.4011142061281337 },
          RightPoint2Rate = new[] { 1, 0.14763231197771587 },
          RightPoint3Rate = new[] { 1, 0.7409470752089137 },
          RightPoint4Rate = new[] { 0.605080831408776, 1 }
        };
      }
      else
      {
        // Default fractions for the cuboid layout, in the same [x, y] form.
        CurrentCubePointRates = swCubePointRates ?? new SWCubePointRates
        {
          TopPointRate = new[] { 0.29977628635346754, 0 },
          LeftPoint1Rate = new[] { 0, 0.30416666666666664 },
          LeftPoint2Rate = new[] { 0, 0.8416666666666667 },
          VirtualPointRate = new[] { 0.29977628635346754, 0.55 },
          RightPoint1Rate = new[] { 0.7046979865771812, 0.4625 },
          RightPoint2Rate = new[] { 1, 0.16666666666666666 },
          RightPoint3Rate = new[] { 1, 0.7041666666666667 },
          RightPoint4Rate = new[] { 0.7046979865771812, 1 }
        };
      }
    }

    /// <summary>
    /// 渲染几何图形
    /// </summary>
    /// <param name="drawingContext"></param>
    protected override void OnRender(DrawingContext drawingContext)
    {
      // Points are recomputed from the fractions on every render, so size changes are picked up
      // without storing pixel positions.
      var points = GeneratePoints(CurrentCubePointRates);
      // The main pen uses StrokeDashArray directly; unlike the hidden edges, it has no fallback
      // pattern when the array is empty.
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
      //首先绘制外部轮廓 左视图六边形
      StreamGeometry hexagonGeometry = new StreamGeometry();
      // Outline: a closed, filled figure from LeftPoint1 over TopPoint and down the right side to
      // LeftPoint2 and back. It is drawn first so the later lines lie on top of its fill.
      hexagonGeometry.FillRule = FillRule.Nonzero;
      using (StreamGeometryContext ctx = hexagonGeometry.Open())
      {
        ctx.BeginFigure(points.LeftPoint1, true, true);
        ctx.LineTo(points.TopPoint, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.RightPoint2, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.RightPoint3, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.RightPoint4, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.LeftPoint2, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.LeftPoint1, isStroked: true, isSmoothJoin: true);
      }
      drawingContext.DrawGeometry(Fill, stroke, hexagonGeometry);

      // Visible inner edges: an open path from LeftPoint1 to RightPoint1 to RightPoint2, then a
      // single line from RightPoint1 to RightPoint4.
      var pathGeometry = new StreamGeometry();
      using (StreamGeometryContext ctx = pathGeometry.Open())
      {
        ctx.BeginFigure(points.LeftPoint1, false, isClosed: false);
        ctx.LineTo(points.RightPoint1, isStroked: true, isSmoothJoin: true);
        ctx.LineTo(points.RightPoint2, isStroked: true, isSmoothJoin: true);
      }
      drawingContext.DrawGeometry(Fill, stroke, pathGeometry);
      drawingContext.DrawGeometry(Fill, stroke, new LineGeometry(points.RightPoint1, points.RightPoint4));

      //绘制所有虚线
      DrawCuboidDottedLine(drawingContext, points.LeftPoint2, points.VirtualPoint);
      // Together with the line above, the hidden edges all meet at VirtualPoint, linking it to
      // LeftPoint2, TopPoint and RightPoint3.
      DrawCuboidDottedLine(drawingContext, points.VirtualPoint, points.TopPoint);
      DrawCuboidDottedLine(drawingContext, points.VirtualPoint, points.RightPoint3);

      // Only the hexagon outline is kept as RenderGeometry; the inner and dotted lines are not
      // part of it.
      RenderGeometry = hexagonGeometry;
    }

    /// <summary>
    /// Strokes one open segment with a dashed pen. Its brush is built by ColorHelper from the
    /// Stroke text with opacity 0.2.
    /// </summary>
    private void DrawCuboidDottedLine(DrawingContext drawingContext, Point p1, Point p2)
    {
      var pathGeometry = new StreamGeometry();
      using (StreamGeometryContext ctx = pathGeometry.Open())
      {
        ctx.BeginFigure(p1, false, isClosed: false);
        ctx.LineTo(p2, isStroked: true, isSmoothJoin: true);
      }
      var dashStyle = new DashStyle();
      // Without a dash array the pattern falls back to 2 on and 3 off, measured in pen
      // thicknesses; otherwise StrokeDashArray is reused.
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
        Brush = ColorHelper.GetBrushByColorOpacity(Stroke.ToString(), 0.2),
        Thickness = StrokeThickness,
        DashStyle = dashStyle
      };
      // The figure was opened with isFilled false, so the transparent brush fills nothing.
      drawingContext.DrawGeometry(Brushes.Transparent, strokeThin, pathGeometry);
    }

    /// <summary>
    /// Mirrors left to right by replacing each x fraction with 1 − x; for example, an x of 0.3
    /// becomes 0.7. The y fractions are untouched. The arrays change in place, so calling this
    /// twice restores the original layout.
    /// </summary>
    public void ChangePointRatesForHorizonMirror()
    {
      var selectIndex = 0;
      CurrentCubePointRates.TopPointRate[selectIndex] = 1 - CurrentCubePointRates.TopPointRate[selectIndex];
      CurrentCubePointRates.LeftPoint1Rate[selectIndex] = 1 - CurrentCubePointRates.LeftPoint1Rate[selectIndex];
      CurrentCubePointRates.LeftPoint2Rate[selectIndex] = 1 - CurrentCubePointRates.LeftPoint2Rate[selectIndex];
      CurrentCubePointRates.VirtualPointRate[selectIndex] = 1 - CurrentCubePointRates.VirtualPointRate[selectIndex];
      CurrentCubePointRates.RightPoint1Rate[selectIndex] = 1 - CurrentCubePointRates.RightPoint1Rate[selectIndex];
      CurrentCubePointRates.RightPoint2Rate[selectIndex] = 1 - CurrentCubePointRates.RightPoint2Rate[selectIndex];
      CurrentCubePointRates.RightPoint3Rate[selectIndex] = 1 - CurrentCubePointRates.RightPoint3Rate[selectIndex];
      CurrentCubePointRates.RightPoint4Rate[selectIndex] = 1 - CurrentCubePointRates.RightPoint4Rate[selectIndex];
      this.InvalidateVisual();
    }
    /// <summary>
    /// 根据点比率生成点坐标
    /// </summary>
    /// <param name="cubePointRates"></param>
    /// <returns></returns>
    private CubePointPosition GeneratePoints(SWCubePointRates cubePointRates)
    {
      // Each point is its fraction times the element size, then moved inward by half the stroke
      // thickness on the side it touches, so the stroke stays inside the element. Left points move
      // right, right points move left, TopPoint moves down and RightPoint4 moves up; VirtualPoint
      // is not offset. With Width 100 and StrokeThickness 2, a right-side x fraction of 1 gives x
      // = 99.
      return new CubePointPosition()
      {
        TopPoint = new Point(Width * cubePointRates.TopPointRate[0], Height * cubePointRates.TopPointRate[1] + StrokeThickness / 2),
        LeftPoint1 = new Point(Width * cubePointRates.LeftPoint1Rate[0] + StrokeThickness / 2, Height * cubePointRates.LeftPoint1Rate[1]),
        LeftPoint2 = new Point(Width * cubePointRates.LeftPoint2Rate[0] + StrokeThickness / 2, Height * cubePointRates.LeftPoint2Rate[1]),
        VirtualPoint = new Point(Width * cubePointRates.VirtualPointRate[0], Height * cubePointRates.VirtualPointRate[1]),
        RightPoint1 = new Point(Width * cubePointRates.RightPoint1Rate[0] - StrokeThickness / 2, Height * cubePointRates.RightPoint1Rate[1]),
        RightPoint2 = new Point(Width * cubePointRates.RightPoint2Rate[0] - StrokeThickness / 2, Height * cubePointRates.RightPoint2Rate[1]),
        RightPoint3 = new Point(Width * cubePointRates.RightPoint3Rate[0] - StrokeThickness / 2, Height * cubePointRates.RightPoint3Rate[1]),
        RightPoint4 = new Point(Width * cubePointRates.RightPoint4Rate[0] - StrokeThickness / 2, Height * cubePointRates.RightPoint4Rate[1] - StrokeThickness / 2)
      };
    }
  }
}
