/*
 * Runs one game type inside the page designer: it edits, initializes, saves, imports, resizes and
 * restyles the game's data and answer elements, and it reacts to play-time events. Most of the
 * work goes to the helper object created in the constructor, and the page, canvas and history are
 * reached through ServiceRegistry. Edits and restyles record history entries, and the matching
 * *History methods apply stored data again without recording anything. During play, the game event
 * center and the timer call the handlers wired in InitialEvent. The isPlaying flag follows start,
 * pause, continue, time-up and game over so that CanLeaveGame can refuse to leave mid-game, and
 * WarningStarted stops the countdown warning from starting twice.
 */
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Group;
using TalmeRen.Entity.Pages;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BribeRex.Common.Game.Manager
{
    public class GroupManager:GameManager
    {
        /// <summary>
        /// Set to true by StartGame and ContinueGame and to false by PauseGame, TimesUp and
        /// GameOver; it is read only by CanLeaveGame.
        /// </summary>
        private bool isPlaying;

        public GroupManager()
        {
            // Every other method calls through CurrentHelper, so it has to be set here before any
            // override runs.
            CurrentHelper = new GroupHelper();
        }

        /// <summary>
        /// Threshold for the time value passed to TimeProgress: once that value is 5 or less, the
        /// countdown warning starts.
        /// </summary>
        protected int WarningTime = 5;

        public override bool CanLeaveGame()
        {
            return !isPlaying;
        }

        public override void SetResourceCache(DesignerPage designerPage)
        {
            base.SetResourceCache(designerPage);
            // Starts loading the images for every answer element on the page: the background
            // through ImageResourceManager and the right and wrong marks through CommonHelper. The
            // calls are not awaited, so this method returns without waiting for them.
            designerPage.SwPage.LstSwElement.OfType<SWGroupAnswer>().ToList().ForEach(item =>
            {
                ImageResourceManager.Instance.SetImageSourceAsync(item.StrBackgroundKey);
                CommonHelper.Instance.SetPngSourceAsync(item.StrRightImagePath);
                CommonHelper.Instance.SetPngSourceAsync(item.StrWrongImagePath);
            });
        }

        #region 游戏编辑

        public override void EditGame()
        {
            // The old data and title are captured before the edit so that the history entries can
            // restore them.
            var oldData = ServiceRegistry.DesignerPage.SwPage.GameData;
            var oldTitle = (oldData as SWGroupGameData).TitleContent;
            List<SWGameItemBase> oldEntity = new List<SWGameItemBase>();
            List<SWGameItemBase> newEntity = new List<SWGameItemBase>();
            // Each game item goes into oldEntity unchanged and into newEntity as a clone, so the
            // edit works on copies while the originals stay on the page for removal and for undo.
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach(p =>
            {
                if (p as SWGameItemBase != null)
                {
                    oldEntity.Add(p as SWGameItemBase);
                    newEntity.Add(p.Clone(false) as SWGameItemBase);
                }
            });

            // If either result is null, the method returns before touching the page or the
            // history, and nothing changes.
            var (gameData, editedLstEntity) = CurrentHelper.EditGameWithDI(oldData, newEntity, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight), ServiceRegistry.WinBase);
            if (gameData is null || editedLstEntity is null)
            {
                return;
            }


            // The new data is assigned before InitialPrepare so that the layout is built from it.
            // Old items are removed before the edited ones are created.
            ServiceRegistry.DesignerPage.SwPage.GameData = gameData;
            //初始化游戏
            InitialPrepare(gameData, ServiceRegistry.DesignerPage);
            //渲染游戏
            ServiceRegistry.DesignerPage.RemoveGameItem(oldEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(editedLstEntity);

            // Both entries go to AddHistory in one list, so the data and item change is recorded
            // together with the title change.
            List<HistoryCenter.OperaterParameter.OperaterParamBase> history = new List<HistoryCenter.OperaterParameter.OperaterParamBase>();
            history.Add(new EditGameDataOperaterParam() { OldData = oldData, OldEntity = oldEntity, NewData = gameData, NewEntity = editedLstEntity });
            history.Add(new ChangeGameTitleOperaterParam() { ID = ServiceRegistry.DesignerPage.SwPage.Guid, OldAttribute = oldTitle, NewAttribute = (gameData as SWGroupGameData).TitleContent });
            ServiceRegistry.HistoryHelper.AddHistory(history);
        }

        /// <summary>
        /// Replays an edit from history. The page takes the history's data object, so replaying
        /// one step never overwrites the data that the opposite step restores.
        /// </summary>
        public override void EditGameHistory(SWGameData oldGameData, SWGameData newGameData, List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            ServiceRegistry.DesignerPage.SwPage.GameData = newGameData;
            var originalGameData = newGameData as SWGroupGameData;
            // Recomputes the remaining time from the type, the level, the number of answers plus
            // distractors, and the item height. The cast is not null-checked, so newGameData must
            // be group game data.
            originalGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(originalGameData.Type, originalGameData.GameLevel, originalGameData.LstAnswers.Count + originalGameData.LstDisturb.Count, originalGameData.DblItemHeight);
            // The prepare layout is rebuilt on the page's new data object, as EditGame does.
            InitialPrepare(originalGameData, ServiceRegistry.DesignerPage);
            ServiceRegistry.DesignerPage.RemoveGameItem(oldLstEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(newLstEntity);
        }
        #endregion 游戏编辑
        #region 游戏初始化
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            return CurrentHelper.GetGameDataByConfig(config);
        }

        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // Rejects a config of any other game type with an exception before the helper builds
            // elements from it.
            if (!(_config is SWGroupConfig))
            {
                throw new Exception("初始化王者竞答游戏时，GameConfig转换GroupConfig失败");
            }
            return CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }

        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            // The base saves the shared data first. Then each of the two music paths is passed
            // through saveAction with false, and the path it returns replaces the stored one.
            base.SaveGame(gameData, saveAction);
            var groupData = gameData as SWGroupGameData;
            groupData.StrBgmPath = saveAction(false, groupData.StrBgmPath);
            groupData.StrRightMusicPath = saveAction(false, groupData.StrRightMusicPath);
        }

        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            base.ImportGame(gameData, strDocPath);
            var groupData = gameData as SWGroupGameData;
            // Combines the document path with each stored music path, so the paths kept in the
            // data are joined with the location the game was imported from.
            groupData.StrBgmPath = IOHelper.Instance.CombinePath(strDocPath, groupData.StrBgmPath);
            groupData.StrRightMusicPath = IOHelper.Instance.CombinePath(strDocPath, groupData.StrRightMusicPath);
        }

        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialPrepare(gameData, designerPage);
            // The base prepare runs first, then the helper draws the prepare layout on the page's
            // game canvas.
            CurrentHelper.CreatePrepareLayout(gameData, designerPage.GameCanvas);
        }

        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            // The base teaching setup runs first, then the helper draws the teaching layout on the
            // same canvas.
            CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }
        #endregion 游戏初始化
        #region 界面大小调整

        public override void ConvertRatio(SWPage swPage)
        {
            base.ConvertRatio(swPage);
            // After the base resizing, every game item is repositioned by the helper for the
            // page's new width and height.
            var lstGameItemBase = swPage.LstSwElement.OfType<SWGameItemBase>().ToList();
            CurrentHelper.ResetElementLocation(lstGameItemBase, new Size(swPage.DblWidth, swPage.DblHeight));
        }
        #endregion 界面大小调整
        #region 游戏注册与事件相关函数
        public override void RegistryPrepareGame()
        {
            base.RegistryPrepareGame();
            // The prepare stage hooks only title changes. Play events are wired later through
            // RegistryGame and InitialEvent. These are assignments, not additions, so this
            // manager's handler takes the slot.
            GameEventCenter.Instance.TitleChanged = TitleChanged;
        }

        public override void RegistryGame()
        {
            base.RegistryGame();
            InitialEvent();
        }

        protected override void InitialEvent()
        {
            base.InitialEvent();
            // Each play event and timer callback is routed to this manager's override of the same
            // role.
            GameEventCenter.Instance.StartGame = StartGame;
            GameEventCenter.Instance.StartGameAnimationComplete = StartGameAnimationComplete;
            GameEventCenter.Instance.PauseGame = PauseGame;
            GameEventCenter.Instance.ContinueGame = ContinueGame;
            GameEventCenter.Instance.ResetGame = ResetGame;
            GameEventCenter.Instance.ShowAnswer = ShowAnswer;
            GameEventCenter.Instance.GameOver = GameOver;
            TimerHelper.Instance.TimeStared = TimeStared;
            TimerHelper.Instance.TimeProgress = TimeProgress;
            TimerHelper.Instance.TimesUp = TimesUp;
            TimerHelper.Instance.TimeStop = TimeStop;
        }

        public override void StartGame()
        {
            base.StartGame();
            // Only the flag is set here. The helper and the timer start in
            // StartGameAnimationComplete, once the start animation has finished.
            isPlaying = true;
        }

        private void TitleChanged(GameContentChangedEventArgs args)
        {
            // Records a title edit made on the canvas as one history entry holding the old and new
            // text.
            ServiceRegistry.HistoryHelper.AddHistory(new ChangeGameTitleOperaterParam() { ID = ServiceRegistry.DesignerPage.SwPage.Guid, OldAttribute = args.StrOldContent, NewAttribute = args.StrNewContent });
        }


        public override void ChangeGameTitle(string newTitle)
        {
            base.ChangeGameTitle(newTitle);
            // The base updates the title first, then the helper redraws it on the game canvas.
            CurrentHelper.ChangeGameTitle(ServiceRegistry.DesignerPage.GameCanvas, newTitle);
        }

        public override void GameOver()
        {
            base.GameOver();
            // Clearing the flag lets the warning fire again on the next run. The timer is stopped
            // before the helper shows the time-up state.
            WarningStarted = false;
            TimerHelper.Instance.Stop();
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.TimesUp(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            isPlaying = false;
        }

        public override void TimesUp(double time)
        {
            // Unlike GameOver, this method does not stop the timer, because it runs as the timer's
            // own time-up callback. The warning flag and the warning are still cleared.
            base.TimesUp(time);
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.TimesUp(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            isPlaying = false;
        }

        public override void TimeProgress(double time)
        {
            base.TimeProgress(time);
            // With WarningTime 5: a time of 6 does nothing, a time of 5 starts the warning and
            // sets the flag, and later calls at 4, 3 and so on skip this branch.
            if (time <= WarningTime && !WarningStarted)
            {
                WarningStarted = true;
                CurrentHelper.CountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            }
        }

        public override void TimeStop(double time)
        {
            base.TimeStop(time);
            // Clears the flag and stops the warning so that a later run can warn again.
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
        }

        public override void TimeStared(double time)
        {
            base.TimeStared(time);
        }

        public override void ShowAnswer()
        {
            base.ShowAnswer();
            // Asks the helper to reveal the answers on the canvas, passing null as its third
            // argument.
            CurrentHelper.ShowAnswer(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas, null);
        }


        public override void ResetGame()
        {
            base.ResetGame();
            // The data is changed only when the page holds group game data. Otherwise the reset
            // stops after the base call.
            var groupData = ServiceRegistry.DesignerPage.SwPage.GameData as SWGroupGameData;
            if (groupData != null)
            {
                // The remaining time is recomputed the same way as in SetGameData, so the next
                // start gets the full time for the current level and item count.
                groupData.GameRemainTime = CommonHelper.Instance.GetGameTime(groupData.Type, groupData.GameLevel, groupData.LstAnswers.Count + groupData.LstDisturb.Count, groupData.DblItemHeight);
                CurrentHelper.ResetGame(groupData, ServiceRegistry.DesignerPage.GameCanvas);
            }
        }

        public override void ContinueGame()
        {
            base.ContinueGame();
            // The helper resumes the canvas first, then the timer restarts from the GameRemainTime
            // stored in the page data.
            CurrentHelper.ContinueGame(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
            isPlaying = true;
        }


        public override void PauseGame()
        {
            base.PauseGame();
            // The timer is stopped before the helper pauses the canvas, so no timer callback
            // reaches a paused game.
            TimerHelper.Instance.Stop();
            CurrentHelper.PauseGame(ServiceRegistry.DesignerPage.GameCanvas);
            isPlaying = false;
        }

        public override void StartGameAnimationComplete()
        {
            base.StartGameAnimationComplete();
            // Every answer element on the page is collected as an IAnswerImage for the helper's
            // start routine.
            List<TalmeRen.Entity.Elements.Game.InterFace.IAnswerImage> lstAnswerImage = new List<TalmeRen.Entity.Elements.Game.InterFace.IAnswerImage>();
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.OfType<SWGroupAnswer>().ToList()
                .ForEach(item =>
                {
                    lstAnswerImage.Add(item);
                });
            CurrentHelper.StartGame(ServiceRegistry.DesignerPage.SwPage.GameData, lstAnswerImage, ServiceRegistry.DesignerPage.GameCanvas);
            // The timer starts only after the helper has started the game, counting from the
            // data's GameRemainTime.
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
        }
        #endregion 游戏注册与事件相关函数
        #region 游戏修改

        public override void ChangeGameStyle(string templateId)
        {
            List<HistoryCenter.OperaterParameter.OperaterParamBase> history = new List<HistoryCenter.OperaterParameter.OperaterParamBase>();
            // A fresh game data object is built from the chosen template only to supply style
            // fields. SetGameData copies those fields onto the existing data, so the answers and
            // distractors stay.
            var newConfig = GameCacheHelper.Instance.GetConfigById(SWGameType.GROUP, templateId) as SWGroupConfig;
            // The old template id is read before SetGameData overwrites it.
            var oldTemplateId = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            var newGameData = (CurrentHelper.GetGameDataByConfig(newConfig) as SWGroupGameData);
            SetGameData(newGameData);
            history.Add(new ChangeGameStyleOperaterParam() { OldAttribute = oldTemplateId, NewAttribute = templateId });
            history.Add(ChangePageBgWithHistory(newConfig.BackgroundImg));
            List<GroupAnswerItem> lstAnswerItem = ServiceRegistry.DesignerCanvas.Children.OfType<GroupAnswerItem>().ToList();
            // Every answer item on the canvas is restyled. Items holding a right answer get the
            // template's first image and the rest get its second. Each change adds a history
            // entry.
            ChangeAnswerStyleWithHistory(lstAnswerItem, history, newConfig, (ServiceRegistry.DesignerPage.SwPage.GameData as SWGroupGameData).LstAnswers);
            // The style change, the background change and each answer restyle are added together
            // in one call.
            ServiceRegistry.HistoryHelper.AddHistory(history);
        }



        public override void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            List<HistoryCenter.OperaterParameter.OperaterParamBase> history = new List<HistoryCenter.OperaterParameter.OperaterParamBase>();
            // Only the selected answer items are restyled, all with the image at
            // propertyImg.IntIndex.
            var selectedLstItems = ServiceRegistry.Selection.OfType<GroupAnswerItem>().ToList();
            var config = GameCacheHelper.Instance.GetConfigById(SWGameType.GROUP, propertyImg.StrTemplateId) as SWGroupConfig;
            ChangeAnswerStyleWithHistory(selectedLstItems, history, config, (ServiceRegistry.DesignerPage.SwPage.GameData as SWGroupGameData).LstAnswers, propertyImg.IntIndex);
            // With no selected answer items, no entries exist and no history is added.
            if (history.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(history);
            }
        }

        public override void ChangeGameStyleHistory(string templateId)
        {
            // Applies only the template's style fields to the page data. Answer item styles are
            // not changed here.
            var config = GameCacheHelper.Instance.GetConfigById(SWGameType.GROUP, templateId) as SWGroupConfig;
            var newGameData = (CurrentHelper.GetGameDataByConfig(config) as SWGroupGameData);
            SetGameData(newGameData);
        }
        public override void ChangeGameDIStyleHistory(Guid id, TalmeRen.Entity.Game.GameImageInfo info)
        {
            // Finds the item by id. Items that are not answer items are ignored.
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (item is GroupAnswerItem)
            {
                var answerInfo = info as SWGroupItemImage;
                var answer = item.SwElement as SWGroupAnswer;
                // Size and mark paths are copied first. The ChangeGameStyle overload then gets the
                // element and info, and the displayed image is refreshed last from the element's
                // background key.
                answer.DblWidth = answerInfo.DblWidth;
                answer.DblHeight = answerInfo.DblHeight;
                answer.StrRightImagePath = answerInfo.StrRightImagePath;
                answer.StrWrongImagePath = answerInfo.StrWrongImagePath;
                ChangeGameStyle((SWGameItemBase)item.SwElement, info);
                item.SetSource(answer.StrBackgroundKey);
            }
        }

        /// <summary>
        /// Overwrites the style fields of the page's current data object in place, so references to
        /// that object stay valid. The title and the answer and distractor lists are not touched.
        /// </summary>
        SWGroupGameData SetGameData(SWGroupGameData newGameData)
        {
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWGroupGameData;
            gameData.StrGameConfigId = newGameData.StrGameConfigId;
            gameData.BackgroundImg = newGameData.BackgroundImg;
            gameData.TitleFontColor = newGameData.TitleFontColor;
            gameData.DblTitleFontSize = newGameData.DblTitleFontSize;
            gameData.GameLevel = newGameData.GameLevel;
            gameData.StrBgmPath = newGameData.StrBgmPath;
            gameData.StrRightMusicPath = newGameData.StrRightMusicPath;
            gameData.StrWrongMusicPath = newGameData.StrWrongMusicPath;
            gameData.DblItemWidth = newGameData.DblItemWidth;
            gameData.DblItemHeight = newGameData.DblItemHeight;
            gameData.LstItemsImg = newGameData.LstItemsImg;
            gameData.StrGameConfigPath = newGameData.StrGameConfigPath;
            // Example: 3 answers and 2 distractors pass a count of 5, together with the new level
            // and item height.
            gameData.GameRemainTime = CommonHelper.Instance.GetGameTime(gameData.Type, gameData.GameLevel, gameData.LstAnswers.Count + gameData.LstDisturb.Count, gameData.DblItemHeight);

            return gameData;
        }

        void ChangeAnswerStyleWithHistory(List<GroupAnswerItem> lstAnswerItem, List<HistoryCenter.OperaterParameter.OperaterParamBase> lstHistory, SWGroupConfig config, List<string> LstRightAnswers, int selectedIndex = -1)
        {
            // For each item, the current style is captured into oldItemImage before the element is
            // changed, so the history entry can restore it.
            foreach (var item in lstAnswerItem)
            {
                var answer = item.SwElement as SWGroupAnswer;
                SWGroupItemImage oldItemImage = new SWGroupItemImage();
                oldItemImage.StrImagePath = answer.StrBackgroundKey;
                oldItemImage.DblWidth = answer.DblWidth;
                oldItemImage.DblHeight = answer.DblHeight;
                oldItemImage.ContentHorizontal = answer.TextHorizontal;
                oldItemImage.ContentVertical = answer.TextVertical;
                oldItemImage.ContentMargin = answer.TextMargin;
                oldItemImage.DblFontSize = answer.DblTextFontSize;
                oldItemImage.FontColor = answer.TextForeground;
                oldItemImage.StrRightImagePath = answer.StrRightImagePath;
                oldItemImage.StrWrongImagePath = answer.StrWrongImagePath;

                SWGroupItemImage newItemImage = null;
                // A selectedIndex of -1 means automatic choice. Example: with right answers ["A"],
                // item "A" gets LstItemsImg[0] and item "B" gets LstItemsImg[1]. Any other index
                // applies that one image to every item.
                if (selectedIndex == -1)
                {
                    newItemImage = config.LstItemsImg[1];
                    if (LstRightAnswers.Contains(answer.StrContent))
                    {
                        newItemImage = config.LstItemsImg[0];
                    }
                }
                else
                {
                    newItemImage = config.LstItemsImg[selectedIndex];
                }
                SWGroupItemImage newBackground = new SWGroupItemImage();
                // Each chained assignment writes the same value to the element and to the history
                // record, so the two stay equal.
                newBackground.StrImagePath = answer.StrBackgroundKey = newItemImage.StrImagePath;
                newBackground.DblWidth = answer.DblWidth = newItemImage.DblWidth;
                newBackground.DblHeight = answer.DblHeight = newItemImage.DblHeight;
                newBackground.ContentHorizontal = answer.TextHorizontal = newItemImage.ContentHorizontal;
                newBackground.ContentVertical = answer.TextVertical = newItemImage.ContentVertical;
                newBackground.ContentMargin = answer.TextMargin = newItemImage.ContentMargin;
                newBackground.DblFontSize = answer.DblTextFontSize = newItemImage.DblFontSize;
                newBackground.FontColor = answer.TextForeground = newItemImage.FontColor;
                newBackground.StrRightImagePath = answer.StrRightImagePath = newItemImage.StrRightImagePath;
                newBackground.StrWrongImagePath = answer.StrWrongImagePath = newItemImage.StrWrongImagePath;

                // The canvas image is refreshed from the new background key, and one history entry
                // is added per item.
                item.SetSource(answer.StrBackgroundKey);
                lstHistory.Add(new ChangeGameDIBgOperaterParam() { ID = item.ID, OldStyle = oldItemImage, NewStyle = newBackground });
            }
        }
        #endregion
    }
}
