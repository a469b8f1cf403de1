/*
 * Represents one cell of a table as a WPF ContentControl bound to an SWTableCell entity, which
 * supplies its background, grid position and spans. The rich-text editor inside is built only when
 * needed: when the entity already has XML, on a click, on direction-key focus, or when a document
 * is set. Deselecting a cell whose text is empty drops the editor again. While the cell is in
 * select mode, a click inside the padded interior selects it and then moves it from
 * prepare-to-input to full edit mode, and a press in the padding band reports a row or column
 * resize. Formatting calls act on the editor's selection when an editor exists; otherwise they are
 * stored and applied when an editor is built. Edits are written back to the entity's XmlContent
 * and reported through callbacks.
 */
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Table;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.ExRichTextBox.UserControls;
using TalmeRen.Table.Adorners;
using TalmeRen.Utilities;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace TalmeRen.Table
{
    /// <summary>
    /// 表格单元格
    /// </summary>
    public class TableCell : ContentControl
    {
        #region 成员变量
        /// <summary>
        /// 当前单无格的表格元素
        /// </summary>
        private Table currentTable = null;

        /// <summary>
        /// Starts as an empty Grid, so the constructor's alignment step works even when no editor
        /// is built. CreateContent replaces it with a new Grid that holds the editor and becomes
        /// the cell's Content.
        /// </summary>
        public Grid EditorGrid { get; set; } = new Grid();

        /// <summary>
        /// Invoked on a left press inside the padded interior, and on a right press on an
        /// unselected cell. Both happen only in select mode and before any editor is created.
        /// </summary>
        public Action<TableCell> MouseLeftButtonDownCallback { get; set; }
        /// <summary>
        /// Raised on mouse enter only in select mode and only while the left button is held, so a
        /// caller can extend a drag selection across cells.
        /// </summary>
        public Action<TableCell> MouseEnterCallback { get; set; }
        /// <summary>
        /// Raised after a left button release in select mode, but not when IsMultiSelect is true.
        /// </summary>
        public Action<TableCell> MouseLeftButtonUpCallback { get; set; }

        /// <summary>
        /// 拖拽调整行高列宽的回调, isRow： true代表行，false代表列，index列或者行的index
        /// </summary>
        public Action<bool, int> DragResizeMouseLeftButtonDownCallback { get; set; }

        /// <summary>
        /// Without an editor, returns the table's RowMinHeight. Otherwise returns the editor's
        /// extent height plus 14, which is the 7-unit editor margin above and below; for example,
        /// an extent of 40 gives 54.
        /// </summary>
        public double ContentHeight
        {
            get
            {
                if (Editor == null)
                {
                    return currentTable.RowMinHeight;
                }
                return Editor.GetExtentSize().Height + 14;//14个是Padding
            }
        }
        /// <summary>
        /// Receives row number, row span, column number and the new height from
        /// ContentControl_SizeChanged, and only when the height actually changed.
        /// </summary>
        public Action<int, int, int, double> DocumenttHeightChangedCallback { get; set; }

        /// <summary>
        /// Receives this cell and the change in the editor's extent height; changes of zero are
        /// filtered out before the call.
        /// </summary>
        public Action<TableCell, double> DocumenttHeightChangedCallback1 { get; set; }

        /// <summary>
        /// Recomputed by both span change handlers and true when either span exceeds 1. Both spans
        /// default to -1, so this stays false until bindings supply values.
        /// </summary>
        public bool IsMerged { get; private set; }

        /// <summary>
        /// Changed only through SetSelectMode; every mouse override returns early while this is
        /// false.
        /// </summary>
        public bool IsInSelectMode { get; private set; } = false;

        /// <summary>
        /// 鼠标左键按下的次数，第一次时，是选中表格的单元格；之后表示进入编辑状态
        /// </summary>
        private int mouseLeftButtonDownTimes = 0;
        /// <summary>
        /// Width of the border band. It serves as the editor's margin and as the hit-test margin: a
        /// point within 7 units of an edge counts as a resize zone, not the interior.
        /// </summary>
        public const double CELL_PADDING_D = 7;
        /// <summary>
        /// Plain-text mirror of the editor, refreshed when CreateContent loads XML and on every
        /// content change. A null, empty or "\r\n" value lets deselection discard the editor.
        /// </summary>
        public string TextContent { get; set; }

        /// <summary>
        /// Null until CreateContent runs and set back to null on deselection of an empty cell.
        /// Members check it and fall back to table minimums or to the stored formatting fields.
        /// </summary>
        public UcExRichTextBox Editor { get; private set; }

        private bool isNeedInvokeDocumentChangeCallback = false;


        /// <summary>
        /// Receives row number, column number, old XML and new XML. It is called after the entity's
        /// XmlContent has already been updated.
        /// </summary>
        public Action<int, int, string, string> DocumentChangedCallback { get; set; }

        /// <summary>
        /// 改变行高列宽后的回调
        /// </summary>
        public Action<int,int,double> OnSizeChangeAction { get; set; }

        /// <summary>
        /// 移动单元格焦点的回调
        /// </summary>
        public Func<TableCell , MoveCellFocusType, bool> MoveCellFocusCallBack { get; set; }
        #endregion



        #region 属性

        /// <summary>
        /// 格子管理器
        /// </summary>
        private CellAdornerManager cellAdornerManager { get; set; }

        /// <summary>
        /// Setting true asks cellAdornerManager to create the adorner, and setting false releases
        /// it. The manager is created in the constructor.
        /// </summary>
        public static readonly DependencyProperty ShowAdornerProperty = DependencyProperty.Register(
            nameof(ShowAdorner), typeof(bool), typeof(TableCell), new PropertyMetadata(false,
            (d, o) =>
            {
                // The property is registered with TableCell as owner, and the callback uses the
                // cast result without a null check.
                var cell = d as TableCell;
                if (o.NewValue.ToBool())
                {
                    cell.cellAdornerManager.InitAdorner();
                }
                else
                {
                    cell.cellAdornerManager.ReleaseAdorner();
                }
            }
            ));

        public bool ShowAdorner
        {
            get { return (bool)GetValue(ShowAdornerProperty); }
            set { SetValue(ShowAdornerProperty, value); }
        }

        /// <summary>
        /// Records whether edit mode has been announced, so IsTextInputChangedEvent fires only when
        /// that state flips.
        /// </summary>
        public bool IsInTextInput { get; set; }

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(TableCell), new PropertyMetadata(
                default(bool), HandleIsSelectedPropertyChanged
                ));

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// On deselect, the click counter is reset first, so the next click on this cell selects it
        /// again instead of editing. If an editor exists, text input ends with a false event, hit
        /// testing is switched off, the prepare-to-input state is cleared and the editor returns to
        /// normal input. On select, only an existing editor is touched: its text is saved and it
        /// enters prepare-to-input.
        /// </summary>
        private static void HandleIsSelectedPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var cell = sender as TableCell;
            if (!e.NewValue.ToBool())
            {
                cell.mouseLeftButtonDownTimes = 0;
                if (cell.Editor == null)
                {
                    return;
                }

                if (cell.IsInTextInput)
                {
                    cell.IsTextInputChangedEvent?.Invoke(false);
                    cell.IsInTextInput = false;
                }

                cell.Editor.IsHitTestVisible = false;

                cell.isPrepareToInput = false;
                cell.textBeforePrepareToInput = null;
                cell.Editor.RestoreToNormalInputStatus();
                // An empty cell, or one holding only a paragraph break, gives up its editor and
                // content, so ContentHeight and GetContentActualWidth fall back to the table
                // minimums.
                if (string.IsNullOrEmpty(cell.TextContent) || cell.TextContent == "\r\n")
                {
                    cell.Editor = null;
                    cell.Content = null;
                }
            }
            else
            {
                if (cell.Editor == null)
                {
                    return;
                }
                // This snapshot is compared in HandleContentChanged; the first edit that makes the
                // text differ from it switches the cell into edit mode.
                cell.textBeforePrepareToInput = cell.Editor.StrTextContent;
                cell.isPrepareToInput = true;
                cell.Editor.PrepareToInput();
            }
        }

        /// <summary>
        /// Raised with true on entering edit mode and false on leaving it. IsInTextInput guards
        /// each call, so repeated calls raise nothing.
        /// </summary>
        public event Action<bool> IsTextInputChangedEvent;


        public static readonly DependencyProperty IsMultiSelectProperty = DependencyProperty.Register(
            nameof(IsMultiSelect), typeof(bool), typeof(TableCell), new PropertyMetadata(default(bool)));

        /// <summary>
        /// 是否多选中
        /// </summary>
        public bool IsMultiSelect
        {
            get
            {
                return (bool)GetValue(IsMultiSelectProperty);
            }
            set
            {
                SetValue(IsMultiSelectProperty, value);
            }
        }

        /// <summary>
        /// Defaults to -1 and is bound two-way to the entity's RowNo. Its change handler copies the
        /// value to Grid.Row, which places the cell in its parent Grid.
        /// </summary>
        public static readonly DependencyProperty RowIndexProperty = DependencyProperty.Register(
            nameof(RowIndex), typeof(int), typeof(TableCell), new PropertyMetadata(-1, OnRowIndexChanged));

        public int RowIndex
        {
            get
            {
                return (int)GetValue(RowIndexProperty);
            }
            set
            {
                SetValue(RowIndexProperty, value);
            }
        }

        public static void OnRowIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reads the new value through its string form and writes it to the attached Grid.Row.
            var rowIndex = int.Parse(e.NewValue.ToString());
            d.SetValue(Grid.RowProperty, rowIndex);
        }


        public static readonly DependencyProperty ColumnIndexProperty = DependencyProperty.Register(
            nameof(ColumnIndex), typeof(int), typeof(TableCell), new PropertyMetadata(-1, OnColumnIndexChanged));

        public int ColumnIndex
        {
            get
            {
                return (int)GetValue(ColumnIndexProperty);
            }
            set
            {
                SetValue(ColumnIndexProperty, value);
            }
        }

        public static void OnColumnIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes the new column index to the attached Grid.Column.
            var columnIndex = int.Parse(e.NewValue.ToString());
            d.SetValue(Grid.ColumnProperty, columnIndex);
        }

        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.Register(
            nameof(RowSpan), typeof(int), typeof(TableCell), new PropertyMetadata(-1, RowSpanChanged));

        public int RowSpan
        {
            get
            {
                return (int)GetValue(RowSpanProperty);
            }
            set
            {
                SetValue(RowSpanProperty, value);
            }
        }

        /// <summary>
        /// Reads RowSpan back from the cell, which equals the new value. It writes that to
        /// Grid.RowSpan and refreshes IsMerged using both spans.
        /// </summary>
        public static void RowSpanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cell = d as TableCell;
            d.SetValue(Grid.RowSpanProperty, cell.RowSpan);
            cell.IsMerged = cell.RowSpan > 1 || cell.ColumnSpan > 1;
        }

        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.Register(
            nameof(ColumnSpan), typeof(int), typeof(TableCell), new PropertyMetadata(-1, ColumnSpanChanged));

        /// <summary>
        /// 单元格跨几列
        /// </summary>
        public int ColumnSpan
        {
            get
            {
                return (int)GetValue(ColumnSpanProperty);
            }
            set
            {
                SetValue(ColumnSpanProperty, value);
            }
        }

        /// <summary>
        /// Mirrors the new span into Grid.ColumnSpan and refreshes IsMerged the same way as
        /// RowSpanChanged.
        /// </summary>
        public static void ColumnSpanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cell = d as TableCell;
            d.SetValue(Grid.ColumnSpanProperty, cell.ColumnSpan);
            cell.IsMerged = cell.RowSpan > 1 || cell.ColumnSpan > 1;
        }

        /// <summary>
        /// 当前单无格的数据实体
        /// </summary>
        private readonly SWTableCell swTableCell;
        #endregion

        #region 字体属性
        /// <summary>
        /// These fields hold formatting set while no editor exists, and InitContentFontFormat
        /// applies them. The font size starts at 36, so a new editor gets 36 unless a different
        /// positive size was stored.
        /// </summary>
        private double _fontSize = 36;
        private bool _isBold = default(bool);
        private bool _isItalic = default(bool);
        private bool _isUnderLine = default(bool);
        private TextAlignment _textAlignment = TextAlignment.Left;
        private string _fontFamily = default(string);
        private Color _foreground = default(Color);
        #endregion

        /// <summary>
        /// 初始化 <see cref="TableCell"/> class.
        /// </summary>
        static TableCell()
        {
            // Points the default style key at TableCell so the control takes the style defined for
            // this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TableCell),
                new FrameworkPropertyMetadata(typeof(TableCell)));
        }

        /// <summary>
        /// The adorner manager is created first, and DataContext is set to the entity before
        /// SetBinding, so the path-only bindings resolve against that entity. An entity whose ID
        /// equals default(Guid) gets a new Guid. An editor is built here only when the entity
        /// already has XML.
        /// </summary>
        public TableCell(SWTableCell cellData, Table table)
        {
            currentTable = table;
            cellAdornerManager = new CellAdornerManager(this, table);
            this.DataContext = cellData;
            swTableCell = cellData;

            if (cellData.ID == default(Guid))
            {
                swTableCell.ID = Guid.NewGuid();
            }
            SetBinding();
            if (!string.IsNullOrEmpty(cellData.XmlContent))
            {
                CreateContent(cellData.XmlContent);
            }

            // Applies the entity's stored vertical alignment to whichever grid EditorGrid
            // currently refers to.
            if (EditorGrid != null)
            {
                EditorGrid.VerticalAlignment = cellData.ContentVerticalAlign;
            }
        }

        #region 创建内容
        /// <summary>
        /// 创建单元格编辑器容器
        /// </summary>
        private void CreateContent(string xmlDocument = "")
        {
            // The editor starts hit-test invisible, so mouse events reach this cell's overrides.
            // It becomes editable later through SetIsEnableEdit in edit mode.
            var editor = new UcExRichTextBox();
            editor.Margin = new Thickness(CELL_PADDING_D);
            editor.VerticalAlignment = VerticalAlignment.Top;
            editor.IsHitTestVisible = false;

            // XML is loaded before InitContentFontFormat runs, so a loaded document is not empty
            // and keeps its own font sizes.
            if (!string.IsNullOrEmpty(xmlDocument))
            {
                editor.SetXmlDocument(xmlDocument);
                // Writes the loaded XML and its plain text back, so GetDocument and the deselect
                // emptiness check agree with the editor.
                swTableCell.XmlContent = xmlDocument;
                TextContent = editor.StrTextContent;
            }

            EditorGrid = new Grid();
            EditorGrid.VerticalAlignment = swTableCell.ContentVerticalAlign;
            EditorGrid.Children.Add(editor);
            this.Content = EditorGrid;

            // Editor must be assigned before InitContentFontFormat, because that method returns at
            // once when Editor is null.
            Editor = editor;

            InitContentFontFormat();

            // Each handler is removed before it is added, so repeated calls on the same editor
            // never attach a handler twice.
            Editor.DocumentChangedCallback -= HandleContentChanged;
            Editor.DocumentChangedCallback += HandleContentChanged;

            Editor.RichTextBoxSizeChanged -= ContentControl_SizeChanged1;
            Editor.RichTextBoxSizeChanged += ContentControl_SizeChanged1;

            Editor.RichTextBoxPreviewKeyDownEvent -= ContentControl_RichTextBoxPreviewKeyDownEvent;
            Editor.RichTextBoxPreviewKeyDownEvent += ContentControl_RichTextBoxPreviewKeyDownEvent;
        }

        /// <summary>
        /// 检测能否移动焦点
        /// </summary>
        private void ContentControl_RichTextBoxPreviewKeyDownEvent(object sender, KeyEventArgs e)
        {
            // An arrow key at the edge of the content tries to move focus to a neighbouring cell.
            // Editing is turned off first. If the callback refuses or is missing, the key is
            // marked handled and editing is turned back on, so the caret stays put. If focus
            // moves, editing stays off and the key continues on.
            switch (e.Key)
            {
                case Key.Left:
                    // Left moves out only when the caret is at the start of a line on the top
                    // line, which is the start of the document.
                    if (Editor.IsCaretInLineStart() && Editor.IsCaretInTopInsert())
                    {
                        Editor.SetIsEnableEdit(false, true);
                        if (!CheckCellMoveFocus(MoveCellFocusType.MoveForwards))
                        {
                            e.Handled = true;
                            Editor.SetIsEnableEdit(true, true);
                        }
                    }
                    break;
                case Key.Right:
                    // Right moves out only when the caret is at the very end of the document.
                    if (Editor.IsCaretAtDocumentLast())
                    {
                        Editor.SetIsEnableEdit(false, true);
                        if (!CheckCellMoveFocus(MoveCellFocusType.MoveBehind))
                        {
                            e.Handled = true;
                            Editor.SetIsEnableEdit(true, true);
                        }
                    }
                    break;
                case Key.Up:
                    if (Editor.IsCaretInTopInsert())
                    {
                        Editor.SetIsEnableEdit(false, true);
                        if (!CheckCellMoveFocus(MoveCellFocusType.MoveUp))
                        {
                            e.Handled = true;
                            Editor.SetIsEnableEdit(true, true);
                        }
                    }
                    break;
                case Key.Down:
                    if (Editor.IsCaretInBottomInsert())
                    {
                        Editor.SetIsEnableEdit(false, true);
                        if (!CheckCellMoveFocus(MoveCellFocusType.MoveDown))
                        {
                            e.Handled = true;
                            Editor.SetIsEnableEdit(true, true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
     
        /// <summary>
        /// 初始化单元格的字体和样式
        /// </summary>
        private void InitContentFontFormat()
        {
            // Applies the stored formatting to a newly built editor. Most fields are applied only
            // when they differ from their defaults, so unset values change nothing.
            if (Editor == null)
            {
                return;
            }
            if (_fontSize > 0)
            {
                // Selection font size is forced only when the document XML is empty, so loaded
                // documents keep their run sizes. The editor's own FontSize is set in both cases.
                if (string.IsNullOrEmpty(Editor.GetDocumentXmlString()))
                {
                    Editor.SetSelectionFontSize(_fontSize);
                }
                Editor.FontSize = _fontSize;
            }
            if (!string.IsNullOrEmpty(_fontFamily))
            {
                Editor.SetSelectionFontFamily(new FontFamily(_fontFamily));
            }
            // Foreground is applied only when it differs from default(Color).
            if (_foreground != default(Color))
            {
                Editor.SetSelectionForeground(_foreground);
            }
            if (_isBold)
            {
                Editor.SetSelectionBold(_isBold);
            }
            if (_isItalic)
            {
                Editor.SetSelectionItalic(_isItalic);
            }
            if (_isUnderLine)
            {
                Editor.UnderLineBrushMode(_isUnderLine);
            }
            if (_textAlignment != TextAlignment.Left)
            {
                Editor.SetTextAlignment(_textAlignment);
            }
        }
        #endregion

        #region 进入编辑模式
        /// <summary>
        /// 设置单元格为编辑模式
        /// </summary>
        private void SetContentControl()
        {
            // Called on every select-mode left release, before the counter is incremented. The
            // first release after selection sees 0 and only prepares input; the second sees 1 and
            // enters edit mode. Selection reset through deselection starts the count again.
            if (mouseLeftButtonDownTimes > 0)
            {
                SetContentControlInEditMode();
            }
            else
            {
                if (Editor == null)
                {
                    return;
                }
                textBeforePrepareToInput = Editor.StrTextContent;
                isPrepareToInput = true;

                Editor.PrepareToInput();

                // If text input was active, it is ended with a false event so outside listeners
                // match the prepare-to-input state.
                if (IsInTextInput)
                {
                    IsTextInputChangedEvent?.Invoke(false);
                    IsInTextInput = false;
                }
            }
        }
        #endregion


        #region 表格单元格输入文本相关的事件
        /// <summary>
        /// 处理编辑器内容改变的事件
        /// </summary>
        /// <param name="oldDocument">改变前的文档</param>
        /// <param name="newDocument">改变后的文档</param>
        private void HandleContentChanged(string oldDocument, string newDocument)
        {
            // The entity is updated before the callback runs, so listeners and GetDocument both
            // see the new XML.
            swTableCell.XmlContent = newDocument;
            TextContent = Editor.StrTextContent;

            // While preparing to input, the first change whose plain text differs from the saved
            // snapshot enters edit mode. Changes that leave the text equal do not.
            if (isPrepareToInput && TextContent != textBeforePrepareToInput)
            {
                SetContentControlInEditMode();
            }

            if (this.DocumentChangedCallback != null)
            {
                this.DocumentChangedCallback(swTableCell.RowNo, swTableCell.ColumnNo, oldDocument, newDocument);
            }
        }


        /// <summary>
        /// 移动光标焦点
        /// </summary>
        /// <param name="type">移动的方向</param>
        private bool CheckCellMoveFocus(MoveCellFocusType type)
        {
            // Returns false when no callback is set, so arrow keys then stay inside the editor.
            return MoveCellFocusCallBack != null && MoveCellFocusCallBack(this, type);
        }

        private void SetContentControlInEditMode()
        {
            if (Editor == null)
            {
                return;
            }

            // Clears the prepare-to-input state before editing is enabled, so
            // RestoreToNormalInputStatus runs only once per switch.
            if (isPrepareToInput)
            {
                isPrepareToInput = false;
                textBeforePrepareToInput = null;
                Editor.RestoreToNormalInputStatus();
            }

            Editor.SetIsEnableEdit(true, true);
            if (!IsInTextInput)
            {
                IsTextInputChangedEvent?.Invoke(true);
                IsInTextInput = true;
            }
        }

        private bool isPrepareToInput = false;

        private string textBeforePrepareToInput = null;

        /// <summary>
        /// 按下方向键时触发
        /// </summary>
        public void FocusContentControlByDirectionKey()
        {
            if (Editor == null)
            {
                CreateContent("");
            }
            textBeforePrepareToInput = Editor.StrTextContent;
            isPrepareToInput = true;

            Editor.PrepareToInput();

            if (IsInTextInput)
            {
                IsTextInputChangedEvent?.Invoke(false);
                IsInTextInput = false;
            }
            SetContentControlInEditMode();
        }


        /// <summary>
        /// 改变内容尺寸
        /// </summary>
        private void ContentControl_SizeChanged1(double extentHeight, double extentHeightChange)
        {
            // Zero changes are dropped so listeners hear only real growth or shrinkage.
            if (extentHeightChange == 0)
            {
                return;
            }

            DocumenttHeightChangedCallback1?.Invoke(this, extentHeightChange);
        }

        /// <summary>
        /// 单元格高度改变之后的回调
        /// </summary>
        private void ContentControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ignores width-only changes and reports the new height together with the entity's
            // row, span and column.
            if (e.HeightChanged == false)
            {
                return;
            }

            DocumenttHeightChangedCallback?.Invoke(swTableCell.RowNo, swTableCell.RowSpan, swTableCell.ColumnNo, e.NewSize.Height);
        }
        #endregion

        #region 拖拽改变行高列宽
        /// <summary>
        /// The cursor is updated only while the left button is released, so it does not change in
        /// the middle of a press.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                base.OnMouseMove(e);
                if (IsInSelectMode == false)
                {
                    return;
                }

                if (e.LeftButton == MouseButtonState.Released)
                {
                    CheckToShowResizeCursor(e.GetPosition(this));
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            try
            {
                base.OnMouseEnter(e);
                if (IsInSelectMode == false)
                {
                    return;
                }

                if (e.LeftButton == MouseButtonState.Released)
                {
                    return;
                }
                MouseEnterCallback?.Invoke(this);
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }

        }

        /// <summary>
        /// The interior test uses strict bounds, so a point exactly on the padding line counts as
        /// the border. For example, with ActualWidth 100 the interior X range is 7 &lt; X &lt; 93.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnPreviewMouseLeftButtonDown(e);
                if (IsInSelectMode == false)
                {
                    return;
                }

                var position = e.GetPosition(this);
                if (position.X > CELL_PADDING_D && position.X < (this.ActualWidth - CELL_PADDING_D)
                    && position.Y > CELL_PADDING_D && position.Y < (this.ActualHeight - CELL_PADDING_D))
                {
                    this.MouseLeftButtonDownCallback?.Invoke(this);

                    // Created after the selection callback, so clicking an empty cell gives it an
                    // editor.
                    if (Editor == null)
                    {
                        CreateContent();
                    }
                }
                else
                {
                    // Outside the interior, the press is turned into a row-or-column flag and an
                    // index for the resize callback.
                    var dragResizeRelateData = GetDragResizeRelateData(e.GetPosition(this));
                    if (dragResizeRelateData == null)
                    {
                        return;
                    }
                    DragResizeMouseLeftButtonDownCallback?.Invoke(dragResizeRelateData.Item1, dragResizeRelateData.Item2);
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {

            try
            {
                base.OnPreviewMouseUp(e);
                if (IsInSelectMode == false)
                {
                    return;
                }
                // Editing state is advanced before the counter increments; see SetContentControl.
                SetContentControl();

                if (this.IsMultiSelect == false)
                {
                    MouseLeftButtonUpCallback?.Invoke(this);
                }
                // Counts releases since the last deselection; HandleIsSelectedPropertyChanged
                // resets it to 0.
                mouseLeftButtonDownTimes++;
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// 鼠标右键点击时，选中单元格
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            try
            {
                // Only an unselected cell is selected by a right click, so right-clicking a
                // selected cell leaves its editing state alone.
                if (IsInSelectMode == false || this.IsSelected == true)
                {
                    return;
                }
                this.MouseLeftButtonDownCallback?.Invoke(this);

                if (Editor == null)
                {
                    CreateContent();
                }
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }

        /// <summary>
        /// Leaving select mode also clears IsSelected. Through the selection handler, that resets
        /// the click counter and may drop an empty editor.
        /// </summary>
        public void SetSelectMode(bool isInSelectMode)
        {
            this.IsInSelectMode = isInSelectMode;
            if (isInSelectMode == false)
            {
                IsSelected = false;
            }
        }
        #endregion

        #region 绑定属性

        /// <summary>
        /// Each binding has only a path, so it resolves against DataContext, the entity. Being
        /// two-way, it writes changes back to the entity. The index and span change handlers then
        /// copy the values into the Grid attached properties.
        /// </summary>
        private void SetBinding()
        {
            Binding bindingBackground = new Binding();
            bindingBackground.Path = new PropertyPath("Background");
            bindingBackground.Mode = BindingMode.TwoWay;
            this.SetBinding(BackgroundProperty, bindingBackground);

            Binding bindingRowIndex = new Binding();
            bindingRowIndex.Path = new PropertyPath("RowNo");
            bindingRowIndex.Mode = BindingMode.TwoWay;
            this.SetBinding(RowIndexProperty, bindingRowIndex);

            Binding bindingColumnIndex = new Binding();
            bindingColumnIndex.Path = new PropertyPath("ColumnNo");
            bindingColumnIndex.Mode = BindingMode.TwoWay;
            this.SetBinding(ColumnIndexProperty, bindingColumnIndex);

            Binding bindingRowSpan = new Binding();
            bindingRowSpan.Path = new PropertyPath("RowSpan");
            bindingRowSpan.Mode = BindingMode.TwoWay;
            this.SetBinding(RowSpanProperty, bindingRowSpan);

            Binding bindingColumnSpan = new Binding();
            bindingColumnSpan.Path = new PropertyPath("ColumnSpan");
            bindingColumnSpan.Mode = BindingMode.TwoWay;
            this.SetBinding(ColumnSpanProperty, bindingColumnSpan);
        }
        #endregion

        #region 获取元素实际尺寸 

        /// <summary>
        /// Without an editor, returns the table's ColumnMinWidth. Otherwise returns the content
        /// width plus 14, the 7-unit margin on each side; a content width of 120 gives 134.
        /// </summary>
        public double GetContentActualWidth()
        {
            if (Editor == null)
            {
                return currentTable.ColumnMinWidth;
            }
            return Editor.GetContentWidth() + 14;//14是给两个文档都加的padding
        }

        #endregion

        #region 封装 外部方法 

        /// <summary>
        /// Without an editor, CreateContent loads the document and stores it in the entity, then
        /// SetXmlDocument loads it again. With an existing editor, this method does not write
        /// XmlContent itself.
        /// </summary>
        public void SetDocument(string document)
        {
            if (Editor == null)
            {
                CreateContent(document);
            }
            Editor.SetXmlDocument(document);
        }

        /// <summary>
        /// The alignment is stored in the entity only when EditorGrid is not null, so the
        /// constructor and CreateContent can reapply it.
        /// </summary>
        public void SetVerticalContentAlign(VerticalAlignment vAlignment)
        {
            if (EditorGrid != null)
            {
                EditorGrid.VerticalAlignment = vAlignment;
                swTableCell.ContentVerticalAlign = vAlignment;
            }
        }

        public void SetForeground(Color foreground)
        {
            if (Editor != null)
            {
                Editor.SetSelectionForeground(foreground);
            }
            else
            {
                // With no editor, the formatting setters change only the cell's own properties or
                // its pending fields. InitContentFontFormat reads only the fields.
                this.Foreground = new SolidColorBrush(foreground);
                _foreground = foreground;
            }
        }

        /// <summary>
        /// Without an editor, the cell's FontSize and the stored field change together;
        /// InitContentFontFormat later reads only the field.
        /// </summary>
        public void SetFontSize(double fontSize)
        {
            if (Editor != null)
            {
                Editor.SetSelectionFontSize(fontSize);
            }
            else
            {
                FontSize = fontSize;
                _fontSize = fontSize;
            }
        }

        public void SetFontFamily(string fontFamily)
        {
            if (Editor != null)
            {
                Editor.SetSelectionFontFamily(new FontFamily(fontFamily));
            }
            else
            {
                FontFamily = new FontFamily(fontFamily);
            }
        }

        /// <summary>
        /// The bold, italic, underline and alignment setters share one pattern: format the editor's
        /// selection, or else store the value for InitContentFontFormat.
        /// </summary>
        public void SetTextBold(bool isBold)
        {
            if (Editor != null)
            {
                Editor.SetSelectionBold(isBold);
            }
            else
            {
                _isBold = isBold;
            }
        }

        public void SetTextItalic(bool isItalic)
        {
            if (Editor != null)
            {
                Editor.SetSelectionItalic(isItalic);
            }
            else
            {
                _isItalic = isItalic;
            }
        }

        public void SetTextUnderLine(bool isUnderLine)
        {
            if (Editor != null)
            {
                Editor.SetSelectionUnderLine(isUnderLine);
            }
            else
            {
                _isUnderLine = isUnderLine;
            }
        }

        public void SetTextAlignment(TextAlignment textAlignment)
        {
            if (Editor != null)
            {
                Editor.SetTextAlignment(textAlignment);
            }
            else
            {
                _textAlignment = textAlignment;
            }
        }

        /// <summary>
        /// Does nothing when the cell has no editor.
        /// </summary>
        public void ClearText()
        {
            if (Editor != null)
            {
                Editor.SetTextContent(string.Empty);
            }
        }

        /// <summary>
        /// Both format getters return the editor's text format, or null when no editor exists.
        /// </summary>
        public object GetFirstTextFontFormart()
        {
            return Editor?.GetTextFontFormat();
        }

        public object GetFontFormat()
        {
            return Editor?.GetTextFontFormat();
        }

        /// <summary>
        /// 设置格式刷模式
        /// </summary>
        /// <param name="isBrushMode"></param>
        public void SetIsFormatBrushMode(bool isBrushMode)
        {
        }

        public void SetIsFormatBrushModeValid(bool isFormatBrushModeValid)
        {
        }

        public void SetFormatBrush(object formatBrush)
        {
        }

        /// <summary>
        /// Does nothing when the cell has no editor.
        /// </summary>
        public void ClearAllFormat(double defaultFontSize, Brush defaultForeground, FontFamily fontFamily)
        {
            Editor?.ClearAllFormat(defaultFontSize, defaultForeground, fontFamily);
        }
        #endregion

        #region 获取文档
        /// <summary>
        /// 获取包括格式的文档
        /// </summary>
        /// <returns>包括格式的文档</returns>
        public string GetDocument()
        {
            // Returns the entity's XML, which HandleContentChanged keeps current, rather than
            // reading it from the editor.
            return swTableCell.XmlContent;
        }
        #endregion


        /// <summary>
        /// 检查是否出现拖拽调整行高列宽的图标
        /// </summary>
        /// <param name="position"></param>
        private void CheckToShowResizeCursor(Point position)
        {
            // Interior points show an arrow. Points in the top or bottom band show ScrollNS, and
            // the remaining side bands show ScrollWE. Corners get ScrollNS because the vertical
            // test comes first.
            if (position.X > CELL_PADDING_D && position.X < (this.ActualWidth - CELL_PADDING_D)
               && position.Y > CELL_PADDING_D && position.Y < (this.ActualHeight - CELL_PADDING_D))
            {
                this.Cursor = Cursors.Arrow;
            }
            else if (position.Y >= ActualHeight - CELL_PADDING_D || position.Y <= CELL_PADDING_D)
            {
                this.Cursor = Cursors.ScrollNS;
            }
            else
            {
                this.Cursor = Cursors.ScrollWE;
            }
        }

        /// <summary>
        /// Tests run in the order top, bottom, left, right, so a corner resolves to a row. The top
        /// edge targets the row above: RowNo 3 gives 2, and RowNo 0 gives -1. The bottom edge
        /// targets the last spanned row: RowNo 2 with RowSpan 3 gives 4.
        /// </summary>
        private Tuple<bool, int> GetDragResizeRelateData(Point position)
        {
            //上方，调整的是行=》选中上一行
            if (position.Y <= CELL_PADDING_D)
            {
                return new Tuple<bool, int>(true, swTableCell.RowNo - 1);
            }

            //下方，调整的是行=》选中本行
            if (position.Y >= ActualHeight - CELL_PADDING_D)
            {
                return new Tuple<bool, int>(true, swTableCell.RowNo + swTableCell.RowSpan - 1);
            }

            //左侧：调整的是列=》选中左侧一列
            if (position.X <= CELL_PADDING_D)
            {
                return new Tuple<bool, int>(false, swTableCell.ColumnNo - 1);
            }


            //右侧：，调整的是列=》选中当前列
            if (position.X >= ActualWidth - CELL_PADDING_D)
            {
                // The right edge targets the last spanned column: ColumnNo 1 with ColumnSpan 2
                // gives 2.
                return new Tuple<bool, int>(false, swTableCell.ColumnNo + swTableCell.ColumnSpan - 1);
            }
            // Null means the point lies in none of the four bands.
            return null;
        }
    }
}
