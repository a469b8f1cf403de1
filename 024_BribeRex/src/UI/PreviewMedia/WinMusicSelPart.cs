using System;
using System.Windows;
using System.Windows.Controls;
using NAudio.Wave;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.ExMessageBox;

namespace TalmeRen.PreviewMedia.UI
{
    /// <summary>
    /// 音频选段窗口：在音频上选出开始和结束时间（秒），可试听；确定后选段在 VM 中
    /// </summary>
    public class WinMusicSelPart : Window
    {
        private readonly Slider _sliderStart = new Slider { Margin = new Thickness(0, 4, 0, 8) };
        private readonly Slider _sliderEnd = new Slider { Margin = new Thickness(0, 4, 0, 8) };
        private readonly TextBlock _tbStart = new TextBlock();
        private readonly TextBlock _tbEnd = new TextBlock();
        private readonly NAudioPlayer _player = new NAudioPlayer();

        /// <summary>
        /// 选段
        /// </summary>
        public SWMusicPart VM { get; private set; }

        /// <summary>
        /// 从一首音乐新建选段
        /// </summary>
        public WinMusicSelPart(SWMusic swMusic)
            : this(new SWMusicPart
            {
                StrPath = swMusic.StrPath,
                StrOriginalPath = swMusic.StrOriginalPath,
                StrFileName = swMusic.StrFileName
            })
        {
        }

        /// <summary>
        /// 修改已有的选段（在副本上修改，确定后 VM 为修改后的选段）
        /// </summary>
        public WinMusicSelPart(SWMusicPart swMusicPart)
        {
            VM = swMusicPart.Clone(false) as SWMusicPart;
            Title = "选取片段 - " + VM.StrFileName;
            Width = 480;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;

            double totalTime = VM.DblTotatime;
            try
            {
                using (var reader = new AudioFileReader(VM.StrPath))
                {
                    totalTime = reader.TotalTime.TotalSeconds;
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
            VM.DblTotatime = totalTime;
            _sliderStart.Maximum = totalTime;
            _sliderEnd.Maximum = totalTime;
            _sliderStart.Value = VM.DblStartTimePoint;
            // A new clip starts out as the whole track.
            _sliderEnd.Value = VM.DblEndTimePoint > 0 ? VM.DblEndTimePoint : totalTime;
            _sliderStart.ValueChanged += (s, e) => UpdateTimes(_sliderStart);
            _sliderEnd.ValueChanged += (s, e) => UpdateTimes(_sliderEnd);
            UpdateTimes(null);

            Button btnListen = new Button { Content = "试听", Width = 80, Margin = new Thickness(0, 0, 8, 0) };
            btnListen.Click += (s, e) => Listen();
            Button btnOk = new Button { Content = "确定", Width = 80, IsDefault = true, Margin = new Thickness(0, 0, 8, 0) };
            btnOk.Click += (s, e) => OnOk();
            Button btnCancel = new Button { Content = "取消", Width = 80, IsCancel = true };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(btnListen);
            buttons.Children.Add(btnOk);
            buttons.Children.Add(btnCancel);

            StackPanel root = new StackPanel { Margin = new Thickness(12) };
            root.Children.Add(_tbStart);
            root.Children.Add(_sliderStart);
            root.Children.Add(_tbEnd);
            root.Children.Add(_sliderEnd);
            root.Children.Add(buttons);
            Content = root;
            Closed += (s, e) => _player.StopMedia();
        }

        /// <summary>
        /// 开始不晚于结束：移动一个滑块越过另一个时，另一个跟着移动
        /// </summary>
        private void UpdateTimes(Slider changed)
        {
            if (changed == _sliderStart && _sliderEnd.Value < _sliderStart.Value)
            {
                _sliderEnd.Value = _sliderStart.Value;
            }
            else if (changed == _sliderEnd && _sliderStart.Value > _sliderEnd.Value)
            {
                _sliderStart.Value = _sliderEnd.Value;
            }
            _tbStart.Text = "开始：" + TimeSpan.FromSeconds(_sliderStart.Value).ToString(@"mm\:ss\.f");
            _tbEnd.Text = "结束：" + TimeSpan.FromSeconds(_sliderEnd.Value).ToString(@"mm\:ss\.f");
        }

        private void Listen()
        {
            _player.InitialPlay(VM.StrPath, _sliderEnd.Value);
            _player.SetPosition(_sliderStart.Value);
            _player.PlayMedia(false);
        }

        private void OnOk()
        {
            if (_sliderEnd.Value <= _sliderStart.Value)
            {
                ShowMessageBox.Show("请选取一段时长大于0的片段");
                return;
            }
            VM.DblStartTimePoint = _sliderStart.Value;
            VM.DblEndTimePoint = _sliderEnd.Value;
            VM.DblSelPartTime = _sliderEnd.Value - _sliderStart.Value;
            DialogResult = true;
        }
    }
}
