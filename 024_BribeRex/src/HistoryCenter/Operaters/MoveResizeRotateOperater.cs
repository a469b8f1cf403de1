/*
 * Restores an item's position, size, rotation and moved flag, for undo and redo. Each direction
 * writes the recorded old or new values onto the item's element, then tells the item about a size
 * change and a finished move where those apply. It then refreshes the canvas layout, calls
 * SetSelectorDecorator(false), and lets an image item refresh its inverted rendering.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter;

namespace BribeRex.HistoryCenter.Operaters
{
    /// <summary>
    /// MoveResizeRotateOperater
    /// </summary>
    public class MoveResizeRotateOperater : OperaterBase
    {
        /// <summary>
        /// Redo
        /// </summary>
        /// <param name="record"></param>
        public override void Redo(OperaterParamBase record)
        {
            var param = record as MoveResizeRotateOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            // A missing item and an item without an element are both skipped, so the steps below
            // need no null checks.
            if (item == null || item.SwElement == null)
            {
                return;
            }
            item.SwElement.DblX = param.DblLocationXNew;
            item.SwElement.DblY = param.DblLocationYNew;
            item.SwElement.DblWidth = param.DblWidthNew;
            item.SwElement.DblHeight = param.DblHeightNew;
            item.SwElement.DblRotate = param.RotateAngelNew;
            item.SwElement.IsMoved = param.IsMovedNew;

            // OnSizeChange receives scale ratios rather than sizes, and only when the width or
            // height changed. For width 100 to 150 with height 80 unchanged, Redo passes 1.5 and
            // 1.0.
            if (param.DblHeightNew != param.DblHeightOld || param.DblWidthNew != param.DblWidthOld)
            {
                item.OnSizeChange(param.DblWidthNew / param.DblWidthOld, param.DblHeightNew / param.DblHeightOld);
            }
            // The move notification follows the record's IsMoved flag; it does not compare
            // coordinates.
            if (param.IsMoved)
            {
                item.OnMoveEnd();
            }
            
            ServiceRegistry.DesignerCanvas.UpdateLayout();
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
           
            UpdateInverted(param.ID);
        }
        /// <summary>
        /// Undo
        /// </summary>
        /// <param name="record"></param>
        public override void Undo(OperaterParamBase record)
        {
            var param = record as MoveResizeRotateOperaterParam;
            param.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(record.ID);
            if (item == null || item.SwElement == null)
            {
                return;
            }
            item.SwElement.DblX = param.DblLocationXOld;
            item.SwElement.DblY = param.DblLocationYOld;
            item.SwElement.DblWidth = param.DblWidthOld;
            item.SwElement.DblHeight = param.DblHeightOld;
            item.SwElement.DblRotate = param.RotateAngelOld;
            item.SwElement.IsMoved = param.IsMovedOld;
            

            if (param.DblHeightNew != param.DblHeightOld || param.DblWidthNew != param.DblWidthOld)
            {
                // Undo passes the inverse ratios, which in the same example are 100/150 ≈ 0.667
                // and 1.0, so the two calls cancel out.
                item.OnSizeChange( param.DblWidthOld/ param.DblWidthNew, param.DblHeightOld/param.DblHeightNew);
            }
            if (param.IsMoved)
            {
                item.OnMoveEnd();
            }
            
            ServiceRegistry.DesignerCanvas.UpdateLayout();
            ServiceRegistry.DesignerCanvas.SetSelectorDecorator(false);
           
            UpdateInverted(param.ID);
        }

        /// <summary>
        /// Fetches the item again by ID and calls ReferInverted only when it is an ImageItem.
        /// </summary>
        private void UpdateInverted(System.Guid id)
        {
            var imageItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(id) as ImageItem;
            if (imageItem != null) { imageItem.ReferInverted(); }
        }
    }
}
