using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace TalmeRen.Table.Controls
{
    /// <summary>
    /// 表格左侧的行选择栏：每行一个选择按钮和一个插入按钮，由RefreshView与表格的行保持一致
    /// </summary>
    public partial class TableRowSelectBar : UserControl
    {
        public List<SelectButton> selectButtonList { get; set; }

        public List<InsertButton> insertButtonList { get; set; }

        private List<int> selectioRowList;

        public TableRowSelectBar()
        {
            InitializeComponent();

            selectButtonList = new List<SelectButton>();
            insertButtonList = new List<InsertButton>();
        }

        public Table TargetTable { get; set; }

        public Action<int> SelectRowAction { get; set; }
        public Action<bool, int> ShowPreViewAddRowAction { get; set; }
        public Action<int> InsertRowAction { get; set; }

        public Action<List<int>, MouseEventArgs> DropStartAction { get; set; }

        public void InitTargetTable(Table table)
        {
            TargetTable = table;

            // The button at index -1 sits at the top edge for inserting before the first row.
            var insertButton = new InsertButton()
            {
                Height = 23,
                Width = 23,
                IsInserColumn = false,
                Margin = new Thickness(-4, 0, 0, 0),
                Index = -1,
                PreviewInsertAction = PreviewAddRow,
                InsertAction = InsertRow,
                VerticalAlignment = VerticalAlignment.Top,
                Opacity = 0,
                Visibility = Visibility.Hidden
            };

            // Index -1 never matches a row in RemoveRow, so this button stays while rows come and
            // go.
            grid.Children.Add(insertButton);

            insertButtonList.Add(insertButton);

            RefreshView();
        }

        public void RefreshView()
        {
            if (TargetTable == null)
            {
                return;
            }

            // Only one branch runs per call. Each brings the bar to the table's row count in a
            // single call.
            if (TargetTable.tableGrid.RowDefinitions.Count > grid.RowDefinitions.Count)
            {
                AddRow();
            }
            else if (TargetTable.tableGrid.RowDefinitions.Count < grid.RowDefinitions.Count)
            {
                RemoveRow();
            }

            foreach (RowDefinition item in TargetTable.tableGrid.RowDefinitions)
            {
                // After AddRow or RemoveRow the two grids have equal row counts, so the same index
                // exists in the bar.
                var index = TargetTable.tableGrid.RowDefinitions.IndexOf(item);

                // The height is copied only when it differs, avoiding needless layout passes.
                if (grid.RowDefinitions[index].Height != item.Height)
                {
                    grid.RowDefinitions[index].Height = item.Height;
                }
            }
        }

        public void AddRow()
        {
            foreach (RowDefinition item in TargetTable.tableGrid.RowDefinitions)
            {
                var rowIndex = TargetTable.tableGrid.RowDefinitions.IndexOf(item);

                // Existing bar rows are kept and only missing rows get buttons, so each button's
                // Index equals its row.
                if (rowIndex < grid.RowDefinitions.Count)
                {
                    continue;
                }

                grid.RowDefinitions.Add(new RowDefinition() { Height = item.Height });

                var selectButton = new SelectButton()
                {
                    IsSelectColumn = false,
                    Index = rowIndex,
                    ClickAction = SelectRow,
                    DropStartAction = DropStart
                };

                var addRowButton = new InsertButton()
                {
                    Height = 23,
                    Width = 23,
                    IsInserColumn = false,
                    Index = rowIndex,
                    PreviewInsertAction = PreviewAddRow,
                    InsertAction = InsertRow,
                    Margin = new Thickness(-4, 0, 0, -11.5),
                    VerticalAlignment = VerticalAlignment.Bottom,
                    Opacity = 0,
                };

                selectButtonList.Add(selectButton);
                insertButtonList.Add(addRowButton);

                grid.Children.Add(selectButton);
                grid.Children.Add(addRowButton);
            }
        }

        public void RemoveRow()
        {
            int count = TargetTable.tableGrid.RowDefinitions.Count;

            // Bar rows past the last table row are removed with their buttons.
            while (grid.RowDefinitions.Count > count)
            {
                // Rows go from the last one backwards, so the remaining buttons' Index values
                // still equal their rows.
                int rowIndex = grid.RowDefinitions.Count - 1;

                var selectButton = selectButtonList.Find(p => p.Index == rowIndex);
                var addRowButton = insertButtonList.Find(p => p.Index == rowIndex);

                if (selectButton != null)
                {
                    grid.Children.Remove(selectButton);
                    selectButtonList.Remove(selectButton);
                }

                if (addRowButton != null)
                {
                    grid.Children.Remove(addRowButton);
                    insertButtonList.Remove(addRowButton);
                }

                grid.RowDefinitions.RemoveAt(rowIndex);
            }
        }

        public void SelectRow(int index)
        {
            SelectRowAction?.Invoke(index);
        }

        // 展示添加行指示线
        private void PreviewAddRow(bool isShowAddRowPreview, int insertIndex)
        {
            ShowPreViewAddRowAction?.Invoke(isShowAddRowPreview, insertIndex);
        }

        // 插入新行：index i 的按钮在第i行之后
        private void InsertRow(int insertIndex)
        {
            // Button i sits below row i, so the new row goes in at i + 1; the top button (-1)
            // inserts at 0. InsertRowAction must be set before any insert.
            InsertRowAction.Invoke(insertIndex + 1);
        }

        #region 动画控制

        private DoubleAnimation showAnimation = new DoubleAnimation()
        {
            To = 1,
            Duration = TimeSpan.FromSeconds(0.3)
        };

        private DoubleAnimation hideAnimation = new DoubleAnimation()
        {
            To = 0,
            Duration = TimeSpan.FromSeconds(0.3)
        };

        public void SetAllSelectButtonState(bool isSelect)
        {
            foreach (var item in selectButtonList)
            {
                item.IsSelected = isSelect;
                // Selecting all also makes every row a drop target.
                item.CanDrop = isSelect;
            }

            foreach (var item in insertButtonList)
            {
                item.BeginAnimation(OpacityProperty, isSelect ? showAnimation : hideAnimation);
            }
        }

        public void OnSelectionChanged(List<int> selectionList)
        {
            // Kept for DropStart, which hands the latest selection to DropStartAction.
            selectioRowList = selectionList;

            foreach (var item in selectButtonList)
            {
                item.IsSelected = selectionList.Contains(item.Index);

                // Dropping is switched off on every selection change; SetCanDrop turns it back on
                // for the rows given.
                item.SetCanDropable(false);
            }

            foreach (var item in insertButtonList)
            {
                // Button i lies between rows i and i + 1, so it shows when either of them is
                // selected. Selecting row 0 shows buttons -1 and 0.
                var isShow = selectionList.Contains(item.Index) || selectionList.Contains(item.Index + 1);

                item.BeginAnimation(OpacityProperty, isShow ? showAnimation : hideAnimation);
            }
        }

        private void DropStart(MouseEventArgs e)
        {
            // A drag starts only when at least one row is selected.
            if (selectioRowList == null || selectioRowList.Count < 1)
            {
                return;
            }

            DropStartAction?.Invoke(selectioRowList, e);
        }

        public void SetCanDrop(List<int> slectedRow)
        {
            foreach (var item in selectButtonList)
            {
                item.SetCanDropable(slectedRow.Contains(item.Index));
            }
        }
        #endregion
    }
}
