/*
 * Undoes and redoes moving a straight line's end points. Each direction parses the record and
 * takes the New or Old line snapshot. It copies the snapshot's bounding box and both end-point
 * coordinates onto the live SWLine of the item found by ID. It then selects that item and turns on
 * the selector decorator so the changed line appears selected. A null snapshot makes the call do
 * nothing.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class SWLinePointChangeOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as SWLinePointChangeOperaterParam;
            param.Parse();
            // A null NewLine means nothing was recorded for redo, so the canvas and selection stay
            // unchanged.
            if (param.NewLine != null)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var oldSwElment = designerItem.SwElement as SWLine;
                // Values are copied field by field onto the existing element and its existing
                // point objects. The designer item keeps the same element instance, and the
                // snapshot is never attached to it.
                oldSwElment.DblX = param.NewLine.DblX;
                oldSwElment.DblY = param.NewLine.DblY;
                oldSwElment.DblWidth = param.NewLine.DblWidth;
                oldSwElment.DblHeight = param.NewLine.DblHeight;
                oldSwElment.StartSwPoint.DblX = param.NewLine.StartSwPoint.DblX;
                oldSwElment.StartSwPoint.DblY = param.NewLine.StartSwPoint.DblY;
                oldSwElment.EndSwPoint.DblX = param.NewLine.EndSwPoint.DblX;
                oldSwElment.EndSwPoint.DblY = param.NewLine.EndSwPoint.DblY;

                // Selecting the item and showing the decorator afterwards makes the selection
                // handles follow the restored geometry.
                ServiceRegistry.SelectionService.SelectItem(designerItem);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as SWLinePointChangeOperaterParam;
            param.Parse();
            // This mirrors Redo, copying from OldLine.
            if (param.OldLine != null)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var oldSwElment = designerItem.SwElement as SWLine;
                oldSwElment.DblX = param.OldLine.DblX;
                oldSwElment.DblY = param.OldLine.DblY;
                oldSwElment.DblWidth = param.OldLine.DblWidth;
                oldSwElment.DblHeight = param.OldLine.DblHeight;
                oldSwElment.StartSwPoint.DblX = param.OldLine.StartSwPoint.DblX;
                oldSwElment.StartSwPoint.DblY = param.OldLine.StartSwPoint.DblY;
                oldSwElment.EndSwPoint.DblX = param.OldLine.EndSwPoint.DblX;
                oldSwElment.EndSwPoint.DblY = param.OldLine.EndSwPoint.DblY;

                ServiceRegistry.SelectionService.SelectItem(designerItem);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }

        }
    }
}
