/*
 * Reverts or replays a move or resize of an image on a text item. Both directions parse the
 * record, find the TextItem by ID and set the item's width and height to the recorded old or new
 * values. They then give the image with ImageId its matching width, height and margin. A record of
 * another type or a missing item means no change.
 */
using BribeRex.Common;
using BribeRex.Designer.DesignerItems;
using BribeRex.HistoryCenter.OperaterParameter.Text;

namespace BribeRex.HistoryCenter.Operaters.Text
{
    public class TextUnEmbedImageMoveResizeOperater : OperaterBase
    {
        public override void Undo(OperaterParameter.OperaterParamBase record)
        {
            TextUnEmbedImageMoveResizeOprParam opr = record as TextUnEmbedImageMoveResizeOprParam;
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

            item.SwElement.DblWidth = opr.OldItemWidth;
            item.SwElement.DblHeight = opr.OldItemHeight;
            // Only width, height and margin are stored for each side, so these three values are
            // all that a move or resize restores for the image.
            item.SetUnEmbedImageSizeAndLocation(opr.ImageId, opr.OldImageWidth, opr.OldImageHeight, opr.OldImageMargin);
        }

        public override void Redo(OperaterParameter.OperaterParamBase record)
        {
            TextUnEmbedImageMoveResizeOprParam opr = record as TextUnEmbedImageMoveResizeOprParam;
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

            item.SwElement.DblWidth = opr.NewItemWidth;
            item.SwElement.DblHeight = opr.NewItemHeight;
            item.SetUnEmbedImageSizeAndLocation(opr.ImageId, opr.NewImageWidth, opr.NewImageHeight, opr.NewImageMargin);
        }
    }
}
