/*
 * Lets the user sketch a cylinder on a WPF canvas in three mouse stages and then turns the sketch
 * into a 3D cylinder model. After the first click, mouse moves size an ellipse centred on the
 * start point. After the second click, a matching ellipse follows the pointer vertically and three
 * vertical lines join the two ellipses. The ellipses and lines are created once and then resized
 * on later moves, so their fields keep state between events. CalculateRadiusAndHeight turns the
 * three points into a radius and a view-corrected height, used both for the live size match and by
 * CreateGeometry3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TalmeRen.Utilities;
using TalmeRen.Extension;

namespace TalmeRen.Extension.Controls.Geometry3D
{
  public  class Cylinder2D : DrawAbstract
  {
      /// <summary>
      /// Outline centred on the start point; its Width and Height, set in the first stage, are
      /// reused for the second ellipse, the line spacing and the bounding rectangle.
      /// </summary>
      private Ellipse firstEllipse;
      private Ellipse secondEllipse;
      /// <summary>
      /// Connecting lines keyed by their top point on the first ellipse, so each move can set Y2
      /// from that key plus the current height.
      /// </summary>
      private Dictionary<Point, Line> verticalLines;

      public Cylinder2D(Canvas canvas, bool bTeaching = false)
          :base(canvas, bTeaching)
      {
      }

      public override void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
      {

          // A NaN coordinate in the start point means no drawing is in progress, so the move is
          // ignored.
          if (leftButtonDownCount > 0 && !Double.IsNaN(pStartPoint.X) && !Double.IsNaN(pStartPoint.Y))
          {
              e.Handled = true;
              if (leftButtonDownCount == 1)
              {
                  pSecondPoint = e.GetPosition(drawCanvas);
                  DrawingPoint(szFirstKey, pStartPoint, false);
                  if (firstEllipse == null)
                  {
                      firstEllipse = new Ellipse();
                      firstEllipse.Stroke = lineBrush;
                      firstEllipse.StrokeThickness = lineThickness;
                      drawCanvas.Children.Add(firstEllipse);
                  }
                  List<double> listWidthHeight = CalculateEllipseWidthHeight(pStartPoint, pSecondPoint);
                  firstEllipse.Width = listWidthHeight[0];
                  firstEllipse.Height = listWidthHeight[1];

                  // Canvas places an element by its top-left corner, so half the size is
                  // subtracted to centre the ellipse on the start point.
                  Canvas.SetLeft(firstEllipse, pStartPoint.X - firstEllipse.Width / 2);
                  Canvas.SetTop(firstEllipse, pStartPoint.Y - firstEllipse.Height / 2);
              }
              else if (leftButtonDownCount == 2)
              {  
                  pThirdPoint = e.GetPosition(drawCanvas);
                  // X is pinned to the start point so the second ellipse sits straight above or
                  // below the first; only vertical mouse travel counts.
                  pThirdPoint.X = pStartPoint.X;
                  double height = pThirdPoint.Y - pStartPoint.Y;
                  pThirdPoint.Y = pStartPoint.Y + height;
                  double dRadius, dHeight;
                  CalculateRadiusAndHeight(pStartPoint, pSecondPoint, pThirdPoint, out dRadius, out dHeight);
                  double dBottomDiameter = dRadius * 2;
                  bool bSelected = false;
                  // When the diameter and the computed height match within the tolerance, the
                  // point is drawn as selected.
                  if (MathUtils.DoubleCompare(dBottomDiameter, dHeight, BaseGeometry3DSetting.DefaultModelSizeTollerance))
                  {
                      bSelected = true;
                  }
                  DrawingPoint(szSecondKey, pThirdPoint, bSelected);                  
                  if ( secondEllipse == null)
                  {
                      secondEllipse = new Ellipse();
                      secondEllipse.Stroke = lineBrush;
                      secondEllipse.StrokeThickness = lineThickness;
                      drawCanvas.Children.Add(secondEllipse);
                  }
                  // The second ellipse takes the size of the first, so the other end of the
                  // cylinder mirrors the base.
                  secondEllipse.Width = firstEllipse.Width;
                  secondEllipse.Height = firstEllipse.Height;
                  Canvas.SetLeft(secondEllipse, pThirdPoint.X - secondEllipse.Width / 2);
                  Canvas.SetTop(secondEllipse, pThirdPoint.Y - secondEllipse.Height / 2);
                  // Lines are built on the first move of this stage from the first ellipse's size
                  // at that moment; later moves only stretch them.
                  if (verticalLines == null)
                  {
                      verticalLines = new Dictionary<Point, Line>();
                      List<Point> listVerticalLineStartPoints = CalculateVerticalLinesStartPoints(firstEllipse, pStartPoint);
                      foreach (var item in listVerticalLineStartPoints)
                      {
                          Line line = new Line();

                          if (item == pStartPoint)
                          {
                              // The centre line uses the focus brush, while the two side lines use
                              // the normal brush.
                              line.Stroke = focusLineBrush;
                          }
                          else
                          {
                              line.Stroke = lineBrush;
                          }
                          line.StrokeThickness = lineThickness;
                          line.X1 = item.X;
                          line.Y1 = item.Y;
                          line.X2 = item.X;
                          line.Y2 = item.Y + height;
                          drawCanvas.Children.Add(line);
                          verticalLines.Add( item,  line);
                          // Z-index -1 draws the lines behind the ellipses and points.
                          Panel.SetZIndex(line, -1);
                      }
                  }
                  else
                  {
                      foreach (var item in verticalLines)
                      {
                          item.Value.Y2 = item.Key.Y + height;
                      }
                  }
              }               
          }
      }

      /// <summary>
      /// The radius and height come from the points alone, then the 2D sketch is reset and the
      /// cylinder is built on the given canvases and rectangle.
      /// </summary>
      public override void CreateGeometry3D(Point p0, Point p1, Point p2, Rect rect, Canvas visibleCanvas, Canvas invisibleCanvas, BaseGeometry3D geometry3D)
      {
          double dRadius, dHeight;
          CalculateRadiusAndHeight(p0, p1, p2, out dRadius, out dHeight);
          Reset2DDrawing();
          geometry3D.CreateGeometry3DCylinder(dRadius, dHeight, visibleCanvas, invisibleCanvas, rect, 0);
          geometry3D.Name = BaseGeometry3DSetting.CylinderName;
      }

      public override Rect GetDrawingRectFromPoints(Point p0, Point p1, Point p2)
      {
          PointCollection qpc = new PointCollection();
          // Screen Y grows downward, so p0.Y > p2.Y means the second ellipse is on top and gives
          // the top-left corner while the first gives the bottom-right; otherwise the roles swap.
          // Both ellipses must already exist.
          if (p0.Y > p2.Y)
          {
              Point pLeftTop = new Point(p2.X - secondEllipse.Width / 2, p2.Y - secondEllipse.Height / 2);
              Point pRightBottom = new Point(p0.X + firstEllipse.Width / 2, p0.Y + firstEllipse.Height / 2);
              qpc.Add(pLeftTop);
              qpc.Add(pRightBottom);
          }
          else
          {
              Point pLeftTop = new Point(p0.X - firstEllipse.Width / 2, p0.Y - firstEllipse.Height / 2);
              Point pRightBottom = new Point(p2.X + secondEllipse.Width / 2, p2.Y + secondEllipse.Height / 2);
              qpc.Add(pLeftTop);
              qpc.Add(pRightBottom);
          }
          Rect qrRect = MathUtils.GetRectFromPoints(qpc.ToList());
          qrRect=PostProcess2DRect(qrRect); 
          return qrRect;
      }
      private List<Point> CalculateVerticalLinesStartPoints(Ellipse ellipse, Point pCenter)
      {
          List<Point> listVerticalLineStartPoints = new List<Point>();
          double dEllipseWidth = ellipse.Width;
          double dEllipseHeight = ellipse.Height;
          // Side points move inward by half the stroke thickness: for a 100-wide ellipse centred
          // at X 200 with thickness 2, they land at X 151 and 249.
          Point p1 = new Point(pCenter.X - dEllipseWidth / 2 + lineThickness / 2, pCenter.Y);
          Point p2 = new Point(pCenter.X + dEllipseWidth / 2 - lineThickness / 2, pCenter.Y);
          listVerticalLineStartPoints.Add(p1);
          listVerticalLineStartPoints.Add(p2);
          listVerticalLineStartPoints.Add(pCenter);
          return listVerticalLineStartPoints;
      }

      private void CalculateRadiusAndHeight(Point p0, Point p1, Point p2, out double dRadius, out double dHeight)
      {
            List<double> listWidthHeight = CalculateEllipseWidthHeight(p0, p1);
            // Only the ellipse width sets the radius; the height depends on the viewing tilt.
            dRadius = listWidthHeight[0] / 2;
            double xAngle, zAngle, distance, focus, yHeight;
            BaseGeometry3DSetting.GetLookDirAngles(out xAngle, out zAngle, out distance, out focus, out yHeight);
            double h = Math.Abs(p2.Y - p0.Y);
            // Dividing by cos(90 - zAngle), which equals sin(zAngle), undoes the foreshortening
            // from the view angle: with zAngle 30 and a 50 pixel gap, the height is 50 / 0.5 =
            // 100.
            dHeight = h / Math.Cos(MathUtils.DegreesToRadians(90 - zAngle));
        }
  }
}
