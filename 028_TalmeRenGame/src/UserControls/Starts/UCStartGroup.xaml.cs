/*
 * A start screen for group games that hands its XAML controls to UCStartBase in the constructor.
 * After each difficulty click, it recomputes the remaining game time from the game type, level,
 * item count and item height. groupGameData is null unless gameData is an SWGroupGameData.
 */
using Brasator.Controls.CustomButton;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.Starts
{
    public partial class UCStartGroup : UCStartBase
    {
        private SWGroupGameData groupGameData => gameData as SWGroupGameData;

        public UCStartGroup()
        {
            InitializeComponent();

            this.AnimationView = mainView;
            this.CbLow = cbLow;
            this.CbMid = cbMid;
            this.CbHigh = cbHigh;
            this.BtnStart = btnStart;
            this.UcReadyGo = ucReadyGo;
            this.ReadyGoView = readyGoView;
        }

        protected override void CbHigh_Click(object sender, RoutedEventArgs e)
        {
            // The base handler runs first, so the time is computed after the base has processed
            // the click.
            base.CbHigh_Click(sender, e);

            SetGameTime();
        }

        protected override void CbMid_Click(object sender, RoutedEventArgs e)
        {
            base.CbMid_Click(sender, e);

            SetGameTime();
        }

        protected override void CbLow_Click(object sender, RoutedEventArgs e)
        {
            base.CbLow_Click(sender, e);

            SetGameTime();
        }

        private void SetGameTime()
        {
            // The item count is answers plus distractors. For example, 6 answers and 4 distractors
            // give 10.
            groupGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(groupGameData.Type, groupGameData.GameLevel, groupGameData.LstAnswers.Count + groupGameData.LstDisturb.Count, groupGameData.DblItemHeight);
        }
    }
}
