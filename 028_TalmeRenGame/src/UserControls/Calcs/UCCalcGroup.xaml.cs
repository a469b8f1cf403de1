/*
 * Result view for a two-player calc round. The constructor binds both players and prepares a
 * spinning highlight for the winner, or for both players on a tie. On load, a countdown control
 * plays first, and only when it finishes are the main view shown, the sound played and the spin
 * started. Activation and hang-up start and stop the prepared storyboards, and release frees the
 * countdown control.
 */
using TalmeRen.Entity.Game;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace TalmeRen.Game.UserControls.Calcs
{
    /// <summary>
    /// UCCalcGroup.xaml 的交互逻辑
    /// </summary>
    public partial class UCCalcGroup : UCCalcBase
    {
        #region  变量

        /// <summary>
        /// 玩家
        /// </summary>
        private List<SWGamePlayer> players;

        /// <summary>
        /// 动画 动画一
        /// </summary>
        private Storyboard bling1;

        /// <summary>
        ///动画 动画二 
        /// </summary>
        private Storyboard bling2;

        #endregion

        #region  构造

        public UCCalcGroup(List<SWGamePlayer> players)
        {
            InitializeComponent();

            this.players = players;

            AnimationView = MainView;

            //注册事件
            btnAnswer.Click += new RoutedEventHandler(BtnAnswer_Click);
            btnReset.Click += new RoutedEventHandler(BtnReset_Click);
            // Runs in the constructor, so the storyboards exist before Loaded can lead to
            // OnActivate.
            InitData();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化 窗口 加载事件
        /// </summary>
        protected override void UcAnimationViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The callback is set before Play so that the end of the countdown reaches
            // OnPlayComplete.
            ucTimesUp.PlayComplete = OnPlayComplete;
            ucTimesUp.Play();
        }

        /// <summary>
        /// 动画播放完成
        /// </summary>
        private void OnPlayComplete()
        {
            ucTimesUp.Visibility = Visibility.Collapsed;
            MainView.Visibility = Visibility.Visible;      //显示主窗体
            // Sound and spin begin only once the countdown is hidden and the main view is visible.
            PlayAudio();

            OnActivate();
        }

        /// <summary>
        /// 激活
        /// </summary>
        public override void OnActivate()
        {
            base.OnActivate();

            // Either storyboard may be null: when the scores differ only the winner's storyboard
            // is created, and with other than two players neither is.
            bling1?.Begin();
            bling2?.Begin();
        }

        /// <summary>
        /// 休眠
        /// </summary>
        public override void OnHangUp()
        {
            base.OnHangUp();

            // Stopping keeps the storyboards, so a later OnActivate can begin them again.
            bling1?.Stop();
            bling2?.Stop();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public override void OnRelease()
        {
            ucTimesUp.Release();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            //玩家初始化
            if (players.Count == 2)
            {
                playerView1.DataContext = players[0];  //玩家 数据
                playerView2.DataContext = players[1];  //组队 数据

                // Scores are compared directly: any difference picks a single winner, and equal
                // scores fall to the tie branch.
                if (players[0].DblScore != players[1].DblScore)
                {
                    Storyboard storyboard = null;
                    Grid grid = winView1;
                    Image img = imgPlay1;
                    Image imgBling = imgBling1;

                    // Player one's side is the default. For example, scores 80 and 95 switch to
                    // player two's grid, image and bling2, while 95 and 80 keep player one's side
                    // and create bling1.
                    if (players[0].DblScore < players[1].DblScore)
                    {
                        grid = winView2;
                        img = imgPlay2;
                        imgBling = imgBling2;
                        bling2 = new Storyboard();
                        storyboard = bling2;
                    }
                    else
                    {
                        bling1 = new Storyboard();
                        storyboard = bling1;
                    }

                    img.Source = new BitmapImage(new System.Uri("pack://application:,,,/TalmeRen.Game;component/Images/Game/gif_bg_cettlement_win.png", System.UriKind.RelativeOrAbsolute));
                    grid.Visibility = Visibility.Visible;

                    ShowAnimation(imgBling, storyboard);
                }
                else
                {
                    winView1.Visibility = Visibility.Visible;
                    winView2.Visibility = Visibility.Visible;

                    imgPlay1.Source = new BitmapImage(new System.Uri("pack://application:,,,/TalmeRen.Game;component/Images/Game/gif_bg_cettlement_pin.png", System.UriKind.RelativeOrAbsolute));
                    imgPlay2.Source = new BitmapImage(new System.Uri("pack://application:,,,/TalmeRen.Game;component/Images/Game/gif_bg_cettlement_pin.png", System.UriKind.RelativeOrAbsolute));

                    // On a tie, both sides get the draw image and their own spinning storyboard.
                    ShowAnimation(imgBling1, bling1 = new Storyboard());
                    ShowAnimation(imgBling2, bling2 = new Storyboard());

                }
            }
        }

        /// <summary>
        /// 显示 动画
        /// </summary>
        private void ShowAnimation(Image imgBling, Storyboard storyboard)
        {
            //动画  旋转
            RotateTransform rotateTransform = new RotateTransform(0, 0.5, 0.5);                                        //旋转
            // The transform's center values are absolute units; setting RenderTransformOrigin to
            // 0.5, 0.5 is what makes the image spin about its own middle.
            imgBling.RenderTransform = rotateTransform;
            imgBling.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);

            DoubleAnimation animation = new DoubleAnimation();
            animation.From = 0;
            animation.To = 360;
            animation.Duration = System.TimeSpan.FromSeconds(2);
            // Turns a full circle every two seconds and repeats until the storyboard is stopped.
            animation.RepeatBehavior = RepeatBehavior.Forever;

            Storyboard.SetTarget(animation, imgBling);
            // The path reaches the Angle of the RotateTransform set above, so RenderTransform must
            // stay a RotateTransform for the animation to resolve.
            Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));

            // The animation is only added here; it starts when OnActivate begins the storyboard.
            storyboard.Children.Add(animation);
        }

        #endregion

        #region 事件

        private void BtnReset_Click(object sender, RoutedEventArgs e)
        {
            Game.BAL.GameEventCenter.Instance.OnResetGame();
        }

        /// <summary>
        /// 公布答案
        /// </summary>
        private void BtnAnswer_Click(object sender, RoutedEventArgs e)
        {

            Game.BAL.GameEventCenter.Instance.OnShowAnswer();

        }

        #endregion

    }
}
