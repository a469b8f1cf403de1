/*
 * Runs a drag-and-drop fill-in-the-blank game on the designer canvas. It hands layout, audio and
 * result overlays to a FillBlankHelper created in the constructor. During a drag, DragItemStrat
 * caches the question item and its blank rectangles, DragItem highlights the blank under the
 * dragged rectangle, and DragItemCompeleted either places the tile in that blank (preview mode) or
 * records tile home positions (design mode). RegistryGame hooks ShowAnser and ResetGame to the
 * global event center. Style and edit operations change the page data and items, then push undo
 * entries, which the *History methods replay.
 */
using BribeRex.Common;
using BribeRex.Common.Game;
using BribeRex.Designer;
using BribeRex.Designer.DesignerItems;
using BribeRex.Designer.DesignerItems.Game;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Game;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Enumerates;
using TalmeRen.Game.BAL;
using TalmeRen.Game.BAL.Helper;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BribeRex.Common.Game.Manager
{
    /// <summary>
    /// 选词填空游戏控制管理器
    /// </summary>
    public class FillBlankManager : GameManager
    {
        /// <summary>
        /// Maps each blank border of the cached question item to its rectangle. It is filled by
        /// DragItemStrat and set back to null after a preview-mode drop, so DragItem does nothing
        /// while it is null.
        /// </summary>
        private Dictionary<Border, Rect> dicRect;

        /// <summary>
        /// Question item found at drag start. ShowAnser also reads it and does nothing until a drag
        /// has set it.
        /// </summary>
        private FillBlankQuestionItem questionItem;
        /// <summary>
        /// Blank currently highlighted under the dragged tile, or null. DragItem checks it first,
        /// so at most one blank is highlighted at a time.
        /// </summary>
        private Border currentOverBorder;

        public FillBlankManager()
        {
            // Every later helper call in this manager goes through this one CurrentHelper
            // instance.
            this.CurrentHelper = new FillBlankHelper();
        }

        public override void InitialPrepare(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialPrepare(gameData, designerPage);
        }

        public override void InitialTeaching(SWGameData gameData, DesignerPage designerPage)
        {
            base.InitialTeaching(gameData, designerPage);
            // The teaching layout is built on the game canvas only after the base setup has run.
            this.CurrentHelper.CreateTeachingLayout(gameData, designerPage.GameCanvas);
        }

        public override void Activate(DesignerPage designerPage)
        {
            base.Activate(designerPage);
            // The helper activates against the page's game data, and background music starts only
            // when IsPlayMusic allows it.
            this.CurrentHelper.Activate(designerPage.GameCanvas, designerPage.SwPage.GameData);
            if (this.IsPlayMusic())
            {
                this.CurrentHelper.StartBgm(designerPage.SwPage.GameData.StrBgmPath, true);
            }
        }

        public override void HangUp(DesignerPage designerPage)
        {
            base.HangUp(designerPage);
            // Base hang-up runs first, then the helper hangs up with the same canvas and data used
            // in Activate.
            this.CurrentHelper.HangUp(designerPage.GameCanvas, designerPage.SwPage.GameData);
        }

        #region 初始化游戏

        protected override void InitialEvent()
        {
            base.InitialEvent();
            // Assigning with = replaces any handler set earlier instead of adding one, so the
            // event center calls only this manager's ShowAnser and ResetGame.
            GameEventCenter.Instance.ShowAnswer = new Action(ShowAnser);
            GameEventCenter.Instance.ResetGame = new Action(ResetGame);
        }

        public override void RegistryGame()
        {
            base.RegistryGame();
            // The event hooks are wired only after base registration has finished.
            this.InitialEvent();
        }

        #endregion

        #region 运行时操作功能

        public override void ResetGame()
        {
            // Only visible tiles take part. The query is lazy and is enumerated again by the
            // second loop, so the i-th tile there receives the i-th shuffled point.
            var collection = ServiceRegistry.DesignerCanvas.Children.OfType<FillBlankAnswerItem>().Where(p => !p.IsAnimationHidden);
            List<Vector> lstPoint = new List<Vector>();
            foreach (FillBlankAnswerItem item in collection)
            {
                var sweb = item.SwElement as SWFillBlankAnswer;
                if (sweb != null)
                {
                    lstPoint.Add(new Vector(sweb.DblOldX, sweb.DblOldY));
                }
            }

            // Sorting by fresh GUIDs shuffles the home positions among the tiles. For example,
            // three tiles whose homes are A, B and C might end up with C, A and B, each tile
            // getting exactly one point.
            lstPoint = lstPoint.OrderBy(p => Guid.NewGuid()).ToList();
            int i = 0;
            foreach (FillBlankAnswerItem item in collection)
            {
                var sweb = item.SwElement as SWFillBlankAnswer;
                sweb.DblOldX = lstPoint[i].X;
                sweb.DblOldY = lstPoint[i].Y;
                // The new home position is written before Reset is called on the tile.
                item.Reset();
                i++;
            }

            var designerItems = ServiceRegistry.DesignerCanvas.Children.OfType<FillBlankQuestionItem>().Where(p => !p.IsAnimationHidden);
            // The query itself is never null; FirstOrDefault is what guards the case of no visible
            // question item, and only the first one is reset.
            if (designerItems != null)
            {
                var di = designerItems.FirstOrDefault();
                if (di != null)
                {
                    designerItems.First().Reset();
                }
            }
            // Clears the result markers, the answer button and the all-right notice left from an
            // earlier round.
            this.ReMoveUC();
        }

        public override void CloseGame()
        {
            base.CloseGame();
            // Background music is stopped after the base close.
            this.CurrentHelper.StopBgm();
        }

        public void ShowAnser()
        {
            if (this.questionItem != null)
            {
                List<Point> lstRight, lstError;
                // CheckResult fills the points of correct and wrong blanks; after the markers are
                // drawn, the answer button is closed.
                this.questionItem.CheckResult(out lstRight, out lstError);
                this.ShowReuslt(lstRight, lstError);
                this.CurrentHelper.CloseUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
            }
        }
        #endregion

        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            return this.CurrentHelper.GetGameDataByConfig(config);
        }

        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            // Only a fill-blank config is accepted. Any other config type throws before the helper
            // is reached.
            if (!(_config is SWFillBlankConfig))
            {
                throw new Exception("初始化选词填空游戏时，数据转换失败");
            }
            return this.CurrentHelper.GetLstSWElement(_config, _gameData, pageSize);
        }

        public override void SaveGame(SWGameData gameData, Func<bool, string, string> saveAction)
        {
            base.SaveGame(gameData, saveAction);
            var fillBlankGameData = gameData as SWFillBlankGameData;
            // saveAction is given false and the stored path, and its return value becomes the
            // stored path. The right, background and drop music paths are rewritten in that order.
            fillBlankGameData.StrRightMusicPath = saveAction(false, fillBlankGameData.StrRightMusicPath);
            fillBlankGameData.StrBgmPath = saveAction(false, fillBlankGameData.StrBgmPath);
            fillBlankGameData.StrDropMusicPath = saveAction(false, fillBlankGameData.StrDropMusicPath);
        }


        public override void ImportGame(SWGameData gameData, string strDocPath)
        {
            base.ImportGame(gameData, strDocPath);
            var fillBlankGameData = gameData as SWFillBlankGameData;
            // Stored audio paths are joined onto the document folder so they resolve after import.
            fillBlankGameData.StrBgmPath = IOHelper.Instance.CombinePath(strDocPath, fillBlankGameData.StrBgmPath);
            fillBlankGameData.StrRightMusicPath = IOHelper.Instance.CombinePath(strDocPath, fillBlankGameData.StrRightMusicPath);
            fillBlankGameData.StrDropMusicPath = IOHelper.Instance.CombinePath(strDocPath, fillBlankGameData.StrDropMusicPath);
        }

        public override void ChangeGameStyle(string templateId)
        {
            List<OperaterParamBase> lstOpsta = new List<OperaterParamBase>();
            // The template is looked up from the cache by id. The old template id is read before
            // the page data is replaced, so the history entry can point back to it.
            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.FillBlank, templateId) as SWFillBlankConfig;
            var oldTemplateId = ServiceRegistry.DesignerPage.SwPage.GameData.StrGameConfigId;
            ServiceRegistry.DesignerPage.SwPage.GameData = CurrentHelper.GetGameDataByConfig(scc);
            // The background change is recorded first, so the history list holds background,
            // question styles, answer styles, then the template switch.
            lstOpsta.Add(ChangePageBgWithHistory(scc.BackgroundImg));

            foreach (FillBlankQuestionItem item in ServiceRegistry.DesignerCanvas.Children.OfType<FillBlankQuestionItem>())
            {
                this.ChangeQuestionStyleWithHistory(item, lstOpsta, scc);
            }
            var gameItems = ServiceRegistry.DesignerCanvas.Children.OfType<FillBlankAnswerItem>().ToList();
            // Every answer tile on the canvas is restyled here, not just the selected ones.
            this.ChangeAnswerStyleWithHistory(gameItems, lstOpsta, scc);
            lstOpsta.Add(new ChangeGameStyleOperaterParam()
            {
                OldAttribute = oldTemplateId,
                NewAttribute = templateId
            });
            // The whole list is added as a single history call.
            ServiceRegistry.HistoryHelper.AddHistory(lstOpsta);
        }

        public override void EditGame()
        {
            SWGameData oldgameData = ServiceRegistry.DesignerPage.SwPage.GameData;
            List<SWGameItemBase> oldEntity = new List<SWGameItemBase>();
            List<SWGameItemBase> newEntity = new List<SWGameItemBase>();

            // A snapshot of the page elements is taken. Only game items are kept, and each is
            // paired with a clone made by Clone(false). The editor works on the clones while the
            // originals stay intact for the undo entry.
            ServiceRegistry.DesignerPage.SwPage.LstSwElement.ToList().ForEach((p) =>
                {
                    SWGameItemBase gameItem = p as SWGameItemBase;
                    if (gameItem != null)
                    {
                        oldEntity.Add(gameItem);
                        newEntity.Add(gameItem.Clone(false) as SWGameItemBase);
                    }
                });

            var result = CurrentHelper.EditGameWithDI(oldgameData, newEntity, 
                new Size(ServiceRegistry.DesignerPage.SwPage.DblWidth, ServiceRegistry.DesignerPage.SwPage.DblHeight),
                ServiceRegistry.WinBase);

            // If the editor returns no data or no items, nothing has changed and no history entry
            // is added.
            if (result.Item1 == null||result.Item2 ==null)
            {
                return;
            }
            // The music on/off setting is carried over from the old data onto the edited data.
            result.Item1.IsPlayMusic = oldgameData.IsPlayMusic;
            ServiceRegistry.DesignerPage.SwPage.GameData = result.Item1;

            // Old items are removed before the new ones are created, and the entry below keeps
            // both sides.
            ServiceRegistry.DesignerPage.RemoveGameItem(oldEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(result.Item2);

            ServiceRegistry.HistoryHelper.AddHistory(new EditGameDataOperaterParam()
            {
                OldData = oldgameData,
                OldEntity = oldEntity,
                NewData = result.Item1,
                NewEntity = result.Item2
            });
        }

        public override void ChangeGameDIStyle(SWGamePropertyImg propertyImg)
        {
            List<OperaterParamBase> lstOpsta = new List<OperaterParamBase>();
            // Only selected answer tiles are restyled, using the template named by the property
            // image.
            var lstSelect = ServiceRegistry.Selection.OfType<FillBlankAnswerItem>().ToList();
            var scc = GameCacheHelper.Instance.GetConfigById(SWGameType.FillBlank, propertyImg.StrTemplateId) as SWFillBlankConfig;
            this.ChangeAnswerStyleWithHistory(lstSelect, lstOpsta, scc);
            // Prevents an empty history entry when nothing suitable is selected.
            if (lstOpsta.Count > 0)
            {
                ServiceRegistry.HistoryHelper.AddHistory(lstOpsta);
            }
        }

        public override void ChangeGameDIStyleHistory(Guid id, GameImageInfo info)
        {
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id);
            if (designerItem == null)
            {
                return;
            }
            // Answer tiles restore their image style; question items restore only their text
            // style, keeping their background.
            if (designerItem is FillBlankAnswerItem)
            {
                SWGameItemBase gameItem = (SWGameItemBase)designerItem.SwElement;
                // The base ChangeGameStyle applies the stored info to the element, then the image
                // is reloaded from its background key.
                this.ChangeGameStyle(gameItem, info);
                designerItem.SetSource(gameItem.StrBackgroundKey);
            }
            else if (designerItem is FillBlankQuestionItem && designerItem.SwElement is SWFillBlankQuestion)
            {
                var semc = (SWFillBlankQuestion)designerItem.SwElement;
                semc.DblTextFontSize = info.DblFontSize;
                semc.TextForeground = info.FontColor;
                semc.TextHorizontal = info.ContentHorizontal;
                semc.TextVertical = info.ContentVertical;
                semc.TextMargin = info.ContentMargin;
            }
        }

        public override void EditGameHistory(SWGameData oldGameData, SWGameData newGameData, List<SWGameItemBase> oldLstEntity, List<SWGameItemBase> newLstEntity)
        {
            // Replaces the page data and swaps the item sets. The caller chooses which side counts
            // as old and which as new.
            ServiceRegistry.DesignerPage.SwPage.GameData = newGameData;
            ServiceRegistry.DesignerPage.RemoveGameItem(oldLstEntity);
            ServiceRegistry.DesignerPage.CreateGameItem(newLstEntity);
        }

        public override void ChangeGameStyleHistory(string templateId)
        {
            SWFillBlankConfig scc = GameCacheHelper.Instance.GetConfigById(SWGameType.FillBlank, templateId) as SWFillBlankConfig;
            // Only the page's game data is rebuilt from the template; item styles and the
            // background are not touched here.
            ServiceRegistry.DesignerPage.SwPage.GameData = this.CurrentHelper.GetGameDataByConfig(scc);
        }

        #region 拖动相关

        public override void DragItemStrat(DesignerItem di)
        {
            // OfType never yields null, so the predicate filters nothing and this takes the first
            // question item.
            this.questionItem = ServiceRegistry.DesignerCanvas.Children.OfType<FillBlankQuestionItem>().FirstOrDefault(o => o != null);
            if (this.questionItem == null)
            {
                return;
            }
            // Dragging again after completion clears the answer button and markers, so the result
            // has to be requested again.
            if (this.questionItem.IsCompeleted)
            {
                this.ReMoveUC();
            }
            // Blank rectangles are captured once per drag and reused by every DragItem call.
            this.dicRect = this.questionItem.GetAllBlank();
        }

        public override void DragItem(DesignerItem di, Rect rec, Point? touchPoint = default(Point?))
        {
            if (this.dicRect == null)
            {
                return;
            }
            // If the tile still overlaps the highlighted blank, the highlight stays and the search
            // is skipped. Otherwise that blank returns to normal before a new one is searched for.
            if (this.currentOverBorder != null && this.dicRect.Keys.Contains(this.currentOverBorder))
            {
                if (rec.IntersectsWith(this.dicRect[currentOverBorder]))
                {
                    return;
                }
                else
                {
                    this.questionItem.SetBlankNormal(this.currentOverBorder, di);
                    this.currentOverBorder = null;
                }
            }
            // The first blank in dictionary order that intersects the tile wins, even when the
            // tile overlaps two blanks.
            foreach (KeyValuePair<Border, Rect> item in this.dicRect)
            {
                if (item.Value.IntersectsWith(rec))
                {
                    currentOverBorder = item.Key;
                    this.questionItem.SetBlankHighLight(currentOverBorder, di);
                    return;
                }
            }
        }

        public override void DragItemCompeleted(DesignerItem di)
        {
            // In preview mode a drop places the tile. In design mode a drop only records home
            // positions, and any other mode does nothing.
            if (StartupManager.Instance.Mode == AppStartupMode.PreviewGame)
            {
                if (this.currentOverBorder != null)
                {
                    // The tile is moved to the top-left corner of the blank's rectangle, and the
                    // blank is then hidden behind it.
                    di.SwElement.DblX = this.dicRect[currentOverBorder].X;
                    di.SwElement.DblY = this.dicRect[currentOverBorder].Y;
                    this.questionItem.SetBlankHide(currentOverBorder, di);
                    if (IsPlayMusic())
                    {
                        var fillBlankGameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;
                        if (fillBlankGameData != null)
                        {
                            // The drop sound plays only when music is enabled and the page data
                            // really is fill-blank data.
                            CurrentHelper.PlayAudio(fillBlankGameData.StrDropMusicPath);
                        }
                    }
                }
                // Completion is checked after every drop, including drops that land on no blank.
                if (this.questionItem.CheckCompeleted())
                {
                    this.CurrentHelper.ShowUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
                    this.questionItem.IsCompeleted = true;
                }
                // Clears the per-drag state, so a following DragItem without DragItemStrat does
                // nothing.
                this.dicRect = null;
                this.currentOverBorder = null;
            }
            else if (StartupManager.Instance.Mode == AppStartupMode.GameDesign)
            {
                // Every selected tile moves together in design mode, so each one's current
                // position becomes its home. ResetGame later shuffles these homes.
                foreach (FillBlankAnswerItem item in ServiceRegistry.Selection.OfType<FillBlankAnswerItem>())
                {
                    SWFillBlankAnswer sweb = item.SwElement as SWFillBlankAnswer;
                    if (sweb != null)
                    {
                        sweb.DblOldX = sweb.DblX;
                        sweb.DblOldY = sweb.DblY;
                    }
                }
            }
        }

        #endregion 拖动相关

        #region 显示结果

        private void ShowReuslt(List<Point> lstRight, List<Point> lstError)
        {
            // Audio is played once per marker, so three correct blanks play the right sound three
            // times.
            var data = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;
            foreach (Point item in lstRight)
            {
                this.CurrentHelper.ShowRightImg(ServiceRegistry.DesignerPage.GameCanvas, item);
                if (IsPlayMusic())
                {
                    CurrentHelper.PlayAudio(data.StrRightMusicPath);
                }
            }
            foreach (Point item in lstError)
            {
                CurrentHelper.ShowWrongImg(ServiceRegistry.DesignerPage.GameCanvas, item);
                if (IsPlayMusic())
                {
                    CurrentHelper.PlayAudio(data.StrWrongMusicPath);
                }
            }

            // All-right is shown whenever there are no wrong points, including when both lists are
            // empty.
            if (lstError.Count <= 0)
            {
                //全对提醒
                this.CurrentHelper.ShowUCAllRight(ServiceRegistry.DesignerPage.GameCanvas);
            }
        }

        #endregion 显示结果

        #region 清空状态

        private void ReMoveUC()
        {
            this.CurrentHelper.ClearFillBlankReusult(ServiceRegistry.DesignerPage.GameCanvas);
            this.CurrentHelper.CloseUCAnswerButton(ServiceRegistry.DesignerPage.GameCanvas);
            this.CurrentHelper.CloseUCAllRight(ServiceRegistry.DesignerPage.GameCanvas);
        }

        #endregion 清空状态

        #region 修改游戏外观相关

        private void ChangeAnswerStyleWithHistory(List<FillBlankAnswerItem> items, List<OperaterParamBase> lstHistory, SWFillBlankConfig scc)
        {
            foreach (FillBlankAnswerItem item in items)
            {
                SWFillBlankAnswer semc = item.SwElement as SWFillBlankAnswer;

                // The current style is captured before it is overwritten so the history entry can
                // restore it.
                GameImageInfo oldInfo = new GameImageInfo();
                oldInfo.DblFontSize = semc.DblTextFontSize;
                oldInfo.FontColor = semc.TextForeground;
                oldInfo.StrImagePath = semc.StrBackgroundKey;
                oldInfo.ContentHorizontal = semc.TextHorizontal;
                oldInfo.ContentVertical = semc.TextVertical;
                oldInfo.ContentMargin = semc.TextMargin;

                GameImageInfo newInfo = new GameImageInfo();
                // Each chained assignment writes the config value into both the element and
                // newInfo.
                semc.StrBackgroundKey = newInfo.StrImagePath = scc.StrItemImgPath;
                semc.DblTextFontSize = newInfo.DblFontSize = scc.DblAnswerFontSize;
                semc.TextForeground = newInfo.FontColor = scc.AnswerFontColor;
                // Alignment is forced to centered with zero margin, whatever the tile had before.
                semc.TextHorizontal = newInfo.ContentHorizontal = HorizontalAlignment.Center;
                semc.TextVertical = newInfo.ContentVertical = VerticalAlignment.Center;
                semc.TextMargin = newInfo.ContentMargin = new Thickness(0);

                item.SetSource(semc.StrBackgroundKey);
                lstHistory.Add(new ChangeGameDIBgOperaterParam()
                {
                    ID = item.ID,
                    OldStyle = oldInfo,
                    NewStyle = newInfo.Clone()
                });
            }
        }

        private void ChangeQuestionStyleWithHistory(FillBlankQuestionItem di, List<OperaterParamBase> lstHistory, SWFillBlankConfig scc)
        {
            // Questions keep their background, so oldInfo carries no image path here.
            var semc = di.SwElement as SWFillBlankQuestion;

            GameImageInfo oldInfo = new GameImageInfo();
            oldInfo.DblFontSize = semc.DblTextFontSize;
            oldInfo.FontColor = semc.TextForeground;
            oldInfo.ContentHorizontal = semc.TextHorizontal;
            oldInfo.ContentVertical = semc.TextVertical;
            oldInfo.ContentMargin = semc.TextMargin;

            GameImageInfo newInfo = new GameImageInfo();

            semc.DblTextFontSize = newInfo.DblFontSize = scc.DblTitleFontSize;
            semc.TextForeground = newInfo.FontColor = scc.TitleFontColor;
            // Question text is forced to top-left with zero margin, unlike answer tiles, which are
            // centered.
            semc.TextHorizontal = newInfo.ContentHorizontal = HorizontalAlignment.Left;
            semc.TextVertical = newInfo.ContentVertical = VerticalAlignment.Top;
            semc.TextMargin = newInfo.ContentMargin = new Thickness(0);

            // This uses the same entry type as the answer tiles; ChangeGameDIStyleHistory tells
            // them apart by item type.
            lstHistory.Add(new ChangeGameDIBgOperaterParam()
            {
                ID = di.ID,
                OldStyle = oldInfo,
                NewStyle = newInfo
            });
        }


        #endregion 修改游戏外观相关
    }
}
