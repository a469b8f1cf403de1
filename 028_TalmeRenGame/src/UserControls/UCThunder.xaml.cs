/*
 * Draws an arrow image on a Canvas from a fixed start point toward a moving end point. The
 * constructor reads the size, images and start point from an SWConnectionLine and places the panel
 * at that start. Each call to RefreshThunder with a new end point stretches the tail to the
 * distance and rotates the panel toward it. The panel is then shifted sideways so the arrow stays
 * centred on the line.
 */
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCThunder.xaml 的交互逻辑
    /// </summary>
    public partial class UCThunder : UserControl
    {
        Point start;
        double height;

        public UCThunder(SWConnectionLine swThunder)
        {
            InitializeComponent();
            // Half the arrow height serves as the sideways offset in RefreshThunder; the header
            // margin uses half of that again.
            height = swThunder.DblHeight / 2;
            //尾巴高度先设置箭头高度，为了截取图片时好看
            imgThunder.Height = swThunder.DblHeight;
            // With Stretch.None, widening the image reveals more of it instead of scaling it.
            imgThunder.Stretch = Stretch.None;
            imgThunder.SetDynamicPNG(swThunder.StrImagePath, 0, 0, false);
            imgHeader.Stretch = Stretch.Fill;

            imgHeader.SetStaticImage(swThunder.StrThumbPath);

            imgHeader.Margin = new Thickness(0, 0, -height / 2, 0);

            //箭头起始位置
            start = new Point(swThunder.DblX, swThunder.DblY);
            panel.HorizontalAlignment = HorizontalAlignment.Left;
            panel.VerticalAlignment = VerticalAlignment.Top;
            Canvas.SetLeft(panel, start.X);
            Canvas.SetTop(panel, start.Y);
        }

        public void RefreshThunder(Point end)
        {
            // For a start of (0,0) and an end of (30,40), the tail width becomes 50.
            double yOffset = Math.Abs(end.Y - start.Y);
            double xOffset = Math.Abs(end.X - start.X);
            double thunderHeight = Math.Sqrt(Math.Pow(yOffset, 2) + Math.Pow(xOffset, 2));
            imgThunder.Width = thunderHeight;

            TransformGroup transformGroup = new TransformGroup();
            RotateTransform aroundTransform = new RotateTransform();
            aroundTransform.Angle = GetAngle(start, end);
            transformGroup.Children.Add(aroundTransform);
            TranslateTransform leftTransform = new TranslateTransform();
            // Rotation is applied first, then the panel moves perpendicular to the line by half
            // the arrow height. At 0° this is a move of -height in Y; at 90° it is +height in X.
            leftTransform.Y = (-height) * Math.Cos(aroundTransform.Angle * Math.PI / 180);
            leftTransform.X = (height) * Math.Sin(aroundTransform.Angle * Math.PI / 180);
            transformGroup.Children.Add(leftTransform);
            panel.RenderTransform = transformGroup;
        }

        /// <summary>
        /// Scales the width by 0.18 with a floor of 60. A width of 200 gives 60, and a width of
        /// 1000 gives 180.
        /// </summary>
        private double GetImageHeight(double width)
        {
            double tempHeight = width * 180 / 1000;
            if (tempHeight<60)
            {
                tempHeight = 60;
            }
            return tempHeight;
        }

        private double GetAngle(Point start, Point end)
        {
            double yOffset = end.Y - start.Y;
            double xOffset = end.X - start.X;
            // Atan2 returns a value from -180 to 180 degrees. Because Y grows downward, an end
            // point directly below the start gives 90, a clockwise turn for RotateTransform.
            return (Math.Atan2(yOffset, xOffset)) * 180 / Math.PI;
        }
    }
}
