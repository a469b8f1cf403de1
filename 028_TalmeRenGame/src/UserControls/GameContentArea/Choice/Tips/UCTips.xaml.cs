using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls.GameContentArea.Choice.Tips
{
    /// <summary>
    /// UCTips.xaml 的交互逻辑
    /// </summary>
    public partial class UCTips : UserControl
    {

        #region  字段

        /// <summary>
        /// 时间到了 动画
        /// </summary>
        private Storyboard timesUp;

        /// <summary>
        /// 时间到了 动画和 下一题 动画
        /// </summary>
        private Storyboard timesUpAndNext;

        /// <summary>
        /// 下一题 动画
        /// </summary>
        private Storyboard nextQuestion;

        /// <summary>
        /// 过关 动画
        /// </summary>
        private Storyboard clearance;

        /// <summary>
        ///  动画播放完成的委托
        /// </summary>
        internal Action PlayComplete;

        #endregion

        #region  构造

        /// <summary>
        /// All four storyboards share OnCompleted, so PlayComplete fires after whichever one
        /// finishes. FindResource throws if a key is missing from the XAML resources.
        /// </summary>
        public UCTips()
        {
            InitializeComponent();

            timesUp = FindResource("TimesUpStoryboard") as Storyboard;
            timesUp.Completed += new EventHandler(OnCompleted);

            timesUpAndNext = FindResource("TimesUpAndNextStoryboard") as Storyboard;
            timesUpAndNext.Completed += new EventHandler(OnCompleted);

            nextQuestion = FindResource("NextQuestionStoryboard") as Storyboard;
            nextQuestion.Completed += new EventHandler(OnCompleted);

            clearance = FindResource("ClearanceStoryboard") as Storyboard;
            clearance.Completed += new EventHandler(OnCompleted);
        }

        #endregion

        #region 事件

        /// <summary>
        /// 动画播放完成
        /// </summary>
        private void OnCompleted(object sender, EventArgs e)
        {
            //事件回调
            PlayComplete?.Invoke();
            // Cleared after one call so a callback set for one animation does not run again when a
            // later one finishes; callers must set PlayComplete before each Show call.
            PlayComplete = null;

            IsHitTestVisible = false;           //恢复不可接受鼠标
        }

        #endregion

        #region 方法

        /// <summary>
        /// 显示 时间到了 动画
        /// </summary>
        internal void ShowTimesUp()
        {
            // The overlay takes mouse input for the animation's length, which stops clicks
            // reaching the content beneath; OnCompleted turns this off again.
            IsHitTestVisible = true;                //允许接受鼠标
            timesUp.Begin();
        }

        /// <summary>
        /// 显示 时间到了 和 下一题 动画
        /// </summary>
        internal void ShowTimesUpAndNextQuestion()
        {
            IsHitTestVisible = true;                //允许接受鼠标
            // Runs 4 s: the time-up image shows from 0 to 2 s, the next-question image from 2 to 4
            // s, and the backdrop for the whole time.
            timesUpAndNext.Begin();
        }

        /// <summary>
        /// 显示 下一题 动画
        /// </summary>
        internal void ShowNextQuestion()
        {
            IsHitTestVisible = true;                //允许接受鼠标
            nextQuestion.Begin();
        }

        /// <summary>
        /// 显示 过关 动画
        /// </summary>
        internal void ShowClearance()
        {
            IsHitTestVisible = true;                //允许接受鼠标
            clearance.Begin();
        }

        #endregion

    }
}
