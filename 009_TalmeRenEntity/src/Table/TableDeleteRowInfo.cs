using System.Collections.Generic;

namespace TalmeRen.Entity.Table
{
    /// <summary>
    /// Data kept from a row deletion, so it can be restored, including the heights before and
    /// after.
    /// </summary>
    public class TableDeleteRowInfo
    {
        /// <summary>
        /// 旧高度，删除之前的高度
        /// </summary>
        public double OldHeight { get; set; }

        /// <summary>
        /// 新高度，删除之后的高度
        /// </summary>
        public double NewHeight { get; set; }

        /// <summary>
        /// 删除的行记录
        /// </summary>
        public List<RowSizeRecord> DeleteRowInfo { get; set; }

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
