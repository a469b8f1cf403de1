/*
 * A start screen for XiaoXiaoLe games that hands its XAML controls to UCStartBase. After each
 * difficulty click, it recomputes the remaining game time. xiaoxiaoleGameData is null unless
 * gameData is an SWXiaoXiaoLeGameData.
 */
using Brasator.Controls.CustomButton;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.Starts
{
    public partial class UCStartXiaoXiaoLe : UCStartBase
    {
        private SWXiaoXiaoLeGameData xiaoxiaoleGameData => gameData as SWXiaoXiaoLeGameData;

        public UCStartXiaoXiaoLe()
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
            // The base handler runs before SetGameTime, so the time reflects the base's handling
            // of the click.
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
            // The item count comes from CharCount over LstWords, and a fixed item height of 0 is
            // passed because this game supplies none.
            xiaoxiaoleGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(xiaoxiaoleGameData.Type, xiaoxiaoleGameData.GameLevel, xiaoxiaoleGameData.LstWords.CharCount(), 0d);
        }
    }
}
