/*
 * Lets the user edit a copy of a chart's data table in a DataGrid and returns a trimmed table
 * through dt when the dialog is confirmed. The constructor copies the chart's table, builds one
 * grid text column per table column and pads small tables with blank rows and columns. The menu
 * and key handlers cut, paste, delete and insert directly on dt. They turn a selected cell into a
 * table position with Items.IndexOf for the row and DisplayIndex for the column, so grid columns
 * and table columns must stay in the same order; InsertColumn and MenuDelColumn_Click change both
 * together. BtnOk_Click removes empty rows and columns and accepts the result only if at least two
 * rows and two columns remain.
 */
namespace BribeRex.UI.Chart
{
    using TalmeRen.Entity.Elements.Extension;
    using TalmeRen.Extension.Entity.Chart;
    using TalmeRen.ExMessageBox;
    using TalmeRen.History;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// WinChartData.xaml 的交互逻辑
    /// </summary>
    public partial class WinChartData : Window
    {
        /// <summary>
        /// The working table the grid edits; after DialogResult is true it holds the trimmed copy
        /// made in BtnOk_Click.
        /// </summary>
        public DataTable dt;

        public WinChartData(SWChart model)
        {
            InitializeComponent();
            // model.Data must be an SWExtensionChart; otherwise chart is null and the copy below
            // throws.
            SWExtensionChart chart = model.Data as SWExtensionChart;

            // The grid edits a copy, so the chart's own table is untouched until the caller reads
            // dt.
            dt = chart.Data.Copy();
            SetBinding();
            int rc = dt.Rows.Count;
            // Adds at most two blank rows toward a total of seven: 3 rows gives add = 4, capped to
            // 2, ending at 5 rows; 6 rows gives 1; 7 or more gives none.
            if (rc < 7)
            {
                int add = 7 - rc;
                if (add > 2)
                {
                    add = 2;
                }
                for (int i = 0; i < add; i++)
                {
                    dt.Rows.Add(dt.NewRow());
                }

            }
            int cc = dt.Columns.Count;
            // Columns are padded the same way toward six: 4 columns gain 2, 5 gain 1. Each padding
            // column gets a generated name from AddColumn.
            if (cc < 6)
            {
                int add = 6 - cc;
                if (add > 2)
                {
                    add = 2;
                }
                for (int i = 0; i < add; i++)
                {
                    AddColumn("");
                }
            }
        }

        /// <summary>
        /// Trims a copy, so a rejected table leaves dt as the user left it. A cell counts as filled
        /// only if its text is non-blank after Trim; cells of new rows hold DBNull, whose text is
        /// empty. Both loops run from the last index down, so RemoveAt never shifts an index that
        /// is still to be checked.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DataTable dd = dt.Copy();
            for (int i = dd.Rows.Count - 1; i >= 0; i--)
            {
                bool rm = true;
                for (int j = 0; j < dd.Columns.Count; j++)
                {
                    if (dd.Rows[i][j] != null)
                    {
                        if (dd.Rows[i][j].ToString().Trim() != "")
                        {
                            rm = false;
                            break;
                        }
                    }
                }
                if (rm)
                {
                    dd.Rows.RemoveAt(i);
                }
            }
            for (int j = dd.Columns.Count - 1; j >= 0; j--)
            {
                bool rm = true;
                for (int i = 0; i < dd.Rows.Count; i++)
                {
                    if (dd.Rows[i][j] != null)
                    {
                        if (dd.Rows[i][j].ToString().Trim() != "")
                        {
                            rm = false;
                            break;
                        }
                    }
                }
                if (rm)
                {
                    dd.Columns.RemoveAt(j);
                }
            }
            // At least two rows and two columns must remain; for example, a table trimmed to 3
            // rows by 1 column is rejected and the dialog stays open.
            if (dd.Rows.Count - 1 <= 0 || dd.Columns.Count - 1 <= 0)
            {
                ShowMessageBox.Show("请输入有效的表格数据", "错误", ExMessageBoxButton.OK, ExMessageBoxImage.Error);
                return;
            }
            dt = dd.Copy();
            DialogResult = true;
        }

        /// <summary>
        /// Creates the grid columns in table order before binding, so a grid DisplayIndex equals
        /// the table column ordinal.
        /// </summary>
        private void SetBinding()
        {
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                AddColumn(dt.Columns[i].ColumnName);
            }
            dgChart.ItemsSource = dt.DefaultView;
        }

        /// <summary>
        /// An empty name creates a new string column at the end of dt. The name is "c_" plus the
        /// time down to milliseconds, for example "c_143005123", and Thread.Sleep(1) keeps two
        /// calls in a row from getting the same name. The binding path is the column name, which
        /// each DataRowView resolves.
        /// </summary>
        private void AddColumn(string columnName = "")
        {
            if (string.IsNullOrEmpty(columnName))
            {
                Thread.Sleep(1);
                columnName = "c_" + DateTime.Now.ToString("HHmmssfff");
                dt.Columns.Add(columnName, typeof(string));
            }
            Binding columBd = new Binding(columnName);           
            DataGridTextColumn Col = new DataGridTextColumn();            
            Col.Width = 92;
            Col.CanUserResize = true;
            Col.CanUserSort = false;
            Col.Binding = columBd;
            dgChart.Columns.Add(Col);
        }

        /// <summary>
        /// Only a generated column is moved with SetOrdinal to index, so the table and grid orders
        /// still match after Columns.Insert at the same index.
        /// </summary>
        private void InsertColumn(int index, string columnName = "")
        {
            if (string.IsNullOrEmpty(columnName))
            {
                Thread.Sleep(1);
                columnName = "c_" + DateTime.Now.ToString("HHmmssfff");
                dt.Columns.Add(columnName, typeof(string));
                dt.Columns[columnName].SetOrdinal(index);
            }
            Binding columBd = new Binding(columnName);
            DataGridTextColumn Col = new DataGridTextColumn();
            Col.Width = 92;
            Col.CanUserResize = true;
            Col.CanUserSort = false;
            Col.Binding = columBd;
            dgChart.Columns.Insert(index, Col);
        }

        private void AddRow()
        {
            dt.Rows.Add(dt.NewRow());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void MenuCut_Click(object sender, RoutedEventArgs e)
        {
            Cut();
        }

        private void MenuCopy_Click(object sender, RoutedEventArgs e)
        {

        }

        private void MenuPaste_Click(object sender, RoutedEventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// Blanks each selected cell, using DisplayIndex as the table column index.
        /// </summary>
        private void MenuDelUnit_Click(object sender, RoutedEventArgs e)
        {
            var cells = dgChart.SelectedCells;
            if (cells.Any())
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i];
                    int r = dgChart.Items.IndexOf(cell.Item);
                    int c = cell.Column.DisplayIndex;
                    dt.Rows[r][c] = "";
                }
            }
        }

        /// <summary>
        /// Collects each selected row index once, then removes them from highest to lowest; with
        /// rows 1 and 3 selected, row 3 goes first, so row 1 has not shifted.
        /// </summary>
        private void MenuDelRow_Click(object sender, RoutedEventArgs e)
        {
            var cells = dgChart.SelectedCells;
            if (cells.Any())
            {
                List<int> indexList = new List<int>();
                for (int i = cells.Count - 1; i >= 0; i--)
                {
                    var cell = cells[i];
                    int r = dgChart.Items.IndexOf(cell.Item);
                    if (!indexList.Contains(r))
                    {
                        indexList.Add(r);
                    }
                }
                indexList.Sort();
                for (int i = indexList.Count - 1; i >= 0; i--)
                {
                    dt.Rows.RemoveAt(indexList[i]);
                }
            }
        }

        /// <summary>
        /// Removes the grid column and the table column at the same index, highest first, so the
        /// two orders stay aligned.
        /// </summary>
        private void MenuDelColumn_Click(object sender, RoutedEventArgs e)
        {
            var cells = dgChart.SelectedCells;
            if (cells.Any())
            {
                List<int> indexList = new List<int>();
                for (int i = cells.Count - 1; i >= 0; i--)
                {
                    var cell = cells[i];
                    int c = cell.Column.DisplayIndex;
                    if (!indexList.Contains(c))
                    {
                        indexList.Add(c);
                    }
                }
                indexList.Sort();
                for (int i = indexList.Count - 1; i >= 0; i--)
                {
                    dgChart.Columns.RemoveAt(indexList[i]);
                    dt.Columns.RemoveAt(indexList[i]);
                }
            }
        }

        /// <summary>
        /// Inserts a blank row at the first selected cell's row, pushing that row down.
        /// </summary>
        private void MenuRowUp_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0, columnIndex = 0;
            if (GetCellXY(ref rowIndex, ref columnIndex))
            {
                dt.Rows.InsertAt(dt.NewRow(), rowIndex);
            }
        }

        /// <summary>
        /// Inserts the blank row just below the first selected cell's row.
        /// </summary>
        private void MenuRowDown_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0, columnIndex = 0;
            if (GetCellXY(ref rowIndex, ref columnIndex))
            {
                dt.Rows.InsertAt(dt.NewRow(), rowIndex + 1);
            }
        }

        /// <summary>
        /// Inserts a generated column at the selected column's position; the column-right handler
        /// below uses the next position.
        /// </summary>
        private void MenuColumnLeft_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0, columnIndex = 0;
            if (GetCellXY(ref rowIndex, ref columnIndex))
            {
                InsertColumn(columnIndex);
            }
        }

        private void MenuColumnRight_Click(object sender, RoutedEventArgs e)
        {
            int rowIndex = 0, columnIndex = 0;
            if (GetCellXY(ref rowIndex, ref columnIndex))
            {
                InsertColumn(columnIndex + 1);
            }
        }

        /// <summary>
        /// Reads the first entry of SelectedCells. When nothing is selected it returns false and
        /// leaves the ref arguments unchanged, and every caller then does nothing.
        /// </summary>
        private bool GetCellXY(ref int rowIndex, ref int columnIndex)
        {
            var cells = dgChart.SelectedCells;
            if (cells.Any())
            {
                var cell = cells.First();
                rowIndex = dgChart.Items.IndexOf(cell.Item);
                columnIndex = cell.Column.DisplayIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only when Control is the sole modifier held; Ctrl+X cuts and Ctrl+V pastes.
        /// </summary>
        private void DgChart_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                switch (e.Key)
                {
                    case Key.C:
                        break;
                    case Key.X:
                        Cut();
                        break;
                    case Key.V:
                        Paste();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes tab-separated clipboard text into the table, starting at the first selected cell.
        /// </summary>
        private void Paste()
        {
            int rowIndex = 0, columnIndex = 0;
            if (!GetCellXY(ref rowIndex, ref columnIndex))
            {
                return;
            }
            string ctx = Clipboard.GetText();
            if (string.IsNullOrEmpty(ctx))
            {
                return;
            }
            // Splitting on both '\r' and '\n' leaves an empty entry between the two characters of
            // each "\r\n"; the check below skips it, along with blank lines.
            string[] rows = ctx.Split(Environment.NewLine.ToCharArray());
            List<List<string>> vluesList = new List<List<string>>();
            for (int i = 0; i < rows.Length; i++)
            {
                string row = rows[i];
                if (!string.IsNullOrEmpty(row))
                {
                    string[] columns = row.Split('\t');
                    List<string> columnValues = new List<string>();
                    for (int j = 0; j < columns.Length; j++)
                    {
                        columnValues.Add(columns[j]);
                    }
                    vluesList.Add(columnValues);
                }
            }
            for (int i = 0; i < vluesList.Count; i++)
            {
                List<string> columnValues = vluesList[i];
                for (int j = 0; j < columnValues.Count; j++)
                {
                    // The table grows one cell at a time as the paste needs it. A 2-row, 3-column
                    // block pasted at row 5, column 4 of a 6 by 6 table adds a row when i reaches
                    // 1 and a column when j reaches 2. AddColumn appends at the end, which works
                    // because each needed index equals the current count.
                    if (rowIndex + i >= dt.Rows.Count)
                    {
                        dt.Rows.Add(dt.NewRow());
                    }
                    if (columnIndex + j >= dt.Columns.Count)
                    {
                        AddColumn();
                    }
                    dt.Rows[rowIndex + i][columnIndex + j] = columnValues[j];
                }
            }
        }

        /// <summary>
        /// Copies the selected cells to the clipboard and then blanks them. Values are grouped by
        /// row and then by column, so a cell listed twice keeps one entry.
        /// </summary>
        private void Cut()
        {
            var cells = dgChart.SelectedCells;
            Dictionary<int, Dictionary<int, string>> dic = new Dictionary<int, Dictionary<int, string>>();
            if (cells.Any())
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    var cell = cells[i];
                    int r = dgChart.Items.IndexOf(cell.Item);
                    int c = cell.Column.DisplayIndex;
                    object v = dt.Rows[r][c];
                    string val = v == null ? "" : v.ToString();
                    Dictionary<int, string> dicColumn = new Dictionary<int, string>();
                    if (!dic.Keys.Contains(r))
                    {
                        dic.Add(r, dicColumn);
                    }
                    else
                    {
                        dicColumn = dic[r];
                    }
                    if (!dicColumn.Keys.Contains(c))
                    {
                        dicColumn.Add(c, val);
                    }
                    else
                    {
                        dicColumn[c] = val;
                    }
                    dt.Rows[r][c] = "";
                }
                // Rows are written in ascending order with sorted columns joined by tabs and rows
                // joined by "\r\n", which is the format Paste reads back. Gaps close up: selecting
                // "a" at column 0 and "c" at column 2 of one row gives "a\tc".
                List<int> indexList = dic.Keys.ToList();
                indexList.Sort();
                StringBuilder ctxSb = new StringBuilder();
                for (int i = 0; i < indexList.Count; i++)
                {
                    var cc = dic[indexList[i]];
                    List<int> ccKeys = cc.Keys.ToList();
                    ccKeys.Sort();
                    for (int j = 0; j < ccKeys.Count; j++)
                    {
                        var cv = cc[ccKeys[j]];
                        if (j == ccKeys.Count - 1)
                        {
                            ctxSb.Append(cv);
                        }
                        else
                        {
                            ctxSb.Append(cv).Append("\t");
                        }
                    }
                    if (i != indexList.Count - 1)
                    {
                        ctxSb.Append("\r\n");
                    }
                }
                Clipboard.SetText(ctxSb.ToString());
            }
        }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Dragging with the left button anywhere on the grid moves the window.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
