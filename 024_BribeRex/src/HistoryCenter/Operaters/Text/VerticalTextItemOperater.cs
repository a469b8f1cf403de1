/*
 * Reverts or replays an edit to a vertical text item. Character spacing, line spacing, document
 * and the right-to-left flag go through UpdateData together. Then the item's width and height are
 * set and OnMoveEnd is called. Undo uses the record's old values and Redo the new ones, and a
 * missing record or an item that is not a VerticalTextItem ends the call.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Text;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class VerticalTextItemOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            VerticalTextItemOprParam opr = record as VerticalTextItemOprParam;
            if (opr == null)
            {
                return;
            }

            opr.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as VerticalTextItem;
            if (item == null)
            {
                return;
            }

            item.UpdateData(opr.OldCharSpace, opr.OldLineSpace, opr.OldDocument, opr.OldIsRightToLeft);
            item.SwElement.DblWidth = opr.OldItemWidth;
            item.SwElement.DblHeight = opr.OldItemHeight;
            // OnMoveEnd runs last, after both the content and the size are in place.
            item.OnMoveEnd();
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            VerticalTextItemOprParam opr = record as VerticalTextItemOprParam;
            if (opr == null)
            {
                return;
            }

            opr.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as VerticalTextItem;
            if (item == null)
            {
                return;
            }

            item.UpdateData(opr.NewCharSpace, opr.NewLineSpace, opr.NewDocument, opr.NewIsRightToLeft);
            item.SwElement.DblWidth = opr.NewItemWidth;
            item.SwElement.DblHeight = opr.NewItemHeight;
            // Redo keeps the same order as Undo: data, then size, then OnMoveEnd.
            item.OnMoveEnd();
        }
    }
}
