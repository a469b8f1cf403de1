using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace BribeRex
{
    /// <summary>
    /// Colour animations for drawn shapes.
    /// </summary>
    public static class ColorAnimationHelper
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// A storyboard that keeps moving the shape's stroke from one random colour to the next;
        /// the caller begins and stops it.
        /// </summary>
        public static Storyboard CreateRandomColorStoryBoard(Shape shape)
        {
            var brush = new SolidColorBrush(RandomColor());
            shape.Stroke = brush;
            var animation = new ColorAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            for (int i = 1; i <= 6; i++)
            {
                animation.KeyFrames.Add(new LinearColorKeyFrame(RandomColor(), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(i * 0.5))));
            }
            animation.KeyFrames.Add(new LinearColorKeyFrame(brush.Color, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(3.5))));
            Storyboard.SetTarget(animation, shape);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(Shape.Stroke).(SolidColorBrush.Color)"));
            var storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            return storyboard;
        }

        private static Color RandomColor()
        {
            return Color.FromRgb((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
        }
    }
}
