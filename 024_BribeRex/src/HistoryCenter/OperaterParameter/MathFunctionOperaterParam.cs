/*
 * Records a math function's data string before and after, copying it straight into the attributes
 * and back.
 */
using TalmeRen.Utilities;
using System;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 数学函数操作参数
    /// </summary>
    public class MathFunctionOperaterParam : OperaterParamBase
    {
        public string OldData { get; set; }
        public string NewData { get; set; }


        public MathFunctionOperaterParam()
        {
            Action = TalmeRen.Enumerates.SWOperationAction.MathFunction;
        }


        /// <summary>
        /// Uses an exact string comparison, so unlike the editing-mode variant, a differing space
        /// or letter case counts as a change.
        /// </summary>
        public override bool CheckHasChanged()
        {
            return OldData != NewData;
        }

        /// <summary>
        /// No separator is used here; the whole string is the attribute.
        /// </summary>
        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldData;
            NewAttribute = NewData;
        }

        public override void Parse()
        {
            try
            {
                OldData = OldAttribute;
                NewData = NewAttribute;

            }
            catch (Exception ex)
            {
                TalmeRen.ExMessageBox.ShowMessageBox.ShowError(ex.Message, ex, "", "", "");
            }
        }
    }
}
