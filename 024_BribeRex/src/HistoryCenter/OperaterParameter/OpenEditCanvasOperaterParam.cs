/*
 * Records entering or leaving an edit canvas. It stores one shared operation type plus the edit
 * state before and after, as two SP-joined fields per side.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 创建编辑器操作参数
    /// </summary>
    public class OpenEditCanvasOperaterParam : OperaterParamBase
    {
        /// <summary>
        /// One value serves both sides. Parse assigns it twice and keeps the value from the new
        /// string.
        /// </summary>
        public SWOperationType OperationType;

        public bool OldEditState;

        public bool NewEditState;


        public OpenEditCanvasOperaterParam()
        {
            Action = SWOperationAction.OpenEditCanvas;
        }

        /// <summary>
        /// Every step is recorded without comparing the two states.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OperationType.ToString() + SP + OldEditState.ToString();
            NewAttribute = OperationType.ToString() + SP + NewEditState.ToString();
        }

        /// <summary>
        /// There is no try block, so a string with fewer than two fields throws to the caller.
        /// </summary>
        public override void Parse()
        {
            var oldAttr = OldAttribute.SplitArray();
            var newAttr = NewAttribute.SplitArray();

            OperationType = oldAttr[0].StringToEnum<SWOperationType>();
            OldEditState = oldAttr[1].ToBool();

            OperationType = newAttr[0].StringToEnum<SWOperationType>();
            NewEditState = newAttr[1].ToBool();
        }
    }
}
