/*
 * Drives the XiaoXiaoLe game on top of GameHelper. It builds game data from a config, makes one
 * positioned answer element for each character of the configured words, and switches the views on
 * a GameCanvas as the game goes through prepare, start, pause, continue, time-up, answer and
 * reset. Most state changes call ClearGameLayout first and then open the view for the new state.
 * EditGame writes the current data back into the cached config, shows the edit window, and only on
 * OK rebuilds data and elements from the edited config.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Elements.Game.InterFace;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.XiaoXiaoLe;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL.Adorners;
using TalmeRen.Game.Common;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Entitys;
using TalmeRen.Game.UI;
using TalmeRen.Game.UserControls;
using TalmeRen.Game.UserControls.GameContentArea.XiaoXiaoLe;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TalmeRen.Game.BAL.Helper
{
    public class XiaoXiaoLeHelper : GameHelper
    {
        public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
        {
            ClearGameLayout(gameData, canvas);

            InitGameLayout(gameData, canvas, false);
        }

        public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
        {
            LayoutFactory.Instance.ShowXiaoXiaoLeStartView(gameData, canvas);
        }

        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // The as-cast gives null for any other config type, so the first member access below
            // would throw NullReferenceException.
            var conf = config as SWXiaoXiaoLeConfig;

            #region 转化游戏

            // Each call makes two players with new Guids, so rebuilt data never keeps earlier
            // player ids.
            var gameData = new SWXiaoXiaoLeGameData()
            {
                StrGameConfigId = conf.StrTemplateId,
                Type = SWGameType.XiaoXiaoLe,
                LstPlayer = new List<SWGamePlayer>()
                {
                    new SWGamePlayer(){ PlayerId = Guid.NewGuid()},
                    new SWGamePlayer(){ PlayerId = Guid.NewGuid()}
                },
                BackgroundImg = conf.BackgroundImg,
                GameLevel = conf.Level,
                StrBgmPath = conf.StrBgmPath,
                StrRightMusicPath = conf.StrRightMusicPath,
                StrWrongMusicPath = conf.StrWrongMusicPath,
                PalaceImg = conf.PalaceImg,
                TipInfo = conf.TipInfo,
                CharacterInfo = conf.CharacterInfo,
                LstWords = conf.LstWords,
                StrGameConfigPath=conf.StrConfigPath
            };
            //初始化时间
            gameData.GameRemainTime = CommonHelper.Instance.GetGameTime(gameData.Type, gameData.GameLevel, gameData.LstWords.CharCount(), 0);
            #endregion

            return gameData;
        }
        /// <summary>
        /// Reads words from the config, not from the game data. A character that appears twice
        /// gives two separate elements, and every element gets the same CharacterInfo styling.
        /// </summary>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            SWXiaoXiaoLeConfig config = _config as SWXiaoXiaoLeConfig;
            SWXiaoXiaoLeGameData gameData = _gameData as SWXiaoXiaoLeGameData;

            if (config == null || gameData == null)
            {
                throw new Exception("初始化王者竞答游戏时，数据转换错误");
            }

            List<SWGameItemBase> lst = new List<SWGameItemBase>();

            config.LstWords.ForEach(word =>
            {
                foreach (char c in word.ToCharArray())
                {
                    var ele = SWElementFactory.Create(SWElementType.XiaoXiaoLeAnswer) as SWXiaoXiaoLeAnswer;

                    ele.StrBackgroundKey = config.CharacterInfo.StrImagePath;
                    ele.StrContent = c.ToString();
                    ele.DblWidth = config.CharacterInfo.DblWidth;
                    ele.DblHeight = config.CharacterInfo.DblHeight;
                    ele.TextHorizontal = config.CharacterInfo.ContentHorizontal;
                    ele.TextVertical = config.CharacterInfo.ContentVertical;
                    ele.TextMargin = config.CharacterInfo.ContentMargin;
                    ele.DblTextFontSize = config.CharacterInfo.DblFontSize;
                    ele.TextForeground = config.CharacterInfo.FontColor;

                    ele.StrSelectedPath = config.CharacterInfo.StrSelectedImagePath;
                    ele.DblSelectedWidth = config.CharacterInfo.DblSelectedWidth;
                    ele.DblSelectedHeight = config.CharacterInfo.DblSelectedHeight;

                    ele.StrRightImagePath = config.CharacterInfo.StrRightImagePath;
                    ele.DblRightWidth = config.CharacterInfo.DblRightWidth;
                    ele.DblRightHeight = config.CharacterInfo.DblRightHeight;
                    
                    lst.Add(ele);
                }
            });

            // Positions are set in place on the elements that were just made.
            ResetElementLocation(lst, pageSize);

            return lst;
        }
        /// <summary>
        /// Lays elements out in a grid centred on the page, using the first element's size for all
        /// of them. Despite the names, rowCount is the number of items per row and colCount is the
        /// number of rows. Example: width 1000 and element width 100 give elementWidth 140 and
        /// rowCount floor(960/140)=6; 14 elements give colCount ceil(14/6)=3; rowWidth 720, so each
        /// row starts at x=160 and steps 120. An empty list throws on lstElement[0].
        /// </summary>
        public override void ResetElementLocation(List<SWGameItemBase> lstElement, Size pageSize)
        {
            double horSpace = 20;
            double verSpace = 20;

            double elementWidth = lstElement[0].DblWidth + horSpace * 2;

            int rowCount = Math.Floor((pageSize.Width - verSpace * 2) / elementWidth).ToInt32();

            int colCount = Math.Ceiling(lstElement.Count.ToDouble() / rowCount).ToInt32();

            double rowWidth = rowCount * (lstElement[0].DblWidth + horSpace);

            double colHeight = colCount * (lstElement[0].DblHeight + horSpace * 2);

            double startY = (pageSize.Height - colHeight) / 2;

            int index = 0;

            for (int i = 0; i < colCount; i++)
            {
                double startX = (pageSize.Width - rowWidth) / 2;

                for (int j = 0; j < rowCount; j++)
                {
                    SWGameItemBase ele = lstElement[index];

                    ele.DblX = startX + horSpace;
                    ele.DblY = startY;

                    startX += ele.DblWidth + horSpace;

                    index++;

                    // Stops in the middle of a row once the last element is placed, so the last
                    // row may be partly filled.
                    if (index == lstElement.Count)
                    {
                        return;
                    }
                }

                // Row step is the element height plus 20; horSpace is also used as vertical
                // spacing.
                startY += lstElement[0].DblHeight + horSpace;
            }
        }

        /// <summary>
        /// Level and words are written into the cached config before the window opens, so they stay
        /// changed even when the edit is cancelled.
        /// </summary>
        public override (SWGameData, List<SWGameItemBase>) EditGame(SWGameData gameData, Size pageSize, Window owner)
        {
            var config = GameCacheHelper.Instance.GetConfigByData(gameData) as SWXiaoXiaoLeConfig;
            var tempGameData = gameData as SWXiaoXiaoLeGameData;

            config.Level = gameData.GameLevel;
            config.LstWords.Clear();
            config.LstWords.AddRange(tempGameData.LstWords);

            SWGameEdit record = null;
            var win = WinFactory.Instance.CreateWinInstance(SWGameType.XiaoXiaoLe, config, true, owner, record);
            win.ShowDialog();
            // Return and Close both count as cancel and give (null, null).
            if (win.Result != WinEditCloseType.OK)
            {
                return (null, null);
            }

            var newGameData = GetGameDataByConfig(config) as SWXiaoXiaoLeGameData;
            newGameData.GameRemainTime = CommonHelper.Instance.GetGameTime(newGameData.Type, newGameData.GameLevel, newGameData.LstWords.CharCount(), 0);
            // GetGameDataByConfig does not set IsPlayMusic, so it is carried over from the data
            // being edited.
            newGameData.IsPlayMusic = gameData.IsPlayMusic;

            List<SWGameItemBase> lst = GetLstSWElement(config, newGameData, pageSize);

            return (newGameData, lst);
        }
        /// <summary>
        /// isEnabled is false in the prepare layout and true when the game starts. The two players
        /// are read by index 0 and 1, which GetGameDataByConfig always creates. Only the timer
        /// result is null-checked.
        /// </summary>
        public override void InitGameLayout(SWGameData gameData, GameCanvas canvas, bool isEnabled)
        {
            UCTimer timerConation = LayoutFactory.Instance.ShowTimerView(gameData, canvas);

            if (timerConation != null)
            {
                timerConation.IsEnabled = isEnabled;
                timerConation.Margin = new Thickness();
            }

            UCScore scoreLeft = LayoutFactory.Instance.ShowScoreView("LEFT", gameData.LstPlayer[0], canvas);
            scoreLeft.VerticalAlignment = VerticalAlignment.Top;
            scoreLeft.HorizontalAlignment = HorizontalAlignment.Left;

            UCScore scoreRight = LayoutFactory.Instance.ShowScoreView("RIGHT", gameData.LstPlayer[1], canvas);
            scoreRight.VerticalAlignment = VerticalAlignment.Top;
            scoreRight.HorizontalAlignment = HorizontalAlignment.Right;

        }
        /// <summary>
        /// Closes every view that any state of this game can open, so callers can switch state
        /// without knowing which view is showing.
        /// </summary>
        public override void ClearGameLayout(SWGameData gameData, GameCanvas canvas)
        {
            base.ClearGameLayout(gameData, canvas);

            LayoutFactory.Instance.CloseXiaoXiaoLeStartView(canvas);
            LayoutFactory.Instance.CloseTimerView(canvas);
            LayoutFactory.Instance.CloseTitleView(canvas);
            LayoutFactory.Instance.CloseScoreView("LEFT", canvas);
            LayoutFactory.Instance.CloseScoreView("RIGHT", canvas);
            LayoutFactory.Instance.CloseXiaoXiaoLeCalcView(canvas);
            LayoutFactory.Instance.CloseXiaoXiaoLeAnswerView(canvas);
            LayoutFactory.Instance.CloseXiaoXiaoLeAreaView(canvas);
        }
        /// <summary>
        /// Area.StartGame runs last, after the timer and both score views have been created.
        /// </summary>
        public override void StartGame(SWGameData gameData, List<IAnswerImage> lstAnswerImage, GameCanvas canvas)
        {
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }

            ClearGameLayout(gameData, canvas);
            UCXiaoXiaoLeArea area = LayoutFactory.Instance.ShowXiaoXiaoLeAreaView(gameData, lstAnswerImage, canvas);

            InitGameLayout(gameData, canvas, true);

            area.StartGame();
        }
        /// <summary>
        /// Audio stops first. The area view is used without a null check, so pausing needs a
        /// running game area.
        /// </summary>
        public override void PauseGame(GameCanvas canvas)
        {
            AudioHelper.Instance.StopAudio();

            base.PauseGame(canvas);

            LayoutFactory.Instance.GetXiaoXiaoLeAreaView(canvas).PauseGame();
        }
        public override void ContinueGame(SWGameData gameData, GameCanvas canvas)
        {
            if (gameData.IsPlayMusic)
            {
                StartBgm(gameData.StrBgmPath, true);
            }
            
            base.ContinueGame(gameData, canvas);

            LayoutFactory.Instance.GetXiaoXiaoLeAreaView(canvas).ContinueGame();
        }
        /// <summary>
        /// Goes back to the same start view that CreateTeachingLayout shows.
        /// </summary>
        public override void ResetGame(SWGameData gameData, GameCanvas canvas)
        {
            base.ResetGame(gameData, canvas);

            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowXiaoXiaoLeStartView(gameData, canvas);
        }
        /// <summary>
        /// Replaces the game area with the scoring view once time runs out.
        /// </summary>
        public override void TimesUp(SWGameData gameData, GameCanvas canvas)
        {
            AudioHelper.Instance.StopAudio();

            base.TimesUp(gameData, canvas);
            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowXiaoXiaoLeCalcView(gameData, canvas);
        }

        /// <summary>
        /// The parma argument is ignored; base always gets null.
        /// </summary>
        public override void ShowAnswer(SWGameData gameData, GameCanvas canvas, object parma = null)
        {
            base.ShowAnswer(gameData, canvas, null);

            ClearGameLayout(gameData, canvas);
            LayoutFactory.Instance.ShowXiaoXiaoLeAnswerView(gameData, canvas);
        }

        public override void CountdownWarning(GameCanvas canvas)
        {
            base.CountdownWarning(canvas);

            // Does nothing when no timer view is on the canvas.
            LayoutFactory.Instance.GetTimerView(canvas)?.Warning();

        }

        public override void StopCountdownWarning(GameCanvas canvas)
        {
            base.StopCountdownWarning(canvas);

            LayoutFactory.Instance.GetTimerView(canvas)?.StopWarning();
        }
    }
}
