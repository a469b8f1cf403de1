/*
 * Holds a math function's text before and after an edit in editing mode, copied into and out of
 * the attributes unchanged.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 编辑状态的数学函数操作参数
    /// </summary>
    public class MathFunctionInternalOperaterParam : OperaterParamBase
    {
        public string StrOldData { get; set; }
        public string StrNewData { get; set; }


        public MathFunctionInternalOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.MathFunctionInternal;
        }


        /// <summary>
        /// Spaces and letter case are ignored, so "Sin(x) " and "sin(x)" both become "sin(x)" and
        /// count as unchanged. If both strings are null, null equals null and nothing is recorded.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return StrOldData?.Replace(" ", "").ToLower() != StrNewData?.Replace(" ", "").ToLower();
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = StrOldData;
            NewAttribute = StrNewData;
        }

        public override void Parse()
        {
            try
            {
                StrOldData = OldAttribute;
                StrNewData = NewAttribute;
            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
