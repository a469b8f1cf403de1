/*
 * Stores an image's clipping shape, item bounds and clip bounds before and after a crop edit. Each
 * side holds three SP-joined fields: shape name, item Rect, clip Rect. Parse splits each side and
 * restores the fields by index, converting the shape with StringToEnum and the bounds with ToRect.
 */
using System;
using System.Windows;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 图片裁剪范围操作参数
    /// </summary>
    public class ImageBoundsOperaterParam : OperaterParamBase
    {
        public SWClippingShape OldClippingShape { get; set; }

        public SWClippingShape NewClippingShape { get; set; }

        public Rect OldItemBounds { get; set; }

        public Rect NewItemBounds { get; set; }

        public Rect OldClipBounds { get; set; }
        public Rect NewClipBounds { get; set; }

        public ImageBoundsOperaterParam()
        {
            Action = SWOperationAction.ImageBounds;
        }

        /// <summary>
        /// Every crop edit is recorded without comparing old and new.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            // Rect.ToString with no arguments formats its numbers using the current culture.
            OldAttribute = OldClippingShape.ToString() + SP + OldItemBounds.ToString() + SP + OldClipBounds.ToString();
            NewAttribute = NewClippingShape.ToString() + SP + NewItemBounds.ToString() + SP + NewClipBounds.ToString();
        }

        /// <summary>
        /// On a failure an error box is shown, and the fields read before it keep their parsed
        /// values.
        /// </summary>
        public override void Parse()
        {
            try
            {
                var oldAttr = OldAttribute.SplitArray();
                OldClippingShape = oldAttr[0].StringToEnum<SWClippingShape>();
                OldItemBounds = oldAttr[1].ToRect();
                OldClipBounds = oldAttr[2].ToRect();

                var newAttr = NewAttribute.SplitArray();
                NewClippingShape = newAttr[0].StringToEnum<SWClippingShape>();
                NewItemBounds = newAttr[1].ToRect();
                NewClipBounds = newAttr[2].ToRect();
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
