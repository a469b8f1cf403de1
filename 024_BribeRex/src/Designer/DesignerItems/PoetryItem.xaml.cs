/*
 * A designer canvas item that shows a poem as a FlowDocument, with a title row, a dynasty and
 * author row, optional translation, annotation and appreciation links, and a body converted from
 * HTML. The links and the sound button are plain inline buttons kept in properties. The move
 * thumb's press and touch handlers hit-test those buttons after a short delay, then open a
 * WinAuthor dialog on the matching tab or toggle audio. Audio plays from a local cached file, or
 * is downloaded first. The start, download callback, play and stop paths coordinate through the
 * shared intPlayAudio state and the NAudio player and reader fields.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using BribeRex.Designer.Thumbs;
using BribeRex.UI;
using BribeRex.UI.Poetry;
using TalmeRen.Cloud;
using TalmeRen.Entity;
using TalmeRen.Entity.Cloud.Users;
using TalmeRen.Entity.Elements.Media;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Utilities;
using TalmeRen.Utilities.Cloud;
using TalmeRen.Utilities.Cloud.Downloader;
using TalmeRen.Utilities.Cloud.Enums;
using NAudio.Wave;
using GlobalVariables = TalmeRen.Entity.GlobalVariables;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// PoetryItem.xaml 的交互逻辑
    /// </summary>
    public partial class PoetryItem
    {
        /// <summary>
        /// Holds the document built by CreateFlowDocument. That method assigns the property itself,
        /// and the constructor then assigns the same instance again.
        /// </summary>
        private FlowDocument FlowDocument { get; set; }
        public PoetryItem(SWPoetry sw)
        {
            // Must run first: it creates fdsv and loads the XAML resources that CreateFlowDocument
            // looks up with FindResource for the button styles.
            InitializeComponent();

            // SwElement must be set before CreateFlowDocument, which reads the poem's fields from
            // it.
            this.SwElement = sw;
            // Besides building the document, this fills ButtonSound and whichever link buttons the
            // poem has text for; the others stay null.
            FlowDocument = CreateFlowDocument(this.SwElement as SWPoetry);
            //设置fdsv的Source
            fdsv.Document = FlowDocument;

            this.SetBinding();
        }

        /// <summary>
        /// 加载完整的诗词信息
        /// </summary>
        /// <param name="poetryId"></param>
        public void LoadPoetryDetail(string poetryId)
        {
            (this.SwElement as SWPoetry).PoetryId = poetryId;
            // The id is written to the element before the request, so later code reading PoetryId
            // sees the new value.
            CloudCenter.Instance.GetPoetryDetail(CloudCenter.Instance.SwUserInfo.StrTicket, poetryId);
        }
        /// <summary>
        /// References to the inline buttons inside the document, used only by the thumb handlers to
        /// hit-test the pointer; a null property means that button was never created and its check
        /// is skipped.
        /// </summary>
        private Button ButtonSound { get; set; }
        private Button ButtonAuthor { get; set; }
        private Button ButtonAnnotation { get; set; }
        private Button ButtonTranslation { get; set; }
        private Button ButtonAppreciation { get; set; }

        private void BtnSound_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 初始化时需设置item控件横向占多大范围
        /// </summary>
        /// <returns></returns>
        public override Size GetDefaultSize()
        {
            // Measuring with infinite space yields the viewer's natural content size; the default
            // is that size scaled by 1.5, e.g. a desired 200x100 becomes 300x150.
            fdsv.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new Size(fdsv.DesiredSize.Width * 1.5, fdsv.DesiredSize.Height * 1.5);
        }
        private void btnSelectCharactor_Click(object sender, RoutedEventArgs e)
        {
        }
        private void btnClearAlternates_Click(object sender, RoutedEventArgs e)
        {

        }
        private void MoveThumb_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // Closing and reopening the open popup while the thumb is touched and moved makes it
            // place itself again at its target.
            if (alternatesPopup.IsOpen)
            {
                alternatesPopup.IsOpen = false;
                alternatesPopup.IsOpen = true;
            }
        }
        private void MoveThumb_MouseMove(object sender, MouseEventArgs e)
        {

            //判断鼠标左键按下加上是否打开了popup菜单
            if (e.LeftButton == MouseButtonState.Pressed && alternatesPopup.IsOpen)
            {
                //重新打开菜单并调整好位置
                alternatesPopup.IsOpen = false;
                alternatesPopup.IsOpen = true;
            }
        }
        SoundPlayer sp { get; set; }
        private void MoveThumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The checks run half a second after the press, in the order sound, author,
            // annotation, appreciation, translation; the first button under the pointer wins and
            // the rest are skipped.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
            {
                if (ButtonSound != null && VisualTreeHelper.HitTest(ButtonSound, e.GetPosition(ButtonSound)) != null)
                {
                    // The sound button toggles: state 0 starts playback, while any other state
                    // (starting, downloading, playing) stops it, so a second press during a
                    // download cancels it.
                    if (intPlayAudio == 0)
                    {
                        StartPlayAudio();
                    }
                    else
                    {
                        this.StopAudio();
                    }
                    e.Handled = true;
                    return;
                }

                if (ButtonAuthor != null && VisualTreeHelper.HitTest(ButtonAuthor, e.GetPosition(ButtonAuthor)) != null)
                {
                    // The dialog is modal; the enum value picks which tab it opens on.
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Author);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonAnnotation != null && VisualTreeHelper.HitTest(ButtonAnnotation, e.GetPosition(ButtonAnnotation)) != null)
                {
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Annotation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonAppreciation != null && VisualTreeHelper.HitTest(ButtonAppreciation, e.GetPosition(ButtonAppreciation)) != null)
                {
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Appreciation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonTranslation != null && VisualTreeHelper.HitTest(ButtonTranslation, e.GetPosition(ButtonTranslation)) != null)
                {

                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Translation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }
            });
        }
        private void MoveThumb_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            // Same dispatch as the mouse handler, but each position is taken from the touch point
            // relative to the button being tested.
            TimeHelper.Instance.WaitSomeTimeRun(TimeSpan.FromSeconds(0.5), () =>
            {
                if (ButtonSound != null && VisualTreeHelper.HitTest(ButtonSound, e.GetTouchPoint(ButtonSound).Position) != null)
                {
                    if (intPlayAudio == 0)
                    {
                        StartPlayAudio();
                    }
                    else
                    {
                        this.StopAudio();
                    }
                    e.Handled = true;
                    return;
                }

                if (ButtonAuthor != null && VisualTreeHelper.HitTest(ButtonAuthor, e.GetTouchPoint(ButtonAuthor).Position) != null)
                {
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Author);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonAnnotation != null && VisualTreeHelper.HitTest(ButtonAnnotation, e.GetTouchPoint(ButtonAnnotation).Position) != null)
                {
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Annotation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonAppreciation != null && VisualTreeHelper.HitTest(ButtonAppreciation, e.GetTouchPoint(ButtonAppreciation).Position) != null)
                {
                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Appreciation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }

                if (ButtonTranslation != null && VisualTreeHelper.HitTest(ButtonTranslation, e.GetTouchPoint(ButtonTranslation).Position) != null)
                {

                    var win = new WinAuthor(this.SwElement as SWPoetry, WinAuthor.DefaultTabItem.Translation);
                    win.ShowDialog();
                    e.Handled = true;
                    return;
                }
            });
        }

        /// <summary>
        /// 开始播放音频
        /// 0：停止
        /// 1：开始播放
        /// 2：正在下载音频
        /// 3：正在播放音频
        /// </summary>
        private void StartPlayAudio()
        {
            // State 1 is set before any download begins, so a StopAudio that resets it to 0 in the
            // meantime is detected by the compare-exchange in OnDownloadAudioFinished.
            intPlayAudio = 1;

            try
            {
                var strUrl = (this.SwElement as SWPoetry)?.AudioFileName;
                var strId = (this.SwElement as SWPoetry).PoetryId;
                //指定到本地的文件名称
                string strPath = GlobalVariables.SWAppPath.DocumentRootPath + "\\poetry" + strId + System.IO.Path.GetExtension(strUrl);
                //是否已经存在
                if (System.IO.File.Exists(strPath))
                    PlayAudio(strPath);
                else
                {
                    //下载音频
                    var htDown = new HttpDownloadTask()
                    {
                        Id = Guid.NewGuid().ToString(),
                        StrUrl = strUrl,
                        StrPath = strPath,
                        ExecutionState = ExecutionState.Prepared
                    };
                    // The finish handler is attached before the download starts so completion
                    // cannot be missed; StartAsync is launched through Task.Factory.StartNew
                    // rather than awaited here.
                    htDown.DownloadFinish += OnDownloadAudioFinished;
                    Task.Factory.StartNew(htDown.StartAsync);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// 音频下载完成后播放文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"><see cref="TalmeRen.Utilities.Cloud.Downloader.DownloadFileEventArgs.DownloadTask"/></param>
        private void OnDownloadAudioFinished(object sender, DownloadFileEventArgs e)
        {
            // Moves the state from 1 to 2 in one atomic step. If it reads 0, StopAudio ran while
            // downloading, so nothing is played. A state of 2 or 3 is left unchanged and playback
            // still proceeds.
            if (System.Threading.Interlocked.CompareExchange(ref intPlayAudio, 2, 1) == 0)
            {
                return;
            }
            // A missing task or path collapses to an empty string, which File.Exists rejects, so
            // nothing plays.
            string strLocalFile = (e.DownloadTask as HttpDownloadTask)?.StrPath ?? "";
            if (System.IO.File.Exists(strLocalFile))
            {
                PlayAudio(strLocalFile);
            }
        }
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="localFileName"></param>
        private void PlayAudio(string localFileName)
        {
            // A stop that arrived between download and this call keeps the item silent.
            if (intPlayAudio == 0)
            {
                return;
            }
            //正在播放
            intPlayAudio = 3;

            try
            {
                // A function-callback WaveOut reports buffers through a callback instead of window
                // messages; the new player and reader replace the fields without disposing any
                // earlier ones.
                _waveOut = new WaveOut(WaveCallbackInfo.FunctionCallback());
                _reader = new AudioFileReader(localFileName);
                // Subscribing before Play means every playback stop, natural or requested, resets
                // the state and releases the player.
                _waveOut.PlaybackStopped += waveOut_PlaybackStopped;

                _waveOut.Init(_reader);
                _waveOut.Play();
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// Disposes the player and the reader and nulls both fields, so repeated calls from
        /// StopAudio and the stopped handler find nulls and do nothing.
        /// </summary>
        private void waveDispose()
        {
            try
            {
                if (_waveOut != null)
                    _waveOut.Dispose();
                _waveOut = null;
                if (_reader != null)
                    _reader.Dispose();
                _reader = null;
            }
            catch
            {
                // ignored
            }

        }
        /// <summary>
        /// 停止播放音频
        /// </summary>
        private void StopAudio()
        {
            // The state drops to 0 before touching the player, so a pending download callback or
            // PlayAudio call sees the stop and returns.
            intPlayAudio = 0;
            try
            {
                if (_waveOut != null)
                {
                    // The player is stopped before waveDispose releases it along with the reader.
                    _waveOut.Stop();
                }
                waveDispose();
            }
            catch
            {
                // ignored
            }
        }

        public static void StopAudio(DesignerPage dp)
        {
            // Walks the page canvas and stops audio on every child whose type test matches
            // PoetryItem, via the per-instance StopAudio.
            foreach (PoetryItem wi in dp.DesignerCanvas.Children.Cast<DesignerItem>().Where(x => x.GetType().IsAssignableFrom(typeof(PoetryItem))))
            {
                wi.StopAudio();
            }
        }

        private void waveOut_PlaybackStopped(object sender, StoppedEventArgs e)
        {
            // Runs when NAudio reports that playback has stopped; returning to state 0 lets the
            // next sound-button press start again.
            intPlayAudio = 0;
            waveDispose();
        }

        private void poetryItem_Loaded(object sender, RoutedEventArgs e)
        {
            mediaElement.LoadedBehavior = MediaState.Manual;
            var strAudioFile = (this.SwElement as SWPoetry)?.AudioFileName;
            if (!string.IsNullOrEmpty(strAudioFile))
                mediaElement.Source = new Uri(strAudioFile.Replace("https://", "http://"), UriKind.Absolute);
            // Only records that the media element finished; this path is separate from the NAudio
            // playback driven by intPlayAudio.
            mediaElement.MediaEnded += (ss, ee) => { mediaended = true; };
        }


        private FlowDocument CreateFlowDocument(SWPoetry sw)
        {
            CloudCenter.Instance.GetPoetryDetail(CloudCenter.Instance.SwUserInfo.StrTicket, sw.PoetryId);

            var floSectionHead = new Section();

            var paragraphMine = new Paragraph();
            // The title line is a 4x22 coloured bar, the title at size 22, and the sound button.
            // The -4 bottom margins lower the inline elements to line up with the text.
            paragraphMine.Inlines.Add(new InlineUIContainer() { Child = new System.Windows.Shapes.Rectangle() { Width = 4, Height = 22, Fill = new SolidColorBrush(ColorConverter.ConvertFromString("#0089ff") as System.Windows.Media.Color? ?? new System.Windows.Media.Color()), Margin = new Thickness(0, 0, 0, -4) } });
            paragraphMine.Inlines.Add(" ");
            paragraphMine.Inlines.Add(new Run() { Text = sw.Title, FontSize = 22 });
            paragraphMine.Inlines.Add(" ");

            var buttonSound = new Button();
            buttonSound.Style = FindResource("SoundStyle") as Style;
            buttonSound.VerticalAlignment = VerticalAlignment.Center;
            // The sound button is created for every poem, so ButtonSound is never null after
            // construction, unlike the link buttons.
            ButtonSound = buttonSound;
            paragraphMine.Inlines.Add(new InlineUIContainer() { Child = new Border() { Margin = new Thickness(0, 0, 0, -4), Height = 22, Child = buttonSound } });

            floSectionHead.Blocks.Add(paragraphMine);

            var paragraphTitle = new Paragraph();
            // 朝代名字
            paragraphTitle.Inlines.Add(new Run()
            {
                Text = sw.DynastyName,
                FontSize = 16,
                Foreground = new SolidColorBrush(ColorConverter.ConvertFromString("#778191") as System.Windows.Media.Color? ?? new System.Windows.Media.Color())
            });

            // The author button appears only when AuthorDetail has text, although the button shows
            // AuthorName.
            if (!string.IsNullOrEmpty(sw.AuthorDetail))
            {
                //"  作者："
                paragraphTitle.Inlines.Add(new Run()
                {
                    Text = " 作者：",
                    FontSize = 16,
                    Foreground = new SolidColorBrush(ColorConverter.ConvertFromString("#464646") as System.Windows.Media.Color? ?? new System.Windows.Media.Color())
                });
                //作者名称
                var buttonAuthor = new Button()
                {
                    Content = new TextBlock()
                    {
                        Text = sw.AuthorName,
                        Style = FindResource("ButtonNormal.Content.Style") as Style
                    },
                    Style = FindResource("ButtonNormal.Style") as Style
                };
                ButtonAuthor = buttonAuthor;
                paragraphTitle.Inlines.Add(new InlineUIContainer() { Child = buttonAuthor });

            }

            //"  |译文"
            if (!string.IsNullOrEmpty(sw.Translation))
            {
                paragraphTitle.Inlines.Add(" ");
                var buttonTranslation = new Button()
                {
                    Content = new TextBlock()
                    {
                        Text = "|译文",
                        Style = FindResource("ButtonNormal.Content.Style") as Style
                    },
                    Style = FindResource("ButtonNormal.Style") as Style
                };
                ButtonTranslation = buttonTranslation;
                paragraphTitle.Inlines.Add(new InlineUIContainer() { Child = buttonTranslation });

            }
            //"  |注释"
            if (!string.IsNullOrEmpty(sw.Annotation))
            {
                paragraphTitle.Inlines.Add(" ");
                var buttonAnnotation = new Button()
                {
                    Content = new TextBlock()
                    {
                        Text = "|注释",
                        Style = FindResource("ButtonNormal.Content.Style") as Style
                    },
                    Style = FindResource("ButtonNormal.Style") as Style
                };
                ButtonAnnotation = buttonAnnotation;
                paragraphTitle.Inlines.Add(new InlineUIContainer() { Child = buttonAnnotation });

            }
            //"  |赏析"
            if (!string.IsNullOrEmpty(sw.Appreciation))
            {
                paragraphTitle.Inlines.Add(" ");
                var buttonAppreciation = new Button()
                {
                    Content = new TextBlock()
                    {
                        Text = "|赏析",
                        Style = FindResource("ButtonNormal.Content.Style") as Style
                    },
                    Style = FindResource("ButtonNormal.Style") as Style
                };
                ButtonAppreciation = buttonAppreciation;
                paragraphTitle.Inlines.Add(new InlineUIContainer() { Child = buttonAppreciation });
            }
            floSectionHead.Blocks.Add(paragraphTitle);


            //FlowDocument
            FlowDocument = new FlowDocument();
            // The very large column width keeps the FlowDocument in a single column instead of
            // splitting it across the viewer's width.
            FlowDocument.ColumnWidth = 99999;
            FlowDocument.FontFamily = new FontFamilyConverter().ConvertFromString("KaiTi") as FontFamily;
            FlowDocument.Blocks.Add(floSectionHead);

            //从html转过来的内容
            var floSectionBody = (Section)System.Windows.Markup.XamlReader.Parse(HtmlToXamlHelper.Instance.ConvertHtmlToXaml(Regex.Replace(sw.Contents, "(\n)+", ""), false));
            FlowDocument.Blocks.Add(floSectionBody);
            // A transparent background lets whatever is behind the item show through the document.
            FlowDocument.Background = Brushes.Transparent;

            return FlowDocument;
        }

        private SWMusic SwMusic { get; set; }
        /// <summary>
        /// Stopping first releases the NAudio player and reader and sets the state to 0 before the
        /// base release runs.
        /// </summary>
        public override void OnRelease()
        {
            this.StopAudio();
            base.OnRelease();
        }

        #region 变量声明区
        /// <summary>
        /// Null until the media element raises MediaEnded, then true.
        /// </summary>
        private bool? mediaended = null;

        /// <summary>
        /// 0：停止
        /// 1：开始播放
        /// 2：正在下载音频
        /// 3：正在播放音频
        /// </summary>
        private int intPlayAudio = 0;

        /// <summary>
        /// Created by PlayAudio for each playback and released and nulled by waveDispose; both are
        /// null whenever nothing is playing.
        /// </summary>
        private WaveStream _reader;
        private WaveOut _waveOut;
        #endregion

    }
}
