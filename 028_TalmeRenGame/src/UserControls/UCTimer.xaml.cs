/*
 * Provides a timer panel whose stop button raises the pause event. Warning and StopWarning start
 * and stop the WrongTimeStoryboard resource.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls
{
    /// <summary>
    /// UCTimer.xaml 的交互逻辑
    /// </summary>
    public partial class UCTimer : UserControl
    {
        public UCTimer()
        {
            InitializeComponent();
            InitEvent();
        }

        private void InitEvent()
        {
            // The handler is attached after InitializeComponent, since btnStop exists only then.
            btnStop.Click += (sender, e) =>
            {
                GameEventCenter.Instance.OnPauseGame();
            };
        }

        /// <summary>
        /// 提示动画
        /// </summary>
        internal void Warning()
        {
            (this.FindResource("WrongTimeStoryboard") as Storyboard)?.Begin();
        }

        /// <summary>
        /// 停止提示动画
        /// </summary>
        internal void StopWarning()
        {
            (this.FindResource("WrongTimeStoryboard") as Storyboard)?.Stop();
        }
    }
}
