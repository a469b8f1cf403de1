/*
 * Reverses and replays the deletion of an image from a text item. Undo restores the item's old
 * width and height, then adds the image back with its recorded ID, size, path, margin and type.
 * Redo removes the image by ID and then applies the new item size. A record of another type or a
 * missing item ends either call with no change.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Text;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class TextUnEmbedImageDeleteOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            TextUnEmbedImageDeleteOprParam opr = record as TextUnEmbedImageDeleteOprParam;
            if (opr == null)
            {
                return;
            }

            opr.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as TextItem;
            if (item == null)
            {
                return;
            }

            // Undo sets the item size before adding the image back. Redo does the reverse: it
            // removes the image first and sets the size afterwards.
            item.SwElement.DblWidth = opr.OldItemWidth;
            item.SwElement.DblHeight = opr.OldItemHeight;
            item.AddUnEmbedImage(opr.ImageId, opr.ImageWidth, opr.ImageHeight, opr.ImagePath, opr.ImageMargin, opr.ImageType);
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            TextUnEmbedImageDeleteOprParam opr = record as TextUnEmbedImageDeleteOprParam;
            if (opr == null)
            {
                return;
            }

            opr.Parse();
            var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(opr.ID) as TextItem;
            if (item == null)
            {
                return;
            }

            item.RemoveImage(opr.ImageId);
            item.SwElement.DblWidth = opr.NewItemWidth;
            item.SwElement.DblHeight = opr.NewItemHeight;
        }
    }
}
