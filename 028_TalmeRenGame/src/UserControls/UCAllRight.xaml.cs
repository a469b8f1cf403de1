/*
 * Shows an all-correct view. The constructor plays a one-shot pop-in scale on the grid and starts
 * an image spinning endlessly. Through IAnimationView, OnActivate restarts the spin, OnHangUp
 * stops it and OnRelease drops it. The scale storyboard is local and is not controlled by these
 * methods.
 */
using TalmeRen.Game.Controls;
using TalmeRen.Game.Interface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCAllRight.xaml 的交互逻辑
    /// </summary>
    public partial class UCAllRight : UserControl, IAnimationView
    {
        /// <summary>
        /// Holds only the rotation. After OnRelease clears it, OnActivate and OnHangUp must not be
        /// called.
        /// </summary>
        Storyboard story = null;

        public UCAllRight()
        {
            InitializeComponent();
            // The pop-in runs as soon as the control is built, not when it is activated.
            ScaleAnimation();
            story = new Storyboard();
            ShowAnimation(imgBling, story);
         }

        /// <summary>
        /// 大小缩放变化
        /// </summary>
        private void ScaleAnimation()
        {
            // A fresh ScaleTransform is attached so the ScaleX and ScaleY property paths below
            // have an object to animate.
            ScaleTransform scaleTrnasform = new ScaleTransform();
            grid.RenderTransform = scaleTrnasform;
            grid.RenderTransformOrigin = new Point(0.5, 0.5);

            Storyboard storyboard = new Storyboard();
            DoubleAnimationUsingKeyFrames daukf = new DoubleAnimationUsingKeyFrames();
            daukf.Duration=TimeSpan.FromMilliseconds(800);
            // Half of the 800 ms timeline accelerates, so the grow starts slowly.
            daukf.AccelerationRatio = .5;
            LinearDoubleKeyFrame ldkf1 = new LinearDoubleKeyFrame() { KeyTime = KeyTime.FromPercent(0), Value = 0.0 };
            // The scale rises from 0 to 1.2 at 80% of progress, then settles back to 1.0, giving a
            // small overshoot.
            LinearDoubleKeyFrame ldkf2 = new LinearDoubleKeyFrame() { KeyTime = KeyTime.FromPercent(0.8), Value = 1.2 };
            LinearDoubleKeyFrame ldkf3 = new LinearDoubleKeyFrame() { KeyTime = KeyTime.FromPercent(1), Value = 1.0 };
            daukf.KeyFrames.Add(ldkf1);
            daukf.KeyFrames.Add(ldkf2);
            daukf.KeyFrames.Add(ldkf3);

            // The keyframes are cloned because each timeline in a storyboard gets one target
            // property. Sharing the same values keeps the X and Y scaling equal.
            DoubleAnimationUsingKeyFrames daukf2 = daukf.Clone();

            // 为故事版中的动画指定控件与属性
            Storyboard.SetTarget(daukf, grid);
            Storyboard.SetTargetProperty(daukf, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTarget(daukf2, grid);
            Storyboard.SetTargetProperty(daukf2, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));

            storyboard.Children.Add(daukf);
            storyboard.Children.Add(daukf2);
            // No reference to this storyboard is kept, so it simply runs to its end.
            storyboard.Begin();
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        /// <param name="imgBling"></param>
        /// <param name="storyboard"></param>
        private void ShowAnimation(Image imgBling, Storyboard storyboard)
        {
            RotateTransform rotateTransform = new RotateTransform(0, 0.5, 0.5);
            imgBling.RenderTransform = rotateTransform;
            // The relative origin of 0.5, 0.5 makes the image spin about its own middle.
            imgBling.RenderTransformOrigin = new Point(0.5, 0.5);

            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = 360;
            animation.Duration = TimeSpan.FromSeconds(2);
            // One full turn every 2 seconds, repeated without end.
            animation.RepeatBehavior = RepeatBehavior.Forever;
            Storyboard.SetTarget(animation, imgBling);
            Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));

            storyboard.Children.Add(animation);
            // The spin also begins in the constructor, so it is already running before the first
            // OnActivate.
            storyboard.Begin();
        }

        public void OnActivate()
        {
            story.Begin();
        }

        public void OnHangUp()
        {
            story.Stop();
        }
        public void OnRelease()
        {
            story = null;
        }
    }
}
