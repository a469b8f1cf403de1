/*
 * A grid control that keeps one UcChsCharacter cell per slot of a bound SWChsTable, with
 * ColumnCount times RowCount cells. A change to either count grows or trims the model's
 * LstChsCharacter and the plCharacters panel together, at their ends, so panel index and list
 * index name the same character. The formatting setters record a value in currentFontFormat and
 * push it to every cell, and newly created cells pick up the recorded foreground and font family.
 * Navigation moves by panel index. Stepping past the last cell turns handwriting off, invokes the
 * close callback and disables editing. Added and removed characters and collected strokes are
 * reported through events.
 */
namespace TalmeRen.Handwriting.UserControls
{
    using TalmeRen.Entity.Elements.Tables;
    using TalmeRen.Entity.Font;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    /// <summary>
    /// 格子表，多个字帖组成
    /// </summary>
    public partial class UcChsTable : UserControl
    {
        /// <summary>
        /// 字帖宽度
        /// </summary>
        public static readonly double DblCharacterWidth = 234;
        /// <summary>
        /// 字帖高度;
        /// </summary>
        public static readonly double DblCharacterHeight = 350;

        /// <summary>
        /// 边线宽度
        /// </summary>
        public static readonly double DblBorderThickness = 0;

        /// <summary>
        /// 列数依赖属性
        /// </summary>
        public static readonly DependencyProperty ColumnCountProperty = DependencyProperty.Register("ColumnCount", typeof(int), typeof(UcChsTable), new PropertyMetadata(0, OnChangedCallBack));
        /// <summary>
        /// 行数依赖属性
        /// </summary>
        public static readonly DependencyProperty RowCountProperty = DependencyProperty.Register("RowCount", typeof(int), typeof(UcChsTable), new PropertyMetadata(0, OnChangedCallBack));

        /// <summary>
        /// 改变回调事件
        /// </summary>
        public Action<SWChsCharacter, SWChsCharacter> OnCharactorChangedCallback { get; set; }
        /// <summary>
        /// 列数
        /// </summary>
        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            // Setting a value different from the current one runs OnChangedCallBack, which adds or
            // trims cells and resizes the control. The default is 0, so no cells exist until both
            // counts are positive.
            set { SetValue(ColumnCountProperty, value); }
        }
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            // Shares OnChangedCallBack with ColumnCount, so rows and columns can be set in either
            // order. Only the product of the two counts matters.
            set { SetValue(RowCountProperty, value); }
        }

        /// <summary>
        /// Only stores the flag. The cells' handwriting state is changed separately through
        /// SetHandWritingStatus, which does not touch this field.
        /// </summary>
        bool isHandWriting;
        /// <summary>
        /// 书写模式
        /// </summary>
        public bool IsHandWriting
        {
            get { return isHandWriting; }
            set { isHandWriting = value; }
        }
        /// <summary>
        /// 关闭手写模式
        /// </summary>
        public Action OnHandwritingModeCloseCallback { get; set; }

        /// <summary>
        /// 新增文字事件
        /// </summary>
        public event AddCharacterEventHandler AddCharacterEvent;
        public delegate void AddCharacterEventHandler(object sender, SWChsCharacter obj);
        /// <summary>
        /// Raised once for each cell created by either AddCharacter overload, after the cell has
        /// been added to the panel.
        /// </summary>
        public virtual void OnAddCharacter(SWChsCharacter obj)
        {
            if (AddCharacterEvent != null)
            {
                AddCharacterEvent(this, obj);
            }
        }
        /// <summary>
        /// 删除文字事件
        /// </summary>
        public event RemoveCharacterEventHandler RemoveCharacterEvent;
        public delegate void RemoveCharacterEventHandler(object sender, SWChsCharacter obj);
        /// <summary>
        /// Raised for each trimmed character while it is still in the model list, just before its
        /// list entry and cell are removed.
        /// </summary>
        public virtual void OnRemoveAddCharacter(SWChsCharacter obj)
        {
            if (RemoveCharacterEvent != null)
            {
                RemoveCharacterEvent(this, obj);
            }
        }

        /// <summary>
        /// 写字事件
        /// </summary>
        public event HandWritingCollectedEventHandler HandWritingCollectedEvent;
        public delegate void HandWritingCollectedEventHandler(object sender, InkCanvasStrokeCollectedEventArgs obj);
        /// <summary>
        /// Forwarded from the StrokeCollected event of every cell's ink canvas. The sender stays
        /// the originating canvas, not this table.
        /// </summary>
        public virtual void OnHandWritingCollected(object sender, InkCanvasStrokeCollectedEventArgs obj)
        {
            if (HandWritingCollectedEvent != null)
            {
                HandWritingCollectedEvent(sender, obj);
            }
        }

        /// <summary>
        /// 退出编辑
        /// </summary>
        public event EventHandler ExitEditEvent;
        public virtual void OnExitEditEvent(object sender, EventArgs e)
        {
            ExitEditEvent?.Invoke(sender, e);

        }

        /// <summary>
        /// 当前格式化设置
        /// </summary>
        FontFormat currentFontFormat = new FontFormat();

        public UcChsTable()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 获取原始高度
        /// </summary>
        /// <returns></returns>
        public double GetOriginalHeight()
        {
            // Computed from the model's IntRow rather than from RowCount or the current Height.
            // For IntRow 2 it is 2 × 350 + 0 = 700. Returns 0 when the DataContext is not an
            // SWChsTable.
            double height = 0;
            if (this.ucChsTable.DataContext != null && this.ucChsTable.DataContext is SWChsTable)
            {
                height = (this.ucChsTable.DataContext as SWChsTable).IntRow * DblCharacterHeight + DblBorderThickness;
            }
            return height;
        }

        /// <summary>
        /// 获取原始宽度
        /// </summary>
        /// <returns></returns>
        public double GetOriginalWidth()
        {
            // Built the same way from IntColumn. For example, 3 columns give 3 × 234 + 0 = 702.
            double width = 0;
            if (this.ucChsTable.DataContext != null && this.ucChsTable.DataContext is SWChsTable)
            {
                width = (this.ucChsTable.DataContext as SWChsTable).IntColumn * DblCharacterWidth + DblBorderThickness;
            }
            return width;
        }

        /// <summary>
        /// 设置是否启用编辑
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetIsEnableEdit(bool isEnabled)
        {
            // The table's own IsEnabled changes first. With no cells, that is the only effect.
            this.IsEnabled = isEnabled;
            if (this.plCharacters.Children.Count < 1)
            {
                return;
            }
            // Every cell's editor status follows the table's state.
            this.plCharacters.Children.OfType<UcChsCharacter>().ToList().ForEach(o => o.SetEditorStatus(this.IsEnabled));
            if (IsEnabled)
            {
                // On enabling, the first cell receives focus and selection, so input starts at the
                // top-left cell.
                var ucChsCharacter = this.plCharacters.Children[0] as UcChsCharacter;
                ucChsCharacter.Focus();
                ucChsCharacter.SelectCell();
            }
        }

        /// <summary>
        /// 依赖属性改变事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void OnChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs for both ColumnCount and RowCount changes. It does nothing unless the
            // DataContext is an SWChsTable, so counts set before the model is bound create no
            // cells and leave the size unchanged.
            UcChsTable wcTable = d as UcChsTable;
            if (wcTable.DataContext != null && wcTable.DataContext is SWChsTable)
            {
                SWChsTable chsTableModel = wcTable.DataContext as SWChsTable;
                // The target is the product of the counts. Going from 2×2 to 3×2 with 4 characters
                // adds 2. Setting either count to 0 removes every character.
                var chsCount = wcTable.ColumnCount * wcTable.RowCount;
                if (chsCount > chsTableModel.LstChsCharacter.Count)//新增
                {
                    var increaseCount = chsCount - chsTableModel.LstChsCharacter.Count;
                    wcTable.AddCharacter(increaseCount);
                }
                else if (chsCount < chsTableModel.LstChsCharacter.Count)//解除
                {
                    var decreaseCount = chsTableModel.LstChsCharacter.Count - chsCount;
                    wcTable.RemoveCharacter(decreaseCount);
                }
                // The size is recomputed from the counts even when the character count already
                // matched. For 3 columns and 2 rows it is 702 by 700.
                wcTable.Width = DblCharacterWidth * wcTable.ColumnCount + DblBorderThickness;
                wcTable.Height = DblCharacterHeight * wcTable.RowCount + DblBorderThickness;
                wcTable.UpdateLayout();
            }
        }

        /// <summary>
        /// 新增字帖绑定
        /// </summary>
        /// <param name="intCount"></param>
        void AddCharacter(int intCount)
        {
            // Appends intCount blank characters to the model list and the panel in the same order.
            // This keeps index i in both referring to the same character, which RemoveCharacter
            // and the focus methods rely on.
            var wcTable = this.DataContext as SWChsTable;
            for (int i = 0; i < intCount; i++)
            {
                var chsCharacter = new SWChsCharacter();
                wcTable.LstChsCharacter.Add(chsCharacter);
                var ucChsCharacter = new UcChsCharacter(this);
                ucChsCharacter.DataContext = chsCharacter;
                // Stroke events from every cell are routed through OnHandWritingCollected.
                ucChsCharacter.inkHandWriting.StrokeCollected += OnHandWritingCollected;
                this.plCharacters.Children.Add(ucChsCharacter);
                // Carries the recorded foreground onto the new cell unless its colour is all-zero
                // ARGB (transparent black). This lets cells added after a colour change match the
                // existing ones.
                if(currentFontFormat.Foreground != null)
                {
                    if(currentFontFormat.Foreground.Color != Color.FromArgb(0, 0, 0, 0))
                    ucChsCharacter.SetSelectionForeground(currentFontFormat.Foreground.Color);
                }
                // The family is rebuilt from its string form. Other recorded settings such as
                // size, bold, italic, underline and alignment are not applied to new cells.
                if (currentFontFormat.FontFamily != null)
                {
                    if (!string.IsNullOrEmpty(currentFontFormat.FontFamily?.ToString()))
                    {
                        ucChsCharacter.SetSelectionFontFamily(new FontFamily(currentFontFormat.FontFamily.ToString()));
                    }
                }

                OnAddCharacter(chsCharacter);
            }
        }

        /// <summary>
        /// Replaces the model list's contents with the first intCount entries of
        /// swChsCharacterList, which must hold at least that many. It creates a cell for each
        /// entry, with stroke-count and radical text filled from the character. plCharacters is not
        /// cleared first, so new cells are appended after any already present.
        /// </summary>
        public void AddCharacter(int intCount, List<SWChsCharacter> swChsCharacterList)
        {
            var wcTable = this.DataContext as SWChsTable;
            wcTable.LstChsCharacter.Clear();
            for (int i = 0; i < intCount; i++)
            {
                wcTable.LstChsCharacter.Add(swChsCharacterList[i]);
                var ucChsCharacter = new UcChsCharacter(this);
                ucChsCharacter.strokeCount.Text = swChsCharacterList[i].StrStrokeCount;
                ucChsCharacter.radical.Text = swChsCharacterList[i].StrRadical;
                ucChsCharacter.DataContext = swChsCharacterList[i];
                ucChsCharacter.inkHandWriting.StrokeCollected += OnHandWritingCollected;
                this.plCharacters.Children.Add(ucChsCharacter);
                if (currentFontFormat.Foreground != null)
                {
                    if (currentFontFormat.Foreground.Color != Color.FromArgb(0, 0, 0, 0))
                    ucChsCharacter.SetSelectionForeground(currentFontFormat.Foreground.Color);
                }
                if (currentFontFormat.FontFamily != null)
                {
                    if (!string.IsNullOrEmpty(currentFontFormat.FontFamily?.ToString()))
                    {
                        ucChsCharacter.SetSelectionFontFamily(new FontFamily(currentFontFormat.FontFamily.ToString()));
                    }
                }
                OnAddCharacter(swChsCharacterList[i]);
            }
            // The size comes from ucChsTable's ColumnCount and RowCount, not from intCount.
            this.ucChsTable.Width = DblCharacterWidth * this.ucChsTable.ColumnCount + DblBorderThickness;
            this.ucChsTable.Height = DblCharacterHeight * this.ucChsTable.RowCount + DblBorderThickness;
            this.ucChsTable.UpdateLayout();
        }

        /// <summary>
        /// 解除字帖绑定
        /// </summary>
        /// <param name="intCount"></param>
        void RemoveCharacter(int intCount)
        {
            // Walks the panel from its last child backward, removing from the end. index counts
            // removals and stops the loop after intCount of them. For example, with 6 cells and
            // intCount 2, indices 5 and 4 go. The same panel index is used on the model list, so
            // both must have the same length and order.
            var wcTable = this.DataContext as SWChsTable;
            int index = 1;
            for (int i = this.plCharacters.Children.Count - 1; i > -1; i--)
            {
                if (index > intCount)
                {
                    return;
                }
                // Handlers are notified before the list entry and the cell are removed.
                OnRemoveAddCharacter(wcTable.LstChsCharacter[i]);
                wcTable.LstChsCharacter.RemoveAt(i);
                this.plCharacters.Children.RemoveAt(i);
                index++;
            }
        }

        /// <summary>
        /// 向后移动一个文字
        /// </summary>
        /// <param name="uiElement"></param>
        internal void NextFocus(UcChsCharacter uiElement)
        {
            // If uiElement is not in the panel, IndexOf gives -1 and the first cell gets focus.
            var uiElementIndex = this.plCharacters.Children.IndexOf(uiElement);
            if (uiElementIndex + 1 < this.plCharacters.Children.Count)
            {
                var newCharacater = this.plCharacters.Children[uiElementIndex + 1] as UcChsCharacter;
                newCharacater.Focus();
                newCharacater.SelectCell();
            }
            else
            {
                // From the last cell there is no wrap-around. Handwriting is switched off in every
                // cell, the close callback runs, and editing is disabled, which also updates each
                // cell's editor status.
                SetHandWritingStatus(false);
                OnHandwritingModeCloseCallback?.Invoke();
                SetIsEnableEdit(false);
            }
        }

        /// <summary>
        /// 向前移动一个文字
        /// </summary>
        /// <param name="uiElement"></param>
        internal void PreviousFocus(UcChsCharacter uiElement)
        {
            // From the first cell, or for an element not in the panel (index -1), focus stays
            // where it is.
            var uiElementIndex = this.plCharacters.Children.IndexOf(uiElement);
            if (uiElementIndex - 1 >= 0)
            {
                var newCharacater = this.plCharacters.Children[uiElementIndex - 1] as UcChsCharacter;
                newCharacater.Focus();
                newCharacater.SelectCell();
            }
        }

        /// <summary>
        /// 移动GotFocus
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="key"></param>
        internal void MoveFocus(UcChsCharacter uiElement, Key key)
        {
            // Works with a one-based position (index + 1), shifts it by ColumnCount and converts
            // back with - 1. With 3 columns and 2 rows, Up from index 4 gives position 2, which is
            // index 1. Down from index 1 gives position 5 (5 ≤ 6), which is index 4. Up on the
            // first row and Down on the last row leave focus unchanged.
            var uiElementIndex = this.plCharacters.Children.IndexOf(uiElement) ;
            UcChsCharacter newCharacater = null;
            switch (key)
            {
                case Key.Up:
                    if (uiElementIndex + 1> this.ColumnCount)
                    {
                        uiElementIndex = uiElementIndex + 1 - this.ColumnCount;
                        newCharacater = this.plCharacters.Children[uiElementIndex - 1] as UcChsCharacter;
                    }
                    break;
                case Key.Down:
                    if ((uiElementIndex + 1 + this.ColumnCount) <= (this.ColumnCount * this.RowCount))
                    {
                        uiElementIndex = uiElementIndex + 1 + this.ColumnCount;
                        newCharacater = this.plCharacters.Children[uiElementIndex - 1] as UcChsCharacter;
                    }
                    break;
                // Left and Right reuse PreviousFocus and NextFocus, so Right on the last cell ends
                // handwriting mode. They leave newCharacater null, so the block below does nothing
                // for them.
                case Key.Left:
                    this.PreviousFocus(uiElement);
                    break;
                case Key.Right:
                    this.NextFocus(uiElement);
                    break;
            }
            if(newCharacater != null)
            {
                newCharacater.Focus();
                newCharacater.SelectCell();
            }
        }

        /// <summary>
        /// 设置是否使用手写模式
        /// </summary>
        /// <param name="isHandwriting"></param>
        public void SetHandWritingStatus(bool isHandwriting)
        {
            // Applies the flag to each UcChsCharacter child and skips other children. It does not
            // update IsHandWriting.
            if (plCharacters.Children.Count < 1)
            {
                return;
            }
            foreach (var item in plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetHandWritingStatus(isHandwriting);
                }
            }
        }

        /// <summary>
        /// 锁定字所有控件
        /// </summary>
        public void LockCharactor()
        {
            if (plCharacters.Children.Count < 1)
            {
                return;
            }
            // Unlike the other loops, this one casts without a null check, so every child must be
            // a UcChsCharacter.
            foreach (var item in plCharacters.Children)
            {
                (item as UcChsCharacter).LoackCharctor();
            }
        }

        /// <summary>
        /// 设置文字
        /// </summary>
        /// <param name="text"></param>
        public void SetTextContent(string text)
        {
        }

        /// <summary>
        /// 设置选中文字字体大小
        /// </summary>
        /// <param name="fontSize"></param>
        public void SetSelectionFontSize(double fontSize)
        {

            // Zero or negative sizes are ignored and not recorded.
            if (fontSize <= 0)
            {
                return;
            }
            currentFontFormat.FontSize = fontSize;
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionFontSize(fontSize);
                }
            }
        }

        /// <summary>
        /// 设置选中文字字体类型
        /// </summary>
        /// <param name="fontFamily"></param>
        public void SetSelectionFontFamily(FontFamily fontFamily)
        {
            // The family is recorded before the null check. A null value therefore stops new cells
            // from getting a family, while existing cells keep theirs.
            currentFontFormat.FontFamily = fontFamily;
            if (fontFamily == null)
            {
                return;
            }
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionFontFamily(fontFamily);
                }
            }
        }

        /// <summary>
        /// 设置前景色
        /// </summary>
        /// <param name="foreground"></param>
        public void SetSelectionForeground(Color foreground)
        {
            // Stored as a SolidColorBrush so AddCharacter can read its Color back for new cells.
            // Every existing cell also gets the colour.
            currentFontFormat.Foreground = new SolidColorBrush(foreground);
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionForeground(foreground);
                }
            }
        }

        /// <summary>
        /// 设置文字加粗
        /// </summary>
        /// <param name="isBold"></param>
        public void SetSelectionBold(bool isBold)
        {
            // Recorded in currentFontFormat, but AddCharacter does not apply it, so only cells
            // that already exist change. The italic, underline and alignment setters below behave
            // the same way.
            currentFontFormat.IsBold = isBold;
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionBold(isBold);
                }
            }
        }

        /// <summary>
        /// 设置文字斜体
        /// </summary>
        /// <param name="isItalic"></param>
        public void SetSelectionItalic(bool isItalic)
        {
            currentFontFormat.IsItalic = isItalic;
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionItalic(isItalic);
                }
            }
        }

        /// <summary>
        /// 设置文字下划线
        /// </summary>
        /// <param name="isUnderLine"></param>
        public void SetSelectionUnderLine(bool isUnderLine)
        {
            currentFontFormat.IsUnderLine = isUnderLine;
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionUnderLine(isUnderLine);
                }
            }
        }

        /// <summary>
        /// 设置文字对齐方式
        /// </summary>
        /// <param name="alignment"></param>
        public void SetTextAlignment(TextAlignment alignment)
        {
            currentFontFormat.SwTextAlignment = alignment;
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetTextAlignment(alignment);
                }
            }
        }

        /// <summary>
        /// 获取鼠标最后停留处的格式化对象
        /// </summary>
        /// <returns></returns>
        public FontFormat GetTextFontFormat()
        {
            // Reports the first cell's format, regardless of which cell was last focused. With no
            // cells, or a first child of another type, a default FontFormat is returned.
            var uiElement = plCharacters.Children.Count > 0 ? plCharacters.Children[0] as UcChsCharacter : null;
            if (uiElement == null)
            {
                return new FontFormat();
            }
            return uiElement.GetTextFontFormat();
        }

        /// <summary>
        /// 清空当前格式化
        /// </summary>
        public void ClearAllFormat()
        {
            // Resets every cell to black text and a fixed font family. currentFontFormat is left
            // unchanged, so cells added later still receive the previously recorded colour and
            // family, and size, bold and the other settings are not reset.
            foreach (var item in this.plCharacters.Children)
            {
                var chsCharacter = item as UcChsCharacter;
                if (chsCharacter != null)
                {
                    chsCharacter.SetSelectionForeground(Colors.Black);
                    chsCharacter.SetSelectionFontFamily(new FontFamily("微软雅黑"));
                }
            }
        }
    }
}
