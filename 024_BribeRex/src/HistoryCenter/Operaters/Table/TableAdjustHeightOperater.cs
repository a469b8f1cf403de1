/*
 * Restores a table's overall height together with its row records. Each method casts and parses
 * the record and finds the table item by ID. It then sets the element's DblHeight and passes the
 * matching row record list to RevertAdjustTableHeight. A wrong record type or a missing table
 * returns without any change.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;

namespace BribeRex.HistoryCenter.Operaters.Table
{
    /// <summary>
    /// 表格高度调整操作
    /// </summary>
    public class TableAdjustHeightOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as TableAdjustHeightOperaterParam;
            if (param == null)
            {
                return;
            }
            param.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
            if (designerItem == null)
            {
                return;
            }
            // The overall height is set before the rows are reverted, so both values come from the
            // same New snapshot.
            designerItem.SwElement.DblHeight = param.NewTableHeight;
            designerItem.RevertAdjustTableHeight(param.NewRowRecordList);
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as TableAdjustHeightOperaterParam;
            if (param == null)
            {
                return;
            }
            param.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID) as TableItem;
            if (designerItem == null)
            {
                return;
            }
            designerItem.SwElement.DblHeight = param.OldTableHeight;
            // Undo uses the Old height and the Old row list as a pair, in the same order as Redo.
            designerItem.RevertAdjustTableHeight(param.OldRowRecordList);
        }
    }
}
