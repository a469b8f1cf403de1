/*
 * Draws a circular progress arc by building a single clockwise ArcSegment into the
 * myCycleProcessBar1 path. The arc starts at the top of a circle of radius CirRadius centred at
 * (CirRadius, CirRadius). Writing CurrentValue, writing CirCleValue, or a change to the
 * CirCleValue dependency property calls SetProgress, which rebuilds the whole geometry from
 * scratch. CirRadius is read only inside SetProgress and has no change callback, so a new radius
 * shows only at the next progress update.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.UserControls.ExtendControls
{
    /// <summary>
    /// CircleProgress.xaml 的交互逻辑
    /// </summary>
    public partial class CircleProgress : UserControl
    {
        public CircleProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: redraws the arc for the given fraction without storing it in CirCleValue.
        /// </summary>
        public double CurrentValue
        {
            set
            {
                SetProgress(value);
            }
        }

        /// <summary>
        /// 获取或设置进度值
        /// </summary>
        public double CirCleValue
        {
            get { return (double)GetValue(CirCleValueProperty); }
            set
            {
                SetValue(CirCleValueProperty, value);
                SetProgress(value);
            }
        }

        /// <summary>
        /// Defaults to 0.5, a half circle. The callback redraws on every value change and converts
        /// the new value by parsing its string form.
        /// </summary>
        public static readonly DependencyProperty CirCleValueProperty =
            DependencyProperty.Register("CirCleValue", typeof(double), typeof(CircleProgress),
          new PropertyMetadata(0.5, new PropertyChangedCallback((o, e) =>
          {
              (o as CircleProgress).SetProgress(double.Parse(e.NewValue.ToString()));
          })));

        /// <summary>
        /// 获取或设置极坐标基准半径
        /// </summary>
        public double CirRadius
        {
            get { return (double)GetValue(CirRadiusProperty); }
            set
            {
                SetValue(CirRadiusProperty, value);
            }
        }

        public static readonly DependencyProperty CirRadiusProperty =
            DependencyProperty.Register("CirRadius", typeof(double), typeof(CircleProgress),
          new PropertyMetadata(8.5));

        /// <summary>
        /// percentValue is a fraction of a full turn, so 0.25 becomes 90 degrees and 1.0 becomes
        /// 360.
        /// </summary>
        private void SetProgress(double percentValue)
        {
            double pathAngle = percentValue * 360.0;

            double totalRadius = CirRadius;
            double innerRadius = CirRadius;
            double startX = 0;
            double startY = 0;
            double resultX = 0;
            double resultY = 0;
            double angleRes = 0;

            bool isLarge = false;

            #region 为PathFigure设置相关数据

            // Each branch finds the arc's end point on the circle, measured clockwise from the
            // top. For example, with radius 8.5 and 0.25, pathAngle is 90 and deltaAngle is 0. The
            // end point is then (8.5 + 8.5, 0 + 8.5 - 0) = (17, 8.5), the rightmost point.
            if (pathAngle <= 90)
            {
                double deltaAngle = (90 - pathAngle) * Math.PI / 180;

                resultX = innerRadius + Math.Cos(deltaAngle) * totalRadius;
                resultY = startY + totalRadius - Math.Sin(deltaAngle) * totalRadius;
            }
            else if (pathAngle <= 180)
            {
                double deltaAngle = (pathAngle - 90) * Math.PI / 180;

                resultX = innerRadius + Math.Cos(deltaAngle) * totalRadius;
                resultY = startY + totalRadius + Math.Sin(deltaAngle) * totalRadius;
            }
            else if (pathAngle <= 270)
            {
                // Past 180 degrees the arc covers more than half the circle, so the large-arc flag
                // must be set or the short way round would be drawn.
                isLarge = true;
                double deltaAngle = (pathAngle - 180) * Math.PI / 180;

                resultX = innerRadius - Math.Sin(deltaAngle) * totalRadius;
                resultY = startY + totalRadius + Math.Cos(deltaAngle) * totalRadius;
            }
            else if (pathAngle < 360)
            {
                isLarge = true;
                double deltaAngle = (pathAngle - 270) * Math.PI / 180;

                resultX = innerRadius - Math.Cos(deltaAngle) * totalRadius;
                resultY = startY + totalRadius - Math.Sin(deltaAngle) * totalRadius;
            }
            else
            {
                // At 360 degrees or more, the end point is put 0.001 left of the start point. The
                // endpoints then differ, and the large clockwise arc runs almost the full circle.
                isLarge = true;
                resultX = innerRadius - 0.001;
                resultY = startY;
            }
            #endregion

            Point p1 = new Point(resultX, resultY);
            // Equal width and height make a circular arc; angleRes stays 0, so the ellipse is not
            // rotated.
            Size s = new Size(totalRadius, totalRadius);
            SweepDirection direction = SweepDirection.Clockwise;
            ArcSegment ar = new ArcSegment(p1, s, angleRes, isLarge, direction, true);

            PathSegmentCollection sc = new PathSegmentCollection();
            sc.Add(ar);

            PathFigure pf = new PathFigure();
            // (CirRadius, 0) is the top of the circle and the fixed start of every arc.
            pf.StartPoint = new Point(innerRadius, startY);
            pf.Segments = sc;

            PathFigureCollection pfc = new PathFigureCollection();
            pfc.Add(pf);

            PathGeometry pg = new PathGeometry();
            pg.Figures = pfc;
            myCycleProcessBar1.Data = pg;

            // Only exactly 1.0 reaches 360 here. The path is then reparsed from its markup with "
            // z" appended, which closes the figure. Values above 1 take the same end-point branch
            // but are left open.
            if (pathAngle == 360)
            {
                myCycleProcessBar1.Data = Geometry.Parse(myCycleProcessBar1.Data.ToString() + " z");
            }

        }

    }
}
