/*
 * Restores a table's overall width together with its width record. Each method casts and parses
 * the record and finds the table item by ID. It then sets the element's DblWidth and passes the
 * matching record to RevertAdjustTableWidth. A wrong record type or a missing table returns
 * without any change.
 */
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Table;
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using TalmeRen.Entity.Elements;

namespace BribeRex.HistoryCenter.Operaters.Table
{
    /// <summary>
    /// 表格宽度调整操作
    /// </summary>
    public class TableAdjustWdithOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as TableAdjustWidthOperaterParam;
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
            // The overall width is written before the table reverts its width record, with New
            // values on redo.
            designerItem.SwElement.DblWidth = param.NewTableWidth;
            designerItem.RevertAdjustTableWidth(param.NewWidthRecord);
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as TableAdjustWidthOperaterParam;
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
            designerItem.SwElement.DblWidth = param.OldTableWidth;  
            // Undo pairs OldTableWidth with OldWidthRecord, in the same order as Redo.
            designerItem.RevertAdjustTableWidth(param.OldWidthRecord);
        }
    }
}
