/*
 * A falling answer tile for the group game: SetData copies the answer's size, text style and
 * background onto the control, and Start drops it from just above the top edge to the screen
 * height. A click or touch scores the tile once against the game's answer list and swaps in the
 * right or wrong image. It then plays a right or wrong storyboard from resources. The owning track
 * gets three callbacks: DropComplete when the fall ends, WrongTips on a wrong pick, and RemoveItem
 * when the right or wrong storyboard finishes. SetData must run before Start, and Start before any
 * click, because ItemClick pauses the storyboard Start creates.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls.GameContentArea.Group
{
    /// <summary>
    /// UCGroupAnswer.xaml 的交互逻辑
    /// </summary>
    public partial class UCGroupAnswer : UserControl
    {
        #region 变量定义
        private SWGroupGameData gameData;
        private SWGamePlayer gamePlayer;
        /// <summary>
        /// Set by Start; the track keeps this same reference in its list of falling storyboards and
        /// later removes the tile's entry by it.
        /// </summary>
        internal Storyboard Storyboard;
        internal SWGroupAnswer groupAnswer;
        #endregion

        #region 对象回调
        /// <summary>
        /// 动画执行结束回调函数
        /// </summary>
        internal Action<UCGroupAnswer> DropComplete;
        /// <summary>
        /// 出现错误提示动画
        /// </summary>
        internal Action<UCGroupAnswer> WrongTips;
        /// <summary>
        /// 删除此元素动画
        /// </summary>
        internal Action<UCGroupAnswer> RemoveItem;
        #endregion

        #region 构造函数
        public UCGroupAnswer()
        {
            InitializeComponent();
        }        
        #endregion

        #region UI事件
        /// <summary>
        /// 设置答案信息
        /// </summary>
        /// <param name="groupAnswer"></param>
        /// <param name="gameData"></param>
        /// <param name="gamePlayer"></param>
        internal void SetData(SWGroupAnswer groupAnswer, SWGroupGameData gameData, SWGamePlayer gamePlayer)
        {
            this.gameData = gameData;
            this.groupAnswer = groupAnswer;
            this.gamePlayer = gamePlayer;

            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            Width = this.groupAnswer.DblWidth;
            Height= this.groupAnswer.DblHeight;

            // Shifting the tile up by its own height starts it fully above the track, so it slides
            // into view; with a height of 80 it starts at Y = -80.
            Translate.Y = -Height;

            lblContent.Text = groupAnswer.StrContent;
            lblContent.FontSize = this.groupAnswer.DblTextFontSize;
            lblContent.Foreground = this.groupAnswer.TextForeground;
            lblContent.HorizontalAlignment = this.groupAnswer.TextHorizontal;
            lblContent.VerticalAlignment = this.groupAnswer.TextVertical;
            lblContent.Margin = this.groupAnswer.TextMargin;
            // The tile shows the static background image until a click replaces it with the right
            // or wrong image.
            imgView.SetStaticImage(this.groupAnswer.StrBackgroundKey);
        }
        /// <summary>
        /// 开始游戏
        /// </summary>
        internal Storyboard Start()
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.To = ScreenHelper.Instance.ScreenHeight;
            // The fall always ends at the screen height, so its length is set by the level's drop
            // time and not by the distance; a longer time gives a slower fall.
            doubleAnimation.Duration = TimeSpan.FromSeconds(GroupHelper.GetDropTotalTime(gameData.GameLevel));

            // Because the type is named, these resolve to the static Storyboard methods even
            // though a field shares the name, so they can run before the field is assigned below.
            Storyboard.SetTarget(doubleAnimation, this);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
            
            Storyboard = new Storyboard();
            Storyboard.Children.Add(doubleAnimation);
            Storyboard.Completed += Storyboard_Completed;
            Storyboard.Begin();

            return Storyboard;
        }
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            DropComplete?.Invoke(this);
        }
        /// <summary>
        /// 鼠标操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // A touch also raises promoted mouse events that carry a StylusDevice; skipping those
            // leaves OnPreviewTouchDown to score the touch, so one tap is counted once.
            if (e.StylusDevice == null)
            {
                base.OnPreviewMouseDown(e);
                ItemClick();
            }
        }
        /// <summary>
        /// 触控操作
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewTouchDown(TouchEventArgs e)
        {
            base.OnPreviewTouchDown(e);
            ItemClick();
        }
        /// <summary>
        /// 点击事件
        /// </summary>
        private void ItemClick()
        {
            // Turning off hit testing first means a second click or touch on the same tile never
            // reaches ItemClick, so each tile is scored at most once.
            this.IsHitTestVisible = false;
            lblContent.Visibility = Visibility.Collapsed;
            // Pausing leaves the tile where it was hit while the effect plays; the storyboard
            // stays in the track's list until RemoveItem fires.
            Storyboard.Pause();
            // The match is an exact comparison of the shown text against the game's list of
            // correct answers.
            if (gameData.LstAnswers.Contains(lblContent.Text))
            {
                gamePlayer.DblScore += 10;
                gamePlayer.IntRightCount++;
                SetRightEffect();
                if (gameData.IsPlayMusic)
                {
                    AudioHelper.Play(gameData.StrRightMusicPath);
                }
            }
            else
            {
                // A wrong pick costs as much as a right pick earns, so a player's score can go
                // below zero.
                gamePlayer.DblScore -= 10;
                gamePlayer.IntErrorCount++;
                SetWrongEffect();
                if (gameData.IsPlayMusic)
                {
                    AudioHelper.Play(gameData.StrWrongMusicPath);
                }
            }
        }
        private void SetRightEffect()
        {
            //开始播放 图像显示为 正确的图片
            imgView.SetDynamicPNG(this.groupAnswer.StrRightImagePath,1,0,false);
            //动画效果    只动画播放一次
            (FindResource("ShowRightStoryboard") as Storyboard).Completed += UCGroupAnswer_Completed;
            (FindResource("ShowRightStoryboard") as Storyboard).Begin();
        }      

        /// <summary>
        /// Besides its own wrong image and storyboard, the tile asks the track to show its red
        /// warning frame through WrongTips.
        /// </summary>
        private void SetWrongEffect()
        {
            //图片显示为错误的内容
            imgView.SetDynamicPNG(this.groupAnswer.StrWrongImagePath, 1, 0, false);
            (FindResource("ShowWrongStoryboard") as Storyboard).Completed += UCGroupAnswer_Completed;
            (FindResource("ShowWrongStoryboard") as Storyboard).Begin();
            //红色提示框
            WrongTips?.Invoke(this);
        }

        /// <summary>
        /// Shared by both the right and wrong storyboards; removal happens only after the effect
        /// has played to its end.
        /// </summary>
        private void UCGroupAnswer_Completed(object sender, EventArgs e)
        {
            RemoveItem?.Invoke(this);
        }
        #endregion
    }
}
