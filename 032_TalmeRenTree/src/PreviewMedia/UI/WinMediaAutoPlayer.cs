/*
 * Builds a preview window in code that shows one item of a media list at a time: pictures in an
 * Image, and sound and video in a MediaElement laid over it in the same grid. The previous and
 * next buttons call ShowMedia with the neighbouring index, and ShowMedia ignores any index outside
 * the list, so navigation simply stops at either end. With auto play on, the end of a sound or
 * video moves on to the next item unless it is the last. The first item is shown only after the
 * window loads, and closing the window closes the media element.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalmeRen.PreviewMedia.Models;

namespace TalmeRen.PreviewMedia.UI
{
    /// <summary>
    /// 媒体预览窗口：依次显示一组图片、音频和视频，可前后翻看；自动播放时，音视频播完转到下一个
    /// </summary>
    public class WinMediaAutoPlayer : Window
    {
        private readonly List<Media> mediaList;
        private readonly bool isAutoPlay;
        /// <summary>
        /// Index into mediaList of the item on screen. ShowMedia sets it only for an index inside
        /// the list, so an out-of-range start index stays unchanged and nothing is shown.
        /// </summary>
        private int currentIndex;

        private readonly Image image = new Image { Stretch = Stretch.Uniform };
        /// <summary>
        /// With manual loaded behaviour nothing plays until ShowMedia calls Play.
        /// </summary>
        private readonly MediaElement mediaElement = new MediaElement { LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Close };
        private readonly TextBlock txtIndex = new TextBlock { Foreground = Brushes.White, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 10, 0) };

        /// <param name="mediaList">媒体列表</param>
        /// <param name="startIndex">开始显示的媒体（从0开始）</param>
        /// <param name="isAutoPlay">音视频播完后是否自动转到下一个</param>
        public WinMediaAutoPlayer(List<Media> mediaList, int startIndex, bool isAutoPlay)
        {
            this.mediaList = mediaList ?? new List<Media>();
            this.isAutoPlay = isAutoPlay;
            currentIndex = startIndex;

            Width = 800;
            Height = 600;
            Background = Brushes.Black;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var btnPrevious = new Button { Content = "上一个", Padding = new Thickness(10, 2, 10, 2) };
            btnPrevious.Click += (s, e) => ShowMedia(currentIndex - 1);
            var btnNext = new Button { Content = "下一个", Padding = new Thickness(10, 2, 10, 2) };
            btnNext.Click += (s, e) => ShowMedia(currentIndex + 1);
            mediaElement.MediaEnded += (s, e) =>
            {
                // Example: with three items, the end of item 1 moves to item 2, and the end of
                // item 2 stays there.
                if (this.isAutoPlay && currentIndex < this.mediaList.Count - 1)
                {
                    ShowMedia(currentIndex + 1);
                }
            };

            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(5) };
            bar.Children.Add(btnPrevious);
            bar.Children.Add(txtIndex);
            bar.Children.Add(btnNext);

            var root = new DockPanel();
            DockPanel.SetDock(bar, Dock.Bottom);
            root.Children.Add(bar);
            var content = new Grid();
            content.Children.Add(image);
            content.Children.Add(mediaElement);
            root.Children.Add(content);
            Content = root;

            Loaded += (s, e) => ShowMedia(currentIndex);
            Closed += (s, e) => mediaElement.Close();
        }

        private void ShowMedia(int index)
        {
            if (index < 0 || index >= mediaList.Count)
            {
                return;
            }
            currentIndex = index;
            Media media = mediaList[index];
            // The number shown is the item's IntNodeIndex, not currentIndex plus one; for example
            // "3 / 5".
            txtIndex.Text = media.IntNodeIndex + " / " + mediaList.Count;
            Title = System.IO.Path.GetFileName(media.Content);

            // Stopping and clearing both sources first ensures the previous item neither shows nor
            // keeps playing under the new one.
            mediaElement.Stop();
            mediaElement.Source = null;
            image.Source = null;
            // An item with no Content leaves both areas blank, but the index text and title are
            // still updated.
            if (string.IsNullOrEmpty(media.Content))
            {
                return;
            }
            // RelativeOrAbsolute accepts both a full path and a relative one.
            var uri = new Uri(media.Content, UriKind.RelativeOrAbsolute);
            if (media.Type == MediaType.Image)
            {
                image.Source = new BitmapImage(uri);
            }
            else
            {
                mediaElement.Source = uri;
                mediaElement.Play();
            }
        }
    }
}
