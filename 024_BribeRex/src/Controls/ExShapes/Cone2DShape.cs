/*
 * Renders a 2D cone: a filled triangle whose base is closed by the front half of an ellipse, with
 * a separate dashed arc for the back half of the base. OnRender works out the apex and the two
 * base corners, draws the filled outline, draws the back arc over it, and keeps the outline
 * geometry in RenderGeometry.
 */
using BribeRex.Designer;
using TalmeRen.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BribeRex.Controls.ExShapes
{
    /*************************圆锥*************************/
    public class Cone2DShape : CustomRenderGeometry
    {
        //高度比例
        private double _rate = 0.35;

        protected override void OnRender(DrawingContext drawingContext)
        {
            // 计算
            double widthRate = _rate / 2;
            // The base corners sit widthRate * Width above the bottom edge. ArcTo enlarges the
            // small 20 by 7 radii while keeping their 0.35 ratio, so the half-ellipse spanning the
            // base dips by about 0.175 times the base width. Example: Width 100 and Height 200 put
            // the corners at y = 182.5, and the front arc reaches roughly y = 200.
            Point topPoint = new Point(Width / 2, StrokeThickness / 2);
            Point leftPoint = new Point(StrokeThickness / 2, Height - widthRate * Width);
            Point rightPoint = new Point(Width, Height - widthRate * Width);

            StreamGeometry mainOutLineResult = DrawConeMainOutLine(drawingContext, topPoint, leftPoint, rightPoint);
            DrawConeArc(drawingContext, leftPoint, rightPoint);
            RenderGeometry = mainOutLineResult;
        }

        /// <summary>
        /// 绘制主要轮廓
        /// </summary>
        private StreamGeometry DrawConeMainOutLine(DrawingContext drawingContext, Point topPoint, Point leftPoint, Point rightPoint)
        {
            StreamGeometry streamGeometry = new StreamGeometry();

            using (StreamGeometryContext geometryContext = streamGeometry.Open())
            {
                geometryContext.BeginFigure(leftPoint, true, true);// 开始绘制
                geometryContext.LineTo(topPoint, true, true); // 绘制线
                geometryContext.LineTo(rightPoint, true, true);// 绘制线
                // Sweeping clockwise from the right corner back to the left one traces the lower
                // half of the ellipse, which closes the filled figure.
                geometryContext.ArcTo(leftPoint, new Size(20, _rate * 20), 0, false, SweepDirection.Clockwise, true, true); // 绘制底部椭圆
            }

            DashStyle dashStyle = new DashStyle();
            dashStyle.Dashes = StrokeDashArray;
            Pen pen = new Pen { Brush = Stroke, Thickness = StrokeThickness, DashStyle = dashStyle };
            drawingContext.DrawGeometry(Fill, pen, streamGeometry);

            return streamGeometry;
        }

        /// <summary>
        /// 绘制圆锥底部
        /// </summary>
        private void DrawConeArc(DrawingContext drawingContext, Point leftPoint, Point rightPoint)
        {
            StreamGeometry streamGeometry = new StreamGeometry();

            using (StreamGeometryContext geometryContext = streamGeometry.Open())
            {
                geometryContext.BeginFigure(leftPoint, false, false);// 开始绘制
                // Sweeping clockwise from left to right traces the upper half of the ellipse as a
                // separate, unfilled and unclosed figure.
                geometryContext.ArcTo(rightPoint, new Size(20, _rate * 20), 0, false, SweepDirection.Clockwise, true, true); // 绘制底部椭圆
            }

            SolidColorBrush strokeBrush =
                ColorHelper.GetBrushByColorOpacity(Stroke.ToString(), 0.5);
            DashStyle dashStyle = new DashStyle();
            // With no dash array set, a 2-on, 3-off pattern is used, so this arc is dashed even
            // when the main outline is solid.
            if (StrokeDashArray == null || !StrokeDashArray.Any())
            {
                dashStyle = new DashStyle(new List<double> { 2, 3 }, 0);
            }
            else
            {
                dashStyle.Dashes = StrokeDashArray;
            }
            Pen pen = new Pen { Brush = strokeBrush, Thickness = StrokeThickness, DashStyle = dashStyle };
            drawingContext.DrawGeometry(Brushes.Transparent, pen, streamGeometry);
        }
    }
}
