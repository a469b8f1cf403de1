/*
 * Holds the data of a column deletion: the removed column widths by index, the affected cells and
 * the removed cells. All three collections are null until a caller assigns them.
 */
using System.Collections.Generic;

namespace TalmeRen.Entity.Table
{
    public class TableDeleteColumnInfo
    {
        /// <summary>
        /// 删除的列记录
        /// Key：列索引，Value：该列宽度
        /// </summary>
        public Dictionary<int, double> DeleteColumnWidthRecord { get; set; }

        /// <summary>
        /// 受影响的单元格数据
        /// </summary>
        public List<Structs.BeAffectedCellData> BeAffectedCellDatas { get; set; }

        /// <summary>
        /// 删除的单元格
        /// </summary>
        public List<Elements.Tables.SWTableCell> DeleteCells { get; set; }
    }
}
