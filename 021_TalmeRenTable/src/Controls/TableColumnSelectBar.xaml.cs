/*
 * Builds the column header bar above a table. Its grid mirrors the table grid's columns, with one
 * SelectButton and one InsertButton per column plus a leading InsertButton before the first
 * column. InitTargetTable must run first; it binds the width, adds the leading button and calls
 * RefreshView, which adds or removes bar columns and copies widths. Clicks, hover previews,
 * inserts and drag starts go out through the owner's callbacks. The owner pushes selection back
 * through OnSelectionChanged, SetCanDrop and SetAllSelectButtonState, which set button states and
 * fade the insert buttons.
 */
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
    /// TableColumnSelectBar.xaml 的交互逻辑
    /// </summary>
    public partial class TableColumnSelectBar : UserControl
    {
        public List<SelectButton> selectButtonList { get; set; }

        public List<InsertButton> insertButtonList { get; set; }

        /// <summary>
        /// Holds the last list passed to OnSelectionChanged; DropStart forwards it and stays silent
        /// while it is null or empty.
        /// </summary>
        private List<int> selectioColumnList;

        public TableColumnSelectBar()
        {
            InitializeComponent();

            selectButtonList = new List<SelectButton>();
            insertButtonList = new List<InsertButton>();
        }

        public Table TargetTable { get; set; }

        public Action<int> SelectColumnAction { get; set; }
        public Action<bool, int> ShowPreViewAddColumnAction { get; set; }
        public Action<int> InsertColumnAction { get; set; }

        public Action<List<int>, MouseEventArgs> DropStartAction { get; set; }

        public void InitTargetTable(Table table)
        {
            TargetTable = table;
            // The table's columns are star-sized, so the bar takes the table's width to share it
            // the same way.
            SetBinding(WidthProperty, new System.Windows.Data.Binding("ActualWidth") { Source = table.tableGrid });

            // Index -1 equals the property default, so no change callback runs and the button
            // stays in column 0, aligned left. Hidden keeps it out of view and out of hit testing
            // whatever its opacity animation does.
            var insertButton = new InsertButton()
            {
                Height = 23,
                Width = 23,
                IsInserColumn = true,
                Margin = new Thickness(0, -4, 0, 0),
                Index = -1,
                PreviewInsertAction = PreviewAddColumn,
                InsertAction = InsertColumn,
                HorizontalAlignment = HorizontalAlignment.Left,
                Opacity = 0,
                Visibility = Visibility.Hidden
            };

            grid.Children.Add(insertButton);

            insertButtonList.Add(insertButton);

            RefreshView();
        }

        public void RefreshView()
        {
            // Does nothing until InitTargetTable has set the table.
            if (TargetTable == null)
            {
                return;
            }

            // At most one branch runs per call. After either one the bar has as many columns as
            // the table, which the width loop relies on when indexing grid.ColumnDefinitions.
            if (TargetTable.tableGrid.ColumnDefinitions.Count > grid.ColumnDefinitions.Count)
            {
                AddColumn();
            }
            else if (TargetTable.tableGrid.ColumnDefinitions.Count < grid.ColumnDefinitions.Count)
            {
                RemoveColumn();
            }

            foreach (ColumnDefinition item in TargetTable.tableGrid.ColumnDefinitions)
            {
                var index = TargetTable.tableGrid.ColumnDefinitions.IndexOf(item);

                if (grid.ColumnDefinitions[index].Width != item.Width)
                {
                    grid.ColumnDefinitions[index].Width = item.Width;
                }
            }
        }

        /// <summary>
        /// Adds a bar column for each table column index at or past the bar's current count; for
        /// example, a bar with 2 columns and a table with 4 gains columns 2 and 3 with their
        /// buttons. The 23-wide InsertButton with right margin -11.5 overhangs by half its width,
        /// centering it on the line after its column. HorizontalAlignment Right is set after Index,
        /// so it replaces the Center written by the index callback.
        /// </summary>
        public void AddColumn()
        {
            foreach (ColumnDefinition item in TargetTable.tableGrid.ColumnDefinitions)
            {
                var columnIndex = TargetTable.tableGrid.ColumnDefinitions.IndexOf(item);

                if (grid.ColumnDefinitions.All(p => !(grid.ColumnDefinitions.IndexOf(p) == columnIndex)))
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = item.Width });

                    var selectButton = new SelectButton()
                    {
                        IsSelectColumn = true,
                        Index = columnIndex,
                        ClickAction = SelectColumn,
                        DropStartAction = DropStart
                    };

                    var addColumnButton = new InsertButton()
                    {
                        Height = 23,
                        Width = 23,
                        IsInserColumn = true,
                        Index = columnIndex,
                        PreviewInsertAction = PreviewAddColumn,
                        InsertAction = InsertColumn,
                        Margin = new Thickness(0, -4, -11.5, 0),
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Opacity = 0,
                    };

                    selectButtonList.Add(selectButton);
                    insertButtonList.Add(addColumnButton);

                    grid.Children.Add(selectButton);
                    grid.Children.Add(addColumnButton);
                }
            }
        }

        /// <summary>
        /// Removes bar columns whose index is past the table's last index; for example, a bar with
        /// 5 columns and a table with 3 loses columns 3 and 4 with their buttons. Definitions are
        /// collected during the loop and removed afterwards, because the loop is enumerating that
        /// same collection. The leading InsertButton at -1 is never matched.
        /// </summary>
        public void RemoveColumn()
        {
            var removeList = new List<ColumnDefinition>();

            foreach (ColumnDefinition item in grid.ColumnDefinitions)
            {
                var columnIndex = grid.ColumnDefinitions.IndexOf(item);

                if (TargetTable.tableGrid.ColumnDefinitions.All(p => TargetTable.tableGrid.ColumnDefinitions.IndexOf(p) < columnIndex))
                {
                    removeList.Add(item);

                    var selectButton = selectButtonList.Find(p => p.Index == columnIndex);

                    var addColButt = insertButtonList.Find(p => p.Index == columnIndex);

                    if (selectButton != null && grid.Children.Contains(selectButton))
                    {
                        grid.Children.Remove(selectButton);
                        selectButtonList.Remove(selectButton);
                    }

                    if (addColButt != null && grid.Children.Contains(addColButt))
                    {
                        grid.Children.Remove(addColButt);
                        insertButtonList.Remove(addColButt);
                    }
                }
            }

            while (removeList.Count > 0)
            {
                grid.ColumnDefinitions.Remove(removeList[0]);

                removeList.RemoveAt(0);
            }
        }

        public void SelectColumn(int Index)
        {
            SelectColumnAction?.Invoke(Index);
        }

        // 展示添加列指示线
        /// <param name="isShowAddColumnPreview"></param>
        /// <param name="insertIndex"></param>
        private void PreviewAddColumn(bool isShowAddColumnPreview, int insertIndex)
        {
            ShowPreViewAddColumnAction?.Invoke(isShowAddColumnPreview, insertIndex);
        }

        // 插入新列
        private void InsertColumn(int insertIndex)
        {
            // Each insert button sits on the right edge of column Index, so the new column goes at
            // Index + 1; the leading button at -1 inserts at 0.
            InsertColumnAction.Invoke(insertIndex + 1);
        }

        #region 动画控制

        /// <summary>
        /// Only To is set, so each fade starts from the current opacity; a single instance is
        /// shared by every insert button.
        /// </summary>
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

        // 开始选择换动画
        public void SetAllSelectButtonState(bool isSelect)
        {
            // Sets the properties directly rather than through SetIsSelected, so selecting all
            // also enables dragging for every column.
            foreach (var item in selectButtonList)
            {
                item.IsSelected = isSelect;
                item.CanDrop = isSelect;
            }

            foreach (var item in insertButtonList)
            {
                item.BeginAnimation(OpacityProperty, isSelect ? showAnimation : hideAnimation);
            }
        }

        public void OnSelectionChanged(List<int> selectionList)
        {
            selectioColumnList = selectionList;

            foreach (var item in selectButtonList)
            {
                // Dragging is switched off here; SetCanDrop enables it again for chosen columns.
                item.IsSelected = selectionList.Contains(item.Index);

                item.SetCanDropable(false);
            }

            foreach (var item in insertButtonList)
            {
                // Shows the buttons on both edges of each selected column. With selection {2}, the
                // buttons with Index 2 and 1 fade in, and selecting column 0 involves the leading
                // button at -1.
                var isShow = selectionList.Contains(item.Index) || selectionList.Contains(item.Index + 1);

                item.BeginAnimation(OpacityProperty, isShow ? showAnimation : hideAnimation);
            }
        }

        private void DropStart(MouseEventArgs e)
        {
            if (selectioColumnList == null || selectioColumnList.Count < 1)
            {
                return;
            }

            DropStartAction?.Invoke(selectioColumnList, e);
        }

        public void SetCanDrop(List<int> slectedRow)
        {
            foreach (var item in selectButtonList)
            {
                if (slectedRow.Contains(item.Index))
                {
                    item.SetCanDropable(true);
                }
                else
                {
                    item.SetCanDropable(false);
                }
            }
        }
        #endregion

    }
}
