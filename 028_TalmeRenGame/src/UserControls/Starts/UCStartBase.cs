/*
 * Provides the shared behaviour of the start screens. On Loaded it wires the start button and,
 * when the DataContext is an SWGameData, wires the three level check boxes and shows the current
 * level cumulatively. Low checks one box, Mid checks two and High checks all three. Derived
 * constructors must assign BtnStart, UcReadyGo and ReadyGoView before Loaded fires. A start click
 * raises the start event, swaps the visible view and plays the ready-go animation, whose end
 * raises the animation-complete event.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.Starts
{
    public class UCStartBase : UcAnimationViewBase
    {
        /// <summary>
        /// Set only in Loaded and only when the DataContext is an SWGameData; the level click
        /// handlers write the chosen level back into it.
        /// </summary>
        protected SWGameData gameData = null;

        /// <summary>
        /// The three level boxes are optional, but level selection is wired only when all three are
        /// assigned.
        /// </summary>
        protected CheckBox CbLow = null;
        protected CheckBox CbMid = null;
        protected CheckBox CbHigh = null;
        protected Button BtnStart = null;
        protected UCReadyGo UcReadyGo = null;
        protected Border ReadyGoView = null;


        public UCStartBase()
        {
            Loaded += UCStart_Loaded;
        }

        #region 动画接口函数
        public override void OnRelease()
        {
            // Requires UcReadyGo to have been assigned by the derived class.
            UcReadyGo.Release();
        }
        #endregion
        protected virtual void UCStart_Loaded(object sender, RoutedEventArgs e)
        {

            // BtnStart must already be assigned here, or this line throws before any level setup
            // runs.
            BtnStart.Click += BtnStart_Click;
            if (DataContext != null && DataContext is SWGameData)
            {
                gameData = DataContext as SWGameData;
                if (CbLow!=null && CbMid!=null&& CbHigh!=null)
                {
                    CbLow.Click += CbLow_Click;
                    CbMid.Click += CbMid_Click;
                    CbHigh.Click += CbHigh_Click;
                    // For example, Mid checks Low and Mid and clears High. Any other value leaves
                    // the boxes as they are.
                    switch (gameData.GameLevel)
                    {
                        case SWGameLevel.Low:
                            CbLow.IsChecked = true;
                            CbMid.IsChecked = false;
                            CbHigh.IsChecked = false;
                            break;
                        case SWGameLevel.Mid:
                            CbLow.IsChecked = true;
                            CbMid.IsChecked = true;
                            CbHigh.IsChecked = false;
                            break;
                        case SWGameLevel.High:
                            CbLow.IsChecked = true;
                            CbMid.IsChecked = true;
                            CbHigh.IsChecked = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void BtnStart_Click(object sender, RoutedEventArgs e)
        {
            GameEventCenter.Instance.OnStartGame();
            AnimationView.Visibility = Visibility.Hidden;
            // Hides the start content and shows the ready-go area in its place.
            ReadyGoView.Visibility = Visibility.Visible;

            // The callback is set before Play so the end of the animation reaches
            // ImgReadyGo_PlayCompeleted. The music flag is read straight from the DataContext.
            UcReadyGo.PlayComplete = ImgReadyGo_PlayCompeleted;
            UcReadyGo.Play((this.DataContext as SWGameData).IsPlayMusic);
        }

        private void ImgReadyGo_PlayCompeleted()
        {
            GameEventCenter.Instance.OnStartGameAnimationComplete();
        }

        protected virtual void CbHigh_Click(object sender, RoutedEventArgs e)
        {
            CbLow.IsChecked = true;
            CbMid.IsChecked = true;
            CbHigh.IsChecked = true;
            // Every handler rewrites all three boxes, which undoes the toggle a click just made.
            // Clicking an already checked box therefore cannot clear it.
            gameData.GameLevel = SWGameLevel.High;
        }

        protected virtual void CbMid_Click(object sender, RoutedEventArgs e)
        {
            CbLow.IsChecked = true;
            CbMid.IsChecked = true;
            CbHigh.IsChecked = false;
            gameData.GameLevel = SWGameLevel.Mid;
        }

        protected virtual void CbLow_Click(object sender, RoutedEventArgs e)
        {
            CbLow.IsChecked = true;
            CbMid.IsChecked = false;
            CbHigh.IsChecked = false;
            gameData.GameLevel = SWGameLevel.Low;
        }
    }
}
