/*
 * Builds and edits a fill-in-the-blank game: it turns a fill-blank config into game data, creates
 * the question element and the draggable answer and distractor elements, and lays out their slots
 * on the page. GetLstSWElement builds the first full element list, using GetAnswerPosition for
 * shuffled slot positions. EditGameWithDI loads the config and current elements into an edit
 * window, then merges the result back. Surviving elements are changed in place, new ones come from
 * GetAddLstSWElement and are placed by SetNewDIPosition, and the game data is rebuilt from the
 * edited config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Game;
using TalmeRen.Entity.Game;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Game.Controls;
using TalmeRen.Game.UserControls;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using TalmeRen.Enumerates;
using TalmeRen.Game.Common;
using TalmeRen.Game.Entitys;
using TalmeRen.Utilities;
using TalmeRen.Game.UI;
using TalmeRen.Entity;

namespace TalmeRen.Game.BAL.Helper
{
    /// <summary>
    /// Fill-blank game helper; the base GameHelper calls these overrides for layout, data building,
    /// activation and editing.
    /// </summary>
    public class FillBlankHelper : GameHelper
    {
        /// <summary>
        /// 填空游戏在备课时没有另外的布局
        /// </summary>
        public override void CreatePrepareLayout(SWGameData gameData, GameCanvas canvas)
        {
        }

        /// <summary>
        /// Adds only a reset button to the teaching canvas, pinned near the right edge and centred
        /// vertically.
        /// </summary>
        public override void CreateTeachingLayout(SWGameData gameData, GameCanvas canvas)
        {
            //创建复位按钮
            UCReset ucReset = new UCReset();
            ucReset.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            ucReset.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // The button keeps Left/Top alignment and is placed through its Margin, so x and y are
            // its top-left corner: its right side sits 14 from the canvas's right edge. The values
            // come from ActualWidth and ActualHeight, so they hold only once the canvas has been
            // laid out.
            double x = canvas.ActualWidth - ucReset.Width - 14;
            double y= (canvas.ActualHeight - ucReset.Height)/2;

            ucReset.Margin = new Thickness(x, y, 0, 0);
            canvas.Children.Add(ucReset);

        }

        /// <summary>
        /// The config is cast with "as" and then used directly, so a config that is not a
        /// SWFillBlankConfig fails here with a null reference.
        /// </summary>
        public override SWGameData GetGameDataByConfig(SWGameConfig config)
        {
            SWFillBlankConfig sc = config as SWFillBlankConfig;

            SWFillBlankGameData result = new SWFillBlankGameData();
            result.StrGameConfigId = sc.StrTemplateId;
            result.Type = SWGameType.SW_FillBlank;
            result.StrBgmPath = sc.StrBgmPath;
            result.StrRightMusicPath = sc.StrRightMusicPath;
            result.StrWrongMusicPath = sc.StrWrongMusicPath;
            result.StrDropMusicPath = sc.StrDropMusicPath;
            result.StrGameName = sc.StrGameName;
            // The answer list is copied into a new list, so adding or removing items in the
            // config's list later does not change this game data's list.
            result.LstAnswer = new List<Entity.Game.FillBlank.SWFillBlankItem>(sc.LstAnswer);
            // Every call makes a single player with a fresh id; CreateAnswer reads LstPlayer[0],
            // so this list must not be empty.
            result.LstPlayer = new List<SWGamePlayer>() { new SWGamePlayer() { PlayerId = Guid.NewGuid() } };
            result.StrGameConfigPath = sc.StrConfigPath;
            result.TitleDirection = sc.TitleDirection;
            return result;
        }

        /// <summary>
        /// Builds the full element list for a new page: the question first, then one element per
        /// correct answer, then one per distractor, each placed on its own slot.
        /// </summary>
        public override List<Entity.Elements.Game.SWGameItemBase> GetLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize)
        {
            var config = _config as SWFillBlankConfig;
            var gameData = _gameData as SWFillBlankGameData;
            // Both casts must succeed; otherwise an exception is thrown instead of building a
            // partial list.
            if (config == null || gameData == null)
            {
                throw new Exception("初始化填空游戏时，数据转换错误");
            }

            List<SWGameItemBase> lstResult = new List<SWGameItemBase>();

            //添加含空缺题干
            SWFillBlankQuestion sQuestion = CreateQuestion(config, gameData, pageSize);
            lstResult.Add(sQuestion);

            //先计算出填空和干扰项的位置
            int index = 0;
            // One slot is requested per answer plus distractor. The list comes back shuffled, so
            // the shared index below gives answers and distractors random slots rather than
            // answers always taking the first ones.
            var positionLst = GetAnswerPosition(config,
                config.LstAnswer.Count + config.LstDisturb.Count, pageSize);
            Size s = new Size(310, 74);
            //添加正确的填空项
            for (int i = 0; i < config.LstAnswer.Count; i++)
            {
                // Correct answers carry their StrKey; this key is how EditGameWithDI later tells
                // them apart from distractors.
                SWFillBlankAnswer sAnswer = CreateAnswer(config, gameData, config.LstAnswer[i].StrValue,
                    config.LstAnswer[i].StrKey, positionLst[index]);
                lstResult.Add(sAnswer);
                index++;
            }

            //添加填空干扰项
            for (int i = 0; i < config.LstDisturb.Count; i++)
            {
                // Distractors are created with a null key, which marks them as not belonging to
                // any blank.
                SWFillBlankAnswer sAnswer = CreateAnswer(config, gameData, config.LstDisturb[i],
                    null, positionLst[index]);
                lstResult.Add(sAnswer);
                index++;
            }

            return lstResult;
        }



        /// <summary>
        /// Builds the question plus only the elements listed in the edit's dictionaries. Every
        /// answer starts at (0, 0); EditGameWithDI positions them afterwards with SetNewDIPosition.
        /// </summary>
        protected override List<SWGameItemBase> GetAddLstSWElement(SWGameConfig _config, SWGameData _gameData, Size pageSize, SWGameEdit ed)
        {
            var edit = ed as SWFillBlankEdit;

            var config = _config as SWFillBlankConfig;
            var gameData = _gameData as SWFillBlankGameData;
            if (config == null || gameData == null)
            {
                throw new Exception("初始化填空游戏时，数据转换错误");
            }

            List<SWGameItemBase> lstResult = new List<SWGameItemBase>();

            //添加含空缺题干
            SWFillBlankQuestion sQuestion = CreateQuestion(config, gameData, pageSize);
            lstResult.Add(sQuestion);
            

            //添加正确的填空项
            foreach (var item in edit.DicData)
            {
                // In DicData each value pairs the answer key (Key) with the displayed text
                // (Value).
                SWFillBlankAnswer sAnswer = CreateAnswer(config, gameData, item.Value.Value,
                    item.Value.Key, new Vector(0, 0));
                lstResult.Add(sAnswer);
       
            }

            

            //添加填空干扰项
            foreach (var item in edit.DicDisturb)
            {
                // DicDisturb values are plain text, so these elements get a null key like any
                // distractor.
                SWFillBlankAnswer sAnswer = CreateAnswer(config, gameData, item.Value,
                    null, new Vector(0, 0));
                lstResult.Add(sAnswer);
       
            }

           

            return lstResult;
        }

        private void SetDIPosition()
        { 
        
        }

        public override void Activate(GameCanvas canvas, SWGameData gameData)
        {
            base.Activate(canvas, gameData);
        }

        /// <summary>
        /// After the base class suspends the game, background audio is stopped, but only for
        /// fill-blank game data.
        /// </summary>
        public override void HangUp(GameCanvas canvas, SWGameData gameData)
        {
            base.HangUp(canvas, gameData);

            if (gameData is SWFillBlankGameData )
            {
                AudioHelper.Instance.StopAudio();
            }
        }

        /// <summary>
        /// Opens the fill-blank edit window over the current elements and returns the rebuilt game
        /// data and element list. It returns (null, null) when no window is created or the dialog
        /// is not closed with OK.
        /// </summary>
        public override (SWGameData, List<SWGameItemBase>) EditGameWithDI(SWGameData gameData, List<SWGameItemBase> lstEntity, Size pageSize,Window owner)
        {
            SWFillBlankEdit edit = new SWFillBlankEdit();
            // showData keeps a snapshot of the dictionaries before the dialog runs, so afterwards
            // entries added in the window can be told apart from ones that already existed.
            SWFillBlankEdit showData = new SWFillBlankEdit();

            

            //初始化题材及题目
            SWFillBlankConfig sc = GameCacheHelper.Instance.GetConfigByData(gameData) as SWFillBlankConfig;
            // The question element's current text overrides the cached config's content, so edits
            // made on the page are carried into the window.
            var sq = lstEntity.FirstOrDefault(p => p is SWFillBlankQuestion);
            if (sq!=null)
            {
                sc.StrContent = sq.StrContent;
            }

            //初始化正确值
            var answerItems = lstEntity.Where(p => p is SWFillBlankAnswer);
            List<SWFillBlankItem> lstAnswer = new List<SWFillBlankItem>();
            List<string> lstDisturb = new List<string>();
            foreach (var item in answerItems)
            {
                var sitem = item as SWFillBlankAnswer;
                // An empty or null key marks a distractor, and a non-empty key marks a correct
                // answer. Both dictionaries are keyed by element ID so results can be matched back
                // to elements.
                if (string.IsNullOrEmpty(sitem.StrKey))
                {
                    lstDisturb.Add(sitem.StrContent);
                    edit.DicDisturb.Add(sitem.ID, sitem.StrContent);
                }
                else
                {
                    lstAnswer.Add(new SWFillBlankItem() { StrKey = sitem.StrKey, StrValue = sitem.StrContent });
                    edit.DicData.Add(sitem.ID, new KeyValuePair<string, string>(sitem.StrKey, sitem.StrContent));
                }
              
            }

            sc.LstAnswer = lstAnswer;
            sc.LstDisturb = lstDisturb;

            // The snapshot copies the dictionaries, so later changes to edit's dictionaries do not
            // change showData.
            showData.DicData = new Dictionary<Guid, KeyValuePair<string, string>>(edit.DicData);

            showData.DicDisturb = new Dictionary<Guid, string>(edit.DicDisturb);

            // The window receives edit itself, and after the dialog edit's dictionaries are read
            // as the edited result.
            var win = WinFactory.Instance.CreateWinInstance(
                SWGameType.SW_FillBlank, sc, true, owner, edit);

            if (win == null)
            {
                return (null, null);
            }
            win.ShowDialog();

            if (win.Result != WinEditCloseType.OK)
            {
                return (null, null);
            }

            // The list copy holds the same element objects as lstEntity, so the in-place updates
            // below also change the caller's elements.
            List<SWGameItemBase> lstNew = new List<SWGameItemBase>(lstEntity);

            //移除题干及已删除的选项
            for (int i = lstNew.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so removals do not shift items not yet visited. The
                // question is always removed because a new one is created from the edited config,
                // and any answer whose ID is no longer in either dictionary was deleted in the
                // window.
                var item = lstNew[i];
                if (item is SWFillBlankQuestion ||
                    (!edit.DicDisturb.Keys.Contains(item.ID) && !edit.DicData.Keys.Contains(item.ID)))
                {
                    lstNew.Remove(item);
                }
            }

            // d collects only the entries added in the window; its dictionaries feed
            // GetAddLstSWElement.
            SWFillBlankEdit d = new SWFillBlankEdit();
            foreach (var item in edit.DicDisturb)
            {
                // New distractors get a fresh Guid as their key, while existing ones have their
                // text updated on the element already in lstNew.
                if (!showData.DicDisturb.Any(p => p.Key == item.Key))
                {
                    d.DicDisturb.Add(Guid.NewGuid(), item.Value);
                }
                else
                {
                    var di = lstNew.First(p => p.ID == item.Key) as SWFillBlankAnswer;
                    di.StrContent = item.Value;
                }
          
            }

            foreach (var item in edit.DicData)
            {
                // New correct answers keep the key given by the window, while existing ones have
                // their text and answer key rewritten in place.
                if (!showData.DicData.Keys.Any(p => p == item.Key))
                {
                    d.DicData.Add(item.Key, item.Value);
                }
                else
                {
                    var di = lstNew.First(p => p.ID == item.Key) as SWFillBlankAnswer;
                    di.StrContent = item.Value.Value;
                    di.StrKey = item.Value.Key;
                }
            }

            //创建
            var add = GetAddLstSWElement(sc, gameData, pageSize, d);


            //重新分配位置


            SetNewDIPosition(sc, lstNew, add, pageSize);

            // New elements, including the rebuilt question, are appended after the kept ones.
            lstNew.AddRange(add);

            // The game data is rebuilt from the edited config. GetGameDataByConfig makes a new
            // player id on every call, so the existing players are kept.
            var newData = GetGameDataByConfig( sc) as SWFillBlankGameData;
            newData.LstPlayer = ((SWFillBlankGameData)gameData).LstPlayer;
            return (newData, lstNew);
        }


        /// <summary>
        /// Lays out itemCount slots of 310 by 74 in a grid beside the title area and returns their
        /// top-left corners in random order.
        /// </summary>
        public override List<Vector> GetAnswerPosition(SWGameConfig config, int itemCount, Size pageSize)
        {
            SWFillBlankConfig sc = config as SWFillBlankConfig;
            List<Vector> lstResult = new List<Vector>();

            Size defaultSize = new Size(310, 74);
            double itemInterval = 15;
            double iLeftRightSpace = 20;
            double defaultItemWidth = defaultSize.Width + itemInterval * 2; 

            // For top or bottom titles the grid is centred across the whole page width; for left
            // or right titles it is fitted into the width on the other side of DblSplitLine.
            switch (sc.TitleDirection)
            {
                case SWGameDirection.SW_TOP:
                case SWGameDirection.SW_BOTTOM:
                    {
                        //计算每一行的数量
                        int rowCount =
                            Math.Floor((pageSize.Width - iLeftRightSpace * 2) / defaultItemWidth).ToInt32();

                        //计算总行数
                        int totalRow = Math.Ceiling(itemCount.ToDouble() / rowCount).ToInt32();

                        //计算solt的背景总宽度
                        double solt_w = rowCount * (defaultSize.Width + itemInterval * 2) + iLeftRightSpace * 2;

                        //计算solt的背景总高度
                        double solt_h = totalRow * (defaultSize.Height + itemInterval * 2);

                        //计算solt的左上角位置
                        double solt_left = (pageSize.Width - solt_w) / 2;
                        double solt_top = 0;
                        // With the title on top, the grid is centred in the space below the split
                        // line: top = 400 + (1080 - 400 - 208) / 2 = 636 in the example. With the
                        // title at the bottom, it is centred in the space above the split line.
                        if (sc.TitleDirection == SWGameDirection.SW_TOP)
                        {
                            solt_top = sc.DblSplitLine +
                                       (pageSize.Height - sc.DblSplitLine - solt_h) / 2;
                        }
                        else
                        {
                            solt_top =(sc.DblSplitLine - solt_h) / 2;
                        }

                        for (int j = 0; j < totalRow; j++)
                        {
                            //行的位置
                            double row_top = solt_top + (defaultSize.Height + itemInterval * 2) * j;

                            for (int i = 0; i < rowCount; i++)
                            {
                                // The last row stops once itemCount slots exist. In the example,
                                // row 0 at y 636 gets x 90, 430, 770, 1110 and 1450, and row 1 at
                                // y 740 gets only x 90 and 430.
                                if (j * rowCount + i >= itemCount)
                                {
                                    break;
                                }

                                //列的位置
                                double col_left = solt_left + (defaultSize.Width + itemInterval * 2) * i;

                                lstResult.Add(new Vector(col_left, row_top));
                            }
                        }
                    }
                    break;
                case SWGameDirection.SW_LEFT:
                case SWGameDirection.SW_RIGHT:
                    {
                        //计算每一列的数量
                        int colCount = 0;
                        // colCount is the number of slots per row. With a left title it counts the
                        // width right of the split line, and with a right title the width left of
                        // it, in both cases minus 40.
                        if (sc.TitleDirection == SWGameDirection.SW_LEFT)
                        {
                            colCount =
                                Math.Floor((pageSize.Width - sc.DblSplitLine - iLeftRightSpace * 2) / defaultItemWidth).ToInt32();
                        }
                        else
                        {
                            colCount =
                                Math.Floor(( sc.DblSplitLine - iLeftRightSpace * 2) / defaultItemWidth).ToInt32();
                        }

                        //计算总列数
                        int totalCol = Math.Ceiling(itemCount.ToDouble() / colCount).ToInt32();

                        //计算solt的背景总宽度
                        double solt_w = colCount * (defaultSize.Width + itemInterval * 2) + iLeftRightSpace * 2;

                        //计算solt的背景总高度
                        double solt_h = totalCol * (defaultSize.Height + itemInterval * 2);


                        //计算solt的左上角位置
                        double solt_left = 0 ;
                        if (sc.TitleDirection == SWGameDirection.SW_LEFT)
                        {
                            solt_left = sc.DblSplitLine + (pageSize.Width - sc.DblSplitLine - solt_w) / 2;
                        }
                        else
                        {
                            solt_left = (sc.DblSplitLine - solt_w) / 2;
                        }
                        
                        // For side titles the grid is centred vertically on the whole page height,
                        // and horizontally within its side of the split line.
                        double solt_top = (pageSize.Height - solt_h) / 2;


                        for (int j = 0; j < totalCol; j++)
                        {
                            //行的位置
                            double row_top = solt_top + (defaultSize.Height + itemInterval * 2) * j;

                            for (int i = 0; i < colCount; i++)
                            {
                                if (j * colCount + i >= itemCount)
                                {
                                    break;
                                }

                                //列的位置
                                double col_left = solt_left + (defaultSize.Width + itemInterval * 2) * i;

                                lstResult.Add(new Vector(col_left, row_top));
                            }
                        }
                    }
                    break;
            }


            // Sorting by a new Guid per item shuffles the slots, so each call gives a different
            // assignment.
            return lstResult.OrderBy(item => Guid.NewGuid()).ToList();
        }


        /// <summary>
        /// Creates the question element in the title area from GetTitleLocation, with top-left
        /// aligned text in the config's title font size and colour.
        /// </summary>
        private SWFillBlankQuestion CreateQuestion(SWFillBlankConfig config, SWFillBlankGameData data, Size pageSize)
        {
            Rect pos = GetTitleLocation(config, data, pageSize);

            SWFillBlankQuestion question = SWElementFactory.Create(SWElementType.NormalFillBlankQuestion) as SWFillBlankQuestion;
            question.DblTextFontSize = config.DblTitleFontSize;
            question.TextForeground = config.TitleFontColor;
            question.TextHorizontal = HorizontalAlignment.Left;
            question.TextVertical = VerticalAlignment.Top;
            question.TextMargin = new Thickness(0);
            question.StrContent = config.StrContent;
            question.DblWidth = pos.Width;
            question.DblHeight = pos.Height;

            question.DblX = pos.X;
            question.DblY = pos.Y;
            return question;
        }

        /// <summary>
        /// Creates one draggable answer at the given slot with the fixed 310 by 74 size, owned by
        /// the game's first player. A null key makes it a distractor.
        /// </summary>
        private SWFillBlankAnswer CreateAnswer(SWFillBlankConfig config, SWFillBlankGameData data, string content, string key, Vector position)
        {
            Size defaultSize = new Size(310, 74);

            SWFillBlankAnswer answer = SWElementFactory.Create(SWElementType.NormalFillBlankAnswer) as SWFillBlankAnswer;
            answer.StrBackgroundKey = config.StrItemImgPath;
            answer.BelongPlayerId = data.LstPlayer[0].PlayerId;
            answer.DblWidth = defaultSize.Width;
            answer.DblHeight = defaultSize.Height;
            answer.DblX = position.X;
            answer.DblY = position.Y;
            // The starting slot is also stored as the old position, so the element's recorded
            // position and its current one begin equal.
            answer.DblOldX = position.X;
            answer.DblOldY = position.Y;
            answer.BelongPlayerId = data.LstPlayer[0].PlayerId;
            answer.StrContent = content;
            answer.StrKey = key;
            answer.TextHorizontal = HorizontalAlignment.Center;
            answer.TextVertical = VerticalAlignment.Center;
            answer.TextMargin = new Thickness(0);
            answer.DblTextFontSize = config.DblAnswerFontSize;
            answer.TextForeground = config.AnswerFontColor;

            return answer;
        }


        /// <summary>
        /// Returns the rectangle for the question text, based on which side of DblSplitLine the
        /// title sits.
        /// </summary>
        private Rect GetTitleLocation(SWFillBlankConfig sc, SWFillBlankGameData data, Size pageSize)
        {
            Rect result = new Rect();

            switch (sc.TitleDirection)
            {
                case SWGameDirection.SW_TOP:
                    // For top and bottom titles, X 100 and width page minus 200 leave a 100 margin
                    // on each side. The text box is 400 tall and starts halfway down to the split
                    // line (top) or at the split line itself (bottom).
                    result.Y = sc.DblSplitLine / 2;
                    result.X = 100;
                    result.Width = pageSize.Width - 200;
                    result.Height = 400;
                    break;
                case SWGameDirection.SW_BOTTOM:
                    result.Y = sc.DblSplitLine;
                    result.X = 100;
                    result.Width = pageSize.Width - 200;
                    result.Height = 400;
                    break;
                case SWGameDirection.SW_LEFT:
                    result.Y = pageSize.Height / 4;
                    result.X = 20;

                    // A left title starts 20 from the page edge and ends 20 before the split line.
                    // A right title starts at the split line and leaves 40 at the right page edge.
                    result.Width = sc.DblSplitLine - 40;

                    break;
                case SWGameDirection.SW_RIGHT:
                    result.Y = pageSize.Height / 4;
                    result.X = sc.DblSplitLine;
                    result.Width = pageSize.Width - sc.DblSplitLine - 40;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// 设置新的DI位置
        /// </summary>
        /// <param name="lstOldDI"></param>
        /// <param name="lstNewDI"></param>
        /// <param name="pageSize"></param>
        private void SetNewDIPosition(SWGameConfig config, List<SWGameItemBase> lstOldDI, List<SWGameItemBase> lstNewDI, Size pageSize)
        {
            int index = 0;
            // Only answer elements are positioned. The question in lstNewDI keeps the place
            // CreateQuestion gave it.
            var olddi = lstOldDI.Where(p => p is SWFillBlankAnswer);
            var newdi = lstNewDI.Where(p => p is SWFillBlankAnswer);

            // Slots are computed for the new answers alone, as if they were the only items on the
            // page.
            List<Vector> positionLst = GetAnswerPosition(config,newdi.Count(),pageSize);


            double iOffset = 0;
            // When kept answers exist, the new ones are pushed down by the first kept answer's
            // height plus 15, once for every started group of five kept answers. Example: 7 kept
            // answers of height 74 give ceil(7 / 5) = 2 and an offset of 89 * 2 = 178.
            if (olddi.Count() > 0)
            {
                var olditem = olddi.First();
                double itemInterval = 15;
                int iOldRowCount =(int)Math.Ceiling(olddi.Count() / 5d);
                iOffset = (itemInterval + olditem.DblHeight) * iOldRowCount;
            }
          

            foreach (var item in newdi)
            {
                // The current and old positions both get the shifted slot, so a new answer's
                // recorded starting position matches where it is first drawn.
                Vector v = positionLst[index];
                item.DblX = v.X;
                item.DblY = v.Y + iOffset;

                (item as SWFillBlankAnswer).DblOldX = v.X;
                (item as SWFillBlankAnswer).DblOldY = v.Y + iOffset;
                index++;
            }
        }
    }
}
