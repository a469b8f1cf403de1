/*
 * Turns a group-game configuration into game data and on-screen answer elements, places those
 * elements in a centred grid, and drives the group game's screens through its lifecycle.
 * GetGameDataByConfig and GetLstSWElement build the data and the elements, and
 * ResetElementLocation positions them. EditGameWithDI passes the current content through an edit
 * dialog and merges the result back into the existing elements. The lifecycle overrides (prepare,
 * start, pause, continue, reset, times-up, show answer) call the base method and then open or
 * close views through LayoutFactory, usually clearing every group view first. Static helpers
 * derive drop and check timing from the difficulty level.
 */
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Game.Common;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Entitys;
using TalmeRen.Game.UserControls;
using TalmeRen.Game.UserControls.GameContentArea.Group;
using TalmeRen.Utilities;
using TalmeRen.Game.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TalmeRen.Game.BAL.Helper
{
    /// <summary>
    /// Helper for the group game type: apart from CreateSWAnswer and the two static timing methods,
    /// every method overrides GameHelper.
    /// </summary>
    public class GroupHelper : GameHelper
    {
        /// <summary>
        /// 生成准备界面UI
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏页面</param>
        public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
        {
            // The prepare screen is rebuilt from nothing: all group views are closed, then the
            // timer, title and score views are shown with isEnabled false, which disables the
            // timer and enables the title.
            ClearGameLayout(gameData, canvas);

            InitGameLayout(gameData, canvas, false);
        }

        /// <summary>
        /// 生成教学加载界面UI
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏页面</param>
        public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
        {
            // The teaching screen is only the group start view, and nothing is cleared before it
            // is shown.
            LayoutFactory.Instance.ShowGroupStartView(gameData, canvas);
        }

        /// <summary>
        /// 根据配置创建游戏元素集合
        /// </summary>
        /// <param name="config">游戏配置</param>
        /// <returns>元素集合</returns>
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // The config is expected to be an SWGroupConfig; any other type leaves groupConfig
            // null, and the initializer below then fails on its first member access.
            var groupConfig = config as SWGroupConfig;

            // There are always exactly two players with fresh IDs, because InitGameLayout reads
            // LstPlayer[0] and LstPlayer[1] for the left and right score views. Item size is taken
            // from the first item image, which is the answer style.
            var groupGameData = new SWGroupGameData
            {
                StrGameConfigId = groupConfig.StrTemplateId,
                Type = SWGameType.Group,
                LstPlayer = new List<SWGamePlayer>() { new SWGamePlayer() { PlayerId = Guid.NewGuid() }, new SWGamePlayer() { PlayerId = Guid.NewGuid() } },
                BackgroundImg = groupConfig.BackgroundImg,
                TitleContent = groupConfig.TitleContent,
                TitleFontColor = groupConfig.TitleFontColor,
                DblTitleFontSize = groupConfig.DblTitleFontSize,
                LstAnswers = groupConfig.LstAnswers,
                LstDisturb = groupConfig.LstDisturb,
                GameLevel = groupConfig.Level,
                StrBgmPath = groupConfig.StrBgmPath,
                StrRightMusicPath = groupConfig.StrRightMusicPath,
                StrWrongMusicPath = groupConfig.StrWrongMusicPath,
                DblItemWidth = groupConfig.LstItemsImg[0].DblWidth,
                DblItemHeight = groupConfig.LstItemsImg[0].DblHeight,
                LstItemsImg = groupConfig.LstItemsImg,
                StrGameConfigPath = groupConfig.StrConfigPath
            };

            // The remaining time depends on type, level, total element count and item height; for
            // example, 5 answers and 3 distractors pass a count of 8.
            groupGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(groupGameData.Type, groupGameData.GameLevel, groupGameData.LstAnswers.Count + groupGameData.LstDisturb.Count, groupGameData.DblItemHeight);

            return groupGameData;
        }

        /// <summary>
        /// 根据游戏配置生成SWElement的集合
        /// </summary>
        /// <param name="_config">配置</param>
        /// <param name="_gameData">游戏数据</param>
        /// <param name="pageSize">界面大小</param>
        /// <returns>结果集</returns>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            var config = _config as SWGroupConfig;
            var gameData = _gameData as SWGroupGameData;
            // Both casts must succeed, otherwise an exception is thrown instead of continuing with
            // nulls.
            if (config == null || gameData == null)
            {
                throw new Exception("初始化王者竞答游戏时，数据转换错误");
            }

            var lst = new List<SWGameItemBase>();

            // Answers use item image 0 and come first in the list; distractors use image 1, so
            // LstItemsImg needs a second entry whenever any distractors exist.
            config.LstAnswers.ForEach(answer => lst.Add(CreateSWAnswer(answer, config, config.LstItemsImg[0])));
            config.LstDisturb.ForEach(answer => lst.Add(CreateSWAnswer(answer, config, config.LstItemsImg[1])));

            // Positions are computed against the page size before returning, so callers receive
            // elements that are already placed.
            ResetElementLocation(lst, pageSize);

            return lst;
        }

        /// <summary>
        /// 根据游戏配置生成续题的SWElemengt的集合<br/>
        /// 需要保证排序和Data列表，Distrub列表内前 数量个是相同的，并且，新增的内容存储在队尾
        /// </summary>
        /// <param name="_config">设置</param>
        /// <param name="_gameData">数据</param>
        /// <param name="pageSize">界面大小</param>
        /// <param name="ed">新增的编辑数据</param>
        /// <returns>结果集</returns>
        protected override List<SWGameItemBase> GetAddLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize, SWGameEdit ed)
        {
            // Only the values of the edit dictionaries are used, and their keys are not passed on.
            // The result is not laid out here: EditGameWithDI appends it to the kept elements and
            // lays out the combined list.
            var editData = ed as SWGroupEdit;
            var config = _config as SWGroupConfig;
            var gameData = _gameData as SWGroupGameData;
            if (config == null || gameData == null)
            {
                throw new Exception("初始化王者竞答游戏时，数据转换错误");
            }

            var lst = new List<SWGameItemBase>();
            // Data entries become answer-styled elements (image 0) and disturb entries become
            // distractor-styled elements (image 1), data first, in dictionary enumeration order.
            foreach (var answer in editData.DicData)
            {
                lst.Add(CreateSWAnswer(answer.Value, config, config.LstItemsImg[0]));
            }

            foreach (var answer in editData.DicDisturb)
            {
                lst.Add(CreateSWAnswer(answer.Value, config, config.LstItemsImg[1]));
            }

            return lst;
        }

        /// <summary>
        /// 重新计算元素的坐标
        /// </summary>
        /// <param name="lstElement">元素集合</param>
        /// <param name="pageSize">界面大小</param>
        public override void ResetElementLocation(List<SWGameItemBase> lstElement, Size pageSize)
        {
            double spacing = 12;
            double contentMargin = 10;

            // Each cell reserves the item width plus spacing on both sides. Every item is sized as
            // the first one, so the list must not be empty.
            double itemTotalWidth = lstElement[0].DblWidth + spacing * 2;

            //每行几个
            int perRow = Math.Floor((pageSize.Width - contentMargin * 2) / itemTotalWidth).ToInt32();

            //一共几行
            int rowCount = Math.Ceiling(lstElement.Count.ToDouble() / perRow).ToInt32();

            //一行的宽度
            double contentWidth = perRow * (lstElement[0].DblWidth + spacing);
            //所有行的高度
            double allRowHeight = rowCount * (lstElement[0].DblHeight + spacing * 2);

            // Total height allows the item height plus two spacings per row (2 × 74 = 148 for
            // height 50). The block is centred vertically and then offset by half an item height:
            // for page height 600, (600 - 148) / 2 + 25 = 251.
            double currentY = (pageSize.Height - allRowHeight) / 2 + lstElement[0].DblHeight / 2;

            int currentIndex = 0;

            for (int i = 0; i < rowCount; i++)
            {
                // Every row, including a short last row, starts from the same left edge: (1000 -
                // 784) / 2 = 108, so the first item lands at X 120 and the next at 232.
                double currentX = (pageSize.Width - contentWidth) / 2;

                for (int j = 0; j < perRow; j++)
                {
                    var item = lstElement[currentIndex];
                    item.DblX = currentX + spacing;
                    item.DblY = currentY;

                    currentX += item.DblWidth + spacing;

                    currentIndex++;
                    // The loop stops as soon as every element has a position, which ends a partial
                    // last row early.
                    if (currentIndex == lstElement.Count)
                        return;
                }

                // Rows advance by the height plus one spacing (62 for height 50, so row two sits
                // at Y 313), less than the two spacings per row counted in allRowHeight.
                currentY += lstElement[0].DblHeight + spacing;
            }
        }

        /// <summary>
        /// Creates one element through SWElementFactory and copies the image's background, size,
        /// text alignment, margin, font and right/wrong images onto it, so every element built from
        /// one image shares its style.
        /// </summary>
        private SWGroupAnswer CreateSWAnswer(string answer, SWGroupConfig config, SWGroupItemImage groupItemInfo)
        {
            var groupAns = SWElementFactory.Create(SWElementType.GroundAnswer) as SWGroupAnswer;
            groupAns.StrBackgroundKey = groupItemInfo.StrImagePath;
            groupAns.StrContent = answer;
            groupAns.DblWidth = groupItemInfo.DblWidth;
            groupAns.DblHeight = groupItemInfo.DblHeight;
            groupAns.TextHorizontal = groupItemInfo.ContentHorizontal;
            groupAns.TextVertical = groupItemInfo.ContentVertical;
            groupAns.TextMargin = groupItemInfo.ContentMargin;
            groupAns.DblTextFontSize = groupItemInfo.DblFontSize;
            groupAns.TextForeground = groupItemInfo.FontColor;
            groupAns.StrRightImagePath = groupItemInfo.StrRightImagePath;
            groupAns.StrWrongImagePath = groupItemInfo.StrWrongImagePath;

            return groupAns;
        }

        /// <summary>
        /// 编辑游戏内容（带DI）
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="lstEntity">游戏元素</param>
        /// <param name="pageSize">界面大小</param>
        /// <param name="owner">消息弹出窗体</param>
        /// <returns>（编辑后的数据，编辑后的元素集合），未编辑时均为null</returns>
        public override (SWGameData, List<SWGameItemBase>) EditGameWithDI(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize, Window owner)
        {
            // oldEditData is handed to the edit dialog, and newEditData becomes a snapshot of it
            // taken beforehand. Comparing the two afterwards shows which entries were added.
            var oldEditData = new SWGroupEdit();
            var newEditData = new SWGroupEdit();

            // The cached config is modified in place: its title, level and both lists are
            // overwritten from the current game data, so the dialog opens on what is being played.
            var currentGameConfig = GameCacheHelper.Instance.GetConfigByData(gameData) as SWGroupConfig;
            var currentGameData = gameData as SWGroupGameData;

            currentGameConfig.TitleContent = currentGameData.TitleContent;
            currentGameConfig.Level = gameData.GameLevel;
            currentGameConfig.LstAnswers.Clear();
            currentGameConfig.LstDisturb.Clear();
            currentGameConfig.LstAnswers.AddRange(currentGameData.LstAnswers);
            currentGameConfig.LstDisturb.AddRange(currentGameData.LstDisturb);

            //新增相同内容
            foreach (var item in lstEntity.Where(p => currentGameData.LstAnswers.Contains(p.StrContent)))
            {
                // Maps element ID to text for every element whose text is a current answer. An
                // element whose text is both an answer and a distractor lands in both
                // dictionaries, and a repeated ID makes Add throw.
                oldEditData.DicData.Add(item.ID, item.StrContent);
            }

            //干扰项相同内容
            foreach (var item in lstEntity.Where(p => currentGameData.LstDisturb.Contains(p.StrContent)))
            {
                oldEditData.DicDisturb.Add(item.ID, item.StrContent);
            }

            // These are copies rather than references, so changes made to oldEditData's
            // dictionaries during the dialog do not reach the snapshot.
            newEditData.DicData = new Dictionary<Guid, string>(oldEditData.DicData);
            newEditData.DicDisturb = new Dictionary<Guid, string>(oldEditData.DicDisturb);

            var win = WinFactory.Instance.CreateWinInstance(SWGameType.Group, currentGameConfig, true, owner, oldEditData);
            win.ShowDialog();
            // Any close other than OK returns (null, null) and leaves the elements untouched,
            // although the cached config has already been rewritten above.
            if (win.Result != WinEditCloseType.OK)
            {
                return (null, null);
            }

            // New game data is rebuilt from the edited config, and the music flag is then carried
            // over from the old data.
            var newGameData = GetGameDataByConfig(currentGameConfig) as SWGroupGameData;

            newGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(newGameData.Type, newGameData.GameLevel, newGameData.LstAnswers.Count + newGameData.LstDisturb.Count, newGameData.DblItemHeight);
            newGameData.IsPlayMusic = gameData.IsPlayMusic;

            var ingamelst = new List<SWGameItemBase>(lstEntity);
            // Works on a copy of the element list and walks it backwards so that removals don't
            // shift unvisited indices. Elements whose ID is no longer in either dictionary are
            // dropped.
            for (int i = ingamelst.Count - 1; i >= 0; i--)
            {
                var item = ingamelst[i];
                if (!oldEditData.DicDisturb.Keys.Contains(item.ID) && !oldEditData.DicData.Keys.Contains(item.ID))
                {
                    ingamelst.Remove(item);
                }
            }

            var addEditData = new SWGroupEdit();

            // Distractor keys missing from the snapshot are new and get a fresh Guid; keys present
            // in both belong to kept elements, whose text is refreshed. For example, snapshot {A}
            // and result {A, B} update A's element and create one new distractor for B.
            foreach (var item in oldEditData.DicDisturb)
            {
                if (!newEditData.DicDisturb.Any(p => p.Key == item.Key))
                {
                    addEditData.DicDisturb.Add(Guid.NewGuid(), item.Value);
                }
                else
                {
                    (ingamelst.First(p => p.ID == item.Key) as SWGroupAnswer).StrContent = item.Value;
                }
            }

            // Answers are merged the same way, except that new answer entries keep the key they
            // already have.
            foreach (var item in oldEditData.DicData)
            {
                if (!newEditData.DicData.Keys.Any(p => p == item.Key))
                {
                    addEditData.DicData.Add(item.Key, item.Value);
                }
                else
                {
                    (ingamelst.First(p => p.ID == item.Key) as SWGroupAnswer).StrContent = item.Value;
                }
            }

            // New elements get the cached config's styles and are appended after the kept ones.
            // The whole list is then re-laid out so old and new elements share one grid.
            var addLst = GetAddLstSWElement(currentGameConfig, gameData, pageSize, addEditData);

            ingamelst.AddRange(addLst);
            ResetElementLocation(ingamelst, pageSize);

            return (newGameData, ingamelst);
        }

        /// <summary>
        /// 游戏数据连带UI展示更新
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏页面</param>
        public override void InitGameLayout(SWGameData gameData, GameCanvas canvas, bool isEnabled)
        {
            // With isEnabled true (game started) the timer is enabled and the title disabled;
            // false (prepare screen) does the opposite. The null checks allow either view to be
            // absent.
            var timer = LayoutFactory.Instance.ShowTimerView(gameData, canvas);

            if (timer != null)
                timer.IsEnabled = isEnabled;

            var title = LayoutFactory.Instance.ShowTitleView(gameData, canvas);

            if (title != null)
                title.IsEnabled = !isEnabled;

            // Score views use the keys "LEFT" and "RIGHT", the same keys ClearGameLayout closes.
            // They need at least two players and are not null-checked.
            var scoreLeft = LayoutFactory.Instance.ShowScoreView("LEFT", gameData.LstPlayer[0], canvas);
            scoreLeft.VerticalAlignment = VerticalAlignment.Top;
            scoreLeft.HorizontalAlignment = HorizontalAlignment.Left;

            var scoreRight = LayoutFactory.Instance.ShowScoreView("RIGHT", gameData.LstPlayer[1], canvas);
            scoreRight.VerticalAlignment = VerticalAlignment.Top;
            scoreRight.HorizontalAlignment = HorizontalAlignment.Right;
        }

        /// <summary>
        /// 换题操作UI处理
        /// </summary>
        /// <param name="canvas">游戏页面</param>
        /// <param name="newTitle">新题目</param>
        public override void ChangeGameTitle(GameCanvas canvas, string newTitle)
        {
            // Base handling runs first, then the title view on this canvas is updated, so a title
            // view must already be shown.
            base.ChangeGameTitle(canvas, newTitle);

            //更换题目UI
            LayoutFactory.Instance.GetTitleView(canvas).SetTitle(newTitle);
        }

        /// <summary>
        /// 清除游戏的界面UI【注意对应的游戏中需要清除界面元素的方法】
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏页面</param>
        public override void ClearGameLayout(SWGameData gameData, GameCanvas canvas)
        {
            // After the base cleanup, every view this helper opens is closed. This runs at the
            // start of the prepare, start, reset, times-up and show-answer transitions.
            base.ClearGameLayout(gameData, canvas);

            LayoutFactory.Instance.CloseGroupStartView(canvas);
            LayoutFactory.Instance.CloseTimerView(canvas);
            LayoutFactory.Instance.CloseTitleView(canvas);
            LayoutFactory.Instance.CloseScoreView("LEFT", canvas);
            LayoutFactory.Instance.CloseScoreView("RIGHT", canvas);
            LayoutFactory.Instance.CloseGroupCalcView(canvas);
            LayoutFactory.Instance.CloseGroupAnswerView(canvas);
            LayoutFactory.Instance.CloseGroupAreaView(canvas);
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="lstAnswerImage">选中元素</param>
        /// <param name="canvas">游戏界面</param>
        public override void StartGame(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
            // Background music starts before the screen is rebuilt, and only when the game data
            // allows music.
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }

            //清界面
            ClearGameLayout(gameData, canvas);

            // The area view receives the selected answer images. It is shown before the timer,
            // title and score views, and its StartGame runs last, once everything is on the
            // canvas.
            var groupAreaView = LayoutFactory.Instance.ShowGroupAreaView(gameData, lstAnswerImage, canvas);

            //初始化界面UI
            InitGameLayout(gameData, canvas, true);

            groupAreaView.StartGame();
        }

        /// <summary>
        /// 游戏暂停
        /// </summary>
        /// <param name="canvas">游戏画布</param>
        public override void PauseGame(GameCanvas canvas)
        {
            // Audio stops before the base pause. The area view is not null-checked, so StartGame
            // must already have run on this canvas.
            AudioHelper.Instance.StopAudio();

            base.PauseGame(canvas);

            LayoutFactory.Instance.GetGroupAreaView(canvas).PauseGame();
        }

        /// <summary>
        /// 游戏继续
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        public override void ContinueGame(SWGameData gameData, GameCanvas canvas)
        {
            // Music is started again from StrBgmPath through StartBgm rather than resumed; then
            // the base and the area view continue.
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }

            base.ContinueGame(gameData, canvas);

            LayoutFactory.Instance.GetGroupAreaView(canvas).ContinueGame();
        }

        /// <summary>
        /// 游戏重置
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏画布</param>
        public override void ResetGame(SWGameData gameData, GameCanvas canvas)
        {
            // Reset returns to the group start view, the same screen the teaching layout shows.
            base.ResetGame(gameData, canvas);

            //清界面
            ClearGameLayout(gameData, canvas);

            //重建界面
            LayoutFactory.Instance.ShowGroupStartView(gameData, canvas);
        }

        /// <summary>
        /// 处理游戏时间结束
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏界面</param>
        public override void TimesUp(SWGameData gameData, GameCanvas canvas)
        {
            //停止播放背景音乐
            AudioHelper.Instance.StopAudio();

            // Audio is stopped first, then the game screen is cleared and replaced by the calc
            // view.
            base.TimesUp(gameData, canvas);

            //清界面
            ClearGameLayout(gameData, canvas);

            //展示统计答案界面
            LayoutFactory.Instance.ShowGroupCalcView(gameData, canvas);
        }

        /// <summary>
        /// 展示答案
        /// </summary>
        /// <param name="gameData">游戏数据</param>
        /// <param name="canvas">游戏界面</param>
        public override void ShowAnswer(SWGameData gameData, GameCanvas canvas, object param)
        {
            // The param argument is not forwarded, so the base receives null. After clearing, only
            // the answer view is shown.
            base.ShowAnswer(gameData, canvas, null);

            ClearGameLayout(gameData, canvas);

            //展示统计答案界面
            LayoutFactory.Instance.ShowGroupAnswerView(gameData, canvas);
        }

        /// <summary>
        /// 预定界面删除倒计时预警【游戏事件处理回调】
        /// </summary>
        /// <param name="canvas">游戏界面</param>
        public override void CountdownWarning(GameCanvas canvas)
        {
            base.CountdownWarning(canvas);

            // The timer view may be absent, and the warning is then skipped.
            var timer = LayoutFactory.Instance.GetTimerView(canvas);
            timer?.Warning();
        }

        /// <summary>
        /// 预定界面删除倒计时预警-停止预警【游戏事件处理回调】
        /// </summary>
        /// <param name="canvas">游戏界面</param>
        public override void StopCountdownWarning(GameCanvas canvas)
        {
            base.StopCountdownWarning(canvas);

            // Same as CountdownWarning: without a timer view nothing is stopped.
            var timer = LayoutFactory.Instance.GetTimerView(canvas);
            timer?.StopWarning();
        }

        #region 公共方法

        /// <summary>
        /// 获取检测时间轴
        /// </summary>
        /// <param name="level">难度</param>
        /// <returns>时间轴</returns>
        public static double GetTimeInterval(SWGameLevel level, double itemHeight)
        {
            // Speed spreads screen height plus item height over the total drop time. The result is
            // the time to cover 200 plus one item height, in the drop time's unit. For example,
            // General (7), screen 1080 and item 120 give a speed of 1200 / 7 ≈ 171.4, a distance
            // of 320 and an interval of ≈ 1.87.
            var dropTime = GetDropTotalTime(level);
            var viewHeight = ScreenHelper.Instance.ScreenHeight;

            double starting_position = 200;

            var speed = (viewHeight + itemHeight) / dropTime;

            var distance = starting_position + itemHeight;

            return distance / speed;
        }

        /// <summary>
        /// 获取下落总时间
        /// </summary>
        /// <param name="level">难度</param>
        /// <returns>下落总时间</returns>
        public static int GetDropTotalTime(SWGameLevel level)
        {
            // Easy gives 9, General 7 and Hard 5, and any other level keeps the default 7; a lower
            // value means a faster drop.
            int dropTime = 7;
            switch (level)
            {
                case SWGameLevel.Easy:
                    dropTime = 9;
                    break;
                case SWGameLevel.General:
                    dropTime = 7;
                    break;
                case SWGameLevel.Hard:
                    dropTime = 5;
                    break;
            }

            return dropTime;
        }
        #endregion
    }
}
