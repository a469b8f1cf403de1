/*
 * Replays an internal-state change on a line segment item using its stored string data. Redo gives
 * StrNewData to the item's Redo and Undo gives StrOldData to its Undo. After either call the
 * canvas selector decorator is updated. Records of another type, or IDs that do not resolve to a
 * LineSegmentItem, are ignored and the decorator is left alone.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;
using TalmeRen.Entity.Elements.Extension;

namespace BribeRex.HistoryCenter.Operaters.LineSegment
{
    /// <summary>
    /// 线段内部状态修改历史操作记录
    /// </summary>
    public class LineSegmentInternalOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            LineSegmentInternalOperaterParam p = record as LineSegmentInternalOperaterParam;
            if (p != null)
            {
                p.Parse();

                LineSegmentItem lineSegmentItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as LineSegmentItem;
                if (lineSegmentItem != null)
                {
                    lineSegmentItem.Redo(p.StrNewData);

                    // The decorator is updated only after the item has applied its state, and only
                    // when a LineSegmentItem was found, so it reflects the segment after the
                    // change.
                    ServiceRegistry.DesignerCanvas.UpdateSelectorDecorator();
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            LineSegmentInternalOperaterParam p = record as LineSegmentInternalOperaterParam;
            if (p != null)
            {
                p.Parse();

                LineSegmentItem lineSegmentItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as LineSegmentItem;
                if (lineSegmentItem != null)
                {
                    lineSegmentItem.Undo(p.StrOldData);

                    ServiceRegistry.DesignerCanvas.UpdateSelectorDecorator();
                }
            }
        }
    }
}
