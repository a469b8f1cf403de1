/*
 * Undoes and redoes edits to a teaching line, covering its bounds, end points and erase state. It
 * copies the Old or New snapshot field by field onto the live SWTeachingLine, as the straight-line
 * operator does. It also restores the clip geometry and erased flag, then passes the geometry to
 * the TeachingArrowLineItem so the visible clipping matches the data. Afterwards the item is
 * selected and the selector decorator is turned on. Undo and Redo are symmetric; only the snapshot
 * they read differs.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;
using BribeRex.HistoryCenter.OperaterParameter.Shape;
using TalmeRen.Entity.Elements.Line;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.Operaters.Shape
{
    public class TeachingLinePointOperator : OperaterBase
    {
        public override void Undo(OperaterParamBase record)
        {
            var param = record as TeachingLinePointOperatorParam;
            param.Parse();
            // A null OldLine means nothing was recorded for undo, so the canvas is left as it is.
            if (param.OldLine != null)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var oldSwElment = designerItem.SwElement as SWTeachingLine;
                // The values are written onto the existing element and its point objects, so the
                // item keeps its own element instance.
                oldSwElment.DblX = param.OldLine.DblX;
                oldSwElment.DblY = param.OldLine.DblY;
                oldSwElment.DblWidth = param.OldLine.DblWidth;
                oldSwElment.DblHeight = param.OldLine.DblHeight;
                oldSwElment.StartSwPoint.DblX = param.OldLine.StartSwPoint.DblX;
                oldSwElment.StartSwPoint.DblY = param.OldLine.StartSwPoint.DblY;
                oldSwElment.EndSwPoint.DblX = param.OldLine.EndSwPoint.DblX;
                oldSwElment.EndSwPoint.DblY = param.OldLine.EndSwPoint.DblY;
                // The clip data is stored on the element and also applied to the item through
                // SetClipGeometry, so the saved state and the drawn clip agree.
                oldSwElment.ClipGeometryData = param.OldLine.ClipGeometryData;
                oldSwElment.IsErased = param.OldLine.IsErased;
                (designerItem as TeachingArrowLineItem).SetClipGeometry(oldSwElment.ClipGeometryData);

                // Reselecting the item after the update refreshes the selection handles for the
                // restored geometry.
                ServiceRegistry.SelectionService.SelectItem(designerItem);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }
        }

        public override void Redo(OperaterParamBase record)
        {
            var param = record as TeachingLinePointOperatorParam;
            param.Parse();
            // This mirrors Undo: a null NewLine skips redo entirely.
            if (param.NewLine != null)
            {
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                var oldSwElment = designerItem.SwElement as SWTeachingLine;
                oldSwElment.DblX = param.NewLine.DblX;
                oldSwElment.DblY = param.NewLine.DblY;
                oldSwElment.DblWidth = param.NewLine.DblWidth;
                oldSwElment.DblHeight = param.NewLine.DblHeight;
                oldSwElment.StartSwPoint.DblX = param.NewLine.StartSwPoint.DblX;
                oldSwElment.StartSwPoint.DblY = param.NewLine.StartSwPoint.DblY;
                oldSwElment.EndSwPoint.DblX = param.NewLine.EndSwPoint.DblX;
                oldSwElment.EndSwPoint.DblY = param.NewLine.EndSwPoint.DblY;
                // As in Undo, the erase data and flag are restored along with the geometry, so
                // redo brings back the erased state too.
                oldSwElment.ClipGeometryData = param.NewLine.ClipGeometryData;
                oldSwElment.IsErased = param.NewLine.IsErased;
                (designerItem as TeachingArrowLineItem).SetClipGeometry(oldSwElment.ClipGeometryData);

                ServiceRegistry.SelectionService.SelectItem(designerItem);
                ServiceRegistry.DesignerCanvas.SetSelectorDecorator(true);
            }
        }
    }
}
