/*
 * Applies recorded clipping state to an image item: Redo uses the new clipping shape and bounds,
 * and Undo the old ones. Both parse the record and check that an item with that ID is on the
 * current canvas. They then hand the ID, the shape and a Rect to
 * ServiceRegistry.DesignerMode.RefreshClippingArea, which does the update. Both methods of
 * ImageBoundsOperater are overridden here, and records of another type are ignored.
 */
using BribeRex.Common;
using BribeRex.HistoryCenter.OperaterParameter;
using TalmeRen.ExMessageBox;
using System.Windows;

namespace BribeRex.HistoryCenter.Operaters
{
    public class ClippingImageInfoOperater : ImageBoundsOperater
    {
        public override void Redo(OperaterParamBase record)
        {
            var param = record as ClippingImageInfoOperaterParam;
            if (param != null)
            {
                param.Parse();

                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);
                if (item != null)
                {
                    // The Rect is built field by field from NewClipBounds. The item lookup above
                    // only gates the call, since RefreshClippingArea receives the ID rather than
                    // the item.
                    ServiceRegistry.DesignerMode.RefreshClippingArea(param.ID, param.NewClippingShape, new Rect
                    {
                        X = param.NewClipBounds.X,
                        Y = param.NewClipBounds.Y,
                        Width = param.NewClipBounds.Width,
                        Height = param.NewClipBounds.Height
                    });
                }
            }
        }

        public override void Undo(OperaterParamBase record)
        {
            var param = record as ClippingImageInfoOperaterParam;
            if (param != null)
            {
                param.Parse();

                var item = ServiceRegistry.DesignerCanvas.GetDesignerItemByID(param.ID);

                if (item != null)
                {
                    // Same call with OldClippingShape and a Rect copied from OldClipBounds.
                    ServiceRegistry.DesignerMode.RefreshClippingArea(param.ID, param.OldClippingShape, new Rect
                    {
                        X = param.OldClipBounds.X,
                        Y = param.OldClipBounds.Y,
                        Width = param.OldClipBounds.Width,
                        Height = param.OldClipBounds.Height
                    });
                }
            }
        }
    }
}
