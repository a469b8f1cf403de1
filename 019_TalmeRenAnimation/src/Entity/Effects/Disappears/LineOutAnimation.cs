/*
 * Hides an element behind ten repeating stripes of an opacity mask that all close at the same
 * time, horizontal or vertical depending on Orientation. Begin saves the current OpacityMask,
 * installs the striped gradient, and animates both gradient stop offsets to 1 over Duration after
 * Delay. On completion it calls Stop, which puts the saved mask back and calls
 * CompletedAndRelease.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    public class LineOutAnimation : DisappearsAnimation, IOrientation
    {
        /// <summary>
        /// Holds the saved OpacityMask, not an opacity value.
        /// </summary>
        private Brush oldOpacity;
        public AnimationOrientation Orientation { get; set; }

        public LineOutAnimation()
        {
            this.Type = AnimationType.Disappear;
            this.Effect = AnimationEffect.LineOut;
            this.Orientation = AnimationOrientation.Horizontal;
        }

        public override void Begin(UIElement ele)
        {
            this.AnimationOwner = ele;
            OnStarted();
            base.Begin(this.AnimationOwner);

            InitialStoryboard();
            oldOpacity = ele.OpacityMask;

            // Within each stripe the mask ramps from transparent at 0 to white at 0.1 and stays
            // white beyond that, so the element starts mostly visible. The transparent stop is
            // index 0 in the collection.
            GradientStop stop1 = new GradientStop() { Color = System.Windows.Media.Colors.White, Offset = 0.1 };
            GradientStop stop2 = new GradientStop() { Color = System.Windows.Media.Colors.Transparent, Offset = 0 };
            LinearGradientBrush opacityMask = new LinearGradientBrush();
            opacityMask.MappingMode = BrushMappingMode.RelativeToBoundingBox;
            opacityMask.SpreadMethod = GradientSpreadMethod.Repeat;
            opacityMask.GradientStops = new GradientStopCollection() { stop2, stop1 };
            ele.OpacityMask = opacityMask;

            switch (Orientation)
            {
                // The gradient spans a tenth of the bounding box and Repeat copies it, which gives
                // ten bands. Horizontal stacks them down the height; Vertical lines them up across
                // the width.
                case AnimationOrientation.Horizontal:
                    opacityMask.StartPoint = new Point(0, 0);
                    opacityMask.EndPoint = new Point(0, 0.1);
                    break;

                case AnimationOrientation.Vertical:
                    opacityMask.StartPoint = new Point(0, 0);
                    opacityMask.EndPoint = new Point(0.1, 0);
                    break;

                default:
                    break;
            }

            // With no From, each offset animates from its current value, 0 and 0.1, up to 1. When
            // both stops reach 1 at the end of the band, the whole band is transparent.
            var myDoubleAnimation1 = new DoubleAnimation()
            {
                To = 1,
                AccelerationRatio = 0,
                DecelerationRatio = 0,
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay)
            };
            // The clone shares To, Duration and BeginTime, so both stops arrive at the same
            // moment.
            var myDoubleAnimation2 = myDoubleAnimation1.Clone();

            Storyboard.SetTarget(myDoubleAnimation1, ele);
            Storyboard.SetTarget(myDoubleAnimation2, ele);
            Storyboard.SetTargetProperty(myDoubleAnimation1, new PropertyPath("OpacityMask.GradientStops[0].Offset"));
            Storyboard.SetTargetProperty(myDoubleAnimation2, new PropertyPath("OpacityMask.GradientStops[1].Offset"));


            Storyboard.Children.Add(myDoubleAnimation1);
            Storyboard.Children.Add(myDoubleAnimation2);

            Storyboard.Completed += (o, e) =>
            {
                Stop();
            };
            Storyboard.Begin();
        }

        public override void Stop()
        {
            base.Stop();
            // Restores the saved mask whether the run ended naturally or early.
            if (AnimationOwner != null)
            {
                this.AnimationOwner.OpacityMask = oldOpacity;
            }
            CompletedAndRelease();
        }
    }
}
