/*
 * Records a change to an image's clipping as the clipping shape and clip rectangle before and
 * after. It uses the clip properties it inherits through ImageBoundsOperaterParam but writes only
 * those two values, shape first and bounds second. Parse reads them back in that order.
 */
using System;
using TalmeRen.ExMessageBox;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    public class ClippingImageInfoOperaterParam : ImageBoundsOperaterParam
    {
        public ClippingImageInfoOperaterParam()
            : base()
        {
            Action = SWOperationAction.ClippingImageInfo;
        }

        public override void ConvertToHistoryInfo()
        {
            // The shape is written as its enum name and the bounds through the rectangle's own
            // ToString; Parse turns these back with StringToEnum and ToRect.
            OldAttribute = this.OldClippingShape.ToString() + SP + this.OldClipBounds.ToString();
            NewAttribute = this.NewClippingShape.ToString() + SP + this.NewClipBounds.ToString();
        }

        public override void Parse()
        {
            // A parsing failure is reported in an error box instead of being thrown. Values parsed
            // before the failure stay set, and later ones keep their previous values.
            try
            {
                string[] oldArray = this.OldAttribute.SplitArray();
                this.OldClippingShape = oldArray[0].StringToEnum<SWClippingShape>();
                this.OldClipBounds = oldArray[1].ToRect();

                string[] newArray = this.NewAttribute.SplitArray();
                this.NewClippingShape = newArray[0].StringToEnum<SWClippingShape>();
                this.NewClipBounds = newArray[1].ToRect();
            }
            catch (Exception e)
            {
                ShowMessageBox.ShowError(e.Message, e);
            }
        }
    }
}
