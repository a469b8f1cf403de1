using System.Linq;
using TalmeRen.Entity.Table;

namespace TalmeRen.Table
{
    /// <summary>
    /// 表格行列记录：把表格当前的行高列宽写入表格数据，并查找行的尺寸记录
    /// </summary>
    public class TableRowColumnRecorder
    {
        private readonly Table table;

        public TableRowColumnRecorder(Table table)
        {
            this.table = table;
        }

        /// <summary>
        /// 记录行列定义（行号/列号 -> 行高/列宽），表格重新加载时按此还原
        /// </summary>
        public void RecordTableDefinitions()
        {
            var swTable = table.SwTable;
            swTable.RowDefinitionRecords.Clear();
            for (int i = 0; i < table.tableGrid.RowDefinitions.Count; i++)
            {
                swTable.RowDefinitionRecords[i] = table.tableGrid.RowDefinitions[i].Height;
            }
            swTable.ColumnDefinitionRecords.Clear();
            for (int i = 0; i < table.tableGrid.ColumnDefinitions.Count; i++)
            {
                swTable.ColumnDefinitionRecords[i] = table.tableGrid.ColumnDefinitions[i].Width;
            }
        }

        /// <summary>
        /// 获取行的尺寸记录，没有时为null
        /// </summary>
        public RowSizeRecord GetRecord(int rowIndex)
        {
            return table.SwTable.RowSizeRecords.FirstOrDefault(p => p.RowIndex == rowIndex);
        }
    }
}
