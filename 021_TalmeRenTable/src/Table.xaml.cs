/*
 * Hosts an editable table in a WPF UserControl: SetDataContext binds an SWTable and turns each
 * SWTableCell model into a TableCell control inside the grid named tableGrid, whose row and column
 * definitions hold the sizes. Inserting, deleting, merging, splitting and drag-reordering rows or
 * columns update the grid, the SWTable cell list and the row size records, then refresh borders,
 * select bars and theme. A TableCellSelectionService holds the selection that merge, delete and
 * insert act on. Callbacks and the history, undo and redo members let outside code record and
 * replay changes. SetDataContext must run first, because SwTable, Recorder, SizeManager and the
 * selection service are null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Table.Controls;
using TalmeRen.Table.CellSelection;
using TalmeRen.Table.SizeService;
using TalmeRen.Entity.Table;

namespace TalmeRen.Table
{
    /// <summary>
    /// table.xaml 的交互逻辑
    /// </summary>
    public partial class Table : UserControl
    {
        /// <summary>
        /// Backs Recorder as a dependency property with a null default; SetDataContext replaces the
        /// value with a new TableRowColumnRecorder each time it runs, so a recorder taken from an
        /// earlier call is no longer the one this table uses.
        /// </summary>
        public static readonly DependencyProperty RecorderProperty =
            DependencyProperty.Register("Recorder", typeof(TableRowColumnRecorder), typeof(Table), new PropertyMetadata(null));

        /// <summary>
        /// Read by InitSelectBar during SetDataContext, so it has to be set before that call for
        /// the row bar, the column bar and the select-all button to be built; SetSelectBarVisiable
        /// also returns at once when it is false.
        /// </summary>
        public bool IsShowSelectBar { get; set; }

        /// <summary>
        /// Used as MinHeight on row definitions built by InitData, InitRowColumn and InsertRow, and
        /// as the lower bound for inserted and auto-adjusted row heights; it is 0 unless set, and
        /// InitData reads it, so it must be set before SetDataContext to affect loaded rows.
        /// </summary>
        public double RowMinHeight { get; set; }

        public double ColumnMinWidth { get; set; }

        //编辑区框选按钮
        Button selectAllButton;
        /// <summary>
        /// Both select bars stay null unless InitSelectBar built them, which is why the refresh
        /// paths call them through the null-conditional operator; the select-bar handlers only run
        /// once the bars exist, because InitSelectBar wires them.
        /// </summary>
        TableRowSelectBar rowSelectBar;
        TableColumnSelectBar columnSelectBar;

        //最小列宽
        private const double MIN_COLUMN_WIDTH = 40;
        /// <summary>
        /// 最小行高
        /// </summary>
        private const double Min_ROW_HEIGHT = 40;

        /// <summary>
        /// 选择服务
        /// </summary>
        private TableCellSelectionService _selectionService;

        #region Event & Callback

        //输入事件触发
        public event TextInputEventHandler IsTextInputChangedEvent;

        /// <summary>
        /// 保存表格单元格富文本框内容变更的信息
        /// 行，列，变更前富文本，变更后富文本
        /// </summary>
        public Action<int, int, string, string> CellDocumentChangedCallback { get; set; }

        /// <summary>
        /// 拖动列排序完成回调
        /// </summary>
        public Action<Dictionary<int, int>> DropColumnCompleteCallback { get; set; }

        /// <summary>
        /// 拖动行排序完成回调
        /// </summary>
        public Action<Dictionary<int, int>> DropRowCompeleteCallback { get; set; }

        /// <summary>
        /// 表格行列记录
        /// </summary>
        public TableRowColumnRecorder Recorder
        {
            get { return (TableRowColumnRecorder)GetValue(RecorderProperty); }
            set { SetValue(RecorderProperty, value); }
        }

        /// <summary>
        /// 是否表格内容是否有底纹
        /// </summary>
        public bool HasMaskShadeCell
        {
            get
            {
                // True when at least one cell model has ShadeVisibility set to Visible; it reads
                // SwTable, so it can only be used after SetDataContext has set it.
                return SwTable.Cells.Any(a => a.ShadeVisibility == Visibility.Visible);
            }
        }

        public TableSizeManager SizeManager { get; set; }


        /// <summary>
        /// Set only by SetDataContext, where the same object also becomes DataContext;
        /// DeleteRow(int) reads the model back through DataContext rather than this property.
        /// </summary>
        public SWTable SwTable { get; private set; }

        /// <summary>
        /// The merge and unmerge callbacks receive JSON: before a merge the selected cell models,
        /// after it the new merged model; before an unmerge the selected merged model, after it the
        /// list of models that the split produced.
        /// </summary>
        public Action<string> BeforeMergeTableCells { get; set; }

        public Action<string> AfterMergeTableCells { get; set; }

        public Action<string> BeforeUnmergeTableCells { get; set; }

        public Action<string> AfterUnmergeTableCells { get; set; }

        //单元格选择发生变化事件

        public event CellSelectionChangedEventHandler CellSelectionChangedEvent;

        /// <summary>
        /// Called twice per selection change by NotifyCellSelectionChanged, first with true and
        /// whether merging is possible, then with false and whether unmerging is possible; when it
        /// is null, NotifyCellSelectionChanged also skips updating the select bars.
        /// </summary>
        public Action<bool, bool> CanMergeUnmergeCallback { get; set; }

        /// <summary>
        /// Invoked after a row is inserted from the row select bar, with the index the new row took
        /// and the height that was copied from the row previously at that index.
        /// </summary>
        public Action<int, double> InsertRowByRowSelectBarCallback { get; set; }

        /// <summary>
        /// Column counterpart of the row callback above: the index of the column inserted from the
        /// column select bar and the star width value copied from the column previously at that
        /// index.
        /// </summary>
        public Action<int, double> InsertColumnBySelectBarCallback { get; set; }

        #endregion

        #region 拖增...
        /// <summary>
        /// The table size events are raised through the public virtual OnDragTableSizeStart and
        /// OnDragTableSizeCompeleted, so code outside this class decides when a whole-table resize
        /// begins and ends.
        /// </summary>
        public event DragTableBorderCompletedEventHandler DragTableSizeStartEvent;
        public event DragTableBorderCompletedEventHandler DragTableSizeCompletedEvent;
        public event DragTableBorderCompletedEventHandler DragTableBorderCompletedEvent;
        /// <summary>
        /// The cell border start event fires from ShowDragBorderLine with (isRow, index) once a
        /// drag has been started; the end event relays DragHandler's own end event, adding nothing
        /// but the forwarding.
        /// </summary>
        public event Action<bool, int> DragTableCellBorderStartEvent;
        public event Action<bool, int, double> DragTableCellBorderEndEvent;

        public delegate void CellSelectionChangedEventHandler(object sender, List<TableCell> lstSelection);

        public delegate void TextInputEventHandler(bool isTextInput);

        /// <summary>
        /// Notifies listeners that a border drag finished and then refreshes both select bars;
        /// SetRowColumnSize calls it as well, so a programmatic size change produces the same
        /// notification as a drag.
        /// </summary>
        public virtual void OnDragTableBorderCompleted()
        {
            DragTableBorderCompletedEvent?.Invoke(this);
            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }
        public delegate void DragTableBorderCompletedEventHandler(object sender);

        public virtual void OnDragTableSizeStart()
        {
            DragTableSizeStartEvent?.Invoke(this);
        }
        /// <summary>
        /// Completion of a whole-table resize: listeners are told first, then both select bars are
        /// refreshed, the same refresh as after a border drag.
        /// </summary>
        public virtual void OnDragTableSizeCompeleted()
        {
            DragTableSizeCompletedEvent?.Invoke(this);
            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }
        #endregion
        /// <summary>
        /// Mirrors the TableCell controls currently shown: AddTableCell appends each new control
        /// and RemoveTableCell takes it out, alongside tableGrid.Children and the selection
        /// service.
        /// </summary>
        public List<TableCell> AllTableCells { get; } = new List<TableCell>();

        public Table()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters in this setup: the handlers, Recorder, SizeManager and the selection
        /// service must all exist before InitData, because InitData calls AddTableCell for each
        /// cell and AddTableCell registers every control with the selection service and wires it to
        /// this table.
        /// </summary>
        public void SetDataContext(SWTable swTable)
        {
            //绑定调整大小服务
            DataContext = swTable;

            // A new drag handler is created per call; when a table border drag ends it calls
            // ReDrawTableLine so the border overlay repaints at the new size.
            DragHandler = new TalmeRen.Table.Drag.DragTableHandler(this);
            DragHandler.TableBorderDragEndCallback = ReDrawTableLine;
            DragHandler.DragTableCellBorderEndEvent += DragHandler_DragTableCellBorderEndEvent;

            // The drop handler reports finished row and column moves back through
            // OnDropRowComplete and OnDropColumnComplete, which renumber cells and sizes.
            DropHandler = new TalmeRen.Table.Drop.DropTableHandler(this);
            DropHandler.DropRowCompleteCallback = OnDropRowComplete;
            DropHandler.DropColumnCompleteCallback = OnDropColumnComplete;
            //绑定数据到页面
            this.SwTable = swTable;
            // Recorder and SizeManager both receive this control as owner; each SetDataContext
            // call creates fresh instances rather than reusing earlier ones.
            Recorder = new TableRowColumnRecorder(this);
            SizeManager = new TableSizeManager(this);

            // Mouse selection changes reach NotifyCellSelectionChanged through this callback,
            // which fans them out to listeners, merge-state reporting and the select bars.
            _selectionService = new TableCellSelectionService(this);
            _selectionService.CellMouseSelectionChangedCallback = NotifyCellSelectionChanged;

            // Custom cell backgrounds are captured here and written back after SetTableTheme
            // below, so whatever the theme assigns, every cell marked IsCustomColor ends with the
            // brush it had on entry.
            Dictionary<SWTableCell, System.Windows.Media.Brush> dicCustomColorCell = new Dictionary<SWTableCell, Brush>();
            swTable.Cells.ForEach(a => {
                if(a.IsCustomColor)
                {
                    dicCustomColorCell[a] = a.Background;
                }
            });

            // InitData builds definitions and controls from the model; RecordTableDefinitions then
            // takes its snapshot from the built grid.
            InitData(swTable);
            Recorder.RecordTableDefinitions();

            // The border overlay is invalidated, then handed this table;
            // HandleTableSizeOrSelectionChanged records definitions again, broadcasts the current
            // selection and redraws once more.
            ReDrawTableLine();
            InitTableLine();
            InitSelectBar();
            HandleTableSizeOrSelectionChanged();

            Themes.TableThemeManager.SetTableTheme(this, SwTable.Theme);

            if (dicCustomColorCell.Any())
            {
                foreach (var cell in dicCustomColorCell)
                {
                    cell.Key.Background = cell.Value;
                }
            }
        }
        /// <summary>
        /// Pure relay from DragHandler's end event to this table's public
        /// DragTableCellBorderEndEvent with the same arguments.
        /// </summary>
        private void DragHandler_DragTableCellBorderEndEvent(bool isSetRow, int index, double changeValue)
        {
            DragTableCellBorderEndEvent?.Invoke(isSetRow, index, changeValue);
        }


        /// <summary>
        /// Fans a selection change out: listeners first, then, only when CanMergeUnmergeCallback is
        /// set, the merge and unmerge availability and the select-bar highlight. The selection
        /// service calls it for mouse changes, and HandleTableSizeOrSelectionChanged calls it after
        /// structural edits with the current selection.
        /// </summary>
        private void NotifyCellSelectionChanged(List<TableCell> selectedCells)
        {
            CellSelectionChangedEvent?.Invoke(this, selectedCells);
            if (CanMergeUnmergeCallback == null) return;
            CanMergeUnmergeCallback.Invoke(true, CheckCanMergeCells());
            CanMergeUnmergeCallback.Invoke(false, CheckCanUnmergeCell());
            OnSelectedCellChangedNotifySelectBar(selectedCells);
        }

        #region Init

        /// <summary>
        /// Rebuilds the grid from the model: recorded row and column definitions replace the
        /// existing ones only when records exist, so an empty record list keeps whatever
        /// definitions tableGrid already had. The dictionaries are walked in enumeration order and
        /// their keys are not used, so entries have to be stored in row and column order.
        /// </summary>
        private void InitData(SWTable swTable)
        {
            //行定义
            if (swTable.RowDefinitionRecords.Count > 0)
            {
                tableGrid.RowDefinitions.Clear();
                foreach (var keyValuePair in swTable.RowDefinitionRecords)
                {
                    // Rows take MinHeight from RowMinHeight and the recorded GridLength as height;
                    // columns below get only the recorded width.
                    RowDefinition row = new RowDefinition
                    {
                        MinHeight = RowMinHeight,
                        Height = keyValuePair.Value
                    };

                    tableGrid.RowDefinitions.Add(row);
                }
            }

            //列定义
            if (swTable.ColumnDefinitionRecords.Count > 0)
            {
                tableGrid.ColumnDefinitions.Clear();
                foreach (var keyValuePair in swTable.ColumnDefinitionRecords)
                {
                    ColumnDefinition column = new ColumnDefinition
                    {
                        Width = keyValuePair.Value
                    };
                    tableGrid.ColumnDefinitions.Add(column);
                }
            }

            //内容
            if (swTable.Cells.Count <= 0) return;
            AddTableCells(swTable.Cells);
        }

        /// <summary>
        /// Used on load and by the undo paths that restore deleted or merged cells; each model
        /// passes through AddTableCell, which also adds it back to SwTable.Cells when absent.
        /// </summary>
        private void AddTableCells(List<SWTableCell> tableCells)
        {
            foreach (SWTableCell swTableCell in tableCells)
            {
                AddTableCell(swTableCell);
            }
        }

        private void InitTableLine()
        {
            // Hands this table to the overlay control tableLine, which SetDataContext does once
            // after the grid is built.
            tableLine.SetTable(this);
        }
        #endregion

        public void ReDrawTableLine()
        {
            // Only invalidates the overlay so it repaints on the next render pass; no data changes
            // here.
            tableLine.InvalidateVisual();
        }

        #region 拖拽服务

        /// <summary>
        /// Public so the drag and drop handlers' own members can be reached from outside; both are
        /// replaced on each SetDataContext call.
        /// </summary>
        public Drag.DragTableHandler DragHandler;

        public Drop.DropTableHandler DropHandler;

        #endregion

        #region 外部处理
        //初始化行列数
        public void InitRowColumn(int rows, int Columns)
        {
            //添加行定义
            for (int i = 0; i < rows; i++)
            {
                // Appends rows after any existing ones, each RowMinHeight pixels high with the
                // same minimum; a RowSizeRecord for index i is created only if none exists, so
                // calling this again does not duplicate records for indices 0 to rows-1.
                tableGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RowMinHeight), MinHeight = RowMinHeight });

                //初始化最大高度记录
                if (SwTable.RowSizeRecords.All(p => p.RowIndex != i))
                {
                    SwTable.RowSizeRecords.Add(new RowSizeRecord { RowIndex = i });
                }

            }
            //添加列定义
            for (int i = 0; i < Columns; i++)
            {
                // A default ColumnDefinition has a width of 1*, so the new columns share the
                // available width equally.
                tableGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            //添加富文本框子元素
            FillCell();
            HandleTableSizeOrSelectionChanged();

            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);

            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }

        //删除行
        public Tuple<bool, TableDeleteRowInfo> DeleteRow()
        {
            // With nothing selected the result is (false, null) and nothing changes. Otherwise
            // Item1 tells the caller whether the table ends up without rows and Item2 carries what
            // an undo needs.
            if (!AnyCellSelected()) return new Tuple<bool, TableDeleteRowInfo>(false, null);
            TableDeleteRowInfo deleteInfo = new TableDeleteRowInfo();
            deleteInfo.DeleteRowInfo = new List<RowSizeRecord>();
            deleteInfo.OldHeight = SwTable.DblHeight;
            // Spanned rows are included, so a selected merged cell covering rows 2 to 4 deletes
            // all three rows.
            List<int> selectedRowNumbers = GetSelectedRowNumbers();
            // Compared with the keys of SwTable.RowDefinitionRecords: when every recorded row is
            // selected nothing is deleted and (true, null) is returned, e.g. rows {0,1,2} with all
            // three selected.
            if (SwTable.RowDefinitionRecords.All(row => selectedRowNumbers.Contains(row.Key)))
            {
                return new Tuple<bool, TableDeleteRowInfo>(true, null);
            }
            // The snapshot must come before DeleteRows because it reads each model's current RowNo
            // and RowSpan and clones the cells that are about to disappear.
            var grid = ComputeAffectedCellsBeforeDeleteRows(selectedRowNumbers);
            // DeleteRows empties selectedRowNumbers while it works and fills
            // deleteInfo.DeleteRowInfo; heights are then recomputed from content, and OldHeight
            // and NewHeight bracket the change in SwTable.DblHeight.
            DeleteRows(selectedRowNumbers, deleteInfo);
            RecomputeTableRowHeight();
            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
            rowSelectBar?.RefreshView();
            deleteInfo.DeleteCells = new List<SWTableCell>(grid.Item1);
            deleteInfo.NewHeight = SwTable.DblHeight;
            deleteInfo.BeAffectedCellDatas = grid.Item2;
            return new Tuple<bool, TableDeleteRowInfo>(tableGrid.RowDefinitions.Count == 0, deleteInfo);
        }

        /// <summary>
        /// Collects every row covered by a selected cell, counting spans: a selected cell at RowNo
        /// 2 with RowSpan 3 adds 2, 3 and 4. Duplicates are skipped and the order follows
        /// tableGrid.Children, not row order. Every child of tableGrid is expected to be a
        /// TableCell.
        /// </summary>
        private List<int> GetSelectedRowNumbers()
        {
            List<int> selectedRowNumbers = new List<int>();
            foreach (object tableChild in tableGrid.Children)
            {
                TableCell tableCell = tableChild as TableCell;
                var data = tableCell.DataContext as SWTableCell;
                if (tableCell.IsSelected)
                {
                    if (!selectedRowNumbers.Contains(data.RowNo))
                    {
                        selectedRowNumbers.Add(data.RowNo);
                    }
                    if (data.RowSpan > 1)
                    {
                        for (int i = 1; i < data.RowSpan; i++)
                        {
                            if (!selectedRowNumbers.Contains(data.RowNo + i))
                            {
                                selectedRowNumbers.Add(data.RowNo + i);
                            }
                        }
                    }
                }
            }
            return selectedRowNumbers;
        }

        /// <summary>
        /// Deletes from the highest index down so that removing a row never shifts an index still
        /// waiting in the list; e.g. {1,3} deletes 3 first, then 1. Per row, its size record is
        /// removed and later records move up by one before the grid row itself goes.
        /// </summary>
        private void DeleteRows(List<int> selectedRowNumbers, TableDeleteRowInfo deleteRowsInfo)
        {
            while (selectedRowNumbers.Count > 0)
            {
                var maxRow = selectedRowNumbers.Max();
                selectedRowNumbers.Remove(maxRow);
                //删除行高记录
                RowSizeRecord rowRecrd = Recorder.GetRecord(maxRow);
                SwTable.RowSizeRecords.Remove(rowRecrd);
                SwTable.RowSizeRecords.ForEach(p => { if (p.RowIndex > maxRow) p.RowIndex -= 1; });
                // The removed record's values are kept as a separate object in the deletion info
                // so the row's sizes can be restored later.
                deleteRowsInfo.DeleteRowInfo.Add(new RowSizeRecord()
                {
                    RowIndex = rowRecrd.RowIndex,
                    ManualSettingHeight = rowRecrd.ManualSettingHeight,
                    MaxDocumentHeight = rowRecrd.MaxDocumentHeight,
                    MaxDocumentHeightColumn = rowRecrd.MaxDocumentHeightColumn
                });
                DeleteRow(maxRow);
            }
        }

        /// <summary>
        /// 通过操作记录撤销删除行
        /// </summary>
        /// <param name="rowIndex"></param>
        public void DeleteRowByHistory(int rowIndex)
        {
            // Deletes exactly rowIndex regardless of the selection and leaves RowSizeRecords
            // alone, then recomputes content heights and refreshes the row bar.
            DeleteRow(rowIndex);
            RecomputeTableRowHeight();
            HandleTableSizeOrSelectionChanged();
            rowSelectBar?.RefreshView();
        }

        private void RecomputeTableRowHeight()
        {
            // UpdateLayout forces a synchronous measure and arrange first, so the size manager
            // reads sizes that already reflect added or removed cells; then each remaining row's
            // content-height data is recomputed in order.
            UpdateLayout();
            for (int i = 0; i < tableGrid.RowDefinitions.Count; i++)
            {
                SizeManager.SetRowMaxContentHeightData(i);
            }
        }

        // 根据行号删除行
        public void DeleteRow(int rowNo)
        {
            // The model comes from DataContext, which SetDataContext set to the same SWTable as
            // SwTable.
            var swTable = (DataContext as SWTable);
            List<TableCell> tableCellsToDelete = new List<TableCell>();
            // One pass classifies every cell by its control's RowIndex: a span that starts above
            // rowNo and reaches it shrinks by one; a cell starting at rowNo is removed when
            // single-row, otherwise it shrinks and stays; cells below move up one. Deleting row 2:
            // a cell at row 1 spanning 3 becomes span 2, a single cell at row 2 goes, a cell at
            // row 4 becomes row 3.
            foreach (object tableChild in tableGrid.Children)
            {
                TableCell tableCell = tableChild as TableCell;
                var data = tableCell.DataContext as SWTableCell;
                if (tableCell.RowIndex < rowNo)
                {
                    if (tableCell.RowSpan != 1 && (tableCell.RowIndex + tableCell.RowSpan - 1) >= rowNo)
                    {
                        if (tableCell.RowIndex + tableCell.RowSpan - 1 >= rowNo)
                        {
                            data.RowSpan -= 1;
                        }
                    }
                }
                else if (tableCell.RowIndex == rowNo)
                {
                    if (tableCell.RowSpan == 1)
                    {
                        tableCellsToDelete.Add(tableCell);
                    }
                    else
                    {
                        data.RowSpan -= 1;
                    }
                }
                else if (tableCell.RowIndex > rowNo)
                {
                    data.RowNo -= 1;
                }
            }
            // Removal waits until after the loop because changing tableGrid.Children while
            // enumerating it would invalidate the enumerator.
            foreach (TableCell item in tableCellsToDelete)
            {
                RemoveTableCell(item);
            }
            // DblHeight drops by the removed row's Height.Value, e.g. a 60-pixel row lowers it by
            // 60.
            double deleteActualHeight = -tableGrid.RowDefinitions[rowNo].Height.Value;
            tableGrid.RowDefinitions.RemoveAt(rowNo);
            swTable.DblHeight += deleteActualHeight;
        }

        //删除列
        public Tuple<bool, TableDeleteColumnInfo> DeleteColumn()
        {
            // Same contract as DeleteRow(): (false, null) with no selection, and (true, null)
            // without deleting when every recorded column is selected; otherwise Item1 reports
            // whether the grid has no rows left.
            if (!AnyCellSelected()) return new Tuple<bool, TableDeleteColumnInfo>(false, null);
            TableDeleteColumnInfo deleteColumnRecord = new TableDeleteColumnInfo();
            deleteColumnRecord.DeleteColumnWidthRecord = new Dictionary<int, double>();
            // Spanned columns are included, e.g. a selected cell at column 1 spanning 2 adds
            // columns 1 and 2.
            List<int> selectedColumnNumbers = GetSelectedColumnNumbers();
            if (SwTable.ColumnDefinitionRecords.All(row => selectedColumnNumbers.Contains(row.Key)))
            {
                return new Tuple<bool, TableDeleteColumnInfo>(true, null);
            }
            // This local tableGrid shadows the grid field, which is why the loop and the return
            // below reach the grid through this.tableGrid; the tuple holds cloned removed cells
            // and the changes for surviving cells.
            var tableGrid = ComputeAffectedCellsBeforeDeleteColumn(selectedColumnNumbers);

            // Highest index first, so each DeleteColumn call leaves the other pending indices
            // valid; each width is stored under its original column index before that column is
            // removed.
            while (selectedColumnNumbers.Count > 0)
            {
                var maxRow = selectedColumnNumbers.Max();
                //获取被删除列的宽度
                deleteColumnRecord.DeleteColumnWidthRecord.Add(maxRow, this.tableGrid.ColumnDefinitions[maxRow].Width.Value);
                DeleteColumn(maxRow);
                selectedColumnNumbers.Remove(maxRow);
            }
            // RowSizeRecords are not edited here; heights are recomputed from content for every
            // remaining row, and definitions are recorded once more after the shared refresh.
            RecomputeTableRowHeight();
            HandleTableSizeOrSelectionChanged();
            Recorder.RecordTableDefinitions();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
            //返回删除的单元格
            deleteColumnRecord.DeleteCells = tableGrid.Item1;
            deleteColumnRecord.BeAffectedCellDatas = tableGrid.Item2;

            columnSelectBar?.RefreshView();
            return new Tuple<bool, TableDeleteColumnInfo>(this.tableGrid.RowDefinitions.Count == 0, deleteColumnRecord);
        }

        /// <summary>
        /// Non-cell and unselected children are skipped; spans add every covered column once, in
        /// the order the children appear.
        /// </summary>
        private List<int> GetSelectedColumnNumbers()
        {
            List<int> selectedCoums = new List<int>();
            foreach (object tableChild in tableGrid.Children)
            {

                TableCell tableCell = tableChild as TableCell;
                if (tableCell == null || !tableCell.IsSelected)
                {
                    continue;
                }
                if (!selectedCoums.Contains(tableCell.ColumnIndex))
                {
                    selectedCoums.Add(tableCell.ColumnIndex);
                }
                if (tableCell.ColumnSpan > 1)
                {
                    for (int i = 1; i < tableCell.ColumnSpan; i++)
                    {
                        if (!selectedCoums.Contains(tableCell.ColumnIndex + i))
                        {
                            selectedCoums.Add(tableCell.ColumnIndex + i);
                        }
                    }
                }

            }
            return selectedCoums;
        }

        /// <summary>
        /// 获取 列宽度被删解的受影响的行
        /// </summary>
        /// <param name="columnNo"></param>
        /// <returns></returns>
        private List<int> GetAffectedRowNumbersByColumnNo(int columnNo)
        {
            // Rows without a size record are skipped; a row is listed only when its record names
            // columnNo as MaxDocumentHeightColumn.
            List<int> affectedRows = new List<int>();
            for (int i = 0; i < tableGrid.RowDefinitions.Count; i++)
            {
                RowSizeRecord record = Recorder.GetRecord(i);
                if (record != null && record.MaxDocumentHeightColumn == columnNo)
                {
                    affectedRows.Add(i);
                }
            }
            return affectedRows;
        }

        /// <summary>
        /// 根据操作纪录撤销删除列
        /// </summary>
        /// <param name="columnNo"></param>
        public void DeleteColumnByHistory(int columnNo)
        {
            // Deletes exactly columnNo regardless of the selection, recomputes content heights and
            // reapplies the theme with SetTableTheme rather than RefreshTableTheme.
            DeleteColumn(columnNo);
            RecomputeTableRowHeight();
            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.SetTableTheme(this, SwTable.Theme);

            columnSelectBar?.RefreshView();
        }

        // 根据列号删除列
        private void DeleteColumn(int columnNo)
        {
            // Works on the controls' ColumnIndex and ColumnSpan: cells ending before columnNo are
            // untouched, cells starting after it shift left, a multi-column cell covering it
            // shrinks by one, and a single-column cell at columnNo is removed. Deleting column 1:
            // a cell at 0 spanning 3 becomes span 2, a cell at 2 moves to 1, a single cell at 1
            // goes.
            List<TableCell> cellsToRemove = new List<TableCell>();
            foreach (TableCell tableCell in tableGrid.Children.OfType<TableCell>())
            {
                if (tableCell.ColumnIndex + tableCell.ColumnSpan - 1 >= columnNo)
                {
                    if (tableCell.ColumnIndex > columnNo)
                    {
                        tableCell.ColumnIndex -= 1;
                    }
                    else if (tableCell.ColumnSpan > 1 && columnNo >= tableCell.ColumnIndex &&
                             columnNo <= tableCell.ColumnIndex + tableCell.ColumnSpan - 1)
                    {
                        tableCell.ColumnSpan -= 1;
                    }
                    else
                    {
                        cellsToRemove.Add(tableCell);
                    }
                }
            }
            foreach (TableCell item in cellsToRemove)
            {
                RemoveTableCell(item);
            }
            cellsToRemove.Clear();
            // With star widths, the removed column's share is spread over the remaining columns
            // when the grid lays out again.
            tableGrid.ColumnDefinitions.RemoveAt(columnNo);
        }

        //向下添加一行
        public Tuple<int, double> AddRow()
        {
            // Uses the bottom row covered by the selection, or the last row when nothing is
            // selected, and inserts directly below it with that row's height; e.g. a selection
            // over rows 1 and 2 inserts at 3 with row 2's height, and (3, height) is returned.
            int rowNo = GetIndexInSelectionCells(true, true);
            double rowHeight = GetRowHeight(rowNo);
            InsertRow(rowNo + 1, rowHeight);
            return new Tuple<int, double>(rowNo + 1, rowHeight);
        }

        //向上添加一行
        public Tuple<int, double> InsertRow()
        {
            // Uses the top row of the selection, or 0 with nothing selected; the new row takes
            // that index and height and pushes the old row down.
            int rowNo = GetIndexInSelectionCells(true, false);
            double rowHeight = GetRowHeight(rowNo);
            InsertRow(rowNo, rowHeight);
            return new Tuple<int, double>(rowNo, rowHeight);
        }

        // 插入一行
        public void InsertRow(int rowNo, double rowHeight = 0)
        {
            //相应的RowSizeRecord矫正，RowIndex>=rowNo 的记录后移
            foreach (RowSizeRecord rowSizeRecord in SwTable.RowSizeRecords)
            {
                // Records at or below the insertion point move down first, so after this loop no
                // record uses rowNo and the record created at the end cannot collide.
                if (rowSizeRecord.RowIndex >= rowNo)
                {
                    rowSizeRecord.RowIndex += 1;
                }
            }
            // Collects the columns covered by a span that is stretched over the new row; no new
            // cell is created there.
            List<int> notAddCellColumns = new List<int>();
            foreach (object tableChild in tableGrid.Children)
            {
                if (!(tableChild is TableCell))
                {
                    continue;
                }
                var data = (tableChild as TableCell).DataContext as SWTableCell;
                // A cell that starts above rowNo and ends at or after it grows by one row instead
                // of getting a new cell beside it. A span starting exactly at rowNo is not
                // stretched; it is pushed down with its row. Inserting at 2: a cell at row 1
                // spanning 3 becomes span 4 and covers rows 1 to 4.
                if (data.RowSpan >= 2 && rowNo > data.RowNo && rowNo <= (data.RowNo + data.RowSpan - 1))
                {
                    data.RowSpan += 1;
                    notAddCellColumns.Add(data.ColumnNo);
                    for (int j = 1; j < data.ColumnSpan; j++)
                    {
                        notAddCellColumns.Add(data.ColumnNo + j);
                    }
                }
            }
            // Heights below RowMinHeight, including the default 0, are raised to RowMinHeight
            // before the definition is inserted.
            double rowHeightToInsert = rowHeight < RowMinHeight ? RowMinHeight : rowHeight;
            tableGrid.RowDefinitions.Insert(rowNo, new RowDefinition { MinHeight = RowMinHeight, Height = new GridLength(rowHeightToInsert) });

            // Every model at or below rowNo moves down one; this runs before the new cells are
            // created so they are not shifted themselves. Every child is treated as a TableCell
            // here.
            foreach (object tableChild in tableGrid.Children)
            {
                SWTableCell data = (tableChild as TableCell).DataContext as SWTableCell;
                if (data.RowNo >= rowNo)
                {
                    data.RowNo += 1;
                }
            }

            // One empty cell per column not covered by a stretched span, e.g. 4 columns with a
            // stretched cell over columns 1 and 2 add cells at columns 0 and 3.
            foreach (ColumnDefinition columnDefinition in tableGrid.ColumnDefinitions)
            {
                int columnNo = tableGrid.ColumnDefinitions.IndexOf(columnDefinition);
                if (notAddCellColumns.Contains(columnNo))
                {
                    continue;
                }
                SWTableCell swTableCell = new SWTableCell();
                swTableCell.RowNo = rowNo;
                swTableCell.ColumnNo = columnNo;
                AddTableCell(swTableCell);
            }

            // After the shift above no record uses rowNo, so a new record is added holding the
            // inserted height as its manual height.
            if (SwTable.RowSizeRecords.All(p => p.RowIndex != rowNo))
            {
                SwTable.RowSizeRecords.Add(new RowSizeRecord { RowIndex = rowNo, ManualSettingHeight = rowHeightToInsert });
            }
            // DblHeight grows by the height actually used, after the RowMinHeight floor.
            SwTable.DblHeight += rowHeightToInsert;

            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);

            rowSelectBar?.RefreshView();
        }

        //拖拽行开始
        private void DragResizeMouseLeftButtonDownCallback(bool isRowDragResize, int index)
        {

            // AddTableCell gives this to every cell; pressing a cell's resize edge starts a border
            // drag for that row or column.
            ShowDragBorderLine(isRowDragResize, index);


        }
        /// <summary>
        /// 行/列可拖拽线
        /// </summary>
        /// <param name="isRowDragResize"></param>
        /// <param name="index"></param>
        private void ShowDragBorderLine(bool isRowDragResize, int index)
        {
            //首先需要找到指定的最大高度的行与列
            var cells = tableGrid.Children.OfType<TableCell>();
            if (isRowDragResize)
            {
                // Index -1 means the table's top edge: the range runs from negative infinity to 20
                // pixels above row 1's top, e.g. row 1 at Y 60 allows the line up to Y 40,
                // starting at 0.
                if (index == -1)
                {
                    var rowCell = cells.FirstOrDefault(a => a.RowIndex == 1 && a.RowSpan == 1);
                    if (rowCell == null) return;

                    //获取绝对坐标
                    Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                    DragHandler.RowLineDragStarted(double.MinValue, p.Y - 20, index, 0);

                }
                else
                {
                    var rowCell = cells.FirstOrDefault(a => a.RowIndex == index && a.RowSpan == 1);
                    if (rowCell == null) return;

                    //获取绝对坐标
                    Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                    // For a row's bottom border the line may go no higher than 20 below the row's
                    // top, has no lower limit and starts at the row's bottom edge; a row at Y 100
                    // and 50 high gives minimum 120 and start 150.
                    DragHandler.RowLineDragStarted(p.Y + 20, double.MaxValue, index, p.Y + rowCell.ActualHeight);

                }
                DragTableCellBorderStartEvent?.Invoke(true, index);
            }
            else
            {
                if (index == -1)
                {
                    var rowCell = cells.FirstOrDefault(a => a.ColumnIndex == 1 && a.ColumnSpan == 1);
                    if (rowCell == null) return;

                    //获取绝对坐标
                    Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                    // Index -1 for columns means the left table edge, limited to 20 pixels left of
                    // column 1's left side.
                    DragHandler.ColumnsLineDragStarted(double.MinValue, p.X - 20, index, 0);

                }
                else if (index == tableGrid.ColumnDefinitions.Count - 1)
                {
                    // The last column's right edge may move no further left than 20 pixels past
                    // that column's left side, is unbounded to the right and starts at the grid's
                    // actual width.
                    var rowCell = cells.FirstOrDefault(a => a.ColumnIndex == index && a.ColumnSpan == 1);
                    if (rowCell == null) return;

                    //获取绝对坐标
                    Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                    DragHandler.ColumnsLineDragStarted(p.X + 20, double.MaxValue, index, tableGrid.ActualWidth);
                }
                else
                {
                    // An inner border between columns index and index+1 moves from 20 right of the
                    // left column's start to 20 left of the right column's end, starting at the
                    // right column's left edge; columns at X 0 and 100 with the second 80 wide
                    // give 20 to 160, start 100.
                    var rowCell1 = cells.FirstOrDefault(a => a.ColumnIndex == index && a.ColumnSpan == 1);
                    var rowCell2 = cells.FirstOrDefault(a => a.ColumnIndex == index + 1 && a.ColumnSpan == 1);

                    if (rowCell1 == null) return;
                    if (rowCell2 == null) return;

                    //获取绝对坐标
                    Point p1 = rowCell1.TranslatePoint(new Point(0, 0), this);
                    Point p2 = rowCell2.TranslatePoint(new Point(0, 0), this);

                    DragHandler.ColumnsLineDragStarted(p1.X + 20, p2.X + rowCell2.ActualWidth - 20, index, p2.X);
                }
                DragTableCellBorderStartEvent?.Invoke(false, index);
            }
        }

        //检查并更改行记录的内容高度信息
        private void CheckToResetRowMaxContentHeight(int rowIndex, int columnIndex)
        {
            //检查行记录最大高度的记录是否改变了，改变了就要重算
            RowSizeRecord record = Recorder.GetRecord(rowIndex);
            // Recomputes the row's content-height data only when the changed column is the one
            // recorded as MaxDocumentHeightColumn for that row.
            if (record != null && record.MaxDocumentHeightColumn == columnIndex)
            {
                SizeManager.SetRowMaxContentHeightData(rowIndex);
            }
        }

        //向右添加一列
        public Tuple<int, double> AddColumn()
        {
            // Uses the rightmost column covered by the selection, or the last column with none,
            // and inserts to its right with a copy of its Width.Value; a 2* column yields 2, so
            // the new column is 2* as well.
            int columnIndex = GetIndexInSelectionCells(false, true);
            double width = GetColumnWidth(columnIndex);

            InsertColumn(columnIndex + 1, width);
            return new Tuple<int, double>(columnIndex + 1, width);
        }

        //向左添加一列
        public Tuple<int, double> InsertColumn()
        {
            // Leftmost selected column, or 0 with nothing selected; the new column takes that
            // index and pushes the old one right.
            int columnIndex = GetIndexInSelectionCells(false, false);
            double width = GetColumnWidth(columnIndex);
            InsertColumn(columnIndex, width);
            return new Tuple<int, double>(columnIndex, width);
        }

        // 插入列
        public void InsertColumn(int columnNo, double width = 1)
        {
            //相应的RowSizeRecord矫正，MaxDocumentHeightColumn>=columnNo 的记录后移
            foreach (RowSizeRecord rowSizeRecord in SwTable.RowSizeRecords)
            {
                // Each record's MaxDocumentHeightColumn at or after columnNo moves right by one,
                // so it keeps naming the same cell after the insert.
                if (rowSizeRecord.MaxDocumentHeightColumn >= columnNo)
                {
                    rowSizeRecord.MaxDocumentHeightColumn += 1;
                }
            }
            List<int> notAddCellRows = new List<int>();
            foreach (object tableChild in tableGrid.Children)
            {
                SWTableCell data = (tableChild as TableCell).DataContext as SWTableCell;
                // A cell that starts left of columnNo and reaches it widens by one and its rows
                // get no new cell; a span starting at columnNo is pushed right instead. Inserting
                // at 2: a cell at column 1 spanning 2 becomes span 3.
                if (data.ColumnSpan >= 2 && columnNo > data.ColumnNo && columnNo <= (data.ColumnNo + data.ColumnSpan - 1))
                {
                    data.ColumnSpan += 1;
                    notAddCellRows.Add(data.RowNo);
                    for (int j = 1; j < data.RowSpan; j++)
                    {
                        notAddCellRows.Add(data.RowNo + j);
                    }
                }
            }
            // The new column uses a star width, so width is a proportion of the table width rather
            // than pixels; the default 1 makes it as wide as a 1* column.
            tableGrid.ColumnDefinitions.Insert(columnNo, new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });

            // Models at or right of columnNo move right by one before the new cells are created,
            // so the new cells are not shifted; every child is treated as a TableCell.
            foreach (object tableChild in tableGrid.Children)
            {
                SWTableCell data = (tableChild as TableCell).DataContext as SWTableCell;
                if (data.ColumnNo >= columnNo)
                {
                    data.ColumnNo += 1;
                }
            }
            // One new empty cell per row not covered by a widened span; RowSizeRecords and
            // DblHeight are not changed by a column insert.
            foreach (RowDefinition rowDefinition in tableGrid.RowDefinitions)
            {
                int rowNo = tableGrid.RowDefinitions.IndexOf(rowDefinition);
                if (notAddCellRows.Contains(rowNo))
                {
                    continue;
                }
                SWTableCell swTableCell = new SWTableCell();
                swTableCell.RowNo = rowNo;
                swTableCell.ColumnNo = columnNo;
                AddTableCell(swTableCell);
            }
            HandleTableSizeOrSelectionChanged();

            columnSelectBar?.RefreshView();

            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        //合并单元格
        public void MergeCells()
        {
            // Nothing happens unless the selection forms a full rectangle; the before callback
            // gets the selected models as JSON while they still exist, the after callback the
            // merged model.
            if (!CheckCanMergeCells()) return;
            BeforeMergeTableCells?.Invoke(GetSelectedCellsJsonString());
            SWTableCell swTableCell = MergeSelectedTableCell();
            AfterMergeTableCells?.Invoke(Utilities.JsonHelper.ToJson(swTableCell));
            HandleTableSizeOrSelectionChanged();
        }

        /// <summary>
        /// 拆分已合并的单元格
        /// </summary>
        public void UnmergeCell()
        {
            // Needs exactly one selected cell that reports IsMerged; its model is serialized
            // before the split because UnmergeSelectedCell resets its spans in place.
            if (!CheckCanUnmergeCell()) return;
            BeforeUnmergeTableCells?.Invoke(Utilities.JsonHelper.ToJson(_selectionService.SelectedDataItems[0]));
            var unMergedCells = UnmergeSelectedCell(_selectionService.SelectedCells[0]);
            AfterUnmergeTableCells?.Invoke(Utilities.JsonHelper.ToJson(unMergedCells));
            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.SetTableTheme(this, SwTable.Theme);
        }


        //按选内指定列排序
        public void OrderBy(int columnIndex, bool isAsc = true)
        {
        }

        /// <summary>
        /// 设置选择模式
        /// </summary>
        /// <param name="isItemSelected"></param>
        public void SetInSelectionMode(bool isItemSelected)
        {
            _selectionService.SetInSelectionMode(isItemSelected);
        }
        #endregion

        #region Private

        //填充富文本框
        private void FillCell()
        {
            // Row-major order: for 2 rows and 3 columns cells are added at (0,0), (0,1), (0,2),
            // (1,0), (1,1), (1,2).
            for (int i = 0; i < tableGrid.RowDefinitions.Count; i++)
            {
                for (int j = 0; j < tableGrid.ColumnDefinitions.Count; j++)
                {
                    SWTableCell swTableCell = new SWTableCell();
                    swTableCell.RowNo = i;
                    swTableCell.ColumnNo = j;
                    AddTableCell(swTableCell);
                }
            }
        }

        /// <summary>
        /// Returns a selection edge: isGetRowIndex picks rows or columns, isGetMax the far edge
        /// counting spans or the near edge. Without a selection it falls back to the last index for
        /// a maximum and 0 for a minimum. Selected cells at rows 1 and 3, the second spanning 2,
        /// give maximum 4 and minimum 1.
        /// </summary>
        private int GetIndexInSelectionCells(bool isGetRowIndex, bool isGetMax)
        {
            //无选择
            if (!AnyCellSelected())
            {
                return isGetMax ? GetMaxNo(isGetRowIndex) : 0;
            }

            //获取选中的最大行
            if (isGetRowIndex)
            {
                // The seed is 0 for a maximum and the last index for a minimum, so the first
                // selected cell always moves the value to its own edge or further.
                int maxRowIndex = isGetMax ? 0 : GetMaxNo(true);
                foreach (object tableChild in tableGrid.Children)
                {
                    TableCell tableCell = tableChild as TableCell;
                    if (!tableCell.IsSelected) continue;

                    var data = tableCell.DataContext as SWTableCell;
                    //有选中的
                    maxRowIndex = isGetMax ? Math.Max(maxRowIndex, data.RowNo + tableCell.RowSpan - 1) : Math.Min(maxRowIndex, data.RowNo);

                }

                return maxRowIndex;
            }

            //获取选中的最大列
            else
            {
                int maxColumnIndex = isGetMax ? 0 : GetMaxNo(false);
                foreach (object tableChild in tableGrid.Children)
                {
                    TableCell tableCell = tableChild as TableCell;
                    if (!tableCell.IsSelected) continue;
                    var data = tableCell.DataContext as SWTableCell;
                    //有选中的
                    maxColumnIndex = isGetMax ? Math.Max(maxColumnIndex, data.ColumnNo + tableCell.ColumnSpan - 1) : Math.Min(maxColumnIndex, data.ColumnNo);

                }

                return maxColumnIndex;
            }
        }

        public int GetMaxNo(bool isGetRowNo)
        {
            // The last valid index, or -1 when the grid has no rows or columns.
            return isGetRowNo ? this.tableGrid.RowDefinitions.Count - 1 : this.tableGrid.ColumnDefinitions.Count - 1;
        }

        /// <summary>
        /// Returns Height.Value whatever its unit; an out-of-range index, such as the -1 that
        /// GetMaxNo gives for an empty grid, is caught and yields 0, which InsertRow then raises to
        /// RowMinHeight.
        /// </summary>
        public double GetRowHeight(int rowIndex)
        {
            try
            {
                return tableGrid.RowDefinitions[rowIndex].Height.Value;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// An out-of-range index yields 1, which InsertColumn turns into a 1* column.
        /// </summary>
        public double GetColumnWidth(int columnIndex)
        {
            try
            {
                return tableGrid.ColumnDefinitions[columnIndex].Width.Value;
            }
            catch (Exception e)
            {
                return 1;
            }
        }

        //设置单元格背景色
        public Dictionary<SWTableCell,Brush> SetCellBackground(Color background)
        {
            // Recolours every selected cell and returns each model mapped to a new brush with its
            // previous colour, which can be used to restore it; IsCustomColor lets SetDataContext
            // keep the colour across theme application. The current Background is expected to be a
            // SolidColorBrush.
            Dictionary<SWTableCell, Brush> dicSelectedCellColor = new Dictionary<SWTableCell, Brush>();
            foreach (var cell in tableGrid.Children)
            {
                var item = cell as TableCell;
                if(item != null && item.IsSelected)
                {
                    var itemData = item.DataContext as SWTableCell;
                    dicSelectedCellColor.Add(itemData, new SolidColorBrush(((SolidColorBrush)itemData.Background).Color));
                    itemData.Background = new SolidColorBrush(background);
                    itemData.IsCustomColor = true;
                }
            }
            return dicSelectedCellColor;

        }

        /// <summary>
        /// 设置行高或列宽
        /// </summary>
        /// <param name="isSetRow"></param>
        /// <param name="index"></param>
        /// <param name="changeValue"></param>
        public void SetRowColumnSize(bool isSetRow, int index, double changeValue)
        {
            // Applies a size change through SizeManager, then redraws borders and raises the
            // border-drag-completed notification, which also refreshes both select bars.
            if (isSetRow)
            {
                SizeManager.RowReSized(index, changeValue);
            }
            else
            {
                SizeManager.ColumnReSized(index, changeValue);
            }
            ReDrawTableLine();
            OnDragTableBorderCompleted();
        }

        /// <summary>
        /// 根据行列号获取单元格（包括跨行列覆盖该位置的单元格）
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public TableCell GetCell(int rowIndex, int columnIndex)
        {
            // Returns the first cell that starts at the position or whose span covers it, so (2,3)
            // inside a cell at (1,2) spanning two rows and two columns returns that merged cell;
            // null when nothing covers it.
            foreach (object tableChild in tableGrid.Children)
            {
                TableCell tableCell = tableChild as TableCell;
                if (tableCell == null) continue;
                if (tableCell.RowIndex == rowIndex && tableCell.ColumnIndex == columnIndex)
                {
                    return tableCell;
                }
                bool isInRow = tableCell.RowIndex <= rowIndex && rowIndex <= tableCell.RowIndex + tableCell.RowSpan - 1;
                bool isInColumn = tableCell.ColumnIndex <= columnIndex && columnIndex <= tableCell.ColumnIndex + tableCell.ColumnSpan - 1;
                if (isInRow && isInColumn)
                {
                    return tableCell;
                }
            }
            return null;
        }

        public void SelectAllCells()
        {
            _selectionService.SelectAll();
        }

        //合并选中的单元格
        private SWTableCell MergeSelectedTableCell(SWTableCell mergedCellDataItem = null)
        {
            // Merges by rebuilding: each selected cell's XAML is parsed to a FlowDocument and
            // their blocks joined in selection order, all selected cells are removed, and one cell
            // spanning the selection's bounding box is added. When mergedCellDataItem is given, as
            // from MergeCellsByHistory, that model is reused instead of building a new one.
            List<FlowDocument> selectedFlowDocumentList = new List<FlowDocument>();
            List<SWTableCell> selectedDataItems = _selectionService.SelectedDataItems;
            // Cells with empty XmlContent produce null documents, which CombineFlowdocuments
            // skips.
            selectedDataItems.ForEach(a => selectedFlowDocumentList.Add(ToFlowDocument(a.XmlContent)));
            FlowDocument combinedDocument = CombineFlowdocuments(selectedFlowDocumentList);
            Tuple<int, int, int, int> mergeIndexData = GetMergeCellIndexData();
            // With no selection the bounding box is null and the method returns before anything is
            // removed.
            if (mergeIndexData == null) return null;
            // The combined content is serialized to XAML before any cell is removed, so it no
            // longer depends on the source documents.
            string combinedContent = XamlWriter.Save(combinedDocument);
            // Walks the children backwards so removing one does not make the loop skip the next.
            for (int i = tableGrid.Children.Count - 1; i >= 0; i--)
            {
                TableCell tableCell = tableGrid.Children[i] as TableCell;
                if (tableCell != null && tableCell.IsSelected)
                {
                    RemoveTableCell(tableCell);
                }
            }
            // Heights are recomputed after removal and before the merged cell is added.
            RecomputeTableRowHeight();
            // Spans come from the box: rows 1 to 2 and columns 0 to 2 give RowNo 1, ColumnNo 0,
            // RowSpan 2, ColumnSpan 3; the background is copied from the first selected model.
            TableCell combinedCell = CreateCombinedTableCell(mergeIndexData.Item1, mergeIndexData.Item2,
                mergeIndexData.Item3 - mergeIndexData.Item1 + 1, mergeIndexData.Item4 - mergeIndexData.Item2 + 1,
                selectedDataItems[0], combinedContent, mergedCellDataItem);
            // The merged cell is marked selected so it becomes the selection after the originals
            // were removed.
            combinedCell.IsSelected = true;
            return combinedCell.DataContext as SWTableCell;
        }

        /// <summary>
        /// Removes a cell from all four places that track it: the grid's children, SwTable.Cells,
        /// the selection service and AllTableCells; the Contains checks make a repeated call do
        /// nothing for the first two.
        /// </summary>
        private void RemoveTableCell(TableCell tableCell)
        {
            if (tableGrid.Children.Contains(tableCell))
            {
                tableGrid.Children.Remove(tableCell);
            }
            SWTableCell data = tableCell.DataContext as SWTableCell;
            if (SwTable.Cells.Contains(data))
            {
                SwTable.Cells.Remove(data);
            }
            _selectionService.RemoveTableCell(tableCell);
            AllTableCells.Remove(tableCell);
        }

        private FlowDocument ToFlowDocument(string xmlString)
        {
            // Null or empty XAML yields null; any other content must parse to a FlowDocument, or
            // the cast throws.
            if (string.IsNullOrEmpty(xmlString)) return null;
            return (FlowDocument)XamlReader.Parse(xmlString);
        }

        public FlowDocument CombineFlowdocuments(List<FlowDocument> fds)
        {
            // Documents are taken in list order and their blocks in document order, so the merged
            // text reads in selection order.
            FlowDocument combinedDocument = new FlowDocument();
            foreach (FlowDocument document in fds)
            {
                if (document == null) continue;
                foreach (Block block in document.Blocks.ToList())
                {
                    combinedDocument.Blocks.Add(block);
                }
            }
            return combinedDocument;
        }

        private TableCell CreateCombinedTableCell(int rowIndex, int columnIndex, int rowSpan, int columnSpan, SWTableCell firstSelectedSwTableCell, string textContent, SWTableCell mergedCellDataItem)
        {
            // A new model is built only when none is supplied; a supplied model keeps its own
            // position, spans and content.
            if (mergedCellDataItem == null)
            {
                mergedCellDataItem = new SWTableCell
                {
                    RowNo = rowIndex,
                    ColumnNo = columnIndex,
                    RowSpan = rowSpan,
                    ColumnSpan = columnSpan,
                    Background = firstSelectedSwTableCell.Background,
                    XmlContent = textContent
                };
            }
            return AddTableCell(mergedCellDataItem);
        }

        /// <summary>
        /// 检查选中的单元格能否合并（选中区域必须是完整的矩形）
        /// </summary>
        /// <returns></returns>
        public bool CheckCanMergeCells()
        {
            // Needs two or more selected cells. First the bounding box of all selected cells is
            // taken, spans included; then any unselected cell overlapping the box makes the merge
            // impossible. Selecting (0,0) and (1,1) gives rows 0 to 1 and columns 0 to 1, and the
            // unselected (0,1) makes the result false.
            List<TableCell> selectedCells = _selectionService.SelectedCells;
            if (selectedCells.Count < 2) return false;
            int minRow = selectedCells[0].RowIndex;
            int minColumn = selectedCells[0].ColumnIndex;
            int maxRow = selectedCells[0].RowIndex + selectedCells[0].RowSpan - 1;
            int maxColumn = selectedCells[0].ColumnIndex + selectedCells[0].ColumnSpan - 1;
            for (int i = 1; i < selectedCells.Count; i++)
            {
                TableCell cell = selectedCells[i];
                if (cell.RowIndex < minRow) minRow = cell.RowIndex;
                if (cell.ColumnIndex < minColumn) minColumn = cell.ColumnIndex;
                if (cell.RowIndex + cell.RowSpan - 1 > maxRow) maxRow = cell.RowIndex + cell.RowSpan - 1;
                if (cell.ColumnIndex + cell.ColumnSpan - 1 > maxColumn) maxColumn = cell.ColumnIndex + cell.ColumnSpan - 1;
            }
            foreach (object tableChild in tableGrid.Children)
            {
                TableCell tableCell = tableChild as TableCell;
                if (tableCell == null) continue;
                // A single-position cell only needs one check: it blocks the merge when it lies
                // inside the box and is not selected.
                if (tableCell.RowSpan == 1 && tableCell.ColumnSpan == 1)
                {
                    if (tableCell.RowIndex < minRow || tableCell.ColumnIndex < minColumn || tableCell.RowIndex > maxRow || tableCell.ColumnIndex > maxColumn || tableCell.IsSelected)
                    {
                        continue;
                    }
                    return false;
                }
                // A spanned unselected cell blocks the merge if any one of its covered positions
                // lies inside the box, so a partly overlapping merged cell is enough.
                for (int i = 0; i <= tableCell.RowSpan - 1; i++)
                {
                    for (int j = 0; j <= tableCell.ColumnSpan - 1; j++)
                    {
                        int rowIndex = tableCell.RowIndex + i;
                        int columnIndex = tableCell.ColumnIndex + j;
                        if (rowIndex >= minRow && columnIndex >= minColumn && rowIndex <= maxRow && columnIndex <= maxColumn && !tableCell.IsSelected)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public bool CheckCanUnmergeCell()
        {
            List<TableCell> selectedCells = _selectionService.SelectedCells;
            // True only for exactly one selected cell that reports IsMerged; several selected
            // merged cells give false.
            return selectedCells.Count == 1 && selectedCells[0].IsMerged;
        }

        //获取合并区域的起止行列号
        private Tuple<int, int, int, int> GetMergeCellIndexData()
        {
            // Same bounding box as CheckCanMergeCells but read from the models' RowNo and
            // ColumnNo, returned as (minRow, minColumn, maxRow, maxColumn), or null with no
            // selection.
            if (!AnyCellSelected()) return null;
            List<SWTableCell> selectedDataItems = _selectionService.SelectedDataItems;
            int minRow = selectedDataItems[0].RowNo;
            int minColumn = selectedDataItems[0].ColumnNo;
            int maxRow = selectedDataItems[0].RowNo + selectedDataItems[0].RowSpan - 1;
            int maxColumn = selectedDataItems[0].ColumnNo + selectedDataItems[0].ColumnSpan - 1;
            for (int i = 1; i < selectedDataItems.Count; i++)
            {
                SWTableCell data = selectedDataItems[i];
                if (data.RowNo < minRow) minRow = data.RowNo;
                if (data.ColumnNo < minColumn) minColumn = data.ColumnNo;
                if (data.RowNo + data.RowSpan - 1 > maxRow) maxRow = data.RowNo + data.RowSpan - 1;
                if (data.ColumnNo + data.ColumnSpan - 1 > maxColumn) maxColumn = data.ColumnNo + data.ColumnSpan - 1;
            }
            return new Tuple<int, int, int, int>(minRow, minColumn, maxRow, maxColumn);
        }

        //拆分单元格，返回拆分后的所有单元格数据
        private List<SWTableCell> UnmergeSelectedCell(TableCell tableCell)
        {
            // Splits in place: the merged cell keeps its content and becomes 1×1 at its top-left,
            // and a new empty cell is added for every other covered position. A 2×3 cell adds 5
            // cells; the returned list starts with the original model, followed by the new ones
            // row by row.
            List<SWTableCell> unmergedCells = new List<SWTableCell>();
            for (int i = 0; i < tableCell.RowSpan; i++)
            {
                int rowIndex = tableCell.RowIndex + i;
                for (int j = 0; j < tableCell.ColumnSpan; j++)
                {
                    if (i == 0 && j == 0) continue;
                    int columnIndex = tableCell.ColumnIndex + j;
                    unmergedCells.Add(CreateCellForUnmergeOperation(rowIndex, columnIndex));
                }
            }
            // The spans are reset only after the loop, because the loop reads the control's
            // RowSpan and ColumnSpan to know which positions to fill.
            tableCell.RowSpan = 1;
            tableCell.ColumnSpan = 1;
            unmergedCells.Insert(0, tableCell.DataContext as SWTableCell);
            RecomputeTableRowHeight();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
            return unmergedCells;
        }

        private SWTableCell CreateCellForUnmergeOperation(int rowIndex, int columnIndex)
        {
            SWTableCell swTableCell = new SWTableCell { RowNo = rowIndex, ColumnNo = columnIndex };
            AddTableCell(swTableCell);
            return swTableCell;
        }

        public string GetSelectedCellsJsonString()
        {
            return Utilities.JsonHelper.ToJson(_selectionService.SelectedDataItems);
        }

        private void HandleCellContentHeightChanged(int rowIndex, int rowSpan, int columnIndex, double newHeight)
        {
            // Sums the actual heights of the rows the cell spans and passes the difference to the
            // size manager after adding 20 to the content height; content 70 in a row 80 high
            // gives 70 + 20 - 80 = 10.
            double rowHeight = 0;
            int count = rowIndex + rowSpan - 1;
            for (int i = rowIndex; i <= count; i++)
            {
                rowHeight += tableGrid.RowDefinitions[i].ActualHeight;
            }

            double change = newHeight + 20 - rowHeight;

            SizeManager.HandleDocumentHeightChanged(rowIndex, rowSpan, columnIndex, change);
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();

        }

        /// <summary>
        /// 编辑框文档内容高度发生变更
        /// </summary>
        /// <param name="tableCell"></param>
        /// <param name="changeValue"></param>
        private void HandleCellContentHeightChanged1(TableCell tableCell, double changeValue)
        {
            // AddTableCell wires this to every cell; when SizeManager reports no change, nothing
            // is recorded, redrawn or refreshed.
            if (!SizeManager.HandleDocumentHeightChanged1(tableCell, changeValue))
            {
                return;
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            if (!(rowSelectBar is null))
            {
                rowSelectBar.RefreshView();
            }
        }

        //当光标从单元格边沿移出后的路由处理
        private bool HandleMoveCellFocus(TableCell cell, MoveCellFocusType type)
        {
            // Called by a cell when the caret leaves one of its edges; returns false at the table
            // border in that direction or for another type, and true when a neighbour was looked
            // up.
            switch (type)
            {
                case MoveCellFocusType.Left: return MoveCellFocusLeft(cell);
                case MoveCellFocusType.Right: return MoveCellFocusRight(cell);
                case MoveCellFocusType.Up: return MoveCellFocusUp(cell);
                case MoveCellFocusType.Down: return MoveCellFocuDown(cell);

            }

            return false;
        }

        private bool MoveCellFocusLeft(TableCell cell)
        {
            if (cell.ColumnIndex == 0)
            {
                return false;
            }
            // GetCell resolves merged cells, so moving left into a cell spanning several columns
            // finds that cell.
            TableCell newCell = GetCell(cell.RowIndex, cell.ColumnIndex - 1);
            FocusTerminalCellRichTextBox(newCell);
            return true;
        }

        private bool MoveCellFocusRight(TableCell cell)
        {
            // The neighbour is looked up one column past the cell's last spanned column, so
            // leaving a 2-wide cell at column 1 lands on column 3, in the cell's top row.
            int maxIndex = cell.ColumnIndex + cell.ColumnSpan - 1;
            if (cell.ColumnIndex == tableGrid.ColumnDefinitions.Count - 1)
            {
                return false;
            }
            TableCell newCell = GetCell(cell.RowIndex, maxIndex + 1);
            FocusTerminalCellRichTextBox(newCell);
            return true;
        }

        private bool MoveCellFocusUp(TableCell cell)
        {
            if (cell.RowIndex == 0)
            {
                return false;
            }
            // The neighbour is looked up in the row above, at the cell's first column.
            TableCell newCell = GetCell(cell.RowIndex - 1, cell.ColumnIndex);
            FocusTerminalCellRichTextBox(newCell);
            return true;
        }

        private bool MoveCellFocuDown(TableCell cell)
        {
            // The neighbour is looked up one row past the cell's last spanned row, at its first
            // column.
            int maxIndex = cell.RowIndex + cell.RowSpan - 1;
            if (cell.RowIndex == tableGrid.RowDefinitions.Count - 1)
            {
                return false;
            }
            TableCell newCell = GetCell(maxIndex + 1, cell.ColumnIndex);
            FocusTerminalCellRichTextBox(newCell);
            return true;
        }

        //将光标移动到指定单元格的富文本框中
        private void FocusTerminalCellRichTextBox(TableCell cell)
        {
            // Makes the target the only selection, then calls the selection callback directly so
            // listeners and select bars update as for a mouse selection, and finally focuses the
            // cell's content.
            if (cell == null) return;
            _selectionService.SingleSelect(cell);
            _selectionService.CellMouseSelectionChangedCallback(new List<TableCell>() { cell });
            cell.FocusContentControlByDirectionKey();
        }

        public void MergeCellsByHistory(List<SWTableCell> swTableCellsBeMerge, SWTableCell mergedSwTableCell)
        {
            // Replays a merge: clears the selection, reselects each cell whose model matches a
            // recorded cell by position and spans, then merges into the recorded merged model.
            // Recorded cells with no match are skipped, so only the cells found are merged.
            var tableCells = tableGrid.Children.OfType<TableCell>().ToList();
            tableCells.ForEach(a => a.IsSelected = false);
            foreach (SWTableCell swTableCell in swTableCellsBeMerge)
            {
                TableCell tableCell = tableCells.FirstOrDefault(a =>
                {
                    var data = a.DataContext as SWTableCell;
                    return data.RowNo == swTableCell.RowNo
                           && data.ColumnNo == swTableCell.ColumnNo
                           && data.RowSpan == swTableCell.RowSpan
                           && data.ColumnSpan == swTableCell.ColumnSpan;
                });
                if(tableCell != null)
                    tableCell.IsSelected = true;
            }
            MergeSelectedTableCell(mergedSwTableCell);
            HandleTableSizeOrSelectionChanged();
        }

        public void RestoreMergedCells(List<SWTableCell> swTableCellsBeMerged, SWTableCell mergedSwTableCell)
        {
            // Reverses a merge: removes the cell matching the merged model's position and spans,
            // recomputes heights, then adds the recorded original cells back.
            var tableCell = tableGrid.Children.OfType<TableCell>().ToList().FirstOrDefault(a =>
            {
                var data = a.DataContext as SWTableCell;
                return data.RowNo == mergedSwTableCell.RowNo
                    && data.ColumnNo == mergedSwTableCell.ColumnNo
                    && data.RowSpan == mergedSwTableCell.RowSpan
                    && data.ColumnSpan == mergedSwTableCell.ColumnSpan;
            });
            if (tableCell != null)
            {
                RemoveTableCell(tableCell);
            }
            RecomputeTableRowHeight();
            AddTableCells(swTableCellsBeMerged);
            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        /// <summary>
        /// 获取表格实际控件
        /// </summary>
        /// <returns></returns>
        public FrameworkElement GetActualTableControl()
        {
            // Returns the element gridTable, not tableGrid, which holds the cells.
            return gridTable;
        }

        private TableCell AddTableCell(SWTableCell swTableCell)
        {
            // Every cell reaches the screen through here: the model joins SwTable.Cells unless
            // already present, a control is built with this table as owner, its callbacks are
            // wired, and it is registered with the selection service, AllTableCells and tableGrid.
            if (!SwTable.Cells.Contains(swTableCell))
            {
                SwTable.Cells.Add(swTableCell);
            }
            TableCell tableCell = new TableCell(swTableCell, this);
            tableCell.DragResizeMouseLeftButtonDownCallback = DragResizeMouseLeftButtonDownCallback;

            tableCell.DocumentChangedCallback = OnCellDocumentChanged;
            tableCell.MoveCellFocusCallBack = HandleMoveCellFocus;
            tableCell.DocumenttHeightChangedCallback1 = HandleCellContentHeightChanged1;

            // Each control gets its own handler that forwards its text-input changes to this
            // table's IsTextInputChangedEvent.
            tableCell.IsTextInputChangedEvent += b =>
            {
                IsTextInputChangedEvent?.Invoke(b);
            };

            _selectionService.AddTableCell(tableCell);
            AllTableCells.Add(tableCell);
            tableGrid.Children.Add(tableCell);

            return tableCell;
        }
        /// <summary>
        /// 获取有没选中
        /// </summary>
        /// <returns></returns>
        public bool AnyCellSelected()
        {
            return _selectionService.HasSelectedCells;
        }

        /// <summary>
        /// 获取已选择的单元
        /// </summary>
        /// <returns></returns>
        public List<TableCell> GetSelectedCells()
        {
            return _selectionService.SelectedCells;
        }
        public List<SWTableCell> GetSelectedCellDataItems()
        {
            return _selectionService.SelectedDataItems;
        }

        //表格选择变化后，处理表格内容
        public void HandleTableSizeOrSelectionChanged()
        {
            // Shared refresh after structural edits: snapshot the definitions, rebroadcast the
            // current selection, which also updates merge state and the select bars, then redraw
            // borders. It does not reapply the theme.
            Recorder.RecordTableDefinitions();
            NotifyCellSelectionChanged(_selectionService.SelectedCells);
            ReDrawTableLine();
        }

        //表格单元文档内容改变触发
        private void OnCellDocumentChanged(int rowIndex, int columnIndex, string oldDocument, string newDocument)
        {
            CellDocumentChangedCallback?.Invoke(rowIndex, columnIndex, oldDocument, newDocument);
        }

        #endregion

        #region 发送至客户端命令

        /// <summary>
        /// 撤销删除行的操作时增加单元格
        /// </summary>
        /// <param name="cellDatas"></param>
        public void AddCellByUndoDeleteRow(List<SWTableCell> cellDatas)
        {
            // Adds saved models back as new controls; AddTableCell returns them to SwTable.Cells
            // as well.
            AddTableCells(cellDatas);
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
        }

        /// <summary>
        /// 撤销删除行的操作时增加行
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="height"></param>
        public void InsertRowDefinition(int rowIndex, double height)
        {
            // Inserts a pixel-high row without MinHeight; unlike InsertRow it adds no cells,
            // shifts no models or records and leaves DblHeight unchanged.
            tableGrid.RowDefinitions.Insert(rowIndex, new RowDefinition { Height = new GridLength(height) });

            ReDrawTableLine();
            rowSelectBar?.RefreshView();
        }

        /// <summary>
        /// 客户端传回操作，重做删除行动作
        /// </summary>
        /// <param name="deleteRows"></param>
        public void DeleteCellByRedoDeleteRow(List<int> deleteRows)
        {
            // Replays a deletion from the highest index down; here the grid row is removed before
            // its size record, and the list passed in is empty when the loop ends.
            while (deleteRows.Count > 0)
            {
                var maxRow = deleteRows.Max();
                DeleteRow(maxRow);
                deleteRows.Remove(maxRow);
                //删除行高记录
                RowSizeRecord rowRecrd = Recorder.GetRecord(maxRow);
                SwTable.RowSizeRecords.Remove(rowRecrd);
                SwTable.RowSizeRecords.ForEach(p => { if (p.RowIndex > maxRow) p.RowIndex -= 1; });
            }

            RecomputeTableRowHeight();
            HandleTableSizeOrSelectionChanged();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);

            rowSelectBar?.RefreshView();
        }

        /// <summary>
        /// 撤销删除列的操作时增加单元格
        /// </summary>
        /// <param name="cellDatas"></param>
        public void AddCellsByUndoDeleteColumn(List<SWTableCell> cellDatas)
        {
            // Adds saved models back as new controls for a restored column and refreshes the
            // column bar.
            AddTableCells(cellDatas);
            ReDrawTableLine();
            columnSelectBar?.RefreshView();
        }

        /// <summary>
        /// 撤销删除列的操作时增加列
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="widthStart"></param>
        public void InsertColumnDefinition(int columnIndex, double widthStart)
        {
            // Inserts a star-width column without moving any cell or record and without refreshing
            // the select bars.
            tableGrid.ColumnDefinitions.Insert(columnIndex, new ColumnDefinition { Width = new GridLength(widthStart, GridUnitType.Star) });
            ReDrawTableLine();
        }

        /// <summary>
        /// 客户端传回操作，重做删除列动作
        /// </summary>
        /// <param name="deleteColumns"></param>
        public void DeleteCellByRedoDeleteColumn(List<int> deleteColumns)
        {
            // Deletes from the highest index down; records whose MaxDocumentHeightColumn was a
            // deleted column get height 0 and column 0, and the other records keep their column
            // values.
            while (deleteColumns.Count > 0)
            {
                var maxRow = deleteColumns.Max();
                DeleteColumn(maxRow);
                deleteColumns.Remove(maxRow);

                SwTable.RowSizeRecords.ForEach(p =>
                {
                    if (p.MaxDocumentHeightColumn == maxRow)
                    {
                        p.MaxDocumentHeight = 0;
                        p.MaxDocumentHeightColumn = 0;
                    }
                });
            }
            HandleTableSizeOrSelectionChanged();
            ReDrawTableLine();
            columnSelectBar?.RefreshView();
        }

        /// <summary>
        /// 获取删除行前收到影响的表格的单元格
        /// </summary>
        /// <param name="deleteRowNumbers"></param>
        /// <returns></returns>
        private Tuple<List<SWTableCell>, List<Entity.Table.Structs.BeAffectedCellData>> ComputeAffectedCellsBeforeDeleteRows(List<int> deleteRowNumbers)
        {
            // Classifies every model against the range from the lowest to the highest deleted row
            // and returns clones of the cells that vanish plus a change entry for each surviving
            // cell at or beyond that range. Each entry holds (true for rows, row, column, and two
            // signed values that depend on the case below).
            List<SWTableCell> cellDatas = new List<SWTableCell>();
            List<Entity.Table.Structs.BeAffectedCellData> affectedCellDatas = new List<Entity.Table.Structs.BeAffectedCellData>();
            int minIndex = deleteRowNumbers.Min();
            int maxIndex = deleteRowNumbers.Max();
            //先处理所有的单元格
            foreach (SWTableCell cellData in SwTable.Cells)
            {
                int cellMaxIndex = cellData.RowNo + cellData.RowSpan - 1;

                //cell不受影响
                if (cellData.RowNo < minIndex)
                {
                    //cell只受被删区域的影响，合计删除数
                    if (cellMaxIndex >= minIndex)
                    {
                        // Counts deleted rows at or above the cell's last row, e.g. the cell at
                        // row 1 ending at 3 gives -2.
                        int affectedCounts = deleteRowNumbers.Count(a => a <= cellMaxIndex);
                        if (affectedCounts > 0)
                        {
                            affectedCellDatas.Add(new Entity.Table.Structs.BeAffectedCellData(true, cellData.RowNo, cellData.ColumnNo, 0, -affectedCounts));
                        }
                    }
                }
                //cell是被删区域的一部分
                else if (cellData.RowNo >= minIndex && cellData.RowNo <= maxIndex)
                {
                    //cell完全被删除
                    if (cellMaxIndex <= maxIndex)
                    {
                        // A copy is stored because the model itself leaves SwTable.Cells when its
                        // row is deleted.
                        cellDatas.Add(cellData.Clone(false) as SWTableCell);
                    }
                    //只有头部被删除
                    else
                    {
                        // For a head-deleted cell at row 3 ending at 5 the values are 2 - 3 = -1
                        // and 3 - 5 = -2.
                        Entity.Table.Structs.BeAffectedCellData data =
                            new Entity.Table.Structs.BeAffectedCellData(true, cellData.RowNo, cellData.ColumnNo, minIndex - cellData.RowNo, maxIndex - cellMaxIndex);
                        affectedCellDatas.Add(data);
                    }
                }
                //不受影响
                else
                {
                    // Every cell after the range gets minus the number of deleted rows, e.g. -2
                    // for two rows.
                    Entity.Table.Structs.BeAffectedCellData data = new Entity.Table.Structs.BeAffectedCellData(true, cellData.RowNo, cellData.ColumnNo, -deleteRowNumbers.Count, 0);
                    affectedCellDatas.Add(data);
                }
            }
            return new Tuple<List<SWTableCell>, List<Entity.Table.Structs.BeAffectedCellData>>(cellDatas, affectedCellDatas);

        }

        /// <summary>
        /// 获取删除列前收到影响的表格的单元格
        /// </summary>
        /// <param name="deleteColumnNumbers"></param>
        /// <returns></returns>
        public Tuple<List<SWTableCell>, List<Entity.Table.Structs.BeAffectedCellData>> ComputeAffectedCellsBeforeDeleteColumn(List<int> deleteColumnNumbers)
        {
            // Column counterpart of the row classification, using ColumnNo and ColumnSpan and
            // false as the first value of each entry.
            List<SWTableCell> cellDatas = new List<SWTableCell>();
            List<Entity.Table.Structs.BeAffectedCellData> affectedCellDatas = new List<Entity.Table.Structs.BeAffectedCellData>();
            int minIndex = deleteColumnNumbers.Min();
            int maxIndex = deleteColumnNumbers.Max();
            //先处理所有的单元格
            foreach (SWTableCell cellData in SwTable.Cells)
            {
                int cellMaxColumnIndex = cellData.ColumnNo + cellData.ColumnSpan - 1;

                //cell不受影响
                if (cellData.ColumnNo < minIndex)
                {
                    //cell只受被删区域的影响，合计删除数
                    if (cellMaxColumnIndex >= minIndex)
                    {
                        int affectedCounts = deleteColumnNumbers.Count(a => a <= cellMaxColumnIndex);
                        if (affectedCounts > 0)
                        {
                            affectedCellDatas.Add(new Entity.Table.Structs.BeAffectedCellData(false, cellData.RowNo, cellData.ColumnNo, 0, -affectedCounts));
                        }
                    }
                }
                //cell是被删区域的一部分
                else if (cellData.ColumnNo >= minIndex && cellData.ColumnNo <= maxIndex)
                {
                    //cell完全被删除
                    if (cellMaxColumnIndex <= maxIndex)
                    {
                        cellDatas.Add(cellData.Clone(false) as SWTableCell);
                    }
                    //只有头部被删除
                    else
                    {
                        Entity.Table.Structs.BeAffectedCellData data =
                            new Entity.Table.Structs.BeAffectedCellData(false, cellData.RowNo, cellData.ColumnNo, minIndex - cellData.ColumnNo, maxIndex - cellMaxColumnIndex);
                        affectedCellDatas.Add(data);
                    }
                }
                //不受影响
                else
                {
                    Entity.Table.Structs.BeAffectedCellData data = new Entity.Table.Structs.BeAffectedCellData(false, cellData.RowNo, cellData.ColumnNo, -deleteColumnNumbers.Count, 0);
                    affectedCellDatas.Add(data);
                }
            }
            return new Tuple<List<SWTableCell>, List<Entity.Table.Structs.BeAffectedCellData>>(cellDatas, affectedCellDatas);
        }


        /// <summary>
        /// 判断表格单元格是不是在被删除的行里
        /// </summary>
        /// <param name="index"></param>
        /// <param name="span"></param>
        /// <param name="deleteIndexList"></param>
        /// <returns></returns>
        private bool IsCellBeDeleteInRow(int index, int span, List<int> deleteIndexList)
        {
            //单元格的首行没有被刷选删除
            if (!deleteIndexList.Contains(index))
            {
                // True only when the first row and every row of the span are in the list, e.g.
                // index 2 with span 2 is true for {2,3} and false for {2}.
                return false;
            }
            bool isAllDeleted = true;
            //遍历它包含的所有行，有任意一个没被删除的就不被删除
            for (int i = 0; i < span; i++)
            {
                if (!deleteIndexList.Contains(index + i))
                {
                    isAllDeleted = false;
                    break;
                }
            }
            return isAllDeleted;
        }

        /// <summary>
        /// 根据操作纪录撤销合并单元格的文本内容
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="document"></param>
        public void RevertCellDocumentByHistory(int rowIndex, int columnIndex, string document)
        {
            //查找目标单元格并执行操作
            var cell = GetCell(rowIndex, columnIndex);
            // GetCell resolves a position inside a merged cell to that cell; with no cell there
            // nothing happens.
            cell?.SetDocument(document);
        }

        /// <summary>
        /// 设置单元格垂直对齐
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="vAlign"></param>
        public void SetCellContentVAlign(int rowIndex, int columnIndex, VerticalAlignment vAlign)
        {
            //查找目标单元格并执行操作
            var cell = GetCell(rowIndex, columnIndex);
            // Same lookup as above; the alignment is applied to whichever cell covers the
            // position.
            cell?.SetVerticalContentAlign(vAlign);
        }


        /// <summary>
        /// 进行行高调整操作后，根据调整行做还原操作
        /// </summary>
        /// <param name="rowHeightRecord">里面键值对key为行号(从0开始)，value为行高</param>
        public void RevertTableRow(Dictionary<int, double> rowHeightRecord)
        {
            foreach (var keyValuePair in rowHeightRecord)
            {
                // Heights are restored as pixel lengths and RowSizeRecords are left untouched;
                // every key must be a valid row index.
                tableGrid.RowDefinitions[keyValuePair.Key].Height = new GridLength(keyValuePair.Value, GridUnitType.Pixel);
            }
            Recorder.RecordTableDefinitions();
        }

        /// <summary>
        /// 进行列宽调整操作后，根据调整列做还原操作
        /// </summary>
        /// <param name="columnWidthRecord">里面键值对key为列号(从0开始)，value为列宽</param>
        public void RevertTableColumn(Dictionary<int, double> columnWidthRecord)
        {
            foreach (var keyValuePair in columnWidthRecord)
            {
                // Restores star widths but, unlike RevertTableAdjustColumnWidth, does not record
                // definitions or refresh the bars.
                tableGrid.ColumnDefinitions[keyValuePair.Key].Width = new GridLength(keyValuePair.Value, GridUnitType.Star);
            }
        }

        /// <summary>
        /// 撤销行高还原行操作
        /// </summary>
        /// <param name="records"></param>
        public void RevertTableRowHeightRecords(List<RowSizeRecord> records)
        {
            foreach (RowSizeRecord item in records)
            {
                // Copies saved values into the existing records matched by row index; saved
                // records without a match are ignored, and grid heights are not changed here.
                var hisrecord = SwTable.RowSizeRecords.Find(data => data.RowIndex == item.RowIndex);
                if (hisrecord != null)
                {
                    hisrecord.ManualSettingHeight = item.ManualSettingHeight;
                    hisrecord.MaxDocumentHeightColumn = item.MaxDocumentHeightColumn;
                    hisrecord.MaxDocumentHeight = item.MaxDocumentHeight;
                }
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        /// <summary>
        /// 根据操作纪录撤销行高调整操作
        /// </summary>
        /// <param name="rowSizeRecordList"></param>
        public void RevertTableAdjustRowHeight(List<RowSizeRecord> rowSizeRecordList)
        {
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                var savedRecord = rowSizeRecordList.FirstOrDefault(p => p.RowIndex == rowIndex);
                if (savedRecord != null)
                {
                    // A restored row gets the larger of its manual and content heights, e.g.
                    // manual 40 and content 65 give 65 pixels; every saved row needs a matching
                    // table record, since First throws otherwise.
                    rd.Height = new GridLength(Math.Max(savedRecord.ManualSettingHeight, savedRecord.MaxDocumentHeight));
                    var tableRecord = SwTable.RowSizeRecords.First(p => p.RowIndex == rowIndex);
                    tableRecord.ManualSettingHeight = savedRecord.ManualSettingHeight;
                    tableRecord.MaxDocumentHeight = savedRecord.MaxDocumentHeight;
                    tableRecord.MaxDocumentHeightColumn = savedRecord.MaxDocumentHeightColumn;
                }
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }

        /// <summary>
        /// 根据操作纪要撤销列宽度调整操作
        /// </summary>
        /// <param name="columnWidthDic"></param>
        public void RevertTableAdjustColumnWidth(Dictionary<int, double> columnWidthDic)
        {
            foreach (ColumnDefinition rd in tableGrid.ColumnDefinitions)
            {
                int colIndex = tableGrid.ColumnDefinitions.IndexOf(rd);
                // Every column index must be a key of columnWidthDic; widths are set as star
                // values.
                rd.Width = new GridLength(columnWidthDic[colIndex], GridUnitType.Star);
            }
            Recorder.RecordTableDefinitions();
            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }

        /// <summary>
        /// 撤销拖拽行操作
        /// </summary>
        /// <param name="rowDropRecordDic">key为拖拽前的行号，value为拖拽后的行号</param>
        public void RowDropUndo(Dictionary<int, int> rowDropRecordDic)
        {
            //接收到开始坐标和新的坐标
            Dictionary<int, GridLength> rowHeightDic = new Dictionary<int, GridLength>();
            // Undoes a row move given old-to-new indices: heights are snapshotted first so later
            // assignments read pre-undo values, then records, definitions and models are each
            // mapped back through the key whose value equals the current index. With {0→1, 1→0,
            // 2→2} rows 0 and 1 swap heights and cells back.
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                rowHeightDic.Add(rowIndex, tableGrid.RowDefinitions[rowIndex].Height);
            }
            //需要排除旧的高度
            foreach (var rowRecord in SwTable.RowSizeRecords)
            {
                // First throws unless every current index appears as a value, so the map must
                // cover every row.
                var item = rowDropRecordDic.First(p => p.Value == rowRecord.RowIndex);
                rowRecord.RowIndex = item.Key;
            }
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                KeyValuePair<int, int> pair = rowDropRecordDic.First(p => p.Value == rowIndex);
                rd.Height = rowHeightDic[pair.Key];
            }
            foreach (var cell in SwTable.Cells)
            {
                var item = rowDropRecordDic.First(p => p.Value == cell.RowNo);
                cell.RowNo = item.Key;
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        /// <summary>
        /// 重做拖拽行操作
        /// </summary>
        /// <param name="rowDropRecordDic"></param>
        public void RowDropRedo(Dictionary<int, int> rowDropRecordDic)
        {
            //接收到开始坐标和新的坐标
            Dictionary<int, GridLength> rowHeightDic = new Dictionary<int, GridLength>();
            // Redo uses the map forward: records and models take their new index straight from the
            // dictionary, and the definition at index i takes the snapshot height stored under
            // rowDropRecordDic[i].
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                rowHeightDic.Add(rowIndex, tableGrid.RowDefinitions[rowIndex].Height);
            }
            foreach (var rowRecord in SwTable.RowSizeRecords)
            {
                rowRecord.RowIndex = rowDropRecordDic[rowRecord.RowIndex];
            }
            //需要排除旧的高度
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                rd.Height = rowHeightDic[rowDropRecordDic[rowIndex]];
            }
            foreach (var cell in SwTable.Cells)
            {
                cell.RowNo = rowDropRecordDic[cell.RowNo];
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        /// <summary>
        /// 撤销拖拽列操作
        /// </summary>
        /// <param name="columnDropRecordDic"></param>
        public void ColumnDropUndo(Dictionary<int, int> columnDropRecordDic)
        {
            // Column undo with early exits: when an index needed by the records, definitions or
            // models is missing from the map's values, the method returns at that point, keeping
            // the changes made so far and skipping the refresh.
            Dictionary<int, GridLength> columnWidthDic = new Dictionary<int, GridLength>();
            foreach (ColumnDefinition rd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(rd);

                if (columnIndex < 0)
                {
                    return;
                }
                columnWidthDic.Add(columnIndex, tableGrid.ColumnDefinitions[columnIndex].Width);
            }
            foreach (var rowRecord in SwTable.RowSizeRecords)
            {
                // Only records whose MaxDocumentHeightColumn is a key of the map are remapped;
                // others keep their value.
                if (columnDropRecordDic.Keys.Contains(rowRecord.MaxDocumentHeightColumn))
                {
                    if (!columnDropRecordDic.ContainsValue(rowRecord.MaxDocumentHeightColumn))
                    {
                        return;
                    }
                    var item = columnDropRecordDic.First(p => p.Value == rowRecord.MaxDocumentHeightColumn);
                    rowRecord.MaxDocumentHeightColumn = item.Key;
                }
            }
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                if (!columnDropRecordDic.ContainsValue(columnIndex))
                {
                    return;
                }
                KeyValuePair<int, int> pair = columnDropRecordDic.First(p => p.Value == columnIndex);
                cd.Width = columnWidthDic[pair.Key];
            }
            foreach (var cell in SwTable.Cells)
            {
                if (!columnDropRecordDic.ContainsValue(cell.ColumnNo))
                {
                    return;
                }
                var item = columnDropRecordDic.First(p => p.Value == cell.ColumnNo);
                cell.ColumnNo = item.Key;
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        /// <summary>
        /// 重做拖拽列操作
        /// </summary>
        /// <param name="columnDropRecordDic"></param>
        public void ColumnDropRedo(Dictionary<int, int> columnDropRecordDic)
        {
            // Column redo maps forward like RowDropRedo; records are remapped only when their
            // column is a key of the map, while every definition index and model ColumnNo must be
            // a key.
            Dictionary<int, GridLength> columnWidthDic = new Dictionary<int, GridLength>();
            foreach (ColumnDefinition rd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(rd);
                columnWidthDic.Add(columnIndex, tableGrid.ColumnDefinitions[columnIndex].Width);
            }
            foreach (var rowRecord in SwTable.RowSizeRecords)
            {
                if (columnDropRecordDic.Keys.Contains(rowRecord.MaxDocumentHeightColumn))
                {
                    rowRecord.MaxDocumentHeightColumn = columnDropRecordDic[rowRecord.MaxDocumentHeightColumn];
                }
            }
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                cd.Width = columnWidthDic[columnDropRecordDic[columnIndex]];
            }
            foreach (var cell in SwTable.Cells)
            {
                cell.ColumnNo = columnDropRecordDic[cell.ColumnNo];
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }

        private void InitSelectBar()
        {

            // Builds the select-bar layer only when IsShowSelectBar is true; both bars are looked
            // up by resource key and must resolve to the bar types, or the casts give null.
            if (!IsShowSelectBar) return;

            rowSelectBar = FindResource("rowSelectBar") as TableRowSelectBar;
            columnSelectBar = FindResource("columnSelectBar") as TableColumnSelectBar;

            // A new canvas holds both bars and the select-all button; inserting it first in
            // plTableLine puts it beneath the panel's later children in drawing order.
            Canvas canvas = new Canvas
            {
                Name = "SelectBarCanvas",
            };
            canvas.Children.Add(rowSelectBar);
            canvas.Children.Add(columnSelectBar);

            //框选按钮
            selectAllButton = new Button
            {
                Height = 30,
                Width = 30,
            };
            Style buttonStyle = Application.Current.FindResource("tableSelectAllButtonStyle") as Style;
            selectAllButton.Style = buttonStyle;
            canvas.Children.Add(selectAllButton);
            //选择框按钮
            Canvas.SetTop(selectAllButton, -45);
            Canvas.SetLeft(selectAllButton, -45);

            // Clicking sets the all-select state on both bars and then selects every cell through
            // the selection service.
            selectAllButton.Click += (s, e) =>
            {
                rowSelectBar.SetAllSelectButtonState(true);
                columnSelectBar.SetAllSelectButtonState(true);
                _selectionService.SelectAll();
            };
            rowSelectBar.InitTargetTable(this);
            columnSelectBar.InitTargetTable(this);

            // The bars call back into this table to preview, insert, select and start dragging
            // rows and columns.
            rowSelectBar.ShowPreViewAddRowAction = ShowRowLine;
            rowSelectBar.InsertRowAction = OnInserRowAction;
            rowSelectBar.SelectRowAction = OnSelectRowAction;
            rowSelectBar.DropStartAction = OnDropRowStart;


            columnSelectBar.ShowPreViewAddColumnAction = ShowColumnLine;
            columnSelectBar.InsertColumnAction = OnInserColumnAction;
            columnSelectBar.SelectColumnAction = OnSelectColumnAction;
            columnSelectBar.DropStartAction = OnDropColumnStart;

            plTableLine.Children.Insert(0, canvas);
        }

        private void OnSelectRowAction(int index)
        {
            // Selecting a row clears the row bar's all-select state and sets the column bar's,
            // then passes the distinct indices returned by SelectRow to the row bar's SetCanDrop.
            rowSelectBar.SetAllSelectButtonState(false);
            columnSelectBar.SetAllSelectButtonState(true);
            var canDrop = _selectionService.SelectRow(index);
            rowSelectBar.SetCanDrop(canDrop.Distinct().ToList());
        }

        private void OnSelectColumnAction(int index)
        {
            // Column counterpart: the column bar's all-select state is cleared, the row bar's set,
            // and SelectColumn's distinct result goes to SetCanDrop.
            columnSelectBar.SetAllSelectButtonState(false);
            rowSelectBar.SetAllSelectButtonState(true);
            var canDrop = _selectionService.SelectColumn(index);
            columnSelectBar.SetCanDrop(canDrop.Distinct().ToList());
        }

        //行选择栏插入行
        private void OnInserRowAction(int index)
        {
            // The height is read before inserting, so the new row copies the height of the row
            // that was at index; the callback gets that same index and height.
            double height = GetRowHeight(index);
            InsertRow(index, height);
            InsertRowByRowSelectBarCallback?.Invoke(index, height);
        }
        //列选择栏插入列
        private void OnInserColumnAction(int index)
        {
            // The width is read before inserting, so the new column copies the star value of the
            // column that was at index.
            double width = GetColumnWidth(index);
            InsertColumn(index, width);
            InsertColumnBySelectBarCallback?.Invoke(index, width);
        }
        /// <summary>
        /// 清除表格行列选择栏所有的选择
        /// </summary>
        public void ClearAllSelectionInSelectBar()
        {
            rowSelectBar?.SetAllSelectButtonState(false);
            columnSelectBar?.SetAllSelectButtonState(false);
        }


        /// <summary>
        /// 设置行列选择栏显隐
        /// </summary>
        /// <param name="isShow"></param>
        public void SetSelectBarVisiable(bool isShow)
        {
            // Ignored when the bars were never built; hiding them also clears their selection
            // state.
            if (!IsShowSelectBar) return;
            Visibility visiable = isShow ? Visibility.Visible : Visibility.Collapsed;
            rowSelectBar.Visibility = visiable;
            columnSelectBar.Visibility = visiable;
            selectAllButton.Visibility = visiable;
            if (!isShow)
            {
                ClearAllSelectionInSelectBar();
            }
        }


        public void OnSelectedCellChangedNotifySelectBar(List<TableCell> selectedCells)
        {
            // Highlights every row and column the selection covers: both bars are cleared first,
            // then covered indices are gathered with spans and duplicates removed. One cell at
            // (1,2) spanning 2 rows and 2 columns highlights rows 1 to 2 and columns 2 to 3; an
            // empty selection leaves both bars cleared.
            ClearAllSelectionInSelectBar();
            if (selectedCells.Count == 0) return;
            List<int> rows = new List<int>();
            List<int> columns = new List<int>();
            foreach (var item in selectedCells)
            {
                rows.Add(item.RowIndex);
                columns.Add(item.ColumnIndex);
                for (int i = 1; i < item.RowSpan; i++)
                {
                    rows.Add(item.RowIndex + i);
                }
                for (int i = 0; i < item.ColumnSpan; i++)
                {
                    columns.Add(item.ColumnIndex + i);
                }
            }
            rows = rows.Distinct().ToList();
            columns = columns.Distinct().ToList();

            rowSelectBar?.OnSelectionChanged(rows);
            columnSelectBar?.OnSelectionChanged(columns);
        }

        public void ShowRowLine(bool isShow, int rowIndex)
        {
            // Shows or removes the preview line for adding a row, using the same positions and
            // 20-pixel margins as ShowDragBorderLine but through the adorner manager instead of
            // starting a drag; -1 means above the first row.
            var cells = tableGrid.Children.OfType<TableCell>();
            if (!isShow)
            {

                DragHandler.AdornerManager.RemoveAdorner();
                return;
            }
            if (rowIndex == -1)
            {

                var rowCell = cells.FirstOrDefault(a => a.RowIndex == 1 && a.RowSpan == 1);
                if (rowCell == null) return;
                //获取绝对坐标
                Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                DragHandler.AdornerManager.AddTableRowAdorner(double.MinValue, p.Y - 20, rowIndex, 0);

            }
            else
            {
                var rowCell = cells.FirstOrDefault(a => a.RowIndex == rowIndex && a.RowSpan == 1);
                if (rowCell == null) return;

                //获取绝对坐标
                Point p = rowCell.TranslatePoint(new Point(0, 0), this);

                DragHandler.AdornerManager.AddTableRowAdorner(p.Y + 20, double.MaxValue, rowIndex, p.Y + rowCell.ActualHeight);

            }
        }

        public void ShowColumnLine(bool isShow, int columnIndex)
        {
            // Column counterpart of ShowRowLine, with -1 for the left edge and the last index for
            // the right edge at the grid's actual width.
            var cells = tableGrid.Children.OfType<TableCell>();
            if (!isShow)
            {
                DragHandler.AdornerManager.RemoveAdorner();
                return;
            }

            if (columnIndex == -1)
            {
                var columnCell = cells.FirstOrDefault(a => a.ColumnIndex == 1 && a.ColumnSpan == 1);
                if (columnCell == null) return;

                //获取绝对坐标
                Point p = columnCell.TranslatePoint(new Point(0, 0), this);

                DragHandler.AdornerManager.AddTableColumnAdorner(double.MinValue, p.X - 20, columnIndex, 0);
            }
            else if (columnIndex == tableGrid.ColumnDefinitions.Count - 1)
            {
                var columnCell = cells.FirstOrDefault(a => a.ColumnIndex == columnIndex && a.ColumnSpan == 1);
                if (columnCell == null) return;

                //获取绝对坐标
                Point p = columnCell.TranslatePoint(new Point(0, 0), this);
                DragHandler.AdornerManager.AddTableColumnAdorner(p.X + 20, double.MaxValue, columnIndex, this.tableGrid.ActualWidth);
            }
            else
            {
                var columnCell1 = cells.FirstOrDefault(a => a.ColumnIndex == columnIndex && a.ColumnSpan == 1);
                var columnCell2 = cells.FirstOrDefault(a => a.ColumnIndex == columnIndex + 1 && a.ColumnSpan == 1);
                if (columnCell1 == null) return;
                if (columnCell2 == null) return;

                //获取绝对坐标
                Point p1 = columnCell1.TranslatePoint(new Point(0, 0), this);
                Point p2 = columnCell2.TranslatePoint(new Point(0, 0), this);

                DragHandler.AdornerManager.AddTableColumnAdorner(p1.X + 20, p2.X + columnCell2.ActualWidth - 20, columnIndex, p2.X);

            }
        }


        public void OnDropRowStart(List<int> selectRowList, MouseEventArgs e)
        {
            // Hands the selected rows and the mouse event to DropHandler, which reports the
            // finished move through OnDropRowComplete.
            DropHandler.DropRowStarted(selectRowList, e);

        }
        public void OnDropColumnStart(List<int> selectColumnList, MouseEventArgs e)
        {
            DropHandler.DropColumnStarted(selectColumnList, e);

        }

        /// <summary>
        /// 完成表格行排序
        /// </summary>
        /// <param name="targetIndex">排序目标索引</param>
        /// <param name="selectedRowList">排序源索引列表</param>
        public void OnDropRowComplete(int targetIndex, List<int> selectedRowList)
        {
            // Direction comes from comparing the highest moved index with the target: if it lies
            // below the target the block moves up, otherwise down; rows {3,4} to 1 move up, rows
            // {1,2} to 5 move down. Definitions are recorded before and after the move.
            Recorder.RecordTableDefinitions();
            int minIndex = selectedRowList.Min();
            int maxIndex = selectedRowList.Max();
            if (maxIndex > targetIndex)
            {
                DropRowToUp(targetIndex, selectedRowList);
            }
            else
            {
                DropRowDown(targetIndex, selectedRowList);
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            rowSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }
        /// <summary>
        /// 完成表格列排序
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="sleectedColumnList"></param>
        public void OnDropColumnComplete(int targetIndex, List<int> sleectedColumnList)
        {
            // Column counterpart: a highest moved index right of the target moves the block left,
            // otherwise right.
            Recorder.RecordTableDefinitions();
            int minIndex = sleectedColumnList.Min();
            int maxIndex = sleectedColumnList.Max();
            if (maxIndex > targetIndex)
            {
                DropColumnToLeft(targetIndex, sleectedColumnList);
            }
            else
            {
                DropColumnToRight(targetIndex, sleectedColumnList);
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            columnSelectBar?.RefreshView();
            ClearAllSelectionInSelectBar();
            Themes.TableThemeManager.RefreshTableTheme(this, SwTable.Theme);
        }
        /// <summary>
        /// 拖拽多行往前方移动
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectRowList"></param>
        private void DropRowToUp(int targetIndex, List<int> selectRowList)
        {
            // Only models between the target and the highest moved row are renumbered, because
            // rows outside that range keep their index; the composed map is then reported for
            // history.
            int maxIndex = selectRowList.Max();

            Dictionary<int, int> newRowIndexDic = HandleRowUpRowHeight(targetIndex, selectRowList);
            foreach (var cell in SwTable.Cells)
            {
                if (cell.RowNo >= targetIndex && cell.RowNo <= maxIndex)
                {
                    cell.RowNo = newRowIndexDic[cell.RowNo];
                }
            }

            //记录操作记录
            DropRowCompeleteCallback?.Invoke(newRowIndexDic);
        }
        /// <summary>
        /// 拖拽多列往左方移动
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="slectColumnList"></param>
        private void DropColumnToLeft(int targetIndex, List<int> slectColumnList)
        {
            // Column counterpart: only models between the target and the highest moved column are
            // renumbered before the map is reported.
            int maxIndex = slectColumnList.Max();

            Dictionary<int, int> newColumnIndexDic = HandleColumnToLeftColumnWdth(targetIndex, slectColumnList);
            foreach (var cell in SwTable.Cells)
            {
                if (cell.ColumnNo >= targetIndex && cell.ColumnNo <= maxIndex)
                {
                    cell.ColumnNo = newColumnIndexDic[cell.ColumnNo];
                }
            }

            //记录操作记录
            DropColumnCompleteCallback?.Invoke(newColumnIndexDic);
        }
        /// <summary>
        /// 拖动行目标上行后处理相应的行高
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectRowList"></param>
        /// <returns></returns>
        private Dictionary<int, int> HandleRowUpRowHeight(int targetIndex, List<int> selectRowList)
        {
            // Moves the selected rows one at a time in list order: the k-th row goes to target + k
            // and the rows between shift down one. Each step builds a full index map, applies it
            // to records and row heights, and is kept; the step maps are then composed into one
            // map from each original index to its final index.
            List<Dictionary<int, int>> newRowIndexDicList = new List<Dictionary<int, int>>();
            //接收到开始坐标和新的坐标
            foreach (var selectIndex in selectRowList)
            {
                Dictionary<int, int> newRowIndexDic = new Dictionary<int, int>();
                Dictionary<int, GridLength> rowHeightDic = new Dictionary<int, GridLength>();
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    newRowIndexDic.Add(rowIndex, rowIndex);
                    rowHeightDic.Add(rowIndex, rd.Height);
                }
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    int targetAddOne = targetIndex + selectRowList.IndexOf(selectIndex);
                    // Rows 0 to 4, selection [3,4], target 1: step one maps row 3 to 1 and rows 1
                    // and 2 to 2 and 3; step two maps row 4 to 2 and rows 2 and 3 to 3 and 4.
                    if (rowIndex >= targetAddOne && rowIndex < selectIndex)
                    {
                        newRowIndexDic[rowIndex] += 1;
                    }
                    else if (rowIndex == selectIndex)
                    {
                        newRowIndexDic[rowIndex] = targetAddOne;
                    }
                }
                foreach (var rowRecord in SwTable.RowSizeRecords)
                {
                    rowRecord.RowIndex = newRowIndexDic[rowRecord.RowIndex];
                }
                //需要排除旧的高度
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    // FirstOrDefault finds the old index that lands on this position, and the
                    // snapshot taken at the start of the step supplies its height.
                    rd.Height = rowHeightDic[newRowIndexDic.FirstOrDefault(p => p.Value == rowIndex).Key];
                }
                newRowIndexDicList.Add(newRowIndexDic);
            }
            Dictionary<int, int> dic = new Dictionary<int, int>();
            Dictionary<int, int> previousDic = new Dictionary<int, int>();
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                dic.Add(rowIndex, 0);
            }
            // Composition: the first map is copied, each later map is applied to the previous
            // result. For the example above the result is {0→0, 1→3, 2→4, 3→1, 4→2}.
            foreach (var item in newRowIndexDicList)
            {
                previousDic.Clear();
                foreach (var item1 in dic)
                {
                    previousDic.Add(item1.Key, item1.Value);
                }
                if (newRowIndexDicList.IndexOf(item) == 0)
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[i];
                    }
                }
                else
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[previousDic[i]];
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 拖动列目标左方后处理相应的列宽
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectColumnList"></param>
        /// <returns></returns>
        private Dictionary<int, int> HandleColumnToLeftColumnWdth(int targetIndex, List<int> selectColumnList)
        {
            // Column counterpart of HandleRowUpRowHeight with the same per-step maps and
            // composition, moving widths; a record's MaxDocumentHeightColumn is remapped only when
            // it is a valid column key.
            List<Dictionary<int, int>> newColumnIndexDicList = new List<Dictionary<int, int>>();
            //接收到开始坐标和新的坐标
            foreach (var selectIndex in selectColumnList)
            {
                Dictionary<int, int> newColumnIndexDic = new Dictionary<int, int>();
                Dictionary<int, GridLength> columnWidthDic = new Dictionary<int, GridLength>();
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    newColumnIndexDic.Add(columnIndex, columnIndex);
                    columnWidthDic.Add(columnIndex, cd.Width);
                }
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    int targetAddOne = targetIndex + selectColumnList.IndexOf(selectIndex);
                    if (columnIndex >= targetAddOne && columnIndex < selectIndex)
                    {
                        newColumnIndexDic[columnIndex] += 1;
                    }
                    else if (columnIndex == selectIndex)
                    {
                        newColumnIndexDic[columnIndex] = targetAddOne;
                    }
                }
                foreach (var rowRecord in SwTable.RowSizeRecords)
                {
                    if (newColumnIndexDic.Keys.Contains(rowRecord.MaxDocumentHeightColumn))
                    {
                        rowRecord.MaxDocumentHeightColumn = newColumnIndexDic[rowRecord.MaxDocumentHeightColumn];
                    }
                }
                //需要排除旧的宽度
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    cd.Width = columnWidthDic[newColumnIndexDic.FirstOrDefault(p => p.Value == columnIndex).Key];
                }
                newColumnIndexDicList.Add(newColumnIndexDic);
            }
            Dictionary<int, int> dic = new Dictionary<int, int>();
            Dictionary<int, int> previousDic = new Dictionary<int, int>();
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                dic.Add(columnIndex, 0);
            }
            foreach (var item in newColumnIndexDicList)
            {
                previousDic.Clear();
                foreach (var item1 in dic)
                {
                    previousDic.Add(item1.Key, item1.Value);
                }
                if (newColumnIndexDicList.IndexOf(item) == 0)
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[i];
                    }
                }
                else
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[previousDic[i]];
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 拖动多行往下方移动
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectRowList"></param>
        private void DropRowDown(int targetIndex, List<int> selectRowList)
        {
            // Only models from the lowest moved row up to just before the target are renumbered
            // before the map is reported.
            int minIndex = selectRowList.Min();
            Dictionary<int, int> newRowIndexDic = HandleRowDownRowHeight(targetIndex, selectRowList);
            foreach (var cell in SwTable.Cells)
            {
                if (cell.RowNo < targetIndex && cell.RowNo >= minIndex)
                {
                    cell.RowNo = newRowIndexDic[cell.RowNo];
                }
            }

            //记录操作记录
            DropRowCompeleteCallback?.Invoke(newRowIndexDic);
        }
        /// <summary>
        /// 拖拽多列往右侧移动
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectColumnList"></param>
        private void DropColumnToRight(int targetIndex, List<int> selectColumnList)
        {
            // Column counterpart: models from the lowest moved column up to just before the target
            // are renumbered.
            int minIndex = selectColumnList.Min();
            Dictionary<int, int> newColumnIndexDic = HandleColumnRightColumnWidth(targetIndex, selectColumnList);
            foreach (var cell in SwTable.Cells)
            {
                if (cell.ColumnNo < targetIndex && cell.ColumnNo >= minIndex)
                {
                    cell.ColumnNo = newColumnIndexDic[cell.ColumnNo];
                }
            }

            //记录操作记录
            DropColumnCompleteCallback?.Invoke(newColumnIndexDic);
        }
        /// <summary>
        /// 拖动行目标下方进行行高调整
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectRowList"></param>
        /// <returns></returns>
        private Dictionary<int, int> HandleRowDownRowHeight(int targetIndex, List<int> selectRowList)
        {
            // The target is decremented so the last moved row lands just above the original target
            // index; selected rows are handled from highest to lowest, the k-th going to
            // target-1-k with rows between shifting up. Rows 0 to 4, selection {1,2}, target 4:
            // row 2 goes to 3, then row 1 to 2, composing {0→0, 1→2, 2→3, 3→1, 4→4}.
            targetIndex--;
            List<Dictionary<int, int>> newRowIndexDicList = new List<Dictionary<int, int>>();
            selectRowList = selectRowList.OrderByDescending(p => p).ToList();
            //接收到开始坐标和新的坐标
            foreach (var selectIndex in selectRowList)
            {
                Dictionary<int, int> newRowIndexDic = new Dictionary<int, int>();
                Dictionary<int, GridLength> rowHeightDic = new Dictionary<int, GridLength>();
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    newRowIndexDic.Add(rowIndex, rowIndex);
                    rowHeightDic.Add(rowIndex, rd.Height);
                }
                int targetSubtruceOne = targetIndex - selectRowList.IndexOf(selectIndex);
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    if (rowIndex <= targetSubtruceOne && rowIndex > selectIndex)
                    {
                        newRowIndexDic[rowIndex] -= 1;
                    }
                    else if (rowIndex == selectIndex)
                    {
                        newRowIndexDic[rowIndex] = targetSubtruceOne;
                    }
                }
                foreach (var rowRecord in SwTable.RowSizeRecords)
                {
                    rowRecord.RowIndex = newRowIndexDic[rowRecord.RowIndex];
                }
                //需要排除旧的高度
                foreach (RowDefinition rd in tableGrid.RowDefinitions)
                {
                    int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                    rd.Height = rowHeightDic[newRowIndexDic.FirstOrDefault(p => p.Value == rowIndex).Key];
                }
                newRowIndexDicList.Add(newRowIndexDic);
            }
            Dictionary<int, int> dic = new Dictionary<int, int>();
            Dictionary<int, int> previousDic = new Dictionary<int, int>();
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                dic.Add(rowIndex, 0);
            }
            foreach (var item in newRowIndexDicList)
            {
                previousDic.Clear();
                foreach (var item1 in dic)
                {
                    previousDic.Add(item1.Key, item1.Value);
                }
                if (newRowIndexDicList.IndexOf(item) == 0)
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[i];
                    }
                }
                else
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[previousDic[i]];
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 拖动列目标右方进行列宽调整
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="selectedColumnList"></param>
        /// <returns></returns>
        private Dictionary<int, int> HandleColumnRightColumnWidth(int targetIndex, List<int> selectedColumnList)
        {
            // Column counterpart of HandleRowDownRowHeight: the target is decremented, columns are
            // handled highest first, widths move with them and records are remapped only for valid
            // column keys.
            targetIndex--;
            List<Dictionary<int, int>> newColumnIndexDicList = new List<Dictionary<int, int>>();
            selectedColumnList = selectedColumnList.OrderByDescending(p => p).ToList();
            //接收到开始坐标和新的坐标
            foreach (var selecteColumn in selectedColumnList)
            {
                Dictionary<int, int> newColumnIndexDic = new Dictionary<int, int>();
                Dictionary<int, GridLength> columnWidthDic = new Dictionary<int, GridLength>();
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int rowIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    newColumnIndexDic.Add(rowIndex, rowIndex);
                    columnWidthDic.Add(rowIndex, cd.Width);
                }
                int targetSubtruceOne = targetIndex - selectedColumnList.IndexOf(selecteColumn);
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    if (columnIndex <= targetSubtruceOne && columnIndex > selecteColumn)
                    {
                        newColumnIndexDic[columnIndex] -= 1;
                    }
                    else if (columnIndex == selecteColumn)
                    {
                        newColumnIndexDic[columnIndex] = targetSubtruceOne;
                    }
                }
                foreach (var rowRecord in SwTable.RowSizeRecords)
                {
                    if (newColumnIndexDic.Keys.Contains(rowRecord.MaxDocumentHeightColumn))
                    {
                        rowRecord.MaxDocumentHeightColumn = newColumnIndexDic[rowRecord.MaxDocumentHeightColumn];
                    }
                }
                //需要排除旧的宽度
                foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
                {
                    int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                    cd.Width = columnWidthDic[newColumnIndexDic.FirstOrDefault(p => p.Value == columnIndex).Key];
                }
                newColumnIndexDicList.Add(newColumnIndexDic);
            }
            Dictionary<int, int> dic = new Dictionary<int, int>();
            Dictionary<int, int> previousDic = new Dictionary<int, int>();
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                dic.Add(columnIndex, 0);
            }
            foreach (var item in newColumnIndexDicList)
            {
                previousDic.Clear();
                foreach (var item1 in dic)
                {
                    previousDic.Add(item1.Key, item1.Value);
                }
                if (newColumnIndexDicList.IndexOf(item) == 0)
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[i];
                    }
                }
                else
                {
                    for (int i = 0; i < dic.Count; i++)
                    {
                        dic[i] = item[previousDic[i]];
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 表格行高使所有行平铺
        /// </summary>
        /// <returns></returns>
        public Tuple<List<RowSizeRecord>, double> AdJustRowHeight()
        {
            // Sets each recorded row to its content height, not below RowMinHeight, and makes that
            // content height its manual height; returns copies of the updated records and the sum
            // of the heights set. RowMinHeight 40 with content 25 and 70 gives rows 40 and 70, a
            // total of 110, and a manual height of 25 for the first.
            List<RowSizeRecord> rowSizeRecordList = new List<RowSizeRecord>();
            //表格需要增加高度
            double tableAddHeight = 0;
            foreach (RowDefinition rd in tableGrid.RowDefinitions)
            {
                int rowIndex = tableGrid.RowDefinitions.IndexOf(rd);
                RowSizeRecord rowRecord = Recorder.GetRecord(rowIndex);

                if (rowRecord != null)
                {
                    double height = rowRecord.MaxDocumentHeight > RowMinHeight ? rowRecord.MaxDocumentHeight : RowMinHeight;
                    rd.Height = new GridLength(height);
                    rowRecord.ManualSettingHeight = rowRecord.MaxDocumentHeight;
                    rowSizeRecordList.Add(new RowSizeRecord
                    {
                        RowIndex = rowRecord.RowIndex,
                        ManualSettingHeight = rowRecord.MaxDocumentHeight,
                        MaxDocumentHeight = rowRecord.MaxDocumentHeight,
                        MaxDocumentHeightColumn = rowRecord.MaxDocumentHeightColumn,
                    });
                    tableAddHeight += height;
                }
            }
            Recorder.RecordTableDefinitions();
            ReDrawTableLine();
            return new Tuple<List<RowSizeRecord>, double>(rowSizeRecordList, tableAddHeight);
        }

        /// <summary>
        /// 刷新选择栏
        /// </summary>
        public void RefreshSelectBar()
        {
            rowSelectBar?.RefreshView();
            columnSelectBar?.RefreshView();
        }

        /// <summary>
        /// 表格列宽使所有平铺
        /// </summary>
        /// <returns></returns>
        public Tuple<Dictionary<int, GridLength>, double> AdjustColumnWidth()
        {
            // Makes widths proportional to each column's widest content: a column's star value is
            // its content width over the total, so 50, 150 and 200 give 0.125*, 0.375* and 0.5*.
            // Returns those lengths and the total content width.
            double ratio = tableGrid.ColumnDefinitions[0].ActualWidth / tableGrid.ColumnDefinitions[0].Width.Value;
            var minWidthColumn = GetColumnMinWidthDic();
            double minWidthColumnValue = minWidthColumn.Sum(p => p.Value);
            Dictionary<int, GridLength> lenghtDic = new Dictionary<int, GridLength>();
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                var length = new GridLength(minWidthColumn[columnIndex] / minWidthColumnValue, GridUnitType.Star);
                cd.Width = length;
                lenghtDic.Add(columnIndex, length);
            }
            return new Tuple<Dictionary<int, GridLength>, double>(lenghtDic, minWidthColumnValue);
        }

        /// <summary>
        /// 获取列平铺对应的最小列宽
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, double> GetColumnMinWidthDic()
        {
            //思路计算出每一列的最小应该宽度
            Dictionary<int, double> minWidthColumn = new Dictionary<int, double>();
            //按当前大小算，每一个Star代表的实际宽度
            double ratio = tableGrid.ColumnDefinitions[0].ActualWidth / tableGrid.ColumnDefinitions[0].Width.Value;
            // Maps each column index to the widest content among cells whose ColumnIndex equals
            // it, so a merged cell counts only toward its starting column.
            foreach (ColumnDefinition cd in tableGrid.ColumnDefinitions)
            {
                int columnIndex = tableGrid.ColumnDefinitions.IndexOf(cd);
                double minCellWidth = GetColumnMaxDocumentWidth(columnIndex);
                minWidthColumn.Add(columnIndex, minCellWidth);
            }
            return minWidthColumn;
        }
        /// <summary>
        /// 获取一列中的最大内容宽度
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private double GetColumnMaxDocumentWidth(int columnIndex)
        {
            // Starts at 0, so a column where no cell starts reports 0.
            double max = 0;
            foreach (object tableChild in tableGrid.Children)
            {
                TableCell cell = tableChild as TableCell;
                if (cell != null)
                {
                    //一个单元格富文本的内容实际宽度
                    if (cell.ColumnIndex == columnIndex)
                    {
                        double height = cell.GetContentActualWidth();
                        max = Math.Max(max, height);
                    }
                }
            }
            return max;
        }
        #endregion
    }
}
