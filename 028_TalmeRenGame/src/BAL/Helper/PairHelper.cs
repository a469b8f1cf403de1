/*
 * Builds and lays out a matching game in which question cards sit in one column or row and answer
 * cards, plus distractors with no matching question, are measured from the opposite page edge.
 * GetGameDataByConfig turns a pair config into runtime game data, and GetLstSWElement creates the
 * question and answer elements and places them through GetTitlePosition and GetAnswerPosition.
 * Each answer is linked to its question through QuestionId, and Guid.Empty marks a distractor.
 * EditGame rebuilds an edit model from the live elements and shows an editor dialog. It then
 * updates kept elements in place, drops deleted ones, creates added ones through
 * GetAddLstSWElement and slots those into free positions with SetNewDIPosition. Answer slots come
 * back in random order, so answer placement differs on each call.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.Pair;
using TalmeRen.Game.Controls;
using TalmeRen.Game.Entitys;
using TalmeRen.Game.UI;
using TalmeRen.Game.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TalmeRen.Game.BAL.Helper
{
    /// <summary>
    /// 知识配对  
    /// </summary>
    public class PairHelper : GameHelper
    {
        /// <summary>
        /// 配对游戏在备课时没有另外的布局
        /// </summary>
        public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
        {
        }

        /// <summary>
        /// Adds only the reset control, pinned 14 units from the canvas's right edge and centred
        /// vertically: with a 1000x700 canvas and a 60x60 control, x = 1000 - 60 - 14 = 926 and y =
        /// (700 - 60) / 2 = 320. The values come from ActualWidth and ActualHeight, so the canvas
        /// must already have been laid out, because WPF reports 0 before that.
        /// </summary>
        public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
        {
            UCReset ucReset = new UCReset();
            // Left and top alignment let the margin set below work as an offset from the top-left
            // corner.
            ucReset.HorizontalAlignment = HorizontalAlignment.Left;
            ucReset.VerticalAlignment = VerticalAlignment.Top;

            var x = canvas.ActualWidth - ucReset.Width - 14;
            var y = (canvas.ActualHeight - ucReset.Height) / 2;
            ucReset.Margin = new Thickness(x, y, 0, 0);
            canvas.Children.Add(ucReset);
        }

        /// <summary>
        /// 读取配置文件初始化数据转换成实际使用数据
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            // The config must be an SWPairConfig: the as cast gives null for any other type, and
            // the first property read below then throws a NullReferenceException.
            SWPairConfig c = config as SWPairConfig;
            SWPairGameData gameData = new SWPairGameData();

            gameData.StrGameConfigId = c.StrTemplateId;
            gameData.Type = SWGameType.Pair;
            gameData.StrBgmPath = c.StrBgmPath;
            gameData.StrRightMusicPath = c.StrRightMusicPath;
            gameData.StrWrongMusicPath = c.StrWrongMusicPath;
            gameData.StrDropMusicPath = c.StrDropMusicPath;
            gameData.StrGameName = c.StrGameName;

            gameData.DblInsertOffset = c.DblInsertOffset;
            // DropRect takes the answer card's size, not the question card's.
            gameData.DropRect = new Size(c.AnswerInfo.DblWidth, c.AnswerInfo.DblHeight);
            // Exactly one player is created, with a fresh random ID on each call.
            gameData.LstPlayer = new List<SWGamePlayer>()
            {
                new SWGamePlayer(){PlayerId = Guid.NewGuid()}
            };
            gameData.TitleDirection = c.TitleDirection;
            gameData.StrGameConfigPath = c.StrConfigPath;
            return gameData;
        }

        /// <summary>
        /// 配置项转自定义控件
        /// </summary>
        /// <param name="_config"></param>
        /// <param name="_gameData"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public override List<SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            SWPairConfig config = _config as SWPairConfig;
            SWPairGameData gameData = _gameData as SWPairGameData;
            // Both casts are checked, so a wrong config or data type fails here with a message.
            if (config == null || gameData == null)
            {
                throw new Exception("初始化知识配对游戏时，数据转换错误");
            }
            // Result order is all questions in title order, then their answers in the same order,
            // then the distractors.
            var lstResult = new List<SWGameItemBase>();

            // lstTitlePosition is indexed by title below, so the direction must be one
            // GetTitlePosition handles; otherwise the list is empty and the index throws.
            var lstTitlePosition = GetTitlePosition(config, config.LstTitles.Count, pageSize);

            // Kept parallel to LstTitles so the i-th answer below can be linked to the i-th
            // question's ID.
            List<Guid> lstQuestionId = new List<Guid>();
            for (int i = 0; i < config.LstTitles.Count; i++)
            {
                var answer = CreateQuestion(config, gameData, config.LstTitles[i].StrContent, config.LstTitles[i].StrAnswer, lstTitlePosition[i]);
                lstResult.Add(answer);
                lstQuestionId.Add(answer.ID);
            }

            // Slots are requested for matched answers and distractors together and arrive
            // shuffled: with 3 titles and 2 distractors, 5 slots are made and the answers take
            // whichever 3 come first.
            var lstAnswerPosition = GetAnswerPosition(config, config.LstTitles.Count + config.LstDisturb.Count, pageSize);
            // indexPos carries on from the first loop into the second, so each distractor gets a
            // slot no answer has used.
            var indexPos = 0;
            for (int i = 0; i < config.LstTitles.Count; i++)
            {
                var answer = CreateAnswer(config, gameData, config.LstTitles[i].StrAnswer, lstAnswerPosition[indexPos], lstQuestionId[i]);
                lstResult.Add(answer);
                indexPos++;
            }
            for (int i = 0; i < config.LstDisturb.Count; i++)
            {
                // Guid.Empty as QuestionId marks a distractor; EditGame uses the same test to tell
                // distractors apart.
                var answer = CreateAnswer(config, gameData, config.LstDisturb[i], lstAnswerPosition[indexPos], Guid.Empty);
                lstResult.Add(answer);
                indexPos++;
            }
            return lstResult;
        }

        /// <summary>
        /// Builds elements for rows added in the editor, in the same order as GetLstSWElement:
        /// questions, their answers, then distractors. Every element starts at (0, 0), and EditGame
        /// passes them to SetNewDIPosition afterwards to move them into free slots. ed must be an
        /// SWPairEdit.
        /// </summary>
        protected override List<SWGameItemBase> GetAddLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize, SWGameEdit ed)
        {
            SWPairEdit edit = ed as SWPairEdit;
            SWPairConfig config = _config as SWPairConfig;
            SWPairGameData gameData = _gameData as SWPairGameData;
            if (config == null || gameData == null)
            {
                throw new Exception("初始化知识配对游戏时，数据转换错误");
            }
            var lstResult = new List<SWGameItemBase>();

            var lstTitlePosition = GetTitlePosition(config, edit.LstData.Count, pageSize);

            List<Guid> lstQuestionId = new List<Guid>();
            for (int i = 0; i < edit.LstData.Count; i++)
            {
                var answer = CreateQuestion(config, gameData, edit.LstData[i].StrContent, edit.LstData[i].StrAnswer, new Vector(0, 0));
                lstResult.Add(answer);
                lstQuestionId.Add(answer.ID);
            }

            for (int i = 0; i < edit.LstData.Count; i++)
            {
                var answer = CreateAnswer(config, gameData, edit.LstData[i].StrAnswer, new Vector(0, 0), lstQuestionId[i]);
                lstResult.Add(answer);
            }
            for (int i = 0; i < edit.LstDisturb.Count; i++)
            {
                // Only the distractor text is used; the key carried in the edit is not copied onto
                // the new element.
                var answer = CreateAnswer(config, gameData, edit.LstDisturb[i].Value, new Vector(0, 0), Guid.Empty);
                lstResult.Add(answer);
            }
            return lstResult;
        }

        /// <summary>
        /// Returns one top-left point per question card: Left and Right give a vertical column, and
        /// Bottom and Under give a horizontal row. Any other direction returns an empty list.
        /// </summary>
        public override List<Vector> GetTitlePosition(SWGameConfig config, int titleCount, Size pageSize)
        {
            List<Vector> lstTitlePosition = new List<Vector>();
            SWPairConfig c = config as SWPairConfig;
            Size sizeTitle = new Size(c.TitleInfo.DblWidth, c.TitleInfo.DblHeight);
            switch (config.TitleDirection)
            {
                case SWGameDirection.Right:
                case SWGameDirection.Left:
                    {
                        // The column is treated as seven slots, each the card height plus a
                        // 28-unit gap, starting 21 units from the top.
                        double leftPaddingTop = 21;
                        double itemHeight = sizeTitle.Height;
                        double reSpacing = 28;
                        double yLeft = 0;
                        // yLeft holds the x coordinate: Right puts the column DblSplitLine from
                        // the left edge, and Left puts it DblSplitLine from the right edge.
                        if (config.TitleDirection == SWGameDirection.Right)
                        {
                            yLeft = c.DblSplitLine;
                        }
                        else
                        {
                            yLeft = pageSize.Width - c.DblSplitLine - sizeTitle.Width;
                        }
                        // Centres the cards within the seven slots. The 2.0 makes the division
                        // floating point, so Floor rounds negatives down. For example, 3 cards
                        // give floor(4 / 2.0) = 2, so with a card height of 80 the tops are 21 +
                        // 108 * 2 = 237, then 345 and 453. 8 cards give floor(-0.5) = -1, which
                        // starts one slot above the padding.
                        int leftTopStart = (int)Math.Floor((7 - titleCount) / 2.0);
                        double leftTop = leftPaddingTop + (itemHeight + reSpacing) * leftTopStart;
                        for (int i = 0; i < titleCount; i++)
                        {
                            // A card's top equals 21 + (height + 28) * (start + i), so it depends
                            // only on its slot number, not on the count. Cards placed for one
                            // count therefore still match the grid after the count changes, and
                            // SetNewDIPosition relies on this when it looks for free slots.
                            double topNew = leftTop + i * (sizeTitle.Height + reSpacing);
                            lstTitlePosition.Add(new Vector(yLeft, topNew));
                        }
                        //end left right
                    }
                    break;

                case SWGameDirection.Bottom:
                case SWGameDirection.Under:
                    {
                        double xTop = 0;
                        // xTop holds the y coordinate: Under puts the row DblSplitLine from the
                        // top, and Bottom puts it DblSplitLine from the bottom edge.
                        if (config.TitleDirection == SWGameDirection.Under)
                        {
                            xTop = c.DblSplitLine;
                        }
                        else
                        {
                            xTop = pageSize.Height - c.DblSplitLine - sizeTitle.Height;
                        }
                        // Spreads the leftover width into titleCount + 1 equal gaps, one before
                        // each card and one after the last. For example, page width 1200, card
                        // width 200 and 3 cards give (1200 - 600) / 4 = 150, so the lefts are 150,
                        // 500 and 850. Cards wider than the page together give a negative gap and
                        // overlap.
                        var spacing = (pageSize.Width - sizeTitle.Width * titleCount) / (titleCount + 1);
                        for (int i = 0; i < titleCount; i++)
                        {
                            var left = spacing * (i + 1) + i * sizeTitle.Width;
                            lstTitlePosition.Add(new Vector(left, xTop));
                        }
                    }
                    //end bottom under
                    break;
            }

            return lstTitlePosition;
        }

        /// <summary>
        /// Mirrors GetTitlePosition for answer cards, using AnswerInfo's size and
        /// DblAnswerSplitline.
        /// </summary>
        public override List<Vector> GetAnswerPosition(SWGameConfig config, int count, Size pageSize)
        {
            List<Vector> lstTitlePosition = new List<Vector>();
            SWPairConfig c = config as SWPairConfig;
            Size sizeTitle = new Size(c.AnswerInfo.DblWidth, c.AnswerInfo.DblHeight);
            switch (config.TitleDirection)
            {
                case SWGameDirection.Right:
                case SWGameDirection.Left:
                    {
                        double leftPaddingTop = 21;
                        double itemHeight = sizeTitle.Height;
                        double reSpacing = 28;
                        double yLeft = 0;
                        // Right measures the answer column from the right edge and Left from the
                        // left edge, the reverse of the title column.
                        if (config.TitleDirection == SWGameDirection.Right)
                        {
                            yLeft = pageSize.Width - c.DblAnswerSplitline - sizeTitle.Width;
                        }
                        else
                        {
                            yLeft = c.DblAnswerSplitline;
                        }
                        // Uses the same seven-slot centring as the titles, but over matched
                        // answers and distractors together, so more than seven answers start above
                        // the padding.
                        int leftTopStart = (int)Math.Floor((7 - count) / 2.0);
                        double leftTop = leftPaddingTop + (itemHeight + reSpacing) * leftTopStart;
                        for (int i = 0; i < count; i++)
                        {
                            double topNew = leftTop + i * (sizeTitle.Height + reSpacing);
                            lstTitlePosition.Add(new Vector(yLeft, topNew));
                        }
                        //end left right
                    }
                    break;

                case SWGameDirection.Bottom:
                case SWGameDirection.Under:
                    {
                        double xTop = 0;
                        // Under places the answer row DblAnswerSplitline from the bottom and
                        // Bottom places it from the top, the reverse of the title row.
                        if (config.TitleDirection == SWGameDirection.Under)
                        {
                            xTop = pageSize.Height - c.DblAnswerSplitline - sizeTitle.Height;
                        }
                        else
                        {
                            xTop = c.DblAnswerSplitline;
                        }
                        var spacing = (pageSize.Width - sizeTitle.Width * count) / (count + 1);
                        for (int i = 0; i < count; i++)
                        {
                            var left = spacing * (i + 1) + i * sizeTitle.Width;
                            lstTitlePosition.Add(new Vector(left, xTop));
                        }
                    }
                    //end bottom under
                    break;
            }
            // Shuffles the slots: OrderBy gives each point a fresh random Guid key. Repeated calls
            // with the same input therefore return the same points in different orders, and which
            // answer takes which slot is random.
            return lstTitlePosition.OrderBy(item => Guid.NewGuid()).ToList();
        }

        /// <summary>
        /// Opens the editor on the current elements and returns the new element list, or null when
        /// the window cannot be created or is not closed with OK.
        /// </summary>
        public override List<SWGameItemBase> EditGame(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize, System.Windows.Window owner)
        {
            SWPairConfig config = GameCacheHelper.Instance.GetConfigByData(gameData) as SWPairConfig;
            // The config's title and distractor lists are replaced with ones rebuilt from the live
            // elements before the dialog opens.
            config.LstTitles = new List<SWPairTitle>();

            // edit is handed to the dialog and read back after it closes, so the dialog's changes
            // reach this method only through this object; editOld keeps the state from before.
            SWPairEdit edit = new SWPairEdit();
            SWPairEdit editOld = new SWPairEdit();

            var lstTitleItem = lstEntity.Where(p => p is SWPairQuestion);
            List<SWPairAnswer> lstAnswerItem = new List<SWPairAnswer>();
            foreach (var item in lstEntity.Where(p => p is SWPairAnswer))
            {
                SWPairAnswer answer = item as SWPairAnswer;
                lstAnswerItem.Add(answer);
            }
            // Answers with no question are the distractors. This lazy query is re-run on each use,
            // over lstAnswerItem, which does not change afterwards.
            var lstDisturbItem = lstAnswerItem.Where(p => p.QuestionId == Guid.Empty);
            config.LstDisturb = lstDisturbItem.Select(p => p.StrContent).ToList();
            foreach (var item in lstDisturbItem)
            {
                // Each distractor keeps its element ID as the key, which is how existing
                // distractors are found again after the dialog.
                edit.LstDisturb.Add(new KeyValuePair<Guid, string>(item.ID, item.StrContent));
            }

            foreach (var item in lstTitleItem)
            {
                SWPairTitle title = new SWPairTitle();
                title.StrContent = item.StrContent;
                // Every question must have a linked answer, or First throws
                // InvalidOperationException. If several answers point at one question, only the
                // first is used.
                var answer = lstAnswerItem.First(p => p.QuestionId == item.ID);
                title.StrAnswer = answer.StrContent;
                config.LstTitles.Add(title);

                edit.LstData.Add(new SWPairEditTitle()
                {
                    ContentId = item.ID,
                    StrContent = item.StrContent,
                    AnswerId = answer.ID,
                    StrAnswer = answer.StrContent,
                });
            }
            // New lists are copied so the dialog's additions and removals on edit do not show in
            // the snapshot, which is used only to look up IDs.
            editOld.LstData = new List<SWPairEditTitle>(edit.LstData);
            editOld.LstDisturb = new List<KeyValuePair<Guid, string>>(edit.LstDisturb);

            var win = WinFactory.Instance.CreateWinInstance(SWGameType.Pair, config, true, owner, edit);
            if (win == null)
            {
                return null;
            }
            else
            {
                // ShowDialog blocks until the window closes, so edit holds the user's changes when
                // Result is read.
                win.ShowDialog();
                if (win.Result != WinEditCloseType.OK)
                {
                    return null;
                }
                else
                {
                    //排序list位置
                    var lstNew = new List<SWGameItemBase>(lstEntity);
                    // lstNew is a new list over the same element objects, so text changes below
                    // also show in the elements of lstEntity. addEdit collects only rows that did
                    // not exist before.
                    SWPairEdit addEdit = new SWPairEdit();
                    foreach (var item in edit.LstDisturb)
                    {
                        // A key missing from the snapshot means the distractor was added in the
                        // dialog, so it gets a new key and is created later. Otherwise the element
                        // with that ID has its text updated in place, and First throws if that
                        // element is gone.
                        if (!editOld.LstDisturb.Any(p => p.Key == item.Key))
                        {
                            addEdit.LstDisturb.Add(new KeyValuePair<Guid, string>(Guid.NewGuid(), item.Value));
                        }
                        else
                        {
                            lstNew.First(p => p.ID == item.Key).StrContent = item.Value;
                        }
                    }
                    foreach (var item in edit.LstData)
                    {
                        // Rows whose ContentId is not in the snapshot are new. Existing rows
                        // update the question text, its stored answer text and the text of the
                        // linked answer element.
                        if (!editOld.LstData.Any(p => p.ContentId == item.ContentId))
                        {
                            addEdit.LstData.Add(item);
                        }
                        else
                        {
                            var qu = lstNew.First(p => p.ID == item.ContentId) as SWPairQuestion;
                            qu.StrContent = item.StrContent;
                            qu.StrAnswer = item.StrAnswer;
                            lstNew.First(p => p.ID == item.AnswerId).StrContent = item.StrAnswer;
                        }
                    }
                    // Creates elements for the new rows at (0, 0); they are positioned only after
                    // removals, so freed slots can be reused.
                    var lstAdd = GetAddLstSWElement(config, gameData, pageSize, addEdit);
                    // Walks backwards so removing an element does not shift the ones not yet
                    // checked. Any element whose ID is not a distractor key, answer ID or question
                    // ID in the edited data is dropped, which is how deletions in the dialog take
                    // effect.
                    for (int i = lstNew.Count - 1; i >= 0; i--)
                    {
                        var item = lstNew[i];
                        if (!edit.LstDisturb.Any(p => p.Key == item.ID) && !edit.LstData.Any(p => p.AnswerId == item.ID || p.ContentId == item.ID))
                        {
                            lstNew.Remove(item);
                        }
                    }
                    // Runs before AddRange, so lstNew still holds only kept elements and serves as
                    // the set of occupied positions.
                    SetNewDIPosition(config, lstNew, lstAdd, pageSize);
                    lstNew.AddRange(lstAdd);
                    // Kept elements keep their original order, and new ones follow at the end.
                    return lstNew;
                }
            }
        }

        /// <summary>
        /// 创建拖动元素
        /// </summary>
        private SWPairQuestion CreateQuestion(SWPairConfig config, SWPairGameData data, string content, string answer, Vector position)
        {
            // Size, font, colour, background and text layout come from TitleInfo, and the answer
            // text is also stored on the question.
            var ele = SWElementFactory.Create(Enumerates.SWElementType.PairQuestion) as SWPairQuestion;
            ele.DblTextFontSize = config.TitleInfo.DblFontSize;
            ele.TextForeground = config.TitleInfo.FontColor;
            ele.StrContent = content;
            ele.StrAnswer = answer;
            ele.DblWidth = config.TitleInfo.DblWidth;
            ele.DblHeight = config.TitleInfo.DblHeight;
            ele.DblX = position.X;
            ele.DblY = position.Y;
            ele.StrBackgroundKey = config.TitleInfo.StrImagePath;
            ele.TextHorizontal = config.TitleInfo.ContentHorizontal;
            ele.TextVertical = config.TitleInfo.ContentVertical;
            ele.TextMargin = config.TitleInfo.ContentMargin;
            return ele;
        }
        /// <summary>
        /// 创建放置容器
        /// </summary>
        private SWPairAnswer CreateAnswer(SWPairConfig config, SWPairGameData data, string content, Vector position, Guid questionId)
        {
            // Styled from AnswerInfo. The starting point is written to both DblX/DblY and
            // DblOldX/DblOldY, and SetNewDIPosition keeps the two pairs equal whenever it moves an
            // answer.
            var ele = SWElementFactory.Create(Enumerates.SWElementType.PairAnswer) as SWPairAnswer;
            ele.DblTextFontSize = config.AnswerInfo.DblFontSize;
            ele.TextForeground = config.AnswerInfo.FontColor;
            ele.StrContent = content;
            ele.DblWidth = config.AnswerInfo.DblWidth;
            ele.DblHeight = config.AnswerInfo.DblHeight;
            ele.DblX = position.X;
            ele.DblY = position.Y;
            ele.DblOldX = position.X;
            ele.DblOldY = position.Y;
            ele.StrBackgroundKey = config.AnswerInfo.StrImagePath;
            ele.TextHorizontal = config.AnswerInfo.ContentHorizontal;
            ele.TextVertical = config.AnswerInfo.ContentVertical;
            ele.TextMargin = config.AnswerInfo.ContentMargin;

            ele.QuestionId = questionId;
            return ele;
        }

        /// <summary>
        /// 重新计算位置信息
        /// </summary>
        /// <param name="config"></param>
        /// <param name="lstOldDI"></param>
        /// <param name="lstNewDI"></param>
        /// <param name="pageSize"></param>
        private void SetNewDIPosition(SWGameConfig config, List<SWGameItemBase> lstOldDI, List<SWGameItemBase> lstNewDI, Size pageSize)
        {
            // Places new elements only, and old elements keep their coordinates, except in the
            // Bottom/Under case where all elements are laid out again. Slots are computed for the
            // total count, and each new card takes the next slot that no old card occupies.
            var index = 0;
            // These queries are lazy and are re-evaluated on every Count and Any call; the lists
            // are not changed while they run.
            var lstOldQ = lstOldDI.Where(p => p is SWPairQuestion);
            var lstNewQ = lstNewDI.Where(p => p is SWPairQuestion);
            var lstTitlePosition = GetTitlePosition(config, lstOldQ.Count() + lstNewQ.Count(), pageSize);
            // Top and bottom rows spread the cards evenly over the width, so every slot moves when
            // the count changes; when cards are added, old and new are laid out again together.
            if (lstNewDI.Count > 0 && (config.TitleDirection == SWGameDirection.Bottom || config.TitleDirection == SWGameDirection.Under))
            {
                // Old questions come first, so existing questions keep their left-to-right order
                // when the row is laid out again.
                var lstAllQ = lstOldQ.Concat(lstNewQ).ToList();
                for (int i = 0; i < lstAllQ.Count && i < lstTitlePosition.Count; i++)
                {
                    lstAllQ[i].DblX = lstTitlePosition[i].X;
                    lstAllQ[i].DblY = lstTitlePosition[i].Y;
                }
                // Because GetAnswerPosition shuffles, every answer, old or new, may land in a
                // different slot.
                var lstAllA = lstOldDI.Concat(lstNewDI).OfType<SWPairAnswer>().ToList();
                var lstAllPo = GetAnswerPosition(config, lstAllA.Count, pageSize);
                for (int i = 0; i < lstAllA.Count && i < lstAllPo.Count; i++)
                {
                    lstAllA[i].DblX = lstAllPo[i].X;
                    lstAllA[i].DblY = lstAllPo[i].Y;
                    lstAllA[i].DblOldX = lstAllPo[i].X;
                    lstAllA[i].DblOldY = lstAllPo[i].Y;
                }
                return;
            }
            // index is shared across all new questions, so each search resumes after the last slot
            // taken. For example, 3 old questions in a column sit at slots 2 to 4, and 1 new
            // question makes 4 in total. Start slot floor(3 / 2.0) = 1 gives slots 1 to 4, the old
            // cards match slots 2 to 4 exactly, and the new card takes slot 1.
            foreach (var item in lstNewQ)
            {
                // If every slot is taken, the card stays at (0, 0).
                for (; index < lstTitlePosition.Count; index++)
                {
                    var pos = lstTitlePosition[index];
                    // Exact double comparison works because old positions were computed with the
                    // same arithmetic. An old card not exactly on a slot leaves that slot looking
                    // free.
                    if (!lstOldQ.Any(p => p.DblX == pos.X && p.DblY == pos.Y))
                    {
                        item.DblX = pos.X;
                        item.DblY = pos.Y;
                        // break skips the for loop's own increment, so index is advanced here.
                        // Without it, the next new card would test the same slot and take it too,
                        // because new cards are not in lstOldQ.
                        index++;
                        break;
                    }
                }
            }
            var lstOldA = lstOldDI.Where(p => p is SWPairAnswer);
            var lstNewA = lstNewDI.Where(p => p is SWPairAnswer);
            // Answers restart the search at the first entry of their own shuffled slot list, so
            // which free slot a new answer gets is random.
            index = 0;
            var lstPo = GetAnswerPosition(config, lstOldA.Count() + lstNewA.Count(), pageSize);
            foreach (SWPairAnswer item in lstNewA)
            {
                for (; index < lstPo.Count; index++)
                {
                    var pos = lstPo[index];
                    if (!lstOldA.Any(p => p.DblX == pos.X && p.DblY == pos.Y))
                    {
                        item.DblX = pos.X;
                        item.DblY = pos.Y;
                        item.DblOldX = pos.X;
                        item.DblOldY = pos.Y;
                        index++;
                        break;
                    }
                }
            }
        }
    }
}
