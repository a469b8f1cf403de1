/*
 * One player's lane in the group game. SetData stores the shuffled answers, resets the player's
 * score and counts, and prepares an empty list of running drop storyboards. Start drops the first
 * tile at once and then a timer adds one more tile per interval until the answers run out. Each
 * tile leaves the lane when its fall ends or when its right or wrong effect finishes. Once no
 * answers are left and no storyboards are running, the lane stops its timer and raises GameOver
 * for its player. Pause and Continue stop and restart the timer and every storyboard in the list.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace TalmeRen.Game.UserControls.GameContentArea.Group
{
    /// <summary>
    /// UCGroupTrack.xaml 的交互逻辑
    /// </summary>
    public partial class UCGroupTrack : UserControl
    {
        #region 变量定义
        private SWGroupGameData gameData;
        private SWGamePlayer gamePlayer;
        private List<SWGroupAnswer> lstGroupAnswer;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so its
        /// handler has to marshal onto the dispatcher.
        /// </summary>
        private System.Timers.Timer dispatcherTimer;
        /// <summary>
        /// Holds the drop storyboard of every tile still in the lane, including tiles that were
        /// clicked and are playing their effect; an empty list is part of the game-over test.
        /// </summary>
        private List<Storyboard> lstDropStory;
        #endregion

        #region 对象回调
        /// <summary>
        /// 游戏玩家结束对象回调
        /// </summary>
        internal Action<SWGamePlayer> GameOver;

        #endregion

        #region 构造函数
        public UCGroupTrack()
        {
            InitializeComponent();
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 设置运动框信息
        /// </summary>
        /// <param name="gameData"></param>
        /// <param name="lstGroupAnswer"></param>
        /// <param name="gamePlayer"></param>
        /// <param name="trackWidth"></param>
        internal void SetData(SWGroupGameData gameData, List<SWGroupAnswer> lstGroupAnswer, SWGamePlayer gamePlayer, double trackWidth)
        {
            this.gameData = gameData;
            this.lstGroupAnswer = lstGroupAnswer;
            this.gamePlayer = gamePlayer;
            this.trackWidth = trackWidth;

            // Each new game resets the player's score and counts, so the results only reflect this
            // run.
            this.gamePlayer.DblScore = 0;
            this.gamePlayer.IntErrorCount = 0;
            this.gamePlayer.IntRightCount = 0;
            lstDropStory = new List<Storyboard>();
        }
        /// <summary>
        /// 开始游戏
        /// </summary>
        internal void Start()
        {
            CreateAnswer();
            dispatcherTimer = new System.Timers.Timer();
            // The helper's value is in seconds and the timer needs milliseconds, so it is scaled
            // by 1000; a value of 1.5 gives 1500 ms between tiles.
            dispatcherTimer.Interval =  GroupHelper.GetTimeInterval(gameData.GameLevel,gameData.DblItemHeight) * 1000;
            dispatcherTimer.Elapsed += DispatcherTimer_Elapsed;
            dispatcherTimer.Start();            
        }
        /// <summary>
        /// 暂停游戏
        /// </summary>
        internal void Pause()
        {
            dispatcherTimer.Stop();
            lstDropStory.ForEach(story => story.Pause());
        }
        /// <summary>
        /// 继续
        /// </summary>
        internal void Continue()
        {
            dispatcherTimer.Start();
            lstDropStory.ForEach(story => story.Resume());
        }
        private void DispatcherTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {            
            // CreateAnswer reads the lane's state, so it runs on the UI thread; a false result
            // means the answers are used up, so the timer is unhooked and stopped.
            if (!Dispatcher.Invoke(new Func<bool>(CreateAnswer)))
            {
                dispatcherTimer.Elapsed -= DispatcherTimer_Elapsed;
                dispatcherTimer.Stop();                
            }
        }
        /// <summary>
        /// 创建一个答案框
        /// </summary>
        private bool CreateAnswer()
        {
            if(lstGroupAnswer.Count == 0)
            {
                return false;
            }


            // Tiles are kept 60 units from either edge of the lane; with a lane of 600 and tiles
            // 100 wide, the left margin is chosen from 60 up to 439. The lane has to be wider than
            // the tile width plus 120, or Next throws because its upper bound would drop below 60.
            int posStart = (int)(trackWidth - gameData.DblItemWidth) - 60;
            // Seeding from the first four bytes of a new Guid gives each Random its own seed, even
            // when several are made within the same moment.
            int intGuid = BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
            int posLeft = new Random(intGuid).Next(60,posStart);           
            // The tile is built later at Background priority, so this method returns true before
            // the answer is taken from the list.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The count is checked again because other queued calls may have used up the
                // answers before this one runs.
                if (lstGroupAnswer.Count == 0)
                {
                    return;
                }
                var groupAnswer = lstGroupAnswer[0];
                lstGroupAnswer.RemoveAt(0);
                UCGroupAnswer ucGroup = new UCGroupAnswer();
                ucGroup.Margin = new Thickness(posLeft,0 , 0, 0);
                ucGroup.DropComplete = OnDropComplete;
                ucGroup.WrongTips = OnWrongTips;
                ucGroup.RemoveItem = OnRemoveItem;
                TrackView.Children.Add(ucGroup);
                ucGroup.SetData(groupAnswer, gameData, gamePlayer);
                // The tile's storyboard exists only after Start, so it is added to the list here
                // for Pause, Continue and the game-over check.
                lstDropStory.Add(ucGroup.Start());

            }), System.Windows.Threading.DispatcherPriority.Background);
            return true;
        }
        /// <summary>
        /// 设置红色提示框信息
        /// </summary>
        /// <param name="ucGroupAnswer"></param>
        private void OnWrongTips(UCGroupAnswer ucGroupAnswer)
        {
            Storyboard sb = FindResource("WrongTipsStoryboard") as Storyboard;
            sb.Begin();
        }
        private void OnDropComplete(UCGroupAnswer ucGroupAnswer)
        {
            // A tile that reaches the bottom unclicked is removed the same way as a clicked one,
            // with no change to the score.
            OnRemoveItem(ucGroupAnswer);
        }
        private double trackWidth;

        private void OnRemoveItem(UCGroupAnswer ucGroupAnswer)
        {
            lstDropStory.Remove(ucGroupAnswer.Storyboard);
            TrackView.Children.Remove(ucGroupAnswer);
            // Both lists must be empty: no answers left to drop and no tile still falling or
            // playing its effect.
            if (lstGroupAnswer.Count == 0 && lstDropStory.Count == 0)
            {
                dispatcherTimer.Elapsed -= DispatcherTimer_Elapsed;
                dispatcherTimer.Stop();               
                GameOver?.Invoke(gamePlayer);
            }
        }

        #endregion
    }
}
