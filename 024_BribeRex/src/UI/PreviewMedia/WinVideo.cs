using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TalmeRen.PreviewMedia.VideoPlayer
{
    /// <summary>
    /// 全屏播放视频：从元件当前的位置接着播放，标记的位置可点击跳转；Esc 或关闭按钮退出
    /// </summary>
    public class WinVideo : Window
    {
        private readonly MediaElement _mediaElement = new MediaElement { LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Manual };
        private readonly Slider _sliderProgress = new Slider { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 8, 0) };
        private readonly Button _btnPlay = new Button { Width = 60 };
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
        private bool _isPlaying;

        /// <param name="path">视频文件</param>
        /// <param name="lstLocation">标记的位置（毫秒）</param>
        /// <param name="isPlay">打开后是否播放</param>
        /// <param name="timePosition">开始位置（毫秒）</param>
        public WinVideo(string path, IEnumerable<double> lstLocation, bool isPlay, double timePosition)
        {
            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Maximized;
            Background = Brushes.Black;
            Topmost = true;

            _btnPlay.Click += (s, e) => SetPlaying(!_isPlaying);
            Button btnClose = new Button { Content = "关闭", Width = 60 };
            btnClose.Click += (s, e) => Close();
            _sliderProgress.PreviewMouseUp += (s, e) => _mediaElement.Position = TimeSpan.FromMilliseconds(_sliderProgress.Value);

            StackPanel locations = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (double location in (lstLocation ?? Enumerable.Empty<double>()).OrderBy(l => l))
            {
                Button btnLocation = new Button { Content = TimeSpan.FromMilliseconds(location).ToString(@"mm\:ss"), Margin = new Thickness(2, 0, 2, 0) };
                btnLocation.Click += (s, e) => _mediaElement.Position = TimeSpan.FromMilliseconds(location);
                locations.Children.Add(btnLocation);
            }

            DockPanel tools = new DockPanel { Background = new SolidColorBrush(Color.FromArgb(0x99, 0, 0, 0)), LastChildFill = true };
            DockPanel.SetDock(_btnPlay, Dock.Left);
            DockPanel.SetDock(btnClose, Dock.Right);
            DockPanel.SetDock(locations, Dock.Right);
            tools.Children.Add(_btnPlay);
            tools.Children.Add(btnClose);
            tools.Children.Add(locations);
            tools.Children.Add(_sliderProgress);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(tools, Dock.Bottom);
            root.Children.Add(tools);
            root.Children.Add(_mediaElement);
            Content = root;

            _mediaElement.MediaOpened += (s, e) =>
            {
                if (_mediaElement.NaturalDuration.HasTimeSpan)
                {
                    _sliderProgress.Maximum = _mediaElement.NaturalDuration.TimeSpan.TotalMilliseconds;
                }
                _mediaElement.Position = TimeSpan.FromMilliseconds(timePosition);
            };
            _mediaElement.MediaEnded += (s, e) => SetPlaying(false);
            _timer.Tick += (s, e) =>
            {
                if (Mouse.LeftButton != MouseButtonState.Pressed)
                {
                    _sliderProgress.Value = _mediaElement.Position.TotalMilliseconds;
                }
            };
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    Close();
                }
            };
            Closed += (s, e) =>
            {
                _timer.Stop();
                _mediaElement.Close();
            };

            _mediaElement.Source = new Uri(path);
            // Opening the media needs a Play or Pause; a paused player still shows its first frame.
            SetPlaying(isPlay);
            _timer.Start();
        }

        private void SetPlaying(bool isPlaying)
        {
            _isPlaying = isPlaying;
            if (isPlaying)
            {
                _mediaElement.Play();
            }
            else
            {
                _mediaElement.Pause();
            }
            _btnPlay.Content = isPlaying ? "暂停" : "播放";
        }
    }
}
