/*
 * Configures the start screen of the choice game. It hands its named XAML elements to the base
 * class so the shared load and start logic can run. It then shows the number of child items and
 * the game time for the current level. The level check boxes are not assigned here, so level
 * selection stays unwired.
 */
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.Starts
{
    /// <summary>
    /// UCStartChoice.xaml 的交互逻辑
    /// </summary>
    public partial class UCStartChoice : UCStartBase
    {
        
        /// <summary>
        /// Yields null when gameData is not an SWChoiceGameData.
        /// </summary>
        private SWChoiceGameData choiceGameData
        {
            get
            {
                return gameData as SWChoiceGameData;
            }
        }
        public UCStartChoice():base()
        {
            // The named elements exist only after InitializeComponent, so the base fields are
            // filled after it.
            InitializeComponent();
            AnimationView = mainView;
            BtnStart = btnStart;
            UcReadyGo = ucReadyGo;
            ReadyGoView = readyGoView;
        }

        protected override void UCStart_Loaded(object sender, RoutedEventArgs e)
        {
            // The base call runs first because it sets gameData, which choiceGameData reads on the
            // next lines.
            base.UCStart_Loaded(sender, e);
            lblCount.Text = choiceGameData.TitleInfo.LstChildren.Count.ToString();
            lblSecond.Text = CommonHelper.Instance.GetGameTime(choiceGameData.Type, choiceGameData.GameLevel,0).ToString();
        }
    }
}
