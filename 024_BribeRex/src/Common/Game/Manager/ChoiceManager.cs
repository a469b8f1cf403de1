/*
 * Runs a four-answer choice game inside the designer page. It preloads answer and launcher images,
 * rewrites asset paths when a game is saved or imported, swaps style templates, and handles live
 * play. Play is driven by GameEventCenter and TimerHelper callbacks that InitialEvent assigns.
 * Each handler updates the page's GameData and hands drawing to the ChoiceHelper held in
 * CurrentHelper. The handlers share that GameData, the isPlaying flag and WarningStarted.
 * RegistryGame must run before play so the callbacks exist; each timer start attaches mouse
 * tracking that aims the launcher, and the timeout, stop and answer paths detach it.
 */
#region 命名空间

using BribeRex.HistoryCenter;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Enumerates;
using TalmeRen.Extension;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using BribeRex.Common.Game;
using BribeRex.Designer;
using static BribeRex.HistoryCenter.HistoryHelper;

#endregion

namespace BribeRex.Common.Game.Manager
{
    /// <summary>
    /// Game manager for the choice game type; every call that draws delegates to CurrentHelper and
    /// passes it the designer page's GameCanvas.
    /// </summary>
    public class ChoiceManager : GameManager
    {
        /// <summary>
        /// Set true by StartGame and ContinueGame and false by PauseGame and GameOver;
        /// AnswerQuestion and TimesUp leave it unchanged, so leaving stays blocked between
        /// questions.
        /// </summary>
        bool isPlaying = false;
        /// <summary>
        /// Threshold in timer units for the countdown warning; with 3, the first progress callback
        /// reporting 3 or less starts the warning.
        /// </summary>
        protected int WarningTime = 3;

        public ChoiceManager()
        {
            // Several methods cast CurrentHelper back to ChoiceHelper (ShowCalcView,
            // SetMachineAngle, ResetStyle), so it must stay a ChoiceHelper or those casts throw
            // InvalidCastException.
            CurrentHelper = new ChoiceHelper();
        }

        public override bool CanLeaveGame()
        {
            // Leaving is allowed only while no round is running or after a pause.
            return !isPlaying;
        }

        /// <summary>
        /// 缓存游戏资源到内存
        /// </summary>
        public override void SetResourceCache(DesignerPage designerPage)
        {
            // The base caching runs first; the `as` cast yields null for non-choice data, and then
            // only the base resources are loaded.
            base.SetResourceCache(designerPage);
            var res = designerPage.SwPage.GameData as SWChoiceGameData;
            if (res != null)
            {
                // For each of the four answers, the main image goes through ImageResourceManager
                // and the right and wrong images go through the PNG loader; the calls start loads
                // without waiting for them.
                ImageResourceManager.Instance.SetImageSourceAsync(res.Answerinfo.AnswerA.StrImagePath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerA.StrRightPath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerA.StrWrongPath);

                ImageResourceManager.Instance.SetImageSourceAsync(res.Answerinfo.AnswerB.StrImagePath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerB.StrRightPath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerB.StrWrongPath);

                ImageResourceManager.Instance.SetImageSourceAsync(res.Answerinfo.AnswerC.StrImagePath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerC.StrRightPath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerC.StrWrongPath);

                ImageResourceManager.Instance.SetImageSourceAsync(res.Answerinfo.AnswerD.StrImagePath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerD.StrRightPath);
                CommonHelper.Instance.SetPngSourceAsync(res.Answerinfo.AnswerD.StrWrongPath);

                // Three launcher state images are preloaded the same way as the answer feedback
                // images.
                CommonHelper.Instance.SetPngSourceAsync(res.MachineInfo.StrLaunchAfter);
                CommonHelper.Instance.SetPngSourceAsync(res.MachineInfo.StrLaunchBefore);
                CommonHelper.Instance.SetPngSourceAsync(res.MachineInfo.StrLaunching);
            }
        }
        /// <summary>
        /// 编辑游戏
        /// </summary>
        public override void EditGame()
        {
            // The current data is captured before editing so the history entry can restore it on
            // undo.
            var oldData = ServiceRegistry.DesignerPage.SwPage.GameData;
            // The helper edits against the page size and owner window; a null Item1 in the
            // returned tuple means nothing was accepted.
            var newData = CurrentHelper.EditGame(oldData, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight), ServiceRegistry.WinBase);

            // On a null result the page, layout and history are left untouched.
            if (newData.Item1 == null)
                return;
            //更新设计页
            ServiceRegistry.DesignerPage.SwPage.GameData = newData.Item1;
            // The prepare layout is rebuilt from the new data before the history entry is
            // recorded.
            InitialPrepare(newData.Item1, ServiceRegistry.DesignerPage);
            //添加编辑历史
            ServiceRegistry.HistoryHelper.AddHistory(new EditGameDataOperaterParam()
            {
                OldData = oldData,
                NewData = newData.Item1
            });
        }

        public override void EditGameHistory(SWGameData oldGameData, SWGameData newGameData, List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            // newGameData must be SWChoiceGameData; the cast is used without a null check. The
            // page takes the history's data object, so replaying one step never overwrites the
            // data that the opposite step restores.
            ServiceRegistry.DesignerPage.SwPage.GameData = newGameData;
            var editChoiceGameData = newGameData as SWChoiceGameData;
            //设置游戏倒计时
            editChoiceGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(editChoiceGameData.Type, editChoiceGameData.GameLevel);
            InitialPrepare(editChoiceGameData, ServiceRegistry.DesignerPage);
        }
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // Builds fresh game data from a template config; ChangeGameStyle uses it to read style
            // values.
            return CurrentHelper.GetGameDataByConfig(config);
        }

        /// <summary>
        /// 获取游戏的构成组件
        /// </summary>
        /// <returns></returns>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // Builds the element list from the config, data and page size; the work is done by the
            // helper.
            return CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }
        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            // After the base save, each asset path is replaced by the string saveAction returns.
            // The flag is true for exactly the paths that SetResourceCache loads as PNGs: the
            // right and wrong images and the after, launching and before launcher images.
            base.SaveGame(gameData, saveAction);
            // Every later line dereferences this cast, so the data must be SWChoiceGameData.
            var tmpGameData = gameData as SWChoiceGameData;
            tmpGameData.StrBgmPath = saveAction(false, tmpGameData.StrBgmPath);
            tmpGameData.StrRightMusicPath = saveAction(false, tmpGameData.StrRightMusicPath);
            tmpGameData.StrBulletoutMusicPath = saveAction(false, tmpGameData.StrBulletoutMusicPath);
            tmpGameData.BulletInfo.StrImagePath = saveAction(false, tmpGameData.BulletInfo.StrImagePath);
            tmpGameData.TitleInfo.StrImagePath = saveAction(false, tmpGameData.TitleInfo.StrImagePath);

            tmpGameData.Answerinfo.AnswerA.StrImagePath = saveAction(false, tmpGameData.Answerinfo.AnswerA.StrImagePath);
            tmpGameData.Answerinfo.AnswerA.StrRightPath = saveAction(true, tmpGameData.Answerinfo.AnswerA.StrRightPath);
            tmpGameData.Answerinfo.AnswerA.StrWrongPath = saveAction(true, tmpGameData.Answerinfo.AnswerA.StrWrongPath);
            tmpGameData.Answerinfo.AnswerB.StrImagePath = saveAction(false, tmpGameData.Answerinfo.AnswerB.StrImagePath);
            tmpGameData.Answerinfo.AnswerB.StrRightPath = saveAction(true, tmpGameData.Answerinfo.AnswerB.StrRightPath);
            tmpGameData.Answerinfo.AnswerB.StrWrongPath = saveAction(true, tmpGameData.Answerinfo.AnswerB.StrWrongPath);
            tmpGameData.Answerinfo.AnswerC.StrImagePath = saveAction(false, tmpGameData.Answerinfo.AnswerC.StrImagePath);
            tmpGameData.Answerinfo.AnswerC.StrRightPath = saveAction(true, tmpGameData.Answerinfo.AnswerC.StrRightPath);
            tmpGameData.Answerinfo.AnswerC.StrWrongPath = saveAction(true, tmpGameData.Answerinfo.AnswerC.StrWrongPath);
            tmpGameData.Answerinfo.AnswerD.StrImagePath = saveAction(false, tmpGameData.Answerinfo.AnswerD.StrImagePath);
            tmpGameData.Answerinfo.AnswerD.StrRightPath = saveAction(true, tmpGameData.Answerinfo.AnswerD.StrRightPath);
            tmpGameData.Answerinfo.AnswerD.StrWrongPath = saveAction(true, tmpGameData.Answerinfo.AnswerD.StrWrongPath);

            tmpGameData.MachineInfo.StrLaunchPrepare = saveAction(false, tmpGameData.MachineInfo.StrLaunchPrepare);
            tmpGameData.MachineInfo.StrLaunchAfter = saveAction(true, tmpGameData.MachineInfo.StrLaunchAfter);
            tmpGameData.MachineInfo.StrLaunching = saveAction(true, tmpGameData.MachineInfo.StrLaunching);
            tmpGameData.MachineInfo.StrLaunchBefore = saveAction(true, tmpGameData.MachineInfo.StrLaunchBefore);
        }
        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            // After the base import, each asset path SaveGame rewrites is passed through
            // CombinePath with strDocPath, so paths stored with the document are combined with the
            // document path.
            base.ImportGame(gameData, strDocPath);
            var tmpGameData = gameData as SWChoiceGameData;

            tmpGameData.StrBgmPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.StrBgmPath);
            tmpGameData.StrRightMusicPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.StrRightMusicPath);
            tmpGameData.StrBulletoutMusicPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.StrBulletoutMusicPath);
            tmpGameData.BulletInfo.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.BulletInfo.StrImagePath);
            tmpGameData.TitleInfo.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.TitleInfo.StrImagePath);

            tmpGameData.Answerinfo.AnswerA.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerA.StrImagePath);
            tmpGameData.Answerinfo.AnswerA.StrRightPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerA.StrRightPath);
            tmpGameData.Answerinfo.AnswerA.StrWrongPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerA.StrWrongPath);
            tmpGameData.Answerinfo.AnswerB.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerB.StrImagePath);
            tmpGameData.Answerinfo.AnswerB.StrRightPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerB.StrRightPath);
            tmpGameData.Answerinfo.AnswerB.StrWrongPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerB.StrWrongPath);
            tmpGameData.Answerinfo.AnswerC.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerC.StrImagePath);
            tmpGameData.Answerinfo.AnswerC.StrRightPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerC.StrRightPath);
            tmpGameData.Answerinfo.AnswerC.StrWrongPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerC.StrWrongPath);
            tmpGameData.Answerinfo.AnswerD.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerD.StrImagePath);
            tmpGameData.Answerinfo.AnswerD.StrRightPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerD.StrRightPath);
            tmpGameData.Answerinfo.AnswerD.StrWrongPath = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.Answerinfo.AnswerD.StrWrongPath);

            tmpGameData.MachineInfo.StrLaunchPrepare = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.MachineInfo.StrLaunchPrepare);
            tmpGameData.MachineInfo.StrLaunchAfter = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.MachineInfo.StrLaunchAfter);
            tmpGameData.MachineInfo.StrLaunching = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.MachineInfo.StrLaunching);
            tmpGameData.MachineInfo.StrLaunchBefore = IOHelper.Instance.CombinePath(strDocPath, tmpGameData.MachineInfo.StrLaunchBefore);
        }
        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            // Base preparation runs first, then the helper draws the prepare layout on the canvas;
            // EditGame and EditGameHistory both reach here.
            base.InitialPrepare(gameData, designerPage);
            CurrentHelper.CreatePrepareLayout(gameData, designerPage.GameCanvas);
        }
        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }
        public override void RegistryGame()
        {
            base.RegistryGame();
            // Callbacks are wired only after base registration, so play events reach this
            // manager's handlers.
            InitialEvent();
        }

        protected override void InitialEvent()
        {
            base.InitialEvent();
            //设置事件方法
            GameEventCenter.Instance.StartGame = StartGame;
            GameEventCenter.Instance.StartGameAnimationComplete = StartGameAnimationComplete;
            GameEventCenter.Instance.PauseGame = PauseGame;
            GameEventCenter.Instance.ContinueGame = ContinueGame;
            GameEventCenter.Instance.ResetGame = ResetGame;
            GameEventCenter.Instance.ShowAnswer = ShowAnswer;
            GameEventCenter.Instance.GameOver = GameOver;
            GameEventCenter.Instance.NextQuestion = NextQuestion;
            GameEventCenter.Instance.AnswerQuestion = AnswerQuestion;

            //计时控制
            TimerHelper.Instance.TimeStared = TimeStared;
            TimerHelper.Instance.TimeProgress = TimeProgress;
            TimerHelper.Instance.TimesUp = TimesUp;
            TimerHelper.Instance.TimeStop = TimeStop;
        }
        public override void StartGame()
        {
            base.StartGame();
            // Only marks play as running; the helper layout and timer start later, in
            // StartGameAnimationComplete.
            isPlaying = true;
        }
        public override void GameOver()
        {
            // Mouse tracking is detached first so the launcher stops following the pointer before
            // the result view appears.
            ServiceRegistry.DesignerPage.PreviewMouseMove -= GameCanvasMouseMove;
            base.GameOver();
            ((ChoiceHelper)this.CurrentHelper).ShowCalcView(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            isPlaying = false;
        }
        /// <summary>
        /// Uses Pause rather than Stop and clears the warning flag, so the next question's
        /// countdown can warn again.
        /// </summary>
        void AnswerQuestion()
        {
            ServiceRegistry.DesignerPage.PreviewMouseMove -= GameCanvasMouseMove;
            TimerHelper.Instance.Pause();
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
        }
        /// <summary>
        /// Resets the countdown to the full time for the type and level, then starts the timer;
        /// TimeStared then reattaches mouse tracking.
        /// </summary>
        public void NextQuestion()
        {
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData;
            gameData.GameRemainTime = CommonHelper.Instance.GetGameTime(gameData.Type, gameData.GameLevel);
            TimerHelper.Instance.Start(gameData.GameRemainTime);
        }
        /// <summary>
        /// Does not call the base handler. It detaches tracking and clears the warning, then lets
        /// the helper play the timeout on the canvas.
        /// </summary>
        public override void TimesUp(double time)
        {
            ServiceRegistry.DesignerPage.PreviewMouseMove -= GameCanvasMouseMove;
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.TimesUp(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
        }

        public override void TimeProgress(double time)
        {
            base.TimeProgress(time);
            // Example with WarningTime 3: progress at 4 does nothing, at 3 starts the warning, and
            // at 2 and 1 is skipped because WarningStarted is already set.
            if (time <= WarningTime && !WarningStarted)
            {
                WarningStarted = true;

                CurrentHelper.CountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
            }
        }
        public override void TimeStop(double time)
        {
            // Detaches tracking before the base stop runs, then clears the warning so a later
            // start can warn again.
            ServiceRegistry.DesignerPage.PreviewMouseMove -= GameCanvasMouseMove;
            base.TimeStop(time);
            WarningStarted = false;
            CurrentHelper.StopCountdownWarning(ServiceRegistry.DesignerPage.GameCanvas);
        }
        public override void TimeStared(double time)
        {
            // Tracking is attached on every timer start; the stop, timeout, answer and game-over
            // paths remove it, and removing a handler that is not attached has no effect.
            ServiceRegistry.DesignerPage.PreviewMouseMove += GameCanvasMouseMove;
            base.TimeStared(time);
        }
        public override void ShowAnswer()
        {
            base.ShowAnswer();
            CurrentHelper.ShowAnswer(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
        }
        public override void ResetGame()
        {
            base.ResetGame();
            // The `as` cast lets a non-choice page skip the reset after the base reset has run.
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWChoiceGameData;
            if (gameData != null)
            {
                // Returns to the first question and restores the full countdown before the helper
                // redraws the reset state.
                gameData.QuestionIndex = 0;
                gameData.GameRemainTime = CommonHelper.Instance.GetGameTime(gameData.Type, gameData.GameLevel);
                CurrentHelper.ResetGame(gameData, ServiceRegistry.DesignerPage.GameCanvas);
            }
        }
        public override void ContinueGame()
        {
            base.ContinueGame();
            // The helper resumes the canvas first, then the timer restarts from the remaining time
            // stored in the game data rather than from the full time.
            CurrentHelper.ContinueGame(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
            isPlaying = true;
        }
        public override void PauseGame()
        {
            base.PauseGame();
            // The timer stops before the helper pauses the canvas, so no timer callbacks keep
            // driving the scene during the pause.
            TimerHelper.Instance.Stop();
            CurrentHelper.PauseGame(ServiceRegistry.DesignerPage.GameCanvas);
            isPlaying = false;
        }
        public override void StartGameAnimationComplete()
        {
            base.StartGameAnimationComplete();
            // Play on the canvas and the countdown begin only once the intro animation ends; the
            // helper gets null as its second argument.
            CurrentHelper.StartGame(ServiceRegistry.DesignerPage.SwPage.GameData, null, ServiceRegistry.DesignerPage.GameCanvas);
            TimerHelper.Instance.Start(ServiceRegistry.DesignerPage.SwPage.GameData.GameRemainTime);
        }
        void GameCanvasMouseMove(object sender, MouseEventArgs e)
        {
            // The pointer position is taken relative to GameCanvas, so the launcher angle is
            // computed in canvas coordinates.
            var point = e.GetPosition(ServiceRegistry.DesignerPage.GameCanvas);
            ((ChoiceHelper)this.CurrentHelper).SetMachineAngle(ServiceRegistry.DesignerPage.GameCanvas, point);
        }
        public override void ChangeGameStyle(string templateId)
        {
            // Both history operations go into one list so a single undo reverts the style id and
            // the page background together.
            var lst = new List<OperaterParamBase>();
            var config = GameCacheHelper.Instance.GetConfigById(SWGameType.Choice, templateId) as SWChoiceConfig;
            // The old template id is read before SetGameData overwrites it.
            var oldId = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            var newGameData = CurrentHelper.GetGameDataByConfig(config) as SWChoiceGameData;
            // Style values are copied into the existing page data, not swapped in as a new object,
            // so fields it does not copy keep their values.
            SetGameData(newGameData);
            //记录游戏样式变更
            lst.Add(new ChangeGameStyleOperaterParam() { OldAttribute = oldId, NewAttribute = templateId });
            // Changes the page background to the template's image and returns the matching history
            // operation for the same list.
            lst.Add(ChangePageBgWithHistory(config.BackgroundImg));
            ((ChoiceHelper)this.CurrentHelper).ResetStyle(ServiceRegistry.DesignerPage.GameCanvas);

            ServiceRegistry.HistoryHelper.AddHistory(lst);
        }
        /// <summary>
        /// Replays a style change from history the same way as ChangeGameStyle, but records
        /// nothing, so undo and redo add no new entries.
        /// </summary>
        public override void ChangeGameStyleHistory(string templateId)
        {
            var config = GameCacheHelper.Instance.GetConfigById(SWGameType.Choice, templateId) as SWChoiceConfig;
            var newGameData = CurrentHelper.GetGameDataByConfig(config) as SWChoiceGameData;
            SetGameData(newGameData);
            ((ChoiceHelper)this.CurrentHelper).ResetStyle(ServiceRegistry.DesignerPage.GameCanvas);
        }
        SWChoiceGameData SetGameData(SWChoiceGameData newGameData)
        {
            // The page data is mutated in place; callers must ensure it is SWChoiceGameData.
            var page = ServiceRegistry.DesignerPage.SwPage.GameData as SWChoiceGameData;
            page.StrGameConfigId = newGameData.StrGameConfigId;
            page.BackgroundImg = newGameData.BackgroundImg;
            //更新游戏难度
            page.GameLevel = newGameData.GameLevel;
            page.StrBgmPath = newGameData.StrBgmPath;
            page.StrRightMusicPath = newGameData.StrRightMusicPath;
            page.StrWrongMusicPath = newGameData.StrWrongMusicPath;
            page.StrBulletoutMusicPath = newGameData.StrBulletoutMusicPath;
            // The answer, bullet and machine objects are assigned by reference, so the page shares
            // them with the template-built data.
            page.Answerinfo = newGameData.Answerinfo;
            page.BulletInfo = newGameData.BulletInfo;
            page.MachineInfo = newGameData.MachineInfo;
            page.Answerinfo2 = newGameData.Answerinfo2;
            page.Answerinfo3 = newGameData.Answerinfo3;
            page.Answerinfo4 = newGameData.Answerinfo4;
            //统一问题的图片信息
            page.TitleInfo.StrImagePath = newGameData.TitleInfo.StrImagePath;
            page.TitleInfo.DblWidth = newGameData.TitleInfo.DblWidth;
            page.TitleInfo.DblHeight = newGameData.TitleInfo.DblHeight;
            page.TitleInfo.DblFontSize = newGameData.TitleInfo.DblFontSize;
            page.TitleInfo.FontColor = newGameData.TitleInfo.FontColor;
            page.TitleInfo.DblItemFontSize = newGameData.TitleInfo.DblItemFontSize;
            page.TitleInfo.ItemFontColor = newGameData.TitleInfo.ItemFontColor;

            page.StrGameConfigPath = newGameData.StrGameConfigPath;
            //游戏倒计时
            page.GameRemainTime = CommonHelper.Instance.GetGameTime(page.Type, page.GameLevel);
            // The callers shown ignore the return value.
            return page;
        }
    }
}
