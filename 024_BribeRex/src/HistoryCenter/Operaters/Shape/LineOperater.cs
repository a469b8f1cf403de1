/*
 * Replays a style change on a line element. Redo copies the New values and Undo copies the Old
 * values of stroke color, stroke thickness, dotted style and arrow style onto the element of the
 * designer item with the record's ID. Color and thickness are set through the SWElement base,
 * while dotted and arrow styles are set after casting to SWLine. Records of another type are
 * ignored, and no view model refresh follows either direction.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements;
using TalmeRen.Entity.Elements.Line;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    /// <summary>
    /// 线条操作记录
    /// </summary>
    public class LineOperater : OperaterBase
    {
        /// <summary>
        /// 重做
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            LineOperaterParam p = record as LineOperaterParam;
            if (p != null)
            {
                p.Parse();

                // The null check guards the element itself and skips all four writes when it is
                // null.
                SWElement swElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID).SwElement;
                if (swElement != null)
                {
                    swElement.StrStrokeColor = p.StrStrokeColorNew;
                    swElement.IntStrokeThickness = p.IntStrokeThicknessNew;
                    (swElement as SWLine).SwDottedStyle = p.SwDottedStyleNew;
                    (swElement as SWLine).SwArrowStyle = p.SwArrowStyleNew;
                }
            }
        }
        /// <summary>
        /// 回退
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            LineOperaterParam p = record as LineOperaterParam;
            if (p != null)
            {
                p.Parse();

                SWElement swElement = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(p.ID).SwElement;
                if (swElement != null)
                {
                    // Writes the same four properties as Redo, in the same order, from the Old
                    // values.
                    swElement.StrStrokeColor = p.StrStrokeColorOld;
                    swElement.IntStrokeThickness = p.IntStrokeThicknessOld;
                    (swElement as SWLine).SwDottedStyle = p.SwDottedStyleOld;
                    (swElement as SWLine).SwArrowStyle = p.SwArrowStyleOld;
                }
            }
        }
    }
}
