/*
 * Runs the choice-type quiz game on a GameCanvas by opening and closing views through
 * LayoutFactory. A SWChoiceConfig becomes SWChoiceGameData with two players and a remaining time
 * derived from type and level. Play moves from the start view through the enabled area view with
 * timer and score, to the calc view and then the answer view. ClearGameLayout closes every view
 * the other methods show, so most steps clear first and then show the next screen. Pause,
 * continue, time-up and aiming are passed to the area view, so they expect InitGameLayout to have
 * shown it first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Choice;
using TalmeRen.Game.Common;
using TalmeRen.Game.Controls;
using TalmeRen.Game.UI;

namespace TalmeRen.Game.BAL.Helper
{
    public class ChoiceHelper : GameHelper
    {
        /// <summary>
        /// Preparing builds the same layout as StartGame but passes false, so the area and timer
        /// appear disabled until the game starts.
        /// </summary>
        public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
        {
            ClearGameLayout(gameData, canvas);
            InitGameLayout(gameData, canvas, false);
        }

        /// <summary>
        /// 创建讲解布局
        /// </summary>
        public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
        {
           LayoutFactory.Instance.ShowChoiceStartView(gameData, canvas);
        }

        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // Expects an SWChoiceConfig; the initializer below reads cfg directly.
            SWChoiceConfig cfg = config as SWChoiceConfig;
            // Two players are created, each with a new Guid per call, but only LstPlayer[0] gets a
            // score view in InitGameLayout.
            SWChoiceGameData data = new SWChoiceGameData
            {
                StrGameConfigId = cfg.StrTemplateId,
                Type = SWGameType.Choice,
                LstPlayer = new List<SWGamePlayer>() { new SWGamePlayer() { PlayerId = Guid.NewGuid() }, new SWGamePlayer() { PlayerId = Guid.NewGuid() } },
                BackgroundImg = cfg.BackgroundImg,
                GameLevel = cfg.Level,
                StrBgmPath = cfg.StrBgmPath,
                StrRightMusicPath = cfg.StrRightMusicPath,
                StrWrongMusicPath = cfg.StrWrongMusicPath,
                StrBulletoutMusicPath = cfg.StrBulletoutMusicPath,
                Answerinfo = cfg.Answerinfo,
                BulletInfo = cfg.BulletInfo, 
                TitleInfo = cfg.TitleInfo,
                MachineInfo = cfg.MachineInfo,
                Answerinfo2 = cfg.Answerinfo2,
                Answerinfo3 = cfg.Answerinfo3,
                Answerinfo4 = cfg.Answerinfo4,
                StrGameConfigPath = cfg.StrConfigPath,
            };
            // Set after the initializer because it reads data.Type and data.GameLevel, which the
            // initializer has just assigned.
            data.GameRemainTime = CommonHelper.Instance.GetGameTime(data.Type, data.GameLevel);
            return data;
        }

       
        public void ResetStyle(GameCanvas canvas)
        {
           LayoutFactory.Instance.GetChoiceAreaView(canvas).ResetStyle();
        }

        /// <summary>
        /// Choice games build no element list here; callers get null.
        /// </summary>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, System.Windows.Size pageSize)
        {
            return null;
        }

        public override (SWGameData, List<SWGameItemBase>) EditGame(SWGameData gameData, Size pageSize, Window owner)
        {
            // The cached config is edited in place: level and titles are copied from the running
            // data before the dialog opens.
            SWChoiceConfig cfg = GameCacheHelper.Instance.GetConfigByData(gameData) as SWChoiceConfig;
            SWChoiceGameData dataOld = gameData as SWChoiceGameData;
            cfg.Level = gameData.GameLevel;
            // Clear before AddRange replaces the config's titles with the current data's instead
            // of appending duplicates.
            cfg.TitleInfo.LstChildren.Clear();
            cfg.TitleInfo.LstChildren.AddRange(dataOld.TitleInfo.LstChildren);
            SWGameEdit edit = null;
            WinGameEidtBase win = WinFactory.Instance.CreateWinInstance(SWGameType.Choice, cfg, true, owner, edit);
            win.ShowDialog();
            // A dialog closed with anything but OK returns (null, null), so callers must treat
            // null as cancelled.
            if (win.Result != Entitys.WinEditCloseType.OK) { return (null, null); }
            // Builds fresh data from the edited config, which gives new player Guids. The second
            // tuple item is always null.
            SWChoiceGameData data = GetGameDataByConfig(cfg) as SWChoiceGameData;
            data.GameRemainTime = CommonHelper.Instance.GetGameTime(data.Type, data.GameLevel);
            // IsPlayMusic is not stored in the config, so it is carried over from the old data.
            data.IsPlayMusic = gameData.IsPlayMusic;

            return (data, null);
        }

        /// <summary>
        /// 初始化布局
        /// </summary>
        public override void InitGameLayout(SWGameData gameData, GameCanvas canvas, bool isEnabled)
        {
            // The null-conditional call skips Init when no area view is returned.
            LayoutFactory.Instance.ShowChoiceAreaView(gameData, canvas)?.Init(isEnabled);
            UserControls.UCTimer ucTimer = LayoutFactory.Instance.ShowTimerView(gameData, canvas);
            if (ucTimer != null)
            {
                ucTimer.IsEnabled = isEnabled;
                ucTimer.Margin = new Thickness(0, 0, 0, 0);
            }
            // The "LEFT" key must match the one ClearGameLayout passes to CloseScoreView, or the
            // score view would stay on the canvas.
            UserControls.UCScore ucScore = LayoutFactory.Instance.ShowScoreView("LEFT", gameData.LstPlayer[0], canvas);
            ucScore.VerticalAlignment = VerticalAlignment.Top;
            ucScore.HorizontalAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// 清理游戏布局
        /// </summary>
        public override void ClearGameLayout(SWGameData gameData, GameCanvas canvas)
        {
            // The base cleanup runs first, then every view this helper can open is closed,
            // whichever screen is showing.
            base.ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.CloseChoiceStartView(canvas);
            LayoutFactory.Instance.CloseTimerView(canvas);
            LayoutFactory.Instance.CloseScoreView("LEFT", canvas);
            LayoutFactory.Instance.CloseChoiceCalcView(canvas);
            LayoutFactory.Instance.CloseChoiceAnswerView(canvas);
            LayoutFactory.Instance.CloseChoiceAreaView(canvas);
        }

        public override void StartGame(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }

            // Clearing removes the start view left by the teaching layout before the enabled
            // layout is rebuilt.
            ClearGameLayout(gameData, canvas);
            InitGameLayout(gameData, canvas, true);
        }

        public override void PauseGame(GameCanvas canvas)
        {
            // Audio stops before pausing. ContinueGame restarts the background music only when
            // IsPlayMusic is set.
            AudioHelper.Instance.StopAudio();
            base.PauseGame(canvas);

            LayoutFactory.Instance.GetChoiceAreaView(canvas).PauseGame();
        }

        public override void ContinueGame(SWGameData gameData, GameCanvas canvas)
        {
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }
            base.ContinueGame(gameData, canvas);

            LayoutFactory.Instance.GetChoiceAreaView(canvas).ContinueGame();
        }

        public override void ResetGame(SWGameData gameData, GameCanvas canvas)
        {
            base.ResetGame(gameData, canvas);
            // A reset clears the whole layout and goes back to the start view, as the teaching
            // layout shows.
            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowChoiceStartView(gameData, canvas);
        }

        public override void TimesUp(SWGameData gameData, GameCanvas canvas)
        {
            // Only the area view reacts to time running out. Moving on to the calc or answer view
            // is left to the caller.
            LayoutFactory.Instance.GetChoiceAreaView(canvas).TimesUp();
        }


        public void ShowCalcView(SWGameData gameData, GameCanvas canvas)
        {
            // Audio is stopped and every view cleared, so only the calc view remains on the
            // canvas.
            AudioHelper.Instance.StopAudio();
            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowChoiceCalcView(gameData, canvas);
        }

        public override void ShowAnswer(SWGameData gameData, GameCanvas canvas, object parma = null)
        {
            base.ShowAnswer(gameData, canvas, null);
            // Clearing after the base call leaves only the answer view shown.
            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowChoiceAnswerView(gameData, canvas);
        }

        /// <summary>
        /// 倒计时警报
        /// </summary>
        public override void CountdownWarning(GameCanvas canvas)
        {
            base.CountdownWarning(canvas);
            // The null-conditional call covers screens where the timer view has already been
            // closed.
            LayoutFactory.Instance.GetTimerView(canvas)?.Warning();
        }

        /// <summary>
        /// 停止倒计时警报
        /// </summary>
        public override void StopCountdownWarning(GameCanvas canvas)
        {
            base.StopCountdownWarning(canvas);
            LayoutFactory.Instance.GetTimerView(canvas)?.StopWarning();
        }

        public void SetMachineAngle(GameCanvas canvas, Point point)
        {
            // The point is passed unchanged to the area view, which sets the machine angle from
            // it.
            LayoutFactory.Instance.GetChoiceAreaView(canvas).SetMachineAngle(point);
        }
    }
}
