/*
 * Base user control that, each time it is loaded, slides its AnimationView border down into place
 * and fades it in; derived views set AnimationView in their constructor, which runs before Loaded.
 */
using TalmeRen.Game.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalmeRen.Game.UserControls
{
    public class UcAnimationViewBase : UserControl, IAnimationView
    {
        public Border AnimationView { get; set; }

        public UcAnimationViewBase()
        {
            this.Loaded += UcAnimationViewBase_Loaded;
        }

        protected virtual void UcAnimationViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            OnActivate();
        }


        public virtual void OnActivate()
        {
            if (AnimationView != null)
            {
                // Any other transform is replaced, so a transform set on the border in markup is
                // lost here.
                if (AnimationView.RenderTransform == null || false == AnimationView.RenderTransform is TranslateTransform)
                {
                    AnimationView.RenderTransform = new TranslateTransform();
                }
                var transform = (AnimationView.RenderTransform as TranslateTransform);
                // Y moves from -600 to 0 over 0.7 s; the exponential ease with exponent 9 makes
                // most of the move happen early.
                var animation = new System.Windows.Media.Animation.DoubleAnimation()
                {
                    From = -600,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(0.7),
                    EasingFunction = new System.Windows.Media.Animation.ExponentialEase() { Exponent = 9 }
                };
                transform.BeginAnimation(TranslateTransform.YProperty, animation);

                var opicycAnimation = new System.Windows.Media.Animation.DoubleAnimation()
                {
                    From = 0,
                    To = 1,
                    Duration = TimeSpan.FromSeconds(0.3)
                };
                AnimationView.BeginAnimation(UserControl.OpacityProperty, opicycAnimation);
            }
        }
        public virtual void OnHangUp()
        {

        }

        /// <summary>
        /// Only forces a garbage collection; derived views can override it to free their own
        /// resources.
        /// </summary>
        public virtual void OnRelease()
        {
            GC.Collect();
        }
    }
}
