/*
 * Calc view for the choice game. Once loaded, it runs the base load logic and then plays its own
 * sound. Its two buttons forward reset and show-answer requests to the shared game event center.
 */
using TalmeRen.Entity;
using TalmeRen.Game.BAL;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;
using System;
using System.Windows;
using TalmeRen.PreviewMedia;

namespace TalmeRen.Game.UserControls.Calcs
{
    /// <summary>
    /// UCCalcChoice.xaml 的交互逻辑
    /// </summary>
    public partial class UCCalcChoice : UCCalcBase
    {
        #region  构造

        public UCCalcChoice()
        {
            InitializeComponent();

            AnimationView = MainView;

            btnAnswer.Click += new RoutedEventHandler(BtnAnswer_Click);
            btnReset.Click += new RoutedEventHandler(BtnReset_Click);
        }

        #endregion

        #region 方法

        protected override void UcAnimationViewBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The base load logic runs first; the sound starts only after it.
            base.UcAnimationViewBase_Loaded(sender, e);
            PlayAudio();
        }

        /// <summary>
        /// Follows the same steps as the base version but plays CalcChoice.mp3 instead of Calc.mp3,
        /// and still only when IsPlayAudio is set.
        /// </summary>
        protected override void PlayAudio()
        {
            try
            {
                //开启声音
                if (IsPlayAudio)
                {
                    var filePath = IOHelper.Instance.CombinePath(Entity.GlobalVariables.SWAppPath.AppDoaminPath, "Resources\\Game\\CalcChoice.mp3");      //获取音频文件
                    player = new NAudioPlayer();
                    player.InitialPlay(filePath, 0);
                    player.PlayMedia(false);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.ToString(), ex);
            }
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

            // Only raises the event, so switching to the answer view is left to whoever listens on
            // the event center.
            Game.BAL.GameEventCenter.Instance.OnShowAnswer();

        }

        #endregion

    }
}
