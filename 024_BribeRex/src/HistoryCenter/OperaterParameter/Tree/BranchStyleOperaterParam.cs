/*
 * Records a change of the tree's branch style as two SWBranchStyle values, stored by name and
 * parsed back with StringToEnum.
 */
using System;
using TalmeRen.Enumerates;
using TalmeRen.ExMessageBox;
using TalmeRen.Utilities;

namespace BribeRex.HistoryCenter.OperaterParameter.Tree
{
    public class BranchStyleOperaterParam:OperaterParamBase
    {
        /// <summary>
        /// Held as public fields. ConvertToHistoryInfo writes them with ToString, and Parse reads
        /// them back.
        /// </summary>
        public SWBranchStyle OldStyle;
        public SWBranchStyle NewStyle;

        public BranchStyleOperaterParam()
        {
            Action = SWOperationAction.BranchStyle;//树结构样式改变
        }

        public override bool CheckHasChanged()
        {
            // Returns true even when the old and new styles match.
            return true;
        }

        public override void ConvertToHistoryInfo()
        {
            OldAttribute = OldStyle.ToString();
            NewAttribute = NewStyle.ToString();
        }

        public override void Parse()
        {
            try
            {
                // If the old style fails to parse, the new one is skipped; the message is shown
                // and the exception swallowed.
                OldStyle = OldAttribute.StringToEnum<SWBranchStyle>();
                NewStyle = NewAttribute.StringToEnum<SWBranchStyle>();
            }
            catch (Exception ex)
            {
                ShowMessageBox.ShowError(ex.Message, ex);
            }
        }
    }
}
