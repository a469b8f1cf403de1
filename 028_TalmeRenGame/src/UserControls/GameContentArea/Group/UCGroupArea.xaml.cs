/*
 * The group game area runs two answer tracks side by side, one per player, with the same set of
 * answers. StartGame clones every answer once for each track and styles each copy with that
 * track's images. It shuffles both lists and gives each track half of the parent's width, then
 * starts both. Each track reports back through OnGameOver, and the global game-over event fires
 * only after every player's track has finished. Pause and continue pass through to both tracks and
 * switch input off and back on.
 */
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Game.BAL;
using TalmeRen.Game.Common;
using TalmeRen.Game.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls.GameContentArea.Group
{
    /// <summary>
    /// UCGroupArea.xaml 的交互逻辑
    /// </summary>
    public partial class UCGroupArea : UCGameAreaBase, IAnimationView
    {
        #region 变量定义
        /// <summary>
        /// Read from DataContext on each access, so it is null until a SWGroupGameData is set as
        /// the data context, which StartGame needs.
        /// </summary>
        private SWGroupGameData gameData
        {
            get { return DataContext as SWGroupGameData; }
        }
        private List<SWGroupAnswer> lstAnswer;
        #endregion

        #region 构造函数
        public UCGroupArea(List<IAnswerImage> lstAnswerImage)
        {
            InitializeComponent();
            lstAnswer = new List<SWGroupAnswer>();
            // Only items of type SWGroupAnswer are kept; other answer images in the list are
            // ignored.
            lstAnswer.AddRange(lstAnswerImage.OfType<SWGroupAnswer>());
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 开始游戏
        /// </summary>
        internal override void StartGame()
        {
            // StartGame needs at least two item images and two players, one for each track; fewer
            // throws an index error.
            var defaultInfoTrack1 = gameData.LstItemsImg[0];
            var defaultInfoTrack2 = gameData.LstItemsImg[1];  
            List<SWGroupAnswer> lstTrack1 = new List<SWGroupAnswer>();
            List<SWGroupAnswer> lstTrack2 = new List<SWGroupAnswer>();
            lstAnswer.ForEach(item =>
            {

                //第一份复制品
                var newItem = item.Clone(true) as SWGroupAnswer;
                // A copy styled for the second track is switched to the first track's background
                // and right and wrong images, so each track shows only its own look.
                if (newItem.StrBackgroundKey == defaultInfoTrack2.StrImagePath)
                {
                    newItem.StrBackgroundKey = defaultInfoTrack1.StrImagePath;
                    newItem.StrRightImagePath = defaultInfoTrack1.StrRightImagePath;
                    newItem.StrWrongImagePath = defaultInfoTrack1.StrWrongImagePath;
                }
                lstTrack1.Add(newItem);
                //第二份复制品
                var newItem2 = item.Clone(true) as SWGroupAnswer;               
                // The mirror case: a copy styled for the first track gets the second track's
                // images; copies with any other background keep their own.
                if (newItem2.StrBackgroundKey == defaultInfoTrack1.StrImagePath)
                {
                    newItem2.StrBackgroundKey = defaultInfoTrack2.StrImagePath;
                    newItem2.StrRightImagePath = defaultInfoTrack2.StrRightImagePath;
                    newItem2.StrWrongImagePath = defaultInfoTrack2.StrWrongImagePath;
                }
                lstTrack2.Add(newItem2);
             });

            // Parent must be a FrameworkElement that has been laid out, because ActualWidth is 0
            // before layout; a parent 1200 wide gives each track 600.
            double trackWidth = (Parent as FrameworkElement).ActualWidth / 2;// 可用空间的二分之一宽度
            // Ordering by a new Guid per item shuffles each list on its own, so the two players
            // see the same answers in different orders.
            UcTrack1.SetData(gameData, lstTrack1.OrderBy(item => Guid.NewGuid()).ToList(),gameData.LstPlayer[0], trackWidth);
            UcTrack1.GameOver = OnGameOver;
            UcTrack2.SetData(gameData, lstTrack2.OrderBy(item => Guid.NewGuid()).ToList(), gameData.LstPlayer[1],trackWidth);
            UcTrack2.GameOver = OnGameOver;
            UcTrack1.Start();
            UcTrack2.Start();
        }
        /// <summary>
        /// Counts tracks that have finished; it is compared with the player count, so the global
        /// event fires once both tracks have reported.
        /// </summary>
        int gameOverCount = 0;
        /// <summary>
        /// 游戏视图监视
        /// </summary>
        /// <param name="player"></param>
        internal override void OnGameOver(SWGamePlayer player)
        {
            //判起都结束了
            gameOverCount++;
            if (gameOverCount == gameData.LstPlayer.Count)
            {
                GameEventCenter.Instance.OnGameOver();
            }
        }
        /// <summary>
        /// 暂停游戏
        /// </summary>
        internal override void PauseGame()
        {
            UcTrack1.Pause();
            UcTrack2.Pause();
            // Input is switched off as well as the animations, so tiles cannot be scored while the
            // game is paused.
            IsHitTestVisible = false;
        }
        /// <summary>
        /// 继续游戏
        /// </summary>
        internal override void ContinueGame()
        {
            UcTrack1.Continue();
            UcTrack2.Continue();
            IsHitTestVisible = true;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void OnRelease()
        {
            // Dropping the content lets the tracks and their tiles leave the visual tree on
            // release.
            Content = null;
        }
        /// <summary>
        /// 激活
        /// </summary>
        public void OnActivate()
        {
        }
        /// <summary>
        /// 挂起
        /// </summary>
        public void OnHangUp()
        {
        }
        #endregion
    }
}
