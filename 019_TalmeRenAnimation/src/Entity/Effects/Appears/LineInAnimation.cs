/*
 * Reveals an element through a striped opacity mask. The mask pattern repeats every tenth of the
 * element's size, and within each stripe the opaque part grows from the leading edge until the
 * whole stripe is shown. Begin saves the current OpacityMask, installs the striped brush with its
 * axis set by Orientation, and animates the offsets of both gradient stops to 1 on one storyboard.
 * Completion calls Stop, which restores the saved mask and releases the animation.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    public class LineInAnimation : AppearsAnimation, IOrientation
    {
        /// <summary>
        /// Mask in place before Begin, written back by Stop.
        /// </summary>
        private Brush oldOpacity;
        public AnimationOrientation Orientation { get; set; }

        public LineInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.LineIn;
            Orientation = AnimationOrientation.Horizontal;
        }

        public override void Begin(UIElement ele)
        {
            AnimationOwner = ele;
            OnStarted();
            base.Begin(ele);
            InitialStoryboard();
            oldOpacity = ele.OpacityMask;
            GradientStop gradientStop = new GradientStop
            {
                Color = Colors.White,
                Offset = 0
            };

            GradientStop gradientStop2 = new GradientStop
            {
                Color = Colors.Transparent,
                Offset = 0.1
            };

            // Relative mapping with Repeat spread makes the 0–0.1 span repeat along the axis,
            // which gives ten stripes across the element.
            LinearGradientBrush linearGradientBrush = new LinearGradientBrush();
            linearGradientBrush.MappingMode = BrushMappingMode.RelativeToBoundingBox;
            linearGradientBrush.SpreadMethod = GradientSpreadMethod.Repeat;
            linearGradientBrush.GradientStops = new GradientStopCollection { gradientStop, gradientStop2 };
            ele.OpacityMask = linearGradientBrush;

            // Horizontal runs the axis top to bottom, giving horizontal stripes; Vertical runs it
            // left to right. Any other value keeps the brush's default diagonal axis from (0,0) to
            // (1,1).
            switch (Orientation)
            {
                case AnimationOrientation.Horizontal:
                    linearGradientBrush.StartPoint = new Point(0, 0);
                    linearGradientBrush.EndPoint = new Point(0, 0.1);
                    break;
                case AnimationOrientation.Vertical:
                    linearGradientBrush.StartPoint = new Point(0, 0);
                    linearGradientBrush.EndPoint = new Point(0.1, 0);
                    break;
            }
            // No From is set, so each animation starts from its stop's current offset: stop 0
            // moves from 0 to 1 and stop 1 from 0.1 to 1 over the same Duration. The soft edge
            // (stop 1 minus stop 0) shrinks from 0.1 to 0; halfway through, the offsets are 0.5
            // and 0.55.
            DoubleAnimation animation = new DoubleAnimation();
            animation.To = 1;
            animation.AccelerationRatio = 0;
            animation.DecelerationRatio = 0;
            animation.Duration = TimeSpan.FromSeconds(Duration);
            animation.BeginTime = TimeSpan.FromSeconds(Delay);

            // The clone copies To, the timing and the ratios; only the target property set below
            // differs.
            DoubleAnimation animation2 = animation.Clone();

            Storyboard.SetTarget(animation, ele);
            Storyboard.SetTarget(animation2, ele);

            Storyboard.SetTargetProperty(animation, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(animation2, new PropertyPath("OpacityMask.GradientStops[1].Offset"));

            Storyboard.Children.Add(animation);
            Storyboard.Children.Add(animation2);

            Storyboard.Completed += (o, ee) =>
            {
                Stop();
            };
            Storyboard.Begin();
        }

        public override void Stop()
        {
            base.Stop();
            if (AnimationOwner != null)
            {
                AnimationOwner.OpacityMask = oldOpacity;
            }
            CompletedAndRelease();
        }
    }
}
