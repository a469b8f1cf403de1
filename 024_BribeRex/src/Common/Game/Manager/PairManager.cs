/*
 * Runs the drag-and-drop pairing game on a designer page, where answer cards are dragged onto drop
 * slots placed beside question cards. Activate builds one drop rectangle per question card and
 * shows hint adorners on them. DragItem, DragItemStrat and DragItemCompeleted then share the
 * rectangles, the currently hovered question and the adorner manager to highlight, place and snap
 * answers. Completion, showing answers and reset work on the canvas children directly. Template
 * and style changes record undo entries that the matching History methods replay. Most layout,
 * audio and overlay work is delegated to the PairHelper in CurrentHelper.
 */
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Adorners;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BribeRex.Common.Game.Manager
{
    /// <summary>
    /// 定义知识配对游戏的业务
    /// </summary>
    public class PairManager : GameManager
    {
        #region 拖放辅助
        /// <summary>
        /// Drop slot of each question card, keyed by the card and filled only by GetAllQuestionRect
        /// during Activate, so slots follow the card positions at activation time.
        /// </summary>
        Dictionary<PairQuestionItem, Rect> dropRects;
        /// <summary>
        /// Question whose drop slot the dragged answer currently overlaps, or null; DragItem sets
        /// it and DragItemCompeleted reads and clears it in Teaching mode.
        /// </summary>
        PairQuestionItem currentOverDI;
        /// <summary>
        /// True from Activate until the first drag starts, when the hint adorners placed on every
        /// slot are removed.
        /// </summary>
        bool isFirstDrag;

        /// <summary>
        /// Created in Activate and set to null in HangUp, so the drag handlers that use it need the
        /// page to be active.
        /// </summary>
        PairAdornerManager pairAdornerManager;
        #endregion

        /// <summary>
        /// 游戏业务的类型
        /// </summary>
        public PairManager()
        {
            // Every delegated layout, audio and overlay call in this class goes through this
            // helper.
            CurrentHelper = new PairHelper();
        }

        /// <summary>
        /// 预知识讲解模式下初始化游戏页面
        /// </summary>
        /// <param name="gameData">当前游戏的数据</param>
        /// <param name="designerPage">设计面的父容器</param>
        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialPrepare(gameData, designerPage);
        }

        /// <summary>
        /// 教学模式下初始化设计页面
        /// </summary>
        /// <param name="gameData">当前页面的数据</param>
        /// <param name="designerPage">设计面的父容器</param>
        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            // The teaching layout is built on the game canvas after the base initialisation has
            // run.
            CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }

        /// <summary>
        /// 通过游戏模板创建游戏
        /// </summary>
        /// <param name="config">游戏模板</param>
        /// <returns>游戏</returns>
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            return CurrentHelper.GetGameDataByConfig(config);
        }

        /// <summary>
        /// 通过游戏模板创建一组游戏控件的数据
        /// </summary>
        /// <param name="_config">游戏控件数据</param>
        /// <param name="_gameData">游戏数据</param>
        /// <param name="pageSize">页面的宽高</param>
        /// <returns>一组游戏控件的数据</returns>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // The config must be a pair config, or an exception is thrown; the original config,
            // not the cast, is then passed on to the helper.
            SWPairConfig scc = _config as SWPairConfig;
            if (scc == null)
            {
                throw new Exception("初始化知识配对游戏时，数据转换失败");
            }
            return CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }

        /// <summary>
        /// 保存游戏的动作
        /// </summary>
        /// <param name="gameData">当前设计页游戏游戏的数据</param>
        /// <param name="saveAction">保存的方法</param>
        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            base.SaveGame(gameData, saveAction);

            #region 一些特殊操作
            SWPairGameData gd = gameData as SWPairGameData;
            // The save callback is called with false and the current drop sound path, and the path
            // it returns replaces the stored one.
            gd.StrDropMusicPath = saveAction.Invoke(false, gd.StrDropMusicPath);
            #endregion
        }

        /// <summary>
        /// 导入游戏的动作
        /// </summary>
        /// <param name="gameData">当前设计页游戏游戏的数据</param>
        /// <param name="strDocPath">保存元素资源文件的文件夹路径</param>
        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            base.ImportGame(gameData, strDocPath);
            #region 一些特殊操作
            SWPairGameData gd = gameData as SWPairGameData;
            // The stored drop sound path is joined to the import folder so the sound can be found
            // after import.
            gd.StrDropMusicPath = IOHelper.Instance.CombinePath(strDocPath, gd.StrDropMusicPath);
            #endregion
        }

        /// <summary>
        /// 页面激活
        /// </summary>
        /// <param name="designerPage">被激活的设计页</param>
        public override void Activate(DesignerPage designerPage)
        {
            base.Activate(designerPage);
            #region 一些特殊操作
            // Drop rectangles are built right after the helper activates the canvas and from the
            // question cards present at that moment.
            CurrentHelper.Activate(designerPage.GameCanvas, designerPage.SwPage.GameData);
            GetAllQuestionRect();
            pairAdornerManager = new PairAdornerManager();
            // A new adorner manager and a true first-drag flag make each activation start with
            // fresh hint adorners.
            isFirstDrag = true;

            // The background of the first answer card on the canvas is used as the hint image for
            // every drop slot.
            SWPairAnswer answer = ServiceRegistry.DesignerCanvas.Children.OfType<PairAnswerItem>().FirstOrDefault().SwElement as SWPairAnswer;
            if (answer != null && dropRects.Count > 0)
            {
                foreach (KeyValuePair<PairQuestionItem, Rect> item in dropRects)
                {
                    // One temporary hint adorner is added per drop slot; DragItemStrat removes
                    // them all on the first drag.
                    pairAdornerManager.AddPairTempAdorner(ServiceRegistry.DesignerPage.GameCanvas, answer.StrBackgroundKey, item.Value);
                }
            }
            #endregion

        }

        /// <summary>
        /// 页面挂起
        /// </summary>
        /// <param name="designerPage">被挂起的页面</param>
        public override void HangUp(DesignerPage designerPage)
        {
            base.HangUp(designerPage);
            #region 一些特殊操作
            CurrentHelper.HangUp(designerPage.GameCanvas, designerPage.SwPage.GameData);
            // The hint adorners are removed before the manager is dropped, so they do not stay on
            // the canvas after the page is hung up.
            pairAdornerManager.RemovePairTempAdorner();
            pairAdornerManager = null;
            #endregion
        }

        /// <summary>
        /// 游戏通过路由和事件的形式，加载到游戏模板中
        /// </summary>
        public override void RegistryGame()
        {
            base.RegistryGame();
            // Event handlers are wired after the base registration.
            InitialEvent();
        }

        #region 处理一些通用事件
        /// <summary>
        /// 订阅游戏控制类事件
        /// </summary>
        protected override void InitialEvent()
        {
            base.InitialEvent();
            // Plain assignment replaces any handler set before, so only this manager responds to
            // these game events.
            GameEventCenter.Instance.ShowAnswer = ShowAnser;
            GameEventCenter.Instance.ResetGame = ResetGame;
        }

        /// <summary>
        /// Checks every question, turns on the all-right panel only if all are correct and closes
        /// the answer button in every case.
        /// </summary>
        public void ShowAnser()
        {
            #region 一些特殊操作
            var qs = ServiceRegistry.DesignerCanvas.Children.OfType<PairQuestionItem>();
            bool isCorrects = true;
            // The music setting is read once, before the loop.
            bool isPlay = IsPlayMusic();

            //每个题目进行判定
            foreach (var item in qs)
            {
                // Each wrong question clears the flag and, when music is on, plays the wrong
                // sound, so two wrong questions trigger two plays.
                if (!item.CheckAnswer())
                {
                    //答案错误关闭好评
                    isCorrects = false;
                    if (isPlay)
                    {
                        CurrentHelper.PlayAudio(ServiceRegistry.DesignerPage.SwPage.GameData.StrWrongMusicPath);
                    }
                }
            }

            //正确的话，会显示通关
            if (isCorrects)
            {
                // With no questions on the canvas the flag stays true and the all-right panel is
                // shown.
                CurrentHelper.ShowUCAllRight(ServiceRegistry.DesignerPage.GameCanvas);
            }

            CurrentHelper.CloseUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
            #endregion
        }

        /// <summary>
        /// Shuffles the home positions among the visible answer cards, resets every visible answer
        /// and question, then removes the answer button and all-right panel.
        /// </summary>
        public override void ResetGame()
        {
            #region 一些特殊操作
            // Cards with IsAnimationHidden set take no part in the shuffle or the reset.
            var ansers = ServiceRegistry.DesignerCanvas.Children.OfType<PairAnswerItem>().Where(p => p.IsAnimationHidden == false);
            List<Vector> vecs = new List<Vector>();
            foreach (var item in ansers)
            {
                var switem = item.SwElement as SWPairAnswer;
                if (switem != null)
                {
                    // Each answer's home position (DblOldX, DblOldY) is collected; this is where
                    // Reset puts the card back.
                    vecs.Add(new Vector(switem.DblOldX, switem.DblOldY));
                }
            }
            // Sorting by fresh random Guids shuffles the list; for example homes A, B, C may come
            // back as C, A, B, so each card gets another card's home.
            vecs = vecs.OrderBy<Vector, Guid>(p => Guid.NewGuid()).ToList();
            int i = 0;
            // The query is evaluated again here, so cards are visited in the same order as in the
            // first loop and take the shuffled positions by index.
            foreach (var item in ansers)
            {
                var switem = item.SwElement as SWPairAnswer;
                switem.DblOldX = vecs[i].X;
                switem.DblOldY = vecs[i].Y;
                item.Reset();
                i++;
            }
            var questions = ServiceRegistry.DesignerCanvas.Children.OfType<PairQuestionItem>().Where(p => p.IsAnimationHidden == false);
            foreach (var item in questions)
            {
                item.Reset();
            }

            RemoveUC();
            #endregion
        }

        public override void CloseGame()
        {
            base.CloseGame();
            // Background music is stopped after the base close logic runs.
            CurrentHelper.StopBgm();
        }

        /// <summary>
        /// Opens the helper's edit window on clones of the page's game items and, unless it returns
        /// null, replaces the items and records one undo entry.
        /// </summary>
        public override void EditGame()
        {
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData;
            List<SWGameItemBase> oldEntity = new List<SWGameItemBase>();
            List<SWGameItemBase> newEntity = new List<SWGameItemBase>();
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach(p =>
            {
                var item = p as SWGameItemBase;
                if (item != null)
                {
                    oldEntity.Add(item);
                    // The editor works on clones, so the originals stay untouched when the edit is
                    // cancelled and can be stored as the undo state.
                    newEntity.Add(item.Clone(false) as SWGameItemBase);
                }
            });
            var lstResult = CurrentHelper.EditGame(gameData, newEntity, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight), ServiceRegistry.WinBase);
            if (lstResult == null)
            {
                // A null result means the edit produced nothing, so the page and history are left
                // unchanged.
                return;
            }
            // A separate list instance is stored in history so it does not share the list object
            // passed to CreateGameItem.
            List<SWGameItemBase> newEntityHistory = new List<SWGameItemBase>(lstResult);
            ServiceRegistry.DesignerPage.RemoveGameItem(oldEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(lstResult);

            ServiceRegistry.HistoryHelper.AddHistory(new BribeRex.HistoryCenter.OperaterParameter.Game.EditGameOperaterParam()
            {
                OldEntity = oldEntity,
                NewEntity = newEntityHistory
            });
        }

        /// <summary>
        /// Switches to another template: rebuilds the game data, changes the page background and
        /// restyles and relays out all question and answer cards, collecting one history entry for
        /// each change.
        /// </summary>
        public override void ChangeGameStyle(string templateId)
        {
            List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase> lstHistory = new List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase>();
            string strTemplateOld = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.Pair, templateId) as SWPairConfig;
            // The game data is replaced by fresh data built from the new template, so per-game
            // settings now come from that template.
            ServiceRegistry.DesignerPage.SwPage.GameData = CurrentHelper.GetGameDataByConfig(scc);

            lstHistory.Add(ChangePageBgWithHistory(scc.BackgroundImg));

            Size pageSize = new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight);

            var questionItems = ServiceRegistry.DesignerCanvas.Children.OfType<PairQuestionItem>().ToList();
            // New question positions come from the helper from the number of question cards and
            // the page size.
            ChangeQuestionStyleWithHistory(questionItems, lstHistory, scc, pageSize);

            var answerItems = ServiceRegistry.DesignerCanvas.Children.OfType<PairAnswerItem>().ToList();
            ChangeAnswerStyleWithHistory(answerItems, lstHistory, scc, pageSize);

            // The template change itself is recorded last, with the old and new template ids, and
            // ChangeGameStyleHistory replays it.
            lstHistory.Add(new BribeRex.HistoryCenter.OperaterParameter.Game.ChangeGameStyleOperaterParam()
            {
                OldAttribute = strTemplateOld,
                NewAttribute = templateId
            });

            // All entries collected above are passed together in a single AddHistory call.
            ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
        }

        /// <summary>
        /// Applies a chosen image to each selected question or answer card, keeping its size and
        /// position, and records the old and new style of each card.
        /// </summary>
        public override void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase> lstHistory = new List<BribeRex.HistoryCenter.OperaterParameter.OperaterParamBase>();
            var items = ServiceRegistry.Selection.OfType<DesignerItem>();

            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.Pair, propertyImg.StrTemplateId) as SWPairConfig;
            foreach (var item in items)
            {
                // Selected items that are neither answers nor questions are skipped and get no
                // history entry.
                if (!(item.SwElement is SWPairAnswer || item.SwElement is SWPairQuestion))
                {
                    continue;
                }
                var se = item.SwElement as SWGameItemBase;
                SWPairImageInfo piSet = new SWPairImageInfo()
                {
                    DblFontSize = se.DblTextFontSize,
                    FontColor = se.TextForeground,
                    ContentHorizontal = se.TextHorizontal,
                    ContentVertical = se.TextVertical,
                    ContentMargin = se.TextMargin,
                    StrImagePath = se.StrBackgroundKey,
                    DblHeight = se.DblHeight,
                    DblWidth = se.DblWidth,
                    DblX = se.DblX,
                    DblY = se.DblY
                };

                // The new style takes its image from the chosen property and its text settings
                // from the template's TitleInfo, for questions and answers alike, while size and
                // position stay the same.
                SWPairImageInfo piGet = new SWPairImageInfo()
                {
                    DblFontSize = scc.TitleInfo.DblFontSize,
                    FontColor = scc.TitleInfo.FontColor,
                    ContentHorizontal = scc.TitleInfo.ContentHorizontal,
                    ContentVertical = scc.TitleInfo.ContentVertical,
                    ContentMargin = scc.TitleInfo.ContentMargin,
                    StrImagePath = propertyImg.StrImagePath,
                    DblHeight = se.DblHeight,
                    DblWidth = se.DblWidth,
                    DblX = se.DblX,
                    DblY = se.DblY
                };

                var answer = item.SwElement as SWPairAnswer;
                if (answer != null)
                {
                    // Answers also carry their home position, so replaying either style leaves it
                    // where it was.
                    piSet.DblOldX = answer.DblOldX;
                    piSet.DblOldY = answer.DblOldY;

                    piGet.DblOldX = answer.DblOldX;
                    piGet.DblOldY = answer.DblOldY;
                }

                se.StrBackgroundKey = piGet.StrImagePath;
                se.DblTextFontSize = piGet.DblFontSize;
                se.TextForeground = piGet.FontColor;
                se.TextHorizontal = piGet.ContentHorizontal;
                se.TextVertical = piGet.ContentVertical;
                se.TextMargin = piGet.ContentMargin;

                // The visual source is refreshed after the element's background key has been
                // changed.
                item.SetSource(se.StrBackgroundKey);

                lstHistory.Add(new BribeRex.HistoryCenter.OperaterParameter.Game.ChangeGameDIBgOperaterParam()
                {
                    ID = item.ID,
                    OldStyle = piSet,
                    NewStyle = piGet.Clone()
                });
            }

            // History is only written when at least one card was changed.
            if (lstHistory.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
            }
        }

        /// <summary>
        /// Undo and redo of EditGame: removes one list of items and creates the other, with the
        /// caller choosing which list is old and which new.
        /// </summary>
        public override void EditGameHistory(List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            ServiceRegistry.DesignerPage.RemoveGameItem(oldLstEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(newLstEntity);
        }

        public override void ChangeGameDIStyleHistory(Guid id, GameImageInfo info)
        {
            // An item no longer on the canvas is ignored.
            var di = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (di == null)
            {
                return;
            }

            var swAnswer = di.SwElement as SWPairAnswer;
            if (swAnswer != null)
            {
                // The info is expected to be the SWPairImageInfo that ChangeGameDIStyle or the
                // restyle methods stored.
                var pairSet = info as SWPairImageInfo;

                swAnswer.DblHeight = pairSet.DblHeight;
                swAnswer.DblWidth = pairSet.DblWidth;
                swAnswer.DblX = pairSet.DblX;
                swAnswer.DblY = pairSet.DblY;
                // For answers the home position is restored too, so a later reset returns the card
                // to the recorded spot.
                swAnswer.DblOldX = pairSet.DblOldX;
                swAnswer.DblOldY = pairSet.DblOldY;

                // The base ChangeGameStyle applies the text and image settings from the info, and
                // SetSource then shows the updated background.
                ChangeGameStyle(swAnswer, info);
                di.SetSource(swAnswer.StrBackgroundKey);

                return;
            }

            var swQuestion = di.SwElement as SWPairQuestion;
            if (swQuestion != null)
            {
                var setInfo = info as SWPairImageInfo;

                // Questions have no home position, so only size and position are restored.
                swQuestion.DblHeight = setInfo.DblHeight;
                swQuestion.DblWidth = setInfo.DblWidth;
                swQuestion.DblX = setInfo.DblX;
                swQuestion.DblY = setInfo.DblY;

                ChangeGameStyle(swQuestion, info);
                di.SetSource(swQuestion.StrBackgroundKey);
            }
        }

        /// <summary>
        /// Replays a template switch by rebuilding the game data only; card styles and background
        /// are restored by their own history entries.
        /// </summary>
        public override void ChangeGameStyleHistory(string templateId)
        {
            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.Pair, templateId) as SWPairConfig;
            ServiceRegistry.DesignerPage.SwPage.GameData = CurrentHelper.GetGameDataByConfig(scc);
        }
        #endregion

        #region 拖动事件
        /// <summary>
        /// 拖动的DesignerItem开始拖动
        /// </summary>
        /// <param name="di">拖动的DesignerItem元素</param>
        public override void DragItemStrat(DesignerItem di)
        {
            // In AssistTest mode dragging only moves cards; no game logic runs.
            if (StartupManager.Instance.Mode == AppStartupMode.AssistTest)
            {
                return;
            }

            // Once the game is completed, moving a card again removes the answer button and
            // all-right panel.
            if (((ServiceRegistry.DesignerPage.SwPage.GameData as SWPairGameData).IsCompletedGame))
            {
                RemoveUC();
            }

            if (isFirstDrag)
            {
                isFirstDrag = false;
                // The hint adorners from Activate disappear on the first drag of the activation.
                pairAdornerManager.RemovePairTempAdorner();
            }
        }

        /// <summary>
        /// 拖动的DesignerItem正在拖动
        /// </summary>
        /// <param name="di">拖动的DesignerItem元素</param>
        /// <param name="rec">位置</param>
        /// <param name="touchPoint">触控点的位置</param>
        public override void DragItem(DesignerItem di, Rect rec, Point? touchPoint = null)
        {
            // Hover feedback is only given outside AssistTest mode.
            if (StartupManager.Instance.Mode == AppStartupMode.AssistTest)
            {
                return;
            }
            // Without drop rectangles, for example before Activate has run, there is nothing to
            // hover.
            if (dropRects == null)
            {
                return;
            }
            // The dragged answer's background is used below as the preview image in the drop
            // adorner.
            SWPairAnswer answer = di.SwElement as SWPairAnswer;

            //首先查找之前拖动到哪个框上面，有之前的情况进行移除
            if (currentOverDI != null && dropRects.Keys.Contains(currentOverDI))
            {
                // While the card still overlaps the same slot nothing changes, so the adorner is
                // not rebuilt on every move.
                if (rec.IntersectsWith(dropRects[currentOverDI]))
                {
                    return;
                }
                // On leaving a slot its preview adorner is removed and the question is told the
                // answer has left.
                pairAdornerManager.RemovePairAdorner(ServiceRegistry.DesignerPage.GameCanvas);
                currentOverDI.MoveLeaveCurrentAnswer();
                currentOverDI = null;
            }
            // The first slot in dictionary order that overlaps the card wins; the loop stops there
            // even if other slots also overlap.
            foreach (var item in dropRects)
            {
                if (item.Value.IntersectsWith(rec))
                {
                    currentOverDI = item.Key;
                    // When MoveOverCurrentAnswer returns false, the adorner previews the answer
                    // image on the slot.
                    if (!currentOverDI.MoveOverCurrentAnswer(di as PairAnswerItem))
                    {
                        //无答案显示的话，进行显示Adorner
                        pairAdornerManager.AddPairAdorner(ServiceRegistry.DesignerPage.GameCanvas, answer.StrBackgroundKey, item.Value);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 拖动的DesignerItem完成拖动
        /// </summary>
        /// <param name="di">拖动的DesignerItem元素</param>
        public override void DragItemCompeleted(DesignerItem di)
        {
            // Only Teaching mode places and judges answers; AssistTest mode only stores new home
            // positions.
            if (StartupManager.Instance.Mode == AppStartupMode.Teaching)
            {
                // The hover preview is removed whether or not the card ended over a slot.
                pairAdornerManager.RemovePairAdorner(ServiceRegistry.DesignerPage.GameCanvas);
                if (currentOverDI != null)
                {
                    if (IsPlayMusic())
                    {
                        SWPairGameData pairGameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWPairGameData;
                        if (pairGameData != null)
                        {
                            // The drop sound plays before the answer is assigned and snapped.
                            CurrentHelper.PlayAudio(pairGameData.StrDropMusicPath);
                        }
                    }

                    // The answer is bound to the hovered question first, and AutoAdsorb then moves
                    // the card into that question's slot.
                    currentOverDI.SetCurrentAnswer(di as PairAnswerItem);
                    AutoAdsorb(di);

                    //判定是否可以显示通关
                    if (IsCompeleted())
                    {
                        // When every question holds an answer the answer button appears and the
                        // game is marked complete, which DragItemStrat checks on the next drag.
                        CurrentHelper.ShowUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
                        (ServiceRegistry.DesignerPage.SwPage.GameData as SWPairGameData).IsCompletedGame = true;
                    }
                }
                // Cleared in every case so the next drag starts with no hovered question.
                currentOverDI = null;
            }
            else if (StartupManager.Instance.Mode == AppStartupMode.AssistTest)
            {
                //记录DesignerItem的新的位置信息
                foreach (var item in ServiceRegistry.Selection.OfType<PairAnswerItem>())
                {
                    SWPairAnswer pair = item.SwElement as SWPairAnswer;
                    if (pair != null)
                    {
                        // The dropped position becomes the card's home position, which ResetGame
                        // shuffles and Reset returns the card to.
                        pair.DblOldX = pair.DblX;
                        pair.DblOldY = pair.DblY;
                    }
                }
            }
        }
        #endregion

        #region 仅用于知识讲解模式下的显示
        /// <summary>
        /// 根据游戏确定是否还有题目未完成
        /// </summary>
        private bool IsCompeleted()
        {
            // True only when no question lacks an answer, which includes a canvas with no
            // questions at all.
            if (ServiceRegistry.DesignerCanvas.Children.OfType<PairQuestionItem>().Any(p => !(p.IsHasAnswer())))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 移除知识讲解模式的独有控件
        /// </summary>
        private void RemoveUC()
        {
            // Both overlays are closed together so neither stays when the board is changed or
            // reset.
            CurrentHelper.CloseUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
            CurrentHelper.CloseUCAllRight(ServiceRegistry.DesignerPage.GameCanvas);
        }
        #endregion

        #region 拖放的辅助方法
        /// <summary>
        /// 获取所有题目的范围
        /// </summary>
        private void GetAllQuestionRect()
        {
            // The dictionary is rebuilt on each call; if the game data is not pair data it stays
            // empty and no slot can be hovered.
            dropRects = new Dictionary<PairQuestionItem, Rect>();
            var _gameDate = ServiceRegistry.DesignerPage.SwPage.GameData as SWPairGameData;
            if (_gameDate != null)
            {
                var lst = ServiceRegistry.DesignerCanvas.Children.OfType<PairQuestionItem>();
                foreach (var item in lst)
                {
                    // Canvas items whose element is not a question get no slot.
                    if (item.SwElement is SWPairQuestion)
                    {
                        Rect rec = new Rect();
                        // The drop slot sits beside the question card on the side named by
                        // TitleDirection and reaches DblInsertOffset into the card. For example,
                        // with Bottom, a card at (100,50) sized 200x80, a drop rect of 120x60 and
                        // an offset of 10: X = 100 + (200-120)/2 = 140 and Y = 50 + 80 - 10 = 120.
                        switch (_gameDate.TitleDirection)
                        {
                            case SWGameDirection.Bottom:
                                rec.X = item.SwElement.DblX + (item.SwElement.DblWidth - _gameDate.DropRect.Width) / 2;
                                rec.Y = item.SwElement.DblY + item.SwElement.DblHeight - _gameDate.DblInsertOffset;
                                break;
                            case SWGameDirection.Top:
                                rec.X = item.SwElement.DblX + (item.SwElement.DblWidth - _gameDate.DropRect.Width) / 2;
                                // With Top, the slot's bottom edge reaches DblInsertOffset down
                                // into the card's top.
                                rec.Y = item.SwElement.DblY + _gameDate.DblInsertOffset - _gameDate.DropRect.Height;
                                break;
                            case SWGameDirection.Left:
                                // With Left, the slot's right edge reaches DblInsertOffset into
                                // the card's left side.
                                rec.X = item.SwElement.DblX + _gameDate.DblInsertOffset - _gameDate.DropRect.Width;
                                rec.Y = item.SwElement.DblY + (item.SwElement.DblHeight - _gameDate.DropRect.Height) / 2;
                                break;
                            case SWGameDirection.Right:
                                // With Right, the slot starts DblInsertOffset before the card's
                                // right edge; for any other direction X and Y stay 0.
                                rec.X = item.SwElement.DblX + item.SwElement.DblWidth - _gameDate.DblInsertOffset;
                                rec.Y = item.SwElement.DblY + (item.SwElement.DblHeight - _gameDate.DropRect.Height) / 2;
                                break;
                        }
                        // Every slot has the same size, taken from the game data's DropRect.
                        rec.Width = _gameDate.DropRect.Width;
                        rec.Height = _gameDate.DropRect.Height;
                        dropRects.Add(item, rec);
                    }
                }
            }
        }
        /// <summary>
        /// 自动根据题目的位置吸附
        /// </summary>
        /// <param name="answerDI">答案元素对象</param>
        private void AutoAdsorb(DesignerItem answerDI)
        {
            // Snaps the answer card into the current question's slot, centred across the slot and
            // aligned to its outer edge.
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWPairGameData;
            if (gameData != null)
            {
                switch (gameData.TitleDirection)
                {
                    case SWGameDirection.Bottom:
                        // currentOverDI must still be a key of dropRects here, or the indexer throws.
                        // The caller only reaches this point after setting an answer on a question
                        // found in dropRects.
                        answerDI.SwElement.DblX = dropRects[currentOverDI].X - (answerDI.SwElement.DblWidth - dropRects[currentOverDI].Width) / 2;
                        // With Bottom, a slot at (140,120) sized 120x60 and a card 160x70 give X =
                        // 140 - (160-120)/2 = 120 and Y = 120, so card and slot share their top
                        // edge.
                        answerDI.SwElement.DblY = dropRects[currentOverDI].Y;
                        break;
                    case SWGameDirection.Top:
                        answerDI.SwElement.DblX = dropRects[currentOverDI].X - (answerDI.SwElement.DblWidth - dropRects[currentOverDI].Width) / 2;
                        // With Top, the card's bottom edge matches the slot's bottom edge.
                        answerDI.SwElement.DblY = dropRects[currentOverDI].Y + dropRects[currentOverDI].Height - answerDI.SwElement.DblHeight;
                        break;
                    case SWGameDirection.Right:
                        // With Right, the card's left edge matches the slot's and it is centred
                        // vertically on it.
                        answerDI.SwElement.DblX = dropRects[currentOverDI].X;
                        answerDI.SwElement.DblY = dropRects[currentOverDI].Y - (answerDI.SwElement.DblHeight - dropRects[currentOverDI].Height) / 2;
                        break;
                    case SWGameDirection.Left:
                        // With Left, the card's right edge matches the slot's right edge.
                        answerDI.SwElement.DblX = dropRects[currentOverDI].X + dropRects[currentOverDI].Width - answerDI.SwElement.DblWidth;
                        answerDI.SwElement.DblY = dropRects[currentOverDI].Y - (answerDI.SwElement.DblHeight - dropRects[currentOverDI].Height) / 2;
                        break;
                }

            }
        }
        #endregion

        #region
        /// <summary>
        /// Moves each answer card to a template-given position with the template's answer style,
        /// recording its old and new style for undo.
        /// </summary>
        private void ChangeAnswerStyleWithHistory(List<PairAnswerItem> items, List<HistoryCenter.OperaterParameter.OperaterParamBase> lstHistory, SWPairConfig scc, Size pageSize)
        {
            // Positions come from the helper for the number of answer cards and the page size;
            // they are read by the same index j as the cards.
            var lstAnsers = CurrentHelper.GetAnswerPosition(scc, items.Count(), pageSize);
            int j = 0;
            foreach (var item in items)
            {
                var swItem = item.SwElement as SWPairAnswer;

                //1.修改前的值
                SWPairImageInfo piSet = new SWPairImageInfo()
                {
                    StrImagePath = swItem.StrBackgroundKey,
                    DblFontSize = swItem.DblTextFontSize,
                    FontColor = swItem.TextForeground,
                    ContentHorizontal = swItem.TextHorizontal,
                    ContentVertical = swItem.TextVertical,
                    ContentMargin = swItem.TextMargin,
                    DblHeight = swItem.DblHeight,
                    DblWidth = swItem.DblWidth,
                    DblX = swItem.DblX,
                    DblY = swItem.DblY,
                };
                // The old home position is kept so undo can restore where Reset sends the card.
                piSet.DblOldX = swItem.DblOldX;
                piSet.DblOldY = swItem.DblOldY;

                //2.修改的值
                SWPairImageInfo piGet = new SWPairImageInfo()
                {
                    DblFontSize = scc.AnswerInfo.DblFontSize,
                    FontColor = scc.AnswerInfo.FontColor,
                    ContentHorizontal = scc.AnswerInfo.ContentHorizontal,
                    ContentVertical = scc.AnswerInfo.ContentVertical,
                    ContentMargin = scc.AnswerInfo.ContentMargin,
                    DblHeight = scc.AnswerInfo.DblHeight,
                    DblWidth = scc.AnswerInfo.DblWidth,
                    DblX = lstAnsers[j].X,
                    DblY = lstAnsers[j].Y,
                    StrImagePath = scc.AnswerInfo.StrImagePath,
                };
                // The new layout position also becomes the card's home position.
                piGet.DblOldX = lstAnsers[j].X;
                piGet.DblOldY = lstAnsers[j].Y;

                swItem.DblTextFontSize = piGet.DblFontSize;
                swItem.TextForeground = piGet.FontColor;
                swItem.TextHorizontal = piGet.ContentHorizontal;
                swItem.TextVertical = piGet.ContentVertical;
                swItem.TextMargin = piGet.ContentMargin;
                swItem.DblHeight = piGet.DblHeight;
                swItem.DblWidth = piGet.DblWidth;
                swItem.DblX = piGet.DblX;
                swItem.DblY = piGet.DblY;
                swItem.DblOldX = piGet.DblOldX;
                swItem.DblOldY = piGet.DblOldY;
                swItem.StrBackgroundKey = piGet.StrImagePath;

                // The visual source is refreshed with the template's answer image after the
                // element is updated.
                item.SetSource(scc.AnswerInfo.StrImagePath);

                lstHistory.Add(new BribeRex.HistoryCenter.OperaterParameter.Game.ChangeGameDIBgOperaterParam()
                {
                    ID = item.ID,
                    OldStyle = piSet,
                    NewStyle = piGet,
                });

                j++;
            }
        }

        /// <summary>
        /// Same as the answer version but with the template's title style and positions, and
        /// without home positions, which questions do not have.
        /// </summary>
        private void ChangeQuestionStyleWithHistory(List<PairQuestionItem> items, List<HistoryCenter.OperaterParameter.OperaterParamBase> lstHistory, SWPairConfig scc, Size pageSize)
        {
            // Title positions are computed for the current number of question cards and read by
            // index j.
            var lstTitles = CurrentHelper.GetTitlePosition(scc, items.Count(), pageSize);
            int j = 0;
            foreach (var item in items)
            {
                var swItem = item.SwElement as SWPairQuestion;

                SWPairImageInfo piSet = new SWPairImageInfo()
                {
                    StrImagePath = swItem.StrBackgroundKey,
                    DblFontSize = swItem.DblTextFontSize,
                    FontColor = swItem.TextForeground,
                    ContentHorizontal = swItem.TextHorizontal,
                    ContentVertical = swItem.TextVertical,
                    ContentMargin = swItem.TextMargin,
                    DblHeight = swItem.DblHeight,
                    DblWidth = swItem.DblWidth,
                    DblX = swItem.DblX,
                    DblY = swItem.DblY,
                };

                //2.修改的值
                SWPairImageInfo piGet = new SWPairImageInfo()
                {
                    DblFontSize = scc.TitleInfo.DblFontSize,
                    FontColor = scc.TitleInfo.FontColor,
                    ContentHorizontal = scc.TitleInfo.ContentHorizontal,
                    ContentVertical = scc.TitleInfo.ContentVertical,
                    ContentMargin = scc.TitleInfo.ContentMargin,
                    DblHeight = scc.TitleInfo.DblHeight,
                    DblWidth = scc.TitleInfo.DblWidth,
                    DblX = lstTitles[j].X,
                    DblY = lstTitles[j].Y,
                    StrImagePath = scc.TitleInfo.StrImagePath,
                };

                swItem.DblTextFontSize = piGet.DblFontSize;
                swItem.TextForeground = piGet.FontColor;
                swItem.TextHorizontal = piGet.ContentHorizontal;
                swItem.TextVertical = piGet.ContentVertical;
                swItem.TextMargin = piGet.ContentMargin;
                swItem.DblHeight = piGet.DblHeight;
                swItem.DblWidth = piGet.DblWidth;
                swItem.DblX = piGet.DblX;
                swItem.DblY = piGet.DblY;
                swItem.StrBackgroundKey = piGet.StrImagePath;

                // The question image is refreshed after all element properties have been set.
                item.SetSource(scc.TitleInfo.StrImagePath);

                lstHistory.Add(new BribeRex.HistoryCenter.OperaterParameter.Game.ChangeGameDIBgOperaterParam()
                {
                    ID = item.ID,
                    OldStyle = piSet,
                    NewStyle = piGet,
                });

                j++;
            }
        }
        #endregion

    }
}
