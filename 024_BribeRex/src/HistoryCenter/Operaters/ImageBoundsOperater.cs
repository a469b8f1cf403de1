/*
 * Undoes and redoes a change to an image's placement and crop. The item bounds, the clipping shape
 * and the clip rectangle from the record's old or new side are written onto the SWImage of the
 * canvas item with the record's ID. The clip rectangle's X, Y, Width and Height go into the
 * element's DblClipXRatio, DblClipYRatio, DblClipWidthRatio and DblClipHeightRatio fields.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.Entity.Elements.Media;

namespace BribeRex.HistoryCenter.Operaters
{
    public class ImageBoundsOperater : OperaterBase
    {
        public override void Redo(OperaterParamBase record)
        {
            ImageBoundsOperaterParam operateParam = record as ImageBoundsOperaterParam;
            // A record of another type, or an ID with no canvas item, leaves the image unchanged.
            if (operateParam != null)
            {
                operateParam.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                if (designerItem != null)
                {
                    var imageElement = designerItem.SwElement as SWImage;
                    // The item bounds and the clip bounds are separate rectangles in the record,
                    // and each is copied field by field.
                    imageElement.DblX = operateParam.NewItemBounds.X;
                    imageElement.DblY = operateParam.NewItemBounds.Y;
                    imageElement.DblWidth = operateParam.NewItemBounds.Width;
                    imageElement.DblHeight = operateParam.NewItemBounds.Height;
                    imageElement.SwClippingShape = operateParam.NewClippingShape;
                    // The clip rectangle is assigned after the clipping shape.
                    imageElement.DblClipXRatio = operateParam.NewClipBounds.X;
                    imageElement.DblClipYRatio = operateParam.NewClipBounds.Y;
                    imageElement.DblClipWidthRatio = operateParam.NewClipBounds.Width;
                    imageElement.DblClipHeightRatio = operateParam.NewClipBounds.Height;
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            ImageBoundsOperaterParam operateParam = record as ImageBoundsOperaterParam;
            if (operateParam != null)
            {
                operateParam.Parse();
                var designerItem = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(operateParam.ID);
                if (designerItem != null)
                {
                    var imageElement = designerItem.SwElement as SWImage;
                    // Same writes as Redo, taken from the old side of the record.
                    imageElement.DblX = operateParam.OldItemBounds.X;
                    imageElement.DblY = operateParam.OldItemBounds.Y;
                    imageElement.DblWidth = operateParam.OldItemBounds.Width;
                    imageElement.DblHeight = operateParam.OldItemBounds.Height;
                    imageElement.SwClippingShape = operateParam.OldClippingShape;
                    imageElement.DblClipXRatio = operateParam.OldClipBounds.X;
                    imageElement.DblClipYRatio = operateParam.OldClipBounds.Y;
                    imageElement.DblClipWidthRatio = operateParam.OldClipBounds.Width;
                    imageElement.DblClipHeightRatio = operateParam.OldClipBounds.Height;
                }
            }
        }
    }
}
