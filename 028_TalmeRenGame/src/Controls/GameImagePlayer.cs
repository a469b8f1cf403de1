/*
 * An Image control that shows either a still picture or a folder of numbered PNG frames played as
 * a flip-book. The SetDynamic methods load the frames through CommonHelper and pass them to
 * StartPlay. StartPlay builds one storyboard that switches the Source property at fixed intervals
 * and raises PlayCompeleted when the storyboard finishes. Only one storyboard is kept: starting a
 * new one, or setting a still image, stops the current one first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.Controls
{
    /// <summary>
    /// 完全图片播放控件
    /// </summary>
    public class GameImagePlayer : Image
    {
        Storyboard sbPlayer;
        public event EventHandler PlayCompeleted;

        public GameImagePlayer()
        {
        }

        public void Release()
        {
            try
            {
                sbPlayer?.Stop();
                sbPlayer = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
        public void SetStaticImage(string filePath)
        {
            // Stopping first removes the animation's hold on Source; an animated value outranks a
            // locally set one, so without this the new image would not show.
            StopPlay();
            this.Source = TalmeRen.Common.ImageResourceManager.Instance.GetImageSource(filePath);
        }
        public void SetResourceImage(string sourcePath)
        {
            StopPlay();
            this.Source = Utilities.ImageHelper.Instance.GetImageSourceFromResource(sourcePath);
        }
        public void SetDynamicPNG(string path, int playCount = 1, int delay = 0, bool holdOn = false)
        {
            List<ImageSource> lstImgSources = Common.CommonHelper.Instance.GetPngSource(path);
            // Frames come from the shared image cache and switch every 72 ms.
            this.StartPlay(lstImgSources, 72, playCount, delay, holdOn);
        }

        public void SetDynamicPNGWithTime(string path, int playCount = 1, double intervalTimeMilliseconds = 72)
        {
            List<ImageSource> lstImgSources = Common.CommonHelper.Instance.GetPngSource(path);
            this.StartPlay(lstImgSources, intervalTimeMilliseconds, playCount);
        }
        /// <summary>
        /// 播放流动图
        /// </summary>
        /// <param name="path"></param>
        /// <param name="playCount"></param>
        /// <param name="intervalTimeMilliseconds"></param>
        public void SetDynamicPNGWithoutCache(string path, int playCount = 1, double intervalTimeMilliseconds = 72)
        {
            List<ImageSource> lstImgSources = Common.CommonHelper.Instance.GetPngSourceWithoutCache(path);
            this.StartPlay(lstImgSources, intervalTimeMilliseconds, playCount);
        }
        public void StartPlay(List<ImageSource> lstImgs, double intervalTimeMilliseconds = 72, int playCount = 1, int delay = 0, bool holdOn = false)
        {
            // An empty frame list leaves any running animation and the current image unchanged.
            if (!lstImgs.Any())
            {
                return;
            }

            StopPlay();

            ObjectAnimationUsingKeyFrames storyboardAnimation = new ObjectAnimationUsingKeyFrames();

            for (int i = 0; i < lstImgs.Count(); i++)
            {
                DiscreteObjectKeyFrame dokf = new DiscreteObjectKeyFrame(lstImgs.ElementAt(i));
                dokf.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(intervalTimeMilliseconds * i));
                storyboardAnimation.KeyFrames.Add(dokf);
            }

            // Frame i appears at i × interval. Example: 3 frames at 72 ms are keyed at 0, 72 and
            // 144, giving 216. With delay 2 (seconds), the last frame is keyed again at 2216 and
            // the end moves to 2288. Unless holdOn is set, a null key at that end clears the
            // image.
            var lastStoryboardDuration = intervalTimeMilliseconds * lstImgs.Count();
            if (delay > 0)
            {
                lastStoryboardDuration = intervalTimeMilliseconds * lstImgs.Count() + delay * 1000;

                DiscreteObjectKeyFrame dokf = new DiscreteObjectKeyFrame(lstImgs.ElementAt(lstImgs.Count() - 1));
                dokf.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(lastStoryboardDuration));
                storyboardAnimation.KeyFrames.Add(dokf);
                lastStoryboardDuration += intervalTimeMilliseconds;
            }
            if (!holdOn)
            {
                DiscreteObjectKeyFrame dokf1 = new DiscreteObjectKeyFrame(null);
                dokf1.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(lastStoryboardDuration));
                storyboardAnimation.KeyFrames.Add(dokf1);
            }


            Storyboard.SetTarget(storyboardAnimation, this);
            Storyboard.SetTargetProperty(storyboardAnimation, new PropertyPath(Image.SourceProperty));

            // playCount 0 repeats forever, so Completed and PlayCompeleted never fire; any other
            // count plays that many passes.
            sbPlayer = new Storyboard()
            {
                RepeatBehavior = playCount == 0 ? RepeatBehavior.Forever : new RepeatBehavior(playCount),
                Children = { storyboardAnimation }
            };
            sbPlayer.Completed += SbPlayer_Completed;
            sbPlayer.Begin();

        }

        private void SbPlayer_Completed(object sender, EventArgs e)
        {
            PlayCompeleted?.Invoke(sender, e);
        }

        private void StopPlay()
        {
            sbPlayer?.Stop();
            sbPlayer = null;
        }
    }
}
