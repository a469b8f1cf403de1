/*
 * Makes an element hop into place. It slides horizontally from beyond one canvas edge to its
 * resting position while bouncing upward a set number of times, leaning back and forth with a skew
 * and squashing vertically between hops. Begin needs a FrameworkElement whose DataContext is an
 * SWElement, whose width, height and X position size the motion; otherwise it returns before
 * anything starts. GetNewTransformGroup prepares the skew, scale and translate transforms, and six
 * animations on one storyboard drive them, with the number and length of the hops derived from
 * Duration. Completion only releases the animation, without the base.Stop call that Stop makes.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.Entity.Elements;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Appears
{
    public class JumpInAnimation : AppearsAnimation, IFlowDirection
    {
        /// <summary>
        /// Chooses the entry side. Only LeftToRight and RightToLeft change the motion; any other
        /// value leaves the horizontal start at 0 and the lean at 30.
        /// </summary>
        public AnimationFlowDirection FlowDirection { get; set; }

        public JumpInAnimation()
        {
            Type = AnimationType.Appear;
            Effect = AnimationEffect.JumpIn;
            FlowDirection = AnimationFlowDirection.LeftToRight;
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            FrameworkElement element = ele as FrameworkElement;
            if (element == null)
            {
                return;
            }
            SWElement swElement = element.DataContext as SWElement;
            if (swElement == null)
            {
                return;
            }

            // Skew angle of the lean, in degrees. RightToLeft negates it so the element leans the
            // other way.
            double rotateTo = 30;

            double time = 0;
            // Each hop rises by twice the element's height; a negative Y moves the element up.
            double moveTo = -swElement.DblHeight * 2;
            int timesEvery = 2;

            double from = 0;

            Point point = new Point(swElement.DblWidth / 2, swElement.DblHeight / 2);

            AnimationOwner = ele;
            OnStarted();
            base.Begin(AnimationOwner);
            InitialStoryboard();

            var renderTransform = GetNewTransformGroup();
            AnimationOwner.RenderTransform = renderTransform;

            switch (FlowDirection)
            {
                case AnimationFlowDirection.LeftToRight:
                    // Places the element fully left of the canvas. With DblX 100 and width 50,
                    // From is -175, so the element's left edge starts at -75 and its right edge at
                    // -25.
                    from = -swElement.DblX - swElement.DblWidth * 3 / 2;
                    break;
                case AnimationFlowDirection.RightToLeft:
                    // Places the element beyond the canvas's right edge: its resting X plus this
                    // offset equals ActualWidth plus half its width.
                    from = canvas.ActualWidth - swElement.DblX + swElement.DblWidth / 2;
                    rotateTo = -30;
                    break;
            }

            // Sets the hop count: 2 when Duration is under 4 s, otherwise Duration truncated to a
            // whole number. time is the length of one hop. Duration 2 gives 2 hops of 1 s each;
            // Duration 4.5 gives 4 hops of 1.125 s each.
            if (Duration < 4)
            {
                timesEvery = 2;
            }
            else
            {
                timesEvery = (int)Duration;
            }

            time = Duration / (double)timesEvery;

            DoubleAnimation x = new DoubleAnimation();
            x.Duration = TimeSpan.FromSeconds(Duration);
            x.BeginTime = TimeSpan.FromSeconds(Delay);
            x.To = 0;
            x.From = from;


            // Each repeat rises over time/2 and AutoReverse brings the element back over another
            // time/2. timesEvery repeats therefore fill exactly Duration, and the element lands at
            // Y 0.
            DoubleAnimation y = new DoubleAnimation
            {
                From = 0,
                To = moveTo,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = new Duration(TimeSpan.FromSeconds(time / 2)),
                RepeatBehavior = new RepeatBehavior(timesEvery),
                AutoReverse = true
            };

            // Lean sequence on SkewTransform.AngleX. r1 tilts from 0 to -rotateTo over the first
            // quarter hop. r2 swings between -rotateTo and rotateTo for timesEvery back-and-forth
            // cycles and ends at Delay + time/4 + Duration. r3 returns from rotateTo to 0,
            // starting a quarter hop before Duration ends. For Duration 2 (time 1), measured from
            // Delay: r1 runs 0–0.25 s, r2 0.25–2.25 s, r3 1.75–2.25 s.
            DoubleAnimation r1 = new DoubleAnimation
            {
                From = 0,
                To = 0 - rotateTo,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = new Duration(TimeSpan.FromSeconds(time / 4))
            };

            DoubleAnimation r2 = new DoubleAnimation
            {
                From = 0 - rotateTo,
                To = rotateTo,
                BeginTime = TimeSpan.FromSeconds(Delay + time / 4),
                Duration = new Duration(TimeSpan.FromSeconds(time / 2)),
                RepeatBehavior = new RepeatBehavior(timesEvery),
                AutoReverse = true
            };

            DoubleAnimation r3 = new DoubleAnimation
            {
                From = rotateTo,
                To = 0,
                BeginTime = TimeSpan.FromSeconds(Delay + Duration - time / 4),
                Duration = new Duration(TimeSpan.FromSeconds(time / 2))
            };

            // Squashes ScaleY to 0.7 and back once per half hop. Each repeat takes time/2 with
            // AutoReverse, so 2 × timesEvery repeats also span Duration, shifted by a quarter hop.
            DoubleAnimation scale = new DoubleAnimation
            {
                From = 1,
                To = 0.7,
                BeginTime = TimeSpan.FromSeconds(Delay + time / 4),
                Duration = new Duration(TimeSpan.FromSeconds(time / 4)),
                RepeatBehavior = new RepeatBehavior(timesEvery * 2),
                AutoReverse = true
            };

            Storyboard.SetTarget(x, ele);
            Storyboard.SetTarget(y, ele);
            Storyboard.SetTarget(r1, ele);
            Storyboard.SetTarget(r2, ele);
            Storyboard.SetTarget(r3, ele);
            Storyboard.SetTarget(scale, ele);

            // Indices into the group returned by GetNewTransformGroup. Each property path
            // addresses its transform by position, so the indices must be read from the group now
            // assigned to RenderTransform.
            int timeIndex = GetRenderTransformIndex(renderTransform, typeof(TranslateTransform));
            int rotateIndex = GetRenderTransformIndex(renderTransform, typeof(SkewTransform));
            int scaleIndex = GetRenderTransformIndex(renderTransform, typeof(ScaleTransform));

            Storyboard.SetTargetProperty(x, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{timeIndex}].(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(y, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{timeIndex}].(TranslateTransform.Y)"));

            Storyboard.SetTargetProperty(r1, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{rotateIndex}].(SkewTransform.AngleX)"));
            Storyboard.SetTargetProperty(r2, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{rotateIndex}].(SkewTransform.AngleX)"));
            Storyboard.SetTargetProperty(r3, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{rotateIndex}].(SkewTransform.AngleX)"));

            Storyboard.SetTargetProperty(scale, new PropertyPath($"(UIElement.RenderTransform).(TransformGroup.Children)[{scaleIndex}].(ScaleTransform.ScaleY)"));

            Storyboard.Children.Add(x);
            Storyboard.Children.Add(y);
            Storyboard.Children.Add(r1);
            Storyboard.Children.Add(r2);
            Storyboard.Children.Add(r3);
            Storyboard.Children.Add(scale);

            Storyboard.Completed += (o, ee) =>
            {
                CompletedAndRelease();
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// Reuses the base transform when the element had one, and adds a SkewTransform and a
        /// ScaleTransform only where they are absent. The TranslateTransform is then placed last,
        /// so the slide and hops apply after skew and scale. One found at an index above 0 is
        /// cloned (keeping its X and Y), removed and re-appended; if none was taken, a new one is
        /// appended.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            TransformGroup group = new TransformGroup();
            if (OldRenderTransform != null)
            {
                group = GetBaseTransform();
            }


            if (GetRenderTransformIndex(group, typeof(SkewTransform)) < 0)
            {
                SkewTransform rotate = new SkewTransform()
                {
                    CenterX = 0.5,
                    CenterY = 0.5,
                };

                group.Children.Add(rotate);
            }

            if (GetRenderTransformIndex(group, typeof(ScaleTransform)) < 0)
            {
                ScaleTransform scale = new ScaleTransform
                {
                    CenterX = 0.5,
                    CenterY = 1
                };

                group.Children.Add(scale);
            }

            TranslateTransform translate = null;
            if (GetRenderTransformIndex(group, typeof(TranslateTransform)) > 0)
            {
                foreach (Transform transform in group.Children)
                {
                    if (transform is TranslateTransform)
                    {
                        translate = (transform as TranslateTransform).Clone();
                        group.Children.Remove(transform);
                        // Leaving the loop right after Remove stops the enumeration of the
                        // collection that was just changed.
                        break;
                    }
                }
            }
            if (translate == null)
            {
                group.Children.Add(new TranslateTransform());
            }
            else
            {
                group.Children.Add(translate);
            }
            return group;
        }

        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
