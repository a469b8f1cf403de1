/*
 * Holds a chip's data as opaque old and new strings. They pass straight into and out of the
 * attribute strings with no splitting or conversion, and the constructor fixes the action to
 * CHANGE_STARMODELINTERNAL.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.Utilities;
using TalmeRen.ExMessageBox;

namespace BribeRex.HistoryCenter.OperaterParameter
{
    /// <summary>
    /// 星际旅行芯片数据修改参数
    /// </summary>
    public class StarModelInternalOperaterParam : OperaterParamBase
    {
        public StarModelInternalOperaterParam()
        {

            this.Action = SWOperationAction.CHANGE_STARMODELINTERNAL;
            
        }

        public string StrOldData { get; set; }
        public string StrNewData { get; set; }

        public override bool CheckHasChanged()
        {
            return true;
        }
        public override void ConvertToHistoryInfo()
        {
            // No separator is added, so the stored data may contain SP without affecting Parse.
            this.OldAttribute = StrOldData;
            this.NewAttribute = StrNewData;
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
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }


    }
}
