/*
 * Lays out a fill-in-the-blank question from its stored text and runs the blanks during play.
 * CreateContent splits StrContent into rows at line feeds and each row at $#[key]#$ markers. For
 * each row it adds a WrapPanel holding TextBlocks for the text and underlined Borders for the
 * blanks, and each blank is tagged with a BlankData that holds its key and whatever answer item
 * fills it. The measured row widths drive CalcNewHeight, which sets the element's height. Drag
 * code finds blank rectangles with GetAllBlank, shows hover and drop states with the SetBlank
 * methods, and judges answers with CheckCompeleted and CheckResult, while GetContent rebuilds the
 * marker text from the panels.
 */
using BribeRex.Common;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Game.FillBlank;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Game;
using System.Text.RegularExpressions;

namespace BribeRex.Designer.DesignerItems.Game
{
    /// <summary>
    /// FillBlankQuestionItem.xaml 的交互逻辑
    /// </summary>
    public partial class FillBlankQuestionItem : GameContainerItem
    {
        private SWFillBlankQuestion _swEntity = null;
        /// <summary>
        /// Measured content width of each row, keyed by row index from 0; CreateContent fills it
        /// and CalcNewHeight reads it.
        /// </summary>
        private Dictionary<int, double> dicRowsWidth;
        /// <summary>
        /// Blank borders in creation order, row by row and left to right; every blank's Tag is a
        /// BlankData.
        /// </summary>
        private List<Border> lstBlank;
        /// <summary>
        /// Space reserved per blank and per line: each blank border is 320 by 80 plus a margin of 5
        /// on every side, so 330 by 90 in all, and every wrapped line is counted as 90 high.
        /// </summary>
        private Size blankSize = new Size(330, 90);

        /// <summary>
        /// 是否完成答题
        /// </summary>
        public bool IsCompeleted { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="entity"></param>
        public FillBlankQuestionItem(SWFillBlankQuestion entity)
        {
            InitializeComponent();
            SwElement = entity;
            _swEntity = entity;
            SetBinding();
            lstBlank = new List<Border>();
            this.dicRowsWidth = new Dictionary<int, double>();
        }

        /// <summary>
        /// 设置绑定
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
        }

        /// <summary>
        /// 创建显示内容
        /// </summary>
        public void CreateContent()
        {
            if (_swEntity == null)
            {
                return;
            }
            // Rebuilding starts from nothing, so earlier rows, blanks and widths are dropped;
            // without the new dictionary a second call would fail on Add with a duplicate row key.
            this.dicRowsWidth = new Dictionary<int, double>();
            gridContent.Children.Clear();
            lstBlank.Clear();
            int i = 0;
            // Rows are split on line feeds only, so a carriage return would stay in the text of
            // the row.
            string[] rowArr = Regex.Split(_swEntity.StrContent, @"\n");
            foreach (string row in rowArr)
            {
                WrapPanel panel = new WrapPanel();
                gridContent.Children.Add(panel);

                List<string> keys = new List<string>();
                // Collects the key inside each marker in order, for example "1" and "2" from
                // "a$#[1]#$b$#[2]#$".
                foreach (Match m in Regex.Matches(row, @"\$#\[(?<index>[\d]+)\]#\$"))
                {
                    keys.Add(m.Groups["index"].Value);
                }
                // Splitting on the same pattern leaves one more segment than there are markers, so
                // segment j is followed by blank keys[j]. For "a$#[1]#$b$#[2]#$" the segments are
                // "a", "b" and "", which gives text a, blank 1, text b, blank 2.
                string[] colArr = Regex.Split(row, @"\$#\[\d+\]#\$");
                double fontWidth = 0;
                for (int j = 0; j < colArr.Length; j++)
                {
                    string textStr = colArr[j];
                    // Empty segments, such as at a row that starts or ends with a marker, make no
                    // TextBlock and add no width.
                    if (!string.IsNullOrEmpty(textStr))
                    {
                        fontWidth += CreateTextblack(textStr, panel).Width;
                    }
                    if (j != colArr.Length - 1)
                    {
                        CreateBlank(keys[j], panel);
                    }
                }
                // Each blank counts as a full 330 wide, so a row with two blanks and 100 of text
                // measures 760.
                double contentWidth = (colArr.Count() - 1) * blankSize.Width + fontWidth;
                dicRowsWidth.Add(i, contentWidth);
                i++;
            }
            this.CalcNewHeight();
        }

        /// <summary>
        /// 计算新的高度
        /// </summary>
        private void CalcNewHeight()
        {
            int lines = 0;
            foreach (KeyValuePair<int, double> item in dicRowsWidth)
            {
                // Rows wider than the element wrap onto several lines. A 760-wide row in a
                // 330-wide element takes Ceiling(2.3) = 3 lines, and an empty row with width 0
                // still counts as one line.
                int sub = (int)Math.Ceiling(item.Value / _swEntity.DblWidth);
                if (sub < 1)
                    sub = 1;
                lines += sub;
            }
            // Height is 90 per line, so three lines give 270, written straight to the element's
            // DblHeight.
            double subHeight = blankSize.Height * lines;
            _swEntity.DblHeight = subHeight;

            SWFillBlankGameData gameData = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;
            if (gameData != null)
            {
                // With a centred title and content at least half the page high, the element is
                // moved to the top of the page.
                if (gameData.TitleDirection == TalmeRen.Entity.Game.SWGameDirection.Center
                    && subHeight >= ServiceRegistry.DesignerPage.SwPage.DblHeight / 2)
                {
                    _swEntity.DblY = 0;
                }
            }
        }

        /// <summary>
        /// 设置动态语句
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            try
            {
                // Any error while building content is shown in a message box instead of being
                // thrown.
                CreateContent();
            }
            catch (Exception e)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(e.ToString(), e, "", "", "");
            }
        }

        public override void OnSizeChange(double widthScale, double heightScale)
        {
            // 限制最小显示的大小
            base.OnSizeChange(widthScale, heightScale);
            // Width is kept at least one blank wide (330), so a blank always fits on a line before
            // the height is recalculated.
            if (_swEntity.DblWidth < blankSize.Width)
            {
                _swEntity.DblWidth = blankSize.Width;
            }
            this.CalcNewHeight();
            this.GetAllBlank();
        }

        /// <summary>
        /// 获取所有填空框
        /// </summary>
        /// <returns></returns>
        public Dictionary<Border, Rect> GetAllBlank()
        {
            Dictionary<Border, Rect> rectDic = new Dictionary<Border, Rect>();
            foreach (Border bd in lstBlank)
            {
                // Position of the blank inside gridContent, shifted by the element's own DblX and
                // DblY to give a rectangle in the same space as the element's position.
                Point point = bd.TranslatePoint(new Point(0, 0), gridContent);
                rectDic.Add(bd, new Rect(point.X + _swEntity.DblX, point.Y + _swEntity.DblY,
                     bd.Width, bd.Height));
            }
            return rectDic;
        }

        /// <summary>
        /// 移动到目标框上
        /// </summary>
        /// <param name="bd"></param>
        /// <param name="item"></param>
        public void SetBlankHighLight(Border bd, DesignerItem item)
        {
            // A blank that already holds a different answer is not highlighted; that answer is
            // dimmed to half opacity instead. If the held answer is the item being dragged, the
            // blank is emptied so the item can be dropped again.
            BlankData data = (bd.Tag as BlankData);
            if (data != null && data.FillObject != null)
            {
                FillBlankAnswerItem itemAnswer = data.FillObject as FillBlankAnswerItem;
                if (item.ID == itemAnswer.ID)
                {
                    data.FillObject = null;
                }
                else
                {
                    if (itemAnswer != null)
                    {
                        (itemAnswer.SwElement as SWFillBlankAnswer).DblOpacity = 0.5;
                    }
                    return;
                }
            }

            // Hover state: a green rounded box in place of the plain underline.
            bd.BorderBrush = Brushes.Green;
            bd.BorderThickness = new Thickness(1, 1, 1, 1);
            bd.CornerRadius = new CornerRadius(5, 5, 5, 5);
            bd.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 离开目标框
        /// </summary>
        /// <param name="bd"></param>
        public void SetBlankNormal(Border bd, DesignerItem item)
        {
            // Leaving a blank that is held by another answer restores that answer's full opacity
            // and keeps it in place. Otherwise the blank is emptied and goes back to its
            // underline.
            BlankData data = (bd.Tag as BlankData);
            if (data != null && data.FillObject != null)
            {
                FillBlankAnswerItem itemAnswer = data.FillObject as FillBlankAnswerItem;
                if (item.ID != itemAnswer.ID)
                {
                    if (itemAnswer != null)
                    {
                        (itemAnswer.SwElement as SWFillBlankAnswer).DblOpacity = 1;
                    }
                    return;
                }
            }
            data.FillObject = null;

            //重置
            bd.BorderBrush = _swEntity.TextForeground;
            // The same underline look that CreateBlank and Reset give: bottom edge only, coloured
            // like the text.
            bd.BorderThickness = new Thickness(0, 0, 0, 1);
            bd.CornerRadius = new CornerRadius(0, 0, 0, 0);
            bd.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 添加答案
        /// </summary>
        /// <param name="bd"></param>
        public void SetBlankHide(Border bd, DesignerItem item)
        {
            //开始调整答案样式
            bd.Visibility = Visibility.Hidden;
            // The blank is hidden so the dropped answer shows in its place, and an answer already
            // there is reset before the new item is recorded as the filler.
            BlankData data = (bd.Tag as BlankData);
            if (data != null && data.FillObject != null)
            {
                FillBlankAnswerItem itemAnswer = data.FillObject as FillBlankAnswerItem;
                // If the current filler is not a FillBlankAnswerItem, it is kept and the new item
                // is not recorded.
                if (itemAnswer == null)
                {
                    return;
                }
                //删除答案
                itemAnswer.Reset();
            }
            data.FillObject = item;
        }

        /// <summary>
        ///重置答题区
        /// </summary>
        public void Reset()
        {
            // Empties every blank and restores its underline look; the answer items themselves are
            // not reset here.
            foreach (Border bd in lstBlank)
            {
                //重置
                bd.BorderBrush = _swEntity.TextForeground;
                bd.BorderThickness = new Thickness(0, 0, 0, 1);
                bd.CornerRadius = new CornerRadius(0, 0, 0, 0);
                bd.Visibility = Visibility.Visible;
                (bd.Tag as BlankData).FillObject = null;
            }
        }

        /// <summary>
        /// 检查是否完成答题
        /// </summary>
        /// <returns></returns>
        public bool CheckCompeleted()
        {
            // True only when every blank holds an answer, so a question with no blanks counts as
            // complete.
            foreach (Border bd in lstBlank)
            {
                if ((bd.Tag as BlankData).FillObject == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查答案
        /// </summary>
        /// <param name="lstRight"></param>
        /// <param name="lstError"></param>
        public void CheckResult(out List<Point> lstRight, out List<Point> lstError)
        {

            lstRight = new List<Point>();
            lstError = new List<Point>();
            SWFillBlankGameData fillBlankData = ServiceRegistry.DesignerPage.SwPage.GameData as SWFillBlankGameData;
            // Blanks with no answer go into neither list. A filled blank is right when the answer
            // text equals the value stored for the blank's key in the game data, and a key with no
            // entry counts as wrong.
            foreach (Border bd in lstBlank)
            {
                BlankData data = (bd.Tag as BlankData);
                if (data.FillObject != null)
                {
                    SWFillBlankAnswer entity = (data.FillObject as FillBlankAnswerItem).SwElement as SWFillBlankAnswer;
                    // The point recorded is the blank's bottom-right corner in GameCanvas
                    // coordinates; a blank at 100,50 with its 320 by 80 size gives 420,130.
                    Point point = bd.TranslatePoint(new Point(0, 0), ServiceRegistry.DesignerPage.GameCanvas);
                    Point rectPoint = new Point(point.X + bd.Width, point.Y + bd.Height);
                    SWFillBlankItem fillBlankItem = fillBlankData.LstAnswer.FirstOrDefault(s => s.StrKey == data.StrKey);
                    if (fillBlankItem != null && entity.StrContent == fillBlankItem.StrValue)
                    {
                        lstRight.Add(rectPoint);
                    }
                    else
                    {
                        lstError.Add(rectPoint);
                    }
                }
            }
        }

        public string GetContent()
        {
            // Reverses CreateContent. Each WrapPanel becomes one row of text with blanks written
            // back as $#[key]#$ markers, and rows are joined by line feeds with none after the
            // last row.
            var arr = gridContent.Children;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < arr.Count; i++)
            {
                var childrens = (arr[i] as WrapPanel).Children;
                foreach (var item in childrens)
                {
                    TextBlock tbk = item as TextBlock;
                    if (tbk != null)
                    {
                        sb.Append(tbk.Text);
                    }
                    else
                    {
                        Border blankBorder = item as Border;
                        if (blankBorder != null)
                        {
                            BlankData bData = blankBorder.Tag as BlankData;
                            sb.Append("$#[" + bData.StrKey + "]#$");
                        }
                    }
                }
                if (i < arr.Count - 1)
                {
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }

        private Size CreateTextblack(string content, WrapPanel panel)
        {
            TextBlock tbk = new TextBlock();
            tbk.TextWrapping = TextWrapping.Wrap;
            tbk.VerticalAlignment = VerticalAlignment.Center;
            tbk.Text = content;
            // Font size and colour are bound by path only, so they follow the DataContext the
            // TextBlock inherits.
            System.Windows.Data.Binding bindSize = new System.Windows.Data.Binding()
            {
                Path = new PropertyPath("DblTextFontSize")
            };
            tbk.SetBinding(TextBlock.FontSizeProperty, bindSize);
            System.Windows.Data.Binding bindColor = new System.Windows.Data.Binding()
            {
                Path = new PropertyPath("TextForeground")
            };
            tbk.SetBinding(TextBlock.ForegroundProperty, bindColor);

            panel.Children.Add(tbk);

            // Width is measured from the text and the entity's font size instead of being read
            // from the TextBlock, and it feeds the row width in CreateContent.
            Size size = FlowDocumentHelper.MeasureStringSize(tbk.Text,
                tbk.FontFamily,
                tbk.FontStyle,
                tbk.FontWeight,
                tbk.FontStretch,
                _swEntity.DblTextFontSize);
            return size;
        }

        private void CreateBlank(string key, WrapPanel panel)
        {
            //添加答案框
            Border border = new Border();
            border.BorderThickness = new Thickness(0, 0, 0, 1);
            // The border plus a margin of 5 on each side fills exactly the 330 by 90 blankSize
            // that row widths and heights are calculated with.
            border.Width = blankSize.Width - 10;
            border.Height = blankSize.Height - 10;
            border.Margin = new Thickness(5, 5, 5, 5);
            System.Windows.Data.Binding bindColor = new System.Windows.Data.Binding()
            {
                Path = new PropertyPath("TextForeground")
            };
            border.SetBinding(Border.BorderBrushProperty, bindColor);
            // The key links the blank to its entry in the game data's answer list, and FillObject
            // stays null until an answer is dropped.
            BlankData bData = new BlankData(){StrKey = key,FillObject = null };
            border.Tag = bData;
            lstBlank.Add(border);
            panel.Children.Add(border);
        }

        /// <summary>
        /// 转换比例
        /// </summary>
        /// <param name="type"></param>
        public override void ConvertRatio(TalmeRen.Enumerates.PageConvertRatioType type)
        {
            // Pad to PC shifts Y by 180 and then scales both axes by 0.75, and PC to Pad undoes it
            // exactly: Y 20 becomes (20+180)*0.75 = 150, and 150 goes back to (150-135)*4/3 = 20.
            switch (type)
            {
                case TalmeRen.Enumerates.PageConvertRatioType.Pad_E209_PC:
                case TalmeRen.Enumerates.PageConvertRatioType.Pad_E110_PC:
                    SwElement.DblY = (SwElement.DblY + 180) * 0.75;
                    SwElement.DblX = SwElement.DblX * 0.75;
                    break;
                case TalmeRen.Enumerates.PageConvertRatioType.PC_Pad_E209:
                case TalmeRen.Enumerates.PageConvertRatioType.PC_Pad_E110:
                    SwElement.DblX = SwElement.DblX * 4 / 3;
                    SwElement.DblY = (SwElement.DblY - 135) * 4 / 3;
                    break;
                default:
                    //比例不变
                    break;
            }
        }
    }

    /// <summary>
    /// 填空内容块
    /// </summary>
    class BlankData
    {
        /// <summary>
        /// StrKey matches the marker key and SWFillBlankItem.StrKey; FillObject is the answer item
        /// currently dropped in the blank, or null.
        /// </summary>
        public string StrKey { get; set; }
        public string StrAnswerContent { get; set; }
        public DesignerItem FillObject { get; set; }
    }

}
