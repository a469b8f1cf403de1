/*
 * Wraps the inner table control ucEnTable as a canvas item that takes text formatting commands,
 * records text edits for undo and supports a format brush. Event wiring happens once, on the first
 * Loaded; text changes flow from the inner control to OnEnTableTextChangedCallback, which adds a
 * history entry unless isFromHistory marks the change as a replay. The format brush runs on shared
 * flags: SetFormatBrush stores a FontFormat, a selection change applies it and sets isInSelection,
 * and the next mouse-up decides from isFormatBrushModeValid whether the brush stays armed.
 * Selection formatting is pushed outward through TextSelectionChangedCallBack.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Font;
using TalmeRen.Enumerates;
using TalmeRen.Handwriting.UserControls;
using TalmeRen.Interface.Text;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// EnTableItem.xaml 的交互逻辑
    /// </summary>
    public partial class EnTableItem : DesignerItem, ITextInputable
    {
        /// <summary>
        /// 缩放比例
        /// </summary>
        private double dblScale;

        /// <summary>
        /// 当前如果处于格式刷模式时增加修改过的标志，以免时效性缺陷
        /// </summary>
        private bool isInSelection;

        /// <summary>
        /// 当处于格式刷模式时是否修改的标志位
        /// </summary>
        private bool isBrushMode;

        /// <summary>
        /// 从历史数据库中恢复出来的
        /// </summary>
        private bool isFromHistory = false;

        /// <summary>
        /// 触摸计时
        /// </summary>
        private DateTime TouchTime;

        /// <summary>
        /// 触摸位置
        /// </summary>
        private Point touchPosition;
        
        /// <summary>
        /// 可用于格式刷的值
        /// </summary>
        private FontFormat fontFormat = null;

        /// <summary>
        /// 实际是否有效，每次改变的时候都要更新是否有效，否则无法撤销
        /// </summary>
        private bool isFormatBrushModeValid = false;

        /// <summary>
        /// SwElement is assigned before ShowWaterMark because that method reads StrContent from it;
        /// the watermark check runs before any handler is wired, so an empty table shows it from
        /// the start in teaching mode.
        /// </summary>
        public EnTableItem(SWEnTable swEnTable)
        {
            InitializeComponent();

            this.Loaded += this.EnTableItem_Loaded;

            // 赋值属性
            this.SwElement = swEnTable;

            this.ShowWaterMark(true);

            // 设置绑定属性
            this.SetBinding();
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EnTableItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooking first makes the wiring run only once, even though WPF can raise Loaded
            // again when the item is re-parented, which would otherwise attach every handler
            // twice.
            this.Loaded -= this.EnTableItem_Loaded;
            this.SelectionChanged += this.ShapeItem_SelectionChanged;
            // 大小改变的时候修改
            this.ucEnTable.SizeChanged += this.UcEnTable_SizeChanged;
            this.ucEnTable.TextSelectionChanged += this.UcEnTable_TextSelectionChanged;
            this.ucEnTable.PreviewMouseUp += new MouseButtonEventHandler(this.UcEnTable_PreviewMouseUp);
            this.ucEnTable.OntTextChangedCallback += this.OnEnTableTextChangedCallback;
            // Lets the inner control switch the watermark through the same rule the constructor
            // uses.
            this.ucEnTable.ShowWaterMarkCallBack = new Action<bool>(ShowWaterMark);
        }

        /// <summary>
        /// 表格文本改变的回调
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private void OnEnTableTextChangedCallback(string oldValue, string newValue)
        {
            // A replayed change flagged by SetText or SetDynamicAssignment is swallowed once and
            // the flag cleared, so restoring content pushes no new entry; a flag left set would
            // swallow the next real edit instead.
            if (isFromHistory)
            {
                isFromHistory = false;
                return;
            }
            // Both old and new content strings go into the entry so the history helper has each
            // side of the edit.
            BribeRex.Common.ServiceRegistry.HistoryHelper.AddHistory(new ChsEnTableContentOperaterParam
            {
                ID = this.SwElement.ID,
                Type = SWElementType.SwEnTable,
                OldEnTableContent = oldValue,
                NewEntableContent = newValue
            });
        }

        private void ShowWaterMark(bool isShowWaterMark)
        {
            // The watermark shows only when asked for, the app is in teaching mode and the table
            // content is null or empty; every other case collapses it.
            if (isShowWaterMark && StartupManager.Instance.IsTeaching)
            {
                bool isNull = string.IsNullOrEmpty((this.SwElement as SWEnTable).StrContent);
                this.waterMark.Visibility = isNull ? Visibility.Visible : Visibility.Collapsed;
            }
            else this.waterMark.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// 用来处理双击弹出小键盘的步骤
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            this.SetEditMode(true);
            this.ucEnTable.SetIsEnableEdit(true);
        }


        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            // A touch counts as a second tap only if it comes within 0.35 s of the stored one;
            // otherwise it becomes the new first tap and its time and position are stored.
            if (!(DateTime.Now - TouchTime < TimeSpan.FromSeconds(0.35)))
            {
                TouchTime = DateTime.Now;
                touchPosition = e.GetTouchPoint(this).Position;
                return;
            }
            // Both axes must stay under 40 units apart: a first tap at (100,100) and a second at
            // (130,70) pass, while (145,100) fails. A failed second tap does not replace the
            // stored one, so a further touch is still compared with the first.
            if (Math.Abs(touchPosition.X - e.GetTouchPoint(this).Position.X) >= 40 ||
                  Math.Abs(touchPosition.Y - e.GetTouchPoint(this).Position.Y) >= 40)
                return;
            // Pushing the stored time an hour back ends the pair, so a third quick tap starts a
            // new pair instead of firing again.
            TouchTime = DateTime.Now.AddHours(-1);
            this.SetEditMode(true);
            this.ucEnTable.SetIsEnableEdit(true);
            ScreenKeyBoardHelper.ShowKeyBoard();
        }


        /// <summary>
        /// 选择属性之间改变的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShapeItem_SelectionChanged(object sender, EventArgs e)
        {
            // When selected, the current format is pushed out to prime the formatting panel; when
            // deselected, both the item and the inner table leave edit mode.
            if (this.IsSelected)
            {
                // 将出事化的数据传出，初始化弹出层
                this.TextSelectionChangedCallBack?.Invoke(this.ucEnTable.GetTextFontFormat());
            }
            else
            {
                // 取消编辑，可以抹去中间的时间
                this.SetEditMode(false);
                this.ucEnTable.SetIsEnableEdit(false);
            }
        }

        /// <summary>
        /// 当文本选择区域改变的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="font"></param>
        private void UcEnTable_TextSelectionChanged(object sender, FontFormat font)
        {
            // Selection changes on an unselected item are ignored, so neither the brush nor the
            // callback fires.
            if (!this.IsSelected)
            {
                return;
            }

            // With the brush armed and a format captured, all six attributes are copied onto the
            // new selection; isInSelection tells the next mouse-up to settle the brush state.
            if (isBrushMode && fontFormat != null)
            {
                isInSelection = true;
                this.ucEnTable.SetSelectionFontSize(fontFormat.FontSize);
                this.ucEnTable.SetSelectionFontFamily(fontFormat.FontFamily);
                this.ucEnTable.SetSelectionForeground(fontFormat.Foreground.Color);
                this.ucEnTable.SetSelectionBold(fontFormat.IsBold);
                this.ucEnTable.SetSelectionItalic(fontFormat.IsItalic);
                this.ucEnTable.SetSelectionUnderLine(fontFormat.IsUnderLine);
            }
            // 将选择的当前状态推到调用层去
            this.TextSelectionChangedCallBack?.Invoke(this.ucEnTable.GetTextFontFormat());
        }

        /// <summary>
        /// 鼠标抬起的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcEnTable_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Runs only after a brush application; ordinary clicks leave the brush state alone.
            if (!isInSelection)
            {
                return;
            }

            // isBrushMode follows isFormatBrushModeValid, so a brush that is no longer valid is
            // disarmed here and its captured format is dropped below.
            isBrushMode = this.isFormatBrushModeValid;

            // 若不在格式刷模式重置
            if (!this.isFormatBrushModeValid)
            {
                fontFormat = null;
            }

            isInSelection = false;
        }


        /// <summary>
        /// 设置大小改变的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcEnTable_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 监听缩放比例
            if (e.PreviousSize.Width != 0 && e.NewSize.Width == e.PreviousSize.Width)
            {
                // Reached when the table's width is unchanged from a non-zero value, so only its
                // height changed: the scale is the outer Width over the table width, e.g. 300 /
                // 200 = 1.5.
                this.dblScale = this.Width / e.PreviousSize.Width;
            }
            else if (e.PreviousSize.Height != 0 && e.NewSize.Height == e.PreviousSize.Height)
            {
                // Reached only when the width changed but the height did not; if both changed,
                // neither branch runs and the previous scale is kept.
                this.dblScale = this.Height / e.PreviousSize.Height;
            }

            // The outer item becomes the table's Width and Height times the scale, e.g. a 200 by
            // 150 table at 1.5 gives 300 by 225. A zero scale, as on the first layout when the
            // previous sizes are zero, is replaced by 1 without resizing.
            if (this.dblScale != 0)
            {
                this.Width = this.ucEnTable.Width * this.dblScale;
                this.Height = this.ucEnTable.Height * this.dblScale;
            }
            else
            {
                this.dblScale = 1;
            }

            // Refreshes the canvas selection decorator after every table size change, including
            // the first.
            this.CurrentCanvas.SetSelectorDecorator(true);
        }

        /// <summary>
        /// 获取外部元素的初始化大小
        /// </summary>
        /// <returns></returns>
        public override Size GetDefaultSize()
        {
            return new Size(200, 225);
        }

        /// <summary>
        /// 设置绑定的属性
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();
        }

        /// <summary>
        /// 设置从动态重绘中进入的状态，此时不生成历史
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();
            // Marks the next text-change callback as a replay so it adds no history entry.
            this.isFromHistory = true;
        }

        /// <summary>
        /// 返回选区方案的结果
        /// </summary>
        public Action<FontFormat> TextSelectionChangedCallBack { get; set; }

        #region 实现接口ITextInputable

        /// <inheritdoc />
        public void SetText(string text)
        {
            // The flag is set before the content is replaced so that any text-change callback that
            // follows is not recorded; setting it afterwards would let the replay add its own undo
            // entry.
            this.isFromHistory = true;
            this.ucEnTable.SetTextContent(text);
        }

        /// <inheritdoc />
        public void SetForeground(Color foreground)
        {

            // The colour is kept on the model element as well as applied to the selection; when
            // the element is not an SWEnTable, only the selection changes.
            var swEnTable = this.SwElement as SWEnTable;

            if (swEnTable != null)
            {
                // 系统保留一个属性
                swEnTable.EnTableForeground = new SolidColorBrush(foreground);
            }
            this.ucEnTable.SetSelectionForeground(foreground);
        }

        /// <inheritdoc />
        public void SetFontSize(double fontSize)
        {
            this.ucEnTable.SetSelectionFontSize(fontSize);
        }

        /// <inheritdoc />
        public void SetFontFamily(string fontFamily)
        {
            // Null or empty names are rejected before any state changes, so no FontFamily is built
            // from an empty name.
            if (string.IsNullOrEmpty(fontFamily))
            {
                return;
            }

            var swEnTable = this.SwElement as SWEnTable;
            if (swEnTable != null)
            {
                // 系统保留一个属性
                swEnTable.EnTableFontFamily = fontFamily;
            }

            this.ucEnTable.SetSelectionFontFamily(new FontFamily(fontFamily));
        }

        /// <inheritdoc />
        public void SetTextBold(bool isBold)
        {
            this.ucEnTable.SetSelectionBold(isBold);
        }

        /// <inheritdoc />
        public void SetTextItalic(bool isItalic)
        {
            this.ucEnTable.SetSelectionItalic(isItalic);
        }

        /// <inheritdoc />
        public void SetTextUnderLine(bool isUnderLine)
        {
            this.ucEnTable.SetSelectionUnderLine(isUnderLine);
        }

        /// <inheritdoc />
        public void SetTextAlignment(TextAlignment textHorizontalAlignment)
        {
            this.ucEnTable.SetTextAlignment(textHorizontalAlignment);
        }

        /// <inheritdoc />
        public void ClearText()
        {
            // Unlike SetText, this leaves isFromHistory alone, so the clear goes through the
            // normal history path.
            this.ucEnTable.SetTextContent(string.Empty);
        }

        /// <inheritdoc />
        public List<FontFormat> GetFontFormat()
        {
            // Only one format, read from the inner table, is returned.
            return new List<FontFormat> { this.ucEnTable.GetTextFontFormat() };
        }

        /// <inheritdoc />
        public void SetIsFormatBrushMode(bool isBrushMode)
        {
            this.isBrushMode = isBrushMode;
        }

        /// <inheritdoc />
        public void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            // Sets both flags together, unlike SetIsFormatBrushMode, which only arms the brush;
            // the mouse-up handler later copies isFormatBrushModeValid back into isBrushMode.
            this.isBrushMode = isFormatBrushModeValid;
            this.isFormatBrushModeValid = isFormatBrushModeValid;
        }

        /// <inheritdoc />
        public void SetFormatBrush(object formatBrush)
        {
            // An argument that is not a FontFormat becomes null, which stops the selection handler
            // from applying a brush.
            fontFormat = formatBrush as FontFormat;
        }


        /// <inheritdoc />
        public void ClearAllFormat()
        {
            // Only foreground and family are reset, on the current selection; size, bold, italic
            // and underline stay as they are, and the values stored on the model element are not
            // touched.
            this.ucEnTable.SetSelectionForeground(Colors.Black);
            this.ucEnTable.SetSelectionFontFamily(new FontFamily("微软雅黑"));
        }

        public FontFormat GetFirstTextFontFormart()
        {
            return this.ucEnTable.GetTextFontFormat();
        }
        /// <inheritdoc />
        public string GetDocument()
        {
            return string.Empty;
        }


        #endregion 实现接口ITextInputable
    }

}
