/*
 * Replays a move or reshape of a line segment by writing coordinates straight onto its
 * SWLineSegment element. Redo writes the New values and Undo the Old values for the element's X,
 * Y, width and height and for both start and end points. Both directions write the same eight
 * values in the same order. After writing, they select the designer item and show the selector
 * decorator.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;

namespace BribeRex.HistoryCenter.Operaters.LineSegment
{
    /// <summary>
    /// 线段位置变更操作历史记录
    /// </summary>
    public class LineSegmentPointChangeOperator : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            LineSegmentPointChangeOperatorParam p = record as LineSegmentPointChangeOperatorParam;
            p.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID);
            var item = designerItem.SwElement as TalmeRen.Entity.Elements.Extension.SWLineSegment;
            // Position and size are written first, then the start point and the end point, so
            // every recorded coordinate is restored together rather than only the outer position.
            item.DblX = p.NewX;
            item.DblY = p.NewY;
            item.DblWidth = p.NewWidth;
            item.DblHeight = p.NewHeight;
            item.StartSwPoint.DblX = p.NewStartPointX;
            item.StartSwPoint.DblY = p.NewStartPointY;
            item.EndSwPoint.DblX = p.NewEndPointX;
            item.EndSwPoint.DblY = p.NewEndPointY;

            // Every replay selects this segment and then turns the selector decorator on with
            // true.
            ServiceRegistry.SelectionService.SelectItem(designerItem);
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            LineSegmentPointChangeOperatorParam p = record as LineSegmentPointChangeOperatorParam;
            p.Parse();
            var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID);
            var item = designerItem.SwElement as TalmeRen.Entity.Elements.Extension.SWLineSegment;
            // Writes the same eight fields as Redo, in the same order, taken from the Old values.
            item.DblX = p.OldX;
            item.DblY = p.OldY;
            item.DblWidth = p.OldWidth;
            item.DblHeight = p.OldHeight;
            item.StartSwPoint.DblX = p.OldStartPointX;
            item.StartSwPoint.DblY = p.OldStartPointY;
            item.EndSwPoint.DblX = p.OldEndPointX;
            item.EndSwPoint.DblY = p.OldEndPointY;

            ServiceRegistry.SelectionService.SelectItem(designerItem);
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
        }
    }
}
