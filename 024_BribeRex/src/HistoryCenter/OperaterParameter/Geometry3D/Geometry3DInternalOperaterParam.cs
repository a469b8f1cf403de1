/*
 * Records old and new text data for an internal 3D geometry value, plus an edit-state switch flag
 * that is written only alongside the old data.
 */
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter.Geometry3D
{
    public class Geometry3DInternalOperaterParam : OperaterParamBase
    {
        public string StrOldData { get; set; }
        public string StrNewData { get; set; }

        public bool IsSwitchEditState { get; set; }

        public Geometry3DInternalOperaterParam()
        {
            Action = SWOperationAction.Geometry3DInternalValue;
        }

        public override bool CheckHasChanged()
        {
            // Spaces are removed and case is lowered before comparing, so "A b" and "ab" count as
            // the same. Two nulls also count as unchanged, while null against any string, even an
            // empty one, counts as changed.
            return StrOldData?.Replace(" ", "").ToLower() != StrNewData?.Replace(" ", "").ToLower();
        }

        public override void ConvertToHistoryInfo()
        {
            // The flag is the second part of OldAttribute, which is why Parse reads arr[1] only
            // from the old side.
            OldAttribute = StrOldData + OperaterParamBase.SP + IsSwitchEditState.ToString();
            NewAttribute = StrNewData;
        }

        public override void Parse()
        {
            try
            {
                var arr = OldAttribute.SplitArray();
                StrOldData = arr[0];
                IsSwitchEditState = arr[1].ToBool();
                 arr = NewAttribute.SplitArray();
                StrNewData = arr[0];
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
