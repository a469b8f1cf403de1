/*
 * Runs a drag-to-classify game on the designer canvas: answer items are dragged onto question
 * items, and a drop counts as right when the answer's content is one of the question's DicAnswer
 * values. Layout, game data, audio, the connection-line effect and the final answer view are
 * handed to the ClassifyHelper made in the constructor. This class keeps the drag state that
 * DragItemStrat, DragItem and DragItemCompeleted share, and these must run in that order for each
 * drag. Style changes write straight to the item entities and gather their undo entries into one
 * list for HistoryHelper, and the matching History methods replay them.
 */
using GalaSoft.MvvmLight.Messaging;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Common;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Classify;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Game.Common;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BribeRex.Common.Game.Manager
{
    public class ClassifyManager : GameManager
    {
        public ClassifyManager()
        {
            // Every game-specific step below goes through this helper, so it must be set before
            // any other member runs.
            CurrentHelper = new ClassifyHelper();
        }

        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            // The prepare layout is built on the game canvas after the base call.
            CurrentHelper.CreatePrepareLayout(gameData, designerPage.GameCanvas);
        }

        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }

        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // The game data comes straight from the helper, so ChangeGameStyle and
            // ChangeGameStyleHistory get it the same way when they swap templates.
            return CurrentHelper.GetGameDataByConfig(config);
        }

        public override void RegistryGame()
        {
            base.RegistryGame();
            // InitialEvent runs only after the base registration.
            InitialEvent();
        }

        public override void Activate(DesignerPage designerPage)
        {
            base.Activate(designerPage);
        }

        public override void HangUp(DesignerPage designerPage)
        {
            base.HangUp(designerPage);
        }

        protected override void InitialEvent()
        {
            base.InitialEvent();
            // The assignment replaces any handler held before, so a reset raised through the event
            // center reaches this manager's ResetGame.
            GameEventCenter.Instance.ResetGame = new Action(ResetGame);
        }
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // Any config that is not an SWClassifyConfig stops the build with a general Exception
            // before the helper is called.
            if (!(_config is SWClassifyConfig))
            {
                throw new Exception("初始化趣味分类游戏时，GameConfig转换ClassifyConfig失败");
            }
            return CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }

        public override void SetResourceCache(DesignerPage designerPage)
        {
            base.SetResourceCache(designerPage);
            // Only the first answer item is read for its gifs, because FirstOrDefault stops there,
            // so the gifs of any other answer are not preloaded here; with no answer item this
            // step is skipped.
            var answer = ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyAnswerItem>().FirstOrDefault();
            if (answer != null)
            {
                var swAnwser = answer.SwElement as SWClassifyAnswer;
                if (swAnwser != null)
                {
                    CommonHelper.Instance.SetPngSourceAsync(swAnwser.StrActionGif);
                    CommonHelper.Instance.SetPngSourceAsync(swAnwser.StrNormalGif);
                }
            }
            // Each question's background is loaded in the background, one async call per question
            // item.
            foreach (var p in ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyQuestionItem>())
                if (p.SwElement is SWClassifyQuestion s) ImageResourceManager.Instance.SetImageSourceAsync(s.StrBackgroundKey);
            // The connection-line thumb and image and the fixed image come from the page's game
            // data, and only when that data is classify data.
            if (designerPage.SwPage.GameData is SWClassifyGameData data)
            {
                ImageResourceManager.Instance.SetImageSourceAsync(data.ConnectionLine.StrThumbPath);
                CommonHelper.Instance.SetPngSourceAsync(data.ConnectionLine.StrImagePath);
                ImageResourceManager.Instance.SetImageSourceAsync(data.FixImg.StrImagePath);
            }
        }

        public override void ResetGame()
        {
            base.ResetGame();
            // The query is lazy and is enumerated twice below, so both loops walk the same answer
            // items in the same order only while the canvas children stay unchanged in between.
            var holders = ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyAnswerItem>().Where(p => !p.IsAnimationHidden);
            var answerCoors = new List<Vector>();
            foreach (var holder in holders)
            {
                var answerHolder = holder.SwElement as SWClassifyAnswer;
                if (answerHolder != null)
                    answerCoors.Add(new Vector(answerHolder.DblOldX, answerHolder.DblOldY));
            }

            // Sorting by a fresh Guid per element shuffles the saved positions; for example the
            // three positions A, B, C may come back as C, A, B, so each answer gets one of the old
            // spots and no spot is used twice.
            answerCoors = answerCoors.OrderBy(p => Guid.NewGuid()).ToList();
            var index = 0;
            foreach (var holder in holders)
            {
                var answerHolder = holder.SwElement as SWClassifyAnswer;
                // The shuffled coordinates are written to DblOldX and DblOldY before Reset is
                // called on the holder.
                answerHolder.DblOldX = answerCoors[index].X;
                answerHolder.DblOldY = answerCoors[index].Y;
                holder.Reset();
                ++index;
            }

            foreach (var holder in ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyQuestionItem>()
                .Where(p => !p.IsAnimationHidden))
            {
                holder.Reset();
                // Question items are made visible again after their own reset.
                holder.Visibility = Visibility.Visible;
            }
            // The helper's reset runs last, after every item on the canvas has been reset.
            CurrentHelper.ResetGame(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas);
        }

        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            base.SaveGame(gameData, saveAction);
            var classifyData = gameData as SWClassifyGameData;
            // Each resource path is passed through saveAction and the returned path is stored
            // back; only the connection-line image is passed with true, the other three with
            // false.
            classifyData.StrRightMusicPath = saveAction(false, classifyData.StrRightMusicPath);
            classifyData.ConnectionLine.StrImagePath = saveAction(true, classifyData.ConnectionLine.StrImagePath);
            classifyData.ConnectionLine.StrThumbPath = saveAction(false, classifyData.ConnectionLine.StrThumbPath);
            classifyData.FixImg.StrImagePath = saveAction(false, classifyData.FixImg.StrImagePath);
        }

        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            base.ImportGame(gameData, strDocPath);
            var classifyData = gameData as SWClassifyGameData;
            // The same four paths that SaveGame rewrites are joined here to the document folder,
            // so an import reverses the relative paths written at save time.
            classifyData.StrRightMusicPath = IOHelper.Instance.CombinePath(strDocPath, classifyData.StrRightMusicPath);
            classifyData.ConnectionLine.StrImagePath =
                IOHelper.Instance.CombinePath(strDocPath, classifyData.ConnectionLine.StrImagePath);
            classifyData.ConnectionLine.StrThumbPath = IOHelper.Instance.CombinePath(strDocPath, classifyData.ConnectionLine.StrThumbPath);
            classifyData.FixImg.StrImagePath = IOHelper.Instance.CombinePath(strDocPath, classifyData.FixImg.StrImagePath);
        }

        public override void ChangeGameStyle(string templateId)
        {
            var lstHistory = new List<OperaterParamBase>();
            // The old config id is kept so that the final history entry can switch back to the
            // previous template.
            var oldConfig = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            var config = GameCacheHelper.Instance.GetConfigById(SWGameType.Classify, templateId) as SWClassifyConfig;
            ServiceRegistry.DesignerPage.SwPage.GameData = CurrentHelper.GetGameDataByConfig(config);
            lstHistory.Add(ChangePageBgWithHistory(config.BackgroundImg));
            var lstQItems = ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyQuestionItem>();

            var index = 0;
            foreach (var item in lstQItems)
            {
                // Question items are matched to the config's title list by position, so the first
                // question gets the first title background; the config needs at least as many
                // titles as there are question items on the canvas.
                ChangeQuestionStyleWithHistory(item, lstHistory, config,config.LstTitles[index].StrTitleBackground);
                index++;
            }

            var lstAItems = ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyAnswerItem>().ToList();
            // Every answer item on the canvas is restyled, not only the selected ones.
            ChangeAnswerStyleWithHistory(lstAItems, lstHistory, config);
            CurrentHelper.ShowFixLogo(ServiceRegistry.DesignerPage.GameCanvas, ServiceRegistry.DesignerPage.SwPage.GameData);
            lstHistory.Add(new ChangeGameStyleOperaterParam { OldAttribute = oldConfig, NewAttribute = templateId });
            // The background change, each item restyle and the template switch go in as one
            // history entry, so a single undo reverts all of them.
            ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
        }

        public override void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            var lstHistory = new List<OperaterParamBase>();
            // Only the selected items are restyled. Answers take the AnswerInfo of the config that
            // propertyImg names, and questions take propertyImg's own image path as their
            // background.
            var lstAPart = ServiceRegistry.Selection.OfType<ClassifyAnswerItem>().ToList();
            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.Classify, propertyImg.StrTemplateId) as SWClassifyConfig;
            ChangeAnswerStyleWithHistory(lstAPart, lstHistory, scc);
            var lstQPart = ServiceRegistry.Selection.OfType<ClassifyQuestionItem>().ToList();
            foreach (var question in lstQPart)
                ChangeQuestionStyleWithHistory(question, lstHistory, scc, propertyImg.StrImagePath);
            // A selection holding no classify items leaves the list empty, and then no history
            // entry is added.
            if (lstHistory.Count > 0)
                ServiceRegistry.HistoryHelper.AddHistory(lstHistory);
        }

        public override void EditGame()
        {
            var gameData = ServiceRegistry.DesignerPage.SwPage.GameData;
            var olds = new List<SWGameItemBase>();
            var news = new List<SWGameItemBase>();
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach(p =>
            {
                if (p is SWGameItemBase s)
                {
                    olds.Add(s);
                    // The helper edits clones, so the items now on the page stay untouched until
                    // the edit is accepted.
                    news.Add(s.Clone(false) as SWGameItemBase);
                }
            });
            var entity = CurrentHelper.EditGame(gameData, news, new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth,ServiceRegistry.DesignerPage.SwPage.DblHeight), ServiceRegistry.WinBase);
            // A null result leaves the page and the history unchanged.
            if (entity == null) return;
            // A separate copy of the returned list is stored in the history entry, while the
            // returned list itself is passed to CreateGameItem.
            var news2 = new List<SWGameItemBase>(entity);
            ServiceRegistry.DesignerPage.RemoveGameItem(olds);
            ServiceRegistry.DesignerPage.CreateGameItem(entity);
            ServiceRegistry.HistoryHelper.AddHistory(new EditGameOperaterParam
            {
                OldEntity = olds,
                NewEntity = news2
            });
        }

        public override void EditGameHistory(List<SWGameItemBase> oldLstEntity,
            List<SWGameItemBase> newLstEntity)
        {
            // The items in the first list are removed before the items in the second list are
            // created, so the caller chooses undo or redo by the order it passes the two lists.
            ServiceRegistry.DesignerPage.RemoveGameItem(oldLstEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(newLstEntity);
        }

        #region history

        public override void ChangeGameDIStyleHistory(Guid id,GameImageInfo info)
        {
            var di = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (di == null) return;
            if (di is ClassifyAnswerItem)
            {
                // For an answer the gif paths are restored from the SWAnswerImageInfo first; after
                // ChangeGameStyle the item's image is reloaded from the entity's background key.
                var gImgInfo =info as SWAnswerImageInfo;
                var answer = di.SwElement as SWClassifyAnswer;
               
                answer.StrActionGif = gImgInfo.StrActionImagePath;
                answer.StrNormalGif = gImgInfo.StrNormalImagePath;
                ChangeGameStyle(di.SwElement as SWGameItemBase, info);
                di.SetSource(answer.StrBackgroundKey);
            }
            else if (di is ClassifyQuestionItem)
            {
                var entity =  di.SwElement as SWGameItemBase;
                ChangeGameStyle(entity, info);
                di.SetSource(entity.StrBackgroundKey);
            }
        }

        public override void ChangeGameStyleHistory(string templateId)
        {
            var scc =
                GameCacheHelper.Instance.GetConfigById(SWGameType.Classify, templateId) as SWClassifyConfig;
            // Only the game data and the fixed logo are switched here, because ChangeGameStyle
            // records each item's restyle as its own history entry in the same list.
            ServiceRegistry.DesignerPage.SwPage.GameData = CurrentHelper.GetGameDataByConfig(scc);

            CurrentHelper.ShowFixLogo(ServiceRegistry.DesignerPage.GameCanvas, ServiceRegistry.DesignerPage.SwPage.GameData);
        }

        #endregion

        public override void DragItemStrat(DesignerItem di)
        {
            // In Performance mode no drag state is built; DragItemCompeleted then only stores the
            // final positions.
            if (StartupManager.Instance.Mode == AppStartupMode.Performance)
                return;

            var classifyAnswer = di as ClassifyAnswerItem;
            if (classifyAnswer == null)
                return;
            classifyAnswer.SetAction();
            // The start position is kept so that a wrong drop can move the answer back to where
            // the drag began.
            oldPoint = new Point(classifyAnswer.SwElement.DblX, classifyAnswer.SwElement.DblY);
            lstAllDIRect =
                new Dictionary<ClassifyQuestionItem, Rect>();
            // The bounds of every question item are taken once, when the drag starts, and DragItem
            // tests against this snapshot.
            foreach (var item in ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyQuestionItem>())
                lstAllDIRect.Add(item, item.GetBounds(0.0, 0.0));
        }

        /// <summary>
        /// This flag makes sure the connection-line effect is shown only once per drag;
        /// DragItemCompeleted clears it.
        /// </summary>
        private bool isShowThunder=false;
        public override void DragItem(DesignerItem di, Rect rec, Point? touchPoint = null)
        {
            if (StartupManager.Instance.Mode == AppStartupMode.Performance)
                return;

            if (!(di is ClassifyAnswerItem))
                return;
            if (!isShowThunder)
            {
                isShowThunder = true;
                var classfyData = ServiceRegistry.DesignerPage.SwPage.GameData as SWClassifyGameData;
                if (classfyData != null)
                {
                    CurrentHelper.ShowUCThunder(ServiceRegistry.DesignerPage.GameCanvas, classfyData.ConnectionLine);
                }
            }
            if (!touchPoint.HasValue)
            {
                // With no touch point, the mouse position relative to the game canvas is used.
                touchPoint = Mouse.GetPosition(ServiceRegistry.DesignerPage.GameCanvas);
            }
            else
            {
                var position = touchPoint.Value;
                if (!rec.Contains(position))
                {
                    // A touch point outside the dragged rect is replaced by a point that
                    // GetPointOnEdges finds from the rect and the offset of the touch point from
                    // the rect's center.
                    var middlePoint = position - rec.Center();
                    touchPoint = ExtensionMethods.GetPointOnEdges(rec, middlePoint);
                }
                
            }
            CurrentHelper.RefreshUCThunder(ServiceRegistry.DesignerPage.GameCanvas, touchPoint.Value);
            // A null snapshot means no answer drag was started, so the effect is refreshed but no
            // question is highlighted.
            if (lstAllDIRect == null)
                return;
            if (currentContainer != null)
            {
                // While the dragged rect still overlaps the highlighted question, that question
                // keeps its highlight and no search is made.
                if (rec.IntersectsWith(currentContainer.GetBounds(0.0, 0.0)))
                    return;
                currentContainer.SetNormal();
                currentContainer = null;
            }

            // The first question in the snapshot whose bounds overlap the rect becomes the drop
            // target; when several overlap, the order of the dictionary decides which one.
            foreach (var keyValuePair in lstAllDIRect)
                if (keyValuePair.Value.IntersectsWith(rec))
                {
                    currentContainer = keyValuePair.Key;
                    currentContainer.SetAction();
                    break;
                }
        }

        public override void DragItemCompeleted(DesignerItem di)
        {
            if (StartupManager.Instance.Mode == AppStartupMode.Performance)
            {
                // In Performance mode the drag is not judged; the current positions of the
                // selected answers and questions become their saved old positions instead.
                foreach (var item in ServiceRegistry.Selection.OfType<ClassifyAnswerItem>())
                {
                    var answerEntity = item.SwElement as SWClassifyAnswer;
                    if (answerEntity != null)
                    {
                        answerEntity.DblOldX = answerEntity.DblX;
                        answerEntity.DblOldY = answerEntity.DblY;
                    }
                }
                foreach (var item in ServiceRegistry.Selection.OfType<ClassifyQuestionItem>())
                {
                    var questionEntity = item.SwElement as SWClassifyQuestion;
                    if (questionEntity != null)
                    {
                        questionEntity.DblOldX = questionEntity.DblX;
                        questionEntity.DblOldY = questionEntity.DblY;
                    }
                }
                return;
            }

            if (!(di is ClassifyAnswerItem))
                return;
            isShowThunder = false;
            // The flag is cleared before the effect is closed, so the next drag shows it again.
            CurrentHelper.CloseUCThunder(ServiceRegistry.DesignerPage.GameCanvas);
            if (StartupManager.Instance.Mode == AppStartupMode.Performance)
            {
                var answerEntity = di.SwElement as SWClassifyAnswer;
                if (answerEntity != null)
                {
                    answerEntity.DblOldX = answerEntity.DblX;
                    answerEntity.DblOldY = answerEntity.DblY;
                }
                return;
            }
            var answer = di as ClassifyAnswerItem;
            answer.SetNormal();
            lstAllDIRect = null;

            if (!(ServiceRegistry.DesignerPage.SwPage.GameData is SWClassifyGameData gameData))
                return;
            if (currentContainer != null)
            {
                if (currentContainer.SwElement is SWClassifyQuestion entity)
                {
                    if (!(di.SwElement is SWClassifyAnswer item))
                        return;
                    // The drop is right only when the answer's content is one of the target
                    // question's DicAnswer values.
                    if (!entity.DicAnswer.Values.Contains(item.StrContent))
                    {
                        if (IsPlayMusic())
                            CurrentHelper.PlayAudio(ServiceRegistry.DesignerPage.SwPage.GameData.StrWrongMusicPath);
                        // On a wrong drop the answer moves back to the point stored at drag start.
                        answer.SetMove(oldPoint);
                    }
                    else
                    {
                        if (IsPlayMusic())
                            CurrentHelper.PlayAudio(ServiceRegistry.DesignerPage.SwPage.GameData.StrRightMusicPath);
                        // On a right drop the answer is hidden, and once no answer item on the
                        // canvas is visible the answer view is shown.
                        di.Visibility = Visibility.Hidden;
                        if (!ServiceRegistry.DesignerCanvas.Children.OfType<ClassifyAnswerItem>().Where(p => p.Visibility == Visibility.Visible).Any())
                        {
                            ShowAnswerView();
                        }
                    }
                    currentContainer.SetNormal();
                }
            }
            // The target and the snapshot are cleared at the end of each answer drag, also when
            // the answer was dropped on no question.
            currentContainer = null;
            lstAllDIRect = null;
        }

        /// <summary>
        /// Holds question bounds only between DragItemStrat and DragItemCompeleted, and is null
        /// otherwise.
        /// </summary>
        private Dictionary<ClassifyQuestionItem, Rect> lstAllDIRect;
        /// <summary>
        /// The question now highlighted under the dragged answer, or null when there is none.
        /// </summary>
        protected ClassifyQuestionItem currentContainer;
        private Point oldPoint = new Point();

        public override void ClickGameItem(object obj)
        {
            base.ClickGameItem(obj);
        }

        private void ShowAnswerView()
        {
            var data = ServiceRegistry.DesignerPage.SwPage.GameData;
            var lstEntity = new List<SWGameItemBase>();
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach(p =>
            {
                if (p is SWGameItemBase s) lstEntity.Add(s);
            });
            // The helper gets every game item on the page, not only the classify items that are
            // still visible.
            CurrentHelper.ShowAnswer(ServiceRegistry.DesignerPage.SwPage.GameData, ServiceRegistry.DesignerPage.GameCanvas, lstEntity);
        }

        private void ChangeAnswerStyleWithHistory(List<ClassifyAnswerItem> items,
            List<OperaterParamBase> lstHistory, SWClassifyConfig scc)
        {
            foreach (var item in items)
            {
                var swAnswer = item.SwElement as SWClassifyAnswer;

                // The answer's current style is read before any change, to serve as the undo
                // state.
                var oldAnswerStyle = new SWAnswerImageInfo
                {
                    DblFontSize = swAnswer.DblTextFontSize,
                    FontColor = swAnswer.TextForeground,
                    ContentHorizontal = swAnswer.TextHorizontal,
                    ContentVertical = swAnswer.TextVertical,
                    ContentMargin = swAnswer.TextMargin,
                    StrImagePath = swAnswer.StrBackgroundKey,
                    StrActionImagePath = swAnswer.StrActionGif,
                    StrNormalImagePath = swAnswer.StrNormalGif
                };

                // Each chained assignment writes the config value to the answer entity and also
                // into the new style record, so the entity and the history entry hold the same
                // values.
                var newAnswerStyle = new SWAnswerImageInfo
                {
                    StrImagePath = swAnswer.StrBackgroundKey = scc.AnswerInfo.StrImagePath,
                    DblFontSize = swAnswer.DblTextFontSize = scc.AnswerInfo.DblFontSize,
                    FontColor = swAnswer.TextForeground = scc.AnswerInfo.FontColor,
                    ContentHorizontal = swAnswer.TextHorizontal = scc.AnswerInfo.ContentHorizontal,
                    ContentVertical = swAnswer.TextVertical = scc.AnswerInfo.ContentVertical,
                    ContentMargin = swAnswer.TextMargin = scc.AnswerInfo.ContentMargin,
                    StrActionImagePath = swAnswer.StrActionGif = scc.AnswerInfo.StrActionImagePath,
                    StrNormalImagePath = swAnswer.StrNormalGif = scc.AnswerInfo.StrNormalImagePath
                };

                // The item's image is reloaded from the background key that was just set.
                item.SetSource(swAnswer.StrBackgroundKey);
                lstHistory.Add(new ChangeGameDIBgOperaterParam
                {
                    ID = item.ID,
                    OldStyle = oldAnswerStyle,
                    NewStyle = newAnswerStyle
                });
            }
        }

        private void ChangeQuestionStyleWithHistory(ClassifyQuestionItem diQuestion,
            List<OperaterParamBase> lstHistory, SWClassifyConfig scc, string imgPath)
        {
            var swQuestion = diQuestion.SwElement as SWClassifyQuestion;
            var oldQuestionStyle = new GameImageInfo
            {
                DblFontSize = swQuestion.DblTextFontSize,
                FontColor = swQuestion.TextForeground,
                ContentHorizontal = swQuestion.TextHorizontal,
                ContentVertical = swQuestion.TextVertical,
                ContentMargin = swQuestion.TextMargin,
                StrImagePath = swQuestion.StrBackgroundKey
            };

            // Unlike answers, the question's background comes from imgPath and not from the
            // config, while the text settings come from the config's TitleInfo; no gif paths are
            // kept, so a plain GameImageInfo is used.
            var newQuestionStyle = new GameImageInfo
            {
                StrImagePath = swQuestion.StrBackgroundKey = imgPath,
                DblFontSize = swQuestion.DblTextFontSize = scc.TitleInfo.DblFontSize,
                FontColor = swQuestion.TextForeground = scc.TitleInfo.FontColor,
                ContentHorizontal = swQuestion.TextHorizontal = scc.TitleInfo.ContentHorizontal,
                ContentVertical = swQuestion.TextVertical = scc.TitleInfo.ContentVertical,
                ContentMargin = swQuestion.TextMargin = scc.TitleInfo.ContentMargin,
            };

            diQuestion.SetSource(swQuestion.StrBackgroundKey);
            // Each question adds its own history entry with its ID, so that
            // ChangeGameDIStyleHistory can find the item again.
            lstHistory.Add(new ChangeGameDIBgOperaterParam
            {
                ID = diQuestion.ID,
                OldStyle = oldQuestionStyle,
                NewStyle = newQuestionStyle
            });
        }
    }
}
