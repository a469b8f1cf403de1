/*
 * Carries how one table cell is affected by a change: its row and column, a change to its index
 * and a change to its span, plus a flag set by the constructor.
 */
namespace TalmeRen.Entity.Table.Structs
{
    public struct BeAffectedCellData
    {
        public bool IsDeleteRowChangeData
        {
            get;set;
        }

        /// <summary>
        /// 受影响单元格所处行号
        /// </summary>
        public int RowNo
        {
            get;set;
        }

        /// <summary>
        /// 受影响单元格所处列号
        /// </summary>
        public int ColumnNo
        {
            get;set;
        }
        /// <summary>
        /// 受影响单元格的序列Id改变值，范围（-1-1）
        /// </summary>
        public int IndexChangeValue
        {
            get;set;
        }
        /// <summary>
        /// 受影响单元格的Span改变值
        /// </summary>
        public int SpanChangeValue
        {
            get;set;
        }

        /// <summary>
        /// Chaining to this() zero-initializes the struct, so its auto-property backing fields are
        /// definitely assigned before the setters run.
        /// </summary>
        public BeAffectedCellData(bool isDeleteRowChangeData, int rowNo, int columnNo, int indexChangeValue, int spanChangeValue) : this()
        {
            IsDeleteRowChangeData = isDeleteRowChangeData;
            RowNo = rowNo;
            ColumnNo = columnNo;
            IndexChangeValue = indexChangeValue;
            SpanChangeValue = spanChangeValue;
        }
    }
}
