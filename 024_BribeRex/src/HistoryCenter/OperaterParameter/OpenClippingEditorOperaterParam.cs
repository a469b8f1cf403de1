/*
 * Extends the edit-canvas record with the clipping shape and clip bounds, so a clipping-editor
 * step carries its crop state alongside the edit state. Each side holds four SP-joined fields:
 * operation type, edit state, shape, clip bounds. CheckHasChanged is inherited and always returns
 * true.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;
using System.Windows;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 创建裁剪编辑器操作参数
    /// </summary>
    public class OpenClippingEditorOperaterParam : OpenEditCanvasOperaterParam
    {
        public SWClippingShape OldClippingShape { get; set; }

        public SWClippingShape NewClippingShape { get; set; }

        public Rect OldClipBounds { get; set; }

        public Rect NewClipBounds { get; set; }

        public OpenClippingEditorOperaterParam()
        {
            Action = SWOperationAction.RecordClipping;
        }

        /// <summary>
        /// There is only one field for the operation type, so it is written into both strings.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OperationType.ToString() + SP + OldEditState.ToString() + SP + OldClippingShape.ToString() + SP + OldClipBounds.ToString();
            NewAttribute = OperationType.ToString() + SP + NewEditState.ToString() + SP + NewClippingShape.ToString() + SP + NewClipBounds.ToString();
        }

        /// <summary>
        /// The operation type is read from both strings, and the value from the new string is the
        /// one kept. There is no try block, so missing fields throw to the caller.
        /// </summary>
        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            var newAttr = NewAttribute.SplitArray();

            OperationType = oldAttr[0].StringToEnum<SWOperationType>();
            OldEditState = oldAttr[1].ToBool();
            OldClippingShape = oldAttr[2].StringToEnum<SWClippingShape>();
            OldClipBounds = oldAttr[3].ToRect();

            OperationType = newAttr[0].StringToEnum<SWOperationType>();
            NewEditState = newAttr[1].ToBool();
            NewClippingShape = newAttr[2].StringToEnum<SWClippingShape>();
            NewClipBounds = newAttr[3].ToRect();
        }
    }
}
