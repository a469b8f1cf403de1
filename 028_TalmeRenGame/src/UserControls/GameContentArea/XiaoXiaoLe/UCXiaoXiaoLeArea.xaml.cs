/*
 * A game area with two tracks, one per player, that both receive the same answers in separately
 * shuffled orders. The DataContext must be an SWXiaoXiaoLeGameData with at least two players.
 * Pause and continue are forwarded to both tracks, and input is blocked while the game is paused.
 */
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Interface;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TalmeRen.Game.UserControls.GameContentArea.XiaoXiaoLe
{
    public partial class UCXiaoXiaoLeArea : UCGameAreaBase, IAnimationView
    {
        private List<SWXiaoXiaoLeAnswer> lstAnswer;

        private int gameOverCount;

        private SWXiaoXiaoLeGameData gameData => this.DataContext as SWXiaoXiaoLeGameData;

        public UCXiaoXiaoLeArea(List<IAnswerImage> lstAnswerImage)
        {
            InitializeComponent();

            lstAnswer = new List<SWXiaoXiaoLeAnswer>();
            // OfType keeps only SWXiaoXiaoLeAnswer items and drops the rest without error.
            lstAnswer.AddRange(lstAnswerImage.OfType<SWXiaoXiaoLeAnswer>());
        }

        internal override void StartGame()
        {
            List<SWXiaoXiaoLeAnswer> lstTrack1 = new List<SWXiaoXiaoLeAnswer>();
            List<SWXiaoXiaoLeAnswer> lstTrack2 = new List<SWXiaoXiaoLeAnswer>();

            lstAnswer.ForEach((item) =>
            {
                // A single clone per answer is added to both lists, so the two tracks hold the
                // same answer instances.
                var newItem = item.Clone(true) as SWXiaoXiaoLeAnswer;
                lstTrack1.Add(newItem);
                lstTrack2.Add(newItem);
            });

            // Ordering by a fresh Guid shuffles each list independently. Index 0 goes to track 1
            // and index 1 to track 2.
            UcTrack1.SetData(gameData, lstTrack1.OrderBy((item) => Guid.NewGuid()).ToList(), gameData.LstPlayer[0]);
            UcTrack1.GameOver = this.OnGameOver;
            UcTrack2.SetData(gameData, lstTrack2.OrderBy((item) => Guid.NewGuid()).ToList(), gameData.LstPlayer[1]);
            UcTrack2.GameOver = this.OnGameOver;

            UcTrack1.Start();
            UcTrack2.Start();
        }

        /// <summary>
        /// Either track can call this. Every call notifies GameEventCenter, whatever the value of
        /// gameOverCount.
        /// </summary>
        internal override void OnGameOver(SWGamePlayer player)
        {
            gameOverCount++;

            GameEventCenter.Instance.OnGameOver();
        }

        internal override void PauseGame()
        {
            UcTrack1.Pause();
            UcTrack2.Pause();

            //强制失去焦点，让保持在鼠标按下的状态的图片恢复
            this.IsHitTestVisible = false;
        }

        internal override void ContinueGame()
        {
            UcTrack1.Continue();
            UcTrack2.Continue();

            this.IsHitTestVisible = true;
        }

        #region IAnimationView
        /// <summary>
        /// Clearing Content detaches the area's visual tree when the view is released.
        /// </summary>
        public void OnRelease()
        {
            this.Content = null;
        }

        public void OnActivate()
        {
        }

        public void OnHangUp()
        {
        }
        #endregion
    }
}
