/*
 * Hosts an editable table element on the designer canvas by wrapping the inner `table` control and
 * turning its edits into undo/redo history entries sent to ServiceRegistry.HistoryHelper or
 * DesignerVM. The constructor binds the SWTable data and wires the inner control's events and
 * callbacks. Most edits follow a two-step pattern: a start or before callback builds an operation
 * parameter holding the old state, and the matching end or after callback adds the new state and
 * records it. Text formatting goes through SetDocument, which raises _donotHandleDocumentChanged
 * so the per-cell OnCellDocumentChanged handler does not record the same edit twice. The
 * ByHistory, Revert, Undo and Redo entry points replay stored parameters and add no history
 * themselves; teaching mode hides editing controls, scales content in a Viewbox and lets clicks
 * reveal masked cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalmeRen.Table.Themes;
using TalmeRen.Table;
using System.Windows.Media;
using TalmeRen.Extension;
using System.Windows.Input;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Table.Structs;
using TalmeRen.Entity.Table;
using TalmeRen.ExRichTextBox.UserControls;
using GalaSoft.MvvmLight.CommandWpf;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using TalmeRen.Enumerates;
using TalmeRen.Entity.Elements;
using BribeRex.HistoryCenter.OperaterParameter;

using BribeRex.Common;

namespace BribeRex.Designer.DesignerItems
{
    /// <summary>
    /// TableItem.xaml 的交互逻辑
    /// </summary>
    public partial class TableItem : RichTextItem, TalmeRen.Interface.IShadable
    {
        /// <summary>
        /// Floor for row height. It is passed to the inner table, multiplied by the row count in
        /// GetDefaultSize, and used as the minimum height when deleted rows are restored.
        /// </summary>
        private const double ROW_MIN_HEIGHT = 70;
        /// <summary>
        /// Floor for column width, passed to the inner table in the constructor.
        /// </summary>
        private const double COLUMN_MIN_WIDTH = 45;
        /// <summary>
        /// Defaults to false. It is set on a click over an already selected item and cleared
        /// whenever the item is deselected.
        /// </summary>
        public static readonly DependencyProperty IsInSelectionModeProperty = DependencyProperty.Register("IsInSelectionMode", typeof(bool), typeof(TableItem), new PropertyMetadata(false));
        /// <summary>
        /// True while this class rewrites cell documents itself, in SetDocument and
        /// RevertCellDocument. OnCellDocumentChanged returns early while it is set, so those
        /// rewrites are not recorded again; both writers reset it in a finally block.
        /// </summary>
        bool _donotHandleDocumentChanged = false;

        /// <summary>
        /// Set only by InitRowColumn and read by GetDefaultSize, so the default height is 0 until
        /// InitRowColumn has run.
        /// </summary>
        private int _rowCount = 0;
        private int _columnCount = 0;
        /// <summary>
        /// Same object as SwElement and DataContext, kept with its concrete type so table-specific
        /// members can be reached without casting.
        /// </summary>
        private SWTable _swTable = null;
        /// <summary>
        /// Window-relative position of the last preview mouse-down, compared on mouse-up to tell a
        /// click from a drag.
        /// </summary>
        private Point downPoint;
        /// <summary>
        /// Pending history entry. OnBeforeMergeTableCells creates it with the old cell JSON, and
        /// OnAfterMergeTableCells completes and records it.
        /// </summary>
        private TableMergeCellOperaterParam _mergeCellOperaterParam;
        /// <summary>
        /// Pending unmerge entry, filled across OnBeforeUnmergeTableCells and
        /// OnAfterUnmergeTableCells in the same way as the merge entry.
        /// </summary>
        private TableUnmergeCellOperaterParam _unmergeCellOperaterParam;
        /// <summary>
        /// Pending border-drag entry. It is created when a cell border drag starts and recorded at
        /// drag end only if the axis and index match.
        /// </summary>
        private TableCellDragBorderResizeOperaterParam _cellDragResizeOprParam;
        /// <summary>
        /// Shared scratch list for batched history. Table resize puts its parameter at index 0 on
        /// start and reads it back on completion; the drop handlers clear it before and after use.
        /// </summary>
        private List<OperaterParamBase> historyParam = new List<OperaterParamBase>();

        #region Public Property

        /// <summary>
        /// Asked of the inner table on every read, so the result reflects the current selection and
        /// is never cached.
        /// </summary>
        public List<TableCell> SelectedCells
        {
            get
            {
                return table.GetSelectedCells();
            }
        }

        public List<SWTableCell> SelectedCellDataItems
        {
            get
            {
                return table.GetSelectedCellDataItems();
            }
        }

        /// <summary>
        /// Delegates to the inner table on each read; checked live, not stored.
        /// </summary>
        public bool CanMergeCell
        {
            get
            {
                return table.CheckCanMergeCells();
            }
        }

        /// <summary>
        /// Delegates to the inner table on each read, like CanMergeCell.
        /// </summary>
        public bool CanUmMergeCell
        {
            get
            {
                return table.CheckCanUnmergeCell();
            }
        }

        public bool IsAnyCellSelected
        {
            get
            {
                return table.AnyCellSelected();
            }
        }

        /// <summary>
        /// CLR wrapper over IsInSelectionModeProperty so the flag can also be bound from XAML.
        /// </summary>
        public bool IsInSelectionMode
        {
            get { return (bool)GetValue(IsInSelectionModeProperty); }
            set { SetValue(IsInSelectionModeProperty, value); }
        }

        /// <summary>
        /// Invoked with this item's ID when the table data has no cells left after a row or column
        /// deletion.
        /// </summary>
        public Action<Guid> LastCellDeleteCallback { get; set; }
        /// <summary>
        /// Invoked with the current IsAnyCellSelected value after the inner table's cell selection
        /// changes.
        /// </summary>
        public Action<bool> HasCellSelectCallback { get; set; }
        /// <summary>
        /// Forwards the inner table's merge/unmerge availability as (isMerge, IsEnable).
        /// </summary>
        public Action<bool,bool> CanMergeUmMergeCallback { get; set; }

        #endregion

        #region Constructor and Init

        public TableItem(SWTable tableData)
        {
            // InitializeComponent must run first so the named `table`, `tableButtons`,
            // `gridContent` and `dragThumb` elements exist before they are configured.
            InitializeComponent();
            table.RowMinHeight = ROW_MIN_HEIGHT;
            table.ColumnMinWidth = COLUMN_MIN_WIDTH;
            SwElement = tableData;
            _swTable = tableData;
            DataContext = tableData;
            SetBinding();
            // A missing theme is replaced with the default before table.SetDataContext, so the
            // data already carries a theme when it reaches the inner table.
            if (tableData.Theme == null)
            {
                tableData.Theme = TableThemeManager.GetDefaultTheme();
            }
            // The row/column select bar is shown only outside teaching mode.
            table.IsShowSelectBar = !StartupManager.Instance.IsTeaching;
            table.SetDataContext(tableData);
            RegisterEvent();
            if (StartupManager.Instance.IsTeaching)
            {
                tableButtons.Visibility = Visibility.Collapsed;
            }
            // Removing before adding keeps Table_Loaded attached exactly once.
            Loaded -= Table_Loaded;
            Loaded += Table_Loaded;
        }

        void RegisterEvent()
        {
            // Each event is unsubscribed before it is subscribed, so calling RegisterEvent again
            // adds no duplicate handlers. The delegate-property callbacks are plain assignments
            // and simply replace any earlier value.
            SelectionChanged -= TableItem_SelectionChanged;
            SelectionChanged += TableItem_SelectionChanged;
            table.CanMergeUnmergeCallback = OnCanMergeUmmergeCallback;
            table.DragTableSizeStartEvent -= Table_SizeStartEvent;
            table.DragTableSizeStartEvent += Table_SizeStartEvent;
            table.DragTableSizeCompletedEvent -= Table_SizeCompeleteEvent;
            table.DragTableSizeCompletedEvent += Table_SizeCompeleteEvent;
            table.DragTableBorderCompletedEvent -= Table_DragTableBorderCompletedEvent;
            table.DragTableBorderCompletedEvent += Table_DragTableBorderCompletedEvent;
            table.CellDocumentChangedCallback = OnCellDocumentChanged;
            table.BeforeMergeTableCells = OnBeforeMergeTableCells;
            table.AfterMergeTableCells = OnAfterMergeTableCells;
            table.BeforeUnmergeTableCells = OnBeforeUnmergeTableCells;
            table.AfterUnmergeTableCells = OnAfterUnmergeTableCells;
            table.DragTableCellBorderStartEvent -= Table_DragTableCellBorderStartEvent;
            table.DragTableCellBorderStartEvent += Table_DragTableCellBorderStartEvent;
            table.DragTableCellBorderEndEvent -= Table_DragTableCellBorderEndEvent;
            table.DragTableCellBorderEndEvent += Table_DragTableCellBorderEndEvent;
            table.IsTextInputChangedEvent -= Table_IsTextInputChangedEvent;
            table.IsTextInputChangedEvent += Table_IsTextInputChangedEvent;
            table.CellSelectionChangedEvent -= Table_CellSelectionChangedEvent;
            table.CellSelectionChangedEvent += Table_CellSelectionChangedEvent;

            // These four callbacks only record history for inserts and drops done through the
            // inner table's select bars and drag-and-drop.
            table.InsertColumnBySelectBarCallback = OnInsertColumn;
            table.InsertRowByRowSelectBarCallback = OnInsertRow;
            table.DropRowCompeleteCallback = OnDropRowAction;
            table.DropColumnCompleteCallback = OnDropColumnAction;
        }

        private void Table_CellSelectionChangedEvent(object sender, List<TableCell> lstSelection)
        {
            // Cells without an editor are skipped. The remaining editors become the base class's
            // text targets through SetRichTextBox; an empty selection passes an empty list.
            List<UcExRichTextBox> lstBox = new List<UcExRichTextBox>();
            lstSelection.ForEach(cell =>
            {
                if (cell.Editor != null)
                {
                    lstBox.Add(cell.Editor);
                }
            });
            SetRichTextBox(lstBox);
            // Refreshes the text toolbar values for the new targets before the selection state is
            // reported to the callback.
            ServiceRegistry.DesignerVM.UpdateTextOptionValue();
            HasCellSelectCallback?.Invoke(IsAnyCellSelected);
        }

        private void Table_IsTextInputChangedEvent(bool isTextInput)
        {
            // Only a true value is forwarded to the canvas; false is ignored.
            if (isTextInput)
            {
                ServiceRegistry.DesignerCanvas.OnTextInput();
            }
        }

        private void Table_DragTableCellBorderEndEvent(bool isSetRow, int index, double changeValue)
        {
            // Records only when this end event matches the drag that started, on the same axis and
            // the same row or column index.
            if (_cellDragResizeOprParam == null || _cellDragResizeOprParam.IsDragRow != isSetRow || _cellDragResizeOprParam.LeftColumnOrTopRowIndex != index)
            {
                return;
            }
            // Movements under 3 units in either direction are treated as no change. For example,
            // -2.5 is dropped, while 4 is stored as ChangeValue 4 and recorded.
            if (Math.Abs(changeValue) < 3)
            {
                return;
            }
            _cellDragResizeOprParam.ChangeValue = changeValue;
            ServiceRegistry.HistoryHelper.AddHistory(_cellDragResizeOprParam);
        }

        private void Table_DragTableCellBorderStartEvent(bool isSetRow, int index)
        {
            // A fresh entry is made for every drag start; ChangeValue stays unset until
            // Table_DragTableCellBorderEndEvent.
            _cellDragResizeOprParam = new TableCellDragBorderResizeOperaterParam();
            _cellDragResizeOprParam.ID = _swTable.ID;
            _cellDragResizeOprParam.Type = SWElementType.SWTable;
            _cellDragResizeOprParam.IsDragRow = isSetRow;
            _cellDragResizeOprParam.LeftColumnOrTopRowIndex = index;
        }

        /// <summary>
        /// 教学模式下，内容缩放到最大，然后进行按比例缩小
        /// </summary>
        private void Table_Loaded(object sender, RoutedEventArgs e)
        {
            //是教学模式的话需要按比例缩放
            if (StartupManager.Instance.IsTeaching)
            {
                // Loaded can fire more than once. Once gridContent sits in a Viewbox, the wrapping
                // is already done.
                if (gridContent.Parent is Viewbox)
                {
                    return;
                }
                // gridContent must leave rootGrid before it can become the Viewbox child, because
                // an element can have only one parent.
                rootGrid.Children.Remove(gridContent);

                Viewbox viewBox = new Viewbox();
                viewBox.Child = gridContent;
                // The unscaled size is captured only the first time, while OriginalWidth is still
                // NaN, from gridContent's current actual size.
                if (double.IsNaN(_swTable.OriginalWidth))
                {
                    _swTable.OriginalWidth = gridContent.ActualWidth;
                    _swTable.OriginalHeight = gridContent.ActualHeight;
                }
                rootGrid.Children.Add(viewBox);
            }
        }

        private void OnBeforeMergeTableCells(string strSelectedCellJsonData)
        {
            // The old state is the selected cells' JSON as supplied by the inner table before the
            // merge.
            _mergeCellOperaterParam = new TableMergeCellOperaterParam();
            _mergeCellOperaterParam.ID = _swTable.ID;
            _mergeCellOperaterParam.Type = SWElementType.SWTable;
            _mergeCellOperaterParam.OldMergeCellDataJson = strSelectedCellJsonData;
        }

        private void OnAfterMergeTableCells(string strJsonData)
        {
            // An after call with no earlier before call is ignored.
            if (_mergeCellOperaterParam == null)
            {
                return;
            }
            _mergeCellOperaterParam.NewMergeCellDataJson = strJsonData;
            ServiceRegistry.HistoryHelper.AddHistory(_mergeCellOperaterParam);
        }

        private void OnBeforeUnmergeTableCells(string strCellJsonData)
        {
            // Same pattern as merging: the old JSON is stored here and completed in
            // OnAfterUnmergeTableCells.
            _unmergeCellOperaterParam = new TableUnmergeCellOperaterParam();
            _unmergeCellOperaterParam.ID = _swTable.ID;
            _unmergeCellOperaterParam.Type = SWElementType.SWTable;
            _unmergeCellOperaterParam.OldUnmergeCellDataJson = strCellJsonData;

        }

        private void OnAfterUnmergeTableCells(string strJsonData)
        {
            // An after call with no earlier before call is ignored.
            if (_unmergeCellOperaterParam == null)
            {
                return;
            }
            _unmergeCellOperaterParam.NewUnmergeCellDataJson = strJsonData;
            ServiceRegistry.HistoryHelper.AddHistory(_unmergeCellOperaterParam);
        }

        public void MergeCellByHistory(List<SWTableCell> swTableCellsToMerge, SWTableCell mergedSwTableCell)
        {
            // The ByHistory replay methods change the table only and record no history.
            table.MergeCellsByHistory(swTableCellsToMerge, mergedSwTableCell);
        }

        public void RestoreMergedCellsByHistory(List<SWTableCell> swTableCellsBeMerged, SWTableCell mergedSwTableCell)
        {
            table.RestoreMergedCells(swTableCellsBeMerged, mergedSwTableCell);
        }

        #endregion

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Stored relative to the window so that it can be compared with the mouse-up position
            // in the same coordinates.
            downPoint = e.GetPosition(Window.GetWindow(this));
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            var upPoint = e.GetPosition(Window.GetWindow(this));
            // A move of more than 1 unit on either axis counts as a drag and ends processing. For
            // example, down at (100,100) and up at (101.5,100) is ignored.
            if (Math.Abs(upPoint.X - downPoint.X) > 1 || Math.Abs(upPoint.Y - downPoint.Y) > 1)
            {
                return;
            }

            // In teaching mode, a click that reveals a masked cell is consumed and does not enter
            // selection mode.
            if (StartupManager.Instance.IsTeaching && table.HasMaskShadeCell)
            {
                Point p = e.GetPosition(this);
                if (CheckMaskShadeClick(p))
                {
                    return;
                }
            }

            if (IsInSelectionMode)
            {
                return;
            }
            // A click on an item that is already selected puts the inner table, this item and
            // EditMode into selection mode together.
            if (IsSelected)
            {
                table.SetInSelectionMode(true);
                IsInSelectionMode = true;
                EditMode = true;
            }
        }

        private bool CheckMaskShadeClick(Point p)
        {
            // Walks the visual tree from this item at point p. The filter records the first
            // TableCell it visits and stops the walk there.
            TableCell clickedCell = null;
            //Find the clicked cell
            VisualTreeHelper.HitTest(this, (DependencyObject a) =>
            {
                TableCell t = a as TableCell;
                if (t == null)
                {
                    return HitTestFilterBehavior.Continue;
                }
                clickedCell = t;
                return HitTestFilterBehavior.Stop;
            }, (HitTestResult a) =>
            {
                return a.VisualHit is TableCell ? HitTestResultBehavior.Stop : HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(p));

            if (clickedCell != null)
            {
                SWTableCell dataCell = clickedCell.DataContext as SWTableCell;
                // Only a currently visible shade is collapsed. The change is recorded as a
                // single-cell history entry and true is returned so the caller consumes the click.
                if (dataCell != null && dataCell.ShadeVisibility == Visibility.Visible)
                {
                    dataCell.ShadeVisibility = Visibility.Collapsed;
                    TableCellShadeVisibilityOprParam param = new TableCellShadeVisibilityOprParam()
                    {
                        ID = SwElement.ID,
                        RowIndex = clickedCell.RowIndex,
                        ColumnIndex = clickedCell.ColumnIndex,
                        OldShadeVisibility = Visibility.Visible,
                        NewShadeVisibility = Visibility.Collapsed
                    };
                    ServiceRegistry.HistoryHelper.AddHistory(param);
                    return true;
                }
            }
            // Returns false when no TableCell was found or its shade was not visible.
            return false;
        }

        private void TableItem_SelectionChanged(object sender, EventArgs e)
        {
            // Selecting shows the select bar and drag thumb. Deselecting first leaves selection
            // and edit mode, then hides both.
            if (IsSelected)
            {
                table.SetSelectBarVisiable(true);
                dragThumb.Visibility = Visibility.Visible;
            }
            else
            {
                table.SetInSelectionMode(false);
                IsInSelectionMode = false;
                EditMode = false;
                dragThumb.Visibility = Visibility.Collapsed;
                table.SetSelectBarVisiable(false);
            }
        }

        public override Size GetDefaultSize()
        {
            // Width is 80% of the designer canvas width and height is 70 per row. For example, a
            // 1000-wide canvas and 3 rows give 800 by 210.
            double height = ROW_MIN_HEIGHT * _rowCount;
            return new Size(BribeRex.Common.ServiceRegistry.DesignerCanvas.ActualWidth * 0.8, height);
        }

        public override void ConvertRatio(TalmeRen.Enumerates.PageConvertRatioType type)
        {
            // do nothing;
        }

        void OnCellSelectionChangeCallback(bool isAnyCellSelected)
        {
            // Reports the live IsAnyCellSelected value; the argument itself is not read.
            HasCellSelectCallback?.Invoke(IsAnyCellSelected);
        }

        void OnCanMergeUmmergeCallback(bool isMerge, bool IsEnable)
        {
            CanMergeUmMergeCallback?.Invoke(isMerge, IsEnable);
        }

        /// <summary>
        /// 表格中没有任何cell时，的回调
        /// </summary>
        private void CheckAnyCellInTable()
        {
            // Checks the data model's cell list, not the visual cells.
            if (_swTable.Cells.Count == 0)
            {
                LastCellDeleteCallback?.Invoke(ID);
            }
        }

        private void SetDocument(Action<TableCell> action)
        {
            // The flag is raised and the handler removed so that editor changes made by the action
            // are not also recorded one by one through OnCellDocumentChanged.
            _donotHandleDocumentChanged = true;
            RemoveDocumentChangedHandler();

            try
            {
                List<TableCell> selectedCells = table.GetSelectedCells();
                // With no selection, the action applies to every cell in the table.
                if (!selectedCells.Any())
                {
                    selectedCells = table.AllTableCells;
                }
                if (!selectedCells.Any())
                {
                    // A table with no cells returns here; the finally block still restores the
                    // flag and the handler.
                    return;
                }
                List<OperaterParamBase> oprParams = new List<OperaterParamBase>();
                selectedCells.ForEach(cell =>
                {
                    if (cell.Editor == null)
                    {
                        return;
                    }
                    // Each cell's XML is captured before and after the action, and the pair
                    // becomes that cell's history record.
                    string oldDocument = cell.Editor.GetDocumentXmlString();
                    action(cell);

                    string newDocument = cell.Editor.GetDocumentXmlString();
                    // A cell whose XML is unchanged produces no record and its data is not
                    // touched.
                    if (oldDocument == newDocument)
                    {
                        return;
                    }

                    ((cell.DataContext as SWTableCell)).XmlContent = newDocument;
                    // The new XML has already been written into the cell's SWTableCell.XmlContent,
                    // so the data model matches the editor.
                    TableCellDocumentOperaterParam oprParam = new TableCellDocumentOperaterParam()
                    {
                        ID = ID,
                        HistoryInfo = new TableCellDocumentRecord()
                        {
                            RowIndex = cell.RowIndex,
                            ColumnIndex = cell.ColumnIndex,
                            OldDocument = oldDocument,
                            NewDocument = newDocument
                        }
                    };
                    oprParams.Add(oprParam);
                });

                // All cell records go to DesignerVM as one batch, so a formatting change across
                // several cells forms a single operation; the list may be empty.
                ServiceRegistry.DesignerVM.AddTextOprHistoryParam(oprParams);

            }
            finally
            {
                // Runs even on an exception or an early return, so the handler is never left
                // detached.
                _donotHandleDocumentChanged = false;
                AddDocumentChangedHandler();
            }
        }

        private void OnCellDocumentChanged(int rowIndex, int columnIndex, string oldDocument, string newDocument)
        {
            // Suppressed while SetDocument or RevertCellDocument is changing the documents itself.
            if (_donotHandleDocumentChanged)
            {
                return;
            }

            if (oldDocument == newDocument)
            {
                return;
            }

            // Records a single-cell edit as its own history entry straight away, unlike
            // SetDocument's batched records.
            TableCellDocumentOperaterParam oprParam = new TableCellDocumentOperaterParam()
            {
                ID = ID,
                HistoryInfo = new TableCellDocumentRecord()
                {
                    RowIndex = rowIndex,
                    ColumnIndex = columnIndex,
                    OldDocument = oldDocument,
                    NewDocument = newDocument
                }
            };
            ServiceRegistry.HistoryHelper.AddHistory(oprParam);
        }

        private List<int[]> SetSelectedCellsShadeVisibility(bool isShow = true)
        {
            // Returns null when no cell is selected, and otherwise a list of [row, column] pairs
            // for the cells whose shade visibility actually changed.
            if (!table.AnyCellSelected())
            {
                return null;
            }

            List<int[]> lstAffectedCells = new List<int[]>();

            List<SWTableCell> lstSelectedCellDatas = table.GetSelectedCellDataItems();
            Visibility destValue = isShow ? Visibility.Visible : Visibility.Collapsed;

            foreach (var cellData in lstSelectedCellDatas)
            {
                // Cells already at the target value are skipped. For example, showing three
                // selected cells where one is already visible returns two pairs.
                if (cellData.ShadeVisibility != destValue)
                {
                    cellData.ShadeVisibility = destValue;
                    lstAffectedCells.Add(new int[] { cellData.RowNo, cellData.ColumnNo });
                }
            }

            return lstAffectedCells;
        }

        #region ITableDesignSelectable

        public void ShowHideMaskShadeLayer(bool isShow)
        {
            // Old visibilities are captured for all selected cells before
            // SetSelectedCellsShadeVisibility changes them; taken afterwards, old and new values
            // would be equal.
            List<TableCellShadeVisibilityOprParam> lstOprParams = new List<TableCellShadeVisibilityOprParam>();

            foreach (SWTableCell cellData in SelectedCellDataItems)
            {
                TableCellShadeVisibilityOprParam oprParam = new TableCellShadeVisibilityOprParam()
                {
                    ID = SwElement.ID,
                    RowIndex = cellData.RowNo,
                    ColumnIndex = cellData.ColumnNo,
                    OldShadeVisibility = cellData.ShadeVisibility
                };
                lstOprParams.Add(oprParam);
            }

            List<int[]> lstAffectedCells = SetSelectedCellsShadeVisibility(isShow);

            // Nothing selected (null) or nothing changed (empty list) records no history.
            if (lstAffectedCells == null || !lstAffectedCells.Any())
            {
                return;
            }

            List<OperaterParamBase> oprParams = new List<OperaterParamBase>();

            foreach (int[] affectCellIndex in lstAffectedCells)
            {
                // Each changed cell is matched to its snapshot by row and column. Snapshots of
                // unchanged cells are dropped, so only real changes are recorded.
                var cellData = _swTable.GetSwTableCell(affectCellIndex[0], affectCellIndex[1]);
                if (cellData != null)
                {
                    TableCellShadeVisibilityOprParam oprParam = lstOprParams.FirstOrDefault(
                        a => a.RowIndex == affectCellIndex[0]
                        && a.ColumnIndex == affectCellIndex[1]);
                    if (oprParam != null)
                    {
                        oprParam.NewShadeVisibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                        oprParams.Add(oprParam);
                    }
                }
            }

            if (oprParams.Any())
            {
                // All changes go into one history call, so a single undo restores the whole group.
                ServiceRegistry.HistoryHelper.AddHistory(oprParams);
            }
        }

        #endregion

        #region ITableContainerItem
        public void AddColumn()
        {
            // The inner table returns the new column's index and width, and the pair is recorded.
            Tuple<int, double> columnInfo = table.AddColumn();
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = columnInfo.Item1,
                IsAddRow = false,
                GridLength = columnInfo.Item2
            });
        }

        public void AddRow()
        {
            // Same as AddColumn, but for a row, so IsAddRow is true and GridLength holds the row
            // height.
            Tuple<int, double> rowInfo = table.AddRow();
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = rowInfo.Item1,
                IsAddRow = true,
                GridLength = rowInfo.Item2
            });
        }

        public void ApplyThem(Brush tableBorderBrush, Brush headerBackground, Brush HeaderForeground, Brush singleRowBackground, Brush doubleRowBackground)
        {
            // The five brushes are written into the shared theme object, and the whole theme is
            // then applied to the inner table.
            _swTable.Theme.TableBorderBrush = tableBorderBrush;
            _swTable.Theme.HeaderBackground = headerBackground;
            _swTable.Theme.HeaderForeground = HeaderForeground;
            _swTable.Theme.SingleRowBackground = singleRowBackground;
            _swTable.Theme.DoubleRowBackground = doubleRowBackground;
            TableThemeManager.SetTableTheme(table, _swTable.Theme);
        }

        public Tuple<bool, OperaterParamBase> DeleteColumn()
        {
            // No history is added here. The success flag and the parameter go back to the caller
            // to decide.
            Tuple<bool, TableDeleteColumnInfo> deleteColumnInfo = table.DeleteColumn();
            // Runs before the parameter is built, so LastCellDeleteCallback may fire before the
            // caller receives the result.
            CheckAnyCellInTable();
            TableDeleteColumnOperaterParam oprParam = new TableDeleteColumnOperaterParam()
            {
                ID = this.ID,
                HistoryInfo = deleteColumnInfo.Item2
            };
            return new Tuple<bool, OperaterParamBase>(deleteColumnInfo.Item1, oprParam);
        }

        public Tuple<bool, OperaterParamBase> DeleteRow()
        {
            // Same shape as DeleteColumn: no history here, and the empty-table check runs first.
            Tuple<bool, TableDeleteRowInfo> deleteRowInfo = table.DeleteRow();
            CheckAnyCellInTable();
            TableDeleteRowOperaterParam oprParam = new TableDeleteRowOperaterParam()
            {
                ID = this.ID,
                HistoryInfo = deleteRowInfo.Item2
            };
            return new Tuple<bool, OperaterParamBase>(deleteRowInfo.Item1, oprParam);
        }

        public void InitRowColumn(int row, int column)
        {
            // Stores the counts that GetDefaultSize reads, then builds the inner grid.
            _rowCount = row;
            _columnCount = column;
            table.InitRowColumn(row, column);
        }

        public void InsertColumn()
        {
            // Inserts through the inner table and records the index and width that it returns.
            Tuple<int, double> columnInfo = table.InsertColumn();
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = columnInfo.Item1,
                IsAddRow = false,
                GridLength = columnInfo.Item2
            });
        }

        public void OnInsertColumn(int rowIndex,double rowHeight)
        {
            // Only records history with IsAddRow false and the given index and size; it makes no
            // change to the table itself.
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = rowIndex,
                IsAddRow = false,
                GridLength = rowHeight
            });
        }

        public void InsertRow()
        {
            // Inserts through the inner table and records the index and height that it returns.
            Tuple<int, double> rowInfo = table.InsertRow();
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = rowInfo.Item1,
                IsAddRow = true,
                GridLength = rowInfo.Item2
            });
        }

        public void OnInsertRow(int columnIndex,double columnWidth)
        {
            // Only records history with IsAddRow true; the table is not changed here.
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = columnIndex,
                IsAddRow =true,
                GridLength = columnWidth
            });
        }

        public void MergeCells()
        {
            // History for merging is recorded by OnBeforeMergeTableCells and
            // OnAfterMergeTableCells when the inner table calls them.
            table.MergeCells();
        }

        public void OrderBy(int columnIndex, bool isAsc = true)
        {
        }

        public void UnmergeCell()
        {
            // History for unmerging is recorded through OnBeforeUnmergeTableCells and
            // OnAfterUnmergeTableCells.
            table.UnmergeCell();
        }

        public void SetRowColumnSize(bool isSetRow, int index, double changeValue)
        {
            // Resizes directly and adds no history entry.
            table.SetRowColumnSize(isSetRow, index, changeValue);
        }

        public Tuple<List<RowSizeRecord>, double> AdjustTableRowHeight()
        {
            // Returns the inner table's row-size records and number unchanged; recording them is
            // left to the caller.
            return table.AdJustRowHeight();
        }

        public Tuple<Dictionary<int, GridLength>, double> AdjustTableColumnWidth()
        {
            return table.AdjustColumnWidth();
        }

        #endregion

        #region ITableControl

        public Dictionary<SWTableCell, Brush> SetBackground(Color background)
        {
            // Returns the inner table's result unchanged and adds no history.
            return table.SetCellBackground(background);
        }

        public void SetBorderBrush(Color borderBrush)
        {
            // Only replaces the theme's border brush. Unlike ApplyThem, it does not call
            // TableThemeManager.SetTableTheme.
            _swTable.Theme.TableBorderBrush = new SolidColorBrush(borderBrush);
        }

        public void SetBorderStyle(DoubleCollection strokeDashArry)
        {
        }

        public void SetBorderStyle(SWDottedStyle strokeDashArry)
        {
            // Stores the dotted style in the shared theme.
            _swTable.Theme.BorderStyle = strokeDashArry;
        }

        public void SetBorderThiness(double borderThiness)
        {
            // Stores the border thickness in the shared theme.
            _swTable.Theme.BorderThickness = borderThiness;
        }

        #endregion

        #region ISelectTextChanged

        public override void ApplyFontBrush(UcExRichTextBox richTextBox)
        {
            List<TableCell> lstSelectCells = table.GetSelectedCells();
            // Format painting applies only when exactly one cell is selected; the two checks
            // together amount to Count != 1.
            if (!lstSelectCells.Any() || lstSelectCells.Count != 1)
            {
                return;
            }

            if (IsBrushMode && fontFormat != null)
            {
                string oldDocument = richTextBox.GetDocumentXmlString();

                // The rich text box's own change notification is held off while the stored format
                // is applied, and one combined change is recorded afterwards.
                richTextBox.DoNotHandleDocumentChanged = true;

                // A font size of 1 or less in the stored format is not applied.
                if (fontFormat.FontSize > 1)
                {
                    richTextBox.FontSizeBrushMode(fontFormat.FontSize);
                }
                if (fontFormat.FontFamily != null)
                {
                    richTextBox.FontFamilyBrushMode(fontFormat.FontFamily);
                }
                if (fontFormat.Foreground != null)
                {
                    richTextBox.ForegroundBrushMode(fontFormat.Foreground.Color);
                }

                richTextBox.BoldBrushMode(fontFormat.IsBold);
                richTextBox.ItalicMode(fontFormat.IsItalic);
                richTextBox.UnderLineBrushMode(fontFormat.IsUnderLine);

                richTextBox.DoNotHandleDocumentChanged = false;

                string newDocument = richTextBox.GetDocumentXmlString();

                // Records the whole format change as one document edit of the single selected
                // cell, then reports the box's new font format.
                OnCellDocumentChanged(lstSelectCells[0].RowIndex, lstSelectCells[0].ColumnIndex, oldDocument, newDocument);
                TextSelectionChangedCallBack?.Invoke(richTextBox.GetTextFontFormat());
            }
            if (IsBrushMode)
            {
                // Brush mode stays on only while IsFormatBrushModeValid allows it. Otherwise the
                // stored brush is cleared on every text-input item on the canvas.
                IsBrushMode = IsFormatBrushModeValid;

                if (IsBrushMode)
                {
                    return;
                }

                foreach (object child in CurrentCanvas.Children)
                {
                    TalmeRen.Interface.Text.ITextInputable inputItem = child as TalmeRen.Interface.Text.ITextInputable;
                    if (inputItem != null)
                    {
                        inputItem.SetFormatBrush(null);
                        fontFormat = null;
                        inputItem.SetIsFormatBrushMode(false);
                    }
                }
            }
        }

        public override void SetFontFamily(string fontFamily)
        {
            // Like the other text setters, this goes through SetDocument, so it targets the
            // selected cells, or all cells, and is recorded as one batch.
            SetDocument(o => o.Editor.SetSelectionFontFamily(new FontFamily(fontFamily)));
        }

        public override void SetFontSize(double fontSize)
        {
            SetDocument(o => o.Editor.SetSelectionFontSize(fontSize));
        }

        public override void SetForeground(Color foreground)
        {
            SetDocument(o => o.Editor.SetSelectionForeground(foreground));
        }

        public override void SetTextAlignment(TextAlignment textlAlignment)
        {
            SetDocument(o => o.Editor.SetTextAlignment(textlAlignment));
        }

        public override void SetTextBold(bool isBold)
        {
            SetDocument(o => o.Editor.SetSelectionBold(isBold));
        }

        public override void SetTextItalic(bool isItalic)
        {
            SetDocument(o => o.Editor.SetSelectionItalic(isItalic));
        }

        public override void SetTextUnderLine(bool isUnderLine)
        {
            SetDocument(o => o.Editor.SetSelectionUnderLine(isUnderLine));
        }

        /// <summary>
        /// 编辑的镜像
        /// </summary>
        public override FrameworkElement GetMirrorContent()
        {
            // Returns the inner table's actual control as the element to mirror.
            return table.GetActualTableControl();
        }

        public override void SetSuperOrSubscript(bool isSuperScript)
        {
            // Goes through SetDocument like the other text setters.
            SetDocument(a => a.Editor.SetSuperOrSubscript(isSuperScript));
        }

        public override void RestoreSuperOrSubScript()
        {
            SetDocument(a => a.Editor.ResetSubSupScript());
        }

        public override TextMarkerStyle GetMarkerStyle()
        {
            // An empty table reports None.
            if (!table.AllTableCells.Any())
            {
                return TextMarkerStyle.None;
            }

            List<TableCell> lstSelectCells = table.GetSelectedCells();
            if (!lstSelectCells.Any())
            {
                lstSelectCells = table.AllTableCells;
            }

            // Cells without an editor count as None. Any mismatch returns None: Disc and Disc give
            // Disc, while Disc and Decimal give None.
            TextMarkerStyle firstMarkerStyle = lstSelectCells[0].Editor?.GetTextMarkerStyle() ?? TextMarkerStyle.None;
            if (lstSelectCells.Any(a =>
            {
                TextMarkerStyle cellMarkerStyle = a.Editor?.GetTextMarkerStyle() ?? TextMarkerStyle.None;
                return firstMarkerStyle != cellMarkerStyle;
            }))
            {
                return TextMarkerStyle.None;
            }
            else
            {
                return firstMarkerStyle;
            }
        }

        public override void SetMarkerStyle(TextMarkerStyle markerStyle)
        {
            // Goes through SetDocument, so cells whose XML does not change produce no record.
            SetDocument(a => a.Editor.SetSelectionMarkerStyle(markerStyle));
        }

        /// <summary>
        /// 设置段落艺术效果
        /// </summary>
        public override void SetArtStyle(SWArtStyle artStyle)
        {
            // Goes through SetDocument and applies to the selected cells, or to all cells when
            // none is selected.
            SetDocument(a => a.Editor.SetSelectionArtStyle(artStyle));
        }

        /// <summary>
        /// 设置行间距
        /// </summary>
        public override void SetLineSpace(double times)
        {
            // Goes through SetDocument, so only cells whose XML changes are recorded.
            SetDocument(a => a.Editor.SetLineSpace(times));
        }

        /// <summary>
        /// 设置内容缩进
        /// </summary>
        public override void SetContentIndent(bool isIncrease)
        {
            // The direction is chosen per call, and SetDocument applies it to every target cell.
            SetDocument(a =>
            {
                if (isIncrease)
                {
                    a.Editor.IncreaseIndent();
                }
                else
                {
                    a.Editor.DecreaseIndent();
                }
            });
        }

        /// <summary>
        /// 设置内容的垂直方向上的对齐方式
        /// </summary>
        public override List<OperaterParamBase> SetContentVerticalAlignment(VerticalAlignment verticalAlignment)
        {
            // Returns null for a table with no cells. Vertical alignment lives on the cell's
            // EditorGrid and data, not in the document, so this does not go through SetDocument.
            if (!table.AllTableCells.Any())
            {
                return null;
            }

            List<TableCell> lstSelectCells = table.GetSelectedCells();
            if (!lstSelectCells.Any())
            {
                lstSelectCells = table.AllTableCells;
            }

            // Parameters are returned to the caller instead of being added to history here. The
            // list is empty when no cell changed.
            List<OperaterParamBase> oprParams = new List<OperaterParamBase>();

            lstSelectCells.ForEach(cell =>
            {
                if (cell.Editor == null)
                {
                    return;
                }
                // A cell without an EditorGrid is treated as Top. Cells already at the requested
                // alignment are skipped.
                VerticalAlignment oldVAlign = cell.EditorGrid?.VerticalAlignment ?? VerticalAlignment.Top;
                if (oldVAlign == verticalAlignment)
                {
                    return;
                }
                TableCellContentVerticalAlignOprParam oprParam = new TableCellContentVerticalAlignOprParam()
                {
                    ID = ID,
                    RowIndex = cell.RowIndex,
                    ColumnIndex = cell.ColumnIndex,
                    OldVerticalAlign = oldVAlign,
                    NewVerticalAlign = verticalAlignment
                };
                (cell.DataContext as SWTableCell).ContentVerticalAlign = verticalAlignment;
                if (cell.EditorGrid == null)
                {
                    cell.EditorGrid = new Grid();
                }
                cell.EditorGrid.VerticalAlignment = verticalAlignment;
                // Layout is updated before the custom caret is moved, so the caret is placed
                // against the new alignment.
                cell.Editor.UpdateLayout();
                cell.Editor.MoveCustomCaret();

                oprParams.Add(oprParam);
            });

            return oprParams;
        }

        /// <summary>
        /// 获取表格中所选cell的垂直对齐方式
        /// </summary>
        public override VerticalAlignment? GetContentVerticalAlignment()
        {
            // Returns null for an empty table and also when the target cells disagree, so null
            // means mixed or none.
            if (!table.AllTableCells.Any())
            {
                return null;
            }

            List<TableCell> lstSelectCells = table.GetSelectedCells();
            if (!lstSelectCells.Any())
            {
                lstSelectCells = table.AllTableCells;
            }

            // A missing EditorGrid counts as Top, matching SetContentVerticalAlignment.
            VerticalAlignment firstCellVAlign = lstSelectCells[0].EditorGrid?.VerticalAlignment ?? VerticalAlignment.Top;

            if (lstSelectCells.Count == 1)
            {
                return firstCellVAlign;
            }

            if (lstSelectCells.Any(a =>
            {
                VerticalAlignment cellMarkerStyle = a.EditorGrid?.VerticalAlignment ?? VerticalAlignment.Top;
                return firstCellVAlign != cellMarkerStyle;
            }))
            {
                return null;
            }
            else
            {
                return firstCellVAlign;
            }
        }

        public void SetCellContentVerticalAlign(int rowIndex, int columnIndex, VerticalAlignment vAlign)
        {
            // Replay path: sets one cell's alignment through the inner table without recording
            // history.
            table.SetCellContentVAlign(rowIndex, columnIndex, vAlign);
        }

        public override BaselineAlignment GetBaselineAlignment()
        {
            // An empty table reports Baseline.
            if (!table.AllTableCells.Any())
            {
                return BaselineAlignment.Baseline;
            }

            List<TableCell> lstSelectCells = table.GetSelectedCells();
            if (!lstSelectCells.Any())
            {
                lstSelectCells = table.AllTableCells;
            }

            // Unlike the vertical alignment query, mixed values fall back to Baseline instead of
            // null. Cells without an editor also count as Baseline.
            BaselineAlignment firstCellVAlign = lstSelectCells[0].Editor?.GetBaselineAlignment() ?? BaselineAlignment.Baseline;

            if (lstSelectCells.Count == 1)
            {
                return firstCellVAlign;
            }

            if (lstSelectCells.Any(a =>
            {
                BaselineAlignment cellMarkerStyle = a.Editor?.GetBaselineAlignment() ?? BaselineAlignment.Baseline;
                return firstCellVAlign != cellMarkerStyle;
            }))
            {
                return BaselineAlignment.Baseline;
            }
            else
            {

                return firstCellVAlign;
            }
        }

        #endregion

        private void AddColumnButton_Click(object sender, RoutedEventArgs e)
        {
            // Appends after the highest column number and copies that column's width. For example,
            // a last column 3 of width 120 gives a new column 4 of width 120, recorded at index 4.
            int columnNo = table.GetMaxNo(false);
            int newColumnNo = columnNo + 1;
            double columnWidth = table.GetColumnWidth(columnNo);
            table.InsertColumn(columnNo + 1, table.GetColumnWidth(columnNo));
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = newColumnNo,
                IsAddRow = false,
                GridLength = columnWidth
            });
            TableThemeManager.RefreshTableTheme(table, _swTable.Theme);
        }

        private void AddRowButton_Click(object sender, RoutedEventArgs e)
        {
            // Appends after the highest row number and copies that row's height; the recorded
            // index is rowNo + 1.
            int rowNo = table.GetMaxNo(true);
            double rowHeight = table.GetRowHeight(rowNo);
            table.InsertRow(rowNo + 1, rowHeight);
            ServiceRegistry.HistoryHelper.AddHistory(new TableAddRowColumnOperaterParam()
            {
                ID = this.ID,
                Index = rowNo + 1,
                IsAddRow = true,
                GridLength = rowHeight
            });
        }

        private void Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // Hides the thumb and gives its background and size to the inner drag handler, which
            // draws the drag itself.
            dragThumb.Visibility = Visibility.Hidden;
            table.DragHandler.TableBoderDragStarted(dragThumb.Background, dragThumb.RenderSize);
        }

        /// <summary>
        /// 拖拉表格大小开始触发
        /// </summary>
        private void Table_SizeStartEvent(object sender)
        {
            // Start of a whole-table resize. The row and column sizes and the row-size records are
            // copied into new collections, so later changes to the live records do not alter the
            // stored old state.
            dragThumb.Visibility = Visibility.Collapsed;
            historyParam.Clear();
            Dictionary<int, double> rowHeightDic = new Dictionary<int, double>();
            foreach (var entry in _swTable.RowDefinitionRecords)
            {
                rowHeightDic.Add(entry.Key, entry.Value.Value);
            }

            Dictionary<int, double> columnWidthDic = new Dictionary<int, double>();
            foreach (var entry in _swTable.ColumnDefinitionRecords)
            {
                columnWidthDic.Add(entry.Key, entry.Value.Value);
            }

            List<RowSizeRecord> rowSizeRecords = new List<RowSizeRecord>();
            foreach (var record in _swTable.RowSizeRecords)
            {
                rowSizeRecords.Add(new RowSizeRecord()
                {
                    RowIndex = record.RowIndex,
                    ManualSettingHeight = record.ManualSettingHeight,
                    MaxDocumentHeight = record.MaxDocumentHeight,
                    MaxDocumentHeightColumn = record.MaxDocumentHeightColumn
                });
            }

            // The old-state parameter must sit at index 0, because Table_SizeCompeleteEvent reads
            // it back from there.
            historyParam.Add(new TableSizeOperaterParameter()
            {
                #region 保存当前的值
                ID = this.ID,
                OldHeight = SwElement.DblHeight,
                OldWidth = SwElement.DblWidth,
                OldRowHeightRecords = rowHeightDic,
                OldColumnWidthRecords = columnWidthDic,
                OldRowSizeRecords = rowSizeRecords
                #endregion
            });
        }

        /// <summary>
        /// 拖拉表格大小结束触发
        /// </summary>
        private void Table_SizeCompeleteEvent(object sender)
        {
            // Relies on Table_SizeStartEvent having stored the parameter at index 0; if the list
            // is empty, this indexer throws.
            TableSizeOperaterParameter par = historyParam[0] as TableSizeOperaterParameter;
            Dictionary<int, double> rowHeightDic = new Dictionary<int, double>();

            foreach (var entry in _swTable.RowDefinitionRecords)
            {
                rowHeightDic.Add(entry.Key, entry.Value.Value);
            }

            Dictionary<int, double> columnWidthDic = new Dictionary<int, double>();
            foreach (var entry in _swTable.ColumnDefinitionRecords)
            {
                columnWidthDic.Add(entry.Key, entry.Value.Value);
            }

            List<RowSizeRecord> rowSizeRecords = new List<RowSizeRecord>();
            foreach (var record in _swTable.RowSizeRecords)
            {
                rowSizeRecords.Add(new RowSizeRecord()
                {
                    RowIndex = record.RowIndex,
                    ManualSettingHeight = record.ManualSettingHeight,
                    MaxDocumentHeight = record.MaxDocumentHeight,
                    MaxDocumentHeightColumn = record.MaxDocumentHeightColumn
                });
            }

            // The new state is taken the same way as the old one, so undo and redo restore
            // matching sets of values.
            par.NewHeight = SwElement.DblHeight;
            par.NewWidth = SwElement.DblWidth;
            par.NewRowHeightRecords = rowHeightDic;
            par.NewColumnWidthRecords = columnWidthDic;
            par.NewRowSizeRecords = rowSizeRecords;

            historyParam.Add(par);

            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
            // Cleared after recording so the next operation starts from an empty list.
            historyParam.Clear();
        }

        private void Table_DragTableBorderCompletedEvent(object sender)
        {
            // Shows the thumb again after a border drag, since the drag start hid it.
            dragThumb.Visibility = Visibility.Visible;
        }

        public void OnDropRowAction(Dictionary<int, int> rowChangeRecordDic)
        {
            // The row reordering map is recorded as a single-item batch, and the list is cleared
            // on both sides of the call.
            historyParam.Clear();
            historyParam.Add(new TableDropRowOperaterParam()
            {
                ID = ID,
                RowChangeRecord = rowChangeRecordDic
            });
            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
            historyParam.Clear();
        }

        public void OnDropColumnAction(Dictionary<int, int> columnChangeRecordDic)
        {
            // Same as OnDropRowAction, but records the column reordering map.
            historyParam.Clear();
            historyParam.Add(new TableDropColumnOperaterParam()
            {
                ID = ID,
                ColumnChangeRecord = columnChangeRecordDic
            });
            ServiceRegistry.HistoryHelper.AddHistory(historyParam);
            historyParam.Clear();
        }

        /// <summary>
        /// 根据record删除行
        /// </summary>
        public void DeleteRowByHistory(int rowIndex)
        {
            // Replay path; the theme is refreshed after the row is removed.
            table.DeleteRowByHistory(rowIndex);
            TableThemeManager.RefreshTableTheme(table, _swTable.Theme);
        }

        public void AddRowByHistory(int rowIndex, double rowHeight)
        {
            // Replay path: inserts at the recorded index and height without adding history.
            table.InsertRow(rowIndex, rowHeight);
        }

        public void DeleteColumnByHistory(int columnIndex)
        {
            // Replay path: removes the column without adding history.
            table.DeleteColumnByHistory(columnIndex);
        }

        public void AddColumnByHistory(int rowIndex, double columnWidth)
        {
            // The parameter named rowIndex is used as the column index for the insert.
            table.InsertColumn(rowIndex, columnWidth);
        }

        /// <summary>
        /// 撤销某行操作
        /// </summary>
        /// <param name="tableDeleteRowInfo">行记录</param>
        public void AddRowsForUndoDeleteRows(TableDeleteRowInfo tableDeleteRowInfo)
        {
            // Rows are restored in ascending index order, so each new row definition lands at its
            // recorded index.
            IOrderedEnumerable<RowSizeRecord> deleteRowInfo = tableDeleteRowInfo.DeleteRowInfo.OrderBy(p => p.RowIndex);
            _swTable.DblHeight = tableDeleteRowInfo.OldHeight;
            //先新增行，将原有的行先挤开
            foreach (var item in deleteRowInfo)
            {
                // The row height is the largest of the document height, the manual height and 70.
                // For example, 40 and 55 give 70, while 90 and 55 give 90.
                double height = Math.Max(Math.Max(item.MaxDocumentHeight, item.ManualSettingHeight), ROW_MIN_HEIGHT);
                table.InsertRowDefinition(item.RowIndex, height);
            }
            // Moves existing row-size records down to make room. Example: rows 0 to 4 with 1 and 3
            // deleted leave records 0, 1, 2. Restoring 1 gives 0, 2, 3, and restoring 3 gives 0,
            // 2, 4.
            foreach (var item in deleteRowInfo)
            {
                _swTable.RowSizeRecords.ForEach(record =>
                {
                    if (record.RowIndex >= item.RowIndex)
                    {
                        record.RowIndex += 1;
                    }
                });
            }

            foreach (var item in deleteRowInfo)
            {
                // The restored rows' records are added only after the shift, so they are not moved
                // themselves.
                _swTable.RowSizeRecords.Add(new RowSizeRecord()
                {
                    RowIndex = item.RowIndex,
                    ManualSettingHeight = item.ManualSettingHeight,
                    MaxDocumentHeight = item.MaxDocumentHeight,
                    MaxDocumentHeightColumn = item.MaxDocumentHeightColumn
                });
            }

            //step2
            IOrderedEnumerable<BeAffectedCellData> lstAffectedCellDatas = tableDeleteRowInfo.BeAffectedCellDatas.OrderByDescending(a => a.RowNo);
            // Processed from the highest RowNo down. A cell recorded at r with change c is looked
            // up at r + c and has c taken off its RowNo, returning it to r; for example, r = 4 and
            // c = -2 finds the cell at 2. Its RowSpan is reduced by the span change in the same
            // way.
            foreach (var cellCd in lstAffectedCellDatas)
            {
                int rowTo = cellCd.RowNo + cellCd.IndexChangeValue;
                SWTableCell tableCell = _swTable.GetSwTableCell(rowTo, cellCd.ColumnNo);
                if (tableCell != null)
                {
                    tableCell.RowNo -= cellCd.IndexChangeValue;
                    tableCell.RowSpan -= cellCd.SpanChangeValue;
                }
            }
            // The deleted cells are added back only after the row definitions and the surviving
            // cells are back in place.
            table.AddCellByUndoDeleteRow(tableDeleteRowInfo.DeleteCells);

            //重新绘制界面
            UpdateLayout();
            // Layout is forced first so that the size and selection refresh and the theme refresh
            // see the restored rows.
            table.HandleTableSizeOrSelectionChanged();
            TableThemeManager.RefreshTableTheme(table, _swTable.Theme);
        }

        /// <summary>
        /// 恢复行操作入口
        /// </summary>
        /// <param name="deleteRowInfo">行记录</param>
        public  void DeleteRowsForRedoDeleteRow(double newHeight, List<RowSizeRecord> deleteRowInfo)
        {
            // Restores the post-deletion height and passes only the row indexes to the inner
            // table's redo.
            List<int> lstRowIndexes = new List<int>(deleteRowInfo.Count);
            _swTable.DblHeight = newHeight;
            foreach (var record in deleteRowInfo)
            {
                lstRowIndexes.Add(record.RowIndex);
            }
            table.DeleteCellByRedoDeleteRow(lstRowIndexes);
        }

        /// <summary>
        /// 撤销某列操作
        /// </summary>
        /// <param name="tableDeleteColumnInfo">列记录</param>
        public  void AddColumnsForUndoDeleteColumn(TableDeleteColumnInfo tableDeleteColumnInfo)
        {
            // Column definitions are restored in ascending key order at their recorded widths, as
            // rows are in the row undo.
            foreach (var item in tableDeleteColumnInfo.DeleteColumnWidthRecord.OrderBy(p => p.Key))
            {
                table.InsertColumnDefinition(item.Key, item.Value);
            }

            IOrderedEnumerable<BeAffectedCellData> lstAffectedCellDatas = tableDeleteColumnInfo.BeAffectedCellDatas.OrderByDescending(a => a.ColumnNo);
            // Same index arithmetic as the row undo, applied to ColumnNo and ColumnSpan and
            // processed from the highest ColumnNo down.
            foreach (var cellCd in lstAffectedCellDatas)
            {
                int cellToColumn = cellCd.ColumnNo + cellCd.IndexChangeValue;
                SWTableCell tableCell = _swTable.GetSwTableCell(cellCd.RowNo, cellToColumn);
                if (tableCell != null)
                {
                    tableCell.ColumnNo -= cellCd.IndexChangeValue;
                    tableCell.ColumnSpan -= cellCd.SpanChangeValue;
                }
            }
            table.AddCellsByUndoDeleteColumn(tableDeleteColumnInfo.DeleteCells);

            // Forces layout before the size and selection refresh and the theme refresh, so both
            // see the restored columns.
            UpdateLayout();
            table.HandleTableSizeOrSelectionChanged();
            TableThemeManager.RefreshTableTheme(table, _swTable.Theme);
        }

        /// <summary>
        /// 重做删除入口
        /// </summary>
        /// <param name="deleteColumns">列记录</param>
        public void DeleteColmnForRedoDeleteColumn(List<int> deleteColumns)
        {
            // Redoes a column deletion from the stored column indexes through the inner table.
            table.DeleteCellByRedoDeleteColumn(deleteColumns);
        }

        public void RevertCellDocument(int rowIndex, int columnIndex, string document)
        {
            try
            {
                // The handler is detached and the flag raised so that restoring a cell document
                // from history is not recorded as a new edit.
                RemoveDocumentChangedHandler();
                _donotHandleDocumentChanged = true;
                table.RevertCellDocumentByHistory(rowIndex, columnIndex, document);
            }
            finally
            {
                _donotHandleDocumentChanged = false;
                AddDocumentChangedHandler();
            }
        }

        public void RevertTableSize(Dictionary<int, double> rowRecord,Dictionary<int, double> columnRecord, List<RowSizeRecord> records)
        {
            // Restores row sizes, then column sizes, then the row-height records, all from values
            // taken at a resize start or end.
            table.RevertTableRow(rowRecord);
            table.RevertTableColumn(columnRecord);
            table.RevertTableRowHeightRecords(records);
        }

        public void RevertAdjustTableHeight(List<RowSizeRecord> rowSizeRecordsList)
        {
            // The select bar is refreshed after the heights change.
            table.RevertTableAdjustRowHeight(rowSizeRecordsList);
            table.RefreshSelectBar();
        }

        public void RevertAdjustTableWidth(Dictionary<int, double> columnWidthDic)
        {
            // The select bar is refreshed after the widths change.
            table.RevertTableAdjustColumnWidth(columnWidthDic);
            table.RefreshSelectBar();
        }

        /// <summary>
        /// 改变行的顺序，发生在：拖拉改变行顺序
        /// redo行为，根据撤销参数信息，完成重做操作
        /// </summary>
        public void DropRowRedo(Dictionary<int, int> dropRowRecordDic)
        {
            // Delegates the reordering map to the inner table; no history is added here.
            table.RowDropRedo(dropRowRecordDic);
        }

        /// <summary>
        /// 撤销行为，根据撤销参数信息，完成模型的撤销动作
        /// </summary>
        public void DropRowUndo(Dictionary<int, int> dropRowRecordDic)
        {
            table.RowDropUndo(dropRowRecordDic);
        }

        /// <summary>
        /// 改变列的顺序 重做
        /// </summary>
        public void DropColumnRedo(Dictionary<int, int> dropRowRecordDic)
        {
            // Delegates to the inner table; the parameter carries the column map despite its name.
            table.ColumnDropRedo(dropRowRecordDic);
        }
        /// <summary>
        /// 改变列的顺序 撤销
        /// </summary>
        public void DropColumnUndo(Dictionary<int, int> dropRowRecordDic)
        {
            table.ColumnDropUndo(dropRowRecordDic);
        }
    }
}
