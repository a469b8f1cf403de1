/*
 * Hides an element by making it hop several times while it travels sideways along FlowDirection,
 * skewing back and forth on each hop and squashing vertically between hops. Begin reads size and
 * position from the element's SWElement DataContext, and reads the canvas width only for
 * LeftToRight. It then installs a TransformGroup with skew, scale and translate children and runs
 * six DoubleAnimations on one storyboard. Each hop lasts Duration divided by the hop count, so
 * together the hops fill the whole run. Both completion and Stop end in CompletedAndRelease.
 */
using TalmeRen.Animation.Enumerates;
using TalmeRen.Animation.Interface.Attributes;
using TalmeRen.Entity.Elements;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Animation.Entity.Effects.Disappears
{
    public class JumpOutAnimation : DisappearsAnimation, IFlowDirection
    {
        public AnimationFlowDirection FlowDirection { get; set; }

        public JumpOutAnimation()
        {
            this.Type = AnimationType.Disappear;
            this.Effect = AnimationEffect.JumpOut;
            this.FlowDirection = AnimationFlowDirection.RightToLeft;
        }

        public override void Begin(UIElement ele, Canvas canvas)
        {
            // Returns before OnStarted when ele is not a FrameworkElement or its DataContext is
            // not an SWElement.
            var fe = ele as FrameworkElement;
            if (fe == null)
                return;
            var fedata = fe.DataContext as SWElement;
            if (fedata is null)
            {
                return;
            }
            var hopDuration = 0.0;
            var skewAngle = -30.0;
            // Each hop rises twice the element's height: DblHeight 50 gives -100, which is upward
            // in screen coordinates.
            var hopHeight = -fedata.DblHeight * 2;
            var bounces = 2;
            var moveX = 0.0;
            var ope = new Point(fedata.DblWidth / 2, fedata.DblHeight / 2);
            AnimationOwner = ele;
            OnStarted();
            base.Begin(this.AnimationOwner);

            InitialStoryboard();
            var trans = GetNewTransformGroup();
            ele.RenderTransform = trans;

            // RightToLeft moves left by X plus 1.5 widths. For example, X 100 and width 200 give
            // -400. LeftToRight moves to past the canvas's right edge: canvas 800, X 100, width
            // 200 give 800. Any other direction leaves moveX at 0, so the element hops in place.
            switch (FlowDirection)
            {
                case AnimationFlowDirection.RightToLeft:
                    moveX = -fedata.DblX - fedata.DblWidth * 3 / 2;
                    break;

                case AnimationFlowDirection.LeftToRight:
                    moveX = canvas.ActualWidth - fedata.DblX + fedata.DblWidth / 2;
                    skewAngle = -30;
                    break;
            }
            // Under 4 seconds there are always 2 hops, so Duration 3 gives 2 hops of 1.5 seconds.
            // From 4 seconds up, the hop count is the whole number of seconds, so 5.7 gives 5 hops
            // and a hopDuration of 1.14.
            if (Duration < 4)
            {

            }
            else
            {
                bounces = (int)Duration;
            }
            hopDuration = Duration / bounces;
            // The horizontal travel runs linearly across the whole Duration, and the vertical hops
            // play on top of it.
            var myDoubleAnimation0 = new DoubleAnimation()
            {
                Duration = TimeSpan.FromSeconds(Duration),
                BeginTime = TimeSpan.FromSeconds(Delay),
                To = moveX,
                From = 0,
            };
            // Rises for half a hop and, through AutoReverse, falls for the other half, repeated
            // once per hop. With Duration 3 that is 0.75 seconds up and 0.75 down, twice, ending
            // at 3 seconds.
            var myDoubleAnimation1 = new DoubleAnimation()
            {
                From = 0,
                To = hopHeight,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = new Duration(TimeSpan.FromSeconds(hopDuration / 2)),
                RepeatBehavior = new RepeatBehavior(bounces),
                AutoReverse = true,
            };
            // Leans the element to 30 degrees during the first quarter hop, before the repeating
            // swing takes over.
            var myDoubleAnimation2 = new DoubleAnimation()
            {
                From = 0,
                To = -skewAngle,
                BeginTime = TimeSpan.FromSeconds(Delay),
                Duration = new Duration(TimeSpan.FromSeconds(hopDuration / 4)),
            };
            // Swings between 30 and -30 degrees, half a hop each way, starting a quarter hop after
            // Delay. The repeats add up to Duration, so the swing ends a quarter hop past Delay
            // plus Duration.
            var myDoubleAnimation3 = new DoubleAnimation()
            {
                From = -skewAngle,
                To = skewAngle,
                BeginTime = TimeSpan.FromSeconds(Delay + hopDuration / 4),
                Duration = new Duration(TimeSpan.FromSeconds(hopDuration / 2)),
                RepeatBehavior = new RepeatBehavior(bounces),
                AutoReverse = true,
            };
            // Brings the skew from -30 back to 0, starting a quarter hop before Delay plus
            // Duration and lasting half a hop. With Duration 3 and no Delay it runs from 2.625 to
            // 3.375 seconds.
            var myDoubleAnimation4 = new DoubleAnimation()
            {
                From = skewAngle,
                To = 0,
                BeginTime = TimeSpan.FromSeconds(Delay + Duration - hopDuration / 4),
                Duration = new Duration(TimeSpan.FromSeconds(hopDuration / 2)),
            };
            // Squashes ScaleY to 0.7 and back. Each cycle takes half a hop, so bounces times 2
            // cycles also add up to Duration.
            var myDoubleAnimation5 = new DoubleAnimation()
            {
                From = 1,
                To = 0.7,
                BeginTime = TimeSpan.FromSeconds(Delay + hopDuration / 4),
                Duration = new Duration(TimeSpan.FromSeconds(hopDuration / 4)),
                RepeatBehavior = new RepeatBehavior(bounces * 2),
                AutoReverse = true,
            };
            Storyboard.SetTarget(myDoubleAnimation0, ele);
            Storyboard.SetTarget(myDoubleAnimation1, ele);
            Storyboard.SetTarget(myDoubleAnimation2, ele);
            Storyboard.SetTarget(myDoubleAnimation3, ele);
            Storyboard.SetTarget(myDoubleAnimation4, ele);
            Storyboard.SetTarget(myDoubleAnimation5, ele);
            // The indices are looked up in the group that is now on the element, so each path
            // names the matching child.
            var index1 = GetRenderTransformIndex(trans, typeof(TranslateTransform));
            var index2 = GetRenderTransformIndex(trans, typeof(SkewTransform));
            var index3 = GetRenderTransformIndex(trans, typeof(ScaleTransform));
            Storyboard.SetTargetProperty(myDoubleAnimation0, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index1 + "].(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(myDoubleAnimation1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index1 + "].(TranslateTransform.Y)"));
            Storyboard.SetTargetProperty(myDoubleAnimation2, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index2 + "].(SkewTransform.AngleX)"));
            Storyboard.SetTargetProperty(myDoubleAnimation3, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index2 + "].(SkewTransform.AngleX)"));
            Storyboard.SetTargetProperty(myDoubleAnimation4, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index2 + "].(SkewTransform.AngleX)"));
            Storyboard.SetTargetProperty(myDoubleAnimation5, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[" + index3 + "].(ScaleTransform.ScaleY)"));
            Storyboard.Children.Add(myDoubleAnimation0);
            Storyboard.Children.Add(myDoubleAnimation1);
            Storyboard.Children.Add(myDoubleAnimation2);
            Storyboard.Children.Add(myDoubleAnimation3);
            Storyboard.Children.Add(myDoubleAnimation4);
            Storyboard.Children.Add(myDoubleAnimation5);
            Storyboard.Completed += (o, e) =>
            {
                CompletedAndRelease();
            };
            Storyboard.Begin();
        }

        /// <summary>
        /// Moves any TranslateTransform found after index 0 to the end of the group, and adds a
        /// SkewTransform and a ScaleTransform when they are missing. It then appends the
        /// translation, or a new one when none was moved. Keeping the translation last applies the
        /// skew and scale before the element is moved.
        /// </summary>
        private TransformGroup GetNewTransformGroup()
        {
            var trans = new TransformGroup();
            TranslateTransform newTranslateTransform = null;
            if (OldRenderTransform != null)
            {
                trans = GetBaseTransform();
            }
            if (GetRenderTransformIndex(trans, typeof(TranslateTransform)) > 0)
            {
                foreach (Transform transform in trans.Children)
                {
                    if (transform is TranslateTransform)
                    {
                        // The clone keeps the existing offset. The loop breaks right after Remove
                        // because the collection has just changed under the foreach.
                        newTranslateTransform = (transform as TranslateTransform).Clone();
                        trans.Children.Remove(transform);
                        break;
                    }
                }
            }
            if (GetRenderTransformIndex(trans, typeof(SkewTransform)) < 0)
            {
                trans.Children.Add(new SkewTransform() { CenterX = 0.5, CenterY = 0.5 });
            }
            if (GetRenderTransformIndex(trans, typeof(ScaleTransform)) < 0)
            {
                trans.Children.Add(new ScaleTransform() { CenterX = 0.5, CenterY = 1 });
            }
            if (newTranslateTransform == null)
            {
                trans.Children.Add(new TranslateTransform());
            }
            else
            {
                trans.Children.Add(newTranslateTransform);
            }
            return trans;
        }

        /// <summary>
        /// Stopping early ends the same way as natural completion.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            CompletedAndRelease();
        }
    }
}
