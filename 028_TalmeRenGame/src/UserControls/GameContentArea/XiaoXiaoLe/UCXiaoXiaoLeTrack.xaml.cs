/*
 * One player's board in the XiaoXiaoLe word game. SetData stores the data, resets the player's
 * score and counts, and clears the selection. Start lays out one tile per answer and marks every
 * word in the game's list as not yet found. Tiles report selection, deselection and removal back
 * to the board. Each selection extends a string built from the selected tiles in click order. If
 * that string is a whole unfound word it counts as right, if it only starts such a word the board
 * waits for more, and otherwise it counts as wrong. GameOver fires when every tile has been
 * removed.
 */
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Game.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace TalmeRen.Game.UserControls.GameContentArea.XiaoXiaoLe
{
    /// <summary>
    /// UCXiaoXiaoLeTrack.xaml 的交互逻辑
    /// </summary>
    public partial class UCXiaoXiaoLeTrack : UserControl
    {
        #region 变量定义
        private SWXiaoXiaoLeGameData gameData;
        private SWGamePlayer gamePlayer;
        /// <summary>
        /// Maps each word from the game data to whether it has been found; a word that has been
        /// found is skipped by later matching.
        /// </summary>
        private Dictionary<string, bool> dictOptions = new Dictionary<string, bool>();
        /// <summary>
        /// 已选择的答案
        /// </summary>
        private List<KeyValuePair<UCXiaoXiaoLeAnswer, string>> lstAnswer;
        private List<SWXiaoXiaoLeAnswer> lstXiaoXiaoLeAnswer;
        #endregion

        #region 对象回调
        /// <summary>
        /// 游戏玩家结束对象回调
        /// </summary>
        internal Action<SWGamePlayer> GameOver;
        #endregion

        #region 构造函数
        public UCXiaoXiaoLeTrack()
        {
            InitializeComponent();
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 设置运动框信息
        /// </summary>
        /// <param name="gameData"></param>
        /// <param name="lstXiaoXiaoLeAnswer"></param>
        /// <param name="gamePlayer"></param>
        internal void SetData(SWXiaoXiaoLeGameData gameData, List<SWXiaoXiaoLeAnswer> lstXiaoXiaoLeAnswer, SWGamePlayer gamePlayer)
        {
            this.gameData = gameData;
            this.lstXiaoXiaoLeAnswer = lstXiaoXiaoLeAnswer;
            this.gamePlayer = gamePlayer;

            // DataContext is set to the game data here, so the XAML bindings of the board read
            // from this game.
            DataContext = this.gameData;
            lstAnswer = new List<KeyValuePair<UCXiaoXiaoLeAnswer, string>>();

            this.gamePlayer.DblScore = 0;
            this.gamePlayer.IntErrorCount = 0;
            this.gamePlayer.IntRightCount = 0;
        }
        /// <summary>
        /// 开始游戏
        /// </summary>
        internal void Start()
        {
            CharView.Children.Clear();
            dictOptions.Clear();
            // Dictionary.Add throws on a duplicate key, so the game's word list must hold each
            // word once.
            gameData.LstWords.ForEach(word => { dictOptions.Add(word, false); });
            lstXiaoXiaoLeAnswer.ForEach(answer =>
            {
                UCXiaoXiaoLeAnswer xiaoXiaoLeAnswer = new UCXiaoXiaoLeAnswer();
                xiaoXiaoLeAnswer.HorizontalAlignment = HorizontalAlignment.Center;
                xiaoXiaoLeAnswer.VerticalAlignment = VerticalAlignment.Center;
                xiaoXiaoLeAnswer.SetData(answer, gameData, gamePlayer);
                xiaoXiaoLeAnswer.SelectedItem = OnSelectedItem;
                xiaoXiaoLeAnswer.UnSelectedItem = OnUnSelectedItem;
                xiaoXiaoLeAnswer.RemoveItem = OnRemoveItem;
                CharView.Children.Add(xiaoXiaoLeAnswer);
            });
        }
        /// <summary>
        /// 标识为显示答案已经抹掉
        /// </summary>
        /// <param name="item"></param>
        private void OnRemoveItem(UCXiaoXiaoLeAnswer item)
        {
            item.IsHitTestVisible = false;
            // Hidden, unlike Collapsed, keeps the tile's space in the layout, so the remaining
            // tiles don't move.
            item.Visibility = Visibility.Hidden;
            // The game ends for this player once no tile on the board is visible any more.
            if (!CharView.Children.OfType<UCXiaoXiaoLeAnswer>().Any(answer => answer.Visibility == Visibility.Visible))
            {
                GameOver?.Invoke(gamePlayer);
            }
        }
        /// <summary>
        /// 标识为答案已经被点击
        /// </summary>
        /// <param name="item"></param>
        private void OnSelectedItem(UCXiaoXiaoLeAnswer item)
        {
            lstAnswer.Add(new KeyValuePair<UCXiaoXiaoLeAnswer, string>(item, item.xiaoxiaoleAnswer.StrContent));
            string strCharOptions = string.Empty;
            foreach (var keyValue in lstAnswer)
            {
                strCharOptions = strCharOptions + keyValue.Value;
            }
            bool hasPre = false;
            // A first pick is always accepted without a check, so a wrong answer can only show up
            // from the second pick on.
            if (lstAnswer.Count == 1)
            {
                hasPre = true;
            }
            else
            {
                foreach (var keyValue in dictOptions)
                {
                    if (keyValue.Value)
                    {
                        continue;
                    }
                    // A word that begins with the selection keeps it alive; with unfound words
                    // "CAT" and "CAR", picking C then A gives "CA", which is kept.
                    if (keyValue.Key.StartsWith(strCharOptions))
                    {
                        // Only an exact full word counts as right: picking T next gives "CAT",
                        // which marks "CAT" found and leaves "CAR" open.
                        if (keyValue.Key.Length == strCharOptions.Length)
                        {
                            // Right after this change the method returns, so the loop never moves
                            // on over the changed dictionary.
                            dictOptions[keyValue.Key] = true;

                            lblTips.Text = strCharOptions;
                            OnRightAnswer();
                            return;
                        }
                        hasPre = true;
                    }
                }
            }
            // If no unfound word starts with the selection, such as "CX", it is wrong; in the
            // other case the partial string is shown in the tips label.
            if (!hasPre)
            {
                OnErrorAnswer();
            }
            else
            {
                lblTips.Text = strCharOptions;
            }
        }
        /// <summary>
        /// 答对了
        /// </summary>
        private void OnRightAnswer()
        {
            // The loop itself removes nothing from lstAnswer; it ends only when the calls on each
            // tile take it out of the list, as OnUnSelectedItem does.
            while (lstAnswer.Count > 0)
            {
                UCXiaoXiaoLeAnswer ucAnswer = lstAnswer.First().Key;
                ucAnswer.IsSelected = false;
                ucAnswer.SetRightEffect();
            }
            gamePlayer.DblScore += 10;
            gamePlayer.IntRightCount++;
            if (gameData.IsPlayMusic)
            {
                AudioHelper.Play(gameData.StrRightMusicPath);
            }
        }
        /// <summary>
        /// 答错了
        /// </summary>
        private void OnErrorAnswer()
        {
            // Unlike a right answer, the tips label is cleared, because the spelled string no
            // longer stands.
            lblTips.Text = "";
            while (lstAnswer.Count > 0)
            {
                UCXiaoXiaoLeAnswer ucAnswer = lstAnswer.First().Key;
                ucAnswer.IsSelected = false;
                ucAnswer.ShowWrongEffect();
            }
            
            // A wrong answer here only raises the error count and leaves the score as it is.
            gamePlayer.IntErrorCount ++;
            if (gameData.IsPlayMusic)
            {
                AudioHelper.Play(gameData.StrWrongMusicPath);
            }
        }
        /// <summary>
        /// 删除点击的答案
        /// </summary>
        /// <param name="item"></param>
        private void OnUnSelectedItem(UCXiaoXiaoLeAnswer item)
        {
            // First throws if the tile is not in the selection, so this must only run for a tile
            // that was selected before.
            KeyValuePair<UCXiaoXiaoLeAnswer, string> old = lstAnswer.First(keyValue => keyValue.Key == item);
            lstAnswer.Remove(old);

            // The string is rebuilt from the remaining tiles in click order, so removing a middle
            // letter closes the gap; "CAT" with A removed becomes "CT".
            string strCharOptions = string.Empty;
            foreach (var keyValue in lstAnswer)
            {
                strCharOptions = strCharOptions + keyValue.Value;
            }
            lblTips.Text = strCharOptions;
        }
        /// <summary>
        /// 暂停游戏
        /// </summary>
        internal void Pause()
        {
        }
        /// <summary>
        /// 继续游戏
        /// </summary>
        internal void Continue()
        {
        }
        #endregion
    }
}
