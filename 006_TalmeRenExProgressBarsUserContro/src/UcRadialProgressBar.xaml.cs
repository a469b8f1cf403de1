/*
 * Draws a circular progress arc whose sweep follows the Value dependency property, a fraction
 * where 1 means a full circle. Every change of Value reaches the change callback, which redraws
 * the arc path and the percentage label through the private SetValue(double). The other dependency
 * properties carry defaults for the brushes, line thickness and label visibility and are not read
 * by this code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.Utilities;

namespace TalmeRen.ExProgressBars.UserControls
{
    /// <summary>
    /// UcRadialProgressBar.xaml 的交互逻辑
    /// </summary>
    public partial class UcRadialProgressBar : UserControl
    {
        public UcRadialProgressBar()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
                typeof(double),
                typeof(UcRadialProgressBar),
                new PropertyMetadata(0d, ValuePropertyChanged));


        /// <summary>
        /// Registered in the metadata, so it runs on every change of Value, including changes made
        /// from XAML or a binding. The default of 0 does not trigger it, so this code draws nothing
        /// until Value first changes.
        /// </summary>
        private static void ValuePropertyChanged(DependencyObject s,
            DependencyPropertyChangedEventArgs e)
        {
            //Converts DependancyObject back to UcRadialProgressBar
            var ucProgressBar = s as UcRadialProgressBar;
            if (ucProgressBar == null)
                return;
            // Calls the private SetValue(double) overload rather than DependencyObject.SetValue,
            // so this redraws the arc instead of setting the property again.
            ucProgressBar.SetValue(e.NewValue.ToDouble());
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }


        /// <summary>
        /// The default brush is looked up once, at type initialization, and shared by all
        /// instances. It is null when there is no current Application or no SolidColorBrush under
        /// that key.
        /// </summary>
        public static readonly DependencyProperty StrokeBrushProperty =
            DependencyProperty.Register("StrokeBrush",
                typeof(Brush),
                typeof(UcRadialProgressBar),
                new PropertyMetadata(Application.Current?.TryFindResource("C1_Brush") as SolidColorBrush));

        public Brush StrokeBrush
        {
            get { return (Brush)GetValue(StrokeBrushProperty); }
            set { SetValue(StrokeBrushProperty, value); }
        }

        /// <summary>
        /// 进度条线宽
        /// </summary>
        public double StrokeThick
        {
            get { return (double)GetValue(StrokeThickProperty); }
            set { SetValue(StrokeThickProperty, value); }
        }

        public static readonly DependencyProperty StrokeThickProperty =
            DependencyProperty.Register("StrokeThick",
                typeof(double),
                typeof(UcRadialProgressBar),
                new PropertyMetadata(3d));
        /// <summary>
        /// 进度条背景色
        /// </summary>
        public Brush CircleBackground
        {
            get { return (Brush)GetValue(CircleBackgroundProperty); }
            set { SetValue(CircleBackgroundProperty, value); }
        }

        public static readonly DependencyProperty CircleBackgroundProperty =
            DependencyProperty.Register("CircleBackground",
                typeof(Brush),
                typeof(UcRadialProgressBar),
                new PropertyMetadata(Brushes.LightGray));
        /// <summary>
        /// 设置文本显示与隐藏   
        /// </summary>
        public Visibility TextVisibility
        {
            get { return (Visibility)GetValue(TextVisibilityProperty); }
            set { SetValue(TextVisibilityProperty, value); }
        }

        public static readonly DependencyProperty TextVisibilityProperty =
            DependencyProperty.Register("TextVisibility",
                typeof(Visibility),
                typeof(UcRadialProgressBar),
                new PropertyMetadata(Visibility.Visible));

        /// <summary>  
        /// 根据传入的百分比显示进度条  
        /// </summary>  
        /// <param name="percentValue">百分比值</param>  
        private void SetValue(double percentValue)
        {
            // Maps the fraction to degrees clockwise from the top, so 0.25 gives 90 and 1 gives
            // 360.
            double thetaValue = percentValue * 360;
            // The circle has radius 14 and is centred at (17, 17), and the arc starts at its top
            // point (17, 3).
            double R = 14.0;//设置半径  
            double marginLeft = 17.0;//画布中心点在左移距离  
            double marginTop = 3.0;//画布中心点在上移距离  
            double tempX = 0.0;//绘制的临时点X位置  
            double tempY = 0.0;//绘制的临时点Y位置  
            // The label rounds to a whole percent, so 0.256 shows 26%.
            lbValue.Content = (percentValue * 100).ToString("0") + "%";
            bool isLargeArc = false;//圆弧>=180度，LargeArc=true，反之为false  
            //通过角度与半径来列出坐标规则  
            //1.若为0-90度：tempX = 中点X+Cos(90-theta)*R; tempY=中点Y+R-Sin(90-theta)*R;  
            //2.90-180度：tempX = 中点X+Cos(theta-90)*R; tempY=中点Y+R+Sin(theta-90)*R;  
            //3.180-270:tempX = 中点X-Sin(theta-180)*R; tempY=中点Y+R+Cos(theta-180)*R;  
            //4.270-360:tempX = 中点X-Cos(theta-270)*R; tempY=中点Y+R-Sin(theta-270)*R;  
            if (thetaValue <= 90)
            {
                // For example, 0.25 gives theta 90 and temptheta 0, so the end point is (31, 17),
                // the rightmost point of the circle.
                var temptheta = (90 - thetaValue) * Math.PI / 180;//转为Radian,theta*(π/180)  
                tempX = marginLeft + Math.Cos(temptheta) * R;
                tempY = marginTop + R - Math.Sin(temptheta) * R;
            }
            else if (thetaValue <= 180)
            {
                // For example, 0.5 gives theta 180 and temptheta 90 degrees, so the end point is
                // about (17, 31), the bottom. Exactly 180 falls in this branch with the large-arc
                // flag off.
                var temptheta = (thetaValue - 90) * Math.PI / 180;//转为Radian,theta*(π/180)  
                tempX = marginLeft + Math.Cos(temptheta) * R;
                tempY = marginTop + R + Math.Sin(temptheta) * R;
            }
            else if (thetaValue <= 270)
            {
                // Past 180 degrees the arc must take the long way round, so the large-arc flag is
                // set.
                isLargeArc = true;
                var temptheta = (thetaValue - 180) * Math.PI / 180;
                tempX = marginLeft - Math.Sin(temptheta) * R;
                tempY = marginTop + R + Math.Cos(temptheta) * R;
            }
            else if (thetaValue < 360)
            {
                isLargeArc = true;
                var temptheta = (thetaValue - 270) * Math.PI / 180;
                tempX = marginLeft - Math.Cos(temptheta) * R;
                tempY = marginTop + R - Math.Sin(temptheta) * R;
            }
            else
            {
                // At 360 or more the end point sits 0.001 left of the start, because an arc whose
                // end equals its start draws nothing.
                isLargeArc = true;
                tempX = marginLeft - 0.001;
                tempY = marginTop;
            }
            Point endPoint = new Point(tempX, tempY);
            Size newSize = new Size(R, R);
            SweepDirection direction = SweepDirection.Clockwise;
            // The size (R, R) gives the ellipse radii, and the clockwise sweep matches the angle
            // direction used above.
            ArcSegment myArcSegment = new ArcSegment(endPoint, newSize, 0, isLargeArc, direction, true);
            PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
            myPathSegmentCollection.Add(myArcSegment);
            PathFigure myPathFigure = new PathFigure();
            myPathFigure.StartPoint = new Point(marginLeft, marginTop);
            myPathFigure.Segments = myPathSegmentCollection;
            PathFigureCollection myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            PathGeometry myPathGeometry = new PathGeometry();
            myPathGeometry.Figures = myPathFigureCollection;
            // For exactly 360, this geometry is then converted to path text, " z" is appended and
            // the text is re-parsed, which closes the figure. Values above 1 take the same final
            // branch but are not closed.
            circleProcessBar.Data = myPathGeometry;
            //当percentValue==1时，必须加上z，才能为封闭
            if (thetaValue == 360)
                circleProcessBar.Data = Geometry.Parse(circleProcessBar.Data + " z");
        }
    }
}
