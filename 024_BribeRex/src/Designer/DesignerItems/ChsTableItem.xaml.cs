/*
 * Hosts a Chinese character grid (ucChsTable) on the designer canvas and keeps the stored
 * SWChsTable element in step with it. The constructor wires the grid's events and then creates
 * bindings that tie the grid and this item to the element's IntRow and IntColumn. A double-click
 * enters edit mode, and deselection or the grid's exit event leaves it. In edit mode, strokes
 * drawn in a cell are recognised and offered in alternatesPopup, and picking a candidate writes
 * that character into the cell. Each character also gets an overlay in plCharacter with sound and
 * book buttons, and character changes are recorded in the history.
 */
using BribeRex.Common;
using BribeRex.Converters;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.UI.ChsCharacters;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Enumerates;
using TalmeRen.Extension;
using TalmeRen.Handwriting.Core;
using TalmeRen.Handwriting.UserControls;
using TalmeRen.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BribeRex.Designer.Thumbs;
using TalmeRen.Entity.Font;
using TalmeRen.Interface.Text;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// 语文表格
    /// </summary>
    public partial class ChsTableItem : DesignerItem, ITextInputable
    {
        #region 字段

        /// <summary>
        /// The InkCanvas that last received strokes. Its Tag must hold the UcChsCharacter that a
        /// chosen candidate is written into. It is not reset to null after a selection, so
        /// ClearAlternates keeps clearing this same canvas.
        /// </summary>
        private InkCanvas currentInkCharacter;
        /// <summary>
        /// Format-brush state and brush format, written only by the ITextInputable setters further
        /// down.
        /// </summary>
        private bool isFormatBrushMode;
        private bool isFormatBrushModeValid;
        private FontFormat fontFormat;

        #endregion

        #region 属性

        /// <summary>
        /// Mirrors the element's IntColumn through a two-way binding made in SetBinding. It
        /// defaults to 1.
        /// </summary>
        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ColumnCount.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(ChsTableItem), new PropertyMetadata(1));

        /// <summary>
        /// Mirrors the element's IntRow through a two-way binding made in SetBinding. It defaults
        /// to 1.
        /// </summary>
        public int RowCount
        {
            get { return (int)GetValue(RowCountProperty); }
            set { SetValue(RowCountProperty, value); }
        }

        // Using a DependencyProperty as the backing store for RowCount.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(ChsTableItem), new PropertyMetadata(1));

        #endregion

        /// <summary>
        /// The grid's handlers are attached before SwElement is assigned and before SetBinding
        /// runs.
        /// </summary>
        public ChsTableItem(SWChsTable swChsTable)
        {
            InitializeComponent();

            //注册事件
            ucChsTable.SizeChanged += UcChsTable_SizeChanged;
            ucChsTable.AddCharacterEvent += UcChsTable_AddCharacterEvent;
            ucChsTable.RemoveCharacterEvent += UcChsTable_RemoveCharacterEvent;
            ucChsTable.HandWritingCollectedEvent += UcChsTable_HandWritingCollectedEvent;
            ucChsTable.ExitEditEvent += UcChsTable_ExitEditEvent;
            this.SelectionChanged += ShapeItem_SelectionChanged;
            this.ucChsTable.OnCharactorChangedCallback += CharactorChanged;

            SwElement = swChsTable;
            SetBinding();
        }

        /// <summary>
        /// Keeps the element at the grid's natural aspect ratio. When the width changed, the scale
        /// comes from the stored height. For example, a natural size of 300×400 with DblHeight 800
        /// gives scale 2, so DblWidth becomes 600. Otherwise the height is derived from the stored
        /// width. A natural dimension of 0 gives an infinite or NaN scale, because the division is
        /// on doubles and does not throw.
        /// </summary>
        private void UcChsTable_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double scale = 1;
            if (e.WidthChanged)
            {
                var originalHeight = ucChsTable.GetOriginalHeight();
                scale = SwElement.DblHeight / originalHeight;
                SwElement.DblWidth = ucChsTable.GetOriginalWidth() * scale;
            }
            else
            {
                var originalWidth = ucChsTable.GetOriginalWidth();
                scale = SwElement.DblWidth / originalWidth;
                SwElement.DblHeight = ucChsTable.GetOriginalHeight() * scale;
            }
        }
        /// <summary>
        /// Does not call base, so the base class's preview double-click handling does not run for
        /// this item.
        /// </summary>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
        }
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // The item and the grid both switch to edit mode, so their edit states stay paired.
            SetEditMode(true);
            ucChsTable.SetIsEnableEdit(true);
        }

        private void ShapeItem_SelectionChanged(object sender, EventArgs e)
        {
            // On deselection, strokes and candidates are discarded and both edit and handwriting
            // are switched off. On selection, the current font format is pushed to whoever
            // registered TextSelectionChangedCallBack, if anyone did.
            if (!IsSelected)
            {
                ClearAlternates();
                SetEditMode(false);
                ucChsTable.SetIsEnableEdit(false);
                ucChsTable.SetHandWritingStatus(false);
            }
            else
            {
                TextSelectionChangedCallBack?.Invoke(ucChsTable.GetTextFontFormat());
            }
        }

        /// <summary>
        /// Finds the overlay whose DataContext is this character object (reference comparison) and
        /// removes only the first match. Every child is cast to Canvas, so the panel is expected to
        /// hold only the canvases added by UcChsTable_AddCharacterEvent.
        /// </summary>
        private void UcChsTable_RemoveCharacterEvent(object sender, SWChsCharacter character)
        {
            for (int i = plCharacter.Children.Count - 1; i >= 0; i--)
            {
                Canvas cas = plCharacter.Children[i] as Canvas;
                if (cas.DataContext == character)
                {
                    plCharacter.Children.Remove(cas);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds one overlay per character. Both buttons bind Visibility to StrCharacter through
        /// EmptyToVisibilityConverter, and the binding source is the character inherited from the
        /// canvas DataContext. Double-clicks on the buttons are marked handled.
        /// </summary>
        private void UcChsTable_AddCharacterEvent(object sender, SWChsCharacter character)
        {
            Button btnSound = new Button();
            btnSound.Style = this.FindResource("SoundStyle") as Style;
            btnSound.Click += BtnSound_Click;
            btnSound.PreviewMouseDoubleClick += (s, e) => { e.Handled = true; };
            Binding bVisibility = new Binding();
            bVisibility.Converter = new EmptyToVisibilityConverter();
            bVisibility.Path = new PropertyPath("StrCharacter");
            bVisibility.Mode = BindingMode.OneWay;
            BindingOperations.SetBinding(btnSound, Button.VisibilityProperty, bVisibility);

            Button btnBook = new Button();
            btnBook.Style = this.FindResource("BookStyle") as Style;
            btnBook.Click += BtnBook_Click;
            btnBook.PreviewMouseDoubleClick += (s, e) => { e.Handled = true; };
            bVisibility = new Binding();
            bVisibility.Converter = new EmptyToVisibilityConverter();
            bVisibility.Path = new PropertyPath("StrCharacter");
            bVisibility.Mode = BindingMode.OneWay;
            BindingOperations.SetBinding(btnBook, Button.VisibilityProperty, bVisibility);

            Canvas cas = new Canvas();
            // Fixed overlay size of 234×350, independent of the table's current scale.
            cas.Width = 234;
            cas.Height = 350;
            // The click handlers read the character back from the button's inherited DataContext,
            // so this must be set before the buttons are used.
            cas.DataContext = character;
            cas.Children.Add(btnSound);
            cas.Children.Add(btnBook);
            plCharacter.Children.Add(cas);
        }

        /// <summary>
        /// Holds the open interpretation window, allowing at most one at a time. While it is open,
        /// further book clicks only mark the event handled.
        /// </summary>
        WinChsInterpretation WinInterpretation { get; set; }
        private void BtnBook_Click(object sender, RoutedEventArgs e)
        {
            if (WinInterpretation == null)
            {
                SWChsCharacter character = (sender as FrameworkElement).DataContext as SWChsCharacter;
                WinInterpretation = new WinChsInterpretation(character);
                WinInterpretation.Owner = ServiceRegistry.WinBase;
                WinInterpretation.Show();
                // Clearing the reference on Closed lets the next click open a new window.
                WinInterpretation.Closed += (s, e1) => { WinInterpretation = null; };
            }
            e.Handled = true;
        }
        private void BtnSound_Click(object sender, RoutedEventArgs e)
        {
            SWChsCharacter character = (sender as FrameworkElement).DataContext as SWChsCharacter;
            // Speech runs on a pool task so the UI thread is not blocked. Any exception it throws
            // is caught and dropped.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SpeakHelper.Instance.Speak(character.StrCharacter, -5);
                }
                catch (Exception ex)
                {
                }
            });
            e.Handled = true;
        }

        private void UcChsTable_ExitEditEvent(object sender, EventArgs e)
        {
            // Same teardown as deselection, triggered by the grid itself.
            ClearAlternates();
            SetEditMode(false);
            ucChsTable.SetIsEnableEdit(false);
            ucChsTable.SetHandWritingStatus(false);
        }

        /// <summary>
        /// 单个汉字手写接收数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="obj"></param>
        private void UcChsTable_HandWritingCollectedEvent(object sender, InkCanvasStrokeCollectedEventArgs obj)
        {
            // Called for each collected stroke. All strokes currently on the canvas are recognised
            // together, so the candidate list reflects the whole character drawn so far.
            InkCanvas ink = sender as InkCanvas;

            // Switching to another cell clears the previous cell's strokes and closes the popup
            // before the new cell is tracked.
            if (currentInkCharacter != null && currentInkCharacter != ink)
                ClearAlternates();

            currentInkCharacter = ink;
            // The popup is anchored 90 units left of the cell's top-left corner, translated into
            // this item's coordinates.
            var pos = ink.TranslatePoint(new Point(-90, 0), this);
            alternatesPopup.PlacementRectangle = new Rect(pos, new Size(0, 0));
            alternatesPopup.IsOpen = true;
            IEnumerable<String> alternates = RecognizeService.GetRecognizationResult(ink.Strokes, "zh-CHS");
            lstAlternatesBox.ItemsSource = alternates;
        }

        /// <summary>
        /// 选择手写汉字识别结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectCharactor_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a cell has received strokes and the clicked button's Content is
            // a string.
            if (currentInkCharacter != null)
            {
                string character = (sender as Button).Content as string;
                if (character != null)
                {
                    UcChsCharacter chs = currentInkCharacter.Tag as UcChsCharacter;
                    chs.SetCharacterByHandWriting(character);
                    // Ends editing through the grid, then ClearAlternates wipes the ink and closes
                    // the popup.
                    ucChsTable.OnExitEditEvent(null, null);
                    ClearAlternates();
                }
            }
        }

        private void btnClearAlternates_Click(object sender, RoutedEventArgs e)
        {
            ClearAlternates();
        }

        /// <summary>
        /// Records each cell change as an undo entry keyed by this element's ID, with both the old
        /// and the new character.
        /// </summary>
        private void CharactorChanged(SWChsCharacter old, SWChsCharacter character)
        {
            HistoryCenter.OperaterParameter.ChsEnTableContentOperaterParam param = new HistoryCenter.OperaterParameter.ChsEnTableContentOperaterParam()
            {
                ID = SwElement.ID,
                Type = SWElementType.ChsTable,
                OldChasCharactor = old,
                NewChasCharactor = character
            };

            ServiceRegistry.HistoryHelper.AddHistory(param);
        }

        public override Size GetDefaultSize()
        {
            // Default size is one character cell plus one border thickness in each direction.
            return new Size(UcChsTable.DblCharacterWidth + UcChsTable.DblBorderThickness, UcChsTable.DblCharacterHeight + UcChsTable.DblBorderThickness);
        }


        /// <summary>
        /// Creates two sets of two-way bindings to IntRow and IntColumn. One set targets the grid's
        /// count properties and the other this item's own ColumnCount and RowCount. The grid's
        /// column binding sets no UpdateSourceTrigger, so that property's default trigger applies
        /// to it.
        /// </summary>
        public override void SetBinding()
        {
            base.SetBinding();

            Binding bColumnCount = new Binding("IntColumn");
            bColumnCount.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(ucChsTable, UcChsTable.ColumnCountProperty, bColumnCount);

            Binding bRowCount = new Binding("IntRow");
            bRowCount.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bRowCount.Mode = BindingMode.TwoWay;
            bRowCount.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(ucChsTable, UcChsTable.RowCountProperty, bRowCount);


            bColumnCount = new Binding("IntColumn");
            bColumnCount.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bColumnCount.Mode = BindingMode.TwoWay;
            bColumnCount.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this, ColumnCountProperty, bColumnCount);

            bRowCount = new Binding("IntRow");
            bRowCount.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bRowCount.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(this, RowCountProperty, bRowCount);
        }

        #region 手写拍题

        /// <summary>
        /// Clears the ink of the last tracked cell and closes the candidate popup.
        /// currentInkCharacter itself is kept.
        /// </summary>
        private void ClearAlternates()
        {
            if (currentInkCharacter != null)
                currentInkCharacter.Strokes.Clear();
            alternatesPopup.IsOpen = false;
        }



        #endregion



        #region 动态赋值
        /// <summary>
        /// Rebuilds the grid from the stored element and returns early if SwElement is not an
        /// SWChsTable.
        /// </summary>
        public override void SetDynamicAssignment()
        {
            base.SetDynamicAssignment();

            var swTable = SwElement as SWChsTable;
            if (swTable == null) return;
            // One cell per row and column position. For example, 3 rows × 4 columns gives 12
            // cells, filled from LstChsCharacter.
            int count = swTable.IntRow * swTable.IntColumn;
            ucChsTable.AddCharacter(count, swTable.LstChsCharacter.ToList());
            // The font family is applied only when one was stored.
            if (!string.IsNullOrEmpty(swTable.FontFamily))
            {
                ucChsTable.SetSelectionFontFamily(new FontFamily(swTable.FontFamily));
            }

            // The foreground is applied only when it differs from fully transparent black, so a
            // stored colour of ARGB 0,0,0,0 leaves the grid's own colour in place.
            if (swTable.Foreground != Color.FromArgb(0, 0, 0, 0))
            {
                ucChsTable.SetSelectionForeground(swTable.Foreground);
            }

            // Forces a synchronous layout pass so the new cells are measured before returning.
            this.UpdateLayout();

        }
        #endregion

        /// <summary>
        /// 汉字书写状态
        /// </summary>
        /// <param name="isHandwriting"></param>
        public void SetChsTableHandwriting(bool isHandwriting)
        {
            // The argument only sets the grid's handwriting status. Edit mode is switched on
            // either way.
            ucChsTable.SetHandWritingStatus(isHandwriting);
            // The close callback is attached only while none is set, so repeated calls do not
            // stack handlers. Closing handwriting mode then leaves the item's edit mode.
            if (ucChsTable.OnHandwritingModeCloseCallback == null)
            {
                ucChsTable.OnHandwritingModeCloseCallback += () =>
                {
                    this.SetEditMode(false);
                };
            }
            this.SetEditMode(true);
            ucChsTable.SetIsEnableEdit(true);
        }

        /// <summary>
        /// 锁定控件所有汉字
        /// </summary>
        public void LockCharactor()
        {
            // Forwards to the grid's LockCharactor.
            ucChsTable.LockCharactor();
        }

        #region ITextInputable 实现

        /// <summary>
        /// Invoked with the grid's current font format whenever this item becomes selected.
        /// </summary>
        public System.Action<FontFormat> TextSelectionChangedCallBack { get; set; }

        public void SetText(string text)
        {
            ucChsTable.SetTextContent(text);
        }

        /// <summary>
        /// The colour is stored on the element as well as applied, so SetDynamicAssignment can
        /// restore it. SwElement must be an SWChsTable here.
        /// </summary>
        public void SetForeground(Color foreground)
        {
            (SwElement as SWChsTable).Foreground = foreground;
            ucChsTable.SetSelectionForeground(foreground);
        }

        public void SetFontSize(double fontSize)
        {
            // Unlike foreground and font family, size is applied only to the grid's selection and
            // is not stored on the element.
            ucChsTable.SetSelectionFontSize(fontSize);
        }
        /// <summary>
        /// The family is saved on the element for SetDynamicAssignment, then applied to the grid's
        /// selection.
        /// </summary>
        public void SetFontFamily(string fontFamily)
        {
            (SwElement as SWChsTable).FontFamily = fontFamily;
            ucChsTable.SetSelectionFontFamily(new FontFamily(fontFamily));
        }

        public void SetTextBold(bool isBold)
        {
            ucChsTable.SetSelectionBold(isBold);
        }

        public void SetTextItalic(bool isItalic)
        {
            ucChsTable.SetSelectionItalic(isItalic);
        }

        public void SetTextUnderLine(bool isUnderLine)
        {
            ucChsTable.SetSelectionUnderLine(isUnderLine);
        }

        public void SetTextAlignment(TextAlignment textHorizontalAlignment)
        {
            ucChsTable.SetTextAlignment(textHorizontalAlignment);
        }
        public void ClearText()
        {
            ucChsTable.SetTextContent(string.Empty);
        }

        /// <summary>
        /// 获取表格字符样式
        /// </summary>
        /// <returns></returns>
        public List<FontFormat> GetFontFormat()
        {
            // Returns a list with exactly one entry: the grid's current text format.
            List<FontFormat> lstFontFormat = new List<FontFormat>();

            var font = ucChsTable.GetTextFontFormat();
            lstFontFormat.Add(font);
            return lstFontFormat;

        }

        public void SetIsFormatBrushMode(bool isBrushMode)
        {
            isFormatBrushMode = isBrushMode;
        }

        public void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
            this.isFormatBrushModeValid = isFormatBrushModeValid;
        }

        public void SetFormatBrush(object formatBrush)
        {
            fontFormat = formatBrush as FontFormat;
        }

        public void ClearAllFormat()
        {
            ucChsTable.ClearAllFormat();
        }

        public TalmeRen.Entity.Font.FontFormat GetFirstTextFontFormart()
        {
           
            return ucChsTable.GetTextFontFormat();
        }

        public string GetDocument()
        {
            // Always returns an empty string for this item.
            return string.Empty;
        }

        #endregion


        //语文表格区域修改
        private void MoveThumb_MouseMove(object sender, MouseEventArgs e)
        {
            // While dragging with the left button, closing and reopening the popup makes it
            // position itself again, so it follows the moving item.
            if (e.LeftButton == MouseButtonState.Pressed && alternatesPopup.IsOpen)
            {
                alternatesPopup.IsOpen = false;
                alternatesPopup.IsOpen = true;
            }
        }

        private void MoveThumb_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // Touch counterpart of the mouse handler above, repositioning the popup on every touch
            // move while it is open.
            if (alternatesPopup.IsOpen)
            {
                alternatesPopup.IsOpen = false;
                alternatesPopup.IsOpen = true;
            }
        }


        
    }
}
