using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using TalmeRen.Entity.Elements.Tables;
using TalmeRen.Entity.Table;

namespace TalmeRen.Table.Themes
{
    /// <summary>
    /// 表格主题：表头行用表头色，其余行按单双行交替着色，表格线用主题的边框色和粗细
    /// </summary>
    public static class TableThemeManager
    {
        /// <summary>
        /// 默认主题（蓝色表头）
        /// </summary>
        public static TableTheme GetDefaultTheme()
        {
            return new TableTheme
            {
                ThemeType = ThemeType.Default,
                HeaderBackground = new SolidColorBrush(Color.FromRgb(103, 154, 239)),
                TableBorderBrush = new SolidColorBrush(Color.FromRgb(51, 114, 220)),
                HeaderForeground = Brushes.White,
                SingleRowBackground = Brushes.White,
                DoubleRowBackground = Brushes.White
            };
        }

        /// <summary>
        /// 应用主题，所有单元格都换成主题的颜色
        /// </summary>
        public static void SetTableTheme(Table table, TableTheme theme)
        {
            ApplyTheme(table, theme, true);
        }

        /// <summary>
        /// 行列变化后刷新主题，自定义了颜色的单元格保持原色
        /// </summary>
        public static void RefreshTableTheme(Table table, TableTheme theme)
        {
            ApplyTheme(table, theme, false);
        }

        private static void ApplyTheme(Table table, TableTheme theme, bool includeCustomColor)
        {
            if (theme == null)
            {
                return;
            }
            foreach (var cell in table.tableGrid.Children.OfType<TableCell>())
            {
                var cellData = cell.DataContext as SWTableCell;
                if (cellData == null)
                {
                    continue;
                }
                if (cellData.RowNo == 0)
                {
                    cell.Foreground = theme.HeaderForeground;
                }
                else
                {
                    cell.ClearValue(Control.ForegroundProperty);
                }
                if (cellData.IsCustomColor && !includeCustomColor)
                {
                    continue;
                }
                if (cellData.RowNo == 0)
                {
                    cellData.Background = theme.HeaderBackground;
                }
                else
                {
                    cellData.Background = cellData.RowNo % 2 == 1 ? theme.SingleRowBackground : theme.DoubleRowBackground;
                }
            }
            table.ReDrawTableLine();
        }
    }
}
