/*
 * Connects a match-style word game to the designer page. Game data lives on
 * ServiceRegistry.DesignerPage.SwPage, and each step passes it to CurrentHelper, which builds,
 * resets and draws the game on GameCanvas. The class turns stored resource paths into saved or
 * imported form and binds game and timer callbacks to its own handlers. Skin changes are applied
 * with undo history. The private _isPlaying flag is raised by StartGame and ContinueGame and
 * lowered by GameOver, TimesUp and PauseGame, and it gates CanLeaveGame. The inherited
 * WarningStarted flag makes the countdown warning fire once per countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Entity.Pages;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;

namespace BribeRex.Common.Game.Manager
{
    /// <summary>
    /// Manager for the XiaoXiaoLe game type; every game-specific operation is delegated to the
    /// XiaoXiaoLeHelper created in the constructor.
    /// </summary>
    public class XiaoXiaoLeManager : GameManager
    {
        /// <summary>
        /// True while a round is running and false after a pause, a time-out or a game over; only
        /// CanLeaveGame reads it.
        /// </summary>
        private bool _isPlaying;

        #region 方法

        #region 常规

        public XiaoXiaoLeManager()
        {
            // Every other method calls CurrentHelper, so it is created here before any of them can
            // run.
            CurrentHelper = new XiaoXiaoLeHelper();
        }

        /// <summary>
        /// 是否能够离开
        /// </summary>
        /// <returns></returns>
        public override bool CanLeaveGame()
        {
            // Leaving is refused only while a round runs; a paused, finished or never-started game
            // may be left.
            return !_isPlaying;
        }


        public override void SetResourceCache(DesignerPage designerPage)
        {
            base.SetResourceCache(designerPage);
            // Each answer element queues loading of its background and selected images, and its
            // right-answer image goes through the separate PNG loader; none of the returned
            // results are awaited here.
            designerPage.SwPage.LstSwElement.OfType<SWXiaoXiaoLeAnswer>().ToList().ForEach(item =>
            {
                ImageResourceManager.Instance.SetImageSourceAsync(item.StrBackgroundKey);
                ImageResourceManager.Instance.SetImageSourceAsync(item.StrSelectedPath);
                TalmeRen.Game.Common.CommonHelper.Instance.SetPngSourceAsync(item.StrRightImagePath);
            });
        }

        /// <summary>
        /// 编辑游戏，由子类实现
        /// </summary>
        public override void EditGame()
        {
            // Old data and old items are captured before the edit so the history record can
            // restore them.
            SWGameData oldGameData = ServiceRegistry.DesignerPage.SwPage.GameData;
            List<SWGameItemBase> lstOldItem = new List<SWGameItemBase>();
            // Only game items are collected; other page elements are neither removed nor recreated
            // by the edit.
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach(p =>
            {
                if (p is SWGameItemBase)
                {
                    lstOldItem.Add(p as SWGameItemBase);
                }
            });
            // Item1 of the result is the new game data and Item2 the new game items, both built
            // for the current page size.
            var newGame = CurrentHelper.EditGame(oldGameData, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight), ServiceRegistry.WinBase);
            // If either part is null, the method leaves the page, the canvas and the history
            // unchanged.
            if (newGame.Item1 == null || newGame.Item2 == null)
            {
                return;
            }
            // The new data is set on the page before InitialPrepare so that the prepare layout is
            // drawn from it.
            ServiceRegistry.DesignerPage.SwPage.GameData = newGame.Item1;
            InitialPrepare(newGame.Item1, ServiceRegistry.DesignerPage);
            //编辑后修改game对象
            ServiceRegistry.DesignerPage.RemoveGameItem(lstOldItem);
            ServiceRegistry.DesignerPage.CreateGameItem(newGame.Item2);

            // The record keeps both the data objects and both item lists so that EditGameHistory
            // can swap in either direction.
            ServiceRegistry.HistoryHelper.AddHistory(new EditGameDataOperaterParam()
            {
                OldData = oldGameData,
                OldEntity = lstOldItem,
                NewData = newGame.Item1,
                NewEntity = newGame.Item2
            });
        }

        /// <summary>
        /// 编辑操作的历史实现
        /// </summary>
        /// <param name="oldGameData"></param>
        /// <param name="newGameData"></param>
        /// <param name="oldLstEntity"></param>
        /// <param name="newLstEntity"></param>
        public override void EditGameHistory(SWGameData oldGameData, SWGameData newGameData,
            List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            // The page takes the history's data object, so replaying one step never overwrites the
            // data that the opposite step restores.
            ServiceRegistry.DesignerPage.SwPage.GameData = newGameData;
            // The remaining time is recomputed from type, level and the character count of the
            // words, so a replayed step also resets the round length.
            SWXiaoXiaoLeGameData currGameData = newGameData as SWXiaoXiaoLeGameData;
            currGameData.GameRemainTime = TalmeRen.Game.Common.CommonHelper.Instance.GetGameTime(
                currGameData.Type, currGameData.GameLevel, currGameData.LstWords.CharCount());

            // The caller chooses undo or redo by the order in which it passes the two item lists.
            ServiceRegistry.DesignerPage.RemoveGameItem(oldLstEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(newLstEntity);
        }

        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            return CurrentHelper.GetGameDataByConfig(config);
        }

        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // The cast only checks the config type; the helper still receives the original
            // _config.
            SWXiaoXiaoLeConfig config = _config as SWXiaoXiaoLeConfig;
            if (config == null)
            {
                // A config of any other type stops initialisation with this exception instead of
                // producing elements.
                throw new Exception("初始化消消乐游戏时，GameConfig转换XiaoXiaoLeConfig失败");
            }
            return CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }

        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            // The base saves the common fields first; then each of these four paths is passed to
            // saveAction with false and replaced by the string it returns.
            base.SaveGame(gameData, saveAction);
            SWXiaoXiaoLeGameData data = gameData as SWXiaoXiaoLeGameData;
            data.StrBgmPath = saveAction(false, data.StrBgmPath);
            data.StrRightMusicPath = saveAction(false, data.StrRightMusicPath);
            // PalaceImg and TipInfo are dereferenced, so both must be non-null when saving.
            data.PalaceImg.StrImagePath = saveAction(false, data.PalaceImg.StrImagePath);
            data.TipInfo.StrImagePath = saveAction(false, data.TipInfo.StrImagePath);
        }

        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            base.ImportGame(gameData, strDocPath);
            SWXiaoXiaoLeGameData data = gameData as SWXiaoXiaoLeGameData;
            // On import, each stored path is replaced with IOHelper's combination of strDocPath
            // and the stored value, mirroring the four fields handled in SaveGame.
            data.StrBgmPath = IOHelper.Instance.CombinePath(strDocPath, data.StrBgmPath);
            data.StrRightMusicPath = IOHelper.Instance.CombinePath(strDocPath, data.StrRightMusicPath);
            data.PalaceImg.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, data.PalaceImg.StrImagePath);
            data.TipInfo.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, data.TipInfo.StrImagePath);
        }


        /// <summary>
        /// 创建准备布局
        /// </summary>
        /// <param name="gameData"></param>
        /// <param name="designerPage"></param>
        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            // The base prepare step runs first; the helper then draws this game's prepare layout
            // on the canvas.
            base.InitialPrepare(gameData, designerPage);
            CurrentHelper.CreatePrepareLayout(gameData, designerPage.GameCanvas);
        }

        /// <summary>
        /// 初始化教学
        /// </summary>
        /// <param name="gameData"></param>
        /// <param name="designerPage"></param>
        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            // The teaching layout is drawn after the base step, on the same GameCanvas.
            CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }

        public override void ConvertRatio(SWPage swPage)
        {
            base.ConvertRatio(swPage);
            // After the base rescales the page, game items are repositioned by the helper for the
            // new page width and height.
            List<SWGameItemBase> lstSWElement = swPage.LstSwElement.OfType<SWGameItemBase>().ToList();
            CurrentHelper.ResetElementLocation(lstSWElement, new Size(swPage.DblWidth, swPage.DblHeight));
        }

        #endregion

        #region 事件

        public override void RegistryGame()
        {
            base.RegistryGame();
            // InitialEvent runs after the base registration, so the handlers bound there are the
            // ones left in place.
            InitialEvent();
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        protected override void InitialEvent()
        {
            base.InitialEvent();
            // These are plain assignments, not additions, so each slot holds only the handler of
            // the last manager to register.
            GameEventCenter.Instance.StartGame = StartGame;
            GameEventCenter.Instance.StartGameAnimationComplete = StartGameAnimationComplete;

            GameEventCenter.Instance.PauseGame = PauseGame;
            GameEventCenter.Instance.ContinueGame = ContinueGame;
            GameEventCenter.Instance.ResetGame = ResetGame;
            GameEventCenter.Instance.ShowAnswer = ShowAnswer;
            GameEventCenter.Instance.GameOver = GameOver;

            // The timer callbacks also replace earlier ones, so TimerHelper reports only to this
            // manager once it is registered.
            TimerHelper.Instance.TimeStared = TimeStared;
            TimerHelper.Instance.TimeProgress = TimeProgress;
            TimerHelper.Instance.TimesUp = TimesUp;
            TimerHelper.Instance.TimeStop = TimeStop;
        }
        #endregion

        #region 核心

        public override void StartGame()
        {
            base.StartGame();
            // Only the flag is raised here; the timer starts later in StartGameAnimationComplete.
            this._isPlaying = true;
        }

        public override void GameOver()
        {
            base.GameOver();
            // The flag is cleared so the next countdown can warn again.
            WarningStarted = false;
            // The timer is stopped before the helper removes the warning and shows the end state,
            // so no further progress ticks arrive.
            TimerHelper.Instance.Stop();
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.TimesUp(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            this._isPlaying = false;
        }

        /// <summary>
        /// Seconds-left threshold compared with the time passed to TimeProgress; 5 unless changed.
        /// </summary>
        protected int WarningTime = 5;

        public override void TimesUp(double time)
        {
            // Ends the round like GameOver: clears the warning, lets the helper show the timed-out
            // state and lowers _isPlaying.
            base.TimesUp(time);
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.TimesUp(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            this._isPlaying = false;
        }

        public override void TimeProgress(double time)
        {
            base.TimeProgress(time);
            // With WarningTime 5: a tick of 6 does nothing, a tick of 5 starts the warning and
            // sets the flag, and a tick of 4 is skipped because the flag stays set until TimesUp,
            // TimeStop or GameOver clears it.
            if (time <= WarningTime && !WarningStarted)
            {
                WarningStarted = true;
                CurrentHelper.CountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            }
        }

        public override void TimeStop(double time)
        {
            base.TimeStop(time);
            // A stopped timer clears the warning but leaves _isPlaying as it is; PauseGame and
            // GameOver lower it themselves.
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
        }

        public override void TimeStared(double time)
        {
            // Nothing beyond the base handling happens when the timer starts.
            base.TimeStared(time);
        }

        public override void ShowAnswer()
        {
            base.ShowAnswer();
            // The helper reveals the answers on the canvas from the page's current game data.
            CurrentHelper.ShowAnswer(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
        }

        public override void ResetGame()
        {
            base.ResetGame();
            // If the page data is not of this game's type, only the base reset happens.
            SWXiaoXiaoLeGameData gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWXiaoXiaoLeGameData;
            if (gameData != null)
            {
                // The full round time is recomputed before the helper resets the canvas, so a
                // reset round starts with its full length again.
                gameData.GameRemainTime = TalmeRen.Game.Common.CommonHelper.Instance.GetGameTime(
                gameData.Type, gameData.GameLevel, gameData.LstWords.CharCount());
                CurrentHelper.ResetGame(gameData, ServiceRegistry.DesignerPage.GameCanvas);
            }
        }

        public override void ContinueGame()
        {
            base.ContinueGame();
            // The helper resumes the canvas before the timer restarts from GameRemainTime, so the
            // countdown continues from whatever value that field holds.
            CurrentHelper.ContinueGame(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
            this._isPlaying = true;
        }

        /// <summary>
        /// 暂停游戏
        /// </summary>
        public override void PauseGame()
        {
            base.PauseGame();
            // The timer is stopped first so that no tick or time-out arrives while the helper
            // pauses the canvas.
            TimerHelper.Instance.Stop();
            CurrentHelper.PauseGame(ServiceRegistry.DesignerPage.GameCanvas);
            this._isPlaying = false;
        }
        /// <summary>
        /// 开始游戏动画完成
        /// </summary>
        public override void StartGameAnimationComplete()
        {
            base.StartGameAnimationComplete();
            // Answer elements are passed to the helper as IAnswerImage so it can run the round on
            // them.
            List<IAnswerImage> lstAnswerImage = new List<IAnswerImage>();
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.OfType<SWXiaoXiaoLeAnswer>().ToList().ForEach(item =>
            {
                lstAnswerImage.Add(item);
            });

            CurrentHelper.StartGame(ServiceRegistry.DesignerPage.SwPage.GameData, lstAnswerImage, ServiceRegistry.DesignerPage.GameCanvas);
            // The countdown starts only after the helper has started the round, using the data's
            // GameRemainTime.
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
        }
        #endregion

        #region 换肤操作

        /// <summary>
        /// 改变游戏皮肤操作（非历史）
        /// </summary>
        /// <param name="templateId"></param>
        public override void ChangeGameStyle(string templateId)
        {
            // Entries for the template, the page background and every answer item are gathered
            // here and recorded with a single AddHistory call.
            List<OperaterParamBase> lstHistories = new List<OperaterParamBase>();

            //更改游戏模板
            var gameConfig = GameCacheHelper.Instance.GetConfigById(SWGameType.XiaoXiaoLe, templateId) as SWXiaoXiaoLeConfig;
            // The old config ID is read before SetGameData overwrites it.
            string oldConfig = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            var newGameData = CurrentHelper.GetGameDataByConfig(gameConfig) as SWXiaoXiaoLeGameData;
            SetGameData(newGameData);
            // Only the template IDs are stored; ChangeGameStyleHistory rebuilds the data from the
            // ID when it is replayed.
            lstHistories.Add(new ChangeGameStyleOperaterParam() { OldAttribute = oldConfig, NewAttribute = templateId });

            //更改背景色
            lstHistories.Add(ChangePageBgWithHistory(gameConfig.BackgroundImg));

            //更改DI
            var lstDId = ServiceRegistry.DesignerCanvas.Children.OfType<XiaoXiaoLeAnswerItem>().ToList();
            ChangeAnswerStyleWithHistory(lstDId, lstHistories, gameConfig);
            //加入历史
            ServiceRegistry.HistoryHelper.AddHistory(lstHistories);
        }

        /// <summary>
        /// 改变游戏DI皮肤操作（非历史）
        /// </summary>
        /// <param name="propertyImg"></param>
        public override void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            List<OperaterParamBase> lstHistories = new List<OperaterParamBase>();

            // Only selected answer items are restyled, using the template named by propertyImg.
            var lstSelectDId = ServiceRegistry.Selection.OfType<XiaoXiaoLeAnswerItem>().ToList();
            var gameConfig = GameCacheHelper.Instance.GetConfigById(SWGameType.XiaoXiaoLe, propertyImg.StrTemplateId) as SWXiaoXiaoLeConfig;
            ChangeAnswerStyleWithHistory(lstSelectDId, lstHistories, gameConfig);

            // With no selected answer items the list stays empty and nothing is recorded.
            if (lstHistories.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstHistories);
            }
        }

        /// <summary>
        /// 改变游戏皮肤历史记录
        /// </summary>
        /// <param name="templateId"></param>
        public override void ChangeGameStyleHistory(string templateId)
        {
            // Replay rebuilds only the game data from the template; the background and answer
            // items are restored by their own history entries.
            var gameConfig = GameCacheHelper.Instance.GetConfigById(SWGameType.XiaoXiaoLe, templateId) as SWXiaoXiaoLeConfig;
            var newGameData = CurrentHelper.GetGameDataByConfig(gameConfig) as SWXiaoXiaoLeGameData;
            SetGameData(newGameData);
        }

        /// <summary>
        /// 改变游戏DI皮肤历史记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="info"></param>
        public override void ChangeGameDIStyleHistory(Guid id, GameImageInfo info)
        {
            // The item is found by ID, and items that are not answer items are ignored.
            DesignerItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (item is XiaoXiaoLeAnswerItem)
            {
                SWXiaoXiaoLeCharacter xiaoxiaoleCharcter = info as SWXiaoXiaoLeCharacter;
                SWXiaoXiaoLeAnswer xiaoxioaleAnswer = item.SwElement as SWXiaoXiaoLeAnswer;
                // The stored style's size and its selected and right images are copied onto the
                // element; the rest of info is passed to the base ChangeGameStyle, and then the
                // background is redrawn.
                xiaoxioaleAnswer.DblWidth = xiaoxiaoleCharcter.DblWidth;
                xiaoxioaleAnswer.DblHeight = xiaoxiaoleCharcter.DblHeight;
                xiaoxioaleAnswer.StrSelectedPath = xiaoxiaoleCharcter.StrSelectedImagePath;
                xiaoxioaleAnswer.DblSelectedWidth = xiaoxiaoleCharcter.DblSelectedWidth;
                xiaoxioaleAnswer.DblSelectedHeight = xiaoxiaoleCharcter.DblSelectedHeight;
                xiaoxioaleAnswer.StrRightImagePath = xiaoxiaoleCharcter.StrRightImagePath;
                xiaoxioaleAnswer.DblRightWidth = xiaoxiaoleCharcter.DblRightWidth;
                xiaoxioaleAnswer.DblRightHeight = xiaoxiaoleCharcter.DblRightHeight;
                ChangeGameStyle(item.SwElement as SWGameItemBase, info);
                item.SetSource(xiaoxioaleAnswer.StrBackgroundKey);
            }
        }

        /// <summary>
        /// 为消消乐游戏传入新游戏数据，以更新界面内容
        /// </summary>
        /// <param name="newGameData"></param>
        /// <returns></returns>
        private SWXiaoXiaoLeGameData SetGameData(SWXiaoXiaoLeGameData newGameData)
        {
            // Style fields are copied onto the existing data object rather than replacing it, so
            // the words and other content entered by the user are kept.
            SWXiaoXiaoLeGameData currGameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWXiaoXiaoLeGameData;
            currGameData.StrGameConfigId = newGameData.StrGameConfigId;
            currGameData.BackgroundImg = newGameData.BackgroundImg;
            currGameData.GameLevel = newGameData.GameLevel;
            currGameData.StrBgmPath = newGameData.StrBgmPath;
            currGameData.StrRightMusicPath = newGameData.StrRightMusicPath;
            currGameData.StrWrongMusicPath = newGameData.StrWrongMusicPath;
            currGameData.PalaceImg = newGameData.PalaceImg;
            currGameData.TipInfo = newGameData.TipInfo;
            currGameData.CharacterInfo = newGameData.CharacterInfo;
            currGameData.StrGameConfigPath = newGameData.StrGameConfigPath;
            // The level may change with the template, so the remaining time is recomputed from the
            // new level and the unchanged word count.
            currGameData.GameRemainTime = TalmeRen.Game.Common.CommonHelper.Instance.GetGameTime(
                currGameData.Type, currGameData.GameLevel, currGameData.LstWords.CharCount());
            return currGameData;
        }

        /// <summary>
        /// 改变游戏选项皮肤操作（带历史）
        /// </summary>
        /// <param name="lstAnswerItem"></param>
        /// <param name="lstHistory"></param>
        /// <param name="config"></param>
        private void ChangeAnswerStyleWithHistory(List<XiaoXiaoLeAnswerItem> lstAnswerItem, List<OperaterParamBase> lstHistory, SWXiaoXiaoLeConfig config)
        {
            // For each item, the current style is first captured for undo; the chained assignments
            // below then write each config value onto the element and into newStyle in one step.
            foreach (XiaoXiaoLeAnswerItem item in lstAnswerItem)
            {
                SWXiaoXiaoLeAnswer answerItem = item.SwElement as SWXiaoXiaoLeAnswer;
                //保存历史
                SWXiaoXiaoLeCharacter oldStyle = new SWXiaoXiaoLeCharacter()
                {
                    StrImagePath = answerItem.StrBackgroundKey,
                    DblWidth = answerItem.DblWidth,
                    DblHeight = answerItem.DblHeight,
                    ContentHorizontal = answerItem.TextHorizontal,
                    ContentVertical = answerItem.TextVertical,
                    ContentMargin = answerItem.TextMargin,
                    DblFontSize = answerItem.DblTextFontSize,
                    FontColor = answerItem.TextForeground,
                    StrSelectedImagePath = answerItem.StrSelectedPath,
                    DblSelectedWidth = answerItem.DblSelectedWidth,
                    DblSelectedHeight = answerItem.DblSelectedHeight,
                    StrRightImagePath = answerItem.StrRightImagePath,
                    DblRightWidth = answerItem.DblRightWidth,
                    DblRightHeight = answerItem.DblRightHeight,
                };
                SWXiaoXiaoLeCharacter newStyle = new SWXiaoXiaoLeCharacter()
                {
                    StrImagePath = answerItem.StrBackgroundKey = config.CharacterInfo.StrImagePath,
                    DblWidth = answerItem.DblWidth = config.CharacterInfo.DblWidth,
                    DblHeight = answerItem.DblHeight = config.CharacterInfo.DblHeight,
                    ContentHorizontal = answerItem.TextHorizontal = config.CharacterInfo.ContentHorizontal,
                    ContentVertical = answerItem.TextVertical = config.CharacterInfo.ContentVertical,
                    ContentMargin = answerItem.TextMargin = config.CharacterInfo.ContentMargin,
                    DblFontSize = answerItem.DblTextFontSize = config.CharacterInfo.DblFontSize,
                    FontColor = answerItem.TextForeground = config.CharacterInfo.FontColor,
                    StrSelectedImagePath = answerItem.StrSelectedPath = config.CharacterInfo.StrSelectedImagePath,
                    DblSelectedWidth = answerItem.DblSelectedWidth = config.CharacterInfo.DblSelectedWidth,
                    DblSelectedHeight = answerItem.DblSelectedHeight = config.CharacterInfo.DblSelectedHeight,
                    StrRightImagePath = answerItem.StrRightImagePath = config.CharacterInfo.StrRightImagePath,
                    DblRightWidth = answerItem.DblRightWidth = config.CharacterInfo.DblRightWidth,
                    DblRightHeight = answerItem.DblRightHeight = config.CharacterInfo.DblRightHeight,
                };
                // The visual is refreshed because only the element's background key changed, and
                // the record stores the item ID with both styles for ChangeGameDIStyleHistory.
                item.SetSource(answerItem.StrBackgroundKey);
                lstHistory.Add(new ChangeGameDIBgOperaterParam()
                {
                    ID = item.ID,
                    OldStyle = oldStyle,
                    NewStyle = newStyle
                });
            }
        }
        #endregion


        #endregion

    }
}
