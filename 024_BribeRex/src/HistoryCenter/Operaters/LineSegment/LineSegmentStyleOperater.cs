/*
 * Replays a style change on a line segment: stroke color, stroke thickness, dotted style and arrow
 * style, together with the element's X, Y, width, height and end point. Redo copies the New values
 * and Undo copies the Old values from the parsed record onto the item's SWLineSegment. It then
 * calls InitialLineSegmentOptionValue on the designer view model. The start point is not part of
 * this record, so only the end point of the segment is restored. A record of another type, a
 * missing LineSegmentItem or an element of another type leaves everything unchanged.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.LineSegment;

namespace BribeRex.HistoryCenter.Operaters.LineSegment
{
    /// <summary>
    /// 线段设置样式操作历史记录
    /// </summary>
    public class LineSegmentStyleOperater : OperaterBase
    {
        /// <summary>
        /// 前进
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            LineSegmentStyleOperatorParam p = record as LineSegmentStyleOperatorParam;
            if (p != null)
            {
                // Parse must run before ID or any style or geometry value is read.
                p.Parse();

                LineSegmentItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as LineSegmentItem;
                if (item == null)
                {
                    return;
                }

                TalmeRen.Entity.Elements.Extension.SWLineSegment lineSegmentEntity = item.SwElement as TalmeRen.Entity.Elements.Extension.SWLineSegment;
                if (lineSegmentEntity != null)
                {
                    // Style values are written before geometry. All of these are plain property
                    // writes with no comparison against the current value, so each replay sets
                    // every field even when nothing differs.
                    lineSegmentEntity.StrStrokeColor = p.StrStrokeColorNew;
                    lineSegmentEntity.IntStrokeThickness = p.IntStrokeThicknessNew;
                    lineSegmentEntity.SwDottedStyle = p.SwDottedStyleNew;
                    lineSegmentEntity.SwArrowStyle = p.SwArrowStyleNew;
                    //重做X、Y、宽度、高度
                    lineSegmentEntity.DblX = p.NewX;
                    lineSegmentEntity.DblY = p.NewY;
                    lineSegmentEntity.DblWidth = p.NewWidth;
                    lineSegmentEntity.DblHeight = p.NewHeight;
                    // Only the end point is restored here. The start point keeps whatever value it
                    // currently has, so this record never moves the segment's start.
                    lineSegmentEntity.EndSwPoint.DblX = p.NewEndPointX;
                    lineSegmentEntity.EndSwPoint.DblY = p.NewEndPointY;

                    // Called once after all ten writes, and only when the element cast succeeded.
                    ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            LineSegmentStyleOperatorParam p = record as LineSegmentStyleOperatorParam;
            if (p != null)
            {
                p.Parse();

                LineSegmentItem item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID) as LineSegmentItem;
                if (item == null)
                {
                    return;
                }

                TalmeRen.Entity.Elements.Extension.SWLineSegment lineSegmentEntity = item.SwElement as TalmeRen.Entity.Elements.Extension.SWLineSegment;
                if (lineSegmentEntity != null)
                {
                    // Mirrors Redo: the same style fields and the same geometry fields are written
                    // from the Old values, again leaving the start point untouched.
                    lineSegmentEntity.StrStrokeColor = p.StrStrokeColorOld;
                    lineSegmentEntity.IntStrokeThickness = p.IntStrokeThicknessOld;
                    lineSegmentEntity.SwDottedStyle = p.SwDottedStyleOld;
                    lineSegmentEntity.SwArrowStyle = p.SwArrowStyleOld;
                    //回退X、Y、宽度、高度
                    lineSegmentEntity.DblX = p.OldX;
                    lineSegmentEntity.DblY = p.OldY;
                    lineSegmentEntity.DblWidth = p.OldWidth;
                    lineSegmentEntity.DblHeight = p.OldHeight;
                    lineSegmentEntity.EndSwPoint.DblX = p.OldEndPointX;
                    lineSegmentEntity.EndSwPoint.DblY = p.OldEndPointY;

                    ServiceRegistry.DesignerVM.InitialLineSegmentOptionValue();
                }
            }
        }
    }
}
